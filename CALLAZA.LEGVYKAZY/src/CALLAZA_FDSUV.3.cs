/*
 * Shows the values of one result row from a parent CALLAZA_FDPSUV form in a multi-pane form, lets
 * the user print, save and load the report through CALLAZA_Vykazy, and recomputes dependent sum
 * fields whenever an E0 or E1 entry field is edited. The constructor resolves the parent, and the
 * load event then fills items whose ids equal the result column names and sets enablement,
 * visibility and geometry from the parent's flags. Edits reach CALLAZA_m_PrepocetHodnot through
 * the validate handler. That method lazily fills the mapping tables through CALLAZA_m_GetValuesPSU
 * and then propagates new sums level by level. The mapping tables, the callaza_i_bValuesPSU ready
 * flag and the template and output directories are form fields shared across these calls. The
 * directories are set only during the load event, so the print and save buttons depend on it
 * having run.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using SAPbouiCOM;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Components;
using CALLAZA.Base.DataProvider;
using CALLAZA.Base.DataProvider.SAPBO;
using CALLAZA.Base.DataStructures;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDSUV : CALLAZA_Form
    {
        #region Public Constructors

        /// <summary>
        /// The add-on, form name and parent object go to the base form first. The parent is then
        /// read back through CALLAZA_p_ParentObject, so the base constructor must have run before
        /// CALLAZA_m_SettingParentForms is called.
        /// </summary>
        public CALLAZA_FDSUV(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Both directory fields stay empty until CALLAZA_m_LoadForm copies the add-on's
            // template and reports paths into them. The print and save methods pass these fields
            // straight to CALLAZA_Vykazy.
            callaza_i_sErrMsg = string.Empty;
            callaza_i_TemplateDir = "";
            callaza_i_OutputDir = "";

            // The stored add-on backs CALLAZA_p_AddOn and CALLAZA_p_Bussiness, which every button
            // handler, text lookup and stored-procedure call here goes through.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The parent is resolved during construction, so CALLAZA_p_ParentFormFDPSUV already
            // holds its final value when the load event fires.
            CALLAZA_m_SettingParentForms();
        }

        /// <summary>
        /// Starting parent forms.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {

            // A null parent leaves callaza_i_clsFDPSUV unset, exactly like a parent of another
            // type.
            if (CALLAZA_p_ParentObject != null)
            {
                // GetType returns the runtime type. A subclass of CALLAZA_FDPSUV has a different
                // FullName, so it would not match the string comparison below.
                string w_sClassName = CALLAZA_p_ParentObject.GetType().FullName;

                // The parent is matched by its full type name. Any other parent leaves
                // callaza_i_clsFDPSUV null, and CALLAZA_m_LoadForm then skips all filling.
                if (w_sClassName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPSUV")
                {
                    // The parent is stored once, and every later read of parent data in this form
                    // goes through CALLAZA_p_ParentFormFDPSUV.
                    callaza_i_clsFDPSUV = (CALLAZA_FDPSUV)CALLAZA_p_ParentObject;
                }
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Returns the add-on instance given to the constructor.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// The business object is not cached. It is read through the stored add-on on every access,
        /// so the add-on must be set before any caller uses this property.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// Returns pointer to FDPSUV parent form.
        /// </summary>
        public CALLAZA_FDPSUV CALLAZA_p_ParentFormFDPSUV
        {
            // Returns null when the constructor received no parent or a parent of another type.
            get { return callaza_i_clsFDPSUV; }
        }

        #endregion

        #region Overriden organization methods

        /// <summary>
        /// Loads Form
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Items are filled before the base load event runs.
            CALLAZA_m_LoadForm();
            // Runs the base form's own load handling after the items have been filled and laid
            // out.
            base.CALLAZA_m_FormLoadEvent();
        }

        #endregion
        #region Overriden event methods
        /// <summary>
        /// Forms behaviour on button, combo and checkbox click.
        /// </summary>
        /// <param name="pVal">ItemEvent object</param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The out parameter BubbleEvent is assigned only by the base call. Placing that call
            // in finally ensures it is assigned even when the pane switch throws and the error is
            // shown instead.
            try
            {
                // Each of the seven tab buttons selects the pane with the same number, from 1 to
                // 7. Any other item id changes nothing here and goes straight to the base handler.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FSUV1":
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FSUV2":
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FSUV3":
                        CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                    case "CALLAZA_FSUV4":
                        CALLAZA_p_SboForm.PaneLevel = 4;
                        break;
                    case "CALLAZA_FSUV5":
                        CALLAZA_p_SboForm.PaneLevel = 5;
                        break;
                    case "CALLAZA_FSUV6":
                        CALLAZA_p_SboForm.PaneLevel = 6;
                        break;
                    case "CALLAZA_FSUV7":
                        CALLAZA_p_SboForm.PaneLevel = 7;
                        break;
                }
            }
            catch (System.Exception ex)
            {
                // Errors from the pane switch are shown in a one-button message box and are not
                // rethrown, so the base handler still runs.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        /// <summary>
        /// Unlike the before-action handler, this one has no try block. An exception from print,
        /// save or load leaves the method before the base call.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The default of 1 stands for the answer that allows printing. It changes only when a
            // confirmation box is shown.
            int W_iMsgResult = 1;

            switch (pVal.ItemUID)
            {
                case "CALLAZA_BPRNT":
                    // Without rounding, the user has to confirm before printing. MessageBox
                    // returns 1 for the first (Yes) button, and the default of 1 prints straight
                    // away when rounding is on.
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        // Two-button box whose captions come from the business object's Yes and No
                        // texts. Its return value replaces the default.
                        W_iMsgResult = CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                    }

                    // Printing runs with the default value or with the first button. Any other
                    // answer skips it and falls through to the break.
                    if (W_iMsgResult == 1)
                        CALLAZA_m_PrintSuvahaFDF();

                    break;
                // CALLAZA_BUS writes the report as XML from the template name held in
                // CALLAZA_ESAB.
                case "CALLAZA_BUS":
                    CALLAZA_m_SaveSuvaha();
                    break;
                // CALLAZA_BNS asks for an XML file and loads it back into the form.
                case "CALLAZA_BNS":
                    CALLAZA_m_LoadSuvaha();
                    break;
                // CALLAZA_BUPO writes the XML for the template name with the _VV suffix.
                case "CALLAZA_BUPO":
                    CALLAZA_m_SaveSuvahaVV();
                    break;
            }

            // The base handler runs after the chosen action and assigns BubbleEvent.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Only changed entries in the E0 and E1 fields start a recalculation. Changes made by the
        /// recalculation itself go through the value setter, not through a user edit.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // IndexOf matches the prefix anywhere in the id, so any item whose id contains either
            // text counts as an entry field. The E8 and E9 fields that CALLAZA_m_LoadForm also
            // enables do not start a recalculation.
            if (pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1 || pVal.ItemUID.IndexOf("CALLAZA_E1", 0) > -1)
            {
                if (pVal.ItemChanged == true)
                {
                    // The full item id is passed on, and its last character decides which column
                    // family is recalculated.
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
            }
            // The base validate handler is reached only if the recalculation returns normally.
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion
        #region Private callaza_a_Methodss

        /// <summary>
        /// UDO form loading.
        /// Disables some items and buttons.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar switches are turned off before anything else, including when no
                // FDPSUV parent is present.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // The directories are captured here, and only here, for later use by the print and
                // save buttons.
                callaza_i_TemplateDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // Without an FDPSUV parent the form keeps its design-time values and layout. Only
                // the toolbar and directory steps above take effect.
                if (CALLAZA_p_ParentFormFDPSUV != null)
                {
                    //Checks if creating of report is possible
                    CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha;

                    // The parent's value is copied into the form field that the CALLAZA_BPRNT
                    // handler checks before printing.
                    callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie;

                    // When the flag is false, a language text is written into CALLAZA_EOM2 and
                    // both CALLAZA_EOM2 and CALLAZA_EUL are made read-only.
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        // Texts are looked up by add-on code, form name and message key. The same
                        // lookup is used for every user-facing text in this form.
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_01");
                        CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value = callaza_i_sErrMsg;
                        CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                        CALLAZA_m_SwitchItemEnable("CALLAZA_EUL", false);
                    }

                    //Show chosen parameters
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_02");

                    // CALLAZA_p_iTypOdDo selects which parent option button's caption is appended
                    // to the prefix text: 1, 2 or 3. Any other value leaves CALLAZA_EODD as it is.
                    switch (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_iTypOdDo)
                    {
                        case 1:
                            CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items.Item("CALLAZA_OUCT").CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 2:
                            CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items.Item("CALLAZA_ODOK").CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 3:
                            CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items.Item("CALLAZA_ODPH").CALLAZA_p_SboOptionButton.Caption;
                            break;
                    }

                    // This tests the same parent flag as callaza_i_bZaokruhlovanie above and
                    // replaces the CALLAZA_LZAO caption with a language text.
                    if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                    {
                        CALLAZA_p_Items.Item("CALLAZA_LZAO").CALLAZA_p_SboStaticText.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_03");
                    }

                    //Writes data from PSU to form
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha != null && CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows.Count > 0)
                    {
                        // The mappings are needed here to decide which sum lines may be enabled,
                        // before the values are written below.
                        if (!callaza_i_bValuesPSU && CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                        {
                            // Thanks to the callaza_i_bValuesPSU guard, the stored procedure is
                            // not called again if the tables are already loaded. When
                            // CALLAZA_p_AktualizaciaPovolena is false, the tables are not loaded
                            // here, and the enabling code that needs them is not reached either.
                            CALLAZA_m_GetValuesPSU(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);
                        }
                        // Only the first row of the parent's result table is shown. Any further
                        // rows are ignored.
                        DataRow w_Row = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows[0];
                        // Each column is matched to a form item by name. The loop sets values,
                        // enablement and visibility in one pass over the columns.
                        foreach (DataColumn w_Col in w_Row.Table.Columns)
                        {
                            // The Contains check avoids looking up an item that the form does not
                            // have.
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(w_Col.ColumnName))
                            {
                                // Form item ids equal the result column names. Columns that have
                                // no matching item are skipped.
                                CALLAZA_p_Items.Item(w_Col.ColumnName).CALLAZA_p_ValueConverted = w_Row[w_Col.ColumnName].ToString();
                                // Only columns whose names contain E0, E1, E8 or E9 get the enable
                                // and visibility rules below. Other matched columns only receive
                                // their value.
                                if (w_Col.ColumnName.IndexOf("CALLAZA_E0", 0) > -1 || w_Col.ColumnName.IndexOf("CALLAZA_E1", 0) > -1 || w_Col.ColumnName.IndexOf("CALLAZA_E8", 0) > -1 || w_Col.ColumnName.IndexOf("CALLAZA_E9", 0) > -1)
                                {
                                    //If updating of sum lines is disabled
                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                                    {
                                        // The exact string "Y" makes every such field editable.
                                        // Any other value takes the filtered branch, which leaves
                                        // sum outputs read-only.
                                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                        {
                                            // Inside this branch CALLAZA_p_AktualizaciaPovolena is
                                            // true, so the assignment always enables the item.
                                            CALLAZA_p_Items.Item(w_Col.ColumnName).CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                        }
                                        else
                                        {
                                            //List of items, which can't be updated
                                            if (callaza_i_dtDistinctPSU != null && callaza_i_dtDistinctPSU.Rows.Count > 0)
                                            {
                                                // When sum-line updating is off, an item stays
                                                // disabled if it is a sum output, that is, its first
                                                // 8 characters appear as an ItemOUT. Items with
                                                // column digit 3 or 7 are disabled too, because
                                                // those are always computed.
                                                if (callaza_i_dtDistinctPSU.Select("ItemOUT ='" + w_Col.ColumnName.Substring(0, 8) + "'").Length == 0 && w_Col.ColumnName.Substring(8, 1) != "3" && w_Col.ColumnName.Substring(8, 1) != "7")
                                                {
                                                    // This line is reached only when the mapping tables
                                                    // have loaded with rows. If callaza_i_dtDistinctPSU
                                                    // is null or empty, no field is enabled in this
                                                    // branch, and every field keeps its design-time
                                                    // state.
                                                    CALLAZA_p_Items.Item(w_Col.ColumnName).CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                                }
                                            }
                                        }
                                    }
                                    //Hide inactive fields for firemna j.e.
                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                    {
                                        // The last character of the name is the column digit. It
                                        // decides which currency block the field belongs to.
                                        switch (w_Col.ColumnName.Substring(w_Col.ColumnName.Length - 1, 1))
                                        {
                                            // The column digits 3 and 4 are made visible and keep
                                            // their position. They are widened to 170 only when
                                            // the parent's SystemovaMena flag is off. The code
                                            // here only turns fields on, so a column digit not
                                            // listed keeps whatever visibility it already had.
                                            case "3":
                                            case "4":
                                                CALLAZA_p_Items.Item(w_Col.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                                if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                                {
                                                    CALLAZA_p_Items.Item(w_Col.ColumnName).CALLAZA_p_SboItem.Width = 170;
                                                }
                                                break;
                                            // The column digits 5 and 6 get the wider width of 251
                                            // under the same condition.
                                            case "5":
                                            case "6":
                                                CALLAZA_p_Items.Item(w_Col.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                                if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                                {
                                                    CALLAZA_p_Items.Item(w_Col.ColumnName).CALLAZA_p_SboItem.Width = 251;
                                                }
                                                break;
                                        }
                                    }
                                    //Hide inactive fields for systemova mena
                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                    {
                                        // The system-currency block covers the column digits 7, 8,
                                        // 9 and a. When both flags are on, all four blocks are
                                        // visible, and neither is moved nor resized.
                                        switch (w_Col.ColumnName.Substring(w_Col.ColumnName.Length - 1, 1))
                                        {
                                            case "7":
                                            case "8":
                                                CALLAZA_p_Items.Item(w_Col.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                                if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    // With only the system currency shown, the system
                                                    // columns are moved left by the width of the hidden
                                                    // company columns and widened. The 86 and 126
                                                    // offsets match the 170 and 251 widths used for the
                                                    // company columns.
                                                    CALLAZA_p_Items.Item(w_Col.ColumnName).CALLAZA_p_SboItem.Left = CALLAZA_p_Items.Item(w_Col.ColumnName).CALLAZA_p_SboItem.Left - 86;
                                                    // For example, a field at Left 300 moves to 214 and
                                                    // becomes 170 wide when only the SystemovaMena flag
                                                    // is set.
                                                    CALLAZA_p_Items.Item(w_Col.ColumnName).CALLAZA_p_SboItem.Width = 170;
                                                }
                                                break;
                                            case "9":
                                            case "a":
                                                CALLAZA_p_Items.Item(w_Col.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                                if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    // For example, a field at Left 500 moves to 374 and
                                                    // becomes 251 wide. These are the same offset and
                                                    // width pair used for the 5 and 6 columns.
                                                    CALLAZA_p_Items.Item(w_Col.ColumnName).CALLAZA_p_SboItem.Left = CALLAZA_p_Items.Item(w_Col.ColumnName).CALLAZA_p_SboItem.Left - 126;
                                                    CALLAZA_p_Items.Item(w_Col.ColumnName).CALLAZA_p_SboItem.Width = 251;
                                                }
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Save, load and the _VV save are unavailable in system currency or without
                    // rounding. Printing is unavailable only in system currency.
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena || !CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                    {
                        // These three buttons are disabled, never enabled, here. Their enabled
                        // state otherwise comes from the form design.
                        CALLAZA_p_Items.Item("CALLAZA_BUPO").CALLAZA_p_SboItem.Enabled = false;
                        CALLAZA_p_Items.Item("CALLAZA_BUS").CALLAZA_p_SboItem.Enabled = false;
                        CALLAZA_p_Items.Item("CALLAZA_BNS").CALLAZA_p_SboItem.Enabled = false;
                    }

                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                    {
                        // Printing is blocked only by the SystemovaMena flag. The rounding
                        // confirmation in the press handler covers the other case.
                        CALLAZA_p_Items.Item("CALLAZA_BPRNT").CALLAZA_p_SboItem.Enabled = false;
                    }

                    // The EM items follow the same scheme as the value columns: items ending in 1
                    // belong to the FiremnaMena block and items ending in 2 to the SystemovaMena
                    // block. When both flags are set, all eight are shown without any geometry
                    // change.
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena && CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                    {
                        CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items.Item("CALLAZA_EM51").CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items.Item("CALLAZA_EM61").CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Visible = true;
                    }
                    else
                    {
                        // With only SystemovaMena set, the ...2 items move left by the same 86 and
                        // 126 offsets as the value fields, so headers stay aligned with their
                        // columns.
                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                        {
                            CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Left = CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Left - 86;
                            CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Width = 170;
                            CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Left = CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Left - 86;
                            CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Width = 170;
                            CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Left = CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Left - 126;
                            CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Width = 251;
                            CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Left = CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Left - 126;
                            CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Width = 251;
                        }
                        // With only FiremnaMena set, the ...1 items are widened in place. EM3 and
                        // EM4 get 170 and EM5 and EM6 get 251, matching the value fields. When
                        // neither flag is set, no EM item is made visible.
                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                        {
                            CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items.Item("CALLAZA_EM51").CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items.Item("CALLAZA_EM61").CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Width = 170;
                            CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Width = 170;
                            CALLAZA_p_Items.Item("CALLAZA_EM51").CALLAZA_p_SboItem.Width = 251;
                            CALLAZA_p_Items.Item("CALLAZA_EM61").CALLAZA_p_SboItem.Width = 251;
                        }
                    }

                    // UdajePO "3" with a file chosen in the parent loads the _VV data from that
                    // file right away.
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_UdajePO == "3" && !CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File.Equals(string.Empty))
                    {
                        // The _VV file is loaded after the result row has been written, so values
                        // read from the file overwrite those taken from the parent's result table.
                        CALLAZA_m_LoadSuvahaVV();
                    }

                    // Pane 1 is selected last, after all layout changes have been made.
                    CALLAZA_p_SboForm.PaneLevel = 1;
                }
            }
            catch (Exception ex)
            {
                // Any failure during loading is passed up to the load event's caller.
                throw ex;
            }
        }

        /// <summary>
        /// Loads the mapping of sum lines for the given template from the add-on's stored
        /// procedure. It then builds four tables from it: one row per distinct ItemOUT, and the
        /// subsets for ItemINAkt1, ItemINAkt2 and ItemINPas5. When the call fails, the error is
        /// only shown and callaza_i_bValuesPSU stays false, so the next edit retries the call.
        /// </summary>
        private void CALLAZA_m_GetValuesPSU(string callaza_a_sTemplateSuvaha)
        {
            try
            {
                // The procedure takes a single parameter, the template name.
                ArrayList callaza_a_params = new ArrayList();
                DataRow[] w_value;
                string w_ItemOut = "";
                callaza_a_params.Add(callaza_a_sTemplateSuvaha);
                // The procedure name is built as "sp_" plus the add-on prefix and add-on code plus
                // a fixed suffix. A different prefix or code therefore calls a different
                // procedure.
                CALLAZA_ResultSP w_ResultSp = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_Suvaha2003sk_1_Ptab", callaza_a_params, false);

                // Errors are reported through the result object rather than by an exception.
                if (!w_ResultSp.CALLAZA_p_IsError)
                {
                    // The full result is kept as returned. The later tables are all built from it.
                    callaza_i_dtValuesPSU = w_ResultSp.CALLAZA_p_ResultTable;

                    // The distinct list keeps the first row of each run of equal ItemOUT. It holds
                    // unique outputs only if the procedure returns rows ordered by ItemOUT.
                    callaza_i_dtDistinctPSU = callaza_i_dtValuesPSU.Clone();
                    // Select with no filter returns every row of the table.
                    w_value = callaza_i_dtValuesPSU.Select();

                    // For example, an ItemOUT sequence A, A, B, A yields distinct rows A, B, A,
                    // with one row for each change of value.
                    for (int i = 0; i < w_value.Length; i++)
                    {
                        // Index 2 is the ItemOUT column of the result.
                        if (w_ItemOut != w_value[i].ItemArray[2].ToString())
                        {
                            callaza_i_dtDistinctPSU.ImportRow(w_value[i]);
                            w_ItemOut = w_value[i].ItemArray[2].ToString();
                        }
                    }

                    // Clone copies only the schema, so each subset table starts empty and receives
                    // imported rows.
                    callaza_i_dtValuesAkt1 = callaza_i_dtValuesPSU.Clone();
                    // Only rows with a non-empty ItemINAkt1 are kept. The column-1 sums and the
                    // E888 net sum read these rows.
                    w_value = callaza_i_dtValuesPSU.Select("ItemINAkt1 <> ''");
                    for (int i = 0; i < w_value.Length; i++)
                    {
                        callaza_i_dtValuesAkt1.ImportRow(w_value[i]);
                    }

                    // The same filter on ItemINAkt2 gives the rows the column-2 sums read.
                    callaza_i_dtValuesAkt2 = callaza_i_dtValuesPSU.Clone();
                    w_value = callaza_i_dtValuesPSU.Select("ItemINAkt2 <> ''");
                    for (int i = 0; i < w_value.Length; i++)
                    {
                        callaza_i_dtValuesAkt2.ImportRow(w_value[i]);
                    }

                    // The same filter on ItemINPas5 gives the rows every passive-side total reads.
                    callaza_i_dtValuesPas5 = callaza_i_dtValuesPSU.Clone();
                    w_value = callaza_i_dtValuesPSU.Select("ItemINPas5 <> ''");
                    for (int i = 0; i < w_value.Length; i++)
                    {
                        callaza_i_dtValuesPas5.ImportRow(w_value[i]);
                    }

                    // This flag is set only after every table is built, so a partial load is not
                    // treated as ready.
                    callaza_i_bValuesPSU = true;
                }
                else
                {
                    // On failure, the tables and the flag keep whatever a previous call left in
                    // them, which on a first call means null and false.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(w_ResultSp.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exceptions such as a missing column in a Select filter go to the caller.
                throw ex;
            }
        }

        /// <summary>
        /// Shows a status message, then generates an FDF report from the template named in
        /// CALLAZA_ESAB. This form instance is passed along as the data source.
        /// </summary>
        private void CALLAZA_m_PrintSuvahaFDF()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_Vykazy w_clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // The form itself is passed, so the report reads the current field values,
                // including any recalculated sums.
                w_clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir);
            }
            catch (Exception E)
            {
                throw E;
            }
            finally
            {
                // The status bar is cleared in finally, whether generation succeeded or threw.
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Same flow as printing, but the output type is xml and the status text has its own key.
        /// </summary>
        private void CALLAZA_m_SaveSuvaha()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_SaveSuvaha_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_Vykazy w_clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // The template name is read from CALLAZA_ESAB at the moment of saving.
                w_clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir);
            }
            catch (Exception E)
            {
                throw E;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Writes XML for the _VV template. Unlike the other save, it shows no status message and
        /// has no finally block.
        /// </summary>
        private void CALLAZA_m_SaveSuvahaVV()
        {
            // The _VV export uses the same template name with the "_VV" suffix.
            string w_sNazovSatabu = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";

            try
            {
                CALLAZA_Vykazy w_clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // Same generator call as CALLAZA_m_SaveSuvaha, except for the suffixed template
                // name.
                w_clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, w_sNazovSatabu, callaza_i_TemplateDir, callaza_i_OutputDir);
            }
            catch (Exception E)
            {
                throw E;
            }
        }

        /// <summary>
        /// Picks an XML file through the add-on's file dialog and loads its values into the form
        /// under the template named in CALLAZA_ESAB.
        /// </summary>
        private void CALLAZA_m_LoadSuvaha()
        {
            // Both strings start empty. An empty file path at the end means nothing is loaded.
            string callaza_a_sDirectoryPath = string.Empty;
            string callaza_a_sFile = string.Empty;
            try
            {
                // The business object's output directory takes precedence over the add-on's
                // reports directory when it is set.
                callaza_a_sDirectoryPath = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                // With no output directory configured, the dialog opens in the add-on reports
                // directory. A configured directory that does not exist shows a message and leaves
                // the file empty, so nothing is loaded.
                if (callaza_a_sDirectoryPath.Equals(string.Empty))
                {
                    // The dialog gets a start directory, a default file name made from a language
                    // text plus ".xml", and the "xml" extension.
                    callaza_a_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", null);
                }
                else if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_a_sDirectoryPath))
                {
                    // A backslash is appended to the configured directory before it is passed to
                    // the dialog. The reports path above is passed unchanged.
                    callaza_a_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_a_sDirectoryPath + "\\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", null);
                }
                else
                {
                    // The message text has a %par1% placeholder that is replaced by the missing
                    // directory path.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_a_sDirectoryPath), 1, "", "", "");
                }

                // An empty path skips the whole load. The finally block still resets focus and the
                // template field.
                if (!callaza_a_sFile.Equals(string.Empty))
                {
                    // Pane 1 is shown and the template field is enabled before loading.
                    // CALLAZA_m_LoadVykaz reads the template name from that field.
                    CALLAZA_p_Items.Item("CALLAZA_FSUV1").CALLAZA_m_Click();
                    // CALLAZA_ESAB is enabled and clicked so it can receive focus. The finally
                    // block disables it again.
                    CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_m_Click();
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadSuvaha_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    // The form is frozen while values are written, and the finally block unfreezes
                    // it.
                    CALLAZA_p_SboForm.Freeze(true);

                    CALLAZA_Vykazy w_clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                    // The loader receives this form, the template name and the chosen file, and
                    // writes the file's values into the form's items.
                    w_clsVykaz.CALLAZA_m_LoadVykaz(this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_a_sFile);
                }
            }
            catch (Exception E)
            {
                throw E;
            }
            finally
            {
                // Whatever the outcome, the finally block unfreezes the form, moves focus to EICO
                // and disables the template field again. A cancelled dialog also runs it.
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();
                CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = false;
                // Update redraws the form once after the freeze is released.
                CALLAZA_p_SboForm.Update();
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }

        }

        /// <summary>
        /// Loads the _VV variant of the template from the file path held by the parent form. The
        /// template field is not enabled around the load.
        /// </summary>
        private void CALLAZA_m_LoadSuvahaVV()
        {
            string w_sNazovSatabu = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";

            try
            {
                //CESTA K PYVKAZU
                string w_path_vv = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File;
                // Pane 1 is selected before the form is frozen.
                CALLAZA_p_Items.Item("CALLAZA_FSUV1").CALLAZA_m_Click();
                CALLAZA_p_SboForm.Freeze(true);
                CALLAZA_Vykazy w_clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // The parent's file path is used directly, without a dialog or a directory check.
                w_clsVykaz.CALLAZA_m_LoadVykaz(this, w_sNazovSatabu, w_path_vv);
            }
            catch (Exception E)
            {
                throw E;
            }
            finally
            {
                // Unlike CALLAZA_m_LoadSuvaha, the finally block neither toggles CALLAZA_ESAB nor
                // clears the status bar.
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();
                CALLAZA_p_SboForm.Update();

            }

        }

        /// <summary>
        /// Recomputes every sum line that depends on the changed field. It walks the dependency
        /// tables level by level: the items changed in one pass become the inputs of the next, and
        /// it stops when a pass adds no item. A row map that leads back to an earlier item would
        /// keep the loop running forever, so the stored procedure's mapping must stay acyclic.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            // This holds the item ids used as sources in the current pass. It starts with the
            // edited item only.
            ArrayList w_callaza_i_ItemsUp = new ArrayList();
            // This collects every output written during the current pass. It is copied into the
            // working list at the end of the pass.
            ArrayList w_callaza_i_ItemsLast = new ArrayList();
            // The last character of the item id picks the column kind, for example "1" or "2" for
            // the entry columns and "3"/"7" for the results. It is taken once from the edited item
            // and reused for every level. So all items queued in later passes are treated as the
            // same column kind as the original edit.
            string w_callaza_i_Item = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
            // The column digit is used as an offset into the mapping row. The source-id column is
            // at index 3 plus this value.
            int w_callaza_i_iPreptocet = 0;
            string w_callaza_i_Sum = "";
            string w_callaza_i_callaza_a_sItemIN = "";
            string w_callaza_i_callaza_a_sItemOUT = "";
            double w_callaza_i_dReturn = 0;
            // These two check values track the last output handled for the asset mapping and for
            // the passive mapping. Each is reset for every source item.
            string w_callaza_i_callaza_a_sItemOUTCheck = "";
            string w_callaza_i_callaza_a_sItemOUTCheck2 = "";
            string w_callaza_i_sTypAkt = string.Empty;

            // This records whether this call froze the form, so the catch unfreezes only what it
            // froze.
            bool callaza_l_bFrozen = false;
            try
            {
                // The mapping tables load lazily, so a validate that fires before they are built
                // still works.
                if (!callaza_i_bValuesPSU)
                {
                    // If this load fails, its message is shown and the table checks below decide
                    // whether anything is recalculated.
                    CALLAZA_m_GetValuesPSU(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);
                }

                // With no mapping rows, the method returns without freezing the form or touching
                // any field.
                if (callaza_i_dtValuesPSU != null && callaza_i_dtValuesPSU.Rows.Count > 0)
                {
                    // The status message stays up for the whole recalculation and is cleared on
                    // both the normal and the error path.
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    CALLAZA_p_SboForm.Freeze(true);
                    callaza_l_bFrozen = true;

                    //vyplni prve riadky AKTIVA a PASIVA
                    //prvy krok
                    w_callaza_i_ItemsUp.Add(callaza_a_sItemUID);

                    // Character 9 of the id is the column digit. Changing column 1 or 2 directly
                    // updates the same row's result column. That result is column 3 when the
                    // company currency is on, otherwise column 7. For example, values 1200 in "1"
                    // and 200 in "2" give 1000.
                    if (callaza_a_sItemUID.Substring(8, 1) == "1" || callaza_a_sItemUID.Substring(8, 1) == "2") //EN,BN
                    {
                        // Both branches read columns 1 and 2 of the same base, so editing either
                        // column produces the same net value. Only the target column differs.
                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                        {
                            w_callaza_i_callaza_a_sItemOUT = callaza_a_sItemUID.Substring(0, 8);
                            w_callaza_i_dReturn = CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemOUT + "1").CALLAZA_p_ValueConverted) - CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemOUT + "2").CALLAZA_p_ValueConverted);
                            CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemOUT + "3").CALLAZA_p_ValueConverted = w_callaza_i_dReturn.ToString();
                        }
                        else
                        {
                            w_callaza_i_callaza_a_sItemOUT = callaza_a_sItemUID.Substring(0, 8);
                            w_callaza_i_dReturn = CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemOUT + "1").CALLAZA_p_ValueConverted) - CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemOUT + "2").CALLAZA_p_ValueConverted);
                            // When FiremnaMena is off, the net goes to column 7, and column 3 is
                            // left unchanged.
                            CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemOUT + "7").CALLAZA_p_ValueConverted = w_callaza_i_dReturn.ToString();
                        }
                    }
                    // Each pass collects newly written sum items into the next list. The original
                    // entry item sits only in the first pass.
                    while (w_callaza_i_ItemsUp.Count > 0)
                    {
                        // The next list is rebuilt per pass, and it is cloned into the working
                        // list at the end of the pass. That lets foreach run over one list while
                        // the other is being filled.
                        w_callaza_i_ItemsLast.Clear();
                        // Each source item is matched against every mapping row. One item can
                        // therefore start several output sums.
                        foreach (string w_callaza_i_callaza_a_sItem in w_callaza_i_ItemsUp)
                        {
                            // These resets keep each source item from inheriting a running total
                            // or a duplicate check from the previous item.
                            w_callaza_i_dReturn = 0;
                            w_callaza_i_callaza_a_sItemOUTCheck = "";
                            w_callaza_i_callaza_a_sItemOUTCheck2 = "";

                            // Because this digit comes from the original edit, it also decides how
                            // passive outputs queued in later passes are handled.
                            switch (w_callaza_i_Item)
                            {
                                case "1":                                                       //BA
                                case "2":                                                       //BP
                                    // The E888 total row is skipped as a source here, so a row
                                    // never feeds the totals that contain it.
                                    if (w_callaza_i_callaza_a_sItem.IndexOf("CALLAZA_E888") == -1)
                                    {
                                        // The column digit, 1 or 2, is added to 3 to pick the
                                        // source-item column in the table row, giving index 4 or
                                        // 5.
                                        w_callaza_i_iPreptocet = Convert.ToInt16(w_callaza_i_Item);
                                        // The asset and passive mappings are both checked for each
                                        // mapping row. A row can contribute to both sides.
                                        foreach (System.Data.DataRow W_Row in callaza_i_dtValuesPSU.Rows)
                                        {
                                            // In a row of the mapping table, index 2 is the output
                                            // item (ItemOUT), index 3 is the sign, and the
                                            // following columns hold the input item ids. A blank
                                            // input means this row does not take part in this
                                            // column.
                                            if (W_Row.ItemArray[3 + w_callaza_i_iPreptocet].ToString() != "")
                                            {
                                                // The match uses IndexOf, so the mapped input only
                                                // has to be a prefix of the changed item id. The
                                                // item id carries an extra column digit after it.
                                                if (w_callaza_i_callaza_a_sItem.IndexOf(W_Row.ItemArray[3 + w_callaza_i_iPreptocet].ToString()) > -1)
                                                {
                                                    // Rows are expected to be grouped by ItemOUT,
                                                    // because the same output is computed only once per
                                                    // consecutive run. The check values are reset per
                                                    // source item, so a non-grouped output could be
                                                    // summed more than once.
                                                    if (W_Row.ItemArray[2].ToString() != w_callaza_i_callaza_a_sItemOUTCheck)
                                                    {
                                                        // Recording the output here stops further
                                                        // consecutive rows with the same ItemOUT from
                                                        // recomputing it for this source item.
                                                        w_callaza_i_callaza_a_sItemOUTCheck = W_Row.ItemArray[2].ToString();
                                                        w_callaza_i_callaza_a_sItemOUT = W_Row.ItemArray[2].ToString();
                                                        // The output id is the ItemOUT base plus the column
                                                        // digit of the edit, so the sum lands in the same
                                                        // column as its inputs.
                                                        w_callaza_i_Sum = w_callaza_i_callaza_a_sItemOUT + w_callaza_i_Item;
                                                        // Duplicates are not filtered. An output reached
                                                        // from two source items in one pass is queued twice
                                                        // and recomputed twice in the next pass.
                                                        w_callaza_i_ItemsLast.Add(w_callaza_i_Sum);

                                                        w_callaza_i_dReturn = 0;
                                                        switch (w_callaza_i_Item)
                                                        {
                                                            case "1":
                                                                // Every ItemINAkt1 row with the same ItemOUT
                                                                // contributes to the column-1 sum, not only the row
                                                                // that matched the edited item.
                                                                foreach (DataRow w_Row in callaza_i_dtValuesAkt1.Rows)
                                                                {
                                                                    if (w_Row.ItemArray[2].ToString() == W_Row.ItemArray[2].ToString())
                                                                    {
                                                                        // The input item id is the mapped base id plus the
                                                                        // current column digit.
                                                                        w_callaza_i_callaza_a_sItemIN = w_Row.ItemArray[3 + w_callaza_i_iPreptocet].ToString() + w_callaza_i_Item;

                                                                        // The sign column accepts "+" and "-". A row with
                                                                        // any other sign is skipped and adds nothing.
                                                                        switch (w_Row.ItemArray[3].ToString())
                                                                        {
                                                                            case "+":
                                                                                // Inputs to the E888 total are added as absolute
                                                                                // values, so negative balances still increase it.
                                                                                if (w_Row["ItemOUT"].ToString() == "CALLAZA_E888")
                                                                                {
                                                                                    // For example, E888 inputs of -100 and 50 give 150
                                                                                    // here, while an ordinary output would get -50.
                                                                                    w_callaza_i_dReturn = w_callaza_i_dReturn + Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemIN).CALLAZA_p_ValueConverted));
                                                                                }
                                                                                else
                                                                                {
                                                                                    // For example, rows +A, +B and -C with values 100,
                                                                                    // 50 and 30 give 100 + 50 - 30 = 120.
                                                                                    w_callaza_i_dReturn = w_callaza_i_dReturn + CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemIN).CALLAZA_p_ValueConverted);
                                                                                }
                                                                                break;
                                                                            // Subtraction never uses the absolute value, even
                                                                            // for E888.
                                                                            case "-":
                                                                                w_callaza_i_dReturn = w_callaza_i_dReturn - CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemIN).CALLAZA_p_ValueConverted);
                                                                                break;
                                                                        }
                                                                    }
                                                                }
                                                                break;
                                                            case "2":
                                                                // The column-2 sums use the ItemINAkt2 subset. The
                                                                // source id comes from index 5, the ItemINAkt2
                                                                // position for an offset of 2.
                                                                foreach (DataRow w_Row in callaza_i_dtValuesAkt2.Rows)
                                                                {
                                                                    if (w_Row.ItemArray[2].ToString() == W_Row.ItemArray[2].ToString())
                                                                    {
                                                                        // The input id is the mapped base plus "2", so only
                                                                        // column-2 fields are read for this sum.
                                                                        w_callaza_i_callaza_a_sItemIN = w_Row.ItemArray[3 + w_callaza_i_iPreptocet].ToString() + w_callaza_i_Item;

                                                                        switch (w_Row.ItemArray[3].ToString())
                                                                        {
                                                                            case "+":
                                                                                if (w_Row["ItemOUT"].ToString() == "CALLAZA_E888")
                                                                                {
                                                                                    w_callaza_i_dReturn = w_callaza_i_dReturn + Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemIN).CALLAZA_p_ValueConverted));
                                                                                }
                                                                                else
                                                                                {
                                                                                    w_callaza_i_dReturn = w_callaza_i_dReturn + CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemIN).CALLAZA_p_ValueConverted);
                                                                                }
                                                                                break;
                                                                            case "-":
                                                                                w_callaza_i_dReturn = w_callaza_i_dReturn - CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemIN).CALLAZA_p_ValueConverted);
                                                                                break;
                                                                        }
                                                                    }
                                                                }
                                                                break;
                                                        }
                                                        // The new sum is written before the row difference
                                                        // below, because that difference reads this value
                                                        // back.
                                                        CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemOUT + w_callaza_i_Item).CALLAZA_p_ValueConverted = w_callaza_i_dReturn.ToString();
                                                        //vypocet riadkov 1, 2, 3(7)
                                                        w_callaza_i_dReturn = 0;
                                                        // For an ordinary output, the net column is
                                                        // recomputed as column 1 minus column 2. The E888
                                                        // total instead sums the absolute net values of its
                                                        // mapped inputs.
                                                        if (w_callaza_i_callaza_a_sItemOUT != "CALLAZA_E888")
                                                        {
                                                            if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                            {
                                                                // For example, if column 1 of the output was just
                                                                // set to 120 and its column 2 holds 20, column 3
                                                                // becomes 100.
                                                                w_callaza_i_dReturn = CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemOUT + "1").CALLAZA_p_ValueConverted) - CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemOUT + "2").CALLAZA_p_ValueConverted);
                                                                CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemOUT + "3").CALLAZA_p_ValueConverted = w_callaza_i_dReturn.ToString();
                                                            }
                                                            else
                                                            {
                                                                w_callaza_i_dReturn = CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemOUT + "1").CALLAZA_p_ValueConverted) - CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemOUT + "2").CALLAZA_p_ValueConverted);
                                                                // The net value is written but not queued. Later
                                                                // passes propagate only through the column of the
                                                                // edit, so a net field's own dependants are not
                                                                // recomputed from it here.
                                                                CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemOUT + "7").CALLAZA_p_ValueConverted = w_callaza_i_dReturn.ToString();
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                            {
                                                                // The net column digit follows the active currency:
                                                                // "3" for company currency, "7" for system currency.
                                                                w_callaza_i_sTypAkt = "3";
                                                            }
                                                            else
                                                            {
                                                                w_callaza_i_sTypAkt = "7";
                                                            }
                                                            // The E888 net column is rebuilt from the ItemINAkt1
                                                            // rows whose ItemOUT is E888, found by column name
                                                            // rather than by index.
                                                            foreach (DataRow w_Row in callaza_i_dtValuesAkt1.Rows)
                                                            {
                                                                if (w_Row["ItemOUT"].ToString() == W_Row.ItemArray[2].ToString())
                                                                {
                                                                    w_callaza_i_callaza_a_sItemIN = w_Row["ItemINAkt1"].ToString() + w_callaza_i_sTypAkt;

                                                                    // Only "+" rows count here. A "-" row mapped to E888
                                                                    // contributes nothing to its net column.
                                                                    if (w_Row.ItemArray[3].ToString() == "+")
                                                                    {
                                                                        w_callaza_i_dReturn = w_callaza_i_dReturn + Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemIN).CALLAZA_p_ValueConverted));
                                                                    }
                                                                }
                                                            }
                                                            // The E888 net value is written to column 3 or 7,
                                                            // and like the ordinary net it is not queued.
                                                            CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemOUT + w_callaza_i_sTypAkt).CALLAZA_p_ValueConverted = w_callaza_i_dReturn.ToString();
                                                        }
                                                    }
                                                }
                                            }

                                            // Index 6 holds the liability-side mapping, which
                                            // feeds the separate passive total columns: "5" for
                                            // company currency and "9" for system currency.
                                            if (W_Row.ItemArray[6].ToString() != "")
                                            {
                                                // The same prefix match as the asset side, but
                                                // against the passive source column at index 6.
                                                if (w_callaza_i_callaza_a_sItem.IndexOf(W_Row.ItemArray[6].ToString()) > -1)
                                                {
                                                    if (W_Row.ItemArray[2].ToString() != w_callaza_i_callaza_a_sItemOUTCheck2)
                                                    {
                                                        w_callaza_i_callaza_a_sItemOUTCheck2 = W_Row.ItemArray[2].ToString();
                                                        // The passive total column follows the FiremnaMena
                                                        // flag, not the edited column.
                                                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                        {
                                                            w_callaza_i_sTypAkt = "5";
                                                        }
                                                        else
                                                        {
                                                            w_callaza_i_sTypAkt = "9";
                                                        }

                                                        w_callaza_i_callaza_a_sItemOUT = W_Row.ItemArray[2].ToString() + w_callaza_i_sTypAkt;
                                                        // The passive output is queued under its passive
                                                        // digit. The next pass still handles it under the
                                                        // original column kind.
                                                        w_callaza_i_ItemsLast.Add(w_callaza_i_callaza_a_sItemOUT);

                                                        w_callaza_i_dReturn = 0;
                                                        // Every ItemINPas5 row with the same ItemOUT
                                                        // contributes to the passive total.
                                                        foreach (DataRow w_Row in callaza_i_dtValuesPas5.Rows)
                                                        {
                                                            if (w_Row.ItemArray[2].ToString() == W_Row.ItemArray[2].ToString())
                                                            {
                                                                // Characters 6 to 8 of the input id are read as a
                                                                // row number. Rows below 65, and row 888, contribute
                                                                // their net column. Other rows contribute the
                                                                // passive column. The id must therefore have a
                                                                // numeric part at these positions, or
                                                                // Convert.ToInt16 throws.
                                                                if (Convert.ToInt16(w_Row.ItemArray[6].ToString().Substring(5, 3)) < 65 || Convert.ToInt16(w_Row.ItemArray[6].ToString().Substring(5, 3)) == 888)
                                                                {
                                                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                                    {
                                                                        w_callaza_i_callaza_a_sItemIN = w_Row.ItemArray[6].ToString() + "3";
                                                                    }
                                                                    else
                                                                    {
                                                                        w_callaza_i_callaza_a_sItemIN = w_Row.ItemArray[6].ToString() + "7";
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // For example, an input with row number 40 or 888
                                                                    // reads its net column, 3 or 7, while row number 70
                                                                    // reads the passive column, 5 or 9.
                                                                    w_callaza_i_callaza_a_sItemIN = w_Row.ItemArray[6].ToString() + w_callaza_i_sTypAkt;
                                                                }

                                                                // The sign handling matches the asset side: "+"
                                                                // adds, "-" subtracts, and any other sign is
                                                                // ignored.
                                                                switch (w_Row.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        // Inputs to the E999 total are added as absolute
                                                                        // values, matching the E888 rule on the asset side.
                                                                        if (w_Row["ItemOUT"].ToString() == "CALLAZA_E999")
                                                                        {
                                                                            // For example, E999 inputs of -40 and 60 give 100
                                                                            // instead of 20.
                                                                            w_callaza_i_dReturn = w_callaza_i_dReturn + Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemIN).CALLAZA_p_ValueConverted));
                                                                        }
                                                                        else
                                                                        {
                                                                            w_callaza_i_dReturn = w_callaza_i_dReturn + CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemIN).CALLAZA_p_ValueConverted);
                                                                        }
                                                                        break;
                                                                    case "-":
                                                                        w_callaza_i_dReturn = w_callaza_i_dReturn - CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemIN).CALLAZA_p_ValueConverted);
                                                                        break;
                                                                }
                                                            }
                                                        }
                                                        // The passive total is written after all its rows
                                                        // have been summed, and the running value is then
                                                        // reset for the next mapping row.
                                                        CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemOUT).CALLAZA_p_ValueConverted = w_callaza_i_dReturn.ToString();
                                                        w_callaza_i_dReturn = 0;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    break;
                                // For the net columns, the result column is recomputed from
                                // ItemINAkt1 mappings in the same column. The passive mapping then
                                // updates the paired passive column.
                                case "3":                                                       //BAB
                                case "7":                                                       //BAS
                                case "4":                                                       //BPB
                                case "8":                                                       //BPS
                                    // For net-column edits, every mapping row is checked against
                                    // the source item, the same as for entry columns.
                                    foreach (System.Data.DataRow W_Row in callaza_i_dtValuesPSU.Rows)
                                    {
                                        // Index 4 is used for all four digits here, so the source
                                        // match always uses the ItemINAkt1 mapping.
                                        if (W_Row.ItemArray[4].ToString() != "")
                                        {
                                            // The prefix match lets the digit after the base take
                                            // any value from 3, 4, 7 or 8.
                                            if (w_callaza_i_callaza_a_sItem.IndexOf(W_Row.ItemArray[4].ToString()) > -1)
                                            {
                                                if (W_Row.ItemArray[2].ToString() != w_callaza_i_callaza_a_sItemOUTCheck)
                                                {
                                                    w_callaza_i_callaza_a_sItemOUTCheck = W_Row.ItemArray[2].ToString();
                                                    // The output keeps the edited digit. A change in
                                                    // column 4 therefore writes the ItemOUT's column 4.
                                                    w_callaza_i_callaza_a_sItemOUT = W_Row.ItemArray[2].ToString() + w_callaza_i_Item;
                                                    // Queued for the next pass, where it is again
                                                    // handled as a net-column source.
                                                    w_callaza_i_ItemsLast.Add(w_callaza_i_callaza_a_sItemOUT);

                                                    w_callaza_i_dReturn = 0;
                                                    // The sum is rebuilt from the ItemINAkt1 rows for
                                                    // this output, each read in the edited column.
                                                    foreach (DataRow w_Row in callaza_i_dtValuesAkt1.Rows)
                                                    {
                                                        if (w_Row.ItemArray[2].ToString() == W_Row.ItemArray[2].ToString())
                                                        {
                                                            // The input id is the ItemINAkt1 base plus the
                                                            // edited digit.
                                                            w_callaza_i_callaza_a_sItemIN = w_Row.ItemArray[4].ToString() + w_callaza_i_Item;

                                                            // The same sign rules apply as for the entry
                                                            // columns, including absolute values for E888.
                                                            switch (w_Row.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    if (w_Row["ItemOUT"].ToString() == "CALLAZA_E888")
                                                                    {
                                                                        w_callaza_i_dReturn = w_callaza_i_dReturn + Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemIN).CALLAZA_p_ValueConverted));
                                                                    }
                                                                    else
                                                                    {
                                                                        w_callaza_i_dReturn = w_callaza_i_dReturn + CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemIN).CALLAZA_p_ValueConverted);
                                                                    }
                                                                    break;
                                                                case "-":
                                                                    w_callaza_i_dReturn = w_callaza_i_dReturn - CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemIN).CALLAZA_p_ValueConverted);
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                    // No net recomputation from columns 1 and 2 follows
                                                    // here. Only the edited column's sum is written.
                                                    CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemOUT).CALLAZA_p_ValueConverted = w_callaza_i_dReturn.ToString();
                                                    w_callaza_i_dReturn = 0;
                                                }
                                            }
                                        }

                                        // The passive mapping is checked independently of the
                                        // asset match above.
                                        if (W_Row.ItemArray[6].ToString() != "")
                                        {
                                            if (w_callaza_i_callaza_a_sItem.IndexOf(W_Row.ItemArray[6].ToString()) > -1)
                                            {
                                                // A separate check value is used, so the asset and
                                                // passive outputs of the same ItemOUT are each
                                                // handled once per run.
                                                if (W_Row.ItemArray[2].ToString() != w_callaza_i_callaza_a_sItemOUTCheck2)
                                                {
                                                    w_callaza_i_callaza_a_sItemOUTCheck2 = W_Row.ItemArray[2].ToString();
                                                    // Each net column has a paired passive column: 3
                                                    // with 5, 7 with 9, 4 with 6, and 8 with a.
                                                    switch (w_callaza_i_Item)
                                                    {
                                                        case "3":
                                                            w_callaza_i_sTypAkt = "5";
                                                            break;
                                                        case "7":
                                                            w_callaza_i_sTypAkt = "9";
                                                            break;
                                                        case "4":
                                                            w_callaza_i_sTypAkt = "6";
                                                            break;
                                                        case "8":
                                                            w_callaza_i_sTypAkt = "a";
                                                            break;
                                                    }

                                                    // The passive output gets the paired digit of the
                                                    // edited net column.
                                                    w_callaza_i_callaza_a_sItemOUT = W_Row.ItemArray[2].ToString() + w_callaza_i_sTypAkt;
                                                    // Queued for the next pass, which still uses the
                                                    // net-column branch because the column kind stays
                                                    // fixed.
                                                    w_callaza_i_ItemsLast.Add(w_callaza_i_callaza_a_sItemOUT);

                                                    w_callaza_i_dReturn = 0;
                                                    // Every ItemINPas5 row of the output contributes,
                                                    // with its source column chosen by its row number.
                                                    foreach (DataRow w_Row in callaza_i_dtValuesPas5.Rows)
                                                    {
                                                        if (w_Row.ItemArray[2].ToString() == W_Row.ItemArray[2].ToString())
                                                        {
                                                            // Below row 65, and for row 888, the source is the
                                                            // edited net column itself. Higher rows read the
                                                            // paired passive column.
                                                            if (Convert.ToInt16(w_Row.ItemArray[6].ToString().Substring(5, 3)) < 65 || Convert.ToInt16(w_Row.ItemArray[6].ToString().Substring(5, 3)) == 888)
                                                            {
                                                                // For example, editing column 7 and reaching an
                                                                // input with row number 30 reads that input's column
                                                                // 7.
                                                                w_callaza_i_callaza_a_sItemIN = w_Row.ItemArray[6].ToString() + w_callaza_i_Item;
                                                            }
                                                            else
                                                            {
                                                                // An input with row number 70 would instead read the
                                                                // paired passive column, for example 9 when column 7
                                                                // was edited.
                                                                w_callaza_i_callaza_a_sItemIN = w_Row.ItemArray[6].ToString() + w_callaza_i_sTypAkt;
                                                            }

                                                            // Passive totals use the E999 absolute-value rule
                                                            // instead of the E888 one.
                                                            switch (w_Row.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    if (w_Row["ItemOUT"].ToString() == "CALLAZA_E999")
                                                                    {
                                                                        w_callaza_i_dReturn = w_callaza_i_dReturn + Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemIN).CALLAZA_p_ValueConverted));
                                                                    }
                                                                    else
                                                                    {
                                                                        w_callaza_i_dReturn = w_callaza_i_dReturn + CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemIN).CALLAZA_p_ValueConverted);
                                                                    }
                                                                    break;
                                                                case "-":
                                                                    w_callaza_i_dReturn = w_callaza_i_dReturn - CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemIN).CALLAZA_p_ValueConverted);
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                    // The passive total is written, and the next mapping
                                                    // row starts from zero.
                                                    CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemOUT).CALLAZA_p_ValueConverted = w_callaza_i_dReturn.ToString();
                                                    w_callaza_i_dReturn = 0;
                                                }
                                            }
                                        }
                                    }
                                    break;

                                // Passive columns only use the Pas5 table. That table already
                                // holds just the rows with an ItemINPas5 mapping.
                                case "5":                                                       //PPPB
                                case "6":                                                       //PPPS
                                case "9":                                                       //PPA
                                case "a":                                                       //POD

                                    // Only passive mappings are followed for these digits. No
                                    // asset sums are recomputed from a passive edit.
                                    foreach (System.Data.DataRow W_Row in callaza_i_dtValuesPas5.Rows)
                                    {
                                        if (W_Row.ItemArray[6].ToString() != "")
                                        {
                                            // The edited passive item must contain the row's
                                            // ItemINPas5 base to start this output.
                                            if (w_callaza_i_callaza_a_sItem.IndexOf(W_Row.ItemArray[6].ToString()) > -1)
                                            {
                                                // The second check value keeps consecutive rows of
                                                // the same ItemOUT from summing it again for this
                                                // source item.
                                                if (W_Row.ItemArray[2].ToString() != w_callaza_i_callaza_a_sItemOUTCheck2)
                                                {
                                                    w_callaza_i_callaza_a_sItemOUTCheck2 = W_Row.ItemArray[2].ToString();
                                                    // The output keeps the edited passive digit.
                                                    w_callaza_i_callaza_a_sItemOUT = W_Row.ItemArray[2].ToString() + w_callaza_i_Item;
                                                    // Queued for the next pass, which follows only
                                                    // passive mappings again.
                                                    w_callaza_i_ItemsLast.Add(w_callaza_i_callaza_a_sItemOUT);

                                                    w_callaza_i_dReturn = 0;
                                                    // Every ItemINPas5 row of the output is summed, with
                                                    // its source column chosen per row.
                                                    foreach (DataRow w_Row in callaza_i_dtValuesPas5.Rows)
                                                    {
                                                        if (w_Row.ItemArray[2].ToString() == W_Row.ItemArray[2].ToString())
                                                        {
                                                            // Low rows and row 888 pull the matching net column,
                                                            // 5 from 3, 6 from 4, 9 from 7 and a from 8. Other
                                                            // rows sum the same passive column. A row whose sign
                                                            // is neither + nor - leaves the input id from the
                                                            // previous row in place. The switch below then
                                                            // ignores such a row anyway.
                                                            if (Convert.ToInt16(w_Row.ItemArray[6].ToString().Substring(5, 3)) < 65 || Convert.ToInt16(w_Row.ItemArray[6].ToString().Substring(5, 3)) == 888)
                                                            {
                                                                // The sign is checked before the column is picked.
                                                                // For low rows and row 888, only rows signed "+" or
                                                                // "-" set an input id.
                                                                switch (w_Row.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                    case "-":

                                                                        // The paired net digit is chosen from the edited
                                                                        // passive digit. The four values this branch can
                                                                        // hold are all listed.
                                                                        switch (w_callaza_i_Item)
                                                                        {
                                                                            case "5":
                                                                                w_callaza_i_callaza_a_sItemIN = w_Row.ItemArray[6].ToString() + "3";
                                                                                break;
                                                                            case "6":
                                                                                w_callaza_i_callaza_a_sItemIN = w_Row.ItemArray[6].ToString() + "4";
                                                                                break;
                                                                            case "9":
                                                                                w_callaza_i_callaza_a_sItemIN = w_Row.ItemArray[6].ToString() + "7";
                                                                                break;
                                                                            case "a":
                                                                                w_callaza_i_callaza_a_sItemIN = w_Row.ItemArray[6].ToString() + "8";
                                                                                break;
                                                                        }
                                                                        break;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // For example, editing column 6 and reaching an
                                                                // input with row number 70 reads that input's column
                                                                // 6.
                                                                w_callaza_i_callaza_a_sItemIN = w_Row.ItemArray[6].ToString() + w_callaza_i_Item;
                                                            }

                                                            // For example, with FiremnaMena-side digit 5, an
                                                            // input at row 30 with net 200 and one at row 70
                                                            // with passive 50, both "+", give 250.
                                                            switch (w_Row.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    if (w_Row["ItemOUT"].ToString() == "CALLAZA_E999")
                                                                    {
                                                                        // As on the other passive paths, inputs to E999 are
                                                                        // added as absolute values.
                                                                        w_callaza_i_dReturn = w_callaza_i_dReturn + Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemIN).CALLAZA_p_ValueConverted));
                                                                    }
                                                                    else
                                                                    {
                                                                        w_callaza_i_dReturn = w_callaza_i_dReturn + CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemIN).CALLAZA_p_ValueConverted);
                                                                    }
                                                                    break;
                                                                case "-":
                                                                    w_callaza_i_dReturn = w_callaza_i_dReturn - CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemIN).CALLAZA_p_ValueConverted);
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                    // The passive total is written once per output and
                                                    // per source item.
                                                    CALLAZA_p_Items.Item(w_callaza_i_callaza_a_sItemOUT).CALLAZA_p_ValueConverted = w_callaza_i_dReturn.ToString();
                                                    w_callaza_i_dReturn = 0;
                                                }
                                            }
                                        }
                                    }
                                    break;
                            }
                        }

                        //druhy krok
                        w_callaza_i_ItemsUp.Clear();
                        // The items written in this pass become the sources of the next pass. An
                        // empty list ends the loop.
                        w_callaza_i_ItemsUp = (ArrayList)w_callaza_i_ItemsLast.Clone();
                    }

                    // Freeze is released here on success, or in the catch before an exception is
                    // rethrown.
                    CALLAZA_p_SboForm.Freeze(false);
                    // The flag is cleared right after unfreezing. If Update or SetText then
                    // throws, the catch does not call Freeze(false) a second time.
                    callaza_l_bFrozen = false;
                    // One redraw after all passes replaces the many value writes made while the
                    // form was frozen.
                    CALLAZA_p_SboForm.Update();
                    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
            }
            catch (Exception E)
            {
                // The unfreeze runs only if this call froze the form. A failure in the lazy table
                // load happens before the freeze and skips it.
                if (callaza_l_bFrozen)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
                // The exception reaches the validate handler, which then does not call its base
                // method.
                throw E;
            }
        }

        #endregion
    }
}
