/*
 * Runs an SAP Business One form with seven panes that shows and edits the Suvaha values held in a
 * result table on the parent CALLAZA_FDPSUV form. On load, the first result row is copied into
 * items with the same names. The parent's rounding flag and its two currency flags
 * (CALLAZA_p_FiremnaMena, CALLAZA_p_SystemovaMena) then decide which value columns and buttons are
 * visible, enabled and where they sit. Buttons pass the form to CALLAZA_Vykazy, which writes an
 * FDF or XML file or reads an XML file back into the items. When a value item changes, definition
 * tables fetched by a stored procedure drive a cascade that recomputes the dependent sum items
 * round by round. The parent reference, the template name in CALLAZA_ESAB and the lazily loaded
 * definition tables are shared by these steps, so most of the form is set up only when it is
 * opened from CALLAZA_FDPSUV.
 */
namespace CALLAZA.LEGVYKAZY
{
    using CALLAZA.Base;
    using CALLAZA.Base.Controls;
    using CALLAZA.Base.Form;
    using CALLAZA.Base.StoredProcs;
    using SAPbouiCOM;
    using System;
    using System.Collections;
    using System.Data;

    public partial class CALLAZA_FDSUV : CALLAZA_Form
    {
        /// <summary>
        /// The base constructor runs first. The error text and both directory paths start empty and
        /// are filled in CALLAZA_m_LoadForm. The parent is resolved here, before any event arrives,
        /// so the load and item handlers can rely on CALLAZA_p_ParentFormFDPSUV.
        /// </summary>
        public CALLAZA_FDSUV(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_sErrMsg = string.Empty;
            this.callaza_i_TemplateDir = "";
            this.callaza_i_OutputDir = "";
            // Keeps the add-on in this class's own field, which CALLAZA_p_AddOn and
            // CALLAZA_p_Bussiness read from.
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            this.CALLAZA_m_SettingParentForms();
        }

        /// <summary>
        /// Sets callaza_i_clsFDPSUV only when the parent object exists and its runtime type name is
        /// exactly CALLAZA.LEGVYKAZY.CALLAZA_FDPSUV. Any other parent, including a subclass, leaves
        /// the field null, and CALLAZA_m_LoadForm then skips almost all of its setup.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            // The check compares the full type name as a string, so renaming that class or its
            // namespace makes this test fail without any compile error.
            if ((base.CALLAZA_p_ParentObject != null) && (base.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPSUV"))
            {
                this.callaza_i_clsFDPSUV = (CALLAZA_FDPSUV) base.CALLAZA_p_ParentObject;
            }
        }

        public CALLAZA.LEGVYKAZY.CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return this.callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Goes through the add-on on every read, so it always returns the add-on's current
        /// business object.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// Null unless the form was opened from a CALLAZA_FDPSUV parent, and several methods below
        /// read from it without a null check.
        /// </summary>
        public CALLAZA_FDPSUV CALLAZA_p_ParentFormFDPSUV
        {
            get
            {
                return this.callaza_i_clsFDPSUV;
            }
        }

        /// <summary>
        /// The form's items are filled and arranged before the base class handles the load event.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Switches the visible pane when one of the folder items CALLAZA_FSUV1 to CALLAZA_FSUV7 is
        /// pressed. For example, CALLAZA_FSUV3 sets PaneLevel 3. The base call sits in finally so
        /// it runs on every path, including the early returns inside the switch and the null-UID
        /// return. That call also assigns the out parameter BubbleEvent.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                string itemUID = pVal.ItemUID;
                // A null UID skips pane switching, but finally still forwards the event to the
                // base class.
                if (itemUID == null)
                {
                    return;
                }
                switch (itemUID)
                {
                    case "CALLAZA_FSUV1":
                        base.CALLAZA_p_SboForm.PaneLevel = 1;
                        return;

                    case "CALLAZA_FSUV2":
                        base.CALLAZA_p_SboForm.PaneLevel = 2;
                        return;

                    case "CALLAZA_FSUV3":
                        base.CALLAZA_p_SboForm.PaneLevel = 3;
                        return;

                    case "CALLAZA_FSUV4":
                        base.CALLAZA_p_SboForm.PaneLevel = 4;
                        return;

                    case "CALLAZA_FSUV5":
                        base.CALLAZA_p_SboForm.PaneLevel = 5;
                        return;

                    case "CALLAZA_FSUV6":
                        base.CALLAZA_p_SboForm.PaneLevel = 6;
                        return;

                    case "CALLAZA_FSUV7":
                        base.CALLAZA_p_SboForm.PaneLevel = 7;
                        return;
                }
            }
            catch (Exception exception)
            {
                // Errors from the pane switch are shown in a message box and not rethrown, so the
                // event still goes on to the base handler.
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exception.Message, 1, "", "", "");
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Runs the button actions after SAP has handled the press. Unknown UIDs fall straight
        /// through to the base call.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BPRNT":
                {
                    // The answer starts at 1, so with rounding switched on the print runs without
                    // a question. With rounding off, the two-button message box returns 1 for the
                    // first (Yes) button and 2 for No, and only Yes prints.
                    int iAnswer = 1;
                    if (!this.callaza_i_bZaokruhlovanie)
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        iAnswer = base.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                    }
                    if (iAnswer == 1)
                    {
                        this.CALLAZA_m_PrintSuvahaFDF();
                    }
                    break;
                }

                case "CALLAZA_BUS":
                    this.CALLAZA_m_SaveSuvaha();
                    break;

                case "CALLAZA_BNS":
                    this.CALLAZA_m_LoadSuvaha();
                    break;

                case "CALLAZA_BUPO":
                    this.CALLAZA_m_SaveSuvahaVV();
                    break;
            }
            // The base handler is reached only if the chosen action returns normally, because an
            // exception from print, save or load propagates past this call.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Recalculation starts only for items whose UID contains CALLAZA_E0 or CALLAZA_E1, and
            // only when SAP reports that the value really changed. Leaving a field without editing
            // it therefore costs nothing.
            if ((pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1) || (pVal.ItemUID.IndexOf("CALLAZA_E1", 0) > -1))
            {
                if (pVal.ItemChanged)
                {
                    this.CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Fills and lays out the form from the parent's state: template name, rounding hint,
        /// period caption, the first result row, which items are editable, which currency columns
        /// are shown, which buttons are enabled, and an optional automatic load of the VV file.
        /// With no parent, only the toolbar and the directory paths are set, and the pane is not
        /// changed.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // Switches all six toolbar icons off for this form.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // Both paths are copied once here and later passed to every CALLAZA_Vykazy call
                // for print and save.
                this.callaza_i_TemplateDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                this.callaza_i_OutputDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                if (this.CALLAZA_p_ParentFormFDPSUV != null)
                {
                    // CALLAZA_ESAB holds the template name. Print and save pass it to
                    // CALLAZA_Vykazy, and the VV load and save add "_VV" to it to form their file
                    // name.
                    base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha;
                    this.callaza_i_bZaokruhlovanie = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie;
                    // Without rounding, EOM2 shows an explanatory text and is locked together with
                    // EUL. The same flag later disables the save and load buttons and makes
                    // printing ask for confirmation.
                    if (!this.callaza_i_bZaokruhlovanie)
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_01");
                        base.CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value = this.callaza_i_sErrMsg;
                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_EUL", false);
                    }
                    // The LoadForm_02 text becomes a prefix, and the caption of the parent option
                    // button chosen by CALLAZA_p_iTypOdDo (1, 2 or 3) is appended. For any other
                    // value CALLAZA_EODD keeps its designed content.
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_02");
                    switch (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_iTypOdDo)
                    {
                        case 1:
                            base.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = this.callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items.Item("CALLAZA_OUCT").CALLAZA_p_SboOptionButton.Caption;
                            break;

                        case 2:
                            base.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = this.callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items.Item("CALLAZA_ODOK").CALLAZA_p_SboOptionButton.Caption;
                            break;

                        case 3:
                            base.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = this.callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items.Item("CALLAZA_ODPH").CALLAZA_p_SboOptionButton.Caption;
                            break;
                    }
                    if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                    {
                        base.CALLAZA_p_Items.Item("CALLAZA_LZAO").CALLAZA_p_SboStaticText.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_03");
                    }
                    // Values are copied only when the parent's result table exists and has at
                    // least one row. Otherwise the items keep their empty or designed values and
                    // only the layout steps below run.
                    if ((this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha != null) && (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows.Count > 0))
                    {
                        // The definition tables are fetched here only when updating is allowed,
                        // because only then does the enabling logic below use
                        // callaza_i_dtDistinctPSU. Otherwise they are fetched on the first edit in
                        // CALLAZA_m_PrepocetHodnot.
                        if (!this.callaza_i_bValuesPSU && this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                        {
                            this.CALLAZA_m_GetValuesPSU(this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);
                        }
                        // Only the first row is used, and any further rows in the result table are
                        // ignored.
                        DataRow row = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows[0];
                        foreach (DataColumn column in row.Table.Columns)
                        {
                            // Result columns with no item of the same name are skipped, so the
                            // procedure may return extra columns without harm.
                            if (!base.CALLAZA_p_Items.CALLAZA_m_Contains(column.ColumnName))
                            {
                                continue;
                            }
                            // The raw cell is converted with ToString, so a DBNull cell becomes an
                            // empty string in the item.
                            base.CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_ValueConverted = row[column.ColumnName].ToString();
                            // Enabling and currency layout apply only to columns whose name
                            // contains CALLAZA_E0, CALLAZA_E1, CALLAZA_E8 or CALLAZA_E9. Other
                            // matched columns receive just their value.
                            if ((column.ColumnName.IndexOf("CALLAZA_E0", 0) <= -1) && (column.ColumnName.IndexOf("CALLAZA_E1", 0) <= -1) && (column.ColumnName.IndexOf("CALLAZA_E8", 0) <= -1) && (column.ColumnName.IndexOf("CALLAZA_E9", 0) <= -1))
                            {
                                continue;
                            }
                            // Enabled is only ever set to AktualizaciaPovolena inside this branch,
                            // where it is true. Items are therefore opened here but never closed,
                            // and items that are not matched keep their designed state.
                            if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                            {
                                // With "Y", every value item in the row is opened. Otherwise an
                                // item is opened only when the distinct table has rows, no ItemOUT
                                // equals the column name's first eight characters, and the name's
                                // ninth character is neither 3 nor 7.
                                if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                {
                                    base.CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                }
                                else if ((this.callaza_i_dtDistinctPSU != null) && (this.callaza_i_dtDistinctPSU.Rows.Count > 0) && (this.callaza_i_dtDistinctPSU.Select("ItemOUT ='" + column.ColumnName.Substring(0, 8) + "'").Length == 0) && (column.ColumnName.Substring(8, 1) != "3") && (column.ColumnName.Substring(8, 1) != "7"))
                                {
                                    base.CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                }
                            }
                            // With company currency, columns ending in 3 or 4 get width 170 and
                            // those ending in 5 or 6 get width 251, but only when system currency
                            // is not shown as well. When both are shown, the designed widths stay.
                            if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                            {
                                // The last character of the column name selects the column group.
                                // For example, a name ending in "5" becomes visible and, with
                                // company currency alone, 251 wide.
                                switch (column.ColumnName.Substring(column.ColumnName.Length - 1, 1))
                                {
                                    case "3":
                                    case "4":
                                        base.CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                        if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                        {
                                            base.CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Width = 170;
                                        }
                                        break;

                                    case "5":
                                    case "6":
                                        base.CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                        if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                        {
                                            base.CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Width = 0xfb;
                                        }
                                        break;
                                }
                            }
                            // With system currency alone, columns ending in 7 or 8 move 86 units
                            // left and get width 170, and those ending in 9 or a move 126 left and
                            // get width 251. They end up with the widths the company columns use
                            // when those are shown alone.
                            if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                            {
                                switch (column.ColumnName.Substring(column.ColumnName.Length - 1, 1))
                                {
                                    case "7":
                                    case "8":
                                        base.CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                        if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                        {
                                            base.CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Left - 0x56;
                                            base.CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Width = 170;
                                        }
                                        break;

                                    case "9":
                                    case "a":
                                        base.CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                        if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                        {
                                            base.CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Left - 0x7e;
                                            base.CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Width = 0xfb;
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    // The XML save, VV save and load buttons work only for company currency with
                    // rounding on. Printing is also blocked whenever system currency is shown.
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena || !this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                    {
                        base.CALLAZA_p_Items.Item("CALLAZA_BUPO").CALLAZA_p_SboItem.Enabled = false;
                        base.CALLAZA_p_Items.Item("CALLAZA_BUS").CALLAZA_p_SboItem.Enabled = false;
                        base.CALLAZA_p_Items.Item("CALLAZA_BNS").CALLAZA_p_SboItem.Enabled = false;
                    }
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                    {
                        base.CALLAZA_p_Items.Item("CALLAZA_BPRNT").CALLAZA_p_SboItem.Enabled = false;
                    }
                    // The eight EM header items follow the value columns. Both currencies show all
                    // eight at their designed size. System currency alone shows the x2 headers
                    // with the same 86/126 left shifts and 170/251 widths. Company currency alone
                    // shows and widens the x1 headers.
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena && this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                    {
                        base.CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items.Item("CALLAZA_EM51").CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items.Item("CALLAZA_EM61").CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Visible = true;
                    }
                    else
                    {
                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                        {
                            base.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Left - 0x56;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Width = 170;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Left - 0x56;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Width = 170;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Left - 0x7e;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Width = 0xfb;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Left - 0x7e;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Width = 0xfb;
                        }
                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                        {
                            base.CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM51").CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM61").CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Width = 170;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Width = 170;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM51").CALLAZA_p_SboItem.Width = 0xfb;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM61").CALLAZA_p_SboItem.Width = 0xfb;
                        }
                    }
                    // When the parent's CALLAZA_p_UdajePO is "3" and it names a file, that file is
                    // loaded straight away through the VV path, which overwrites values copied
                    // from the result row.
                    if ((this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_UdajePO == "3") && !this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File.Equals(string.Empty))
                    {
                        this.CALLAZA_m_LoadSuvahaVV();
                    }
                    // Set last so the form always opens on the first pane, even after the VV load
                    // has clicked items.
                    base.CALLAZA_p_SboForm.PaneLevel = 1;
                }
            }
            catch (Exception exception)
            {
                // Errors reach the caller of the load event rather than being shown here.
                throw exception;
            }
        }

        /// <summary>
        /// Fetches the calculation definition for a template and splits it into four cached tables:
        /// the full list, one row per distinct value at index 2, and the rows that have ItemINAkt1,
        /// ItemINAkt2 or ItemINPas5 filled. The flag callaza_i_bValuesPSU is set only on success,
        /// so after an error the next call from CALLAZA_m_LoadForm or CALLAZA_m_PrepocetHodnot
        /// tries again.
        /// </summary>
        private void CALLAZA_m_GetValuesPSU(string callaza_a_sTemplateSuvaha)
        {
            try
            {
                ArrayList datas = new ArrayList();
                DataRow[] rowArray;
                string sLastItemOut = "";
                datas.Add(callaza_a_sTemplateSuvaha);
                // The procedure name combines the add-on's namespace prefix and code with a fixed
                // suffix. The template name is its only argument.
                CALLAZA_ResultSP rsResult = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_Suvaha2003sk_1_Ptab", datas, false);
                if (!rsResult.CALLAZA_p_IsError)
                {
                    this.callaza_i_dtValuesPSU = rsResult.CALLAZA_p_ResultTable;
                    // Clone copies only the columns, so the distinct table starts empty with the
                    // same schema and ImportRow can add rows to it.
                    this.callaza_i_dtDistinctPSU = this.callaza_i_dtValuesPSU.Clone();
                    rowArray = this.callaza_i_dtValuesPSU.Select();
                    // A row is kept only when its index-2 value differs from the row just before
                    // it, so only neighbouring duplicates collapse. For example, A, A, B, A yields
                    // A, B, A, which is why the procedure's row order matters.
                    for (int i = 0; i < rowArray.Length; i++)
                    {
                        if (sLastItemOut != rowArray[i].ItemArray[2].ToString())
                        {
                            this.callaza_i_dtDistinctPSU.ImportRow(rowArray[i]);
                            sLastItemOut = rowArray[i].ItemArray[2].ToString();
                        }
                    }
                    // Each filtered copy keeps the full column layout, so the positional reads in
                    // CALLAZA_m_PrepocetHodnot use the same indexes on every table.
                    this.callaza_i_dtValuesAkt1 = this.callaza_i_dtValuesPSU.Clone();
                    rowArray = this.callaza_i_dtValuesPSU.Select("ItemINAkt1 <> ''");
                    for (int i = 0; i < rowArray.Length; i++)
                    {
                        this.callaza_i_dtValuesAkt1.ImportRow(rowArray[i]);
                    }
                    this.callaza_i_dtValuesAkt2 = this.callaza_i_dtValuesPSU.Clone();
                    rowArray = this.callaza_i_dtValuesPSU.Select("ItemINAkt2 <> ''");
                    for (int i = 0; i < rowArray.Length; i++)
                    {
                        this.callaza_i_dtValuesAkt2.ImportRow(rowArray[i]);
                    }
                    this.callaza_i_dtValuesPas5 = this.callaza_i_dtValuesPSU.Clone();
                    rowArray = this.callaza_i_dtValuesPSU.Select("ItemINPas5 <> ''");
                    for (int i = 0; i < rowArray.Length; i++)
                    {
                        this.callaza_i_dtValuesPas5.ImportRow(rowArray[i]);
                    }
                    // Set only here, so a failed call leaves all cached tables unchanged and the
                    // flag false.
                    this.callaza_i_bValuesPSU = true;
                }
                else
                {
                    // The procedure's error text is shown and nothing is thrown, so callers go on
                    // with whatever tables were cached before.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(rsResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Generates the FDF output from the current item values. A status message is shown while
        /// the generator runs and is cleared in finally, even on failure.
        /// </summary>
        private void CALLAZA_m_PrintSuvahaFDF()
        {
            try
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                // The form itself is passed so the generator can read its items, together with the
                // template name from CALLAZA_ESAB and the directories captured at load.
                new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness).CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, this.callaza_i_TemplateDir, this.callaza_i_OutputDir);
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Same flow as the FDF print, but requests XML output and shows the save message in the
        /// status bar.
        /// </summary>
        private void CALLAZA_m_SaveSuvaha()
        {
            try
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_SaveSuvaha_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness).CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, this.callaza_i_TemplateDir, this.callaza_i_OutputDir);
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Writes the XML output under the template name plus "_VV". For example, a template "TPL"
        /// gives "TPL_VV". No status message is shown here.
        /// </summary>
        private void CALLAZA_m_SaveSuvahaVV()
        {
            string callaza_a_sFileName = base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";
            try
            {
                new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness).CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, callaza_a_sFileName, this.callaza_i_TemplateDir, this.callaza_i_OutputDir);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Lets the user choose an XML file and loads its values into the items. The dialog starts
        /// in the business output directory when one is set and exists, and in the reports
        /// directory when none is set. A set but missing directory shows a message naming it, and
        /// no dialog opens.
        /// </summary>
        private void CALLAZA_m_LoadSuvaha()
        {
            string callaza_a_sTempDirectory = string.Empty;
            string callaza_a_sFileWithPath = string.Empty;
            try
            {
                callaza_a_sTempDirectory = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                // An empty output directory setting falls back to the add-on's reports directory.
                if (callaza_a_sTempDirectory.Equals(string.Empty))
                {
                    callaza_a_sFileWithPath = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", null);
                }
                else if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_a_sTempDirectory))
                {
                    callaza_a_sFileWithPath = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_a_sTempDirectory + @"\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", null);
                }
                else
                {
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                    // The message template carries %par1%, which is replaced with the missing
                    // directory path.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg.Replace("%par1%", callaza_a_sTempDirectory), 1, "", "", "");
                }
                // An empty path, from a cancelled dialog or the missing-directory branch, skips
                // the load, but finally still runs its clean-up.
                if (!callaza_a_sFileWithPath.Equals(string.Empty))
                {
                    // Clicking the first folder goes through the ITEM_PRESSED handler, which sets
                    // PaneLevel 1. CALLAZA_ESAB is enabled just long enough to take the focus,
                    // then disabled again in finally.
                    base.CALLAZA_p_Items.Item("CALLAZA_FSUV1").CALLAZA_m_Click();
                    base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = true;
                    base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_m_Click();
                    base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadSuvaha_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    // Freezing stops repainting while the loader writes many items. It is released
                    // in finally.
                    base.CALLAZA_p_SboForm.Freeze(true);
                    new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness).CALLAZA_m_LoadVykaz(this, base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_a_sFileWithPath);
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                // Runs whether or not a file was loaded. It unfreezes, moves focus to
                // CALLAZA_EICO, locks CALLAZA_ESAB again and repaints, so the form never stays
                // frozen after an error.
                base.CALLAZA_p_SboForm.Freeze(false);
                base.CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();
                base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = false;
                base.CALLAZA_p_SboForm.Update();
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Loads the VV file named by the parent's CALLAZA_p_File into the items, using the
        /// template name plus "_VV". It is called only from CALLAZA_m_LoadForm, which first checks
        /// that the file name is not empty.
        /// </summary>
        private void CALLAZA_m_LoadSuvahaVV()
        {
            string callaza_a_sFileName = base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";
            try
            {
                string callaza_a_sFileWithPath = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File;
                base.CALLAZA_p_Items.Item("CALLAZA_FSUV1").CALLAZA_m_Click();
                base.CALLAZA_p_SboForm.Freeze(true);
                new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness).CALLAZA_m_LoadVykaz(this, callaza_a_sFileName, callaza_a_sFileWithPath);
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                // Focus moves to CALLAZA_EICO and the form repaints even if loading failed.
                // CALLAZA_ESAB is not touched because this path never enabled it.
                base.CALLAZA_p_SboForm.Freeze(false);
                base.CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();
                base.CALLAZA_p_SboForm.Update();
            }
        }

        /// <summary>
        /// Recomputes every sum item that depends, directly or through other sums, on the edited
        /// item. Each round takes the items changed in the previous round, finds definition rows
        /// whose source UID is contained in them, recomputes those rows' targets and queues the
        /// targets for the next round. The last character of the edited UID (sSuffix) selects the
        /// branch for all rounds.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            ArrayList lstItems = new ArrayList();
            ArrayList lstNextItems = new ArrayList();
            // The suffix is taken once from the edited item and is never updated, so items queued
            // with other suffixes are still handled by the edited item's branch.
            string sSuffix = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
            int iOffset = 0;
            string sTargetSuffix = "";
            string sTargetItem = "";
            string sSourceItem = "";
            string sPrefix = "";
            double dSum = 0.0;
            string sLastAkt = "";
            string sLastPas = "";
            string sTotalSuffix = string.Empty;
            bool bFrozen = false;
            try
            {
                // Unlike CALLAZA_m_LoadForm, this loads the definition whether or not updating is
                // allowed.
                if (!this.callaza_i_bValuesPSU)
                {
                    this.CALLAZA_m_GetValuesPSU(this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);
                }
                // An empty or missing definition skips the whole recalculation. The form is then
                // never frozen, so finally does nothing.
                if ((this.callaza_i_dtValuesPSU != null) && (this.callaza_i_dtValuesPSU.Rows.Count > 0))
                {
                    base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    // Freezing stops the form repainting after every single value write during the
                    // cascade. It is released in finally.
                    base.CALLAZA_p_SboForm.Freeze(true);
                    bFrozen = true;
                    // The edited item seeds the first round.
                    lstItems.Add(callaza_a_sItemUID);
                    if ((callaza_a_sItemUID.Substring(8, 1) == "1") || (callaza_a_sItemUID.Substring(8, 1) == "2"))
                    {
                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                        {
                            sPrefix = callaza_a_sItemUID.Substring(0, 8);
                            // The row's net value is column 1 minus column 2. For example, 1000
                            // and 250 give 750, written to suffix 3 with company currency or to
                            // suffix 7 otherwise.
                            dSum = base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sPrefix + "1").CALLAZA_p_ValueConverted) - base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sPrefix + "2").CALLAZA_p_ValueConverted);
                            base.CALLAZA_p_Items.Item(sPrefix + "3").CALLAZA_p_ValueConverted = dSum.ToString();
                        }
                        else
                        {
                            sPrefix = callaza_a_sItemUID.Substring(0, 8);
                            dSum = base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sPrefix + "1").CALLAZA_p_ValueConverted) - base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sPrefix + "2").CALLAZA_p_ValueConverted);
                            base.CALLAZA_p_Items.Item(sPrefix + "7").CALLAZA_p_ValueConverted = dSum.ToString();
                        }
                    }
                    // Each pass of this loop is one level of dependency. It ends only when a round
                    // queues no targets, so the definition rows must not form a cycle, or the loop
                    // never stops.
                    while (lstItems.Count > 0)
                    {
                        // Cleared at the start of each round, which is why lstItems must receive a
                        // copy of this list rather than the same instance.
                        lstNextItems.Clear();
                        foreach (object item in lstItems)
                        {
                            // The per-item state is reset so a target skipped for one item can
                            // still be recomputed for the next item in the same round.
                            dSum = 0.0;
                            sLastAkt = "";
                            sLastPas = "";
                            switch (sSuffix)
                            {
                                case "1":
                                case "2":
                                    // Items containing CALLAZA_E888 are skipped. A CALLAZA_E888
                                    // target queued in one round therefore ends the asset chain in
                                    // the next round.
                                    if (item.ToString().IndexOf("CALLAZA_E888") == -1)
                                    {
                                        // The suffix becomes a column offset, so suffix 1 reads
                                        // source UIDs from index 4 and suffix 2 from index 5.
                                        iOffset = Convert.ToInt16(sSuffix);
                                        foreach (DataRow rowPSU in this.callaza_i_dtValuesPSU.Rows)
                                        {
                                            // A row matches when its source UID appears inside the
                                            // item UID. sLastAkt skips neighbouring rows for the
                                            // same target, so a target is recomputed once per
                                            // item.
                                            if ((rowPSU.ItemArray[3 + iOffset].ToString() != "") && (item.ToString().IndexOf(rowPSU.ItemArray[3 + iOffset].ToString()) > -1) && (rowPSU.ItemArray[2].ToString() != sLastAkt))
                                            {
                                                sLastAkt = rowPSU.ItemArray[2].ToString();
                                                sTargetItem = rowPSU.ItemArray[2].ToString();
                                                // The target keeps the edited item's suffix and is
                                                // queued, so its own dependents are recomputed in
                                                // the next round.
                                                lstNextItems.Add(sTargetItem + sSuffix);
                                                dSum = 0.0;
                                                switch (sSuffix)
                                                {
                                                    case "1":
                                                        // The target's value is rebuilt from all rows for
                                                        // that target in the matching filtered table, not
                                                        // adjusted by a difference. Index 3 is the sign. For
                                                        // example, rows "+" 100, "+" 50 and "-" 30 give 120,
                                                        // and other sign values are ignored.
                                                        foreach (DataRow rowAkt in this.callaza_i_dtValuesAkt1.Rows)
                                                        {
                                                            if (rowAkt.ItemArray[2].ToString() == rowPSU.ItemArray[2].ToString())
                                                            {
                                                                sSourceItem = rowAkt.ItemArray[3 + iOffset].ToString() + sSuffix;
                                                                switch (rowAkt.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        // Rows whose ItemOUT is CALLAZA_E888 add absolute
                                                                        // values, so a "+" source holding -40 adds 40.
                                                                        if (rowAkt["ItemOUT"].ToString() == "CALLAZA_E888")
                                                                        {
                                                                            dSum += Math.Abs(base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sSourceItem).CALLAZA_p_ValueConverted));
                                                                        }
                                                                        else
                                                                        {
                                                                            dSum += base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sSourceItem).CALLAZA_p_ValueConverted);
                                                                        }
                                                                        break;

                                                                    case "-":
                                                                        dSum -= base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sSourceItem).CALLAZA_p_ValueConverted);
                                                                        break;
                                                                }
                                                            }
                                                        }
                                                        break;

                                                    case "2":
                                                        foreach (DataRow rowAkt in this.callaza_i_dtValuesAkt2.Rows)
                                                        {
                                                            if (rowAkt.ItemArray[2].ToString() == rowPSU.ItemArray[2].ToString())
                                                            {
                                                                sSourceItem = rowAkt.ItemArray[3 + iOffset].ToString() + sSuffix;
                                                                switch (rowAkt.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        if (rowAkt["ItemOUT"].ToString() == "CALLAZA_E888")
                                                                        {
                                                                            dSum += Math.Abs(base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sSourceItem).CALLAZA_p_ValueConverted));
                                                                        }
                                                                        else
                                                                        {
                                                                            dSum += base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sSourceItem).CALLAZA_p_ValueConverted);
                                                                        }
                                                                        break;

                                                                    case "-":
                                                                        dSum -= base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sSourceItem).CALLAZA_p_ValueConverted);
                                                                        break;
                                                                }
                                                            }
                                                        }
                                                        break;
                                                }
                                                // The recomputed total is written back under the
                                                // target with the edited suffix.
                                                base.CALLAZA_p_Items.Item(sTargetItem + sSuffix).CALLAZA_p_ValueConverted = dSum.ToString();
                                                dSum = 0.0;
                                                // For an ordinary target the net column is refreshed
                                                // from its columns 1 and 2, in the same way as for
                                                // the edited row at the start of the method.
                                                if (sTargetItem != "CALLAZA_E888")
                                                {
                                                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                    {
                                                        dSum = base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sTargetItem + "1").CALLAZA_p_ValueConverted) - base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sTargetItem + "2").CALLAZA_p_ValueConverted);
                                                        base.CALLAZA_p_Items.Item(sTargetItem + "3").CALLAZA_p_ValueConverted = dSum.ToString();
                                                    }
                                                    else
                                                    {
                                                        dSum = base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sTargetItem + "1").CALLAZA_p_ValueConverted) - base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sTargetItem + "2").CALLAZA_p_ValueConverted);
                                                        base.CALLAZA_p_Items.Item(sTargetItem + "7").CALLAZA_p_ValueConverted = dSum.ToString();
                                                    }
                                                }
                                                else
                                                {
                                                    // The CALLAZA_E888 total is taken from net columns:
                                                    // suffix 3 with company currency, 7 otherwise.
                                                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                    {
                                                        sTotalSuffix = "3";
                                                    }
                                                    else
                                                    {
                                                        sTotalSuffix = "7";
                                                    }
                                                    // Only "+" rows whose ItemOUT is this target count,
                                                    // and each adds the absolute value of its ItemINAkt1
                                                    // source's net column. For example, nets of 500 and
                                                    // -200 give 700.
                                                    foreach (DataRow rowAkt in this.callaza_i_dtValuesAkt1.Rows)
                                                    {
                                                        if (rowAkt["ItemOUT"].ToString() == rowPSU.ItemArray[2].ToString())
                                                        {
                                                            sSourceItem = rowAkt["ItemINAkt1"].ToString() + sTotalSuffix;
                                                            if (rowAkt.ItemArray[3].ToString() == "+")
                                                            {
                                                                dSum += Math.Abs(base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sSourceItem).CALLAZA_p_ValueConverted));
                                                            }
                                                        }
                                                    }
                                                    base.CALLAZA_p_Items.Item(sTargetItem + sTotalSuffix).CALLAZA_p_ValueConverted = dSum.ToString();
                                                }
                                            }
                                            // The same item can also feed a passive-side target,
                                            // found through the source UID at index 6 and guarded
                                            // by its own sLastPas.
                                            if ((rowPSU.ItemArray[6].ToString() != "") && (item.ToString().IndexOf(rowPSU.ItemArray[6].ToString()) > -1) && (rowPSU.ItemArray[2].ToString() != sLastPas))
                                            {
                                                sLastPas = rowPSU.ItemArray[2].ToString();
                                                // The passive target is written to suffix 5 with
                                                // company currency and to 9 otherwise.
                                                if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    sTargetSuffix = "5";
                                                }
                                                else
                                                {
                                                    sTargetSuffix = "9";
                                                }
                                                sTargetItem = rowPSU.ItemArray[2].ToString() + sTargetSuffix;
                                                lstNextItems.Add(sTargetItem);
                                                dSum = 0.0;
                                                foreach (DataRow rowPas in this.callaza_i_dtValuesPas5.Rows)
                                                {
                                                    if (rowPas.ItemArray[2].ToString() == rowPSU.ItemArray[2].ToString())
                                                    {
                                                        // The source UID at index 6 must parse as a 16-bit
                                                        // integer, or Convert.ToInt16 throws and the cascade
                                                        // aborts, with finally still unfreezing the form.
                                                        // Numbers below 65 or equal to 888 read the net
                                                        // column (3 or 7), and others read the target's own
                                                        // suffix.
                                                        if ((Convert.ToInt16(rowPas.ItemArray[6].ToString().Substring(5, 3)) < 65) || (Convert.ToInt16(rowPas.ItemArray[6].ToString().Substring(5, 3)) == 888))
                                                        {
                                                            if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                            {
                                                                sSourceItem = rowPas.ItemArray[6].ToString() + "3";
                                                            }
                                                            else
                                                            {
                                                                sSourceItem = rowPas.ItemArray[6].ToString() + "7";
                                                            }
                                                        }
                                                        else
                                                        {
                                                            sSourceItem = rowPas.ItemArray[6].ToString() + sTargetSuffix;
                                                        }
                                                        switch (rowPas.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                // Passive rows whose ItemOUT is CALLAZA_E999 add
                                                                // absolute values, in the same way as CALLAZA_E888
                                                                // on the asset side.
                                                                if (rowPas["ItemOUT"].ToString() == "CALLAZA_E999")
                                                                {
                                                                    dSum += Math.Abs(base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sSourceItem).CALLAZA_p_ValueConverted));
                                                                }
                                                                else
                                                                {
                                                                    dSum += base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sSourceItem).CALLAZA_p_ValueConverted);
                                                                }
                                                                break;

                                                            case "-":
                                                                dSum -= base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sSourceItem).CALLAZA_p_ValueConverted);
                                                                break;
                                                        }
                                                    }
                                                }
                                                // The passive total replaces the target value and
                                                // was already queued, so its dependents follow in
                                                // the next round.
                                                base.CALLAZA_p_Items.Item(sTargetItem).CALLAZA_p_ValueConverted = dSum.ToString();
                                                dSum = 0.0;
                                            }
                                        }
                                    }
                                    break;

                                // Edits to columns 3, 7, 4 or 8 cascade within the same column.
                                // Sources always come from index 4 and the ItemINAkt1 table,
                                // whatever the suffix.
                                case "3":
                                case "7":
                                case "4":
                                case "8":
                                    foreach (DataRow rowPSU in this.callaza_i_dtValuesPSU.Rows)
                                    {
                                        if ((rowPSU.ItemArray[4].ToString() != "") && (item.ToString().IndexOf(rowPSU.ItemArray[4].ToString()) > -1) && (rowPSU.ItemArray[2].ToString() != sLastAkt))
                                        {
                                            sLastAkt = rowPSU.ItemArray[2].ToString();
                                            // The target keeps the edited suffix. For example, an
                                            // edit in a column ending in 4 recomputes and queues
                                            // the target's column 4.
                                            sTargetItem = rowPSU.ItemArray[2].ToString() + sSuffix;
                                            lstNextItems.Add(sTargetItem);
                                            dSum = 0.0;
                                            foreach (DataRow rowAkt in this.callaza_i_dtValuesAkt1.Rows)
                                            {
                                                if (rowAkt.ItemArray[2].ToString() == rowPSU.ItemArray[2].ToString())
                                                {
                                                    sSourceItem = rowAkt.ItemArray[4].ToString() + sSuffix;
                                                    switch (rowAkt.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            if (rowAkt["ItemOUT"].ToString() == "CALLAZA_E888")
                                                            {
                                                                dSum += Math.Abs(base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sSourceItem).CALLAZA_p_ValueConverted));
                                                            }
                                                            else
                                                            {
                                                                dSum += base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sSourceItem).CALLAZA_p_ValueConverted);
                                                            }
                                                            break;

                                                        case "-":
                                                            dSum -= base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sSourceItem).CALLAZA_p_ValueConverted);
                                                            break;
                                                    }
                                                }
                                            }
                                            base.CALLAZA_p_Items.Item(sTargetItem).CALLAZA_p_ValueConverted = dSum.ToString();
                                            dSum = 0.0;
                                        }
                                        if ((rowPSU.ItemArray[6].ToString() != "") && (item.ToString().IndexOf(rowPSU.ItemArray[6].ToString()) > -1) && (rowPSU.ItemArray[2].ToString() != sLastPas))
                                        {
                                            sLastPas = rowPSU.ItemArray[2].ToString();
                                            // Each asset column maps to its passive counterpart: 3
                                            // to 5, 7 to 9, 4 to 6 and 8 to a.
                                            switch (sSuffix)
                                            {
                                                case "3":
                                                    sTargetSuffix = "5";
                                                    break;

                                                case "7":
                                                    sTargetSuffix = "9";
                                                    break;

                                                case "4":
                                                    sTargetSuffix = "6";
                                                    break;

                                                case "8":
                                                    sTargetSuffix = "a";
                                                    break;
                                            }
                                            sTargetItem = rowPSU.ItemArray[2].ToString() + sTargetSuffix;
                                            lstNextItems.Add(sTargetItem);
                                            dSum = 0.0;
                                            foreach (DataRow rowPas in this.callaza_i_dtValuesPas5.Rows)
                                            {
                                                if (rowPas.ItemArray[2].ToString() == rowPSU.ItemArray[2].ToString())
                                                {
                                                    // The same numeric rule chooses the source column.
                                                    // Numbers below 65 or equal to 888 read the edited
                                                    // suffix, and others read the mapped passive suffix.
                                                    if ((Convert.ToInt16(rowPas.ItemArray[6].ToString().Substring(5, 3)) < 65) || (Convert.ToInt16(rowPas.ItemArray[6].ToString().Substring(5, 3)) == 888))
                                                    {
                                                        sSourceItem = rowPas.ItemArray[6].ToString() + sSuffix;
                                                    }
                                                    else
                                                    {
                                                        sSourceItem = rowPas.ItemArray[6].ToString() + sTargetSuffix;
                                                    }
                                                    switch (rowPas.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            if (rowPas["ItemOUT"].ToString() == "CALLAZA_E999")
                                                            {
                                                                dSum += Math.Abs(base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sSourceItem).CALLAZA_p_ValueConverted));
                                                            }
                                                            else
                                                            {
                                                                dSum += base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sSourceItem).CALLAZA_p_ValueConverted);
                                                            }
                                                            break;

                                                        case "-":
                                                            dSum -= base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sSourceItem).CALLAZA_p_ValueConverted);
                                                            break;
                                                    }
                                                }
                                            }
                                            base.CALLAZA_p_Items.Item(sTargetItem).CALLAZA_p_ValueConverted = dSum.ToString();
                                            dSum = 0.0;
                                        }
                                    }
                                    break;

                                // Edits to passive columns search only the ItemINPas5 table, both
                                // for matching rows and for summing, so no asset target is
                                // recomputed from here.
                                case "5":
                                case "6":
                                case "9":
                                case "a":
                                    foreach (DataRow rowPSU in this.callaza_i_dtValuesPas5.Rows)
                                    {
                                        if ((rowPSU.ItemArray[6].ToString() != "") && (item.ToString().IndexOf(rowPSU.ItemArray[6].ToString()) > -1) && (rowPSU.ItemArray[2].ToString() != sLastPas))
                                        {
                                            sLastPas = rowPSU.ItemArray[2].ToString();
                                            sTargetItem = rowPSU.ItemArray[2].ToString() + sSuffix;
                                            lstNextItems.Add(sTargetItem);
                                            dSum = 0.0;
                                            foreach (DataRow rowPas in this.callaza_i_dtValuesPas5.Rows)
                                            {
                                                if (rowPas.ItemArray[2].ToString() == rowPSU.ItemArray[2].ToString())
                                                {
                                                    if ((Convert.ToInt16(rowPas.ItemArray[6].ToString().Substring(5, 3)) < 65) || (Convert.ToInt16(rowPas.ItemArray[6].ToString().Substring(5, 3)) == 888))
                                                    {
                                                        // Sources that pass the numeric rule read the
                                                        // matching asset column: 5 from 3, 6 from 4, 9 from
                                                        // 7 and a from 8. Other sources read the same
                                                        // passive suffix.
                                                        switch (sSuffix)
                                                        {
                                                            case "5":
                                                                sSourceItem = rowPas.ItemArray[6].ToString() + "3";
                                                                break;

                                                            case "6":
                                                                sSourceItem = rowPas.ItemArray[6].ToString() + "4";
                                                                break;

                                                            case "9":
                                                                sSourceItem = rowPas.ItemArray[6].ToString() + "7";
                                                                break;

                                                            case "a":
                                                                sSourceItem = rowPas.ItemArray[6].ToString() + "8";
                                                                break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        sSourceItem = rowPas.ItemArray[6].ToString() + sSuffix;
                                                    }
                                                    switch (rowPas.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            if (rowPas["ItemOUT"].ToString() == "CALLAZA_E999")
                                                            {
                                                                dSum += Math.Abs(base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sSourceItem).CALLAZA_p_ValueConverted));
                                                            }
                                                            else
                                                            {
                                                                dSum += base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sSourceItem).CALLAZA_p_ValueConverted);
                                                            }
                                                            break;

                                                        case "-":
                                                            dSum -= base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(sSourceItem).CALLAZA_p_ValueConverted);
                                                            break;
                                                    }
                                                }
                                            }
                                            // The new passive total replaces the target and was
                                            // queued above for the next round.
                                            base.CALLAZA_p_Items.Item(sTargetItem).CALLAZA_p_ValueConverted = dSum.ToString();
                                            dSum = 0.0;
                                        }
                                    }
                                    break;
                            }
                        }
                        lstItems.Clear();
                        // A shallow copy is needed because lstNextItems is cleared at the start of
                        // the next round. Sharing one instance would empty the list before it is
                        // walked and stop the cascade.
                        lstItems = (ArrayList) lstNextItems.Clone();
                    }
                }
            }
            catch (Exception exception)
            {
                // Errors, including failed numeric parses and missing items, go to the validate
                // event's caller.
                throw exception;
            }
            finally
            {
                // Only a frozen form is unfrozen, repainted and has its status text cleared, so an
                // early exit with no definition data leaves the form as it was.
                if (bFrozen)
                {
                    base.CALLAZA_p_SboForm.Freeze(false);
                    base.CALLAZA_p_SboForm.Update();
                    base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
            }
        }
    }
}
