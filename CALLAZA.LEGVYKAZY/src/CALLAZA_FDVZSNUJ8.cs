/*
 * Drives a SAP Business One form (through SAPbouiCOM) that shows one statement. Its amounts come
 * from the first row of the parent CALLAZA_FDPVZS form's result table, and its cover-page fields
 * are copied from that parent. On load, CALLAZA_m_LoadForm fills the cover page into
 * callaza_i_htPrvaStrana, pushes each matching result column into its form item, collects row
 * descriptions into callaza_i_dtPopisy, and sets visibility, width and enabling from the parent's
 * currency flags. Edits to amount fields run CALLAZA_m_PrepocetHodnot, which walks a
 * stored-procedure conversion table to rebuild dependent totals in both the items and the shared
 * result row. Printing hands that row, the hashtable and the description table to a print class,
 * while XML save and load run on STA threads that block closing the form.
 */
#region Using

using SAPbouiCOM;
using System;
using System.Data;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using System.Collections;
using System.Threading;

#endregion

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// The instance keeps one result row, one cover-page hashtable and one description table for
    /// its whole life. CALLAZA_m_LoadForm must fill all three before the event handlers, the print
    /// step or the save and load steps use them.
    /// </summary>
    public class CALLAZA_FDVZSNUJ8 : CALLAZA_Form
    {
        #region CALLAZA variables

        /// <summary>
        /// Holds the most recently fetched localized message. Several methods overwrite it, so its
        /// value is only meaningful right after the line that set it.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Becomes true only after CALLAZA_m_GetValuesPVZS gets a result without error. A failed
        /// call leaves it false, so the next recalculation tries to load the table again.
        /// </summary>
        private bool callaza_i_bValuesPVZS;
        /// <summary>
        /// Copied from the parent in CALLAZA_m_PrvaStrana(true). While it is false, pressing
        /// CALLAZA_BPRNT asks for confirmation before printing.
        /// </summary>
        private bool callaza_i_bZaokruhlovanie;
        /// <summary>
        /// Set to true by each worker-thread method while it runs and reset in its finally block.
        /// CALLAZA_m_FORM_CLOSE_BeforeActionTRUE refuses to close the form while it is true.
        /// </summary>
        private bool callaza_i_bThread;
        /// <summary>
        /// Full conversion table returned by the stored procedure. Recalculation reads its ItemIN,
        /// ItemOUT and Operacia columns to find which totals depend on which lines and how each
        /// term is combined.
        /// </summary>
        private System.Data.DataTable callaza_i_dtValuesPVZS;
        /// <summary>
        /// Same schema as callaza_i_dtValuesPVZS, but it keeps only the first row of each run of
        /// equal third-column values. CALLAZA_m_LoadForm uses it to leave computed lines disabled.
        /// </summary>
        private System.Data.DataTable callaza_i_dtDistinctPVZS;
        /// <summary>
        /// One row per report line: caption, account caption and item name. It is filled in
        /// CALLAZA_m_LoadForm and passed unchanged to the print class.
        /// </summary>
        private System.Data.DataTable callaza_i_dtPopisy;
        /// <summary>
        /// First row of the parent's result table, referenced rather than copied. Every validate,
        /// recalculation and load writes into it, so those changes also appear in the parent's
        /// table and in what gets printed.
        /// </summary>
        private DataRow callaza_i_drResultVykazZiSt;
        /// <summary>
        /// Cover-page values keyed by item UID. The validate, combo and click handlers treat an
        /// item as a cover-page field only when its UID is already a key here, so the key set fixed
        /// at load decides their routing.
        /// </summary>
        private Hashtable callaza_i_htPrvaStrana = new Hashtable();

        /// <summary>
        /// Filled from the add-on in CALLAZA_m_LoadForm and passed to the XML generator as the
        /// template directory.
        /// </summary>
        private string callaza_i_TemplateDir = "";
        /// <summary>
        /// Filled from the add-on in CALLAZA_m_LoadForm and passed to the XML generator as the
        /// output directory.
        /// </summary>
        private string callaza_i_OutputDir = "";

        /// <summary>
        /// Copied from CALLAZA_ESAB in CALLAZA_m_PrvaStrana(true). It selects the template-specific
        /// cover field, the CALLAZA_EZAO message and the template given to the printer.
        /// </summary>
        private string callaza_i_sTemplateVZS = "";

        //Parent forms
        private CALLAZA_FDPVZS callaza_i_clsFDPVZS;

        #endregion

        #region CALLAZA constructors

        /// <summary>
        /// CALLAZA constructor. There is only way how to create CALLAZA_Form class.
        /// </summary>
        /// <param name="callaza_a_clsAddOn">CALLAZA_AddOn</param>
        /// <param name="callaza_a_sFormName">CALLAZA_String</param>
        public CALLAZA_FDVZSNUJ8(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Stored before the parent is resolved, because the properties used later read the
            // add-on through this field.
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            // Resolves the parent form from the object passed to the base constructor.
            // CALLAZA_p_ParentFormFDPVZS is set here, and every later load step and handler reads
            // it.
            CALLAZA_m_SettingParentForms();

            // The table is built empty here and filled only during the load step. A form whose
            // result table has no rows prints with an empty description table.
            this.callaza_i_dtPopisy = new System.Data.DataTable("Popisy");
            this.callaza_i_dtPopisy.Columns.Add("Riadok", typeof(string));
            this.callaza_i_dtPopisy.Columns.Add("Popis", typeof(string));
            this.callaza_i_dtPopisy.Columns.Add("Ucet", typeof(string));
            this.callaza_i_dtPopisy.Columns.Add("NazovItemu", typeof(string));
            // Makes Riadok unique, so each report line can contribute at most one description row.
            this.callaza_i_dtPopisy.PrimaryKey = new System.Data.DataColumn[] { this.callaza_i_dtPopisy.Columns["Riadok"] };
        }

        #endregion

        #region CALLAZA methods

        /// <summary>
        /// This method initialize key of the ParentForm and save it to CALLAZA_FDPVZS class variable
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            // A null parent leaves callaza_i_clsFDPVZS null, and CALLAZA_m_LoadForm then skips all
            // data filling.
            if (CALLAZA_p_ParentObject != null)
            {
                string var_sFormName = CALLAZA_p_ParentObject.GetType().FullName;

                // Matching is by exact full type name, so an object of any other type, including a
                // derived one, is ignored and the parent stays null.
                switch (var_sFormName)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS":
                        this.callaza_i_clsFDPVZS = (CALLAZA_FDPVZS)CALLAZA_p_ParentObject;
                        break;
                }
            }
        }

        /// <summary>
        /// The addon where the form is loaded.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return this.callaza_i_clsAddOn; }
        }

        /// <summary>
        /// The business where the form is loaded.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Read through the add-on on each access, so it reflects whatever business object the
            // add-on currently holds.
            get { return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// The parent form from which the report is opened.
        /// </summary>
        public CALLAZA_FDPVZS CALLAZA_p_ParentFormFDPVZS
        {
            get { return this.callaza_i_clsFDPVZS; }
        }

        /// <summary>
        /// Form loaded, this method load the external xml file to design the screen.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            //do not remove this line
            CALLAZA_m_LoadForm();
            // CALLAZA_m_LoadForm runs first, so the items already hold the parent's data when the
            // base load handling runs.
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Click - ItemUID = "CALLAZA_FS1" - "CALLAZA_FS5"
        /// Folder navigation
        /// </summary>
        /// <param name="pVal">ItemEvent</param>
        /// <param name="BubbleEvent">Bool</param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Each of the five folder tabs switches the form to the pane with the same number. Any
            // other item leaves the pane level unchanged.
            try
            {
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
            catch (Exception var_e)
            {
                // A failure is shown to the user instead of being thrown. The finally block then
                // still calls the base handler, which assigns BubbleEvent.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(var_e.Message);
            }
            finally
            { base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent); }
        }

        /// <summary>
        /// Click - ItemUID = "CALLAZA_BPRNT","CALLAZA_BUS","CALLAZA_BNS","CALLAZA_BUPO"
        /// </summary>
        /// <param name="pVal">struct ItemEvent</param>
        /// <param name="bBubbleEvent">Bool</param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The item UID is copied once because the switch only reads it.
            string var_ItemUID = pVal.ItemUID;
            // Starts at 1, the value the message box returns for its first button. When no
            // question is asked, the print check below passes at once.
            int var_iMessage = 1;

            switch (var_ItemUID)
            {
                case "CALLAZA_BPRNT":
                    if (!this.callaza_i_bZaokruhlovanie)
                    {
                        // Only reached when callaza_i_bZaokruhlovanie is false.
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        // Two buttons with the second as default. Printing goes ahead only when
                        // the first (yes) button returns 1, and any other answer skips it.
                        var_iMessage = CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                    }

                    if (var_iMessage == 1)
                    { this.CALLAZA_m_PrintVykazZS(); }

                    break;
                case "CALLAZA_BUS":
                    // Save, load and the _VV save each start a worker thread and return at once,
                    // so this handler finishes before their work does.
                    this.CALLAZA_m_SaveVykazZS();
                    break;
                case "CALLAZA_BNS":
                    this.CALLAZA_m_LoadVykazZS();
                    break;
                case "CALLAZA_BUPO":
                    this.CALLAZA_m_SaveVykazZSVV();
                    break;
            }

            // The base handler always runs after the button action and sets BubbleEvent.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Validate.
        /// </summary>
        /// <param name="pVal">struct ItemEvent</param>
        /// <param name="bBubbleEvent">Bool</param>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Events where the value did not change are ignored, so re-leaving a field untouched
            // does not trigger a recalculation.
            if (pVal.ItemChanged)
            {
                // Edits in CALLAZA_E0 amount fields trigger recalculation of the totals.
                // Cover-page fields update the hashtable. Anything else goes straight into the
                // result row. An item that is not a column of that row throws.
                if (pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1)
                { this.CALLAZA_m_PrepocetHodnot(pVal.ItemUID); }
                else if (this.callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
                { this.callaza_i_htPrvaStrana[pVal.ItemUID] = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value; }
                else
                { this.callaza_i_drResultVykazZiSt[pVal.ItemUID] = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value; }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// ComboBoxSelect,
        /// </summary>
        /// <param name="pVal">struct ItemEvent</param>
        /// <param name="bBubbleEvent">Bool</param>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Cover-page combos store the displayed description, not the selected value, so the
            // printed cover shows the text the user saw.
            if (pVal.ItemChanged && this.callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
            { this.callaza_i_htPrvaStrana[pVal.ItemUID] = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ComboDescription; }

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Click.
        /// </summary>
        /// <param name="pVal">struct ItemEvent</param>
        /// <param name="bBubbleEvent">Bool</param>
        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Only the two option buttons change state on click. Each click writes both keys, so
            // exactly one of them holds "1" afterwards.
            if (this.callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_OSPV1":
                        this.callaza_i_htPrvaStrana["CALLAZA_OSPV1"] = "1";
                        this.callaza_i_htPrvaStrana["CALLAZA_OSPV2"] = "0";
                        break;
                    case "CALLAZA_OSPV2":
                        this.callaza_i_htPrvaStrana["CALLAZA_OSPV1"] = "0";
                        this.callaza_i_htPrvaStrana["CALLAZA_OSPV2"] = "1";
                        break;
                }
            }

            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Close form Before
        /// </summary>
        /// <param name="pVal">ItemEvent</param>
        /// <param name="bBubbleEvent">Bool</param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing is allowed by default and refused only while a worker thread holds
            // callaza_i_bThread.
            BubbleEvent = true;

            try
            {
                if (this.callaza_i_bThread)
                { BubbleEvent = false; }
            }
            catch (Exception)
            { }

            // The base close handling runs only when closing is allowed. When it is refused,
            // BubbleEvent stays false and SAP keeps the form open.
            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Load form elements.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icons are switched off for this form.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // The directories are read once at load and reused by every later save.
                this.callaza_i_TemplateDir = (CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath);
                this.callaza_i_OutputDir = (CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath);

                // Without a parent, only the toolbar and directories are set, and no item receives
                // data.
                if (CALLAZA_p_ParentFormFDPVZS != null)
                {
                    #region prva strana

                    // Adds the cover-page keys with Hashtable.Add, so a second load on the same
                    // instance would throw for a duplicate key.
                    CALLAZA_m_PrvaStrana(true);

                    #endregion

                    // With a null or empty result table, only the cover page is filled and
                    // callaza_i_drResultVykazZiSt stays null.
                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS != null && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows.Count > 0)
                    {
                        // The conversion table is loaded here only when the parent allows updates.
                        // Otherwise it is fetched on the first recalculation.
                        if (!callaza_i_bValuesPVZS && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)
                        { this.CALLAZA_m_GetValuesPVZS(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS); }

                        #region ine strany

                        // Only the first row is used, even when the parent's table holds more.
                        callaza_i_drResultVykazZiSt = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows[0];

                        DataRow callaza_var_drPopis;
                        string callaza_var_sRiadok;

                        // Every column whose name matches a form item puts its value into that
                        // item as text. Columns with no matching item are skipped.
                        foreach (System.Data.DataColumn callaza_var_DataColumn in callaza_i_drResultVykazZiSt.Table.Columns)
                        {
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(callaza_var_DataColumn.ColumnName))
                            {
                                CALLAZA_p_Items[callaza_var_DataColumn.ColumnName].CALLAZA_p_ValueConverted = callaza_i_drResultVykazZiSt[callaza_var_DataColumn.ColumnName].ToString();

                                #region CALLAZA_EXXXX

                                // Only the amount columns whose names contain CALLAZA_E0 or
                                // CALLAZA_E9 get enabling, descriptions and currency layout.
                                if (callaza_var_DataColumn.ColumnName.IndexOf("CALLAZA_E0", 0) > -1 || callaza_var_DataColumn.ColumnName.IndexOf("CALLAZA_E9", 0) > -1)
                                {
                                    // Enabling happens only when updates are allowed. The value
                                    // assigned is then always true, so fields are enabled and
                                    // never disabled here.
                                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)
                                    {
                                        // With "Y", every amount field is editable, including
                                        // computed lines.
                                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                            CALLAZA_p_Items[callaza_var_DataColumn.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
                                        else
                                        {
                                            // Otherwise, only lines whose 12-character prefix is
                                            // not an ItemOUT are editable, for example
                                            // CALLAZA_E0051 is not when CALLAZA_E005 is computed.
                                            // With a null or empty distinct table, nothing is
                                            // enabled.
                                            if (callaza_i_dtDistinctPVZS != null && callaza_i_dtDistinctPVZS.Rows.Count > 0)
                                            {
                                                if (callaza_i_dtDistinctPVZS.Select("ItemOUT ='" + callaza_var_DataColumn.ColumnName.Substring(0, 12) + "'").Length == 0)
                                                    CALLAZA_p_Items[callaza_var_DataColumn.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
                                            }

                                        }
                                    }

                                    #region popisy riadkov

                                    // One description row is collected per report line, taken from
                                    // the column ending in "1". Substring(9, 3) of a name such as
                                    // CALLAZA_E0011 is the line number "001". The primary key
                                    // on Riadok makes a second row with the same key throw.
                                    if (callaza_var_DataColumn.ColumnName.Substring(callaza_var_DataColumn.ColumnName.Length - 1, 1) == "1")
                                    {
                                        // For CALLAZA_E0011 this gives "001". The caption item
                                        // CALLAZA_LA001 and the account caption CALLAZA_LA001U are
                                        // found by that number.
                                        callaza_var_sRiadok = callaza_var_DataColumn.ColumnName.Substring(9, 3);
                                        callaza_var_drPopis = callaza_i_dtPopisy.NewRow();
                                        // The stored key gets an "A" appended, so line "001" is
                                        // keyed as "001A".
                                        callaza_var_drPopis["Riadok"] = callaza_var_sRiadok + "A";
                                        callaza_var_drPopis["Popis"] = CALLAZA_p_Items["CALLAZA_LA" + callaza_var_sRiadok].CALLAZA_p_SboStaticText.Caption;

                                        // These six line numbers have no account caption item, and
                                        // their Ucet stays DBNull.
                                        if (callaza_var_sRiadok != "038" && callaza_var_sRiadok != "994" && callaza_var_sRiadok != "074"
                                            && callaza_var_sRiadok != "075" && callaza_var_sRiadok != "078" && callaza_var_sRiadok != "995")
                                        { callaza_var_drPopis["Ucet"] = CALLAZA_p_Items["CALLAZA_LA" + callaza_var_sRiadok + "U"].CALLAZA_p_SboStaticText.Caption; }

                                        callaza_var_drPopis["NazovItemu"] = "CALLAZA_LA" + callaza_var_sRiadok;
                                        callaza_i_dtPopisy.Rows.Add(callaza_var_drPopis);
                                    }

                                    #endregion

                                    #region Firemna/Systemova mena

                                    // Columns ending in 3 or 4 are shown when the parent flags
                                    // CALLAZA_p_FiremnaMena. They are widened to 168 when
                                    // CALLAZA_p_SystemovaMena is off.
                                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                                    {
                                        if (callaza_var_DataColumn.ColumnName.Substring(callaza_var_DataColumn.ColumnName.Length - 1, 1) == "3" || callaza_var_DataColumn.ColumnName.Substring(callaza_var_DataColumn.ColumnName.Length - 1, 1) == "4")
                                        {
                                            CALLAZA_p_Items[callaza_var_DataColumn.ColumnName].CALLAZA_p_SboItem.Visible = true;

                                            if (!CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                                            {
                                                CALLAZA_p_Items[callaza_var_DataColumn.ColumnName].CALLAZA_p_SboItem.Width = 168;
                                            }
                                        }
                                    }

                                    // Columns ending in 9 or A are shown when
                                    // CALLAZA_p_SystemovaMena is set. Without
                                    // CALLAZA_p_FiremnaMena, they also move 90 to the left (Left
                                    // 300 becomes 210) and widen to 168.
                                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                                    {
                                        if (callaza_var_DataColumn.ColumnName.Substring(callaza_var_DataColumn.ColumnName.Length - 1, 1) == "9" || callaza_var_DataColumn.ColumnName.Substring(callaza_var_DataColumn.ColumnName.Length - 1, 1) == "A")
                                        {
                                            CALLAZA_p_Items[callaza_var_DataColumn.ColumnName].CALLAZA_p_SboItem.Visible = true;

                                            if (!CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                                            {
                                                CALLAZA_p_Items[callaza_var_DataColumn.ColumnName].CALLAZA_p_SboItem.Left = CALLAZA_p_Items[callaza_var_DataColumn.ColumnName].CALLAZA_p_SboItem.Left - 90;
                                                CALLAZA_p_Items[callaza_var_DataColumn.ColumnName].CALLAZA_p_SboItem.Width = 168;
                                            }
                                        }
                                    }

                                    #endregion
                                }

                                #endregion
                            }
                        }

                        // Save, load and the _VV save are disabled when CALLAZA_p_SystemovaMena is
                        // set or the parent's CALLAZA_p_Zaokruhlovanie is false.
                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena || !CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
                        {
                            CALLAZA_p_Items["CALLAZA_BUPO"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_BUS"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_BNS"].CALLAZA_p_SboItem.Enabled = false;
                        }

                        // Printing is disabled only by CALLAZA_p_SystemovaMena.
                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                        {
                            CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
                        }

                        // The four CALLAZA_EM fields follow the same currency rules as the amount
                        // columns. Only the fields ending in 31 and 41 are widened, and only when
                        // CALLAZA_p_FiremnaMena is the only flag set.
                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                        {
                            CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
                        }
                        else
                        {
                            if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                            {
                                CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
                                CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
                            }

                            if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                            {
                                CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
                                CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;

                                CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Width = 168;
                                CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Width = 168;
                            }
                        }

                        // With UdajePO "3" and a file set on the parent, the _VV content is loaded
                        // synchronously during form load and overwrites the values just placed.
                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_UdajePO == "3" && !CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File.Equals(string.Empty))
                            this.CALLAZA_m_LoadVykazZSVV();

                        #endregion

                        // Pane 1 is selected only when result data was loaded.
                        CALLAZA_p_SboForm.PaneLevel = 1;
                    }
                }
            }
            catch (Exception var_e)
            { throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + var_e.Message); }
        }

        /// <summary>
        /// Nacitanie prevodnej tabulky hodnot zo stored procedury.
        /// </summary>
        /// <param name="callaza_a_sTemplateVZS">String</param>
        private void CALLAZA_m_GetValuesPVZS(string callaza_a_sTemplateVZS)
        {
            try
            {
                // The procedure takes one parameter, the template name.
                ArrayList callaza_var_arlParametre = new ArrayList();
                callaza_var_arlParametre.Add(callaza_a_sTemplateVZS);
                string callaza_var_sOldItem = "";

                // The procedure name is built from the add-on's namespace prefix and code, so each
                // add-on calls its own copy.
                CALLAZA_ResultSP var_ResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure(
                                                                                    "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace
                                                                                    + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_vykazZiSt2003sk_1_Ptab",
                                                                                    callaza_var_arlParametre, false);

                if (!var_ResultSP.CALLAZA_p_IsError)
                {
                    // On success, the returned table replaces any earlier one.
                    this.callaza_i_dtValuesPVZS = var_ResultSP.CALLAZA_p_ResultTable;
                    // Clone copies only the schema, so the distinct table starts empty.
                    this.callaza_i_dtDistinctPVZS = this.callaza_i_dtValuesPVZS.Clone();

                    DataRow[] callaza_var_DataRow = this.callaza_i_dtValuesPVZS.Select();

                    // Each row is compared only with the one before it, so the result depends on
                    // the procedure's row order. Third-column values A, A, B, A keep three rows:
                    // A, B, A.
                    for (int i = 0; i < callaza_var_DataRow.Length; i++)
                    {
                        if (callaza_var_sOldItem != callaza_var_DataRow[i].ItemArray[2].ToString())
                        {
                            this.callaza_i_dtDistinctPVZS.ImportRow(callaza_var_DataRow[i]);
                            callaza_var_sOldItem = callaza_var_DataRow[i].ItemArray[2].ToString();
                        }
                    }


                    // Reached only on success. On error, a message box is shown, the flag stays
                    // false and the tables keep their previous values, which are null the first
                    // time.
                    this.callaza_i_bValuesPVZS = true;
                }
                else
                { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(var_ResultSP.CALLAZA_p_ErrorDescription); }

            }
            catch (Exception var_e)
            { throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPVZS :: " + var_e.Message); }
        }

        /// <summary>
        /// Naplnenie udajov prvej strany.
        /// </summary>
        /// <param name="callaza_a_bLoadForm">Bool</param>
        private void CALLAZA_m_PrvaStrana(bool callaza_a_bLoadForm)
        {
            #region Druha prva strana

            // true is the first fill during load and adds keys; false refreshes existing keys from
            // the items. Passing true twice on one instance throws on the first duplicate key.
            if (callaza_a_bLoadForm)
            {
                // The template name is shown read-only and then read back from the item into
                // callaza_i_sTemplateVZS.
                this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS;
                this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;

                this.callaza_i_sTemplateVZS = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                this.callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie;

                // When callaza_i_bZaokruhlovanie is false, CALLAZA_EOM2 receives a localized
                // message, and both it and CALLAZA_EULC1 are disabled.
                if (!this.callaza_i_bZaokruhlovanie)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_01");
                    CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value = this.callaza_i_sErrMsg; CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                    CALLAZA_m_SwitchItemEnable("CALLAZA_EULC1", false);
                }

                // The four period fields are copied from the parent's matching combo items, each
                // CALLAZA_C-named item into the CALLAZA_E-named one.
                CALLAZA_p_Items["CALLAZA_EMOO"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EROO"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EMOD"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EROD"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value;

                this.callaza_i_htPrvaStrana.Add("CALLAZA_EMOO", CALLAZA_p_Items["CALLAZA_EMOO"].CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_EROO", CALLAZA_p_Items["CALLAZA_EROO"].CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_EMOD", CALLAZA_p_Items["CALLAZA_EMOD"].CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_EROD", CALLAZA_p_Items["CALLAZA_EROD"].CALLAZA_p_Value);

                // Option buttons are stored as "1" or "0" for selected or not, the same encoding
                // the click handler writes.
                this.callaza_i_htPrvaStrana.Add("CALLAZA_OSPV1", this.CALLAZA_p_Items["CALLAZA_OSPV1"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0");
                this.callaza_i_htPrvaStrana.Add("CALLAZA_OSPV2", this.CALLAZA_p_Items["CALLAZA_OSPV2"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0");
            }
            else
            {
                this.callaza_i_htPrvaStrana["CALLAZA_EMOO"] = CALLAZA_p_Items["CALLAZA_EMOO"].CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_EROO"] = CALLAZA_p_Items["CALLAZA_EROO"].CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_EMOD"] = CALLAZA_p_Items["CALLAZA_EMOD"].CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_EROD"] = CALLAZA_p_Items["CALLAZA_EROD"].CALLAZA_p_Value;

                this.callaza_i_htPrvaStrana["CALLAZA_OSPV1"] = this.CALLAZA_p_Items["CALLAZA_OSPV1"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0";
                this.callaza_i_htPrvaStrana["CALLAZA_OSPV2"] = this.CALLAZA_p_Items["CALLAZA_OSPV2"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0";
            }

            if (callaza_a_bLoadForm)
            {
                // CALLAZA_EODD becomes a localized prefix followed by the caption of the parent
                // option button chosen by CALLAZA_p_iTypOdDo, for example the caption of
                // CALLAZA_ODOK for type 2.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_02");
                // The period caption is taken from the parent option button that matches the
                // period type. For any other type, CALLAZA_EODD keeps its current value.
                switch (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_iTypOdDo)
                {
                    case 1:
                        CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_p_SboOptionButton.Caption;
                        break;
                    case 2:
                        CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_ODOK"].CALLAZA_p_SboOptionButton.Caption;
                        break;
                    case 3:
                        CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_ODPH"].CALLAZA_p_SboOptionButton.Caption;
                        break;
                }

                // The key is added even when no case matched, holding whatever CALLAZA_EODD
                // already contained.
                this.callaza_i_htPrvaStrana.Add("CALLAZA_EODD", CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value);
            }
            else
                this.callaza_i_htPrvaStrana["CALLAZA_EODD"] = CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value;

            if (callaza_a_bLoadForm)
            {
                // These cover fields are stored as the user left them. Later edits reach the
                // hashtable through the validate or combo handlers, or through a refresh with
                // false.
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CD", CALLAZA_p_Items["CALLAZA_CD"].CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CM", CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CR", CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_EOM2", CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value);
                // CALLAZA_EM exists only on this template, so it is stored only for that template.
                if (this.callaza_i_sTemplateVZS == "vykazZiStNUJ2008sk_1")
                    this.callaza_i_htPrvaStrana.Add("CALLAZA_EM", CALLAZA_p_Items["CALLAZA_EM"].CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CDZ", CALLAZA_p_Items["CALLAZA_CDZ"].CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CMZ", CALLAZA_p_Items["CALLAZA_CMZ"].CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CRZ", CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value);
            }
            else
            {
                this.callaza_i_htPrvaStrana["CALLAZA_CD"] = CALLAZA_p_Items["CALLAZA_CD"].CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_CM"] = CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_CR"] = CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_EOM2"] = CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value;
                if (this.callaza_i_sTemplateVZS == "vykazZiStNUJ2008sk_1")
                    this.callaza_i_htPrvaStrana["CALLAZA_EM"] = CALLAZA_p_Items["CALLAZA_EM"].CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_CDZ"] = CALLAZA_p_Items["CALLAZA_CDZ"].CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_CMZ"] = CALLAZA_p_Items["CALLAZA_CMZ"].CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_CRZ"] = CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value;
            }

            if (callaza_a_bLoadForm)
            {
                // Four messages are possible. With no "2009" in the template, true gives _06 and
                // false gives _05. With "2009" in the template, those are replaced by _07 for true
                // and _04 for false.
                if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie) CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_06");
                else CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_05");

                if (this.callaza_i_sTemplateVZS.IndexOf("2009") > -1)
                {
                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie) CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_07");
                    else CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_04");
                }

                // Stores whichever message the checks above left in CALLAZA_EZAO.
                this.callaza_i_htPrvaStrana.Add("CALLAZA_EZAO", CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value);
            }
            else
                this.callaza_i_htPrvaStrana["CALLAZA_EZAO"] = CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value;

            #endregion
        }

        /// <summary>
        /// Tlac vykazu.
        /// </summary>
        private void CALLAZA_m_PrintVykazZS()
        {
            try
            {
                // The status text stays while printing runs and is cleared in finally, also after
                // a failure.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Success);

                // The template is set before the print call, and the printer receives the shared
                // result row, cover-page hashtable and description table as they stand now.
                CALLAZA_TlacVykazZiStNUJ8 var_Print = new CALLAZA_TlacVykazZiStNUJ8(CALLAZA_p_Bussiness);
                var_Print.CALLAZA_p_TemplateVZS = callaza_i_sTemplateVZS;
                var_Print.CALLAZA_m_TlacVykazZiStNUJ8(callaza_i_drResultVykazZiSt, callaza_i_htPrvaStrana, callaza_i_dtPopisy);
            }
            catch (Exception var_e)
            { throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintVykazZS :: " + var_e.Message); }
            finally { this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None); }
        }

        /// <summary>
        /// Ulozenie sestavy.
        /// </summary>
        private void CALLAZA_m_SaveVykazZS()
        {
            try
            {
                // Saving and loading run on their own STA threads, so the file dialog and
                // serializer can use COM and the event handler can return. callaza_i_bThread marks
                // the work as busy and blocks closing the form in the meantime.
                Thread var_Thread = new System.Threading.Thread(new ThreadStart(this.CALLAZA_m_ThreadSaveVykazZS));
                // The apartment state must be set before Start, or the thread refuses the change.
                var_Thread.SetApartmentState(ApartmentState.STA);
                var_Thread.Start();
            }
            catch (Exception var_e)
            { throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveVykazZS :: " + var_e.Message); }
        }

        /// <summary>
        /// Ulozenie sestavy do samostatneho threadu.
        /// </summary>
        private void CALLAZA_m_ThreadSaveVykazZS()
        {
            try
            {
                // The flag is set inside the worker, and the finally below clears it on every
                // exit.
                this.callaza_i_bThread = true;

                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_SaveVykazZS_01"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Success);

                CALLAZA_Vykazy var_Serialize = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // The generator reads from this form and uses the template name currently shown in
                // CALLAZA_ESAB.
                var_Serialize.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir, "", true, false);
            }
            catch (Exception var_e)
            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveVykazZS :: " + var_e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", ""); }
            finally
            {
                // Cleared on every exit, so the form can be closed again after a failure.
                this.callaza_i_bThread = false;
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Vystup VZS na CD formulari.
        /// </summary>
        private void CALLAZA_m_SaveVykazZSVV()
        {
            try
            {
                // Same threading pattern as the plain save, but the worker uses the _VV template.
                Thread var_Thread = new System.Threading.Thread(new ThreadStart(this.CALLAZA_m_ThreadSaveVykazZSVV));
                var_Thread.SetApartmentState(ApartmentState.STA);
                var_Thread.Start();
            }
            catch (Exception var_e)
            { throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveVykazZSVV :: " + var_e.Message); }
        }

        /// <summary>
        /// Vystup VZS na CD formulari.
        /// </summary>
        private void CALLAZA_m_ThreadSaveVykazZSVV()
        {
            // The template name gets a "_VV" suffix, so "vykazZiStNUJ2008sk_1" becomes
            // "vykazZiStNUJ2008sk_1_VV".
            string var_sTemplateVZS = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";

            try
            {
                this.callaza_i_bThread = true;

                CALLAZA_Vykazy var_Serialize = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // Same generator call as the plain save, except for the template name. This path
                // sets no status-bar text.
                var_Serialize.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, var_sTemplateVZS, callaza_i_TemplateDir, callaza_i_OutputDir, "", true, false);
            }
            catch (Exception var_e)
            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveVykazZSVV :: " + var_e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", ""); }
            finally
            { this.callaza_i_bThread = false; }
        }

        /// <summary>
        /// Nacitat obsah Vykazu z xml suboru do formulara.
        /// </summary>
        private void CALLAZA_m_LoadVykazZS()
        {
            try
            {
                // Runs the file dialog and the load on an STA worker, like the save paths.
                Thread var_Thread = new System.Threading.Thread(new ThreadStart(this.CALLAZA_m_ThreadLoadVykazZS));
                var_Thread.SetApartmentState(ApartmentState.STA);
                var_Thread.Start();
            }
            catch (Exception var_e)
            { throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadVykazZS :: " + var_e.Message); }
        }

        /// <summary>
        /// Nacitat obsah Vykazu z xml suboru do formulara v samostatnom threade.
        /// </summary>
        private void CALLAZA_m_ThreadLoadVykazZS()
        {
            string callaza_var_sOutputDir = string.Empty;
            string callaza_var_sFileName = string.Empty;

            try
            {
                this.callaza_i_bThread = true;

                // The start folder for the dialog depends on this value. An empty value uses the
                // add-on's reports directory, and an existing folder is used with a trailing
                // backslash.
                callaza_var_sOutputDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                //Nastavenie directory pre otvorenie filedialogu
                if (callaza_var_sOutputDir.Equals(string.Empty))
                    callaza_var_sFileName = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                else
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_var_sOutputDir))
                        callaza_var_sFileName = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_var_sOutputDir + @"\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                    else
                    {
                        // When the configured folder does not exist, the message shows it in place
                        // of %par1%, and the file name stays empty, so nothing is loaded.
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg.Replace("%par1%", callaza_var_sOutputDir),1);
                    }
                }

                // An empty name, from a cancelled dialog or a missing folder, skips loading, and
                // the finally block still runs.
                if (!callaza_var_sFileName.Equals(string.Empty))
                //Ak bol vybrany xml subor, tak sa nacitaju udaje z neho.
                {
                    // Switches to the first folder, then enables and clicks the template field
                    // before the loader writes into the form.
                    this.CALLAZA_p_Items["CALLAZA_FS1"].CALLAZA_m_Click();

                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = true;
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_m_Click();

                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadVykazZS_01"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Success);

                    CALLAZA_Vykazy var_Serialize = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                    // Fills the form items from the chosen file, using the template shown in
                    // CALLAZA_ESAB.
                    var_Serialize.CALLAZA_m_LoadVykaz(this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_var_sFileName);

                    // The option-button keys are refreshed explicitly, then
                    // CALLAZA_m_PrvaStrana(false) refreshes every other cover-page key from the
                    // loaded items.
                    this.callaza_i_htPrvaStrana["CALLAZA_OSPV1"] = this.CALLAZA_p_Items["CALLAZA_OSPV1"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0";
                    this.callaza_i_htPrvaStrana["CALLAZA_OSPV2"] = this.CALLAZA_p_Items["CALLAZA_OSPV2"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0";
                    CALLAZA_m_PrvaStrana(false);

                    // Copies each loaded item that matches a result column back into the shared
                    // row, so printing and recalculation use the file's values.
                    foreach (CALLAZA_Item var_Item in CALLAZA_p_Items)
                    {
                        if (callaza_i_drResultVykazZiSt.Table.Columns.Contains(var_Item.CALLAZA_p_ItemUID))
                            callaza_i_drResultVykazZiSt[var_Item.CALLAZA_p_ItemUID] = var_Item.CALLAZA_p_ValueConverted;
                    }
                }
            }
            catch (Exception var_e)
            { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadVykazZS :: " + var_e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", ""); }
            finally
            {
                // Cleared before the UI cleanup, so a failure in that cleanup still leaves the
                // form closable.
                this.callaza_i_bThread = false;
                // Clicking CALLAZA_EDIC moves focus away from the template field, so it can be
                // disabled again.
                this.CALLAZA_p_Items["CALLAZA_EDIC"].CALLAZA_m_Click();
                this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;
                this.CALLAZA_p_SboForm.Update();
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Nacitat obsah Vykazu z xml suboru do formulara.
        /// </summary>
        private void CALLAZA_m_LoadVykazZSVV()
        {
            // Uses the same "_VV" suffix as the _VV save, so a file written by one can be read by
            // the other.
            string callaza_var_sTemplateVZS = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";

            try
            {
                // The file path comes from the parent, not from a dialog.
                string callaza_var_sFileName = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File;

                this.CALLAZA_p_Items["CALLAZA_FS1"].CALLAZA_m_Click();
                // The form stays frozen while the loader writes, and the finally block unfreezes
                // it even after a failure.
                this.CALLAZA_p_SboForm.Freeze(true);

                CALLAZA_Vykazy var_Serialize = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // Unlike the threaded load, this runs on the calling thread and rethrows its
                // errors.
                var_Serialize.CALLAZA_m_LoadVykaz(this, callaza_var_sTemplateVZS, callaza_var_sFileName);

                foreach (CALLAZA_Item var_Item in CALLAZA_p_Items)
                {
                    // Copies the loaded values into the shared row, as the threaded load does.
                    if (callaza_i_drResultVykazZiSt.Table.Columns.Contains(var_Item.CALLAZA_p_ItemUID))
                        callaza_i_drResultVykazZiSt[var_Item.CALLAZA_p_ItemUID] = var_Item.CALLAZA_p_ValueConverted;
                }

            }
            catch (Exception var_e)
            { throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadVykazZSVV :: " + var_e.Message); }
            finally
            {
                this.CALLAZA_p_SboForm.Freeze(false);
                // Clicks CALLAZA_EDIC to move focus, as in the threaded load. CALLAZA_ESAB stays
                // as it was, since this path never enables it.
                this.CALLAZA_p_Items["CALLAZA_EDIC"].CALLAZA_m_Click();
                this.CALLAZA_p_SboForm.Update();
            }
        }

        /// <summary>
        /// Prepocet hodnot formulara.
        /// </summary>
        /// <param name="callaza_a_sItemUID">String</param>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            // Current wave of 12-character line prefixes whose dependents must be recalculated.
            ArrayList callaza_var_alPrevodnyItem = new ArrayList();
            // Next wave: ItemOUT prefixes found while processing the current wave.
            ArrayList callaza_var_alPrevodnyItemNohalev = new ArrayList();
            // The edited column's last character, for example "2" for CALLAZA_E0052, and every
            // total in the cascade is written in that column.
            string callaza_var_sItemOut = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
            string callaza_var_sPrepocetItemOut = "";
            double callaza_var_dValue = 0;
            double callaza_var_dValueSystem = 0;
            // Suffix of the paired currency column updated together with the edited one. It stays
            // empty when no rule below applies.
            string callaza_var_sItemOutNohalev = string.Empty;

            //nacitani hodnot z externi tabulky
            bool callaza_var_bFreeze = false;
            try
            {
                //V pripade, ze doslo k prepisu hodnoty bez toho, 
                //aby sa mohla stiahnut hodnota z externe tabuľky, stiahnú sa hodnoty teraz.
                if (!this.callaza_i_bValuesPVZS)
                { this.CALLAZA_m_GetValuesPVZS(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS); }

                // The edited value goes into the shared row before any totals are derived from it.
                this.callaza_i_drResultVykazZiSt[callaza_a_sItemUID] = CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_ValueConverted;

                // With no conversion rows, only the edited value is stored, and the form is
                // neither frozen nor recalculated.
                if (this.callaza_i_dtValuesPVZS != null && callaza_i_dtValuesPVZS.Rows.Count > 0)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Success);

                    this.CALLAZA_p_SboForm.Freeze(true);
                    // Recorded so the finally block unfreezes the form if an exception stops the
                    // cascade.
                    callaza_var_bFreeze = true;

                    // Only column suffixes 1, 2, 3, 4, 9 and A take part in recalculation. For any
                    // other suffix only the edited value is stored, the list stays empty and the
                    // loop below does not run.
                    if (callaza_var_sItemOut == "1" || callaza_var_sItemOut == "2" || callaza_var_sItemOut == "3" || callaza_var_sItemOut == "4" || callaza_var_sItemOut == "9" || callaza_var_sItemOut == "A")
                    {
                        // The first wave holds only the edited line's prefix.
                        callaza_var_alPrevodnyItem.Add(callaza_a_sItemUID.Substring(0, 12));

                        if (callaza_var_sItemOut == "1" || callaza_var_sItemOut == "2")
                        {
                            // Only for a line that is not itself a computed total. Its paired
                            // column becomes column 1 plus column 2, for example 100 in
                            // CALLAZA_E0051 and 20 in CALLAZA_E0052 give 120.
                            if (callaza_i_dtValuesPVZS.Select("ItemOUT='" + callaza_var_alPrevodnyItem[0].ToString() + "'").Length == 0)
                            {
                                // The result goes into the column ending in 3 when
                                // CALLAZA_p_FiremnaMena is set, and into the column ending in 9
                                // otherwise.
                                if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                                {
                                    callaza_var_dValue = CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_a_sItemUID.Substring(0, 12) + "1"].CALLAZA_p_ValueConverted) + CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_a_sItemUID.Substring(0, 12) + "2"].CALLAZA_p_ValueConverted);
                                    CALLAZA_p_Items[callaza_a_sItemUID.Substring(0, 12) + "3"].CALLAZA_p_ValueConverted = callaza_var_dValue.ToString();
                                    this.callaza_i_drResultVykazZiSt[callaza_a_sItemUID.Substring(0, 12) + "3"] = callaza_var_dValue;
                                }
                                else
                                {
                                    callaza_var_dValue = CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_a_sItemUID.Substring(0, 12) + "1"].CALLAZA_p_ValueConverted) + CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_a_sItemUID.Substring(0, 12) + "2"].CALLAZA_p_ValueConverted);
                                    CALLAZA_p_Items[callaza_a_sItemUID.Substring(0, 12) + "9"].CALLAZA_p_ValueConverted = callaza_var_dValue.ToString();
                                    this.callaza_i_drResultVykazZiSt[callaza_a_sItemUID.Substring(0, 12) + "9"] = callaza_var_dValue;
                                }
                            }
                        }

                        // Branches are tried in order. Suffix 2 with CALLAZA_p_FiremnaMena pairs
                        // with "3", suffix 9 with CALLAZA_p_SystemovaMena pairs with "9", and
                        // suffixes 4 and A pair with themselves.
                        if ((callaza_var_sItemOut == "1" || callaza_var_sItemOut == "2" || callaza_var_sItemOut == "3") && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                            callaza_var_sItemOutNohalev = "3";
                        else if ((callaza_var_sItemOut == "1" || callaza_var_sItemOut == "2" || callaza_var_sItemOut == "9") && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                            callaza_var_sItemOutNohalev = "9";
                        else if (callaza_var_sItemOut == "4")
                            callaza_var_sItemOutNohalev = "4";
                        else if (callaza_var_sItemOut == "A")
                            callaza_var_sItemOutNohalev = "A";
                    }

                    // Waves run until a pass finds no dependent line, so a change ripples through
                    // totals of totals one level per pass.
                    while (callaza_var_alPrevodnyItem.Count > 0)
                    {
                        foreach (object callaza_var_PrevodnyItem in callaza_var_alPrevodnyItem)
                        {
                            // Rows that name the current prefix as ItemIN point to the totals that
                            // use it.
                            foreach (DataRow var_Row in this.callaza_i_dtValuesPVZS.Select("ItemIN='" + callaza_var_PrevodnyItem.ToString() + "'"))
                            {
                                // CALLAZA_E994 and CALLAZA_E995 are recalculated but never queued
                                // for the next pass, so nothing further is derived from them.
                                if (var_Row["ItemOUT"].ToString() != "CALLAZA_E994" && var_Row["ItemOUT"].ToString() != "CALLAZA_E995")
                                    callaza_var_alPrevodnyItemNohalev.Add(var_Row["ItemOUT"]);

                                // The target field is the twelve-character line prefix plus the
                                // suffix of the edited column. For example, an edit in
                                // CALLAZA_E0011 rebuilds each dependent total in its own column,
                                // as ItemOUT + "1".
                                callaza_var_sPrepocetItemOut = var_Row["ItemOUT"].ToString() + callaza_var_sItemOut;
                                // Reset for each target, because each total is rebuilt from all
                                // its terms.
                                callaza_var_dValue = 0;

                                #region Prepocet datatabulky a naplnenie EXXX poli

                                // All rows with this ItemOUT supply its terms. Rows +E001, +E002
                                // and -E003 with 100, 50 and 30 in the edited column give 120.
                                // Operations other than + and - add nothing.
                                foreach (DataRow var_RowOperation in this.callaza_i_dtValuesPVZS.Select("ItemOUT='" + var_Row["ItemOUT"].ToString() + "'"))
                                {
                                    switch (var_RowOperation["Operacia"].ToString())
                                    {
                                        case "+":
                                            // For CALLAZA_E994 and CALLAZA_E995, each "+" term is
                                            // added as an absolute value. For example, inputs of
                                            // -5 and 3 give 8.
                                            if (var_Row["ItemOUT"].ToString() == "CALLAZA_E994" || var_Row["ItemOUT"].ToString() == "CALLAZA_E995")
                                            {
                                                callaza_var_dValue = callaza_var_dValue + Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items[var_RowOperation["ItemIN"].ToString() + callaza_var_sItemOut].CALLAZA_p_ValueConverted));
                                                // callaza_var_dValueSystem accumulates the paired
                                                // column, named by callaza_var_sItemOutNohalev, from
                                                // the same inputs, so both currency columns stay in
                                                // step.
                                                callaza_var_dValueSystem = callaza_var_dValueSystem + Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items[var_RowOperation["ItemIN"].ToString() + callaza_var_sItemOutNohalev].CALLAZA_p_ValueConverted));
                                            }
                                            else
                                            {
                                                callaza_var_dValue = callaza_var_dValue + CALLAZA_m_ParseDouble(CALLAZA_p_Items[var_RowOperation["ItemIN"].ToString() + callaza_var_sItemOut].CALLAZA_p_ValueConverted);
                                                callaza_var_dValueSystem = callaza_var_dValueSystem + CALLAZA_m_ParseDouble(CALLAZA_p_Items[var_RowOperation["ItemIN"].ToString() + callaza_var_sItemOutNohalev].CALLAZA_p_ValueConverted);
                                            }
                                            break;
                                        case "-":
                                            // Subtracted terms are taken with their sign even for
                                            // CALLAZA_E994 and CALLAZA_E995.
                                            callaza_var_dValue = callaza_var_dValue - CALLAZA_m_ParseDouble(CALLAZA_p_Items[var_RowOperation["ItemIN"].ToString() + callaza_var_sItemOut].CALLAZA_p_ValueConverted);
                                            callaza_var_dValueSystem = callaza_var_dValueSystem - CALLAZA_m_ParseDouble(CALLAZA_p_Items[var_RowOperation["ItemIN"].ToString() + callaza_var_sItemOutNohalev].CALLAZA_p_ValueConverted);
                                            break;
                                    }
                                }

                                // Written to both the item and the row, so later waves read the
                                // new total from the item.
                                CALLAZA_p_Items[callaza_var_sPrepocetItemOut].CALLAZA_p_ValueConverted = callaza_var_dValue.ToString();
                                this.callaza_i_drResultVykazZiSt[callaza_var_sPrepocetItemOut] = callaza_var_dValue;

                                // Cleared after writing, so the next target starts its sum from
                                // zero.
                                callaza_var_dValue = 0;

                                // The paired column is written only when it differs from the
                                // edited column. Otherwise callaza_var_dValueSystem is not reset
                                // here, and the next total would start from the leftover sum.
                                if (callaza_var_sItemOut != callaza_var_sItemOutNohalev)
                                {
                                    CALLAZA_p_Items[var_Row["ItemOUT"].ToString() + callaza_var_sItemOutNohalev].CALLAZA_p_ValueConverted = callaza_var_dValueSystem.ToString();
                                    this.callaza_i_drResultVykazZiSt[var_Row["ItemOUT"].ToString() + callaza_var_sItemOutNohalev] = callaza_var_dValueSystem;
                                    callaza_var_dValueSystem = 0;
                                }

                                #endregion
                            }
                        }

                        // The next wave replaces the current one. The collecting list is then
                        // emptied for the following pass.
                        callaza_var_alPrevodnyItem.Clear();
                        callaza_var_alPrevodnyItem = (ArrayList)callaza_var_alPrevodnyItemNohalev.Clone();
                        callaza_var_alPrevodnyItemNohalev.Clear();
                    }

                    // Normal exit: the form is unfrozen and the flag cleared, so the finally block
                    // does not unfreeze it again.
                    this.CALLAZA_p_SboForm.Freeze(false);
                    callaza_var_bFreeze = false;
                    this.CALLAZA_p_SboForm.Update();
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
            }
            catch (Exception var_e)
            { throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + var_e.Message); }
            finally
            {
                // Runs only when the cascade failed while the form was frozen, so a failure never
                // leaves the form frozen.
                if (callaza_var_bFreeze)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                }
            }
        }

        #endregion
    }
}
