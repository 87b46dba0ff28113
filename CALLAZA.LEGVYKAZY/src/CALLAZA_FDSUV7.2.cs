/*
 * Drives a SAP Business One form that shows statement values handed over by a parent
 * CALLAZA_FDPSUV form. It switches eight tab panes, prints to FDF, saves to or loads from XML, and
 * recalculates dependent fields when a reference field is edited. The constructor keeps the parent
 * reference. The form-load override then copies the parent's first result row into matching items
 * and sets enablement and layout from the parent's currency and rounding flags. Event overrides
 * route button presses and validations to the business methods. Recalculation uses template tables
 * that a stored procedure fetches once into shared fields, flagged by callaza_i_bValuesPSU.
 */
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.Items;
using SAPbouiCOM;
using System;
using System.Collections;
using System.Data;
using CALLAZA.Base.StoredProcs;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDSUV7 : CALLAZA_Form
    {
        //*************** konštruktor
        public CALLAZA_FDSUV7(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // The message, template directory and output directory start empty. The directories
            // get real paths only in CALLAZA_m_LoadForm, so until the form has loaded, print and
            // save would receive empty paths.
            callaza_i_sErrMsg = string.Empty;
            callaza_i_TemplateDir = "";
            callaza_i_OutputDir = "";
            // toto je trieda ktora obsahuje vsetky zakladne Objekty "eRko" pluginu
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            //vytvorenie referencie na objekty z parent formulára
            CALLAZA_m_SettingParentForms();
        }

        /// <summary>
        /// Keeps a typed reference to the parent only when the parent object's runtime type name is
        /// exactly CALLAZA.LEGVYKAZY.CALLAZA_FDPSUV. The full-name comparison means a subclass or
        /// any other parent type leaves callaza_i_clsFDPSUV unassigned here, and CALLAZA_m_LoadForm
        /// then skips all of its parent-driven work.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            //set referenciu do parent formu ....
            if (CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPSUV")
            {
                // The cast cannot fail, because the type name was checked just above.
                callaza_i_clsFDPSUV = (CALLAZA_FDPSUV)CALLAZA_p_ParentObject;
            }
        }

        #region 0. Properties =============================================================================================================
        /// <summary>
        /// Add-on object passed to the constructor. It gives access to the SBO application, the
        /// add-on code and the directory paths used throughout this form.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Business layer reached through the add-on. It serves the stored procedure call, the
        /// report objects, the Yes/No captions and the output directory lookup.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Parent form captured by CALLAZA_m_SettingParentForms. It supplies the template name,
        /// result row, currency and rounding flags and the file name that drive loading and
        /// recalculation. CALLAZA_m_LoadForm does its parent-driven work only when this is not
        /// null.
        /// </summary>
        public CALLAZA_FDPSUV CALLAZA_p_ParentFormFDPSUV
        {
            get { return callaza_i_clsFDPSUV; }
        }
        #endregion

        #region 1. Methods & Event procedures =============================================================================================
        /// <summary>
        /// The form is filled and laid out before the base load handler is called, so the base step
        /// runs on already populated items.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Switches the visible pane when one of the folder items CALLAZA_FSUV1 to CALLAZA_FSUV8 is
        /// pressed. The digit in the UID is the pane level, so CALLAZA_FSUV3 shows pane 3. Any
        /// other item changes nothing here.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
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
                    case "CALLAZA_FSUV8":
                        CALLAZA_p_SboForm.PaneLevel = 8;
                        break;
                }
            }
            catch (Exception error)
            {
                // A failure is reported in a one-button message box instead of being propagated,
                // so the event still reaches the base handler.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(error.Message, 1, "", "", "");
            }
            finally
            {
                // The base call sits in finally because it assigns the out parameter BubbleEvent.
                // That parameter must be set on every path, including after a caught exception.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Handles the after-press phase. CALLAZA_BUS saves to XML, CALLAZA_BNS loads from XML,
        /// CALLAZA_BUPO saves the _VV variant, and CALLAZA_BPRNT prints to FDF, possibly after a
        /// confirmation.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Defaults to 1 so that printing goes ahead without a question when rounding is on.
            // Only the confirmation box below can change it.
            int ret = 1;
            switch (pVal.ItemUID)
            {
                // Printing has no action of its own in the switch. It is handled after the switch
                // so it can first ask for confirmation.
                case "CALLAZA_BPRNT":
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

            if (pVal.ItemUID == "CALLAZA_BPRNT")
            {
                // When the parent reported rounding off, the user is asked whether to print
                // anyway. The box shows Yes and No, and SBO returns the 1-based number of the
                // pressed button, so 1 means Yes and 2 means No.
                if (!callaza_i_bZaokruhlovanie)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                    ret = CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                }

                // Prints when rounding is on, or when the user chose the first button.
                if (ret == 1)
                {
                    CALLAZA_m_PrintSuvahaFDF();
                }
            }

            // The base handler runs for every item, including those handled above, and sets
            // BubbleEvent.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Starts a recalculation when a reference field is left with a changed value.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            string kod = pVal.ItemUID;
            // IndexOf from position 0 tests whether the text occurs anywhere in the UID. Any item
            // whose UID contains CALLAZA_E0, CALLAZA_E1, CALLAZA_E8 or CALLAZA_E9 qualifies, and
            // CALLAZA_m_LoadForm uses the same test to pick the fields it unlocks and lays out.
            if ((kod.IndexOf("CALLAZA_E0", 0) > -1) || (kod.IndexOf("CALLAZA_E1", 0) > -1) || (kod.IndexOf("CALLAZA_E8", 0) > -1) || (kod.IndexOf("CALLAZA_E9", 0) > -1)) //ak bolo referencnym polam prejdene
            {
                // Leaving a field without editing it triggers nothing, so dependent totals are
                // rewritten only after a real change.
                if (pVal.ItemChanged)
                {
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region 3. Business Methods =======================================================================================================
        /// <summary>
        /// Prepares the form from the parent. It sets the directories, the template name and status
        /// texts, copies field values from the parent's result row, and decides which fields can be
        /// edited, which currency columns show and where, and which buttons are enabled. It can
        /// also load the _VV XML file. Without a parent form, only the toolbar and directories are
        /// set.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // Every toolbar switch is passed false before anything else is set up.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // These paths are what the print and save methods later pass to the report
                // generator.
                callaza_i_TemplateDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // Everything that depends on the parent runs only when a parent form was captured;
                // otherwise the items are left as they are.
                if (CALLAZA_p_ParentFormFDPSUV != null)
                {
                    // CALLAZA_ESAB holds the template name. Print, save and load all read it back
                    // from this item, and the _VV methods append _VV to it.
                    CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha;

                    // The rounding flag is copied into a field because the print handler checks it
                    // again on every print press.
                    callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie;
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_01");
                        CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value = callaza_i_sErrMsg;
                        // With rounding off, the explanation text is shown in CALLAZA_EOM2, and
                        // both that item and CALLAZA_EUL are made read-only.
                        CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                        CALLAZA_m_SwitchItemEnable("CALLAZA_EUL", false);
                    }

                    // The same prefix text is joined with the caption of the parent's option
                    // button that matches CALLAZA_p_iTypOdDo: 1 uses CALLAZA_OUCT, 2 uses
                    // CALLAZA_ODOK and 3 uses CALLAZA_ODPH. Any other value leaves CALLAZA_EODD as
                    // it was.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_02");
                    switch (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_iTypOdDo)
                    {
                        case 1: CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items.Item("CALLAZA_OUCT").CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 2: CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items.Item("CALLAZA_ODOK").CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 3: CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items.Item("CALLAZA_ODPH").CALLAZA_p_SboOptionButton.Caption;
                            break;
                    }

                    // The rounding caption is replaced only when rounding is off. With rounding
                    // on, CALLAZA_LZAO keeps its current caption.
                    if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                    {
                        CALLAZA_p_Items.Item("CALLAZA_LZAO").CALLAZA_p_SboStaticText.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_05");
                    }

                    // Fields are filled only from a non-null, non-empty result table. Otherwise
                    // every item keeps its current value, enablement and layout.
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha != null)
                    {
                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows.Count > 0)
                        {
                            // The template table is read here only when updating is allowed and it
                            // is not loaded yet. Enabling fields below depends on
                            // callaza_i_dtDistinctPSU.
                            if (!callaza_i_bValuesPSU && CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                            {
                                //toto je na zapnutie aktualizácie zostatku fin. výkazov a na zistenie,ktoré položky zostatku 
                                //fin. výkazu sú v súvahe aktualizácie vlastného imania (Polia: Akt1 a Akt2) a pasív(Pol5)
                                //a toto aj typové a podiel polia na zmenu z výsledkovky
                                CALLAZA_m_GetValuesPSU(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);
                            }
                            // Only the first row is read; any further rows in the parent's table
                            // are ignored.
                            DataRow oRow = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows[0];

                            // Columns are matched to items by name. A column without a same-named
                            // item on this form is skipped, and an item without a column is left
                            // untouched.
                            foreach (DataColumn oCol in oRow.Table.Columns)
                            {
                                if (CALLAZA_p_Items.CALLAZA_m_Contains(oCol.ColumnName))
                                {
                                    // ToString turns a DBNull cell into an empty string, so a
                                    // missing value shows as an empty field.
                                    CALLAZA_p_Items.Item(oCol.ColumnName).CALLAZA_p_ValueConverted = oRow[oCol.ColumnName].ToString();

                                    // Only reference fields get the enablement and currency-layout
                                    // rules below; other matched columns just receive their value.
                                    if ((oCol.ColumnName.IndexOf("CALLAZA_E0", 0) > -1) || (oCol.ColumnName.IndexOf("CALLAZA_E1", 0) > -1) || (oCol.ColumnName.IndexOf("CALLAZA_E8", 0) > -1) || (oCol.ColumnName.IndexOf("CALLAZA_E9", 0) > -1)) //ak bolo referencnym polam prejdene
                                    {
                                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                                        {
                                            // With the parent flag set to Y, every reference field
                                            // becomes editable, summation rows included. The
                                            // assigned value is always true here, because the
                                            // enclosing check already required updating to be
                                            // allowed.
                                            if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                            {
                                                CALLAZA_p_Items.Item(oCol.ColumnName).CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                            }
                                            else
                                            {
                                                // Otherwise a field is enabled only when three
                                                // things hold: the distinct template table is loaded
                                                // and not empty, no row in it has the field's first
                                                // eight characters as ItemOUT, and the ninth
                                                // character is neither 3 nor 7. So a field whose
                                                // code appears as an ItemOUT is not enabled, and
                                                // neither is one whose ninth character is 3. If the
                                                // template fetch failed, no field is enabled by this
                                                // branch.
                                                if ((callaza_i_dtDistinctPSU != null) && (callaza_i_dtDistinctPSU.Rows.Count > 0) && (callaza_i_dtDistinctPSU.Select("ItemOUT ='" + oCol.ColumnName.Substring(0, 8) + "'").Length == 0) && (oCol.ColumnName.Substring(8, 1) != "3") && (oCol.ColumnName.Substring(8, 1) != "7")) //odblokuj len riadky, ktore nie su sumacne
                                                {
                                                    CALLAZA_p_Items.Item(oCol.ColumnName).CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                                }
                                            }
                                        }

                                        // For the company-currency layout, the last character of
                                        // the column name picks the column. Columns 3 and 4 become
                                        // visible with width 170, and 5 and 6 with width 251. The
                                        // widths change only when system-currency columns are not
                                        // shown as well; with both shown they stay unchanged.
                                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                        {
                                            switch (oCol.ColumnName.Substring(oCol.ColumnName.Length - 1, 1))
                                            {
                                                case "3": case "4":
                                                    CALLAZA_p_Items.Item(oCol.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                                    if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                                    {
                                                        CALLAZA_p_Items.Item(oCol.ColumnName).CALLAZA_p_SboItem.Width = 170;
                                                    }
                                                    break;
                                                case "5": case "6":
                                                    CALLAZA_p_Items.Item(oCol.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                                    if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                                    {
                                                        CALLAZA_p_Items.Item(oCol.ColumnName).CALLAZA_p_SboItem.Width = 251;
                                                    }
                                                    break;
                                            }
                                        }

                                        // The system-currency columns 7, 8, 9 and a become
                                        // visible. When company currency is not shown, they are
                                        // also moved left and resized: 7 and 8 shift 86 and get
                                        // width 170, while 9 and a shift 126 and get width 251.
                                        // For example, an item at Left 400 in column 7 ends at
                                        // 314.
                                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                        {
                                            switch (oCol.ColumnName.Substring(oCol.ColumnName.Length - 1, 1))
                                            {
                                                case "7": case "8":
                                                    CALLAZA_p_Items.Item(oCol.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                                    if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                    {
                                                        CALLAZA_p_Items.Item(oCol.ColumnName).CALLAZA_p_SboItem.Left = CALLAZA_p_Items.Item(oCol.ColumnName).CALLAZA_p_SboItem.Left - 86;
                                                        CALLAZA_p_Items.Item(oCol.ColumnName).CALLAZA_p_SboItem.Width = 170;
                                                    }
                                                    break;
                                                case "9": case "a":
                                                    CALLAZA_p_Items.Item(oCol.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                                    if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                    {
                                                        CALLAZA_p_Items.Item(oCol.ColumnName).CALLAZA_p_SboItem.Left = CALLAZA_p_Items.Item(oCol.ColumnName).CALLAZA_p_SboItem.Left - 126;
                                                        CALLAZA_p_Items.Item(oCol.ColumnName).CALLAZA_p_SboItem.Width = 251;
                                                    }
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }


                    // Saving, loading and saving the _VV variant are all disabled when system
                    // currency is shown or rounding is off; either condition alone is enough.
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena || !CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                    {
                        CALLAZA_p_Items.Item("CALLAZA_BUPO").CALLAZA_p_SboItem.Enabled = false;
                        CALLAZA_p_Items.Item("CALLAZA_BUS").CALLAZA_p_SboItem.Enabled = false;
                        CALLAZA_p_Items.Item("CALLAZA_BNS").CALLAZA_p_SboItem.Enabled = false;
                    }

                    // Printing is blocked whenever system currency is shown, whatever the rounding
                    // setting.
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                    {
                        CALLAZA_p_Items.Item("CALLAZA_BPRNT").CALLAZA_p_SboItem.Enabled = false;
                    }
                    // The CALLAZA_EM items follow the same currency rule as the value columns.
                    // With both currencies, all eight are shown at their existing positions and
                    // widths.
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
                        // With only system currency, the items ending in 2 are shown, moved and
                        // resized by the same amounts as value columns 7 to a. CALLAZA_EM32 and
                        // CALLAZA_EM42 shift 86 and get width 170, and CALLAZA_EM52 and
                        // CALLAZA_EM62 shift 126 and get width 251.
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
                        // With only company currency, the items ending in 1 are shown and resized
                        // like value columns 3 to 6, without being moved. With neither flag set,
                        // none of the eight is made visible here.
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

                    // When the parent reports data option 3 and a non-empty file name, the _VV
                    // variant of that file is loaded at once. This happens after the result row
                    // was copied and after CALLAZA_ESAB received the template that the _VV name is
                    // built from.
                    if ((CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_UdajePO == "3") && (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File.Equals(string.Empty)))
                    {
                        CALLAZA_m_LoadSuvahaVV();
                    }

                    // Pane 1 is set last, after all items are filled and laid out.
                    CALLAZA_p_SboForm.PaneLevel = 1;   //zobrazí tabové listy 
                }
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Fetches the template rows for the given template through a stored procedure and builds
        /// four shared tables from them. These are a de-duplicated list of outputs and the rows
        /// that have an Akt1, an Akt2 or a Pas5 input. On success callaza_i_bValuesPSU is set, so
        /// CALLAZA_m_LoadForm and CALLAZA_m_PrepocetHodnot skip the fetch afterwards.
        /// </summary>
        private void CALLAZA_m_GetValuesPSU(string callaza_a_sTemplateSuvaha)
        {
            try
            {
                ArrayList callaza_l_ParametersList = new ArrayList();

                callaza_l_ParametersList.Add(callaza_a_sTemplateSuvaha);

                // The procedure name is built from the add-on's prefix and code. With prefix P and
                // code C it becomes sp_PC_Suvaha2003sk_1_Ptab. The template name is its only
                // parameter.
                string callaza_l_sStoredProcedure = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_Suvaha2003sk_1_Ptab";

                CALLAZA_ResultSP callaza_l_Result = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure(callaza_l_sStoredProcedure, callaza_l_ParametersList, false);

                // On error, the shared tables and the flag are left as they were, so the next
                // recalculation tries the fetch again.
                if (!callaza_l_Result.CALLAZA_p_IsError)
                {
                    callaza_i_dtValuesPSU = callaza_l_Result.CALLAZA_p_ResultTable;

                    string odOut = "";
                    // Clone copies only the schema. A row is imported whenever its column-2 value
                    // differs from the row before it, so runs of equal values collapse to their
                    // first row: X, X, Y, X gives X, Y, X. A leading row with an empty column-2
                    // value is not imported, because odOut starts empty.
                    callaza_i_dtDistinctPSU = callaza_i_dtValuesPSU.Clone();
                    DataRow[] pom = callaza_i_dtValuesPSU.Select();
                    for (int i = 0; i < pom.Length; i++)
                    {
                        if (odOut != pom[i].ItemArray[2].ToString())
                        {
                            callaza_i_dtDistinctPSU.ImportRow(pom[i]);
                            odOut = pom[i].ItemArray[2].ToString();
                        }
                    }

                    // Each filtered table keeps the full schema and holds the rows whose named
                    // input column is not empty. Akt1 is read by type 1 edits, by types 3, 4, 7
                    // and 8, and for the 3 or 7 totals of type 1 and 2 edits.
                    callaza_i_dtValuesAkt1 = callaza_i_dtValuesPSU.Clone();

                    pom = callaza_i_dtValuesPSU.Select("ItemINAkt1 <> ''");
                    for (int i = 0; i < pom.Length; i++)
                    {
                        callaza_i_dtValuesAkt1.ImportRow(pom[i]);
                    }

                    // Akt2 is read only when the edited field is of type 2.
                    callaza_i_dtValuesAkt2 = callaza_i_dtValuesPSU.Clone();
                    pom = callaza_i_dtValuesPSU.Select("ItemINAkt2 <> ''");
                    for (int i = 0; i < pom.Length; i++)
                    {
                        callaza_i_dtValuesAkt2.ImportRow(pom[i]);
                    }

                    // Pas5 is read by every passive recalculation, whatever type started it.
                    callaza_i_dtValuesPas5 = callaza_i_dtValuesPSU.Clone();
                    pom = callaza_i_dtValuesPSU.Select("ItemINPas5 <> ''");
                    for (int i = 0; i < pom.Length; i++)
                    {
                        callaza_i_dtValuesPas5.ImportRow(pom[i]);
                    }

                    // Set only after all four tables are built, so an exception partway through
                    // leaves the flag false.
                    callaza_i_bValuesPSU = true;
                }
                else
                {
                    // The procedure's error description is shown to the user. No exception is
                    // raised, so callers continue with whatever tables they already had.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_Result.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Shows a status text, then generates FDF output from this form's values, using the
        /// template in CALLAZA_ESAB and the directories set at load.
        /// </summary>
        private void CALLAZA_m_PrintSuvahaFDF()
        {
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_Vykazy objVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

                objVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir);
            }
            catch (Exception error)
            {
                throw error;
            }
            finally
            {
                // An empty short text replaces the warning whether generation succeeded or threw.
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Same flow as printing, but it produces XML with the template in CALLAZA_ESAB.
        /// </summary>
        private void CALLAZA_m_SaveSuvaha()
        {
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_SaveSuvaha_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy objVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

                objVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir);
            }
            catch (Exception error)
            {
                throw error;
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Saves the _VV variant: the template name gets _VV appended, so template SUV becomes
        /// SUV_VV. Unlike the other outputs, it shows no status text.
        /// </summary>
        private void CALLAZA_m_SaveSuvahaVV()
        {
            string pSablona = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";
            try
            {
                CALLAZA_Vykazy objVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

                // The generator receives the same template and output directories as the plain
                // save.
                objVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, pSablona, callaza_i_TemplateDir, callaza_i_OutputDir);
            }
            catch (Exception error)
            {
                throw error;
            }


        }

        /// <summary>
        /// Lets the user pick an XML file and loads it into the form with the CALLAZA_ESAB
        /// template. The dialog opens in the business layer's output directory when that is set and
        /// exists, and in the add-on's reports directory when it is empty. When it is set but
        /// missing, an error is shown and nothing is loaded.
        /// </summary>
        private void CALLAZA_m_LoadSuvaha()
        {
            string callaza_l_sOutputDir = string.Empty;
            string pSuborXML = string.Empty;

            try
            {
                //načítanie súvahy

                callaza_l_sOutputDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                if (callaza_l_sOutputDir.Equals(string.Empty))
                {
                    pSuborXML = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sOutputDir))
                    {
                        // A backslash is appended to this directory, while the reports path is
                        // passed as it stands.
                        pSuborXML = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sOutputDir + "\\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                    }
                    else
                    {
                        // %par1% in the message text is replaced by the missing directory.
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutputDir), 1, "", "", "");
                    }
                }

                // An empty result, from a cancelled dialog or a missing directory, skips the load,
                // but the finally block still runs.
                if (!pSuborXML.Equals(string.Empty))
                {
                    CALLAZA_p_Items.Item("CALLAZA_FSUV1").CALLAZA_m_Click();

                    // CALLAZA_ESAB is enabled only for the duration of the load and clicked before
                    // it.
                    CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_m_Click();

                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadSuvaha_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    // The form is frozen so the many item updates made by the loader are not
                    // redrawn one by one.
                    CALLAZA_p_SboForm.Freeze(true);

                    CALLAZA_Vykazy objVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

                    // The loader receives this form, the CALLAZA_ESAB template and the chosen file
                    // path.
                    objVykazy.CALLAZA_m_LoadVykaz(this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, pSuborXML);
                }
            }
            catch (Exception Err)
            {
                throw Err;
            }
            finally
            {
                // Runs on every path, including when no file was chosen. It unfreezes, clicks
                // CALLAZA_EICO, disables CALLAZA_ESAB again, redraws the form and clears the
                // status bar.
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();
                CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_SboForm.Update();

                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Loads the _VV variant from the file name held by the parent, without a dialog. The
        /// template is CALLAZA_ESAB plus _VV, so CALLAZA_ESAB must already hold the parent's
        /// template; CALLAZA_m_LoadForm sets it before calling this.
        /// </summary>
        private void CALLAZA_m_LoadSuvahaVV()
        {
            string pSablona = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";
            try
            {
                // The path comes from the parent as it stands; CALLAZA_m_LoadForm calls this only
                // when it is not empty.
                string pSuborXML = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File;

                CALLAZA_p_Items.Item("CALLAZA_FSUV1").CALLAZA_m_Click();

                CALLAZA_p_SboForm.Freeze(true);

                CALLAZA_Vykazy objVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

                objVykazy.CALLAZA_m_LoadVykaz(this, pSablona, pSuborXML);

            }
            catch (Exception error)
            {
                throw error;
            }
            finally
            {
                // Unlike CALLAZA_m_LoadSuvaha, this neither enables nor disables CALLAZA_ESAB and
                // sets no status text.
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();
                CALLAZA_p_SboForm.Update();
            }
        }

        /// <summary>
        /// Propagates an edit through the template, starting from the edited UID. It finds template
        /// rows that use the UID as an input, rebuilds each such row's output total, and queues
        /// those outputs so their own users are recomputed in the next pass, until a pass finds
        /// none. UIDs are read as an eight-character row code plus a one-character type suffix.
        /// Every total adds or subtracts input fields according to the sign in column 3 of the
        /// template row.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)

        {
            ArrayList callaza_l_ArrItemUID = new ArrayList();
            ArrayList callaza_l_ArrItemUIDPom = new ArrayList();
            // The type is taken once from the edited UID and chooses the branch for every pass,
            // even when later queued UIDs end in another suffix, such as 5 or 9. A suffix other
            // than 1 to 9 or a matches no branch, so nothing is queued and the loop stops after
            // one pass.
            string callaza_l_sTypPolozky = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1); //zisti typ položky UID
            int iPoz = 0;
            string callaza_l_sTypPasiv = "";
            string callaza_l_sAdresa = "";
            string callaza_l_sAdresa2 = "";
            string callaza_l_sPom = "";
            string callaza_l_sItemUID = "";
            double callaza_l_dSum = 0;
            string callaza_l_sPom1 = "";
            string callaza_l_sPom2 = string.Empty;
            // Records whether the form was frozen, so finally only unfreezes and clears the status
            // bar when it was.
            bool callaza_l_bFrozen = false;
            try
            {


                // The template tables are fetched here if the form load did not fetch them. When
                // the table is still null or empty afterwards, nothing is recalculated.
                if (!callaza_i_bValuesPSU)
                {
                    CALLAZA_m_GetValuesPSU(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);
                }
                if (callaza_i_dtValuesPSU != null)
                {
                    if (callaza_i_dtValuesPSU.Rows.Count > 0)
                    {
                        this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                        // The form stays frozen for the whole propagation, since each pass can
                        // write many items.
                        CALLAZA_p_SboForm.Freeze(true);
                        callaza_l_bFrozen = true;

                        // The queue starts with the edited UID only.
                        callaza_l_ArrItemUID.Add(callaza_a_sItemUID);
                        callaza_l_sItemUID = callaza_a_sItemUID.Substring(0, 8);
                        // An edited type 1 or type 2 field in a row whose code is no template
                        // output first gets its own difference: type 1 minus type 2. The result
                        // goes to type 3 with company currency and to type 7 otherwise. For
                        // example, 1500 in type 1 and 300 in type 2 give 1200.
                        if (((callaza_a_sItemUID.Substring(8, 1) == "1") || (callaza_a_sItemUID.Substring(8, 1) == "2")) && (callaza_i_dtValuesPSU.Select("ItemOUT='" + callaza_l_sItemUID + "'").Length == 0))
                        {
                            //vypočítaj položky minus ktoré nie sú výstupnými poľami z výkazu
                            if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                            {
                                callaza_l_dSum = base.CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemUID + "1").CALLAZA_p_ValueConverted) - base.CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemUID + "2").CALLAZA_p_ValueConverted);
                                CALLAZA_p_Items.Item(callaza_l_sItemUID + "3").CALLAZA_p_ValueConverted = callaza_l_dSum.ToString();
                            }
                            else
                            {
                                callaza_l_dSum = base.CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemUID + "1").CALLAZA_p_ValueConverted) - base.CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemUID + "2").CALLAZA_p_ValueConverted);
                                CALLAZA_p_Items.Item(callaza_l_sItemUID + "7").CALLAZA_p_ValueConverted = callaza_l_dSum.ToString();
                            }
                        }

                        // Breadth-first pass loop. Each pass handles all UIDs queued by the
                        // previous pass and collects new ones in callaza_l_ArrItemUIDPom. It ends
                        // once a pass finds no template row that uses any queued UID.
                        while (callaza_l_ArrItemUID.Count > 0) //ak sa najde na činnosti dané pole riadku tak start
                        {
                            callaza_l_ArrItemUIDPom.Clear();
                            foreach (object callaza_l_ItemUID in callaza_l_ArrItemUID)
                            {
                                // The duplicate markers are reset for every queued UID, so
                                // repeated output rows are skipped only within one UID's scan.
                                callaza_l_dSum = 0;
                                callaza_l_sPom = "";
                                callaza_l_sPom1 = "";
                                switch (callaza_l_sTypPolozky)
                                {
                                    case "1":
                                    case "2":
                                        // iPoz selects the input column 3 + iPoz of the template
                                        // row: column 4 for type 1 and column 5 for type 2.
                                        iPoz = Convert.ToInt16(callaza_l_sTypPolozky);
                                        // Every template row is scanned for every queued UID, so
                                        // one pass costs the number of rows times the number of
                                        // queued UIDs.
                                        foreach (DataRow callaza_l_drPSU in callaza_i_dtValuesPSU.Rows)//obehni všetky typové polia a nájdi ich použitie ako argument  
                                        {
                                            // The match is a substring test: a row counts as a
                                            // dependant whenever its input code occurs anywhere in
                                            // the queued UID, which normally includes the
                                            // one-character type suffix. The comparison with
                                            // callaza_l_sPom skips repeated rows for the same
                                            // output. It can only catch repeats that sit next to
                                            // each other in the table.
                                            if ((callaza_l_drPSU.ItemArray[3 + iPoz].ToString() != "") && (callaza_l_ItemUID.ToString().IndexOf(callaza_l_drPSU.ItemArray[3 + iPoz].ToString()) > -1) && (callaza_l_drPSU.ItemArray[2].ToString() != callaza_l_sPom))
                                            {
                                                callaza_l_sPom = callaza_l_drPSU.ItemArray[2].ToString();
                                                callaza_l_sAdresa = callaza_l_drPSU.ItemArray[2].ToString();
                                                // The output row is queued with the same suffix, so
                                                // its users are found in the next pass.
                                                callaza_l_ArrItemUIDPom.Add(callaza_l_sAdresa + callaza_l_sTypPolozky);

                                                //prepočítaj riadky, kde sa nachádza
                                                callaza_l_dSum = 0;
                                                // The total is rebuilt from all inputs of the output
                                                // row, not adjusted by the difference. For example,
                                                // suppose Akt1 lists output B as +A and -C, with A's
                                                // type 1 field at 400 and C's at 150. Then B's type
                                                // 1 field becomes 250.
                                                switch (callaza_l_sTypPolozky)
                                                {
                                                    case "1":
                                                        foreach (DataRow callaza_l_drAkt1Value in callaza_i_dtValuesAkt1.Rows)
                                                        {
                                                            if (callaza_l_drAkt1Value.ItemArray[2].ToString() == callaza_l_drPSU.ItemArray[2].ToString())
                                                            {
                                                                callaza_l_sAdresa2 = callaza_l_drAkt1Value.ItemArray[3 + iPoz].ToString() + callaza_l_sTypPolozky;
                                                                // Only the signs + and - change the sum; a row with
                                                                // any other sign contributes nothing.
                                                                switch (callaza_l_drAkt1Value.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        callaza_l_dSum += CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sAdresa2).CALLAZA_p_ValueConverted);
                                                                        break;
                                                                    case "-":
                                                                        callaza_l_dSum -= CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sAdresa2).CALLAZA_p_ValueConverted);
                                                                        break;
                                                                }
                                                            }
                                                        }
                                                        break;
                                                    case "2":
                                                        foreach (DataRow callaza_l_drAkt2Value in callaza_i_dtValuesAkt2.Rows)
                                                        {
                                                            if (callaza_l_drAkt2Value.ItemArray[2].ToString() == callaza_l_drPSU.ItemArray[2].ToString())
                                                            {
                                                                callaza_l_sAdresa2 = callaza_l_drAkt2Value.ItemArray[3 + iPoz].ToString() + callaza_l_sTypPolozky;
                                                                switch (callaza_l_drAkt2Value.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        callaza_l_dSum += CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sAdresa2).CALLAZA_p_ValueConverted);
                                                                        break;
                                                                    case "-":
                                                                        callaza_l_dSum -= CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sAdresa2).CALLAZA_p_ValueConverted);
                                                                        break;
                                                                }
                                                            }
                                                        }
                                                        break;
                                                }
                                                // The rebuilt total replaces whatever the output
                                                // field held.
                                                CALLAZA_p_Items.Item(callaza_l_sAdresa + callaza_l_sTypPolozky).CALLAZA_p_ValueConverted = callaza_l_dSum.ToString();

                                                //prepočítaj riadky v rámci zostatku VV     
                                                callaza_l_dSum = 0;
                                                // The 3 or 7 field of the same output row is also
                                                // rebuilt from the 3 or 7 fields of its Akt1 inputs,
                                                // chosen by the company-currency flag. This step
                                                // reads Akt1 even for a type 2 edit.
                                                if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    callaza_l_sPom2 = "3";
                                                }
                                                else
                                                {
                                                    callaza_l_sPom2 = "7";
                                                }
                                                foreach (DataRow callaza_l_drAkt1Value in callaza_i_dtValuesAkt1.Rows)
                                                {
                                                    // Here Akt1 rows are matched by the named ItemOUT
                                                    // column and summed from ItemINAkt1, rather than by
                                                    // position.
                                                    if (callaza_l_drAkt1Value["ItemOUT"].ToString() == callaza_l_drPSU.ItemArray[2].ToString())
                                                    {
                                                        callaza_l_sAdresa2 = callaza_l_drAkt1Value["ItemINAkt1"].ToString() + callaza_l_sPom2;
                                                        switch (callaza_l_drAkt1Value.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                callaza_l_dSum += CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sAdresa2).CALLAZA_p_ValueConverted);
                                                                break;
                                                            case "-":
                                                                callaza_l_dSum -= CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sAdresa2).CALLAZA_p_ValueConverted);
                                                                break;
                                                        }
                                                    }
                                                }
                                                // This total is written but not queued, so users of
                                                // it are not revisited by this call.
                                                CALLAZA_p_Items.Item(callaza_l_sAdresa + callaza_l_sPom2).CALLAZA_p_ValueConverted = callaza_l_dSum.ToString();
                                            }
                                            // This is a second, independent check on the same row.
                                            // When the edited UID feeds a passive input in column
                                            // 6, the passive total for that output row is
                                            // recomputed as well. callaza_l_sPom1 is kept apart
                                            // from callaza_l_sPom so that the two chains do not
                                            // suppress each other.
                                            if ((callaza_l_drPSU.ItemArray[6].ToString() != "") && (callaza_l_ItemUID.ToString().IndexOf(callaza_l_drPSU.ItemArray[6].ToString()) > -1) && (callaza_l_drPSU.ItemArray[2].ToString() != callaza_l_sPom1))
                                            {
                                                callaza_l_sPom1 = callaza_l_drPSU.ItemArray[2].ToString();

                                                // The passive output gets suffix 5 with company
                                                // currency and 9 otherwise, and it is queued under
                                                // that suffix.
                                                if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    callaza_l_sTypPasiv = "5";
                                                }
                                                else
                                                {
                                                    callaza_l_sTypPasiv = "9";
                                                }
                                                callaza_l_sAdresa = callaza_l_drPSU.ItemArray[2].ToString() + callaza_l_sTypPasiv;
                                                callaza_l_ArrItemUIDPom.Add(callaza_l_sAdresa);
                                                //prepočítaj riadky, kde sa nachádza
                                                callaza_l_dSum = 0;
                                                foreach (DataRow callaza_l_drPas5Value in callaza_i_dtValuesPas5.Rows)
                                                {
                                                    if (callaza_l_drPas5Value.ItemArray[2].ToString() == callaza_l_drPSU.ItemArray[2].ToString())
                                                    {
                                                        // Three characters from index 5 of each Pas5 input
                                                        // code are parsed as a number. When the number is
                                                        // below 65 or exactly 888, the input's 3 or 7 field
                                                        // is summed; otherwise its field with the passive
                                                        // suffix 5 or 9 is summed. For example, 040 takes
                                                        // the 3 field with company currency, and 070 takes
                                                        // the 5 field. A code shorter than eight characters
                                                        // or non-numeric characters there throw, and the
                                                        // recalculation ends.
                                                        if ((Convert.ToInt16(callaza_l_drPas5Value.ItemArray[6].ToString().Substring(5, 3)) < 65) || (Convert.ToInt16(callaza_l_drPas5Value.ItemArray[6].ToString().Substring(5, 3)) == 888)) //nasledovne sa sčítavajú len pasívne hodnoty nie suvzťažností s Aktívami
                                                        {
                                                            if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                            {
                                                                callaza_l_sAdresa2 = callaza_l_drPas5Value.ItemArray[6].ToString() + "3";
                                                            }
                                                            else
                                                            {
                                                                callaza_l_sAdresa2 = callaza_l_drPas5Value.ItemArray[6].ToString() + "7";
                                                            }
                                                        }
                                                        else
                                                        {
                                                            callaza_l_sAdresa2 = callaza_l_drPas5Value.ItemArray[6].ToString() + callaza_l_sTypPasiv;
                                                        }

                                                        switch (callaza_l_drPas5Value.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                callaza_l_dSum += CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sAdresa2).CALLAZA_p_ValueConverted);
                                                                break;
                                                            case "-":
                                                                callaza_l_dSum -= CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sAdresa2).CALLAZA_p_ValueConverted);
                                                                break;
                                                        }
                                                    }
                                                }
                                                // The passive total is written to the output field
                                                // that was queued above.
                                                CALLAZA_p_Items.Item(callaza_l_sAdresa).CALLAZA_p_ValueConverted = callaza_l_dSum.ToString();
                                                callaza_l_dSum = 0;
                                            }
                                        }
                                        break;
                                    // Value types 3, 7, 4 and 8 read the template's column 4 as
                                    // the input code and pass the edited suffix on to their
                                    // outputs.
                                    case "3":
                                    case "7":
                                    case "4":
                                    case "8":
                                        foreach (DataRow callaza_l_drPSU in callaza_i_dtValuesPSU.Rows)//obehni všetky typové polia a nájdi ich použitie ako argument  
                                        {
                                            // bežné
                                            if ((callaza_l_drPSU.ItemArray[4].ToString() != "") && (callaza_l_ItemUID.ToString().IndexOf(callaza_l_drPSU.ItemArray[4].ToString()) > -1) && (callaza_l_drPSU.ItemArray[2].ToString() != callaza_l_sPom))
                                            {
                                                // Outputs are queued with the edited suffix, so a
                                                // change in a 4 field rewrites and propagates the 4
                                                // fields of its outputs.
                                                callaza_l_sPom = callaza_l_drPSU.ItemArray[2].ToString();
                                                callaza_l_sAdresa = callaza_l_drPSU.ItemArray[2].ToString() + callaza_l_sTypPolozky;
                                                callaza_l_ArrItemUIDPom.Add(callaza_l_sAdresa);
                                                //prepočítaj riadky, kde sa nachádza
                                                callaza_l_dSum = 0;
                                                // This branch reads only Akt1, taking the input code
                                                // from column 4 plus the current suffix.
                                                foreach (DataRow callaza_l_drAkt1Value in callaza_i_dtValuesAkt1.Rows)
                                                {
                                                    if (callaza_l_drAkt1Value.ItemArray[2].ToString() == callaza_l_drPSU.ItemArray[2].ToString())
                                                    {
                                                        callaza_l_sAdresa2 = callaza_l_drAkt1Value.ItemArray[4].ToString() + callaza_l_sTypPolozky;
                                                        switch (callaza_l_drAkt1Value.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                callaza_l_dSum += CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sAdresa2).CALLAZA_p_ValueConverted);
                                                                break;
                                                            case "-":
                                                                callaza_l_dSum -= CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sAdresa2).CALLAZA_p_ValueConverted);
                                                                break;
                                                        }
                                                    }
                                                }
                                                // The total is written, then the running sum is
                                                // reset before the passive check on the same row.
                                                CALLAZA_p_Items.Item(callaza_l_sAdresa).CALLAZA_p_ValueConverted = callaza_l_dSum.ToString();
                                                callaza_l_dSum = 0;
                                            }
                                            //Pasívy
                                            if ((callaza_l_drPSU.ItemArray[6].ToString() != "") && (callaza_l_ItemUID.ToString().IndexOf(callaza_l_drPSU.ItemArray[6].ToString()) > -1) && (callaza_l_drPSU.ItemArray[2].ToString() != callaza_l_sPom1))
                                            {
                                                callaza_l_sPom1 = callaza_l_drPSU.ItemArray[2].ToString();
                                                // Each suffix maps to its passive counterpart: 3 to
                                                // 5, 7 to 9, 4 to 6 and 8 to a. The output is
                                                // written and queued under that counterpart.
                                                switch (callaza_l_sTypPolozky)
                                                {
                                                    case "3":
                                                        callaza_l_sTypPasiv = "5";
                                                        break;
                                                    case "7":
                                                        callaza_l_sTypPasiv = "9";
                                                        break;
                                                    case "4":
                                                        callaza_l_sTypPasiv = "6";
                                                        break;
                                                    case "8":
                                                        callaza_l_sTypPasiv = "a";
                                                        break;
                                                }

                                                callaza_l_sAdresa = callaza_l_drPSU.ItemArray[2].ToString() + callaza_l_sTypPasiv;
                                                callaza_l_ArrItemUIDPom.Add(callaza_l_sAdresa);
                                                //prepočítaj riadky, kde sa nachádza
                                                callaza_l_dSum = 0;
                                                foreach (DataRow callaza_l_drPas5Value in callaza_i_dtValuesPas5.Rows)
                                                {
                                                    if (callaza_l_drPas5Value.ItemArray[2].ToString() == callaza_l_drPSU.ItemArray[2].ToString())
                                                    {
                                                        // This is the same numeric test as in the type 1 and
                                                        // 2 branch, but inputs that pass it use the edited
                                                        // suffix itself. So an edit in a 4 field reads the 4
                                                        // fields of those inputs and the 6 fields of the
                                                        // others.
                                                        if ((Convert.ToInt16(callaza_l_drPas5Value.ItemArray[6].ToString().Substring(5, 3)) < 65) || (Convert.ToInt16(callaza_l_drPas5Value.ItemArray[6].ToString().Substring(5, 3)) == 888)) //nasledovne sa sčítavajú len pasívne hodnoty nie suvzťažností s Aktívami
                                                        {
                                                            callaza_l_sAdresa2 = callaza_l_drPas5Value.ItemArray[6].ToString() + callaza_l_sTypPolozky;
                                                        }
                                                        else
                                                        {
                                                            callaza_l_sAdresa2 = callaza_l_drPas5Value.ItemArray[6].ToString() + callaza_l_sTypPasiv;
                                                        }
                                                        switch (callaza_l_drPas5Value.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                callaza_l_dSum += CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sAdresa2).CALLAZA_p_ValueConverted);
                                                                break;
                                                            case "-":
                                                                callaza_l_dSum -= CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sAdresa2).CALLAZA_p_ValueConverted);
                                                                break;
                                                        }
                                                    }
                                                }
                                                // The queued UID ends in the passive suffix, but the
                                                // next pass still uses the edited type's branch.
                                                // Because the match is a substring test on the input
                                                // code, the output's code is still found, whatever
                                                // its suffix.
                                                CALLAZA_p_Items.Item(callaza_l_sAdresa).CALLAZA_p_ValueConverted = callaza_l_dSum.ToString();
                                                callaza_l_dSum = 0;
                                            }
                                        }
                                        break;
                                    // Passive types 5, 6, 9 and a look up Pas5 rows directly by
                                    // the input code in column 6, without scanning the full
                                    // template table.
                                    case "5":
                                    case "6":
                                    case "9":
                                    case "a":
                                        foreach (DataRow callaza_l_drPas5Value in callaza_i_dtValuesPas5.Rows)
                                        {
                                            if ((callaza_l_drPas5Value.ItemArray[6].ToString() != "") && (callaza_l_ItemUID.ToString().IndexOf(callaza_l_drPas5Value.ItemArray[6].ToString()) > -1) && (callaza_l_drPas5Value.ItemArray[2].ToString() != callaza_l_sPom1))
                                            {
                                                // Only callaza_l_sPom1 guards against repeated
                                                // output rows here, since this branch runs no active
                                                // chain.
                                                callaza_l_sPom1 = callaza_l_drPas5Value.ItemArray[2].ToString();
                                                callaza_l_sAdresa = callaza_l_drPas5Value.ItemArray[2].ToString() + callaza_l_sTypPolozky;
                                                callaza_l_ArrItemUIDPom.Add(callaza_l_sAdresa);
                                                //prepočítaj riadky, kde sa nachádza
                                                callaza_l_dSum = 0;
                                                // The output is rebuilt from every Pas5 row with the
                                                // same column-2 value, including the row that
                                                // matched.
                                                foreach (DataRow callaza_l_drPas5ValueSpoj in callaza_i_dtValuesPas5.Rows)
                                                {
                                                    if (callaza_l_drPas5ValueSpoj.ItemArray[2].ToString() == callaza_l_drPas5Value.ItemArray[2].ToString())
                                                    {
                                                        // Inputs that pass the numeric test use the active
                                                        // counterpart of the passive suffix: 5 to 3, 6 to 4,
                                                        // 9 to 7 and a to 8. Other inputs use the passive
                                                        // suffix itself. For example, for a 6 edit, an input
                                                        // with 050 reads its 4 field and one with 070 reads
                                                        // its 6 field.
                                                        if ((Convert.ToInt16(callaza_l_drPas5ValueSpoj.ItemArray[6].ToString().Substring(5, 3)) < 65) || (Convert.ToInt16(callaza_l_drPas5ValueSpoj.ItemArray[6].ToString().Substring(5, 3)) == 888)) //nasledovne sa sčítavajú len pasívne hodnoty nie suvzťažností s Aktívami
                                                        {
                                                            switch (callaza_l_sTypPolozky)
                                                            {
                                                                case "5":
                                                                    callaza_l_sAdresa2 = callaza_l_drPas5ValueSpoj.ItemArray[6].ToString() + "3";
                                                                    break;
                                                                case "6":
                                                                    callaza_l_sAdresa2 = callaza_l_drPas5ValueSpoj.ItemArray[6].ToString() + "4";
                                                                    break;
                                                                case "9":
                                                                    callaza_l_sAdresa2 = callaza_l_drPas5ValueSpoj.ItemArray[6].ToString() + "7";
                                                                    break;
                                                                case "a":
                                                                    callaza_l_sAdresa2 = callaza_l_drPas5ValueSpoj.ItemArray[6].ToString() + "8";
                                                                    break;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            callaza_l_sAdresa2 = callaza_l_drPas5ValueSpoj.ItemArray[6].ToString() + callaza_l_sTypPolozky;
                                                        }
                                                        switch (callaza_l_drPas5ValueSpoj.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                callaza_l_dSum += CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sAdresa2).CALLAZA_p_ValueConverted);
                                                                break;
                                                            case "-":
                                                                callaza_l_dSum -= CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sAdresa2).CALLAZA_p_ValueConverted);
                                                                break;
                                                        }
                                                    }
                                                }
                                                // The total is written to the output field, which
                                                // was queued under the edited passive suffix.
                                                CALLAZA_p_Items.Item(callaza_l_sAdresa).CALLAZA_p_ValueConverted = callaza_l_dSum.ToString();
                                                callaza_l_dSum = 0;
                                            }
                                        }
                                        break;
                                }
                            }
                            callaza_l_ArrItemUID.Clear();
                            // A clone is taken because callaza_l_ArrItemUIDPom is cleared at the
                            // start of the next pass. Keeping the same reference would empty the
                            // list that is about to be iterated.
                            callaza_l_ArrItemUID = (ArrayList)callaza_l_ArrItemUIDPom.Clone();
                        }
                    }
                }
            }
            catch (Exception error)
            {
                throw error;
            }
            finally
            {
                // Only a call that froze the form unfreezes it, redraws it and clears the status
                // bar. An early exit without template data leaves the status bar alone.
                if (callaza_l_bFrozen)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();

                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
            }
        }


        #endregion
    }
}
