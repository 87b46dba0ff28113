/*
 * Drives a statement form whose field values come from a parent CALLAZA_FDPSUV form. The form lets
 * the user switch between nine panes and recomputes dependent fields after an edited field is
 * validated. On load it copies the first row of the parent's result table into items with matching
 * UIDs, then sets visibility, width and enabled state from the parent's currency, rounding and
 * update flags. Recalculation reads mapping rows from a stored procedure once and caches them in
 * four DataTables. Save, load and XML export run on STA worker threads that raise
 * callaza_i_bThread, which blocks closing the form until they finish.
 */
using CALLAZA.Base;
using CALLAZA.Base.StoredProcs;
using System;
using System.Collections;
using System.Data;
using System.Threading;
using SAPbouiCOM;
using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Form handler built on CALLAZA_Form that overrides the base hooks for load, item press,
    /// validate and close, and calls the base hook after its own work. All item access goes through
    /// CALLAZA_p_Items by UID, and much of the logic relies on UID shape: an eight-character key
    /// followed by a one-character column suffix such as 1, 2, 3, 4, 5, 6, 7, 8, 9 or a.
    /// </summary>
    public class CALLAZA_FDSUV11 : CALLAZA_Form
    {
        /// <summary>
        /// Passes the add-on, form name and parent object to the base form, sets the message,
        /// directory and output-type fields to empty strings, keeps its own add-on reference for
        /// CALLAZA_p_AddOn, and then resolves the typed parent.
        /// </summary>
        public CALLAZA_FDSUV11 //konštruktor
        (CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sErrMsg = System.String.Empty;
            callaza_i_TemplateDir = "";
            callaza_i_OutputDir = "";
            callaza_i_sTypVystupu = "";
            // This reference backs CALLAZA_p_AddOn and CALLAZA_p_Bussiness, which nearly every
            // later method reads.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // This can rely on CALLAZA_p_ParentObject because the base constructor has already
            // run. If the parent is not a CALLAZA_FDPSUV, callaza_i_clsFDPSUV is not assigned
            // here, and CALLAZA_m_LoadForm skips all setup that depends on the parent.
            CALLAZA_m_SettingParentForms();
        }
        //nastavenie premennych rodičovského formulára
        private void CALLAZA_m_SettingParentForms()
        {
            // The match is on the exact full type-name string, so a subclass of CALLAZA_FDPSUV
            // does not match. The null test comes first because GetType on a null parent would
            // throw.
            if (CALLAZA_p_ParentObject != null &&
                CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPSUV")
            {
                callaza_i_clsFDPSUV = (CALLAZA_FDPSUV)CALLAZA_p_ParentObject;
            }
        }

        #region "properties"
        //AddOn objekt
        public CALLAZA_AddOn
         CALLAZA_p_AddOn
        { get { return callaza_i_clsAddOn; } }
        //Bussiness objekt
        public CALLAZA_Bussiness
         CALLAZA_p_Bussiness
        { get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; } }
        //rodičovský objekt
        public CALLAZA_FDPSUV
         CALLAZA_p_ParentFormFDPSUV
        { get { return callaza_i_clsFDPSUV; } }
        #endregion
        #region "overrides"
        /// <summary>
        /// Fills and lays out the items from the parent before the base load logic runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        //volá sa pred odchytom akcie, ktorú uživateľ vyvolal na objekte formulára
        //actionName ITEM_PRESSED
        //itemUID Identifikátor objektu formulára
        //pEventStruct
        //beforeAction true
        //result out BubbleEvent true/false Umožňuje zastaviť postupnosť akcií, ktoré je následne systém povinný vykonať
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Runs before the system handles the press. A failure while switching panes is shown
            // in a message box instead of propagating.
            try
            {
                // Maps pressed-item UIDs to pane levels. The level is not the digit in the UID:
                // CALLAZA_FSUV61 and CALLAZA_FSUV62 take panes 6 and 7, so CALLAZA_FSUV7 and
                // CALLAZA_FSUV8 move up to 8 and 9. Any other UID leaves the pane unchanged.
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
                    case "CALLAZA_FSUV61":
                        base.CALLAZA_p_SboForm.PaneLevel = 6;
                        break;
                    case "CALLAZA_FSUV62":
                        base.CALLAZA_p_SboForm.PaneLevel = 7;
                        break;
                    case "CALLAZA_FSUV7":
                        base.CALLAZA_p_SboForm.PaneLevel = 8;
                        break;
                    case "CALLAZA_FSUV8":
                        base.CALLAZA_p_SboForm.PaneLevel = 9;
                        break;
                }

            }
            catch (Exception exc)
            {
                //odchyt systémovej chyby metódy
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
            }
            finally
            {
                // BubbleEvent is an out parameter that this method does not assign itself. The
                // base call in finally is what gives it a value on both the normal path and the
                // exception path.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        /// <summary>
        /// Runs after the system has handled the press and dispatches the form's command buttons.
        /// Any other UID goes only to the base handler.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BPRNT":
                    {
                        // Defaults to 1, so printing proceeds without a question when rounding is
                        // on. When rounding is off, a two-button box asks first. Printing runs
                        // only if the first (Yes) button returns 1; No returns 2 and skips the
                        // export.
                        int callaza_l_nButtonIndex = 1;
                        if (!callaza_i_bZaokruhlovanie)
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                            callaza_l_nButtonIndex = base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                        }
                        if (callaza_l_nButtonIndex == 1)
                        {
                            CALLAZA_m_PrintSuvahaFDF();
                        }
                    }
                    break;
                // The XML, save, load and VV buttons only start worker threads and return at once.
                // The base handler below therefore runs while that work is still in progress.
                case "CALLAZA_BXML":
                    CALLAZA_m_SaveToXML();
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
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Dependent sums are recomputed here, after the system has processed validation of a
        /// field.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // IndexOf greater than -1 tests whether the text appears anywhere in the UID; it is
            // not a prefix test. Only fields carrying CALLAZA_E0 or CALLAZA_E1 are recalculated,
            // and only when ItemChanged reports an edit, so leaving a field without changing it
            // does not start the propagation.
            if (pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1 ||
                pVal.ItemUID.IndexOf("CALLAZA_E1", 0) > -1)
                if (pVal.ItemChanged)
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        //pocas behu vlakna sa formular nesmie zatvorit
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE
        (ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing is allowed by default and refused only while a worker thread has
            // callaza_i_bThread set, because those threads still use the form's items and unfreeze
            // the form in their finally blocks. Any exception while reading the flag is swallowed,
            // and the close stays allowed.
            BubbleEvent = true;
            try
            {
                if (callaza_i_bThread)
                    BubbleEvent = false;
            }
            catch
            { }
            // When the close is refused, the base handler is skipped, so BubbleEvent stays false
            // and the close is stopped. Otherwise the base handler sets the final value.
            if (BubbleEvent)
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        #endregion 

        #region "methods"

        //nacitanie formulara
        private void CALLAZA_m_LoadForm()
        {
            // The whole load runs in one try, so any failure is rethrown with this method's name.
            // The six toolbar icons switched by the base helper are turned off first.
            try
            {
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // The template and report directories are read from the add-on, not from the
                // parent, and are kept for every later export, save and load.
                callaza_i_TemplateDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                // All remaining setup needs the parent form. Without it, the items keep their
                // designed values and layout, and the pane level is not reset here.
                if (CALLAZA_p_ParentFormFDPSUV != null)
                {
                    // CALLAZA_ESAB carries the template name that print, save, VV save, load, VV
                    // load and XML export all read back from the item (the VV methods add _VV and
                    // the XML export adds _E). Changing this value changes the template used by
                    // all of them.
                    CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha;
                    // Copied into a field that the print button handler checks to decide whether
                    // to ask for confirmation.
                    callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie;
                    // With rounding off, an explanatory message goes into CALLAZA_EOM2, and both
                    // CALLAZA_EOM2 and CALLAZA_EUL are disabled through the base helper.
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_01");
                        CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value = callaza_i_sErrMsg;
                        CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                        CALLAZA_m_SwitchItemEnable("CALLAZA_EUL", false);
                    }
                    // The CALLAZA_EODD text is a localized prefix plus the caption of the parent
                    // option button chosen by CALLAZA_p_iTypOdDo: 1 uses CALLAZA_OUCT, 2 uses
                    // CALLAZA_ODOK and 3 uses CALLAZA_ODPH. Any other value leaves CALLAZA_EODD
                    // unchanged, even though the prefix has already been fetched.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_02");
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
                    // The rounding label gets a different localized caption when the parent has
                    // rounding off.
                    if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                    {
                        CALLAZA_p_Items.Item("CALLAZA_LZAO").CALLAZA_p_SboStaticText.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_04");
                    }
                    // Values are filled only when the parent produced at least one result row.
                    // With a null or empty table no value field is touched, but the button and
                    // header layout below still runs.
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha != null &&
                        CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows.Count > 0)
                    {
                        // The mapping tables are loaded here only when the parent allows editing
                        // and they are not loaded yet. After one successful load,
                        // callaza_i_bValuesPSU keeps them cached for the life of this form.
                        if (!callaza_i_bValuesPSU && CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                            CALLAZA_m_GetValuesPSU(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);
                        // Only the first row is used. Each of its columns is matched by name
                        // against an item UID, and columns with no matching item are skipped.
                        DataRow callaza_l_drRow = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows[0];
                        foreach (DataColumn callaza_l_dcColumn in callaza_l_drRow.Table.Columns)
                        {
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_dcColumn.ColumnName))
                            {
                                // The cell's ToString text is assigned through
                                // CALLAZA_p_ValueConverted, so a DBNull cell becomes an empty
                                // string.
                                CALLAZA_p_Items.Item(callaza_l_dcColumn.ColumnName).CALLAZA_p_ValueConverted = callaza_l_drRow[callaza_l_dcColumn.ColumnName].ToString();
                                // Only value fields, whose UIDs contain CALLAZA_E0 or CALLAZA_E1,
                                // get the editability and column layout handling below. Other
                                // matched items only receive their value.
                                if (callaza_l_dcColumn.ColumnName.IndexOf("CALLAZA_E0", 0) > -1 ||
                                    callaza_l_dcColumn.ColumnName.IndexOf("CALLAZA_E1", 0) > -1)
                                {
                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                                    {
                                        // With CALLAZA_p_AktualizaciaSumacnyRiadkov exactly equal
                                        // to Y (case-sensitive), every value field is enabled,
                                        // rows that are computed sums included.
                                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaSumacnyRiadkov.Equals("Y"))
                                            CALLAZA_p_Items.Item(callaza_l_dcColumn.ColumnName).CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                        else
                                        {
                                            // Otherwise a field is enabled only if all of these
                                            // hold: the mapping loaded with rows; its first eight
                                            // characters are not the ItemOUT of any mapping row,
                                            // so computed rows stay locked; and its ninth
                                            // character is not 3 or 7, the suffixes that
                                            // CALLAZA_m_PrepocetHodnot fills with the 1 minus 2
                                            // difference. If the mapping did not load, no field is
                                            // enabled on this path.
                                            if (callaza_i_dtDistinctPSU != null && callaza_i_dtDistinctPSU.Rows.Count > 0 &&
                                                callaza_i_dtDistinctPSU.Select("ItemOUT ='" + callaza_l_dcColumn.ColumnName.Substring(0, 8) + "'").Length == 0 &&
                                                callaza_l_dcColumn.ColumnName.Substring(8, 1) != "3" && callaza_l_dcColumn.ColumnName.Substring(8, 1) != "7")
                                                CALLAZA_p_Items.Item(callaza_l_dcColumn.ColumnName).CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                        }
                                    }
                                    // The last character of the UID picks the column group. Under
                                    // CALLAZA_p_FiremnaMena, fields ending in 3 and 4 are shown at
                                    // width 170 and fields ending in 5 and 6 at width 251, but
                                    // those widths are applied only when CALLAZA_p_SystemovaMena
                                    // is off, which leaves this group as the only one shown.
                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                    {
                                        switch (callaza_l_dcColumn.ColumnName.Substring(callaza_l_dcColumn.ColumnName.Length - 1, 1))
                                        {
                                            case "3":
                                            case "4":
                                                CALLAZA_p_Items.Item(callaza_l_dcColumn.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                                if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                                {
                                                    CALLAZA_p_Items.Item(callaza_l_dcColumn.ColumnName).CALLAZA_p_SboItem.Width = 170;
                                                }
                                                break;
                                            case "5":
                                            case "6":
                                                CALLAZA_p_Items.Item(callaza_l_dcColumn.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                                if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                                {
                                                    CALLAZA_p_Items.Item(callaza_l_dcColumn.ColumnName).CALLAZA_p_SboItem.Width = 251;
                                                }
                                                break;
                                        }
                                    }
                                    // Under CALLAZA_p_SystemovaMena, fields ending in 7, 8, 9 and
                                    // a are shown. When they are the only group, 7 and 8 move left
                                    // by 86 with width 170, and 9 and a move left by 126 with
                                    // width 251. For example, a field at Left 300 ends at Left
                                    // 214. The shifts are relative, so this layout must run only
                                    // once per form instance.
                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                    {
                                        switch (callaza_l_dcColumn.ColumnName.Substring(callaza_l_dcColumn.ColumnName.Length - 1, 1))
                                        {
                                            case "7":
                                            case "8":
                                                CALLAZA_p_Items.Item(callaza_l_dcColumn.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                                if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    CALLAZA_p_Items.Item(callaza_l_dcColumn.ColumnName).CALLAZA_p_SboItem.Left -= 86;
                                                    CALLAZA_p_Items.Item(callaza_l_dcColumn.ColumnName).CALLAZA_p_SboItem.Width = 170;
                                                }
                                                break;
                                            case "9":
                                            case "a":
                                                CALLAZA_p_Items.Item(callaza_l_dcColumn.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                                if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    CALLAZA_p_Items.Item(callaza_l_dcColumn.ColumnName).CALLAZA_p_SboItem.Left -= 126;
                                                    CALLAZA_p_Items.Item(callaza_l_dcColumn.ColumnName).CALLAZA_p_SboItem.Width = 251;
                                                }
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // CALLAZA_p_SystemovaMena, or rounding being off, disables the VV save, save,
                    // load and XML buttons. CALLAZA_BXML goes through the base helper, while the
                    // others set Enabled directly.
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena || !CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                    {
                        CALLAZA_p_Items.Item("CALLAZA_BUPO").CALLAZA_p_SboItem.Enabled = false;
                        CALLAZA_p_Items.Item("CALLAZA_BUS").CALLAZA_p_SboItem.Enabled = false;
                        CALLAZA_p_Items.Item("CALLAZA_BNS").CALLAZA_p_SboItem.Enabled = false;
                        CALLAZA_m_SwitchItemEnable("CALLAZA_BXML", false);
                    }
                    // Printing is also blocked under CALLAZA_p_SystemovaMena, even when rounding
                    // is on.
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                        CALLAZA_p_Items.Item("CALLAZA_BPRNT").CALLAZA_p_SboItem.Enabled = false;
                    // The CALLAZA_EM headers follow the same rule as the value fields. With both
                    // flags, all eight are shown at their designed size. With one flag, only its
                    // half (suffix 1 or 2) is shown and resized, and the system headers take the
                    // same 86 and 126 left shifts as their fields so they stay aligned. With
                    // neither flag, no header is made visible here.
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
                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                        {
                            CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Left -= 86;
                            CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Width = 170;
                            CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Left -= 86;
                            CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Width = 170;
                            CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Left -= 126;
                            CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Width = 251;
                            CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Left -= 126;
                            CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Width = 251;
                        }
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
                    // When the parent's CALLAZA_p_UdajePO is "3" and it names a file, that file is
                    // loaded right away over the values just copied, on the UI thread.
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_UdajePO == "3" && !CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File.Equals(string.Empty))
                        CALLAZA_m_LoadSuvahaVV();
                    // The first pane is selected last, so the form opens on it whatever the
                    // earlier steps did.
                    CALLAZA_p_SboForm.PaneLevel = 1;
                }
            }
            catch (Exception exc)
            {
                // The failure is rethrown as a new Exception whose message is prefixed with the
                // form and method names. Only the original message text is carried over.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + exc.Message);
            }
        }

        //načitaj vypocitane hodnoty
        private void CALLAZA_m_GetValuesPSU(string callaza_a_sTemplateSuvaha)
        {
            try
            {
                // The stored procedure takes a single parameter: the template name supplied by the
                // parent.
                ArrayList callaza_l_alCalcParams = new ArrayList();
                DataRow[] callaza_l_drDataRows;
                string
                 callaza_l_sItemOUT = "";

                callaza_l_alCalcParams.Add(callaza_a_sTemplateSuvaha);

                // The procedure name is built as sp_, then the add-on prefix, then the add-on
                // code, then _Suvaha2003sk_1_Ptab. The trailing false is passed unchanged to
                // CALLAZA_m_RunStoredProcedure.
                CALLAZA_ResultSP callaza_l_rOpsSelectSP = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_Suvaha2003sk_1_Ptab",
                    callaza_l_alCalcParams, false);

                if (!callaza_l_rOpsSelectSP.CALLAZA_p_IsError)
                {
                    // The full result is kept in callaza_i_dtValuesPSU. The code reads column 2 as
                    // the output key (ItemOUT), column 3 as the sign + or -, columns 4 and 5 (3 +
                    // 1 and 3 + 2) as input keys, and column 6 as the input key for the 5, 6, 9
                    // and a family.
                    callaza_i_dtValuesPSU = callaza_l_rOpsSelectSP.CALLAZA_p_ResultTable;
                    //distinct hodnot UID položiek
                    callaza_i_dtDistinctPSU = callaza_i_dtValuesPSU.Clone();
                    callaza_l_drDataRows = callaza_i_dtValuesPSU.Select();
                    for (int ii = 0; ii < callaza_l_drDataRows.Length; ii++)
                    {
                        if (!callaza_l_sItemOUT.Equals(callaza_l_drDataRows[ii].ItemArray[2].ToString()))
                        {
                            callaza_i_dtDistinctPSU.ImportRow(callaza_l_drDataRows[ii]);
                            callaza_l_sItemOUT = callaza_l_drDataRows[ii].ItemArray[2].ToString();
                        }
                    }

                    // Three filtered copies keep only the rows whose ItemINAkt1, ItemINAkt2 or
                    // ItemINPas5 input is not an empty string, each imported row by row into a
                    // schema clone.
                    callaza_i_dtValuesAkt1 = callaza_i_dtValuesPSU.Clone();
                    callaza_l_drDataRows = callaza_i_dtValuesPSU.Select("ItemINAkt1 <> ''");
                    for (int ii = 0; ii < callaza_l_drDataRows.Length; ii++)
                        callaza_i_dtValuesAkt1.ImportRow(callaza_l_drDataRows[ii]);

                    callaza_i_dtValuesAkt2 = callaza_i_dtValuesPSU.Clone();
                    callaza_l_drDataRows = callaza_i_dtValuesPSU.Select("ItemINAkt2 <> ''");
                    for (int ii = 0; ii < callaza_l_drDataRows.Length; ii++)
                        callaza_i_dtValuesAkt2.ImportRow(callaza_l_drDataRows[ii]);

                    callaza_i_dtValuesPas5 = callaza_i_dtValuesPSU.Clone();
                    callaza_l_drDataRows = callaza_i_dtValuesPSU.Select("ItemINPas5 <> ''");
                    for (int ii = 0; ii < callaza_l_drDataRows.Length; ii++)
                        callaza_i_dtValuesPas5.ImportRow(callaza_l_drDataRows[ii]);

                    // Set only on success, so after a failed call the next load or edit runs the
                    // procedure again.
                    callaza_i_bValuesPSU = true;
                }
                else
                {
                    // On a procedure error the message is shown and nothing is cached.
                    // CALLAZA_m_PrepocetHodnot then skips recalculation while
                    // callaza_i_dtValuesPSU is null or empty.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rOpsSelectSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }

            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPSU :: " + exc.Message);
            }
        }

        //vytlač súvahu v FDF formáte
        private void CALLAZA_m_PrintSuvahaFDF()
        {
            try
            {
                // The warning text stays in the status bar while the export runs on the UI thread.
                // The finally block clears it whether the export succeeds or throws.
                base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                // Generation goes to CALLAZA_Vykazy with the save variant and the fdf output type.
                // It receives this form itself, the CALLAZA_ESAB template name, both directories,
                // and the CALLAZA_CTVJ value as an extra argument.
                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callaza_l_clsVykazy.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save;
                callaza_l_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir,
                                              CALLAZA_p_Items.Item("CALLAZA_CTVJ").CALLAZA_p_Value);
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintSuvahaFDF :: " + exc.Message);
            }
            finally
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        //uloz suvahu
        private void CALLAZA_m_SaveSuvaha()
        {
            try
            {
                // The form is frozen here on the UI thread and unfrozen in the worker's finally
                // block, so the freeze covers the whole background save. This method returns as
                // soon as the thread starts.
                this.CALLAZA_p_SboForm.Freeze(true);
                // SetApartmentState is called before Start because it cannot be changed after the
                // thread starts. IsBackground keeps its default, so this is a foreground thread.
                Thread callaza_l_tTempThread = new Thread(new ThreadStart(this.CALLAZA_m_ThreadSaveSuvaha));
                callaza_l_tTempThread.SetApartmentState(ApartmentState.STA);
                callaza_l_tTempThread.Start();
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveSuvaha :: " + exc.Message);
            }
        }

        //uloz suvahu
        private void CALLAZA_m_ThreadSaveSuvaha()
        {
            try
            {
                // The busy flag is raised first on the worker so that a form close is refused for
                // the rest of the save.
                callaza_i_bThread = true;
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_SaveSuvaha_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // The empty extra argument and the true/false pair go unchanged to
                // CALLAZA_m_GenerujVykaz. The VV save and the XML export pass the same three
                // values.
                callaza_l_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir,
                                "", true, false);
            }
            catch (Exception exc)
            {
                // An exception must not escape here, because an unhandled exception on a worker
                // thread ends the process in .NET. It is shown in a message box whose single
                // button uses the business object's Cancel caption.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveSuvaha :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // The busy flag is cleared, then the form is unfrozen, then the status text is
                // cleared, so the form is usable again even after an error.
                callaza_i_bThread = false;
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        //uloz SUPU podľa predpisov
        private void CALLAZA_m_SaveSuvahaVV()
        {
            try
            {
                this.CALLAZA_p_SboForm.Freeze(true);
                Thread callaza_l_tTempThread = new Thread(new ThreadStart(this.CALLAZA_m_ThreadSaveSuvahaVV));
                callaza_l_tTempThread.SetApartmentState(ApartmentState.STA);
                callaza_l_tTempThread.Start();
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveSuvahaVV :: " + exc.Message);
            }
        }

        //uloz SUPU podľa predpisov
        private void CALLAZA_m_ThreadSaveSuvahaVV()
        {
            // The VV variant uses the CALLAZA_ESAB template name with _VV appended, read before
            // the try block. Unlike the plain save, it sets no status text.
            string
             callaza_l_sTemplateFile = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value+"_VV";
            try
            {
                callaza_i_bThread = true;
                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callaza_l_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, callaza_l_sTemplateFile, callaza_i_TemplateDir, callaza_i_OutputDir,
                                "", true, false);
            }
            catch (Exception exc)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveSuvahaVV :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // No status reset is needed because this worker never sets status text.
                callaza_i_bThread = false;
                this.CALLAZA_p_SboForm.Freeze(false);
            }
        }

        //načítaj suvahu
        private void CALLAZA_m_LoadSuvaha()
        {
            try
            {
                // Same thread pattern as the save: the form is frozen here and unfrozen in the
                // worker's finally block.
                this.CALLAZA_p_SboForm.Freeze(true);
                Thread callaza_l_tTempThread = new Thread(new ThreadStart(this.CALLAZA_m_ThreadLoadSuvaha));
                callaza_l_tTempThread.SetApartmentState(ApartmentState.STA);
                callaza_l_tTempThread.Start();
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvaha :: " + exc.Message);
            }
        }

        //načítaj suvahu
        private void CALLAZA_m_ThreadLoadSuvaha()
        {
            string
             callaza_l_sDirectoryPath = String.Empty;
            string
             callaza_l_sFilePath = String.Empty;
            try
            {
                callaza_i_bThread = true;
                // When the business object returns an empty output directory, the file dialog
                // starts in the add-on's reports directory. The default file name is a localized
                // text plus .xml, and the filter is xml.
                callaza_l_sDirectoryPath = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                if (callaza_l_sDirectoryPath.Equals(string.Empty))
                {
                    callaza_l_sFilePath = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath,
                                                    CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml",
                                                    "xml");
                }
                else
                    //ak adresar existuje
                    if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sDirectoryPath))
                    {
                        // A non-empty directory that exists gets a trailing backslash before it is
                        // passed as the dialog's start path.
                        callaza_l_sFilePath = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sDirectoryPath + @"\",
                                                    CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml",
                                                    "xml");
                    }
                    else
                    {//ak neexistuje vypise sa chybove hlasenie
                        // For a directory that does not exist, %par1% in the localized error text
                        // is replaced by the path and no dialog opens, so the file path stays
                        // empty and nothing is loaded.
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sDirectoryPath), 1, "", "", "");
                    }
                // An empty path skips the load, but the finally clean-up still runs.
                if (!callaza_l_sFilePath.Equals(string.Empty))
                {
                    // Before loading, the first pane's item is clicked, and CALLAZA_ESAB is
                    // enabled and clicked so it takes focus. The template passed to
                    // CALLAZA_m_LoadVykaz is the value shown in that item.
                    this.CALLAZA_p_Items.Item("CALLAZA_FSUV1").CALLAZA_m_Click();
                    CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_m_Click();
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadSuvaha_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                    callaza_l_clsVykazy.CALLAZA_m_LoadVykaz(this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_l_sFilePath);
                }
            }
            catch (Exception exc)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadSuvaha :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // The finally block clears the busy flag, unfreezes the form, then clicks
                // CALLAZA_EICO so focus leaves CALLAZA_ESAB before CALLAZA_ESAB is disabled again.
                // It then redraws with Update and clears the status text, even when no file was
                // chosen.
                callaza_i_bThread = false;
                this.CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();
                CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_SboForm.Update();
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        //načítaj SUPU pro vykazy VV
        private void CALLAZA_m_LoadSuvahaVV()
        {
            // Called synchronously from CALLAZA_m_LoadForm. It loads saved values using the
            // CALLAZA_ESAB template name with _VV appended.
            string
             callaza_l_sTemplateFile = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";
            try
            {
                // The parent's CALLAZA_p_File value is the source path handed to
                // CALLAZA_m_LoadVykaz.
                string
                 callaza_l_sDirectoryPath = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File;
                // The first pane is selected before freezing, and the form stays frozen during the
                // load. The finally block unfreezes, moves focus with a click on CALLAZA_EICO and
                // redraws. Errors are rethrown, and CALLAZA_m_LoadForm wraps them a second time.
                CALLAZA_p_Items.Item("CALLAZA_FSUV1").CALLAZA_m_Click();
                this.CALLAZA_p_SboForm.Freeze(true);
                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callaza_l_clsVykazy.CALLAZA_m_LoadVykaz(this, callaza_l_sTemplateFile, callaza_l_sDirectoryPath);
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvahaVV :: " + exc.Message);
            }
            finally
            {
                this.CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();
                CALLAZA_p_SboForm.Update();
            }
        }

        //prepočitaj suvahu
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            // Recomputes every field that depends, directly or through further sums, on the edited
            // field. callaza_l_alItems holds the current wave of changed UIDs, and
            // callaza_l_alItemsList collects the outputs written during that wave, which become
            // the next wave.
            ArrayList callaza_l_alItems = new ArrayList();
            ArrayList callaza_l_alItemsList = new ArrayList();
            // The suffix is the last character of the edited UID. It chooses the branch for every
            // wave, including later waves whose UIDs end differently. Matching a mapping row only
            // requires that the wave UID contains the row's input key.
            string callaza_l_sItemType = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
            int callaza_l_nPocetZobrazenych = 0;
            string callaza_l_sItemOutBS = "";
            string callaza_l_sItemINBS = "";
            string callaza_l_sItemOutTyp = "";
            double callaza_l_dsum = 0;
            string callaza_l_sItemOUT_LM = "";
            string callaza_l_sItemOUT_MIN_LM = "";
            string callaza_l_sTypDovodu = "";
            // Records whether this call froze the form, so the catch block unfreezes only when
            // needed.
            bool callaza_l_bFrozen = false;
            try
            {
                //aktualizuj vypocitane hodnoty pokial neboli načítané
                if (!callaza_i_bValuesPSU)
                    CALLAZA_m_GetValuesPSU(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);
                // If the mapping could not be loaded or has no rows, the method does nothing: no
                // freeze, no status text, no recalculation.
                if (callaza_i_dtValuesPSU != null && callaza_i_dtValuesPSU.Rows.Count > 0)
                {
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    this.CALLAZA_p_SboForm.Freeze(true);
                    callaza_l_bFrozen = true;
                    // The edited UID seeds the first wave.
                    callaza_l_alItems.Add(callaza_a_sItemUID);
                    //vypocitaj dotknute hodnoty
                    string callaza_l_smsum = callaza_a_sItemUID.Substring(0, 8);
                    // An edit in suffix 1 or 2 of a plain row (one whose eight-character key is
                    // not any row's ItemOUT) first updates that row's own difference: value 1
                    // minus value 2, written to suffix 3 under CALLAZA_p_FiremnaMena and to suffix
                    // 7 otherwise. For example, 1200 in key+1 and 200 in key+2 give 1000 in key+3.
                    // This difference is not added to the wave.
                    if ((callaza_a_sItemUID.Substring(8, 1) == "1" || callaza_a_sItemUID.Substring(8, 1) == "2") &&
                        callaza_i_dtValuesPSU.Select("ItemOUT='" + callaza_l_smsum + "'").Length == 0)
                    {
                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                        {
                            callaza_l_dsum = base.CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_smsum + "1").CALLAZA_p_ValueConverted)
                                        - base.CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_smsum + "2").CALLAZA_p_ValueConverted);
                            CALLAZA_p_Items.Item(callaza_l_smsum + "3").CALLAZA_p_ValueConverted = callaza_l_dsum.ToString();
                        }
                        else
                        {
                            callaza_l_dsum = base.CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_smsum + "1").CALLAZA_p_ValueConverted)
                                        - base.CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_smsum + "2").CALLAZA_p_ValueConverted);
                            CALLAZA_p_Items.Item(callaza_l_smsum + "7").CALLAZA_p_ValueConverted = callaza_l_dsum.ToString();
                        }
                    }
                    // Each pass handles the whole wave and then replaces it with the outputs it
                    // wrote. The loop ends only when a wave matches no mapping row, so it depends
                    // on the mapping having no chain that leads back to an earlier output.
                    while (callaza_l_alItems.Count > 0)
                    {
                        callaza_l_alItemsList.Clear();
                        foreach (object callaza_o_Item in callaza_l_alItems)
                        {
                            // Both last-output markers are reset for each wave UID, so a repeated
                            // output is skipped only when it directly follows itself in row order
                            // for the same UID.
                            callaza_l_dsum = 0;
                            callaza_l_sItemOUT_LM = "";
                            callaza_l_sItemOUT_MIN_LM = string.Empty;
                            switch (callaza_l_sItemType)
                            {
                                case "1":
                                case "2":
                                    // Suffix 1 or 2 sets callaza_l_nPocetZobrazenych to 1 or 2, so
                                    // column 3 + n (column 4 or 5) is the input key compared with
                                    // the wave UID.
                                    callaza_l_nPocetZobrazenych = Convert.ToInt16(callaza_l_sItemType);
                                    foreach (DataRow callaza_l_drRow in callaza_i_dtValuesPSU.Rows)
                                    {
                                        // A row triggers when its input key is non-empty, occurs
                                        // inside the wave UID, and its output differs from the
                                        // last output handled. Because this is a substring test, a
                                        // short key contained in a longer UID also matches. For
                                        // example, with consecutive rows (X, +, A) and (X, -, B)
                                        // both matching, the first recomputes X and the second is
                                        // skipped because callaza_l_sItemOUT_LM already equals X.
                                        if (callaza_l_drRow.ItemArray[3 + callaza_l_nPocetZobrazenych].ToString() != ""
                                            && callaza_o_Item.ToString().IndexOf(callaza_l_drRow.ItemArray[3 + callaza_l_nPocetZobrazenych].ToString()) > -1
                                            && callaza_l_drRow.ItemArray[2].ToString() != callaza_l_sItemOUT_LM)
                                        {
                                            callaza_l_sItemOUT_LM = callaza_l_drRow.ItemArray[2].ToString();
                                            callaza_l_sItemOutBS = callaza_l_drRow.ItemArray[2].ToString();
                                            // The recomputed output joins the next wave with the
                                            // same suffix as the edit.
                                            callaza_l_alItemsList.Add(callaza_l_sItemOutBS + callaza_l_sItemType);
                                            callaza_l_dsum = 0;
                                            // The output is rebuilt from zero by going through
                                            // every Akt1 row (suffix 1) or Akt2 row (suffix 2)
                                            // with the same output key. Each input key from column
                                            // 3 + n gets the suffix appended, and its parsed value
                                            // is added for + or subtracted for -; any other sign
                                            // is ignored. For example, A1 = 500 and B1 = 120 with
                                            // rows (X, +, A) and (X, -, B) set X1 to 380.
                                            switch (callaza_l_sItemType)
                                            {
                                                case "1":
                                                    foreach (DataRow callaza_l_drRowI1 in callaza_i_dtValuesAkt1.Rows)
                                                    {
                                                        if (callaza_l_drRowI1.ItemArray[2].ToString() == callaza_l_drRow.ItemArray[2].ToString())
                                                        {
                                                            callaza_l_sItemINBS = callaza_l_drRowI1.ItemArray[3 + callaza_l_nPocetZobrazenych].ToString() + callaza_l_sItemType;
                                                            switch (callaza_l_drRowI1.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    callaza_l_dsum = callaza_l_dsum + base.CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemINBS).CALLAZA_p_ValueConverted);
                                                                    break;
                                                                case "-":
                                                                    callaza_l_dsum = callaza_l_dsum - base.CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemINBS).CALLAZA_p_ValueConverted);
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                    break;
                                                case "2":
                                                    foreach (DataRow callaza_l_drRowI2 in callaza_i_dtValuesAkt2.Rows)
                                                    {
                                                        if (callaza_l_drRowI2.ItemArray[2].ToString() == callaza_l_drRow.ItemArray[2].ToString())
                                                        {
                                                            callaza_l_sItemINBS = callaza_l_drRowI2.ItemArray[3 + callaza_l_nPocetZobrazenych].ToString() + callaza_l_sItemType;
                                                            switch (callaza_l_drRowI2.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    callaza_l_dsum = callaza_l_dsum + base.CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemINBS).CALLAZA_p_ValueConverted);
                                                                    break;
                                                                case "-":
                                                                    callaza_l_dsum = callaza_l_dsum - base.CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemINBS).CALLAZA_p_ValueConverted);
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                    break;
                                            }
                                            // The output is overwritten even when the sum is 0, so
                                            // an output with no contributing rows becomes 0.
                                            CALLAZA_p_Items.Item(callaza_l_sItemOutBS + callaza_l_sItemType).CALLAZA_p_ValueConverted = callaza_l_dsum.ToString();
                                            callaza_l_dsum = 0;
                                            // The same output's companion column is then rebuilt
                                            // from the Akt1 rows using suffix 3 under
                                            // CALLAZA_p_FiremnaMena and 7 otherwise, reading
                                            // inputs by the column name ItemINAkt1. This column is
                                            // written but not added to the next wave.
                                            if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                            {
                                                callaza_l_sTypDovodu = "3";
                                            }
                                            else
                                            {
                                                callaza_l_sTypDovodu = "7";
                                            }
                                            foreach (DataRow callaza_l_drRowI1 in callaza_i_dtValuesAkt1.Rows)
                                            {
                                                if (callaza_l_drRowI1["ItemOUT"].ToString() == callaza_l_drRow.ItemArray[2].ToString())
                                                {
                                                    callaza_l_sItemINBS = callaza_l_drRowI1["ItemINAkt1"].ToString() + callaza_l_sTypDovodu;
                                                    switch (callaza_l_drRowI1.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            callaza_l_dsum = callaza_l_dsum + base.CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemINBS).CALLAZA_p_ValueConverted);
                                                            break;
                                                        case "-":
                                                            callaza_l_dsum = callaza_l_dsum - base.CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemINBS).CALLAZA_p_ValueConverted);
                                                            break;
                                                    }
                                                }
                                            }
                                            CALLAZA_p_Items.Item(callaza_l_sItemOutBS + callaza_l_sTypDovodu).CALLAZA_p_ValueConverted = callaza_l_dsum.ToString();
                                        }
                                        // Separately from the check above, the same row can
                                        // trigger through its column 6 input. The output's suffix
                                        // 5 field (under CALLAZA_p_FiremnaMena) or suffix 9 field
                                        // is rebuilt from the Pas5 rows and added to the next
                                        // wave. callaza_l_sItemOUT_MIN_LM skips consecutive
                                        // repeats in the same way.
                                        if (callaza_l_drRow.ItemArray[6].ToString() != ""
                                            && callaza_o_Item.ToString().IndexOf(callaza_l_drRow.ItemArray[6].ToString()) > -1
                                            && callaza_l_drRow.ItemArray[2].ToString() != callaza_l_sItemOUT_MIN_LM)
                                        {
                                            callaza_l_sItemOUT_MIN_LM = callaza_l_drRow.ItemArray[2].ToString();
                                            if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                            {
                                                callaza_l_sItemOutTyp = "5";
                                            }
                                            else
                                            {
                                                callaza_l_sItemOutTyp = "9";
                                            }
                                            callaza_l_sItemOutBS = callaza_l_drRow.ItemArray[2].ToString() + callaza_l_sItemOutTyp;
                                            callaza_l_alItemsList.Add(callaza_l_sItemOutBS);
                                            callaza_l_dsum = 0;
                                            foreach (DataRow callaza_l_drRowP in callaza_i_dtValuesPas5.Rows)
                                            {
                                                if (callaza_l_drRowP.ItemArray[2].ToString() == callaza_l_drRow.ItemArray[2].ToString())
                                                {
                                                    // The number in characters six to eight of each Pas5
                                                    // input key chooses which of that input's columns is
                                                    // read: below 65 or exactly 888 reads its 3 or 7
                                                    // field, any other value reads its 5 or 9 field. For
                                                    // example, 042 there contributes key+3, and 120
                                                    // contributes key+5. A key shorter than eight
                                                    // characters, or non-numeric text there, throws and
                                                    // aborts the recalculation.
                                                    if (Convert.ToInt16(callaza_l_drRowP.ItemArray[6].ToString().Substring(5, 3)) < 65 || Convert.ToInt16(callaza_l_drRowP.ItemArray[6].ToString().Substring(5, 3)) == 888)
                                                    {
                                                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                        {
                                                            callaza_l_sItemINBS = callaza_l_drRowP.ItemArray[6].ToString() + "3";
                                                        }
                                                        else
                                                        {
                                                            callaza_l_sItemINBS = callaza_l_drRowP.ItemArray[6].ToString() + "7";
                                                        }
                                                    }
                                                    else
                                                        callaza_l_sItemINBS = callaza_l_drRowP.ItemArray[6].ToString() + callaza_l_sItemOutTyp;
                                                    switch (callaza_l_drRowP.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            callaza_l_dsum = callaza_l_dsum + base.CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemINBS).CALLAZA_p_ValueConverted);
                                                            break;
                                                        case "-":
                                                            callaza_l_dsum = callaza_l_dsum - base.CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemINBS).CALLAZA_p_ValueConverted);
                                                            break;
                                                    }
                                                }
                                            }
                                            CALLAZA_p_Items.Item(callaza_l_sItemOutBS).CALLAZA_p_ValueConverted = callaza_l_dsum.ToString();
                                            callaza_l_dsum = 0;
                                        }
                                    }
                                    break;
                                case "3":
                                case "7":
                                case "4":
                                case "8":
                                    // Suffixes 3, 7, 4 and 8 use column 4 as the input key. The
                                    // output with the same suffix is rebuilt from the Akt1 rows
                                    // alone and added to the next wave.
                                    foreach (DataRow callaza_l_drRow in callaza_i_dtValuesPSU.Rows)
                                    {
                                        if (callaza_l_drRow.ItemArray[4].ToString() != ""
                                            && callaza_o_Item.ToString().IndexOf(callaza_l_drRow.ItemArray[4].ToString()) > -1
                                            && callaza_l_drRow.ItemArray[2].ToString() != callaza_l_sItemOUT_LM)
                                        {
                                            callaza_l_sItemOUT_LM = callaza_l_drRow.ItemArray[2].ToString();
                                            callaza_l_sItemOutBS = callaza_l_drRow.ItemArray[2].ToString() + callaza_l_sItemType;
                                            callaza_l_alItemsList.Add(callaza_l_sItemOutBS);
                                            callaza_l_dsum = 0;
                                            foreach (DataRow callaza_l_drRowAkt1 in callaza_i_dtValuesAkt1.Rows)
                                            {
                                                if (callaza_l_drRowAkt1.ItemArray[2].ToString() == callaza_l_drRow.ItemArray[2].ToString())
                                                {
                                                    callaza_l_sItemINBS = callaza_l_drRowAkt1.ItemArray[4].ToString() + callaza_l_sItemType;
                                                    switch (callaza_l_drRowAkt1.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            callaza_l_dsum = callaza_l_dsum + base.CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemINBS).CALLAZA_p_ValueConverted);
                                                            break;
                                                        case "-":
                                                            callaza_l_dsum = callaza_l_dsum - base.CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemINBS).CALLAZA_p_ValueConverted);
                                                            break;
                                                    }
                                                }
                                            }
                                            CALLAZA_p_Items.Item(callaza_l_sItemOutBS).CALLAZA_p_ValueConverted = callaza_l_dsum.ToString();
                                            callaza_l_dsum = 0;
                                        }
                                        // The column 6 path maps the edit suffix to its partner: 3
                                        // to 5, 7 to 9, 4 to 6 and 8 to a. The Pas5 sum then reads
                                        // inputs whose characters six to eight are below 65 or
                                        // equal 888 with the edit suffix, and all other inputs
                                        // with the partner suffix.
                                        if (callaza_l_drRow.ItemArray[6].ToString() != ""
                                            && callaza_o_Item.ToString().IndexOf(callaza_l_drRow.ItemArray[6].ToString()) > -1
                                            && callaza_l_drRow.ItemArray[2].ToString() != callaza_l_sItemOUT_MIN_LM)
                                        {
                                            callaza_l_sItemOUT_MIN_LM = callaza_l_drRow.ItemArray[2].ToString();
                                            switch (callaza_l_sItemType)
                                            {
                                                case "3":
                                                    callaza_l_sItemOutTyp = "5";
                                                    break;
                                                case "7":
                                                    callaza_l_sItemOutTyp = "9";
                                                    break;
                                                case "4":
                                                    callaza_l_sItemOutTyp = "6";
                                                    break;
                                                case "8":
                                                    callaza_l_sItemOutTyp = "a";
                                                    break;
                                            }
                                            callaza_l_sItemOutBS = callaza_l_drRow.ItemArray[2].ToString() + callaza_l_sItemOutTyp;
                                            callaza_l_alItemsList.Add(callaza_l_sItemOutBS);
                                            callaza_l_dsum = 0;
                                            foreach (DataRow callaza_l_drRowP in callaza_i_dtValuesPas5.Rows)
                                            {
                                                //kontrola zhody outUID
                                                if (callaza_l_drRowP.ItemArray[2].ToString() == callaza_l_drRow.ItemArray[2].ToString())
                                                {
                                                    if (Convert.ToInt16(callaza_l_drRowP.ItemArray[6].ToString().Substring(5, 3)) < 65 || Convert.ToInt16(callaza_l_drRowP.ItemArray[6].ToString().Substring(5, 3)) == 888)
                                                        callaza_l_sItemINBS = callaza_l_drRowP.ItemArray[6].ToString() + callaza_l_sItemType;
                                                    else
                                                        callaza_l_sItemINBS = callaza_l_drRowP.ItemArray[6].ToString() + callaza_l_sItemOutTyp;
                                                    switch (callaza_l_drRowP.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            callaza_l_dsum = callaza_l_dsum + base.CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemINBS).CALLAZA_p_ValueConverted);
                                                            break;
                                                        case "-":
                                                            callaza_l_dsum = callaza_l_dsum - base.CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemINBS).CALLAZA_p_ValueConverted);
                                                            break;
                                                    }
                                                }
                                            }
                                            CALLAZA_p_Items.Item(callaza_l_sItemOutBS).CALLAZA_p_ValueConverted = callaza_l_dsum.ToString();
                                            callaza_l_dsum = 0;
                                        }
                                    }
                                    break;
                                case "5":
                                case "6":
                                case "9":
                                case "a":
                                    // Suffixes 5, 6, 9 and a go through the Pas5 rows directly,
                                    // matching on column 6, and rebuild the output with the same
                                    // suffix.
                                    foreach (DataRow callaza_l_drRow in callaza_i_dtValuesPas5.Rows)
                                    {
                                        if (callaza_l_drRow.ItemArray[6].ToString() != ""
                                            && callaza_o_Item.ToString().IndexOf(callaza_l_drRow.ItemArray[6].ToString()) > -1
                                            && callaza_l_drRow.ItemArray[2].ToString() != callaza_l_sItemOUT_MIN_LM)
                                        {
                                            callaza_l_sItemOUT_MIN_LM = callaza_l_drRow.ItemArray[2].ToString();
                                            callaza_l_sItemOutBS = callaza_l_drRow.ItemArray[2].ToString() + callaza_l_sItemType;
                                            callaza_l_alItemsList.Add(callaza_l_sItemOutBS);
                                            callaza_l_dsum = 0;
                                            foreach (DataRow callaza_l_drRowP in callaza_i_dtValuesPas5.Rows)
                                            {
                                                if (callaza_l_drRowP.ItemArray[2].ToString() == callaza_l_drRow.ItemArray[2].ToString())
                                                {
                                                    // Here the mapping runs the other way: inputs below
                                                    // 65 or equal to 888 are read from the partner
                                                    // column (5 from 3, 6 from 4, 9 from 7, a from 8),
                                                    // and all others from the edit suffix itself.
                                                    if (Convert.ToInt16(callaza_l_drRowP.ItemArray[6].ToString().Substring(5, 3)) < 65 || Convert.ToInt16(callaza_l_drRowP.ItemArray[6].ToString().Substring(5, 3)) == 888)
                                                    {
                                                        switch (callaza_l_sItemType)
                                                        {
                                                            case "5":
                                                                callaza_l_sItemINBS = callaza_l_drRowP.ItemArray[6].ToString() + "3";
                                                                break;
                                                            case "6":
                                                                callaza_l_sItemINBS = callaza_l_drRowP.ItemArray[6].ToString() + "4";
                                                                break;
                                                            case "9":
                                                                callaza_l_sItemINBS = callaza_l_drRowP.ItemArray[6].ToString() + "7";
                                                                break;
                                                            case "a":
                                                                callaza_l_sItemINBS = callaza_l_drRowP.ItemArray[6].ToString() + "8";
                                                                break;
                                                        }
                                                    }
                                                    else
                                                        callaza_l_sItemINBS = callaza_l_drRowP.ItemArray[6].ToString() + callaza_l_sItemType;
                                                    switch (callaza_l_drRowP.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            callaza_l_dsum = callaza_l_dsum + base.CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemINBS).CALLAZA_p_ValueConverted);
                                                            break;
                                                        case "-":
                                                            callaza_l_dsum = callaza_l_dsum - base.CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemINBS).CALLAZA_p_ValueConverted);
                                                            break;
                                                    }
                                                }
                                            }
                                            CALLAZA_p_Items.Item(callaza_l_sItemOutBS).CALLAZA_p_ValueConverted = callaza_l_dsum.ToString();
                                            callaza_l_dsum = 0;
                                        }
                                    }
                                    break;
                            }
                        }
                        // The next wave is a clone of the collected outputs. Duplicates are not
                        // removed, so an output reached from two UIDs of one wave is processed
                        // twice in the next wave, with the same result each time.
                        callaza_l_alItems.Clear();
                        callaza_l_alItems = (ArrayList)callaza_l_alItemsList.Clone();
                    }
                    //odmrazenie formulara
                    CALLAZA_p_SboForm.Freeze(false);
                    callaza_l_bFrozen = false;
                    // After the last wave the form is unfrozen and redrawn with Update so every
                    // changed value shows, and the status text is cleared.
                    CALLAZA_p_SboForm.Update();
                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
            }
            catch (Exception exc)
            {
                // On failure the form is unfrozen only if this call froze it, and the error is
                // rethrown with the method name. Values written by earlier waves stay in place.
                if (callaza_l_bFrozen)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + exc.Message);
            }
        }

        //uloz suvahu
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // Starts the XML export on an STA worker. Unlike the save and load buttons, it
                // does not freeze the form, and the worker does not unfreeze it.
                Thread callaza_l_tTempThread = new Thread(new ThreadStart(this.CALLAZA_m_ThreadSaveToXML));
                callaza_l_tTempThread.SetApartmentState(ApartmentState.STA);
                callaza_l_tTempThread.Start();
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + exc.Message);
            }
        }

        //uloz suvahu
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                callaza_i_bThread = true;
                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // The encoding comes from callaza_i_sTypVystupu, which the constructor sets to an
                // empty string. The template is CALLAZA_ESAB's value with _E appended, and the
                // output type is xml1.
                callaza_l_clsVykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;
                callaza_l_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_E", callaza_i_TemplateDir, callaza_i_OutputDir,
                                "", true, false);
            }
            catch (Exception exc)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Only the busy flag needs clearing, because this worker sets no status text and
                // no freeze.
                callaza_i_bThread = false;
            }
        }
        #endregion
    }
}
