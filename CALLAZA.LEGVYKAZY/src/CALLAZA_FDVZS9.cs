/*
 * Runs a SAP Business One form that shows statement values handed over by a CALLAZA_FDPVZS parent
 * form, recalculates dependent total rows when the user edits a field, and passes printing, saving
 * and loading on to CALLAZA_Vykazy. On load, the first row of the parent's CALLAZA_p_ResultVZS is
 * copied into the form items whose UIDs match its column names. The parent's currency, rounding
 * and update flags then decide which fields and buttons are visible and enabled. A definition
 * table from a stored procedure, cached in callaza_i_dtValuesPVZS, lists for each total row its
 * operand rows and their signs. CALLAZA_m_PrepocetHodnot walks that table upward from the edited
 * field. Saving and loading from XML run on STA worker threads, and while one runs the
 * callaza_i_bThread flag stops the form from closing.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;
using SAPbouiCOM;
using SAPbobsCOM;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;

namespace CALLAZA.LEGVYKAZY
{
    public class CALLAZA_FDVZS9 : CALLAZA_Form
    {
        #region Member Variables
        private CALLAZA_AddOn callaza_i_clsAddOn = null; // Reference na AddOn

        private bool callaza_i_bValuesPVZS = false; // Priznak nacitania hodnot vykazov
        /// <summary>
        /// Copied from the parent's CALLAZA_p_Zaokruhlovanie at load. When false, printing asks for
        /// confirmation first, and the save and load buttons are disabled.
        /// </summary>
        private bool callaza_i_bZaokruhlovanie = false;

        /// <summary>
        /// Definition rows read by column index: index 2 holds the total row, index 3 the sign "+"
        /// or "-", and index 4 the operand row. It stays null until CALLAZA_m_GetValuesPVZS
        /// succeeds.
        /// </summary>
        private System.Data.DataTable callaza_i_dtValuesPVZS = null; // Hodnoty vykazov
        /// <summary>
        /// Same schema as callaza_i_dtValuesPVZS, keeping only the first row of each run of equal
        /// total-row values. CALLAZA_m_LoadForm uses it to tell total-row fields from input fields.
        /// </summary>
        private System.Data.DataTable callaza_i_dtDistinctPVZS = null; // Hodnoty vykazov - pre zoznam riadkov za vyse obratu 500 mil.

        private string callaza_i_sErrMsg = String.Empty; // Sprava error

        /// <summary>
        /// Set only when the parent object is a CALLAZA_FDPVZS. Almost every step of
        /// CALLAZA_m_LoadForm is skipped while it is null.
        /// </summary>
        private CALLAZA_FDPVZS callaza_i_clsFDPVZS = null; // Prenos parametrov z FDPVZS

        private string callaza_i_TemplateDir = ""; // Adresar sablon
        private string callaza_i_OutputDir = ""; // Adresar vystupov
        /// <summary>
        /// Each worker thread sets this at its start and clears it in its finally block.
        /// CALLAZA_m_FORM_CLOSE_BeforeActionTRUE reads it to cancel closing while work is in
        /// progress.
        /// </summary>
        private Boolean callaza_i_bThread = false; // Priznak, ze prebieha thread action
        #endregion

        #region Initialize Methods
        /// <summary>
        /// Konstruktor 
        /// </summary>
        /// <param name="callaza_a_clsAddOn">Referencia doplnku zakazky</param>
        /// <param name="callaza_a_sFormName">Identifikator formulara</param>
        /// <param name="callaza_a_ParentObject">Rodicovsky objekt</param>
        public CALLAZA_FDVZS9(CALLAZA_AddOn callaza_a_clsAddOn, String callaza_a_sFormName, Object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // Runs in the constructor so the parent reference is in place before any later handler
            // of this instance reads CALLAZA_p_ParentFormFDPVZS.
            CALLAZA_m_SettingParentForms();
        }

        /// <summary>
        /// Metoda na nastavenie parent objektu
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            // Only a CALLAZA_FDPVZS parent is kept. With any other parent, or none, the parent
            // form property stays null and the form loads without values.
            if (this.CALLAZA_p_ParentObject != null)
            {
                // The match is on the exact full type name, so an object of a type derived from
                // CALLAZA_FDPVZS has a different name and is not kept.
                string callaza_l_ObjectName = this.CALLAZA_p_ParentObject.GetType().FullName;
                switch (callaza_l_ObjectName)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS":
                        callaza_i_clsFDPVZS = (CALLAZA_FDPVZS)this.CALLAZA_p_ParentObject;
                        break;
                    default:
                        // No Action;
                        break;
                }
            }
        }

        /// <summary>
        /// Referencia na doplnok
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Vlastnost pre pozicionovanie cez CALLAZA_Bussiness
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Referencia na CALLAZA_FDPVZS
        /// </summary>
        public CALLAZA_FDPVZS CALLAZA_p_ParentFormFDPVZS
        {
            get { return callaza_i_clsFDPVZS; }
        }
        #endregion

        #region Form event handling methods
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form items are filled from the parent before the base class finishes its own
            // load handling.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Each folder tab switches the form to its own pane level, 1 to 4. Errors are
                // shown in a message box instead of being thrown.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FS1":
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FS2":
                        this.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FS3":
                        this.CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                    case "CALLAZA_FS4":
                        this.CALLAZA_p_SboForm.PaneLevel = 4;
                        break;
                    default:
                        // No Action
                        break;
                }
            }
            catch (Exception ex)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                // The base call sits in finally, so the out parameter BubbleEvent is assigned on
                // every path, including after an exception.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                // CALLAZA_BUPO saves the VV statement, CALLAZA_BUS saves the main statement and
                // CALLAZA_BNS loads one from XML. All three start a worker thread and return at
                // once.
                case "CALLAZA_BUPO":
                    CALLAZA_m_SaveVykazZSVV();
                    break;
                case "CALLAZA_BPRNT":
                    // With rounding off, the user must confirm in a two-button message box. A
                    // result of 1 means the first button, the Yes caption, was chosen.
                    if (callaza_i_bZaokruhlovanie)
                    {
                        CALLAZA_m_PrintVykazZSFDF();
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                        {
                            CALLAZA_m_PrintVykazZSFDF();
                        }
                    }
                    break;
                case "CALLAZA_BUS":
                    CALLAZA_m_SaveVykazZS();
                    break;
                case "CALLAZA_BNS":
                    CALLAZA_m_LoadVykazZS();
                    break;
                default:
                    // No Action;
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Recalculation runs only for statement fields (UID containing "CALLAZA_E0") and only
            // when the value actually changed.
            if (pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1 && pVal.ItemChanged == true)
            {
                CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing is allowed by default. A running worker thread sets BubbleEvent to false,
            // and SAP Business One then cancels the close.
            BubbleEvent = true;
            try
            {
                if (callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
            }
            catch { }
            // The base close handling runs only when the close was not cancelled here.
            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        #endregion

        #region Custom Methods
        /// <summary>
        /// Nacitavanie formulara
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icons are switched off for this form.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Nastavenie PATH do adresarov
                callaza_i_TemplateDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                // Both directories are captured once at load and are used by every later print and
                // save call.
                callaza_i_OutputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (CALLAZA_p_ParentFormFDPVZS != null)
                {
                    // Typ VZS
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS;
                    // The template type comes from the parent and is locked. Only the XML load
                    // thread enables it, and only for a short time.
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;
                    callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie;

                    // Without rounding, a notice is written into CALLAZA_EOM2, and both
                    // CALLAZA_EOM2 and CALLAZA_EUL are disabled.
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_01");
                        CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value = callaza_i_sErrMsg;
                        CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                        CALLAZA_m_SwitchItemEnable("CALLAZA_EUL", false);
                    }

                    // Typ odkedy / dokedy
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_02");
                    // The period label is a localized prefix followed by the caption of the parent
                    // option button that matches CALLAZA_p_iTypOdDo, where 1, 2 or 3 picks
                    // CALLAZA_OUCT, CALLAZA_ODOK or CALLAZA_ODPH. Any other value leaves
                    // CALLAZA_EODD unchanged.
                    switch (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_iTypOdDo)
                    {
                        case 1:
                            CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + ((IOptionBtn)CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_p_SboOptionButton).Caption;
                            break;
                        case 2:
                            CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + ((IOptionBtn)CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_ODOK"].CALLAZA_p_SboOptionButton).Caption;
                            break;
                        case 3:
                            CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + ((IOptionBtn)CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_ODPH"].CALLAZA_p_SboOptionButton).Caption;
                            break;
                        default:
                            // No Action
                            break;
                    }

                    // Info zaokruhlenia
                    if (!CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
                    {
                        ((IStaticText)CALLAZA_p_Items["CALLAZA_LZAO"].CALLAZA_p_SboStaticText).Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_04");
                    }

                    // Nacitanie hodnot vykazu
                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS != null && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows.Count > 0)
                    {
                        // Nacitanie hodnot vykazov
                        if (!callaza_i_bValuesPVZS && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)
                        {
                            // The definition table is fetched only when updates are allowed.
                            // Without it, callaza_i_dtDistinctPVZS stays null, and
                            // CALLAZA_m_PrepocetHodnot fetches the table itself on the first edit.
                            CALLAZA_m_GetValuesPVZS(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
                        }

                        // Only the first result row is used. Each column whose name matches an
                        // item UID is written into that item, and other columns are ignored.
                        DataRow callaza_l_drRow = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows[0];
                        foreach (System.Data.DataColumn callaza_l_dcColumn in callaza_l_drRow.Table.Columns)
                        {
                            if (this.CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_dcColumn.ColumnName))
                            {
                                CALLAZA_p_Items[callaza_l_dcColumn.ColumnName].CALLAZA_p_ValueConverted = callaza_l_drRow[callaza_l_dcColumn.ColumnName].ToString();
                                // Columns whose names contain "CALLAZA_E0" are statement fields,
                                // and they also get editability and currency-based visibility
                                // below.
                                if (callaza_l_dcColumn.ColumnName.IndexOf("CALLAZA_E0", 0) > -1)
                                {
                                    // Inicializacia Editactnosti
                                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)
                                    {
                                        // The && binds tighter than ||, so a field is enabled
                                        // either when the parent sets
                                        // CALLAZA_p_AktualizaciaSumacnyRiadkov to "Y", or when its
                                        // first 12 characters, the row part without the
                                        // one-character variant suffix, match no ItemOUT in the
                                        // distinct table. For example, "CALLAZA_E0051" is looked
                                        // up as "CALLAZA_E005". If the distinct table is null or
                                        // empty, only the "Y" case enables the field.
                                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y" || 
                                            callaza_i_dtDistinctPVZS != null && callaza_i_dtDistinctPVZS.Rows.Count > 0 && callaza_i_dtDistinctPVZS.Select("ItemOUT ='" + callaza_l_dcColumn.ColumnName.Substring(0, 12) + "'").Length == 0)
                                        {
                                            CALLAZA_p_Items[callaza_l_dcColumn.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
                                        }
                                    }

                                    // Neutracni polozky firemnej meny UCT + VYK
                                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                                    {
                                        // The last character of the column name picks the variant.
                                        // Suffixes 1 and 2 belong to the company-currency pair,
                                        // and suffixes 3 and 4 to the system-currency pair.
                                        string callaza_l_sEnd = callaza_l_dcColumn.ColumnName.Substring(callaza_l_dcColumn.ColumnName.Length - 1, 1);
                                        if (callaza_l_sEnd == "1" || callaza_l_sEnd == "2")
                                        {
                                            CALLAZA_p_Items[callaza_l_dcColumn.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                            if (!CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                                            {
                                                // When only the company-currency pair is shown, each
                                                // of its fields is widened to 180.
                                                CALLAZA_p_Items[callaza_l_dcColumn.ColumnName].CALLAZA_p_SboItem.Width = 180;
                                            }
                                        }
                                    }

                                    // Neutracni polozky systemovej meny UCT + VYK
                                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                                    {
                                        string callaza_l_sEnd = callaza_l_dcColumn.ColumnName.Substring(callaza_l_dcColumn.ColumnName.Length - 1, 1);
                                        if (callaza_l_sEnd == "3" || callaza_l_sEnd == "4")
                                        {
                                            CALLAZA_p_Items[callaza_l_dcColumn.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                            if (!CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                                            {
                                                // When only the system-currency pair is shown, each
                                                // field moves 93 to the left and is widened to 180,
                                                // taking the space of the hidden pair.
                                                CALLAZA_p_Items[callaza_l_dcColumn.ColumnName].CALLAZA_p_SboItem.Left = CALLAZA_p_Items[callaza_l_dcColumn.ColumnName].CALLAZA_p_SboItem.Left - 93;
                                                CALLAZA_p_Items[callaza_l_dcColumn.ColumnName].CALLAZA_p_SboItem.Width = 180;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Inicializacia dostupnosti
                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena || !CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
                        {
                            // With the system currency selected, or with rounding off, both save
                            // buttons and the load button are disabled. Printing stays available
                            // unless the system currency is selected.
                            CALLAZA_p_Items["CALLAZA_BUPO"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_BUS"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_BNS"].CALLAZA_p_SboItem.Enabled = false;
                        }
                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                        {
                            CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
                        }
                        
                        // Inicializacia viditelnosti
                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                        {
                            // With both currencies, all four CALLAZA_EM items are shown at their
                            // current sizes.
                            CALLAZA_p_Items["CALLAZA_EM11"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM12"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM21"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM22"].CALLAZA_p_SboItem.Visible = true;
                        }
                        else
                        {
                            // With one currency, only its two CALLAZA_EM items are shown. The
                            // company-currency pair is also widened to 180, and the
                            // system-currency pair keeps its size.
                            if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                            {
                                CALLAZA_p_Items["CALLAZA_EM12"].CALLAZA_p_SboItem.Visible = true;
                                CALLAZA_p_Items["CALLAZA_EM22"].CALLAZA_p_SboItem.Visible = true;
                            }
                            if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                            {
                                CALLAZA_p_Items["CALLAZA_EM11"].CALLAZA_p_SboItem.Visible = true;
                                CALLAZA_p_Items["CALLAZA_EM21"].CALLAZA_p_SboItem.Visible = true;
                                CALLAZA_p_Items["CALLAZA_EM11"].CALLAZA_p_SboItem.Width = 180;
                                CALLAZA_p_Items["CALLAZA_EM21"].CALLAZA_p_SboItem.Width = 180;
                            }
                        }
                        
                        // Priznak verejnej obchodnej spolocnosti / komanditna spolocnost ak existuje poziadavka
                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_UdajePO == "3")
                        {
                            // Musi existovat subor VV
                            if (!CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File.Equals(String.Empty))
                            {
                                // The VV file is loaded only when CALLAZA_p_UdajePO is "3" and the
                                // parent supplied a non-empty file path. It runs after the field
                                // values from the parent have been written.
                                CALLAZA_m_LoadVykazZSVV();
                            }
                        }

                        // Pozicionovanie na prvu stranku
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with the form and method name put in front of the
                // message.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
        }

        /// <summary>
        /// Metoda na nacitanie hodnot vykazov
        /// </summary>
        /// <param name="callaza_a_sTemplateVZS">Typ vykazu</param>
        private void CALLAZA_m_GetValuesPVZS(string callaza_a_sTemplateVZS)
        {
            try
            {
                ArrayList callaza_l_alParameters = new ArrayList();
                // The single parameter is the template type. The procedure name is built from the
                // add-on's namespace prefix and add-on code.
                callaza_l_alParameters.Add(callaza_a_sTemplateVZS);
                CALLAZA_ResultSP callaza_l_rsResultSP = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_vykazZiSt2003sk_1_Ptab", callaza_l_alParameters, false);
                if (!callaza_l_rsResultSP.CALLAZA_p_IsError)
                {
                    // The result table is cached for every later recalculation on this form
                    // instance.
                    callaza_i_dtValuesPVZS = callaza_l_rsResultSP.CALLAZA_p_ResultTable;

                    // Distinct dat z dat podla vykazu vzor 500 mil
                    callaza_i_dtDistinctPVZS = callaza_i_dtValuesPVZS.Clone();
                    string temp = "";

                    // Select() with no filter returns all rows in table order. The removal of
                    // duplicates below compares each row only with the previous one, so it relies
                    // on rows of the same total row being next to each other.
                    DataRow[] drFilteredRows = callaza_i_dtValuesPVZS.Select();
                    for (int i = 0; i < drFilteredRows.Length; i++)
                    {
                        // Example: total-row values S1, S1, S2, S1 give distinct rows S1, S2, S1.
                        // A run is imported once, but a total row that comes back after a gap is
                        // imported again.
                        if (temp != drFilteredRows[i].ItemArray[2].ToString())
                        {
                            callaza_i_dtDistinctPVZS.ImportRow(drFilteredRows[i]);
                            temp = drFilteredRows[i].ItemArray[2].ToString();
                        }
                    }
                    // The flag is set only on success. A failed call leaves it false, so the next
                    // edit tries the procedure again.
                    callaza_i_bValuesPVZS = true;
                }
                else
                {
                    // A procedure error is shown to the user rather than thrown, and the cached
                    // tables keep their earlier values.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rsResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPVZS :: " + ex.Message);
            }
        }

        /// <summary>
        /// Metoda na vytlacenie vykazu
        /// </summary>
        private void CALLAZA_m_PrintVykazZSFDF()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                // Passes this form so the generator can read its items. The template comes from
                // CALLAZA_ESAB, and the output goes to the output directory captured at load.
                callaza_l_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir);
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintVykazZSFDF :: " + ex.Message);
            }
            finally
            {
                // The status bar is cleared in finally, so the progress text does not stay after a
                // failure.
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Metoda na ulozenie vykazu
        /// </summary>
        private void CALLAZA_m_SaveVykazZS()
        {
            try
            {
                // The worker runs in a single-threaded apartment, which apartment-threaded COM
                // components and Windows file dialogs require. The click handler returns as soon
                // as the thread starts.
                System.Threading.Thread callaza_l_thThread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadSaveVykazZS));
                callaza_l_thThread.SetApartmentState(System.Threading.ApartmentState.STA);
                callaza_l_thThread.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveVykazZS :: " + ex.Message);
            }
        }

        /// <summary>
        /// Metoda na ulozenie vykazu
        /// </summary>
        private void CALLAZA_m_ThreadSaveVykazZS()
        {
            try
            {
                // The flag is set before any work, so closing the form is blocked for the whole
                // run.
                callaza_i_bThread = true;
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_SaveVykazZS_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_l_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir, "", true, false);
            }
            catch (Exception ex)
            {
                // Errors are shown in a message box instead of rethrown, because an exception
                // escaping a thread's start method would end the process.
                CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveVykazZS :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Cleared in finally, so closing is allowed again even after a failed save.
                callaza_i_bThread = false;
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Metoda na ulozenie validacneho vykazu
        /// </summary>
        private void CALLAZA_m_SaveVykazZSVV()
        {
            try
            {
                System.Threading.Thread callaza_l_thThread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadSaveVykazZSVV));
                callaza_l_thThread.SetApartmentState(System.Threading.ApartmentState.STA);
                callaza_l_thThread.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveVykazZSVV :: " + ex.Message);
            }
        }

        /// <summary>
        /// Metoda na ulozenie vykazu
        /// </summary>
        private void CALLAZA_m_ThreadSaveVykazZSVV()
        {
            // The "_VV" suffix appended to the current template type selects the VV template for
            // the XML output.
            string callaza_l_sTemplateVZS = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";
            try
            {
                callaza_i_bThread = true;
                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_l_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, callaza_l_sTemplateVZS, callaza_i_TemplateDir, callaza_i_OutputDir, "", true, false);
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveVykazZSVV :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Only the thread flag is reset here, since this worker writes nothing to the
                // status bar.
                callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// Metoda na nacitanie vykazu z XML
        /// </summary>
        private void CALLAZA_m_LoadVykazZS()
        {
            try
            {
                System.Threading.Thread callaza_l_thThread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadLoadVykazZS));
                callaza_l_thThread.SetApartmentState(System.Threading.ApartmentState.STA);
                callaza_l_thThread.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadVykazZS :: " + ex.Message);
            }
        }

        /// <summary>
        /// Metoda na nacitanie vykazu z XML
        /// </summary>
        private void CALLAZA_m_ThreadLoadVykazZS()
        {
            string callaza_l_sDefaultDir = String.Empty;
            string callaza_l_sNewPath = String.Empty;
            try
            {
                callaza_i_bThread = true;
                // An empty output directory from the business layer makes the dialog open in the
                // add-on's reports directory.
                callaza_l_sDefaultDir = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                if (callaza_l_sDefaultDir.Equals(String.Empty))
                {
                    callaza_l_sNewPath = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sDefaultDir))
                    {
                        // The trailing backslash is added so the dialog receives a directory path.
                        callaza_l_sNewPath = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sDefaultDir + "\\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        // The localized message has a %par1% placeholder, which is replaced with
                        // the missing directory. The path stays empty, so nothing is loaded.
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sDefaultDir), 1, "", "", "");
                    }
                }

                // An empty path skips loading, and the finally block below still runs.
                if (!callaza_l_sNewPath.Equals(String.Empty))
                {
                    // The first folder is selected, and the template field is enabled and given
                    // focus before the file is loaded into the form.
                    CALLAZA_p_Items["CALLAZA_FS1"].CALLAZA_m_Click();
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_m_Click();

                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadVykazZS_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                    // Loads the chosen file into this form's items, using the template type shown
                    // in CALLAZA_ESAB.
                    callaza_l_clsVykazy.CALLAZA_m_LoadVykaz(this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_l_sNewPath);
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadVykazZS :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThread = false;
                // Moves focus to CALLAZA_EICO before the template field is disabled again, since
                // an item cannot be disabled while it has focus.
                CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
                CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;
                // Update redraws the form after the worker thread has changed item values and
                // states.
                this.CALLAZA_p_SboForm.Update();
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Metoda na nacitanie validacneho vykazu z XML pri prechode z predchadzajuceho formulara 
        /// </summary>
        private void CALLAZA_m_LoadVykazZSVV()
        {
            // Uses the same "_VV" template naming as the VV save.
            string callaza_l_sTemplateVZS = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";
            try
            {
                string callaza_l_sPath = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File; // Cesta k subory vypisu VV je ulozena do pri prechode z PVZS
                // The first folder is selected before loading.
                CALLAZA_p_Items["CALLAZA_FS1"].CALLAZA_m_Click();

                // Freezing stops the form from redrawing while the loader writes many items.
                CALLAZA_p_SboForm.Freeze(true);
                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_l_clsVykazy.CALLAZA_m_LoadVykaz(this, callaza_l_sTemplateVZS, callaza_l_sPath);
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadVykazZSVV :: " + ex.Message);
            }
            finally
            {
                // Unfreezing, moving focus to CALLAZA_EICO and the redraw all happen in finally,
                // so the form is usable again even when loading fails.
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
                CALLAZA_p_SboForm.Update();
            }
        }

        /// <summary>
        /// Metoda na prepocitanie hodnot pri zadani sumacneho riadku
        /// </summary>
        /// <param name="callaza_a_sItemUID">Aktualny item</param>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            // callaza_l_alRows holds the rows that changed in the current pass.
            // callaza_l_alRowsChanged collects the total rows written in that pass, which become
            // the next pass's input.
            ArrayList callaza_l_alRows = new ArrayList();
            ArrayList callaza_l_alRowsChanged = new ArrayList();
            // The last character of the edited UID is the variant suffix. Every operand read and
            // every total written uses the same suffix, so editing a field with suffix 1 only
            // updates suffix-1 fields.
            string callaza_l_sIID = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
            string callaza_l_sWriteVal = "";
            string callaza_l_sSearchVal = "";
            Double callaza_l_dSum = 0;
            string callaza_l_sLastSumLine = "";
            bool callaza_l_bFrozen = false;

            try
            {
                // The definition table is fetched on demand if CALLAZA_m_LoadForm skipped it. If
                // the fetch fails, the table stays null and no recalculation happens.
                if (!callaza_i_bValuesPVZS)
                {
                    CALLAZA_m_GetValuesPVZS(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
                }

                if (callaza_i_dtValuesPVZS != null && callaza_i_dtValuesPVZS.Rows.Count > 0)
                {
                    // vypne kreslenie
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    // Freezing stops the form from redrawing on every written total. If an
                    // exception occurs, the finally block unfreezes the form.
                    CALLAZA_p_SboForm.Freeze(true);
                    callaza_l_bFrozen = true;

                    // The first pass starts from the full edited UID. Operand row names have no
                    // suffix, and IndexOf finds them as a prefix of it.
                    callaza_l_alRows.Add(callaza_a_sItemUID);

                    // Each pass recalculates every total row that uses a row changed in the
                    // previous pass. The loop ends only when a pass writes no totals, so the
                    // definition table must not contain a cycle of total rows.
                    while (callaza_l_alRows.Count > 0)
                    {
                        callaza_l_alRowsChanged.Clear();
                        foreach (Object callaza_l_oLine in callaza_l_alRows)
                        {
                            // Reset for each changed row, so a total row appearing under several
                            // changed rows is recalculated once for each of them.
                            callaza_l_sLastSumLine = "";

                            foreach (DataRow callaza_l_drValue in callaza_i_dtValuesPVZS.Rows)
                            {
                                // Matches a definition row when its operand name occurs in the
                                // changed row name. Definition rows next to each other with the
                                // same total row are skipped after the first, so each run is
                                // summed only once.
                                if (callaza_l_oLine.ToString().IndexOf(callaza_l_drValue.ItemArray[4].ToString()) > -1 && callaza_l_drValue.ItemArray[2].ToString() != callaza_l_sLastSumLine)
                                {
                                    callaza_l_sLastSumLine = callaza_l_drValue.ItemArray[2].ToString();
                                    // The target item is the total row name plus the variant
                                    // suffix, for example total "CALLAZA_E010" with suffix "1" is
                                    // written to "CALLAZA_E0101".
                                    callaza_l_sWriteVal = callaza_l_drValue.ItemArray[2].ToString() + callaza_l_sIID;
                                    // Total rows are recorded without the suffix, and the next
                                    // pass matches operands against these names.
                                    callaza_l_alRowsChanged.Add(callaza_l_drValue.ItemArray[2].ToString());
                                    callaza_l_dSum = 0;

                                    // The whole table is scanned again, so every operand of this
                                    // total is included even if its rows are not next to each
                                    // other.
                                    foreach (DataRow callaza_l_drOperand in callaza_i_dtValuesPVZS.Rows)
                                    {
                                        if (callaza_l_drOperand.ItemArray[2].ToString() == callaza_l_drValue.ItemArray[2].ToString())
                                        {
                                            callaza_l_sSearchVal = callaza_l_drOperand.ItemArray[4].ToString() + callaza_l_sIID;
                                            // Example: a total with operands A "+" holding 100 and
                                            // B "-" holding 30 gives 100 - 30 = 70. Rows with any
                                            // other sign are ignored, and a total with no valid
                                            // operands is written as 0.
                                            switch (callaza_l_drOperand.ItemArray[3].ToString())
                                            {
                                                case "+":
                                                    callaza_l_dSum = callaza_l_dSum + base.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sSearchVal].CALLAZA_p_ValueConverted);
                                                    break;
                                                case "-":
                                                    callaza_l_dSum = callaza_l_dSum - base.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sSearchVal].CALLAZA_p_ValueConverted);
                                                    break;
                                                default:
                                                    // No Action
                                                    break;
                                            }
                                        }
                                    }
                                    // The Double is written through ToString, so it takes the
                                    // current culture's decimal format.
                                    CALLAZA_p_Items[callaza_l_sWriteVal].CALLAZA_p_ValueConverted = callaza_l_dSum.ToString();
                                    callaza_l_dSum = 0;
                                }
                            }
                        }
                        callaza_l_alRows.Clear();
                        // The next pass works on a copy of the totals just written.
                        callaza_l_alRows = (ArrayList)callaza_l_alRowsChanged.Clone();
                    }
                    CALLAZA_p_SboForm.Freeze(false);
                    // The flag is cleared once the form is unfrozen here, so the finally block
                    // does not unfreeze it a second time.
                    callaza_l_bFrozen = false;
                    CALLAZA_p_SboForm.Update();
                    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + ex.Message);
            }
            finally
            {
                // Unfreezes the form only if an exception left it frozen, so the form stays
                // redrawable after a failed recalculation.
                if (callaza_l_bFrozen)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                }
            }
        }
        #endregion
    }
}
