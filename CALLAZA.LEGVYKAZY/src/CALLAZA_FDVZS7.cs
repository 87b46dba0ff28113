/*
 * Builds a statement form whose edit items take their values from the first row of the parent
 * CALLAZA_FDPVZS form's prepared result: each result column is matched to an item of the same UID.
 * During load, the parent's rounding, currency and update flags decide which value cells, column
 * headers and buttons are visible, enabled or widened. A rule table from a stored procedure is
 * kept in callaza_i_dtValuesPVZS, together with a reduced copy in callaza_i_dtDistinctPVZS and the
 * flag callaza_i_bValuesPVZS. The load reads the reduced copy to lock summary cells. A changed
 * value cell later makes CALLAZA_m_PrepocetHodnot use the full table to rewrite dependent summary
 * cells. The buttons pass the form itself to CALLAZA_Vykazy, which writes it as XML or FDF or
 * fills it back from an XML file.
 */
using System;
using SAPbouiCOM;
using System.Data;
using System.Collections;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.StoredProcs;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Statement form opened from CALLAZA_FDPVZS. Rows are filled from the parent's prepared
    /// result, and summary rows are recalculated from the rule table returned by the stored
    /// procedure. The statement can also be saved and loaded as XML and printed as FDF.
    /// </summary>
    public class CALLAZA_FDVZS7 : CALLAZA_Form
    {
        #region Private Variables ...
        /// <summary>
        /// Kept so that CALLAZA_p_AddOn and CALLAZA_p_Bussiness can reach the add-on's application,
        /// paths and business layer.
        /// </summary>
        CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Shared buffer for localized texts; each user overwrites it just before showing or
        /// storing the text.
        /// </summary>
        string callaza_i_sErrMsg = String.Empty;
        /// <summary>
        /// Becomes true only after the stored procedure succeeds, so later callers skip the reload.
        /// A failed call leaves it false, so the next edit of a value cell tries again.
        /// </summary>
        bool callaza_i_bValuesPVZS = false;
        /// <summary>
        /// Copied from the parent in CALLAZA_m_LoadForm. It stays false when there is no
        /// CALLAZA_FDPVZS parent, and then printing always asks for confirmation first.
        /// </summary>
        bool callaza_i_bZaokruhlovanie = false;
        /// <summary>
        /// Rule table read by column index: [2] is the target row, [3] the sign "+" or "-", and [4]
        /// the source row whose cell is added or subtracted.
        /// </summary>
        DataTable callaza_i_dtValuesPVZS;
        /// <summary>
        /// Same schema as callaza_i_dtValuesPVZS, holding the first row of every run of equal [2]
        /// values. Only consecutive repeats are dropped, so a target whose rows are not adjacent
        /// appears more than once.
        /// </summary>
        DataTable callaza_i_dtDistinctPVZS;

        /// <summary>
        /// Typed reference to the parent. It is set only when the parent's runtime type is exactly
        /// CALLAZA_FDPVZS.
        /// </summary>
        CALLAZA_FDPVZS callaza_i_clsFDPVZS;

        /// <summary>
        /// Empty until CALLAZA_m_LoadForm copies the add-on's template path. The print and both
        /// save methods pass it to report generation.
        /// </summary>
        string callaza_i_TemplateDir = "";
        /// <summary>
        /// Output folder for generated reports, copied in CALLAZA_m_LoadForm from the add-on's
        /// reports path.
        /// </summary>
        string callaza_i_OutputDir = "";
        #endregion

        #region Constructor & Destructor ...
        //******************************************************************
        //Constructor
        public CALLAZA_FDVZS7(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Stored before anything else so the add-on-based properties work in every later
            // method.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Resolves the typed parent reference that the load, load-from-file and recalculation
            // code read through CALLAZA_p_ParentFormFDPVZS.
            this.CALLAZA_m_SettingParentForms();
        }
        #endregion

        #region Functions ...
        //******************************************************************
        //******************************************************************
        private void CALLAZA_m_SettingParentForms()
        {

            // The parent is matched by its full type name. Any other parent, or none, leaves
            // callaza_i_clsFDPVZS null, and CALLAZA_m_LoadForm then skips all filling.
            if (this.CALLAZA_p_ParentObject != null)
            {

                // Comparing the exact full type name means a type derived from CALLAZA_FDPVZS
                // would not match here.
                string callaza_sObjType = this.CALLAZA_p_ParentObject.GetType().FullName;

                switch (callaza_sObjType)
                {

                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS":

                        // The cast is done only after the name matched, so no other parent type
                        // reaches it.
                        callaza_i_clsFDPVZS = (CALLAZA_FDPVZS)this.CALLAZA_p_ParentObject;

                        break;

                }

            }
        }

        //******************************************************************
        //AddOn objekt
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }


        //******************************************************************
        //Bussiness objekt
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                // Read through the add-on on every access, so it returns whatever business object
                // the add-on holds at that moment.
                return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// Parent Form - Form of prepere Source Document
        /// </summary>
        public CALLAZA_FDPVZS CALLAZA_p_ParentFormFDPVZS
        {
            get
            {
                // Null unless CALLAZA_m_SettingParentForms matched the parent. CALLAZA_m_LoadForm
                // tests for null before its first use.
                return callaza_i_clsFDPVZS;
            }
        }
        #endregion

        #region Form Event Area ...
        //******************************************************************
        //******************************************************************
        //Form Load
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form is filled before the base load handler runs.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        #endregion

        #region Event Items Area ...
        //******************************************************************
        //******************************************************************
        //Event Item Pressed - Switching panes
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Each folder tab item sets the matching pane level from 1 to 4. Other items fall
                // through unchanged.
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

                }
            }
            catch (Exception callaza_l_exError)
            {
                // Errors in pane switching are shown to the user and not rethrown, unlike the
                // after-action handlers below.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_exError.Message, 1, "", "", "");
            }
            finally
            {
                // BubbleEvent is an out parameter assigned only by this base call. Placing it in
                // finally assigns it on every path, including after an exception.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        //******************************************************************
        //Event Item Pressed - Clicking
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    // Writes the statement with the "_VV" template variant.
                    case "CALLAZA_BUPO":
                        CALLAZA_m_SaveVykazZSVV();
                        break;
                    // Writes the statement as XML with the template code shown in CALLAZA_ESAB.
                    case "CALLAZA_BUS":
                        CALLAZA_m_SaveVykazZS();
                        break;
                    // Fills the form from an XML file that the user picks.
                    case "CALLAZA_BNS":
                        CALLAZA_m_LoadVykazZS();
                        break;
                    // With rounding off, printing still works but needs confirmation.
                    case "CALLAZA_BPRNT":
                        if (callaza_i_bZaokruhlovanie)
                        {
                            CALLAZA_m_PrintVykazZSFDF();
                        }
                        else
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                            // The MessageBox result is the number of the pressed button, so 1
                            // means the first button, the Yes text. Any other answer prints
                            // nothing.
                            if (this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                            {
                                CALLAZA_m_PrintVykazZSFDF();
                            }
                        }
                        break;

                }
            }
            catch (Exception callaza_l_exError)
            {
                // Exceptions go to the caller after the finally block has run the base handler.
                throw callaza_l_exError;
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
            }
        }

        //******************************************************************
        //Event Item Validate - Before Action False
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Only value cells whose UID contains "CALLAZA_E0" start a recalculation, and only
                // when the value actually changed.
                if (pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1)
                {
                    if (pVal.ItemChanged)
                    {
                        // The full item UID is passed because its last character selects the
                        // column to recalculate.
                        CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                    }
                }
            }
            catch (Exception callaza_l_exError)
            {
                throw callaza_l_exError;
            }
            finally
            {
                base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
            }
        }
        #endregion

        #region Service Functions ...
        //******************************************************************
        //Inicializing form
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // Passes false for all six toolbar switches of the base helper before the form is
                // filled.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Both paths are captured at load time, so later changes to the add-on paths do
                // not reach this form.
                callaza_i_TemplateDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // Without a CALLAZA_FDPVZS parent the whole fill is skipped, and the form keeps
                // its designed values and states.
                if (CALLAZA_p_ParentFormFDPVZS != null)
                {
                    // The template code lives in CALLAZA_ESAB and is locked. Print and save read
                    // it from here, and CALLAZA_m_LoadVykazZS unlocks it only while loading.
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS;
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;

                    callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie;
                    // With rounding off, a localized notice is written into CALLAZA_EOM2, and both
                    // CALLAZA_EOM2 and CALLAZA_EUL are disabled.
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_01");
                        CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value = callaza_i_sErrMsg;
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_EUL", false);
                    }

                    // Fetched once as the prefix shared by all three period cases below.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_02");
                    // The label is the prefix text plus the caption of the parent's option that
                    // matches the period type. Values other than 1, 2 and 3 leave CALLAZA_EODD
                    // unchanged.
                    switch (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_iTypOdDo)
                    {
                        case 1: //Obdobie
                            CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 2: //Bežný deň
                            CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_ODOK"].CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 3: //Dátum od - do
                            CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_ODPH"].CALLAZA_p_SboOptionButton.Caption;
                            break;
                    }

                    if (!CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
                    {
                        // The label text is replaced as well, driven by the parent's flag directly
                        // rather than the copied field.
                        CALLAZA_p_Items["CALLAZA_LZAO"].CALLAZA_p_SboStaticText.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_05");
                    }

                    // With a null or empty result, nothing below runs: no values, no button states
                    // and no pane selection.
                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS != null && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows.Count > 0)
                    {
                        // The rule table must be loaded before the column loop, because the loop
                        // reads callaza_i_dtDistinctPVZS to decide which cells stay locked.
                        if (!callaza_i_bValuesPVZS && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)
                        {
                            // When updating is not allowed, no rules are loaded here.
                            // callaza_i_dtDistinctPVZS then stays null, and value cells keep their
                            // designed enabled state.
                            CALLAZA_m_GetValuesPVZS(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
                        }

                        // Only the first row of the result is used. Columns without a same-named
                        // item are ignored.
                        DataRow callaza_dr_Row = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows[0];
                        foreach (DataColumn callaza_dcColumn in callaza_dr_Row.Table.Columns)
                        {
                            //Set Item Value - exists correct Item for callaza_dcColumn.ColumnName
                            if (this.CALLAZA_p_Items.CALLAZA_m_Contains(callaza_dcColumn.ColumnName))
                            {
                                // A DBNull cell becomes an empty string through ToString before it
                                // reaches the item.
                                this.CALLAZA_p_Items[callaza_dcColumn.ColumnName].CALLAZA_p_ValueConverted = callaza_dr_Row[callaza_dcColumn.ColumnName].ToString();

                                if (callaza_dcColumn.ColumnName.IndexOf("CALLAZA_E0", 0) > -1)
                                {
                                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)
                                    {
                                        // With "Y" every value cell becomes editable, summary
                                        // cells included.
                                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                        {
                                            CALLAZA_p_Items[callaza_dcColumn.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
                                        }
                                        else
                                        {
                                            // Otherwise a cell is enabled only when its row is not
                                            // a target in the rule table. The row is the first 12
                                            // characters of the UID. For example, CALLAZA_E0301
                                            // gives row CALLAZA_E030 and stays locked if some
                                            // ItemOUT equals CALLAZA_E030. With no rule rows, no
                                            // value cell is enabled here.
                                            if (callaza_i_dtDistinctPVZS != null && callaza_i_dtDistinctPVZS.Rows.Count > 0)
                                            {

                                                // The filter string is built from the column name
                                                // itself and compared with ItemOUT.
                                                if (callaza_i_dtDistinctPVZS.Select("ItemOUT ='" + callaza_dcColumn.ColumnName.Substring(0, 12) + "'").Length == 0)
                                                {
                                                    CALLAZA_p_Items[callaza_dcColumn.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;

                                                }

                                            }
                                        }
                                    }

                                    // The last character of the item name selects the column.
                                    // Suffixes 1 and 2 are shown for CALLAZA_p_FiremnaMena, and 3
                                    // and 4 for CALLAZA_p_SystemovaMena.
                                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                                    {
                                        // The same last-character rule decides visibility, so a
                                        // value cell is shown only when its column suffix belongs
                                        // to an enabled currency.
                                        string callaza_sSubStr = callaza_dcColumn.ColumnName.Substring(callaza_dcColumn.ColumnName.Length - 1, 1);
                                        if (callaza_sSubStr == "1" || callaza_sSubStr == "2")
                                        {
                                            this.CALLAZA_p_Items[callaza_dcColumn.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                            if (!CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                                            {
                                                //Fix width to max lenght
                                                CALLAZA_p_Items[callaza_dcColumn.ColumnName].CALLAZA_p_SboItem.Width = 180;
                                            }
                                        }
                                    }
                                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                                    {
                                        string callaza_sSubStr = callaza_dcColumn.ColumnName.Substring(callaza_dcColumn.ColumnName.Length - 1, 1);
                                        if (callaza_sSubStr == "3" || callaza_sSubStr == "4")
                                        {
                                            this.CALLAZA_p_Items[callaza_dcColumn.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                            if (!CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                                            {
                                                //Fix Left position and width to max lenght
                                                CALLAZA_p_Items[callaza_dcColumn.ColumnName].CALLAZA_p_SboItem.Left = CALLAZA_p_Items[callaza_dcColumn.ColumnName].CALLAZA_p_SboItem.Left - 93;
                                                CALLAZA_p_Items[callaza_dcColumn.ColumnName].CALLAZA_p_SboItem.Width = 180;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Both save buttons and the load button work only with rounding on and
                        // CALLAZA_p_SystemovaMena off.
                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena || !CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
                        {
                            CALLAZA_p_Items["CALLAZA_BUPO"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_BUS"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_BNS"].CALLAZA_p_SboItem.Enabled = false;
                        }

                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                        {
                            // Printing is disabled whenever the system currency is shown, whatever
                            // the rounding setting.
                            CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
                        }

                        // Column headers follow the same currency flags: both flags show all four,
                        // and one flag shows only its pair. The company-only pair is widened to
                        // 180. With neither flag, no header is shown.
                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                        {
                            CALLAZA_p_Items["CALLAZA_EM11"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM12"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM21"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM22"].CALLAZA_p_SboItem.Visible = true;
                        }
                        else
                        {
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

                        //Ak bol výkaz s PO 3 uložený, výkaz načítame zo súboru
                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_UdajePO == "3" && !CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File.Equals(String.Empty))
                        {
                            CALLAZA_m_LoadVykazZSVV();
                        }

                        // The form always opens on the first pane once it has been filled.
                        CALLAZA_p_SboForm.PaneLevel = 1;
                    }
                }
            }
            catch (Exception callaza_l_exError)
            {
                throw callaza_l_exError;
            }
        }

        //******************************************************************
        //Inicializing Values
        private void CALLAZA_m_GetValuesPVZS(string callaza_TemplateVZS)
        {
            try
            {
                // The procedure takes a single parameter, the template code.
                ArrayList callaza_alParameters = new ArrayList();

                callaza_alParameters.Add(callaza_TemplateVZS);

                // The procedure name is assembled as "sp_" plus the add-on namespace prefix and
                // code plus a fixed suffix.
                CALLAZA_ResultSP callaza_rspResult = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_vykazZiSt2003sk_1_Ptab", callaza_alParameters, false);
                if (!callaza_rspResult.CALLAZA_p_IsError)
                {
                    string dfresult = "";
                    
                    callaza_i_dtValuesPVZS = callaza_rspResult.CALLAZA_p_ResultTable;
                    // DataTable.Clone copies only the columns, so the reduced table starts empty
                    // with the same schema.
                    callaza_i_dtDistinctPVZS = callaza_i_dtValuesPVZS.Clone();
                    DataRow[] rows;
                    rows = callaza_i_dtValuesPVZS.Select();
                    for (int i = 0; i < rows.Length; i++)
                    {
                        // A row is imported only when its [2] differs from the row before. For
                        // example, targets A, A, B, A yield A, B, A.
                        if (dfresult != rows[i].ItemArray[2].ToString())
                        {
                            callaza_i_dtDistinctPVZS.ImportRow(rows[i]);
                            dfresult = rows[i].ItemArray[2].ToString();
                        }
                        
                    }
                    // Set only on success, so both tables and the flag change together.
                    callaza_i_bValuesPVZS = true;
                }
                else
                {
                    // On failure the error is shown, and both tables keep their previous contents,
                    // which are null on a first call.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_rspResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception callaza_l_exError)
            {
                throw callaza_l_exError;
            }
        }

        //******************************************************************
        // Print VZS form report
        private void CALLAZA_m_PrintVykazZSFDF()
        {
            try
            {
                // A localized warning stays in the status bar while the FDF is generated.
                base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy callazaVyk = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // The form itself is passed so the generator can read its items. The template is
                // the code shown in CALLAZA_ESAB.
                callazaVyk.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir);
            }
            catch (Exception callaza_l_exError)
            {
                throw callaza_l_exError;
            }
            finally
            {
                // The status bar is cleared in finally, so a failed print does not leave the
                // warning behind.
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        //******************************************************************
        // Save VZS form data
        private void CALLAZA_m_SaveVykazZS()
        {
            try
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_SaveVykazZS_01"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy callazaVyk = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // Same call as printing, but with the xml output type.
                callazaVyk.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir);
            }
            catch (Exception callaza_l_exError)
            {
                throw callaza_l_exError;
            }
            finally
            {
                // Clears the saving notice on every path.
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        //******************************************************************
        // Save VZS form data
        private void CALLAZA_m_SaveVykazZSVV()
        {                      

            // The "_VV" suffix pairs this save with CALLAZA_m_LoadVykazZSVV, which loads with the
            // same suffixed template.
            string callaza_Template = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";

            try
            {

                CALLAZA_Vykazy callazaVyk = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // Unlike the plain save, no status bar message is set here.
                callazaVyk.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, callaza_Template, callaza_i_TemplateDir, callaza_i_OutputDir);
            }
            catch (Exception callaza_l_exError)
            {
                throw callaza_l_exError;
            }
        }

        //******************************************************************
        // Load VZS form data
        private void CALLAZA_m_LoadVykazZS()
        {
            string callaza_sOutputDir = String.Empty;
            string callaza_sFile = String.Empty;

            try
            {
                // The business layer's configured output directory decides where the file dialog
                // starts.
                callaza_sOutputDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                // With no output directory configured, the dialog opens in the add-on reports
                // folder. A configured folder that is missing only shows a message, so
                // callaza_sFile stays empty and nothing is loaded.
                if (callaza_sOutputDir.Equals(String.Empty))
                {
                    callaza_sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_sOutputDir))
                {
                    callaza_sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_sOutputDir + "\\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                    // The %par1% placeholder is replaced by the folder that was not found.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_sOutputDir), 1, "", "", "");
                }

                // Loading happens only when the dialog returned a file name.
                if (!callaza_sFile.Equals(String.Empty))
                {
                    //Set First Pane
                    this.CALLAZA_p_Items["CALLAZA_FS1"].CALLAZA_m_Click();

                    // CALLAZA_ESAB is enabled so it can take the click. The finally block disables
                    // it again on every path.
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_m_Click();

                    base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadVykazZS_01"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                    // The form is frozen during the load to avoid redrawing for each filled item.
                    this.CALLAZA_p_SboForm.Freeze(true);

                    CALLAZA_Vykazy callazaVyk = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                    // The file is read with the template code shown in CALLAZA_ESAB.
                    callazaVyk.CALLAZA_m_LoadVykaz(this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_sFile);
                }
            }
            catch (Exception callaza_l_exError)
            {
                throw callaza_l_exError;
            }
            finally
            {
                // This finally block runs even when no file was chosen or the folder was missing,
                // so it unfreezes, clicks CALLAZA_EICO and disables CALLAZA_ESAB in every case.
                this.CALLAZA_p_SboForm.Freeze(false);

                this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();

                CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;

                // Redraws the form after the freeze is lifted.
                this.CALLAZA_p_SboForm.Update();

                base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);


            }


        }

        // Load VZS form data from VV
        private void CALLAZA_m_LoadVykazZSVV()
        {
            // The same "_VV" suffix as CALLAZA_m_SaveVykazZSVV, so a file written there is read
            // back with the same template.
            string callaza_Template = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";

            try
            {
                // CALLAZA_m_LoadForm calls this method only after checking that the parent's file
                // name is not empty.
                string callaza_sFile = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File;

                //Set First Pane
                this.CALLAZA_p_Items["CALLAZA_FS1"].CALLAZA_m_Click();

                // Frozen while loading. The finally block lifts the freeze even if the load
                // throws.
                this.CALLAZA_p_SboForm.Freeze(true);

                CALLAZA_Vykazy callazaVyk = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callazaVyk.CALLAZA_m_LoadVykaz(this, callaza_Template, callaza_sFile);
            }
            catch (Exception callaza_l_exError)
            {
                throw callaza_l_exError;
            }
            finally
            {
                this.CALLAZA_p_SboForm.Freeze(false);

                // After the load CALLAZA_EICO is clicked, as in CALLAZA_m_LoadVykazZS, but
                // CALLAZA_ESAB and the status bar are left untouched.
                this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();

                this.CALLAZA_p_SboForm.Update();
            }


        }

        /// <summary>
        /// Recalculates summary rows after the cell callaza_a_sItemUID changed, one level at a
        /// time. Each row whose source [4] occurs in an item of the current level has its target
        /// [2] rebuilt as the signed sum of all its source cells. The targets then form the next
        /// level, and the loop ends when a level reaches no further rule. Only the column given by
        /// the last character of the UID is touched. For example, with rules 10 = +01 +02 and 20 =
        /// +10 -03, editing 021 recomputes 101, then 201.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            // Current level: first the edited cell UID, later the target row names found in the
            // previous level.
            ArrayList items = new ArrayList();
            // Targets found while scanning the current level. They become the next level.
            ArrayList nextlevel = new ArrayList();
            // Column suffix of the edited cell. Every cell read or written in this run uses it.
            string stlpec = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
            string riadok = "";
            string bunka = "";
            double hodnota = 0;
            string vysledok = "";

            // Tracks whether the form is still frozen, so the finally block unfreezes it only when
            // needed.
            bool bFreeze = false;
            try
            {
                // The rules may not be loaded yet when no load ran in CALLAZA_m_LoadForm, for
                // example when updating was not allowed there.
                if (!callaza_i_bValuesPVZS)
                {
                    CALLAZA_m_GetValuesPVZS(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
                }

                // If the rule table could not be loaded or is empty, the edit causes no
                // recalculation.
                if (callaza_i_dtValuesPVZS != null && callaza_i_dtValuesPVZS.Rows.Count > 0)
                {
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
                    this.CALLAZA_p_SboForm.Freeze(true);
                    bFreeze = true;

                    // The first level holds the full UID, including its column suffix.
                    items.Add(callaza_a_sItemUID);

                    while (items.Count > 0)
                    {
                        nextlevel.Clear();

                        foreach (object getsubitem in items)
                        {
                            // Reset for each item, so a target is skipped only when it repeats in
                            // adjacent rule rows for the same item.
                            vysledok = "";

                            foreach (DataRow row in callaza_i_dtValuesPVZS.Rows)
                            {

                                // Matching is by containment. The edited UID CALLAZA_E0101
                                // contains the source row CALLAZA_E010, and later levels compare
                                // plain row names with [4].
                                if (getsubitem.ToString().IndexOf(row.ItemArray[4].ToString()) > -1)
                                {

                                    if (row.ItemArray[2].ToString() != vysledok)
                                    {
                                        vysledok = row.ItemArray[2].ToString();

                                        //get result of operation for column.
                                        riadok = row.ItemArray[2].ToString() + stlpec;
                                        // A target reached again through non-adjacent rows is
                                        // added again, and its dependents are then recomputed from
                                        // the same values.
                                        nextlevel.Add(row.ItemArray[2].ToString());
                                        hodnota = 0;

                                        // The whole rule table is scanned, so a target's value is
                                        // rebuilt from all its source rows, not only the one that
                                        // matched.
                                        foreach (DataRow rowInner in callaza_i_dtValuesPVZS.Rows)
                                        {
                                            if (rowInner.ItemArray[2].ToString() == row.ItemArray[2].ToString())
                                            {
                                                // Each source cell is the source row plus the same
                                                // column suffix. For example, rules CALLAZA_E030 =
                                                // +CALLAZA_E010 -CALLAZA_E020, with cells
                                                // CALLAZA_E0101 = 5 and CALLAZA_E0201 = 7, give -2
                                                // in CALLAZA_E0301.
                                                bunka = rowInner.ItemArray[4].ToString() + stlpec;

                                                // Rows whose sign is neither "+" nor "-" add nothing
                                                // to the sum.
                                                switch (rowInner.ItemArray[3].ToString())
                                                {
                                                    case "+":
                                                        hodnota = hodnota + this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[bunka].CALLAZA_p_ValueConverted);
                                                        break;
                                                    case "-":
                                                        hodnota = hodnota - this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[bunka].CALLAZA_p_ValueConverted);
                                                        break;

                                                }

                                            }
                                        }

                                        // The result is written back as text through the converted
                                        // value of the target item.
                                        CALLAZA_p_Items[riadok].CALLAZA_p_ValueConverted = hodnota.ToString();
                                        hodnota = 0;

                                    }

                                }

                            }

                        }

                        items.Clear();
                        // The next level replaces the current one. The loop ends only when a whole
                        // level matches no rule's source.
                        items = (ArrayList)nextlevel.Clone();
                    }


                    // If the recalculation throws, the finally block unfreezes the form.
                    this.CALLAZA_p_SboForm.Freeze(false);
                    // Cleared after the explicit unfreeze so the finally block does not unfreeze a
                    // second time.
                    bFreeze = false;

                    // Redraws the form once after all levels are written.
                    this.CALLAZA_p_SboForm.Update();

                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }

            }
            catch (Exception callaza_l_exError)
            {
                throw callaza_l_exError;
            }
            finally
            {
                // Reached with bFreeze true only when the recalculation threw while the form was
                // frozen.
                if (bFreeze)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                }
            }
        }
        #endregion
    }
}
