/*
 * Drives a SAP Business One child form that shows report amounts taken from its CALLAZA_FDPSUV
 * parent and keeps computed rows in step while the user edits. The constructor stores the parent.
 * The load event then copies the parent's first result row into items of the same name, unlocks,
 * shows and resizes amount fields according to the parent's currency, rounding and update flags,
 * and may read a stored file back in. Tab buttons switch pane levels, and other buttons hand the
 * form to CALLAZA_Vykazy to print, save or load it. A changed amount field starts
 * CALLAZA_m_PrepocetHodnot, which walks mapping tables built once by CALLAZA_m_GetValuesPSU from a
 * stored procedure and rewrites every dependent field, pass by pass, while the form is frozen.
 */
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using SAPbouiCOM;
using System;
using System.Collections;
using System.Data;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Balance sheet form opened from a CALLAZA_FDPSUV parent. Nearly every step in loading,
    /// printing and recalculating reads settings from that parent, so the form is only usable when
    /// opened from it.
    /// </summary>
    public class CALLAZA_FDSUV : CALLAZA_Form
    {
        #region "Constructor"
        /// <summary>
        /// The same add-on object that is passed to the base constructor, kept here so the
        /// properties below can reach the application, the business layer and the directory paths.
        /// </summary>
        CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// The parent is resolved here, before any form event runs. CALLAZA_m_LoadForm tests the
        /// resolved parent for null and skips all of its setup when it is missing.
        /// </summary>
        public CALLAZA_FDSUV(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // Runs after the base constructor has received the parent object, and reads it back
            // through CALLAZA_p_ParentObject.
            CALLAZA_m_SettingParentForms();
        }

        /// <summary>
        /// The parent is matched by full type name, not by an is/as check. Renaming or moving
        /// CALLAZA_FDPSUV therefore silently leaves callaza_i_clsFDPSUV null. An unmatched parent
        /// type is ignored rather than rejected.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            // A null parent leaves callaza_i_clsFDPSUV null, the same outcome as an unmatched
            // parent type.
            Object oParent = this.CALLAZA_p_ParentObject;
            if (oParent != null)
            {
                string callaza_sParent = this.CALLAZA_p_ParentObject.GetType().FullName;
                // Only an exact name match counts, so a subclass of CALLAZA_FDPSUV is ignored as
                // well.
                switch (callaza_sParent)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPSUV":
                        // The cast cannot fail, because the switch has already matched the exact
                        // runtime type name.
                        callaza_i_clsFDPSUV = (CALLAZA_FDPSUV)this.CALLAZA_p_ParentObject;
                        break;
                }
            }
        }
        #endregion

        #region "Properties"

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Read through the add-on on every access rather than cached, so it always returns the
        /// add-on's current business object.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// Null when the form was opened by anything other than a CALLAZA_FDPSUV.
        /// CALLAZA_m_LoadForm guards against that, but CALLAZA_m_PrepocetHodnot dereferences it
        /// without a check.
        /// </summary>
        public CALLAZA_FDPSUV CALLAZA_p_ParentFormFDPSUV
        {
            get
            {
                return callaza_i_clsFDPSUV;
            }
        }
        #endregion

        #region "Variables"
        /// <summary>
        /// Set to true only after CALLAZA_m_GetValuesPSU has built all mapping tables. Both callers
        /// test it, so the stored procedure runs successfully at most once per form instance. A
        /// failed load leaves it false, and the next edit tries again.
        /// </summary>
        private bool callaza_i_bValuesPSU;
        /// <summary>
        /// Copied from the parent's rounding flag during load. When it is false, printing first
        /// asks for confirmation.
        /// </summary>
        private bool callaza_i_bZaokruhlovanie;
        /// <summary>
        /// Full mapping returned by the stored procedure. The recalculation reads it by position: 2
        /// is the output row key (ItemOUT), 3 is the sign "+" or "-", 4 and 5 are the input keys
        /// for columns 1 and 2 (position 3 plus the column number), and 6 is the passive input key.
        /// </summary>
        private DataTable callaza_i_dtValuesPSU;
        /// <summary>
        /// Same schema as the mapping, with one row for each run of equal ItemOUT values. Only the
        /// unlock test in CALLAZA_m_LoadForm reads it.
        /// </summary>
        private DataTable callaza_i_dtDistinctPSU;
        /// <summary>
        /// Mapping rows with a non-empty ItemINAkt1. They are used for column 1 sums, for the
        /// CALLAZA_E888 difference total, and for every edit in columns 3, 4, 7 and 8.
        /// </summary>
        private DataTable callaza_i_dtValuesAkt1;
        /// <summary>
        /// Mapping rows with a non-empty ItemINAkt2. They are read only when an edit in column 2 is
        /// summed.
        /// </summary>
        private DataTable callaza_i_dtValuesAkt2;
        /// <summary>
        /// Mapping rows with a non-empty ItemINPas5. Each passive output (columns 5, 6, 9 and a) is
        /// rebuilt as the signed sum of its rows here.
        /// </summary>
        private DataTable callaza_i_dtValuesPas5;
        /// <summary>
        /// Set once in the constructor and not changed afterwards.
        /// </summary>
        private CALLAZA_FDPSUV callaza_i_clsFDPSUV;
        /// <summary>
        /// Shared scratch space for localized texts. Each use overwrites it before reading it, so
        /// no value carries over from one method to another.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Both directories stay empty until CALLAZA_m_LoadForm copies them from the add-on. They
        /// are passed unchanged to every report generation call.
        /// </summary>
        private string callaza_i_TemplateDir = "";
        private string callaza_i_OutputDir = "";
        #endregion

        #region "Overrided methods"

        /// <summary>
        /// Form-specific setup runs before the base load handler. CALLAZA_m_LoadForm rethrows its
        /// exceptions, so a failure there skips the base handler.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Each tab button selects its pane by number, from CALLAZA_FSUV1 for pane 1 through
        /// CALLAZA_FSUV7 for pane 7. Any other item leaves the pane unchanged. Errors are shown in
        /// a message box instead of being rethrown. The base handler in finally runs on every path,
        /// and that call is what assigns the out parameter BubbleEvent.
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
                }


            }
            catch (Exception ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Handles the command buttons after the click is processed: print, save, load, and save of
        /// the _VV variant. Unlike the tab handler, this one rethrows exceptions, but finally still
        /// runs the base handler, which assigns BubbleEvent.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_BPRNT":
                        // Without rounding, the user must confirm printing. MessageBox returns the
                        // number of the button pressed, counting from 1, so 1 means the first
                        // button, CALLAZA_p_MessageYes. Pressing the second button leaves the
                        // switch without printing.
                        if (!callaza_i_bZaokruhlovanie)
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                            if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo).Equals(1))
                            {
                                this.CALLAZA_m_PrintSuvahaFDF();
                            }else {
                                break;
                            }
                        }else{
                            this.CALLAZA_m_PrintSuvahaFDF();
                        }
                        
                        break;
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

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Only edit fields whose UID contains CALLAZA_E0 or CALLAZA_E1 trigger a recalculation,
        /// and only when their value actually changed. Fields set by code inside the recalculation
        /// pass through here too, but the ItemChanged check is what keeps unchanged fields from
        /// recalculating again.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Only UIDs containing CALLAZA_E0 or CALLAZA_E1 pass this test. Fields in rows
            // starting CALLAZA_E8 or CALLAZA_E9 never reach the recalculation, even when
            // CALLAZA_m_LoadForm unlocks them.
            if ((pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1 || pVal.ItemUID.IndexOf("CALLAZA_E1", 0) > -1))
            {
                if (pVal.ItemChanged)
                {
                    this.CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion


        #region "Private methods"
        /// <summary>
        /// Sets the form up from its parent in a fixed order: toolbar, directories, texts, amounts
        /// and field states from the parent's first result row, button states, the CALLAZA_EM
        /// items, an optional stored-file load, and finally pane 1. Without a parent, only the
        /// toolbar and the directories are set. Exceptions are rethrown to the load event.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {


                //Visible/Invisible Form Buttons

                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);


                // Cached here rather than in the constructor, and read later by the print and save
                // methods.
                callaza_i_TemplateDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (this.CALLAZA_p_ParentFormFDPSUV != null)
                {


                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha;
                    // Kept in a field because the print button tests it long after load.
                    this.callaza_i_bZaokruhlovanie = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie;
                    // Without rounding, CALLAZA_EOM2 shows a localized notice, and both it and
                    // CALLAZA_EUL are locked so the user cannot change them.
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_01");
                        this.CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value = callaza_i_sErrMsg;
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_EUL", false);
                    }
                    // Fetched before the switch and used as the prefix of the period text. The
                    // suffix is the caption of the parent's option button that matches the type;
                    // for example, type 2 uses the caption of CALLAZA_ODOK.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_02");
                    // Only types 1, 2 and 3 produce the period text. For any other value
                    // CALLAZA_EODD keeps the value it already had.
                    switch (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_iTypOdDo)
                    {
                        case 1:

                            this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg +
                            this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 2:
                            this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg +
                            this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_ODOK"].CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 3:
                            this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg +
                            this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_ODPH"].CALLAZA_p_SboOptionButton.Caption;
                            break;
                    }


                    // Reads the flag from the parent again instead of the cached field. Both hold
                    // the same value at this point.
                    if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                    {
                        this.CALLAZA_p_Items["CALLAZA_LZAO"].CALLAZA_p_SboStaticText.Caption =
                            CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_03");

                    }

                    // Amounts come from row 0 only, and any further rows in the parent's result
                    // are ignored. A null or empty result leaves every amount field as the form
                    // definition has it, and also skips the early mapping load.
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha != null)
                    {
                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows.Count > 0)
                        {

                            // The mapping is loaded here only when updates are allowed, because
                            // only then does the unlock test below need callaza_i_dtDistinctPSU.
                            // Otherwise loading waits for the first edit in
                            // CALLAZA_m_PrepocetHodnot.
                            if (!callaza_i_bValuesPSU)
                            {
                                if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                                    CALLAZA_m_GetValuesPSU(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);
                            }
                            DataRow drSuvaha = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows[0];

                            // A column is used only if an item with exactly that UID exists, so
                            // extra columns are skipped without notice. The value is the column's
                            // ToString text, so a DBNull cell becomes an empty string.
                            foreach (DataColumn dcEdit in drSuvaha.Table.Columns)
                            {
                                if (this.CALLAZA_p_Items.CALLAZA_m_Contains(dcEdit.ColumnName))
                                {
                                    // The value is written before the field's enablement changes,
                                    // so locked computed fields still show the parent's figures.
                                    this.CALLAZA_p_Items[dcEdit.ColumnName].CALLAZA_p_ValueConverted = drSuvaha[dcEdit.ColumnName].ToString();
                                    // Only amount fields, whose UID contains CALLAZA_E0,
                                    // CALLAZA_E1, CALLAZA_E8 or CALLAZA_E9, get the enable,
                                    // visibility and size rules below. The tests use Substring(0,
                                    // 12) and Substring(12, 1), so these UIDs must be at least 13
                                    // characters long.
                                    if ((dcEdit.ColumnName.IndexOf("CALLAZA_E0", 0) > -1 || dcEdit.ColumnName.IndexOf("CALLAZA_E1", 0) > -1
                                        || dcEdit.ColumnName.IndexOf("CALLAZA_E8", 0) > -1 || dcEdit.ColumnName.IndexOf("CALLAZA_E9", 0) > -1))
                                    {

                                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                                        {
                                            // With the parent's flag set to "Y", every amount
                                            // field is unlocked, subtotal rows included. Otherwise
                                            // a field is unlocked only when three things hold: its
                                            // first twelve characters never appear as an ItemOUT in
                                            // the mapping, so it is not a computed row; its 13th
                                            // character is neither "3" nor "7"; and the distinct
                                            // table is non-empty.
                                            if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                            {
                                                this.CALLAZA_p_Items[dcEdit.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                            }
                                            else
                                            {
                                                // A field that fails the test is not disabled here
                                                // and keeps whatever state it had. Enabled is set to
                                                // the parent flag, which is always true inside this
                                                // branch.
                                                if (callaza_i_dtDistinctPSU != null
                                                    && callaza_i_dtDistinctPSU.Rows.Count > 0
                                                    && callaza_i_dtDistinctPSU.Select("ItemOUT ='" + dcEdit.ColumnName.Substring(0, 12)
                                                    + "'").Length == 0
                                                    && dcEdit.ColumnName.Substring(12, 1) != "3"
                                                    && dcEdit.ColumnName.Substring(12, 1) != "7")
                                                    this.CALLAZA_p_Items[dcEdit.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                            }
                                        }

                                        // In company currency mode, the last character of the UID
                                        // picks the column group. Columns 3 and 4 are shown, and
                                        // when system currency is off they are widened to 170.
                                        // Columns 5 and 6 are shown and, on the same condition,
                                        // widened to 251. Fields of the other groups keep the
                                        // state the form definition gave them.
                                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                        {
                                            switch (dcEdit.ColumnName.Substring(dcEdit.ColumnName.Length - 1, 1))
                                            {

                                                case "3":
                                                case "4":

                                                    this.CALLAZA_p_Items[dcEdit.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                    if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                                    {
                                                        this.CALLAZA_p_Items[dcEdit.ColumnName].CALLAZA_p_SboItem.Width = 170;

                                                    }
                                                    break;
                                                case "5":
                                                case "6":

                                                    this.CALLAZA_p_Items[dcEdit.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                    if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                                    {
                                                        this.CALLAZA_p_Items[dcEdit.ColumnName].CALLAZA_p_SboItem.Width = 251;
                                                    }
                                                    break;
                                            }
                                        }
                                        // System currency columns 7, 8, 9 and a are shown the same
                                        // way. When company currency is off they also move left,
                                        // by 86 for 7 and 8 and by 126 for 9 and a. The move is
                                        // measured from their current Left, so the result depends
                                        // on where the form definition places them.
                                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                        {
                                            switch (dcEdit.ColumnName.Substring(dcEdit.ColumnName.Length - 1, 1))
                                            {

                                                case "7":
                                                case "8":

                                                    this.CALLAZA_p_Items[dcEdit.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                    if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                    {
                                                        this.CALLAZA_p_Items[dcEdit.ColumnName].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items[dcEdit.ColumnName].CALLAZA_p_SboItem.Left - 86;
                                                        this.CALLAZA_p_Items[dcEdit.ColumnName].CALLAZA_p_SboItem.Width = 170;

                                                    }
                                                    break;
                                                case "9":
                                                case "a":

                                                    this.CALLAZA_p_Items[dcEdit.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                    if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                    {
                                                        this.CALLAZA_p_Items[dcEdit.ColumnName].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items[dcEdit.ColumnName].CALLAZA_p_SboItem.Left - 126;
                                                        this.CALLAZA_p_Items[dcEdit.ColumnName].CALLAZA_p_SboItem.Width = 251;
                                                    }
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Save, load and save of the _VV variant stay available only when system
                    // currency is off and rounding is on. Print is blocked whenever system
                    // currency is on.
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena || !CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                    {
                        this.CALLAZA_p_Items["CALLAZA_BUPO"].CALLAZA_p_SboItem.Enabled = false;
                        this.CALLAZA_p_Items["CALLAZA_BUS"].CALLAZA_p_SboItem.Enabled = false;
                        this.CALLAZA_p_Items["CALLAZA_BNS"].CALLAZA_p_SboItem.Enabled = false;

                    }
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                        this.CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;


                    // The CALLAZA_EM items ending in 1 follow company currency, and those ending
                    // in 2 follow system currency. With both on, all eight are shown at their
                    // designed size. With only one on, just its four items are shown and resized,
                    // using the same widths as the amount columns. The system ones are also
                    // shifted left by the same 86 and 126.
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena && CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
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
                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                        {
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
                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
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
                    // Only data source "3" with a non-empty file name triggers the _VV load. It
                    // runs after the amount copy and the field setup above.
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_UdajePO == "3" && !CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File.Equals(string.Empty))
                    {
                        this.CALLAZA_m_LoadSuvahaVV();
                    }

                    // Whatever tab the _VV load clicked, the form always opens on pane 1.
                    CALLAZA_p_SboForm.PaneLevel = 1;
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Runs the template's mapping procedure and builds the four lookup tables from it. On a
        /// procedure error only a message is shown, callaza_i_bValuesPSU stays false, and the
        /// tables keep whatever they held before, which is null on first use.
        /// </summary>
        private void CALLAZA_m_GetValuesPSU(string callaza_a_sTemplateSuvaha)
        {
            try
            {
                // The procedure name is built as sp_ plus the add-on namespace prefix, the add-on
                // code and _Suvaha2003sk_1_Ptab. Its only argument is the template name.
                ArrayList callaza_lParams = new ArrayList();
                DataRow[] drResult;
                string callaza_sRefOut = "";

                callaza_lParams.Add(callaza_a_sTemplateSuvaha);
                CALLAZA_ResultSP callaza_clsResult = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_"
                    + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_Suvaha2003sk_1_Ptab"
                    , callaza_lParams, false);
                if (!callaza_clsResult.CALLAZA_p_IsError)
                {

                    callaza_i_dtValuesPSU = callaza_clsResult.CALLAZA_p_ResultTable;
                    // Clone copies only the schema, so each derived table starts empty. Rows are
                    // added with ImportRow, which leaves the source table intact.
                    callaza_i_dtDistinctPSU = callaza_i_dtValuesPSU.Clone();
                    drResult = callaza_i_dtValuesPSU.Select();
                    // callaza_sRefOut starts empty, so the first row is always copied. After that
                    // a row is copied only when its ItemOUT differs from the previous row's.
                    // Unsorted input can therefore produce duplicates.
                    for (int i = 0; i < drResult.Length; i++)
                    {
                        if (callaza_sRefOut != drResult[i].ItemArray[2].ToString())
                        {
                            callaza_i_dtDistinctPSU.ImportRow(drResult[i]);
                            callaza_sRefOut = drResult[i].ItemArray[2].ToString();
                        }

                    }

                    callaza_i_dtValuesAkt1 = callaza_i_dtValuesPSU.Clone();
                    // Each subset keeps only the rows whose named input is not an empty string, so
                    // one mapping row can appear in several subsets.
                    drResult = callaza_i_dtValuesPSU.Select("ItemINAkt1 <> ''");
                    for (int i = 0; i < drResult.Length; i++)
                    {

                        callaza_i_dtValuesAkt1.ImportRow(drResult[i]);

                    }
                    callaza_i_dtValuesAkt2 = callaza_i_dtValuesPSU.Clone();
                    drResult = callaza_i_dtValuesPSU.Select("ItemINAkt2 <> ''");
                    for (int i = 0; i < drResult.Length; i++)
                    {

                        callaza_i_dtValuesAkt2.ImportRow(drResult[i]);

                    }
                    callaza_i_dtValuesPas5 = callaza_i_dtValuesPSU.Clone();
                    drResult = callaza_i_dtValuesPSU.Select("ItemINPas5 <> ''");
                    for (int i = 0; i < drResult.Length; i++)
                    {

                        callaza_i_dtValuesPas5.ImportRow(drResult[i]);

                    }
                    // Set last, so an exception while building a subset leaves the flag false, and
                    // a later call rebuilds every table.
                    callaza_i_bValuesPSU = true;
                }
                else
                {
                    // Nothing is thrown here. The load event therefore continues with
                    // callaza_i_dtDistinctPSU still null, and in the non-Y branch it unlocks no
                    // field.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_clsResult.CALLAZA_p_ErrorDescription);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds the fillable print form from the current form values, using the template named in
        /// CALLAZA_ESAB. The status text is cleared in finally even if generation fails.
        /// </summary>
        private void CALLAZA_m_PrintSuvahaFDF()
        {
            try
            {
                // A success-type status text is shown while generation runs. The form itself is
                // passed to CALLAZA_Vykazy, together with the template name from CALLAZA_ESAB and
                // the two cached directories.
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Success);

                CALLAZA_Vykazy callaza_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir);



            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Follows the same flow as printing, but with the xml output type and its own status text.
        /// It is reachable only while CALLAZA_BUS is enabled, which means system currency is off
        /// and rounding is on.
        /// </summary>
        private void CALLAZA_m_SaveSuvaha()
        {
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_SaveSuvaha_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Success);

                CALLAZA_Vykazy callaza_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// The _VV suffix selects a separate report definition. This file is the one
        /// CALLAZA_m_LoadSuvahaVV reads back when the form loads.
        /// </summary>
        private void CALLAZA_m_SaveSuvahaVV()
        {
            // The report name is read before the try block, so a missing CALLAZA_ESAB item throws
            // before any report object exists. This save shows no status text.
            string callaza_sReportName = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";

            try
            {
                CALLAZA_Vykazy callaza_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, callaza_sReportName, callaza_i_TemplateDir, callaza_i_OutputDir);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// An empty configured output directory falls back to the add-on's reports directory. A
        /// configured directory that does not exist only shows a message with %par1% replaced by
        /// the path. callaza_sFile then stays empty and nothing is loaded.
        /// </summary>
        private void CALLAZA_m_LoadSuvaha()
        {
            string callaza_sDir = String.Empty;
            string callaza_sFile = String.Empty;
            try
            {

                // The configured directory gets a trailing backslash before it is handed to the
                // dialog. Both dialogs offer the same localized default name with .xml appended
                // and an xml filter.
                callaza_sDir = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                if (callaza_sDir.Equals(string.Empty))
                {
                    // The fallback is the add-on's reports directory, the same path that the save
                    // methods receive as their output directory.
                    callaza_sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath
                    , CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01")
                    + ".xml", "xml", null);
                }
                else
                {

                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_sDir))
                    {
                        callaza_sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_sDir + "\\"
                        , CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01")
                        + ".xml", "xml", null);
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_sDir));
                    }
                }

                if (!callaza_sFile.Equals(string.Empty))
                {
                    // The first tab is activated and CALLAZA_ESAB is made editable and clicked
                    // before loading. The finally block moves focus to CALLAZA_EICO before
                    // disabling CALLAZA_ESAB again, so the item being disabled is not left holding
                    // focus.
                    this.CALLAZA_p_Items["CALLAZA_FSUV1"].CALLAZA_m_Click();
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = true;
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_m_Click();
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadSuvaha_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Success);
                    this.CALLAZA_p_SboForm.Freeze(true);
                    CALLAZA_Vykazy callaza_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                    
                    // The template name is read from CALLAZA_ESAB, which was just enabled.
                    // Together with the chosen path, it tells CALLAZA_Vykazy which definition to
                    // apply.
                    callaza_clsVykazy.CALLAZA_m_LoadVykaz(this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_sFile);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on every path, including when no file was chosen or the directory is
                // missing. So Freeze(false), the CALLAZA_EICO click and the CALLAZA_ESAB lock
                // happen even when nothing was frozen or loaded.
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
                this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;
                this.CALLAZA_p_SboForm.Update();
                
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Reads the parent's stored file into the form using the _VV report definition. It is
        /// called only from CALLAZA_m_LoadForm, when the parent's data source is "3".
        /// </summary>
        private void CALLAZA_m_LoadSuvahaVV()
        {
            string callaza_sReportName = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";
            try
            {
                // Unlike CALLAZA_m_LoadSuvaha, this method does not unlock CALLAZA_ESAB and uses
                // no dialog or status text. The path is the parent's CALLAZA_p_File exactly as
                // given.
                string callaza_sFile = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File;
                this.CALLAZA_p_Items["CALLAZA_FSUV1"].CALLAZA_m_Click();
                this.CALLAZA_p_SboForm.Freeze(true);
                CALLAZA_Vykazy callaza_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_clsVykazy.CALLAZA_m_LoadVykaz(this, callaza_sReportName, callaza_sFile);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Unfreezes the form and moves focus to CALLAZA_EICO on every path. Because
                // exceptions are rethrown, the caller's pane reset runs only if this method
                // returns normally.
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
                this.CALLAZA_p_SboForm.Update();
            }
        }
        /// <summary>
        /// Recalculates every field that depends on the edited item, directly or through other
        /// computed rows. A UID here has a twelve-character row key followed by one column
        /// character. The last character of the edited UID fixes the branch for the whole run: 1 or
        /// 2; 3, 4, 7 or 8; or 5, 6, 9 or a. Any other character matches no branch and queues
        /// nothing.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            ArrayList callaza_lParams = new ArrayList();
            ArrayList callaza_lTMPParams = new ArrayList();


            // Stays fixed across all passes, even though later passes handle outputs queued with
            // other column characters. This works because every lookup below finds the mapping key
            // with IndexOf inside the queued UID, which ignores the trailing column character.
            string callaza_sItemPrefix = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
            int callaza_iSloupec = 0;
            string callaza_sColOUT = "";
            string callaza_sItemRef = "";
            string callaza_sItemIn = "";
            double callaza_dValue = 0;
            string callaza_sRefOut = "";
            string callaza_sRefOutPas5 = "";
            string callaza_sVelicina = string.Empty;


            bool callaza_l_bFrozen = false;
            try
            {

                // The mapping is loaded lazily on the first edit. If loading fails,
                // callaza_i_dtValuesPSU stays null and the edit is accepted without any
                // recalculation.
                if (!callaza_i_bValuesPSU)
                {
                    this.CALLAZA_m_GetValuesPSU(this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);
                }
                if (callaza_i_dtValuesPSU != null)
                {

                    if (callaza_i_dtValuesPSU.Rows.Count > 0)
                    {

                        CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Success);

                        // Freeze(false) and the status reset also run in the catch below when a
                        // lookup throws, for example on a UID with no matching item.
                        CALLAZA_p_SboForm.Freeze(true);
                        callaza_l_bFrozen = true;
                        // The queue starts with the edited UID itself, and its dependants are
                        // found in the first pass.
                        callaza_lParams.Add(callaza_a_sItemUID);
                        // An edit in column 1 or 2 first refreshes the row's own difference,
                        // stored in 3 for company currency or 7 otherwise. For example, 1200 in
                        // column 1 and 200 in column 2 give 1000. The comparison takes the 13th
                        // character of the UID, and the row key is the first twelve characters.
                        if (callaza_a_sItemUID.Substring(12, 1) == "1" || callaza_a_sItemUID.Substring(12, 1) == "2")
                        {
                            if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                            {
                                callaza_sItemRef = callaza_a_sItemUID.Substring(0, 12);
                                callaza_dValue = this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sItemRef + "1"].CALLAZA_p_ValueConverted) - this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sItemRef + "2"].CALLAZA_p_ValueConverted);
                                CALLAZA_p_Items[callaza_sItemRef + "3"].CALLAZA_p_ValueConverted = callaza_dValue.ToString();
                            }
                            else
                            {
                                callaza_sItemRef = callaza_a_sItemUID.Substring(0, 12);
                                callaza_dValue = this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sItemRef + "1"].CALLAZA_p_ValueConverted) - this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sItemRef + "2"].CALLAZA_p_ValueConverted);
                                CALLAZA_p_Items[callaza_sItemRef + "7"].CALLAZA_p_ValueConverted = callaza_dValue.ToString();
                            }


                        }

                        // Breadth-first propagation. callaza_lTMPParams collects this pass's
                        // outputs, and the clone becomes the next pass's input. An output fed by
                        // several changed inputs is queued and recomputed once for each of them.
                        while (callaza_lParams.Count > 0)
                        {
                            // The loop repeats until a pass queues nothing, so it ends only if
                            // following outputs never leads back to a row already handled. Each
                            // pass starts with an empty output list.
                            callaza_lTMPParams.Clear();

                            foreach (object callaza_lParamValue in callaza_lParams)
                            {
                                // Both last-output markers restart empty for each queued item. A
                                // run of adjacent mapping rows with the same ItemOUT therefore
                                // fires at most once per item.
                                callaza_dValue = 0;
                                callaza_sRefOut = "";
                                callaza_sRefOutPas5 = "";
                                switch (callaza_sItemPrefix)
                                {
                                    case "1":
                                    case "2":


                                        // A queued item whose UID contains CALLAZA_E888 starts no
                                        // lookups in this branch, so the chain ends there.
                                        if (callaza_lParamValue.ToString().IndexOf("CALLAZA_E888") == -1)
                                        {

                                            // The input for column 1 sits at mapping position 4
                                            // and the input for column 2 at position 5, which is 3
                                            // plus the column number.
                                            callaza_iSloupec = Convert.ToInt16(callaza_sItemPrefix);
                                            for (int j = 0; j < callaza_i_dtValuesPSU.Rows.Count; j++)
                                            {
                                                // A mapping row fires when its input key for this
                                                // column occurs inside the queued UID and its
                                                // ItemOUT differs from the output last handled for
                                                // this item. The output is then queued with the same
                                                // column character for the next pass.
                                                if (!callaza_i_dtValuesPSU.Rows[j].ItemArray[3 + callaza_iSloupec].ToString().Equals(""))
                                                    if (callaza_lParamValue.ToString().IndexOf(callaza_i_dtValuesPSU.Rows[j].ItemArray[3 + callaza_iSloupec].ToString()) > -1)
                                                        if (callaza_i_dtValuesPSU.Rows[j].ItemArray[2].ToString() != callaza_sRefOut)
                                                        {
                                                            callaza_sColOUT = callaza_i_dtValuesPSU.Rows[j].ItemArray[2].ToString();
                                                            callaza_sRefOut = callaza_i_dtValuesPSU.Rows[j].ItemArray[2].ToString();
                                                            callaza_lTMPParams.Add(callaza_sColOUT + callaza_sItemPrefix);
                                                            callaza_dValue = 0;
                                                            // The output is rebuilt from all its inputs, not
                                                            // adjusted by the change. For example, take Akt1
                                                            // rows for CALLAZA_E010 reading CALLAZA_E001 with +,
                                                            // CALLAZA_E002 with + and CALLAZA_E003 with -. With
                                                            // 500, 300 and 100 in their column 1 items,
                                                            // CALLAZA_E0101 becomes 500 + 300 - 100 = 700.
                                                            switch (callaza_sItemPrefix)
                                                            {
                                                                case "1":
                                                                    for (int x = 0; x < callaza_i_dtValuesAkt1.Rows.Count; x++)
                                                                        if (callaza_i_dtValuesAkt1.Rows[x].ItemArray[2].ToString() == callaza_i_dtValuesPSU.Rows[j].ItemArray[2].ToString())
                                                                        {
                                                                            callaza_sItemIn = callaza_i_dtValuesAkt1.Rows[x].ItemArray[3 + callaza_iSloupec].ToString() + callaza_sItemPrefix;
                                                                            // Any sign other than + or - adds nothing. When the
                                                                            // output row is CALLAZA_E888, each + input counts by
                                                                            // its absolute value, so -40 adds 40.
                                                                            switch (callaza_i_dtValuesAkt1.Rows[x].ItemArray[3].ToString())
                                                                            {
                                                                                case "+":
                                                                                    if (callaza_i_dtValuesAkt1.Rows[x]["ItemOUT"].ToString() == "CALLAZA_E888")
                                                                                    {
                                                                                        callaza_dValue = callaza_dValue + Math.Abs(this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sItemIn].CALLAZA_p_ValueConverted));

                                                                                    }
                                                                                    else
                                                                                        callaza_dValue = callaza_dValue + this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sItemIn].CALLAZA_p_ValueConverted);
                                                                                    break;
                                                                                case "-":
                                                                                    callaza_dValue = callaza_dValue - this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sItemIn].CALLAZA_p_ValueConverted);
                                                                                    break;
                                                                            }

                                                                        }
                                                                    break;
                                                                case "2":
                                                                    for (int x = 0; x < callaza_i_dtValuesAkt2.Rows.Count; x++)
                                                                        if (callaza_i_dtValuesAkt2.Rows[x].ItemArray[2].ToString() == callaza_i_dtValuesPSU.Rows[j].ItemArray[2].ToString())
                                                                        {
                                                                            callaza_sItemIn = callaza_i_dtValuesAkt2.Rows[x].ItemArray[3 + callaza_iSloupec].ToString() + callaza_sItemPrefix;
                                                                            // Column 2 follows the same sign rules over the Akt2
                                                                            // rows, reading its inputs at position 5.
                                                                            switch (callaza_i_dtValuesAkt2.Rows[x].ItemArray[3].ToString())
                                                                            {
                                                                                case "+":
                                                                                    if (callaza_i_dtValuesAkt2.Rows[x]["ItemOUT"].ToString() == "CALLAZA_E888")
                                                                                    {

                                                                                        callaza_dValue = callaza_dValue + Math.Abs(this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sItemIn].CALLAZA_p_ValueConverted));

                                                                                    }
                                                                                    else
                                                                                        callaza_dValue = callaza_dValue + this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sItemIn].CALLAZA_p_ValueConverted);
                                                                                    break;
                                                                                case "-":
                                                                                    callaza_dValue = callaza_dValue - this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sItemIn].CALLAZA_p_ValueConverted);
                                                                                    break;
                                                                            }

                                                                        }
                                                                    break;

                                                            }
                                                            // The output is stored first, so the difference step
                                                            // below reads the new value.
                                                            CALLAZA_p_Items[callaza_sColOUT + callaza_sItemPrefix].CALLAZA_p_ValueConverted = callaza_dValue.ToString();
                                                            callaza_dValue = 0;
                                                            // For an ordinary output, column 1 minus column 2 is
                                                            // stored in 3 or 7, as for the edited row, but that
                                                            // difference item is not queued.
                                                            if (callaza_sColOUT != "CALLAZA_E888")
                                                            {

                                                                if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                                {
                                                                    callaza_dValue = this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sColOUT + "1"].CALLAZA_p_ValueConverted) - this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sColOUT + "2"].CALLAZA_p_ValueConverted);
                                                                    CALLAZA_p_Items[callaza_sColOUT + "3"].CALLAZA_p_ValueConverted = callaza_dValue.ToString();
                                                                }
                                                                else
                                                                {
                                                                    callaza_dValue = this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sColOUT + "1"].CALLAZA_p_ValueConverted) - this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sColOUT + "2"].CALLAZA_p_ValueConverted);
                                                                    CALLAZA_p_Items[callaza_sColOUT + "7"].CALLAZA_p_ValueConverted = callaza_dValue.ToString();
                                                                }



                                                            }
                                                            else
                                                            {
                                                                // For CALLAZA_E888, the difference column instead
                                                                // holds the sum of the absolute values of its +
                                                                // inputs from Akt1 in that same difference column,
                                                                // and - rows add nothing. For example, inputs of 250
                                                                // and -75 give 325.
                                                                if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                                {
                                                                    callaza_sVelicina = "3";
                                                                }
                                                                else
                                                                {
                                                                    callaza_sVelicina = "7";
                                                                }
                                                                for (int x = 0; x < callaza_i_dtValuesAkt1.Rows.Count; x++)
                                                                    if (callaza_i_dtValuesAkt1.Rows[x]["ItemOUT"].ToString() == callaza_i_dtValuesPSU.Rows[j].ItemArray[2].ToString())
                                                                    {
                                                                        callaza_sItemIn = callaza_i_dtValuesAkt1.Rows[x]["ItemINAkt1"].ToString() + callaza_sVelicina;
                                                                        if (callaza_i_dtValuesAkt1.Rows[x].ItemArray[3].ToString() == "+")
                                                                        {
                                                                            callaza_dValue = callaza_dValue + Math.Abs(this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sItemIn].CALLAZA_p_ValueConverted));
                                                                        }

                                                                    }
                                                                CALLAZA_p_Items[callaza_sColOUT + callaza_sVelicina].CALLAZA_p_ValueConverted = callaza_dValue.ToString();

                                                            }

                                                        }
                                                // Independently of the branch above, the same queued
                                                // item can also feed a passive output through
                                                // position 6. Edits in columns 1 and 2 always target
                                                // the first passive column, which is 5 in company
                                                // currency or 9 otherwise.
                                                if (callaza_i_dtValuesPSU.Rows[j].ItemArray[6].ToString() != "")
                                                    if (callaza_lParamValue.ToString().IndexOf(callaza_i_dtValuesPSU.Rows[j].ItemArray[6].ToString()) > -1)
                                                        if (callaza_i_dtValuesPSU.Rows[j].ItemArray[2].ToString() != callaza_sRefOutPas5)
                                                        {
                                                            callaza_sRefOutPas5 = callaza_i_dtValuesPSU.Rows[j].ItemArray[2].ToString();
                                                            if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                            {
                                                                callaza_sColOUT = "5";
                                                            }
                                                            else
                                                            {
                                                                callaza_sColOUT = "9";
                                                            }
                                                            // The passive output key is the row's ItemOUT plus 5
                                                            // or 9. The edited column character plays no part
                                                            // here.
                                                            callaza_sItemRef = callaza_i_dtValuesPSU.Rows[j].ItemArray[2].ToString() + callaza_sColOUT;
                                                            callaza_lTMPParams.Add(callaza_sItemRef);
                                                            callaza_dValue = 0;


                                                            for (int y = 0; y < callaza_i_dtValuesPas5.Rows.Count; y++)
                                                            {
                                                                // Every Pas5 row of this output is summed, not only
                                                                // the one that matched, so the passive total is
                                                                // rebuilt in full.
                                                                if (callaza_i_dtValuesPas5.Rows[y].ItemArray[2].ToString() == callaza_i_dtValuesPSU.Rows[j].ItemArray[2].ToString())
                                                                {

                                                                    // Characters 9 to 11 of the passive input key are
                                                                    // parsed as a number and must be digits, or Convert
                                                                    // throws. Below 65, or exactly 888, the input is
                                                                    // read from the difference column, 3 or 7. Otherwise
                                                                    // it is read from the passive column itself.
                                                                    if (Convert.ToInt16(callaza_i_dtValuesPas5.Rows[y].ItemArray[6].ToString().Substring(9, 3)) < 65 || Convert.ToInt16(callaza_i_dtValuesPas5.Rows[y].ItemArray[6].ToString().Substring(9, 3)) == 888)
                                                                    {
                                                                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                                        {
                                                                            callaza_sItemIn = callaza_i_dtValuesPas5.Rows[y].ItemArray[6].ToString() + "3";
                                                                        }
                                                                        else
                                                                        {
                                                                            callaza_sItemIn = callaza_i_dtValuesPas5.Rows[y].ItemArray[6].ToString() + "7";
                                                                        }

                                                                    }
                                                                    else
                                                                    {
                                                                        callaza_sItemIn = callaza_i_dtValuesPas5.Rows[y].ItemArray[6].ToString() + callaza_sColOUT;
                                                                    }
                                                                    // Signs work as in the Akt tables, except that
                                                                    // absolute values apply when the output is
                                                                    // CALLAZA_E999. For example, inputs of 120 and -30
                                                                    // under + give 150 there.
                                                                    switch (callaza_i_dtValuesPas5.Rows[y].ItemArray[3].ToString())
                                                                    {
                                                                        case "+":
                                                                            if (callaza_i_dtValuesPas5.Rows[y]["ItemOUT"].ToString() == "CALLAZA_E999")
                                                                            {
                                                                                callaza_dValue = callaza_dValue + Math.Abs(this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sItemIn].CALLAZA_p_ValueConverted));
                                                                            }
                                                                            else
                                                                                callaza_dValue = callaza_dValue + this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sItemIn].CALLAZA_p_ValueConverted);
                                                                            break;
                                                                        case "-":
                                                                            callaza_dValue = callaza_dValue - this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sItemIn].CALLAZA_p_ValueConverted);
                                                                            break;
                                                                    }


                                                                }

                                                            }
                                                            CALLAZA_p_Items[callaza_sItemRef].CALLAZA_p_ValueConverted = callaza_dValue.ToString();
                                                            callaza_dValue = 0;
                                                        }
                                            }
                                        }
                                        break;
                                    case "3":
                                    case "7":
                                    case "4":
                                    case "8":
                                        // Columns 3, 4, 7 and 8 always read the Akt1 mapping, with
                                        // the input at position 4. The edited column character is
                                        // appended to both the inputs and the output, and no row
                                        // difference is refreshed here.
                                        for (int j = 0; j < callaza_i_dtValuesPSU.Rows.Count; j++)
                                        {
                                            if (callaza_i_dtValuesPSU.Rows[j].ItemArray[4].ToString() != "")
                                                if (callaza_lParamValue.ToString().IndexOf(callaza_i_dtValuesPSU.Rows[j].ItemArray[4].ToString()) > -1)
                                                    if (callaza_i_dtValuesPSU.Rows[j].ItemArray[2].ToString() != callaza_sRefOut)
                                                    {

                                                        callaza_sRefOut = callaza_i_dtValuesPSU.Rows[j].ItemArray[2].ToString();
                                                        // The output keeps the edited column character, so a
                                                        // change in column 4 rebuilds only column 4 totals.
                                                        callaza_sItemRef = callaza_i_dtValuesPSU.Rows[j].ItemArray[2].ToString() + callaza_sItemPrefix;
                                                        callaza_lTMPParams.Add(callaza_sItemRef);
                                                        callaza_dValue = 0;
                                                        for (int x = 0; x < callaza_i_dtValuesAkt1.Rows.Count; x++)
                                                            if (callaza_i_dtValuesAkt1.Rows[x].ItemArray[2].ToString() == callaza_i_dtValuesPSU.Rows[j].ItemArray[2].ToString())
                                                            {
                                                                callaza_sItemIn = callaza_i_dtValuesAkt1.Rows[x].ItemArray[4].ToString() + callaza_sItemPrefix;
                                                                switch (callaza_i_dtValuesAkt1.Rows[x].ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        if (callaza_i_dtValuesAkt1.Rows[x]["ItemOUT"].ToString() == "CALLAZA_E888")
                                                                        {

                                                                            callaza_dValue = callaza_dValue + Math.Abs(this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sItemIn].CALLAZA_p_ValueConverted));

                                                                        }
                                                                        else
                                                                            callaza_dValue = callaza_dValue + this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sItemIn].CALLAZA_p_ValueConverted);
                                                                        break;
                                                                    case "-":
                                                                        callaza_dValue = callaza_dValue - this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sItemIn].CALLAZA_p_ValueConverted);
                                                                        break;
                                                                }

                                                            }
                                                        CALLAZA_p_Items[callaza_sItemRef].CALLAZA_p_ValueConverted = callaza_dValue.ToString();
                                                        callaza_dValue = 0;
                                                    }
                                            if (callaza_i_dtValuesPSU.Rows[j].ItemArray[6].ToString() != "")
                                                if (callaza_lParamValue.ToString().IndexOf(callaza_i_dtValuesPSU.Rows[j].ItemArray[6].ToString()) > -1)
                                                    if (callaza_i_dtValuesPSU.Rows[j].ItemArray[2].ToString() != callaza_sRefOutPas5)
                                                    {
                                                        callaza_sRefOutPas5 = callaza_i_dtValuesPSU.Rows[j].ItemArray[2].ToString();
                                                        // Each of these columns feeds its own passive
                                                        // column: 3 to 5, 7 to 9, 4 to 6 and 8 to a. For
                                                        // example, an edit in an item ending in 4 updates
                                                        // the passive item ending in 6.
                                                        switch (callaza_sItemPrefix)
                                                        {
                                                            case "3":
                                                                callaza_sColOUT = "5";
                                                                break;
                                                            case "7":
                                                                callaza_sColOUT = "9";
                                                                break;
                                                            case "4":
                                                                callaza_sColOUT = "6";
                                                                break;
                                                            case "8":
                                                                callaza_sColOUT = "a";
                                                                break;

                                                        }
                                                        callaza_sItemRef = callaza_i_dtValuesPSU.Rows[j].ItemArray[2].ToString() + callaza_sColOUT;
                                                        callaza_lTMPParams.Add(callaza_sItemRef);
                                                        callaza_dValue = 0;


                                                        for (int y = 0; y < callaza_i_dtValuesPas5.Rows.Count; y++)
                                                        {
                                                            if (callaza_i_dtValuesPas5.Rows[y].ItemArray[2].ToString() == callaza_i_dtValuesPSU.Rows[j].ItemArray[2].ToString())
                                                            {
                                                                // The same threshold applies as above, but inputs
                                                                // below 65 or equal to 888 are read from the edited
                                                                // column itself. For example, a key ending in 040
                                                                // gives 40, so with column 4 it reads the key plus
                                                                // 4. A key ending in 070 reads the key plus 6.
                                                                if (Convert.ToInt16(callaza_i_dtValuesPas5.Rows[y].ItemArray[6].ToString().Substring(9, 3)) < 65 || Convert.ToInt16(callaza_i_dtValuesPas5.Rows[y].ItemArray[6].ToString().Substring(9, 3)) == 888)
                                                                {
                                                                    callaza_sItemIn = callaza_i_dtValuesPas5.Rows[y].ItemArray[6].ToString() + callaza_sItemPrefix;
                                                                }
                                                                else
                                                                {
                                                                    callaza_sItemIn = callaza_i_dtValuesPas5.Rows[y].ItemArray[6].ToString() + callaza_sColOUT;
                                                                }
                                                                switch (callaza_i_dtValuesPas5.Rows[y].ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        if (callaza_i_dtValuesPas5.Rows[y]["ItemOUT"].ToString() == "CALLAZA_E999")
                                                                        {

                                                                            callaza_dValue = callaza_dValue + Math.Abs(this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sItemIn].CALLAZA_p_ValueConverted));
                                                                        }
                                                                        else
                                                                            callaza_dValue = callaza_dValue + this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sItemIn].CALLAZA_p_ValueConverted);
                                                                        break;
                                                                    case "-":
                                                                        callaza_dValue = callaza_dValue - this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sItemIn].CALLAZA_p_ValueConverted);
                                                                        break;
                                                                }


                                                            }

                                                        }
                                                        CALLAZA_p_Items[callaza_sItemRef].CALLAZA_p_ValueConverted = callaza_dValue.ToString();
                                                        callaza_dValue = 0;
                                                    }
                                        }
                                        break;
                                    case "5":
                                    case "6":
                                    case "9":
                                    case "a":
                                        // Passive edits propagate only through the Pas5 table. A
                                        // row fires when its position 6 input occurs in the queued
                                        // UID, and its output is queued with the same passive
                                        // column character.
                                        for (int y = 0; y < callaza_i_dtValuesPas5.Rows.Count; y++)
                                        {
                                            if (callaza_i_dtValuesPas5.Rows[y].ItemArray[6].ToString() != "")
                                                if (callaza_lParamValue.ToString().IndexOf(callaza_i_dtValuesPas5.Rows[y].ItemArray[6].ToString()) > -1)
                                                    if (callaza_i_dtValuesPas5.Rows[y].ItemArray[2].ToString() != callaza_sRefOutPas5)
                                                    {
                                                        callaza_sRefOutPas5 = callaza_i_dtValuesPas5.Rows[y].ItemArray[2].ToString();
                                                        callaza_sItemRef = callaza_i_dtValuesPas5.Rows[y].ItemArray[2].ToString() + callaza_sItemPrefix;
                                                        callaza_lTMPParams.Add(callaza_sItemRef);
                                                        callaza_dValue = 0;


                                                        for (int j = 0; j < callaza_i_dtValuesPas5.Rows.Count; j++)
                                                        {
                                                            if (callaza_i_dtValuesPas5.Rows[j].ItemArray[2].ToString() == callaza_i_dtValuesPas5.Rows[y].ItemArray[2].ToString())
                                                            {

                                                                // Inputs below 65 or equal to 888 are read from the
                                                                // column that feeds this passive column (5 from 3, 6
                                                                // from 4, 9 from 7, a from 8). All other inputs are
                                                                // read from the passive column itself. So one
                                                                // passive total can combine amounts and other
                                                                // passive totals.
                                                                if (Convert.ToInt16(callaza_i_dtValuesPas5.Rows[j].ItemArray[6].ToString().Substring(9, 3)) < 65 || Convert.ToInt16(callaza_i_dtValuesPas5.Rows[j].ItemArray[6].ToString().Substring(9, 3)) == 888)
                                                                {
                                                                    switch (callaza_sItemPrefix)
                                                                    {
                                                                        case "5":
                                                                            callaza_sItemIn = callaza_i_dtValuesPas5.Rows[j].ItemArray[6].ToString() + "3";
                                                                            break;
                                                                        case "6":
                                                                            callaza_sItemIn = callaza_i_dtValuesPas5.Rows[j].ItemArray[6].ToString() + "4";
                                                                            break;
                                                                        case "9":
                                                                            callaza_sItemIn = callaza_i_dtValuesPas5.Rows[j].ItemArray[6].ToString() + "7";
                                                                            break;
                                                                        case "a":
                                                                            callaza_sItemIn = callaza_i_dtValuesPas5.Rows[j].ItemArray[6].ToString() + "8";
                                                                            break;
                                                                    }

                                                                }
                                                                else
                                                                {
                                                                    callaza_sItemIn = callaza_i_dtValuesPas5.Rows[j].ItemArray[6].ToString() + callaza_sItemPrefix;
                                                                }
                                                                switch (callaza_i_dtValuesPas5.Rows[j].ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        if (callaza_i_dtValuesPas5.Rows[j]["ItemOUT"].ToString() == "CALLAZA_E999")
                                                                        {
                                                                            callaza_dValue = callaza_dValue + Math.Abs(this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sItemIn].CALLAZA_p_ValueConverted));
                                                                        }
                                                                        else
                                                                            callaza_dValue = callaza_dValue + this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sItemIn].CALLAZA_p_ValueConverted);
                                                                        break;
                                                                    case "-":
                                                                        callaza_dValue = callaza_dValue - this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_sItemIn].CALLAZA_p_ValueConverted);
                                                                        break;
                                                                }


                                                            }

                                                        }
                                                        // Written once, after all of the output's Pas5 rows
                                                        // have been summed. The output has already joined
                                                        // the queue for the next pass.
                                                        CALLAZA_p_Items[callaza_sItemRef].CALLAZA_p_ValueConverted = callaza_dValue.ToString();
                                                        callaza_dValue = 0;
                                                    }
                                        }
                                        break;

                                }

                            }
                            callaza_lParams.Clear();
                            // The next pass runs on a copy, because callaza_lTMPParams is cleared
                            // at the start of each pass.
                            callaza_lParams = (ArrayList)callaza_lTMPParams.Clone();
                        }
                        // Reached only when the mapping has rows. With an empty or missing
                        // mapping, the form is never frozen and the edit changes no other field.
                        CALLAZA_p_SboForm.Freeze(false);
                        callaza_l_bFrozen = false;
                        // Update after unfreezing redraws the form once with every value written
                        // during the passes.
                        CALLAZA_p_SboForm.Update();
                        CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);

                    }
                }

            }
            catch (Exception ex)
            {
                // The flag is false when the failure came before the freeze, for example during
                // the mapping load, so the form is unfrozen only if this call froze it.
                if (callaza_l_bFrozen)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
                throw ex;
            }
        }
        #endregion

    }
}
