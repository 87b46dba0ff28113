/*
 * Displays the figures from the first result row of a parent CALLAZA_FDPSUV form in items named
 * after its columns, and keeps that row, a header hashtable and a caption table in step with every
 * edit. Edits to E0, E1, E8 or E9 items go to CALLAZA_m_PrepocetHodnot. That method reads
 * definition tables built by CALLAZA_m_GetValuesPSU from a stored procedure and rewrites dependent
 * total items pass by pass. Other edits and combo choices update the header hashtable or the row
 * directly. CALLAZA_BPRNT hands the row, the header table and the captions to
 * CALLAZA_TlacSuvahaROPO, while CALLAZA_BUS, CALLAZA_BUPO and CALLAZA_BNS use CALLAZA_Vykazy to
 * write the items to XML or fill them from a file, after which the loaded values are copied back
 * into the row. CALLAZA_m_LoadForm has to run first, because it sets the parent-derived flags, the
 * directories and the row reference that the other paths use.
 */
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using System;
using System.Collections;
using System.Data;
using System.IO.Compression;
using System.Xml.Schema;
using SAPbouiCOM;
using SAPbobsCOM;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using DataTable = System.Data.DataTable;
using DataRow = System.Data.DataRow;
using DataColumn = System.Data.DataColumn;




namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Balance sheet form opened from a CALLAZA_FDPSUV parent. It shows the figures in the parent's
    /// result row and recalculates total rows from a definition table loaded by a stored procedure.
    /// It can print the sheet, save it as an XML filing, or load a saved filing back into the items
    /// and the result row.
    /// </summary>
    public class CALLAZA_FDSUVRP : CALLAZA_Form
    {
        /// <summary>
        /// Add-on given to the constructor. CALLAZA_p_AddOn returns it and CALLAZA_p_Bussiness
        /// reads through it, so every status text, message box and stored procedure call here
        /// depends on it being set.
        /// </summary>
        private CALLAZA_AddOn           callaza_i_clsAddOn;

        /// <summary>
        /// Set once CALLAZA_m_GetValuesPSU has loaded the definition tables without error. It stays
        /// false after an error, so the next edit tries the stored procedure again.
        /// </summary>
        private bool                callaza_i_bValuesPSU        = false;
        /// <summary>
        /// Copied from the parent's CALLAZA_p_Zaokruhlovanie in CALLAZA_m_LoadForm. While it is
        /// false, pressing CALLAZA_BPRNT first asks a yes/no question and prints only on the first
        /// button. While it is true, printing starts at once. Saving and loading are also locked in
        /// CALLAZA_m_LoadForm when the parent's flag is false.
        /// </summary>
        private bool                callaza_i_bZaokruhlovanie   = false;
        /// <summary>
        /// Full result of the stored procedure, one row per definition line. The sums read its
        /// columns by position. Index 2 is compared with ItemOUT values and names the output row.
        /// Index 3 carries the sign "+" or "-". Index 4 or 5 is picked as 3 plus the edited column
        /// digit 1 or 2, and index 6 is used for pasiva rows.
        /// </summary>
        private DataTable           callaza_i_dtValuesPSU       = null;
        /// <summary>
        /// Same schema as callaza_i_dtValuesPSU, keeping the first row of each run of equal index-2
        /// values. It is read only when deciding which E0, E1 and E9 items to enable in
        /// CALLAZA_m_LoadForm.
        /// </summary>
        private DataTable           callaza_i_dtDistinctPSU     = null;
        /// <summary>
        /// Definition rows whose ItemINAkt1 is not empty. It feeds the column 1 aktiva totals, the
        /// second currency total written for every column 1 or 2 edit, and the aktiva totals for
        /// edits in columns 3, 4, 7 and 8.
        /// </summary>
        private DataTable           callaza_i_dtValuesAkt1      = null;
        /// <summary>
        /// Definition rows whose ItemINAkt2 is not empty. It is read only when the edited item ends
        /// in 2.
        /// </summary>
        private DataTable           callaza_i_dtValuesAkt2      = null;
        /// <summary>
        /// Definition rows whose ItemINPas5 is not empty. Every pasiva total in the recalculation
        /// is summed from these rows, whatever column was edited.
        /// </summary>
        private DataTable           callaza_i_dtValuesPas5      = null;
        /// <summary>
        /// Scratch holder for localized texts, fetched just before they go into a message box, an
        /// item or a caption. No later code depends on the value it held before.
        /// </summary>
        private String              callaza_i_sErrMsg           = String.Empty;
        /// <summary>
        /// Reference to row 0 of the parent's CALLAZA_p_ResultSuvaha table, not a copy, so every
        /// write here also changes the parent's table. It stays null when there is no recognised
        /// parent or the parent's table has no rows.
        /// </summary>
        private DataRow             callaza_i_drResultSuvaha    = null;
        /// <summary>
        /// Template and output folders read from the add-on at load. Both are passed to
        /// CALLAZA_Vykazy whenever the items are saved as XML.
        /// </summary>
        private string              callaza_i_TemplateDir       = "";
        private string              callaza_i_OutputDir         = "";
        /// <summary>
        /// Maps a three-character row code in Riadok to a label caption in Popis. It is filled once
        /// in CALLAZA_m_LoadForm and passed to the printer together with the result row.
        /// </summary>
        private DataTable           callaza_i_dtPopisy          = null;
        /// <summary>
        /// Header values keyed by item UID, filled in CALLAZA_m_LoadForm and updated by edits and
        /// combo choices. A UID present here is treated as a header item, so its edits never reach
        /// the result row.
        /// </summary>
        private Hashtable           callaza_i_htPrvaStrana      = new Hashtable();
        /// <summary>
        /// Set only by CALLAZA_m_SettingParentForms. It stays null for any other parent type.
        /// </summary>
        private CALLAZA_FDPSUV          callaza_i_clsFDPSUV         = null;

        #region Constructor

        /// <summary>
        /// The base constructor runs first. The parent is then resolved, because every later load
        /// and recalculation reads it, and only after that is the empty caption table created with
        /// its two string columns.
        /// </summary>
        public CALLAZA_FDSUVRP(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject)
        : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn      = callaza_a_clsAddOn;
            CALLAZA_m_SettingParentForms();
            callaza_i_dtPopisy = new DataTable("Popisy");
            callaza_i_dtPopisy.Columns.Add("Riadok", typeof(String));
            callaza_i_dtPopisy.Columns.Add("Popis", typeof(String));
            callaza_i_dtPopisy.PrimaryKey = new DataColumn[]{ callaza_i_dtPopisy.Columns["Riadok"]};
        }

        /// <summary>
        /// Only a parent whose runtime type name matches exactly is kept. With any other parent, or
        /// none, CALLAZA_p_ParentFormFDPSUV stays null and CALLAZA_m_LoadForm fills nothing.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                // FullName includes the namespace, so a subclass of CALLAZA_FDPSUV, or a type with
                // the same short name in another namespace, does not match and is ignored.
                String lc_TypeName = CALLAZA_p_ParentObject.GetType().FullName;
                switch (lc_TypeName)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPSUV":
                        callaza_i_clsFDPSUV = (CALLAZA_FDPSUV)CALLAZA_p_ParentObject;
                        break;
                }
            }
        }

        #endregion

        #region Properties

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }
        /// <summary>
        /// Null unless the parent passed to the constructor was exactly a CALLAZA_FDPSUV.
        /// </summary>
        public CALLAZA_FDPSUV CALLAZA_p_ParentFormFDPSUV
        {
            get
            {
                return callaza_i_clsFDPSUV;
            }
        }

        #endregion

        #region Base Override

        /// <summary>
        /// Items, flags and the result row reference are set from the parent before the base load
        /// handler runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Nacitanie dat do komponentov formulara
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        #endregion

        #region Event Handles

        /// <summary>
        /// Folder items CALLAZA_FSUV1 to CALLAZA_FSUV8 set the form's PaneLevel to their own digit,
        /// which selects the pane whose items are shown. Other items pass straight through to the
        /// base.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FSUV1":
                        CALLAZA_p_SboForm.PaneLevel         = 1;
                        break;
                    case "CALLAZA_FSUV2":
                        CALLAZA_p_SboForm.PaneLevel         = 2;
                        break;
                    case "CALLAZA_FSUV3":
                        CALLAZA_p_SboForm.PaneLevel         = 3;
                        break;
                    case "CALLAZA_FSUV4":
                        CALLAZA_p_SboForm.PaneLevel         = 4;
                        break;
                    case "CALLAZA_FSUV5":
                        CALLAZA_p_SboForm.PaneLevel         = 5;
                        break;
                    case "CALLAZA_FSUV6":
                        CALLAZA_p_SboForm.PaneLevel         = 6;
                        break;
                    case "CALLAZA_FSUV7":
                        CALLAZA_p_SboForm.PaneLevel         = 7;
                        break;
                    case "CALLAZA_FSUV8":
                        CALLAZA_p_SboForm.PaneLevel         = 8;
                        break;
                }
            }
            catch (Exception ex)
            {
                // An error is shown in a one-button message box and not passed on. The finally
                // block still calls the base, which is the only place BubbleEvent gets assigned.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message,1,"","","");
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Runs the button actions in the BeforeAction false phase. Printing is the only action
        /// with a confirmation step, and the base handler is called after whichever action ran.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BPRNT":
                    // Starts at 1 so that, with rounding on, the question is skipped and printing
                    // goes ahead. With rounding off, the user's answer replaces it, and only the
                    // first button, labelled with CALLAZA_p_MessageYes, leads to printing.
                    int lc_iMsgBox = 1;
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        callaza_i_sErrMsg   = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        lc_iMsgBox      = CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo,"");                        
                    }
                    if (lc_iMsgBox == 1)
                    {
                        CALLAZA_m_PrintSuvaha();
                    }
                    break;
                case "CALLAZA_BUS":
                    // Saves with the template named in CALLAZA_ESAB.
                    CALLAZA_m_SaveSuvaha();
                    break;
                case "CALLAZA_BNS":
                    // Opens a file dialog and loads the chosen XML back into the items and the
                    // row.
                    CALLAZA_m_LoadSuvaha();
                    break;                 
                case "CALLAZA_BUPO":
                    // Saves with the CALLAZA_ESAB template name followed by _VV.
                    CALLAZA_m_SaveSuvahaVV();
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Only changed items are handled. A UID containing E0, E1, E8 or E9 anywhere triggers
        /// recalculation, which also stores the value in the result row. Other UIDs go to the
        /// header table when they are listed there, or else into the result row column of the same
        /// name.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemChanged)
            {
                if (pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1 // 1.strana
                    || pVal.ItemUID.IndexOf("CALLAZA_E1", 0) > -1
                    || pVal.ItemUID.IndexOf("CALLAZA_E8", 0) > -1
                    || pVal.ItemUID.IndexOf("CALLAZA_E9", 0) > -1)
                {
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
                else
                {
                    // The header table has keys only after CALLAZA_m_LoadForm has filled it from
                    // the parent.
                    if (callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
                    {
                        // The edited header text replaces the stored value; the result row is not
                        // touched.
                        callaza_i_htPrvaStrana[pVal.ItemUID] = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
                    }
                    else
                    {
                        // Stores CALLAZA_p_Value as entered, while the recalculation path stores
                        // CALLAZA_p_ValueConverted. The DataRow indexer throws when the row has no
                        // column with this name.
                        callaza_i_drResultSuvaha[pVal.ItemUID] = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
                    }
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Combo changes are recorded only for items already in the header table. Any other combo
        /// is left to the base handler.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemChanged)
            {
                if (callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
                {
                    switch (pVal.ItemUID)
                    {
                        case "CALLAZA_CR":
                            // Stores the LR label text without its first character, followed by
                            // the selected value. For example, a caption "#AB" and a value "C"
                            // give "ABC". An empty caption makes Substring(1) throw.
                            callaza_i_htPrvaStrana["CALLAZA_CR"] = CALLAZA_p_Items["CALLAZA_LR"].CALLAZA_p_SboStaticText.Caption.Substring(1) + CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value;
                            break;
                        case "CALLAZA_CRZ":
                            // Same rule as CALLAZA_CR, built from label CALLAZA_LRZ and combo
                            // CALLAZA_CRZ.
                            callaza_i_htPrvaStrana["CALLAZA_CRZ"] = CALLAZA_p_Items["CALLAZA_LRZ"].CALLAZA_p_SboStaticText.Caption.Substring(1) + CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value;
                            break;
                        default:
                            // Other header combos, such as CALLAZA_CD and CALLAZA_CM, store the
                            // description text shown rather than the value key.
                            callaza_i_htPrvaStrana[pVal.ItemUID] = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ComboDescription;
                            break;
                    }
                }
            }

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region Internal Functions

        /// <summary>
        /// Vykona nacitanie Definicneho suboru vykazu
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // Passes false for all six toolbar flags of the base helper before any item is
                // filled.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                callaza_i_TemplateDir       = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputDir         = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath; 

                // Without a recognised parent nothing below runs. The items keep their form
                // defaults, both the header table and the caption table stay empty, and the result
                // row stays null.
                if (CALLAZA_p_ParentFormFDPSUV != null)
                {
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value                     = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha;
                    callaza_i_bZaokruhlovanie                                   = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie;
                    // With rounding off, CALLAZA_EOM2 shows a localized notice and is locked
                    // together with CALLAZA_EULC. Its text is recorded in the header table further
                    // down.
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        callaza_i_sErrMsg                                       = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_01");
                        CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value                 = callaza_i_sErrMsg;
                        CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                        CALLAZA_m_SwitchItemEnable("CALLAZA_EULC", false);
                    }


                    // CALLAZA_CMO and CALLAZA_CRO copy the parent's CALLAZA_CMOD and CALLAZA_CROD,
                    // and the same values go into the header table for printing.
                    CALLAZA_p_Items["CALLAZA_CMO"].CALLAZA_p_Value                      = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value;
                    callaza_i_htPrvaStrana.Add("CALLAZA_CMO", CALLAZA_p_Items["CALLAZA_CMO"].CALLAZA_p_Value);
                    CALLAZA_p_Items["CALLAZA_CRO"].CALLAZA_p_Value                      = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value;
                    callaza_i_htPrvaStrana.Add("CALLAZA_CRO", CALLAZA_p_Items["CALLAZA_CRO"].CALLAZA_p_Value);
                    // The fetched text becomes the prefix of CALLAZA_EODD. The parent's
                    // CALLAZA_p_iTypOdDo value of 1, 2 or 3 picks which parent option button
                    // caption follows it. Any other value leaves CALLAZA_EODD as it was, but it is
                    // still recorded below.
                    callaza_i_sErrMsg                                           = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_02");
                    switch (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_iTypOdDo)
                    {
                        case 1:
                            CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value              = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 2:
                            CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value              = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_ODOK"].CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 3:
                            CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value              = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_ODPH"].CALLAZA_p_SboOptionButton.Caption;
                            break;
                    }

                    // Hashtable.Add throws on a key that is already present, so this block can run
                    // only once per form instance. CD, CM and CR start empty and are filled when
                    // their combos change. CRZ is built the same way as in the combo handler.
                    callaza_i_htPrvaStrana.Add("CALLAZA_EODD", CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value);
                    callaza_i_htPrvaStrana.Add("CALLAZA_CD", "");
                    callaza_i_htPrvaStrana.Add("CALLAZA_CM", "");
                    callaza_i_htPrvaStrana.Add("CALLAZA_CR", "");
                    callaza_i_htPrvaStrana.Add("CALLAZA_EOM2", CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value);
                    callaza_i_htPrvaStrana.Add("CALLAZA_EMA", CALLAZA_p_Items["CALLAZA_EMA"].CALLAZA_p_Value);
                    callaza_i_htPrvaStrana.Add("CALLAZA_CDZ", CALLAZA_p_Items["CALLAZA_CDZ"].CALLAZA_p_Value);
                    callaza_i_htPrvaStrana.Add("CALLAZA_CMZ", CALLAZA_p_Items["CALLAZA_CMZ"].CALLAZA_p_Value);
                    callaza_i_htPrvaStrana.Add("CALLAZA_CRZ", CALLAZA_p_Items["CALLAZA_LRZ"].CALLAZA_p_SboStaticText.Caption.Substring(1) + CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value);
                    callaza_i_htPrvaStrana.Add("CALLAZA_CPF", CALLAZA_p_Items["CALLAZA_CPF"].CALLAZA_p_Value);

                    // The CALLAZA_LZAO label text is replaced by a localized one only when the
                    // parent reports rounding off.
                    if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                    {
                        CALLAZA_p_Items["CALLAZA_LZAO"].CALLAZA_p_SboStaticText.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_03");
                    }
                    // At load time, definitions are fetched only when the parent allows updates;
                    // otherwise the first recalculation fetches them. The row reference is taken
                    // after the fetch, and only when the parent's table has at least one row.
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha != null && CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows.Count > 0)
                    {
                        if ((!callaza_i_bValuesPSU) && CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                        {
                            CALLAZA_m_GetValuesPSU(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);
                        }
                        callaza_i_drResultSuvaha                                = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows[0];

                        // Each result column that has an item with the same UID fills that item
                        // through CALLAZA_p_ValueConverted. Columns without such an item stay only
                        // in the row.
                        foreach (DataColumn ldc_Column in callaza_i_drResultSuvaha.Table.Columns)
                        {
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(ldc_Column.ColumnName))
                            {
                                CALLAZA_p_Items[ldc_Column.ColumnName].CALLAZA_p_ValueConverted = callaza_i_drResultSuvaha[ldc_Column.ColumnName].ToString();
                                // Only E0, E1 and E9 columns get the enabling, caption and
                                // visibility handling below. E8 columns are filled but otherwise
                                // keep the state the form defines.
                                if ((ldc_Column.ColumnName.IndexOf("CALLAZA_E0", 0) > -1) || (ldc_Column.ColumnName.IndexOf("CALLAZA_E1", 0) > -1) || (ldc_Column.ColumnName.IndexOf("CALLAZA_E9", 0) > -1))
                                {
                                    //Vlozenie do DataRable - Nacitanie popisov (pomenovania) aktualnych riadkov
                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                                    {
                                        // With "Y", every E0, E1 or E9 item is enabled. Otherwise
                                        // an item is enabled only when no distinct definition row
                                        // has its first twelve characters as ItemOUT and its 13th
                                        // character is neither 3 nor 7. Items whose 13th
                                        // character is 3 or 7 stay locked because those items are
                                        // filled by recalculation.
                                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                        {
                                            CALLAZA_p_Items[ldc_Column.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                        }
                                        else
                                        {
                                            if (callaza_i_dtDistinctPSU != null && callaza_i_dtDistinctPSU.Rows.Count > 0 && callaza_i_dtDistinctPSU.Select("ItemOUT ='" + ldc_Column.ColumnName.Substring(0, 12) + "'").Length == 0 && ldc_Column.ColumnName.Substring(12, 1) != "3" && ldc_Column.ColumnName.Substring(12, 1) != "7")
                                            {
                                                CALLAZA_p_Items[ldc_Column.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                            }
                                        }
                                    }
                                    // A caption is recorded once for each row, from the item
                                    // ending in 1 or in 5. The row code is the three characters
                                    // starting at index 9, and the caption comes from label
                                    // "CALLAZA_L" plus that code. A second column of the same row
                                    // ending in 1 or 5 would add a duplicate key and throw.
                                    if ((ldc_Column.ColumnName.IndexOf("1", (ldc_Column.ColumnName.Length - 1)) > -1) || (ldc_Column.ColumnName.IndexOf("5", (ldc_Column.ColumnName.Length - 1)) > -1))
                                    {
                                        string lc_Riadok = ldc_Column.ColumnName.Substring(9, 3);
                                        DataRow lc_drPopis = callaza_i_dtPopisy.NewRow();
                                        lc_drPopis["Riadok"] = lc_Riadok;
                                        lc_drPopis["Popis"] = CALLAZA_p_Items["CALLAZA_L" + lc_Riadok].CALLAZA_p_SboStaticText.Caption;
                                        callaza_i_dtPopisy.Rows.Add(lc_drPopis);
                                    }
                                    // Visible pre firemnu € - dlzka col je v systemovej mene 170 pre a 251 pre pasivum
                                    // Visible pre systemovu € - dlzka col je 170 pre aktivum a 251 pre pasivum
                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                    { 
                                        switch (ldc_Column.ColumnName.Substring(ldc_Column.ColumnName.Length - 1, 1))
                                        {
                                            case "3":
                                            case "4":
                                                CALLAZA_p_Items[ldc_Column.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                                {
                                                    CALLAZA_p_Items[ldc_Column.ColumnName].CALLAZA_p_SboItem.Width = 170;
                                                }
                                                continue;
                                            case "5":
                                            case "6":
                                                CALLAZA_p_Items[ldc_Column.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                                {
                                                    CALLAZA_p_Items[ldc_Column.ColumnName].CALLAZA_p_SboItem.Width = 251;
                                                }
                                                continue;
                                        }
                                    }
                                    // Columns 7 and 8 are shown, and when CALLAZA_p_FiremnaMena is
                                    // false they move 86 left and get width 170. Columns 9 and a
                                    // move 126 left and get width 251 under the same condition.
                                    // Columns ending in other characters keep the form's layout.
                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                    {
                                        switch (ldc_Column.ColumnName.Substring(ldc_Column.ColumnName.Length - 1, 1))
                                        {  
                                            case "7":
                                            case "8":
                                                CALLAZA_p_Items[ldc_Column.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    CALLAZA_p_Items[ldc_Column.ColumnName].CALLAZA_p_SboItem.Left = CALLAZA_p_Items[ldc_Column.ColumnName].CALLAZA_p_SboItem.Left - 86;
                                                    CALLAZA_p_Items[ldc_Column.ColumnName].CALLAZA_p_SboItem.Width = 170;
                                                }
                                                continue;
                                            case "9":
                                            case "a":
                                                CALLAZA_p_Items[ldc_Column.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    CALLAZA_p_Items[ldc_Column.ColumnName].CALLAZA_p_SboItem.Left = CALLAZA_p_Items[ldc_Column.ColumnName].CALLAZA_p_SboItem.Left - 126;
                                                    CALLAZA_p_Items[ldc_Column.ColumnName].CALLAZA_p_SboItem.Width = 251;
                                                }
                                                continue;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // CALLAZA_BUPO, CALLAZA_BUS and CALLAZA_BNS are locked when the parent shows
                    // CALLAZA_p_SystemovaMena or has rounding off. CALLAZA_BPRNT is locked only
                    // for CALLAZA_p_SystemovaMena.
                    if ((CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena) || (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie))
                    {
                        CALLAZA_p_Items["CALLAZA_BUPO"].CALLAZA_p_SboItem.Enabled = false;
                        CALLAZA_p_Items["CALLAZA_BUS"].CALLAZA_p_SboItem.Enabled = false;
                        CALLAZA_p_Items["CALLAZA_BNS"].CALLAZA_p_SboItem.Enabled = false;
                    }

                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                    {
                        CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
                    }

                    // The CALLAZA_EM items follow the same rules as the row columns. With both
                    // flags, all eight are shown unmoved. With only CALLAZA_p_SystemovaMena, the
                    // x2 items are shown, shifted and resized. With only CALLAZA_p_FiremnaMena,
                    // the x1 items are shown and resized. With neither flag, none are shown.
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena && CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                    {
                        CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;
                    }
                    else
                    {
                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                        {
                            CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;

                            // The x2 items of the 3 and 4 groups move 86 left and the 5 and 6
                            // groups move 126 left, matching the shifts applied to the row
                            // columns.
                            CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Left = CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Left - 86;
                            CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Width = 170;

                            CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Left = CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Left - 86;
                            CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Width = 170;

                            CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Left = CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Left - 126;
                            CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Width = 251;

                            CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Left = CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Left - 126;
                            CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Width = 251;
                        }
                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                        {
                            CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Visible = true;

                            // The x1 items are resized but keep their left position, as their
                            // row-column counterparts do.
                            CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Width = 170;
                            CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Width = 170;
                            CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Width = 251;
                            CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Width = 251;
                        }
                    }

                    // When the parent's CALLAZA_p_UdajePO is "3" and it names a file, that file is
                    // loaded at once with the _VV template. This relies on
                    // callaza_i_drResultSuvaha having been set above.
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_UdajePO == "3" && !CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File.Equals(String.Empty))
                    {
                        CALLAZA_m_LoadSuvahaVV();
                    }
                    // The form ends on pane 1, whichever pane the load left selected.
                    CALLAZA_p_SboForm.PaneLevel = 1;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Runs the definition stored procedure for the given template and splits its result into
        /// the distinct table and the three input-column tables. On an error result it shows the
        /// description and leaves callaza_i_bValuesPSU false and the tables as they were, which can
        /// be null, so callers must check them.
        /// </summary>
        private void CALLAZA_m_GetValuesPSU(string callaza_a_sTemplateSuvaha)
        {
            try
            {
                ArrayList       lc_alParameters = new ArrayList();
                lc_alParameters.Add(callaza_a_sTemplateSuvaha);

                // Volanie stored procedury - jej rozsah je podla udaja Pod povinnost a vybraného RO vs PO
                CALLAZA_ResultSP lc_rsResult = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_Suvaha2003sk_1_Ptab", lc_alParameters,false);

                if (!lc_rsResult.CALLAZA_p_IsError)
                {
                    callaza_i_dtValuesPSU = lc_rsResult.CALLAZA_p_ResultTable;
                    // Clone copies only the columns, so each derived table starts empty with the
                    // full table's schema.
                    callaza_i_dtDistinctPSU = callaza_i_dtValuesPSU.Clone();
                    string lc_sItemRow = "";
                    DataRow[] lc_drRows = callaza_i_dtValuesPSU.Select();
                    // A row is imported only when its index-2 value differs from the previous
                    // row's. Values A, A, B, A give three rows: A, B, A. The result is distinct
                    // only if the procedure returns rows grouped by that column.
                    for (int i = 0; i < lc_drRows.Length; i++)
                    {
                        if (lc_sItemRow != lc_drRows[i].ItemArray[2].ToString())
                        {
                            callaza_i_dtDistinctPSU.ImportRow(lc_drRows[i]);
                            lc_sItemRow = lc_drRows[i].ItemArray[2].ToString();
                        }
                    }
                      
                    callaza_i_dtValuesAkt1 = callaza_i_dtValuesPSU.Clone();
                    // ImportRow copies each selected row into the cloned table, so the subsets
                    // keep the full table's row order but hold separate row objects.
                    lc_drRows = callaza_i_dtValuesPSU.Select("ItemINAkt1 <> ''");
                    for (int i = 0; i < lc_drRows.Length; i++)
                    {
                        callaza_i_dtValuesAkt1.ImportRow(lc_drRows[i]);
                    }
                    callaza_i_dtValuesAkt2 = callaza_i_dtValuesPSU.Clone();
                    lc_drRows = callaza_i_dtValuesPSU.Select("ItemINAkt2 <> ''");
                    for (int i = 0; i < lc_drRows.Length; i++)
                    {
                        callaza_i_dtValuesAkt2.ImportRow(lc_drRows[i]);
                    }
                    callaza_i_dtValuesPas5 = callaza_i_dtValuesPSU.Clone();
                    lc_drRows = callaza_i_dtValuesPSU.Select("ItemINPas5 <> ''");
                    for (int i = 0; i < lc_drRows.Length; i++)
                    {
                        callaza_i_dtValuesPas5.ImportRow(lc_drRows[i]);
                    }

                    // Set last, so an exception while splitting leaves it false and the next edit
                    // runs the procedure again.
                    callaza_i_bValuesPSU = true;
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(lc_rsResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Shows a status text, then passes the result row, the header table and the caption table
        /// to CALLAZA_TlacSuvahaROPO. The finally block clears the status bar even when printing
        /// throws.
        /// </summary>
        private void CALLAZA_m_PrintSuvaha()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacSuvahaROPO lc_clsTlacSuvahaRO = new CALLAZA_TlacSuvahaROPO(CALLAZA_p_Bussiness);
                lc_clsTlacSuvahaRO.CALLAZA_m_TlacSuvahaROPO(callaza_i_drResultSuvaha, callaza_i_htPrvaStrana, callaza_i_dtPopisy);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }
        
        /// <summary>
        /// Writes the form's items as an XML report, using the template named in CALLAZA_ESAB and
        /// the folders stored at load. The status text is cleared in the finally block.
        /// </summary>
        private void CALLAZA_m_SaveSuvaha()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_SaveSuvaha_01"), SAPbouiCOM.BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy lc_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                lc_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Saves using the template name with "_VV" added. Unlike CALLAZA_m_SaveSuvaha, this shows
        /// no status text.
        /// </summary>
        private void CALLAZA_m_SaveSuvahaVV()
        {
            // With CALLAZA_ESAB holding "T", the template passed on is "T_VV". The folders are the
            // same as for CALLAZA_m_SaveSuvaha.
            string lc_SablonaVV = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";

            try
            {
                CALLAZA_Vykazy lc_clsVykazyVV = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                lc_clsVykazyVV.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, lc_SablonaVV, callaza_i_TemplateDir, callaza_i_OutputDir);
            }
            catch (Exception ex)
            {
                throw ex;
            }            
        }

        /// <summary>
        /// Asks for an XML file and loads it into the form's items through the CALLAZA_ESAB
        /// template. Then every item whose UID is a result column is copied into
        /// callaza_i_drResultSuvaha, so that printing and later edits see the loaded figures.
        /// </summary>
        private void CALLAZA_m_LoadSuvaha()
        {
            string lc_OutputDir = string.Empty;
            string lc_File      = string.Empty;

            try
            {
                // An empty configured output directory falls back to the add-on's reports folder.
                // A configured directory must exist; otherwise a message names it and no file is
                // chosen.
                lc_OutputDir    = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                if (lc_OutputDir.Equals(string.Empty))
                {
                    lc_File     = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath,
                                    CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml",
                                    "xml", null);
                }
                else if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(lc_OutputDir))
                {
                    lc_File     = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(lc_OutputDir + "\\",
                                    CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml",
                                    "xml", null);
                }
                else
                {
                    callaza_i_sErrMsg   = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                    // %par1% in the localized text is replaced by the missing directory path.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", lc_OutputDir),1,"","","");
                }

                // An empty file name, from a cancelled dialog or a missing directory, skips the
                // load, but the finally block still runs.
                if (!(lc_File.Equals(string.Empty)))
                {
                    // Pane 1 is selected and CALLAZA_ESAB is enabled and clicked before the load.
                    // The finally block moves focus to CALLAZA_EICO and locks CALLAZA_ESAB again.
                    CALLAZA_p_Items["CALLAZA_FSUV1"].CALLAZA_m_Click();
                    // Pri importe sa neda template polozka ekvivalentne nastavit
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_m_Click();                    
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadSuvaha_01"), SAPbouiCOM.BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
                    // Freezing stops redraws while many items change. The finally block unfreezes
                    // the form and calls Update, even when no file was loaded.
                    CALLAZA_p_SboForm.Freeze(true);

                    CALLAZA_Vykazy lc_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                    lc_clsVykazy.CALLAZA_m_LoadVykaz(this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, lc_File);

                    // Only result columns are refreshed from the loaded items, in converted form.
                    // This loop leaves the header table as it was.
                    foreach (CALLAZA_Item ldfx_Item in CALLAZA_p_Items)
                    {
                        if (callaza_i_drResultSuvaha.Table.Columns.Contains(ldfx_Item.CALLAZA_p_ItemUID))
                        {
                            callaza_i_drResultSuvaha[ldfx_Item.CALLAZA_p_ItemUID] = ldfx_Item.CALLAZA_p_ValueConverted;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
                CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_SboForm.Update();
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Loads the parent's file with the "_VV" template. Focus handling and freezing are the
        /// same as in CALLAZA_m_LoadSuvaha.
        /// </summary>
        private void CALLAZA_m_LoadSuvahaVV()
        {
            string lc_SablonaVV = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";

            try
            {
                // Only CALLAZA_FSUV1 is clicked before this load. CALLAZA_ESAB is neither enabled
                // nor clicked, and the finally block neither locks it nor clears the status bar.
                string lc_PovVykaz              = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File;
                CALLAZA_p_Items["CALLAZA_FSUV1"].CALLAZA_m_Click();
                CALLAZA_p_SboForm.Freeze(true);                    
                CALLAZA_Vykazy lc_clsVykazy         = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                lc_clsVykazy.CALLAZA_m_LoadVykaz(this, lc_SablonaVV, lc_PovVykaz);

                foreach (CALLAZA_Item ldfx_Item in CALLAZA_p_Items)
                {
                    // Needs callaza_i_drResultSuvaha, which CALLAZA_m_LoadForm sets before it
                    // calls this method.
                    if (callaza_i_drResultSuvaha.Table.Columns.Contains(ldfx_Item.CALLAZA_p_ItemUID))
                    {
                        callaza_i_drResultSuvaha[ldfx_Item.CALLAZA_p_ItemUID] = ldfx_Item.CALLAZA_p_ValueConverted;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
                CALLAZA_p_SboForm.Update();
            }
        }
        
        /// <summary>
        /// Prepocet hodnot pri zmene item suvahy 
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            ArrayList lc_ItemUIDForChange   = new ArrayList();
            ArrayList lc_IRC                = new ArrayList();
            // The last character of the edited UID picks the branch for every pass, not just the
            // first. A UID is "CALLAZA_E" followed by a three-character row code at index 9 and
            // one column character at index 12; for example, CALLAZA_E0121 is row 012, column 1.
            string lc_sTypeForTwo           = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
            int lc_iTypeForCalcTwo          = 0;
            string lc_sRowForCalcTwo        = "";
            string lc_sItemInForCalc        = "";
            // lc_sTypePS1 and lc_sTypePS2 hold the last output row handled on the aktiva and
            // pasiva side for one UID, so consecutive definition rows with the same output are
            // summed only once.
            string lc_sTypePS1              = "";
            string lc_sTypePS2              = "";
            double lc_dSum                  = 0;
            string lc_sRowCalcTwo           = "";
            // First holds the 12-character row base of the edit, and is later reused for the
            // character of the pasiva total column.
            string lc_sRowCalc5             = "";
            string lc_Valuta                = string.Empty;

            // Tracks whether this call froze the form, so the catch unfreezes it only in that
            // case.
            bool callaza_l_bFrozen = false;
            try
            {   if (!callaza_i_bValuesPSU)
                {
                    CALLAZA_m_GetValuesPSU(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);
                }

                // The edited value reaches the result row even when no recalculation follows.
                callaza_i_drResultSuvaha[callaza_a_sItemUID] = CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_ValueConverted;

                // With no definition rows, nothing else happens and the form is never frozen.
                if (callaza_i_dtValuesPSU != null && callaza_i_dtValuesPSU.Rows.Count > 0)
                {
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), SAPbouiCOM.BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
                    CALLAZA_p_SboForm.Freeze(true);
                    callaza_l_bFrozen = true;

                    lc_ItemUIDForChange.Add(callaza_a_sItemUID);

                    // hodnoty riadkov 003
                    lc_sRowCalc5 = callaza_a_sItemUID.Substring(0, 12);
                    // For column 1 or 2 of a row that is not itself a total output, column 1 minus
                    // column 2 goes to column 3 when CALLAZA_p_FiremnaMena is set, and to column 7
                    // otherwise. With 1000 in column 1 and 250 in column 2, 750 is written to both
                    // the item and the row.
                    if ((callaza_a_sItemUID.Substring(12, 1) == "1" || callaza_a_sItemUID.Substring(12, 1) == "2") && (callaza_i_dtValuesPSU.Select("ItemOUT='" + lc_sRowCalc5 + "'").Length == 0))
                    {
                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                        {
                            lc_dSum = CALLAZA_m_ParseDouble(CALLAZA_p_Items[lc_sRowCalc5 + "1"].CALLAZA_p_ValueConverted) - CALLAZA_m_ParseDouble(CALLAZA_p_Items[lc_sRowCalc5 + "2"].CALLAZA_p_ValueConverted);
                            CALLAZA_p_Items[lc_sRowCalc5 + "3"].CALLAZA_p_ValueConverted = lc_dSum.ToString();
                            callaza_i_drResultSuvaha[lc_sRowCalc5 + "3"] = lc_dSum;
                        }
                        else
                        {
                            lc_dSum = CALLAZA_m_ParseDouble(CALLAZA_p_Items[lc_sRowCalc5 + "1"].CALLAZA_p_ValueConverted) - CALLAZA_m_ParseDouble(CALLAZA_p_Items[lc_sRowCalc5 + "2"].CALLAZA_p_ValueConverted);
                            CALLAZA_p_Items[lc_sRowCalc5 + "7"].CALLAZA_p_ValueConverted = lc_dSum.ToString();
                            callaza_i_drResultSuvaha[lc_sRowCalc5 + "7"] = lc_dSum;
                        }
                    }

                    // while loop az kym zoznam bude prazdny - hodnoty zoznamu prenesene do lc_IRC zoznamu na dalsi cyklus, ak nebudu riadky vyskytovat, pouzije sa else v poslednej while
                    while (lc_ItemUIDForChange.Count > 0)
                    {
                        lc_IRC.Clear();
                        // lc_dSum and both last-output markers are reset for each UID, so another
                        // UID in the same pass can match and queue the same total again.
                        foreach (Object lc_sItemUID in lc_ItemUIDForChange)
                        {
                            lc_dSum = 0;
                            lc_sTypePS1 = "";
                            lc_sTypePS2 = "";

                            switch (lc_sTypeForTwo)
                            {
                                // 1.strana - Standard - Položka
                                case "1":
                                case "2":

                                    // UIDs of rows E991 and E992 stop the chain in this branch,
                                    // because nothing is summed from them.
                                    if (lc_sItemUID.ToString().IndexOf("CALLAZA_E991") == -1 && lc_sItemUID.ToString().IndexOf("CALLAZA_E992") == -1)
                                    {
                                        // Column 1 reads input codes from index 4 and sums over
                                        // Akt1. Column 2 reads them from index 5 and sums over
                                        // Akt2.
                                        lc_iTypeForCalcTwo  = Convert.ToInt16(lc_sTypeForTwo);
                                        foreach (DataRow ldr_RowPs in callaza_i_dtValuesPSU.Rows)
                                        {
                                            // nacitavanie riadkovych (HEADER) suctovych hodnot - AKTIVA
                                            if (ldr_RowPs.ItemArray[3 + lc_iTypeForCalcTwo].ToString() != "" && lc_sItemUID.ToString().IndexOf(ldr_RowPs.ItemArray[3 + lc_iTypeForCalcTwo].ToString()) > -1 && ldr_RowPs.ItemArray[2].ToString() != lc_sTypePS1)
                                            {
                                                lc_sTypePS1             = ldr_RowPs.ItemArray[2].ToString();
                                                lc_sRowCalcTwo          = ldr_RowPs.ItemArray[2].ToString();
                                                // The total gets the same column character as the
                                                // edit. For example, output CALLAZA_E010 with an
                                                // edit in column 2 gives CALLAZA_E0102, which is
                                                // queued for the next pass.
                                                lc_sRowForCalcTwo       = ldr_RowPs.ItemArray[2].ToString() + lc_sTypeForTwo;
                                                lc_IRC.Add(lc_sRowForCalcTwo);
                                                lc_dSum                 = 0; 
                                                // FIREMNA MENA: RIADKY ZALOZNE PO AKTUALIZÁCii !!!
                                                switch (lc_sTypeForTwo)
                                                {
                                                    case "1":
                                                        foreach (DataRow ldr_RowPs1 in callaza_i_dtValuesAkt1.Rows)
                                                        {
                                                            if (ldr_RowPs1.ItemArray[2].ToString() == ldr_RowPs.ItemArray[2].ToString())
                                                            {
                                                                lc_sItemInForCalc = ldr_RowPs1.ItemArray[3 + lc_iTypeForCalcTwo].ToString() + lc_sTypeForTwo;
                                                                switch (ldr_RowPs1.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        if (ldr_RowPs1["ItemOUT"].ToString() == "CALLAZA_E991" || ldr_RowPs1["ItemOUT"].ToString() == "CALLAZA_E992")
                                                                        {
                                                                            lc_dSum += Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items[lc_sItemInForCalc].CALLAZA_p_ValueConverted));
                                                                        }
                                                                        else
                                                                        {
                                                                            lc_dSum += CALLAZA_m_ParseDouble(CALLAZA_p_Items[lc_sItemInForCalc].CALLAZA_p_ValueConverted);
                                                                        }
                                                                        break;
                                                                    case "-":
                                                                        lc_dSum -= CALLAZA_m_ParseDouble(CALLAZA_p_Items[lc_sItemInForCalc].CALLAZA_p_ValueConverted);
                                                                        break;
                                                                }
                                                            }
                                                        }
                                                        break;
                                                    case "2":
                                                        foreach (DataRow ldr_RowPs2 in callaza_i_dtValuesAkt2.Rows)
                                                        {
                                                            if (ldr_RowPs2.ItemArray[2].ToString() == ldr_RowPs.ItemArray[2].ToString())
                                                            {
                                                                lc_sItemInForCalc = ldr_RowPs2.ItemArray[3 + lc_iTypeForCalcTwo].ToString() + lc_sTypeForTwo;
                                                                switch (ldr_RowPs2.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        if (ldr_RowPs2["ItemOUT"].ToString() == "CALLAZA_E991" || ldr_RowPs2["ItemOUT"].ToString() == "CALLAZA_E992")
                                                                        {
                                                                            lc_dSum += Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items[lc_sItemInForCalc].CALLAZA_p_ValueConverted));
                                                                        }
                                                                        else
                                                                        {
                                                                            lc_dSum += CALLAZA_m_ParseDouble(CALLAZA_p_Items[lc_sItemInForCalc].CALLAZA_p_ValueConverted);
                                                                        }
                                                                        break;
                                                                    case "-":
                                                                        lc_dSum -= CALLAZA_m_ParseDouble(CALLAZA_p_Items[lc_sItemInForCalc].CALLAZA_p_ValueConverted);
                                                                        break;
                                                                }
                                                            }
                                                        }
                                                        break;
                                                }
                                                CALLAZA_p_Items[lc_sRowForCalcTwo].CALLAZA_p_ValueConverted = lc_dSum.ToString();
                                                callaza_i_drResultSuvaha[lc_sRowForCalcTwo] = lc_dSum;
                                                // suctovanie systemovej meny aj firemnej meny v suctovom riadku - predpokladam ze hodnota bude totozna v oboch menach
                                                lc_dSum = 0;                                            
                                                if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    lc_Valuta = "3";
                                                }
                                                else
                                                {
                                                    lc_Valuta = "7";
                                                }
                                                // Sucet uctovych SYSTEMOVA MENA AND FIREMNA MENA
                                                foreach (DataRow ldr_RowPs1 in callaza_i_dtValuesAkt1.Rows)
                                                {
                                                    if (ldr_RowPs1["ItemOUT"].ToString() == ldr_RowPs.ItemArray[2].ToString())
                                                    {
                                                        lc_sItemInForCalc = ldr_RowPs1["ItemINAkt1"].ToString() + lc_Valuta;
                                                        switch (ldr_RowPs1.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                if (lc_sRowCalcTwo == "CALLAZA_E991" || lc_sRowCalcTwo == "CALLAZA_E992")
                                                                {
                                                                    lc_dSum += Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items[lc_sItemInForCalc].CALLAZA_p_ValueConverted));
                                                                }
                                                                else
                                                                {
                                                                    lc_dSum += CALLAZA_m_ParseDouble(CALLAZA_p_Items[lc_sItemInForCalc].CALLAZA_p_ValueConverted);
                                                                }
                                                                break;
                                                            case "-":
                                                                lc_dSum -= CALLAZA_m_ParseDouble(CALLAZA_p_Items[lc_sItemInForCalc].CALLAZA_p_ValueConverted);
                                                                break;
                                                        }
                                                    }
                                                }
                                                CALLAZA_p_Items[lc_sRowCalcTwo + lc_Valuta].CALLAZA_p_ValueConverted = lc_dSum.ToString();
                                                callaza_i_drResultSuvaha[lc_sRowCalcTwo + lc_Valuta] = lc_dSum;

                                            }
                                            // nacitavanie riadkovych (HEADER) suctovych hodnot - PASIVA
                                            if (ldr_RowPs.ItemArray[6].ToString() != "" && lc_sItemUID.ToString().IndexOf(ldr_RowPs.ItemArray[6].ToString()) > -1 && ldr_RowPs.ItemArray[2].ToString() != lc_sTypePS2)
                                            {
                                                lc_sTypePS2         = ldr_RowPs.ItemArray[2].ToString();
                                                if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    lc_sRowCalc5    = "5";
                                                }
                                                else
                                                {
                                                    lc_sRowCalc5    = "9";
                                                }
                                                lc_sRowForCalcTwo   = ldr_RowPs.ItemArray[2].ToString() + lc_sRowCalc5;
                                                lc_IRC.Add(lc_sRowForCalcTwo);
                                                lc_dSum             = 0;

                                                foreach (DataRow ldr_RowPs5 in callaza_i_dtValuesPas5.Rows)
                                                {
                                                    if (ldr_RowPs5.ItemArray[2].ToString() == ldr_RowPs.ItemArray[2].ToString())
                                                    {
                                                        // When the three characters from index 9 of the
                                                        // input UID are below 65, the value is read from the
                                                        // input's currency column (3 or 7). Otherwise it is
                                                        // read from the total column 5 or 9. Convert.ToInt16
                                                        // throws if those characters are not a number.
                                                        if (Convert.ToInt16(ldr_RowPs5.ItemArray[6].ToString().Substring(9, 3)) < 65)
                                                        {
                                                            if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                            {
                                                                lc_sItemInForCalc = ldr_RowPs5.ItemArray[6].ToString() + "3";
                                                            }
                                                            else
                                                            {
                                                                lc_sItemInForCalc = ldr_RowPs5.ItemArray[6].ToString() + "7";
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Input codes of 065 and above read the total
                                                            // column. For example, CALLAZA_E070 gives 70 and
                                                            // reads column 5 or 9, while CALLAZA_E012 gives 12
                                                            // and reads column 3 or 7.
                                                            lc_sItemInForCalc = ldr_RowPs5.ItemArray[6].ToString() + lc_sRowCalc5;
                                                        }
                                                        switch (ldr_RowPs5.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                // For output E993, "+" adds the absolute value, as
                                                                // E991 and E992 do on the aktiva side.
                                                                if (ldr_RowPs5["ItemOUT"].ToString() == "CALLAZA_E993")
                                                                {
                                                                    lc_dSum     += Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items[lc_sItemInForCalc].CALLAZA_p_ValueConverted));
                                                                }
                                                                else
                                                                {
                                                                    lc_dSum += CALLAZA_m_ParseDouble(CALLAZA_p_Items[lc_sItemInForCalc].CALLAZA_p_ValueConverted);
                                                                }
                                                                break;
                                                            case "-":
                                                                lc_dSum -= CALLAZA_m_ParseDouble(CALLAZA_p_Items[lc_sItemInForCalc].CALLAZA_p_ValueConverted);
                                                                break;
                                                        }
                                                    }
                                                }
                                                // Pasiva totals are queued as well, so the next pass
                                                // looks for rows that use them as inputs.
                                                CALLAZA_p_Items[lc_sRowForCalcTwo].CALLAZA_p_ValueConverted = lc_dSum.ToString();
                                                callaza_i_drResultSuvaha[lc_sRowForCalcTwo] = lc_dSum;
                                                lc_dSum = 0;
                                            }
                                        }

                                    }
                                    break;
                                
                                // Fiunuj.strana - Systemova mena - Polozka
                                case "3":
                                case "7":
                                
                                // 2.strana Statistika - Polozka
                                case "4":
                                case "8":
                                    // Edits in columns 3, 7, 4 or 8 sum the aktiva inputs from
                                    // index 4 over Akt1 in the edited column, and write pasiva
                                    // totals to the paired column.
                                    foreach (DataRow ldr_RowPs in callaza_i_dtValuesPSU.Rows)
                                    {
                                        // nacitavanie riadkovych (HEADER) suctovych hodnot - AKTIVA
                                        if (ldr_RowPs.ItemArray[4].ToString() != "" && lc_sItemUID.ToString().IndexOf(ldr_RowPs.ItemArray[4].ToString()) > -1 && ldr_RowPs.ItemArray[2].ToString() != lc_sTypePS1)
                                        {
                                            lc_sTypePS1         = ldr_RowPs.ItemArray[2].ToString();
                                            // In this branch lc_sRowCalcTwo holds the full total
                                            // UID. For example, an edit in column 4 rewrites the
                                            // output row followed by 4.
                                            lc_sRowCalcTwo      = ldr_RowPs.ItemArray[2].ToString() + lc_sTypeForTwo;
                                            lc_IRC.Add(lc_sRowCalcTwo);
                                            lc_dSum             = 0; 
                                            // FIREMNA MENA: RIADKY ZALOZNE PO AKTUALIZÁCII !!!
                                            foreach (DataRow ldr_RowPs1 in callaza_i_dtValuesAkt1.Rows)
                                            {
                                                if (ldr_RowPs1.ItemArray[2].ToString() == ldr_RowPs.ItemArray[2].ToString())
                                                {
                                                    lc_sItemInForCalc = ldr_RowPs1.ItemArray[4].ToString() + lc_sTypeForTwo;
                                                    switch (ldr_RowPs1.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            if (ldr_RowPs1["ItemOUT"].ToString() == "CALLAZA_E991" || ldr_RowPs1["ItemOUT"].ToString() == "CALLAZA_E992")
                                                            {
                                                                lc_dSum += Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items[lc_sItemInForCalc].CALLAZA_p_ValueConverted));
                                                            }
                                                            else
                                                            {
                                                                lc_dSum += CALLAZA_m_ParseDouble(CALLAZA_p_Items[lc_sItemInForCalc].CALLAZA_p_ValueConverted);
                                                            }
                                                            break;
                                                        case "-":
                                                            lc_dSum -= CALLAZA_m_ParseDouble(CALLAZA_p_Items[lc_sItemInForCalc].CALLAZA_p_ValueConverted);
                                                            break;
                                                    }
                                                }
                                            }
                                            CALLAZA_p_Items[lc_sRowCalcTwo].CALLAZA_p_ValueConverted = lc_dSum.ToString();
                                            callaza_i_drResultSuvaha[lc_sRowCalcTwo] = lc_dSum;
                                            lc_dSum             = 0;
                                        }
                                        // nacitavanie riadkovych (HEADER) suctovych hodnot - PASIVA
                                        if (ldr_RowPs.ItemArray[6].ToString() != "" && lc_sItemUID.ToString().IndexOf(ldr_RowPs.ItemArray[6].ToString()) > -1 && ldr_RowPs.ItemArray[2].ToString() != lc_sTypePS2)
                                        {
                                            lc_sTypePS2         = ldr_RowPs.ItemArray[2].ToString();
                                            // Pairs each aktiva column with its pasiva total
                                            // column: 3 to 5, 7 to 9, 4 to 6 and 8 to a.
                                            switch (lc_sTypeForTwo)
                                            {
                                                case "3":
                                                    lc_sRowCalc5 = "5";
                                                    break;
                                                case "7":
                                                    lc_sRowCalc5 = "9";
                                                    break;
                                                case "4":
                                                    lc_sRowCalc5 = "6";
                                                    break;
                                                case "8":
                                                    lc_sRowCalc5 = "a";
                                                    break;
                                            }
                                            lc_sRowCalcTwo          = ldr_RowPs.ItemArray[2].ToString() + lc_sRowCalc5;
                                            lc_IRC.Add(lc_sRowCalcTwo);
                                            lc_dSum                 = 0;
                                            foreach (DataRow ldr_RowPs5 in callaza_i_dtValuesPas5.Rows)
                                            {
                                                if (ldr_RowPs5.ItemArray[2].ToString() == ldr_RowPs.ItemArray[2].ToString())
                                                {
                                                    // Inputs with a code below 65 are read in the edited
                                                    // column, and the others in the paired total column.
                                                    if (Convert.ToInt16(ldr_RowPs5.ItemArray[6].ToString().Substring(9, 3)) < 65)
                                                    {
                                                        lc_sItemInForCalc = ldr_RowPs5.ItemArray[6].ToString() + lc_sTypeForTwo;
                                                    }
                                                    else
                                                    {
                                                        lc_sItemInForCalc = ldr_RowPs5.ItemArray[6].ToString() + lc_sRowCalc5;
                                                    }
                                                    switch (ldr_RowPs5.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            if (ldr_RowPs5["ItemOUT"].ToString() == "CALLAZA_E993")
                                                            {
                                                                lc_dSum += Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items[lc_sItemInForCalc].CALLAZA_p_ValueConverted));
                                                            }
                                                            else
                                                            {
                                                                lc_dSum += CALLAZA_m_ParseDouble(CALLAZA_p_Items[lc_sItemInForCalc].CALLAZA_p_ValueConverted);
                                                            }
                                                            break;
                                                        case "-":
                                                            lc_dSum -= CALLAZA_m_ParseDouble(CALLAZA_p_Items[lc_sItemInForCalc].CALLAZA_p_ValueConverted);
                                                            break;
                                                    }
                                                }
                                            }
                                            CALLAZA_p_Items[lc_sRowCalcTwo].CALLAZA_p_ValueConverted = lc_dSum.ToString();
                                            callaza_i_drResultSuvaha[lc_sRowCalcTwo] = lc_dSum;
                                            lc_dSum = 0;
                                        }
                                    }
                                    break;
                                
                                // Fiunuj.strana - Systemova mena - Suma - pasiva
                                case "5":
                                case "6":
                                
                                // 2.strana Statistika - Suma - pasiva
                                case "9":
                                case "a":
                                    // Edits in columns 5, 6, 9 or a are already in a pasiva total
                                    // column. Only Pas5 rows are scanned, and only pasiva totals
                                    // in the edited column are rewritten.
                                    foreach (DataRow ldr_RowPs in callaza_i_dtValuesPas5.Rows)
                                        {
                                        // nacitavanie suctovych hodnot - PASIVA
                                        if (ldr_RowPs.ItemArray[6].ToString() != "" && lc_sItemUID.ToString().IndexOf(ldr_RowPs.ItemArray[6].ToString()) > -1 && ldr_RowPs.ItemArray[2].ToString() != lc_sTypePS2)
                                        {
                                            lc_sTypePS2         = ldr_RowPs.ItemArray[2].ToString();
                                            lc_sRowCalcTwo      = ldr_RowPs.ItemArray[2].ToString() + lc_sTypeForTwo;
                                            lc_IRC.Add(lc_sRowCalcTwo);
                                            lc_dSum             = 0;
                                            foreach (DataRow ldr_RowPs5 in callaza_i_dtValuesPas5.Rows)
                                            {
                                                if (ldr_RowPs5.ItemArray[2].ToString() == ldr_RowPs.ItemArray[2].ToString())
                                                {
                                                    if (Convert.ToInt16(ldr_RowPs5.ItemArray[6].ToString().Substring(9, 3)) < 65)
                                                    {
                                                        // Below 65 the input is read from the matching
                                                        // currency column: 5 to 3, 6 to 4, 9 to 7 and a to
                                                        // 8. At 65 or above it is read from the edited
                                                        // column itself.
                                                        switch (lc_sTypeForTwo)
                                                        {
                                                            case "5":
                                                                lc_sItemInForCalc = ldr_RowPs5.ItemArray[6].ToString() + "3";
                                                                break;
                                                            case "6":
                                                                lc_sItemInForCalc = ldr_RowPs5.ItemArray[6].ToString() + "4";
                                                                break;
                                                            case "9":
                                                                lc_sItemInForCalc = ldr_RowPs5.ItemArray[6].ToString() + "7";
                                                                break;
                                                            case "a":
                                                                lc_sItemInForCalc = ldr_RowPs5.ItemArray[6].ToString() + "8";
                                                                break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        lc_sItemInForCalc   = ldr_RowPs5.ItemArray[6].ToString() + lc_sTypeForTwo;
                                                    }
                                                    switch (ldr_RowPs5.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            if (ldr_RowPs5["ItemOUT"].ToString() == "CALLAZA_E993")
                                                            {
                                                                lc_dSum     += Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items[lc_sItemInForCalc].CALLAZA_p_ValueConverted));
                                                            }
                                                            else
                                                            {
                                                                lc_dSum += CALLAZA_m_ParseDouble(CALLAZA_p_Items[lc_sItemInForCalc].CALLAZA_p_ValueConverted);
                                                            }
                                                            break;
                                                        case "-":
                                                            lc_dSum -= CALLAZA_m_ParseDouble(CALLAZA_p_Items[lc_sItemInForCalc].CALLAZA_p_ValueConverted);
                                                            break;
                                                    }
                                                }
                                            }
                                            CALLAZA_p_Items[lc_sRowCalcTwo].CALLAZA_p_ValueConverted = lc_dSum.ToString();
                                            callaza_i_drResultSuvaha[lc_sRowCalcTwo] = lc_dSum;
                                            lc_dSum = 0;
                                        }
                                    }
                                    break;
                            }
                        }
                        // prenasanie pola IRC do zoznama
                        lc_ItemUIDForChange.Clear();
                        // Clone makes a new list holding the same UID strings, so clearing lc_IRC
                        // at the start of the next pass leaves the new worklist intact.
                        lc_ItemUIDForChange = (ArrayList)lc_IRC.Clone();
                    }

                    // The form is unfrozen when the recalculation finishes, or in the catch if it
                    // throws.
                    CALLAZA_p_SboForm.Freeze(false);
                    callaza_l_bFrozen = false;
                    // Update redraws the form after the frozen changes, and then the status text
                    // is cleared.
                    CALLAZA_p_SboForm.Update();
                    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
            }
            catch (Exception ex)
            {
                // Only a call that froze the form unfreezes it and clears the status text here.
                // The exception then goes on to the caller.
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
