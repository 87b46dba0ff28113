/*
 * Shows a matrix (CALLAZA_MVZS) filled from the parent form's result table and lets the user edit
 * amount cells, recalculate dependent rows, print, save to XML or reload from an XML file. The
 * parent CALLAZA_FDPVZSCZ is captured in the constructor and supplies every setting that
 * CALLAZA_m_LoadForm applies at form load; without it, only the toolbar, the directories and the
 * matrix reference are set. The rule tables loaded once by CALLAZA_m_GetValuesPSU are shared by
 * the editable-cell setup and by CALLAZA_m_PrepocetHodnot, which runs when a changed matrix value
 * is validated. Saving and reloading run on separate threads, and while they run callaza_i_bThread
 * makes the close handler refuse to close the form. Report generation and loading go through
 * CALLAZA_Vykazy, which receives this form as an argument.
 */
using System;
using System.Collections;
using System.Data;
using CALLAZA.Base;
using CALLAZA.Base.Collection;
using CALLAZA.Base.Matrix;
using CALLAZA.Base.StoredProcs;
using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDVZSCZ18 : CALLAZA.Base.Form.CALLAZA_Form
    {
        #region CLASS INIT
        /// <summary>
        /// The base constructor runs first and provides CALLAZA_p_ParentObject. The directory
        /// fields are filled later during form load, callaza_i_sErrMsg is reused as scratch space
        /// for localized texts, and callaza_i_sTypVystupu is later handed to CALLAZA_Vykazy as the
        /// encoding when saving XML.
        /// </summary>
        public CALLAZA_FDVZSCZ18(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sErrMsg = string.Empty;
            callaza_i_TemplateDir = "";
            callaza_i_OutputDir = "";
            callaza_i_sTypVystupu = "";
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // Called in the constructor, so callaza_i_clsFDPVZSCZ is already set before any
            // instance handler such as CALLAZA_m_LoadForm can read it.
            CALLAZA_m_SettingParentForms();
        }

        /// <summary>
        /// When the parent is null or of another type, callaza_i_clsFDPVZSCZ is not assigned here,
        /// and CALLAZA_m_LoadForm tests it for null before it uses any parent setting.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            // The parent is matched by full type name, so only CALLAZA_FDPVZSCZ supplies the
            // settings. With any other parent, most of the form load is skipped.
            if (this.CALLAZA_p_ParentObject != null && this.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPVZSCZ")//nastavenie referencie na parent formu
            {
                callaza_i_clsFDPVZSCZ = (CALLAZA_FDPVZSCZ)this.CALLAZA_p_ParentObject;
            }
        }
        #endregion

        #region OBJECTS

        public CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }
        /// <summary>
        /// Reads through callaza_i_clsAddOn, so it works only after the constructor has stored the
        /// add-on.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness; } }
        #endregion

        #region EVENTS

        /// <summary>
        /// If CALLAZA_m_LoadForm throws, the exception leaves this handler before the base load
        /// handler runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// If action is allowed
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {

            // CALLAZA_F1 and CALLAZA_F2 switch the form to pane 1 or 2, and a failure is only
            // shown in a message box. BubbleEvent is assigned only by the base call, which sits in
            // finally so that it runs on every path.
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_F1":
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_F2":
                        this.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    default:
                        break;
                }
            }
            catch (System.Exception ex)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// If action is NOT allowed
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Only the three buttons below act here; any other UID goes straight to the base
            // handler.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BPRNT"://Tlac
                    {
                        // Starts at 1 so that printing goes ahead without a question when rounding
                        // is on. With rounding off, MessageBox returns the 1-based number of the
                        // pressed button, and the default button is 2, the No caption; only the
                        // first button, which returns 1, leads to printing.
                        int callaza_l_iButtonPressed = 1;
                        if (!callaza_i_bZaokruhlovanie)
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                            callaza_l_iButtonPressed = this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,
                                2,
                                this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes,
                                this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo);
                        }
                        if (callaza_l_iButtonPressed == 1)
                        {
                            CALLAZA_m_PrintSuvahaFDF();
                        }
                    }
                    break;
                case "CALLAZA_BXML"://XML uloz
                    {
                        // Saving and loading each start a worker thread and return at once, so the
                        // base handler below runs while the thread may still be working.
                        this.CALLAZA_m_SaveToXML();
                    }
                    break;
                case "CALLAZA_BNS"://Nacitaj
                    {
                        this.CALLAZA_m_LoadSuvaha();
                    }
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// If validation is NOT allowed
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Only changed items whose UID starts with CALLAZA_M trigger a recalculation, and
            // CALLAZA_m_PrepocetHodnot acts only for CALLAZA_MVZS, so validating an unchanged
            // value costs nothing.
            if (pVal.ItemUID.StartsWith("CALLAZA_M") && pVal.ItemChanged)
            {
                this.CALLAZA_m_PrepocetHodnot(pVal.ItemUID, pVal.Row, pVal.ColUID);
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // BubbleEvent starts true and turns false while a worker thread has callaza_i_bThread
            // set; the base close handler is then skipped and the close is refused.
            BubbleEvent = true;
            try
            {
                if (callaza_i_bThread)//pocas behu thread hlasim formu a zabranujem jej zatvoreniu
                {
                    BubbleEvent = false;
                }
            }
            catch { }

            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        #endregion






        #region PRIVATE FUNCTIONS
        /// <summary>
        /// nacitanie formulara
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            #region Nastavenie interface prvkov
            // Any exception during setup skips the remaining steps and is rethrown with the form
            // and method names prefixed.
            try
            {
                this.CALLAZA_m_SwitchToolBarIcons(false,  //ADD
                                              false, //FIND
                                              false,  //DELETE
                                              false,  //NEXT
                                              false,   //PREV
                                              false); // CANCEL

                // These paths are kept for printing and XML saving, which pass them to
                // CALLAZA_Vykazy.
                callaza_i_TemplateDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // The matrix wrapper is fetched before the parent check, and
                // CALLAZA_m_PrepocetHodnot reads and writes cells through it.
                callaza_i_clsMatrixMVZS = (CALLAZA_clsSboMatrix)this.CALLAZA_p_Matrixes.Item("CALLAZA_MVZS");

                //ZOBRAZENIE PARAMETROV z Parent Formy CALLAZA_FDPVZSCZ
                if (callaza_i_clsFDPVZSCZ != null)
                {
                    //Nazov šablóny
                    this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = callaza_i_clsFDPVZSCZ.CALLAZA_p_Template;

                    //Nastavenie zaokruhlovania
                    callaza_i_bZaokruhlovanie = callaza_i_clsFDPVZSCZ.CALLAZA_p_Zaokruhlovanie;
                    // Without rounding, the note field shows a message and is disabled together
                    // with CALLAZA_EUL.
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_01");
                        this.CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value = callaza_i_sErrMsg;
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_EUL", false);
                    }

                    //Nastavenie zobrazenia poctu rady sumaci
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_02");
                    // The values 1 to 3 take the caption of the matching option button on the
                    // parent form. Any other value leaves CALLAZA_EODD unchanged.
                    int callaza_l_iSelIndex = callaza_i_clsFDPVZSCZ.CALLAZA_p_iTypOdDo;
                    switch (callaza_l_iSelIndex)
                    {
                        case 1: this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + callaza_i_clsFDPVZSCZ.CALLAZA_p_Items.Item("CALLAZA_OUCT").CALLAZA_p_SboOptionButton.Caption; break;
                        case 2: this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + callaza_i_clsFDPVZSCZ.CALLAZA_p_Items.Item("CALLAZA_ODOK").CALLAZA_p_SboOptionButton.Caption; break;
                        case 3: this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + callaza_i_clsFDPVZSCZ.CALLAZA_p_Items.Item("CALLAZA_ODPH").CALLAZA_p_SboOptionButton.Caption; break;
                    }

                    //Nastavenie zaokruhlovania
                    if (!callaza_i_clsFDPVZSCZ.CALLAZA_p_Zaokruhlovanie)
                    {
                        this.CALLAZA_p_Items.Item("CALLAZA_LZAO").CALLAZA_p_SboStaticText.Caption = "";
                    }

                    //nacitanie aktualizacii PSaU
                    if (callaza_i_clsFDPVZSCZ.CALLAZA_p_ResultVZS != null && callaza_i_clsFDPVZSCZ.CALLAZA_p_ResultVZS.Rows.Count > 0)
                    {
                        // The rule table must be loaded before the editable cells are set, because
                        // the loop below reads callaza_i_dtDistinctPVZS.
                        if (!callaza_i_bValuesP && callaza_i_clsFDPVZSCZ.CALLAZA_p_AktualizaciaPovolena)
                        {
                            // The rule table is fetched at most once per form instance, because
                            // callaza_i_bValuesP becomes true after the first successful call. It
                            // is skipped here when updates are not allowed, and
                            // CALLAZA_m_PrepocetHodnot then fetches it the first time it runs.
                            this.CALLAZA_m_GetValuesPSU(callaza_i_clsFDPVZSCZ.CALLAZA_p_Template);
                        }

                        // Only the first result row supplies header values: each column whose name
                        // equals an item UID on this form is copied into that item as a converted
                        // value, and the other columns are ignored.
                        DataRow callaza_l_drSablona = callaza_i_clsFDPVZSCZ.CALLAZA_p_ResultVZS.Rows[0];
                        foreach (DataColumn callaza_l_dcCol in callaza_l_drSablona.Table.Columns)
                        {
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_dcCol.ColumnName))
                            {
                                CALLAZA_p_Items.Item(callaza_l_dcCol.ColumnName).CALLAZA_p_ValueConverted = callaza_l_drSablona[callaza_l_dcCol.ColumnName].ToString();
                            }
                        }

                        // Rows whose ColZSC is empty are left out of the matrix, and the others
                        // are ordered by Riadok.
                        callaza_i_clsMatrixMVZS.CALLAZA_m_SetMatrixFromDataRows(callaza_i_clsFDPVZSCZ.CALLAZA_p_ResultVZS.Select("ColZSC<>''", "Riadok"), false);
                        // Inclusive range of matrix column positions, 4 to 7, used both to make
                        // cells editable and to walk the four amount columns when widths are
                        // adjusted.
                        int[] callaza_l_arrPositions = { 4, 7 };
                        // Maps each amount column to its 1-based position, i.e. the 0-based
                        // position plus one, matching callaza_l_iSelIndex below. ColZSE3 sits
                        // before ColZSE2.
                        Hashtable callaza_l_ht = new Hashtable();
                        callaza_l_ht.Add("ColZSE1", 5);
                        callaza_l_ht.Add("ColZSE3", 6);
                        callaza_l_ht.Add("ColZSE2", 7);
                        callaza_l_ht.Add("ColZSE4", 8);

                        //Nastavenie stlpcov pre editaciu
                        if (callaza_i_clsFDPVZSCZ.CALLAZA_p_AktualizaciaPovolena)
                        {
                            for (int callaza_l_iRow = 1; callaza_l_iRow <= callaza_i_clsMatrixMVZS.CALLAZA_m_RowsCount(); callaza_l_iRow++)
                            {
                                // The flag turns true when the row's ColZSC matches an ItemOUT
                                // value in the rule table. Columns 4 to 7 become editable only for
                                // rows without a match, or for every row when
                                // CALLAZA_p_AktualizaciaSumacnyRiadkov is "Y"; when the rule table
                                // is null or empty, every row gets editable cells.
                                bool callaza_l_bCanUpdateRow = false;
                                if (callaza_i_dtDistinctPVZS != null && callaza_i_dtDistinctPVZS.Rows.Count > 0)
                                {
                                    string callaza_l_sPolozka = callaza_i_clsMatrixMVZS.CALLAZA_m_GetCellValue("ColZSC", callaza_l_iRow);
                                    // Doubling apostrophes keeps the filter literal intact; a
                                    // value O'K becomes 'O''K' in the expression.
                                    DataRow[] callaza_l_drResult = callaza_i_dtDistinctPVZS.Select("ItemOUT ='" + callaza_l_sPolozka.Replace("'", "''") + "'");
                                    if (callaza_l_drResult.Length > 0)
                                    {
                                        callaza_l_bCanUpdateRow = true;
                                    }
                                }
                                if (!callaza_l_bCanUpdateRow || callaza_i_clsFDPVZSCZ.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                {
                                    for (int callaza_l_iPosition = callaza_l_arrPositions[0]; callaza_l_iPosition <= callaza_l_arrPositions[1]; callaza_l_iPosition++)
                                    {
                                        callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.CommonSetting.SetCellEditable(callaza_l_iRow, callaza_l_iPosition, true);
                                    }
                                }
                            }
                        }

                        // Position p gives index p + 1, which is compared as text with the hash
                        // table values. For p = 4 the text "5" matches ColZSE1 and pairs it with
                        // ColZSE3; for p = 7 the text "8" matches ColZSE4 and pairs it with
                        // ColZSE2. When only CALLAZA_p_FiremnaMena is true, ColZSE1 and ColZSE2
                        // widen to 305 and their partners get width 0; when only
                        // CALLAZA_p_SystemovaMena is true, ColZSE3 and ColZSE4 widen instead. When
                        // both or neither are true, no width changes.
                        for (int callaza_l_iPos = callaza_l_arrPositions[0]; callaza_l_iPos <= callaza_l_arrPositions[1]; callaza_l_iPos++)
                        {
                            callaza_l_iSelIndex = callaza_l_iPos + 1;
                            string callaza_l_sWhere = callaza_l_iSelIndex.ToString();
                            if (callaza_i_clsFDPVZSCZ.CALLAZA_p_FiremnaMena)
                            {
                                if (callaza_l_sWhere == callaza_l_ht["ColZSE1"].ToString() || callaza_l_sWhere == callaza_l_ht["ColZSE2"].ToString())
                                {
                                    Column callaza_l_colTemp = null;
                                    Column callaza_l_colTemp2 = null;
                                    callaza_l_colTemp = callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sWhere == callaza_l_ht["ColZSE1"].ToString() ? "ColZSE1" : "ColZSE2");
                                    callaza_l_colTemp2 = callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sWhere == callaza_l_ht["ColZSE1"].ToString() ? "ColZSE3" : "ColZSE4");

                                    if (!callaza_i_clsFDPVZSCZ.CALLAZA_p_SystemovaMena)
                                    {
                                        callaza_l_colTemp.Width = 305;
                                        callaza_l_colTemp2.Width = 0;
                                    }
                                }
                            }
                            if (callaza_i_clsFDPVZSCZ.CALLAZA_p_SystemovaMena)
                            {
                                if (callaza_l_sWhere == callaza_l_ht["ColZSE3"].ToString() || callaza_l_sWhere == callaza_l_ht["ColZSE4"].ToString())
                                {
                                    Column callaza_l_colTemp = null;
                                    Column callaza_l_colTemp2 = null;
                                    callaza_l_colTemp = callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sWhere == callaza_l_ht["ColZSE3"].ToString() ? "ColZSE3" : "ColZSE4");
                                    callaza_l_colTemp2 = callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sWhere == callaza_l_ht["ColZSE3"].ToString() ? "ColZSE1" : "ColZSE2");
                                    if (!callaza_i_clsFDPVZSCZ.CALLAZA_p_FiremnaMena)
                                    {
                                        callaza_l_colTemp.Width = 305;
                                        callaza_l_colTemp2.Width = 0;
                                    }
                                }
                            }
                        }
                    }

                    // Loading and XML saving are disabled when CALLAZA_p_SystemovaMena is true or
                    // rounding is off. Printing is disabled only for CALLAZA_p_SystemovaMena, so
                    // with rounding off it stays available behind the confirmation in the press
                    // handler.
                    if (callaza_i_clsFDPVZSCZ.CALLAZA_p_SystemovaMena || !callaza_i_clsFDPVZSCZ.CALLAZA_p_Zaokruhlovanie)
                    {
                        this.CALLAZA_p_Items.Item("CALLAZA_BNS").CALLAZA_p_SboItem.Enabled = false;
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_BXML", false);
                    }
                    if (callaza_i_clsFDPVZSCZ.CALLAZA_p_SystemovaMena)
                    {
                        this.CALLAZA_p_Items.Item("CALLAZA_BPRNT").CALLAZA_p_SboItem.Enabled = false;
                    }

                    //Zobrazenie stlpcov S pripocitanim riadkov So
                    if (callaza_i_clsFDPVZSCZ.CALLAZA_p_FiremnaMena && callaza_i_clsFDPVZSCZ.CALLAZA_p_SystemovaMena)
                    {
                        // With both flags true, all four fields are shown at their designed size
                        // and position.
                        this.CALLAZA_p_Items.Item("CALLAZA_EM51").CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items.Item("CALLAZA_EM61").CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Visible = true;
                    }
                    else
                    {
                        // With only CALLAZA_p_SystemovaMena true, CALLAZA_EM52 and CALLAZA_EM62
                        // move 153 to the left and widen to 304. With only CALLAZA_p_FiremnaMena
                        // true, CALLAZA_EM51 and CALLAZA_EM61 widen to 304 in place. With neither
                        // flag true, none of the four is made visible here.
                        if (callaza_i_clsFDPVZSCZ.CALLAZA_p_SystemovaMena)
                        {
                            this.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Left - 153;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Width = 304;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Left - 153;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Width = 304;

                        }
                        if (callaza_i_clsFDPVZSCZ.CALLAZA_p_FiremnaMena)
                        {
                            this.CALLAZA_p_Items.Item("CALLAZA_EM51").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM61").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM51").CALLAZA_p_SboItem.Width = 304;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM61").CALLAZA_p_SboItem.Width = 304;
                        }
                    }

                    //nacitanie vykazu zo suboru
                    if (!callaza_i_clsFDPVZSCZ.CALLAZA_p_File.Equals(string.Empty))
                    {
                        // A file is loaded only when CALLAZA_p_UdajePO is "3" or "4", which select
                        // the suffix "PP" or "AP"; any other value loads nothing.
                        switch (callaza_i_clsFDPVZSCZ.CALLAZA_p_UdajePO)
                        {
                            case "3":
                                this.CALLAZA_m_LoadSuvahaVV("PP");
                                break;
                            case "4":
                                this.CALLAZA_m_LoadSuvahaVV("AP");
                                break;
                        }
                    }

                    // The parent's CALLAZA_p_StrediskoPopis is appended to the current text of
                    // CALLAZA_EOM1, with localized text between them that is looked up under this
                    // form's own name, not under CALLAZA_FDSUV.
                    if (callaza_i_clsFDPVZSCZ.CALLAZA_p_Stredisko != "")
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_LoadForm_01");
                        this.CALLAZA_p_Items.Item("CALLAZA_EOM1").CALLAZA_p_Value = CALLAZA_p_Items.Item("CALLAZA_EOM1").CALLAZA_p_Value + callaza_i_sErrMsg + callaza_i_clsFDPVZSCZ.CALLAZA_p_StrediskoPopis;
                    }

                    // Setup ends on pane 1, even after a load from a file above has clicked
                    // CALLAZA_F1.
                    this.CALLAZA_p_SboForm.PaneLevel = 1;
                }
            }
            catch (System.Exception ex)
            {
                // Called methods wrap their errors the same way, so the prefixes chain, for
                // example form.CALLAZA_m_LoadForm :: form.CALLAZA_m_LoadSuvahaVV :: message.
                throw new System.Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
            #endregion
        }

        /// <summary>
        /// The procedure name is built as "sp_" + prefix + add-on code + "_VZS_Ptab_CZ", and the
        /// template is its only parameter. Only a successful call fills the three tables and sets
        /// callaza_i_bValuesP. On error the message is shown and the flag stays false, so
        /// CALLAZA_m_PrepocetHodnot tries again on its next run.
        /// </summary>
        private void CALLAZA_m_GetValuesPSU(string callaza_a_sTemplateSuvaha)
        {
            try
            {
                ArrayList callaza_l_alParams = new ArrayList();
                callaza_l_alParams.Add(callaza_a_sTemplateSuvaha);
                CALLAZA_ResultSP callaza_l_Result = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_VZS_Ptab_CZ", callaza_l_alParams, false);
                if (!callaza_l_Result.CALLAZA_p_IsError)
                {

                    //Kontrola ci neexistuju pocze z PSaU s viac ON
                    callaza_i_dtValuesPVZS = callaza_l_Result.CALLAZA_p_ResultTable;
                    // Clone copies only the schema, so each derived table starts empty and
                    // receives rows through ImportRow.
                    callaza_i_dtDistinctPVZS = callaza_i_dtValuesPVZS.Clone();
                    DataRow[] callaza_l_drResult = callaza_i_dtValuesPVZS.Select();
                    string callaza_l_sOn = "";
                    for (int callaza_l_iCount = 0; callaza_l_iCount < callaza_l_drResult.Length; callaza_l_iCount++)
                    {
                        // A row is imported only when its third column differs from the row just
                        // before it, so only consecutive repeats are dropped: values A, A, B, A
                        // give A, B, A. The result therefore depends on the order in which the
                        // procedure returns rows.
                        if (callaza_l_sOn != callaza_l_drResult[callaza_l_iCount].ItemArray[2].ToString())
                        {
                            callaza_i_dtDistinctPVZS.ImportRow(callaza_l_drResult[callaza_l_iCount]);
                            callaza_l_sOn = callaza_l_drResult[callaza_l_iCount].ItemArray[2].ToString();
                        }
                    }
                    callaza_i_dtValuesVZS = callaza_i_dtValuesPVZS.Clone();
                    // callaza_i_dtValuesVZS keeps only the rows whose ItemIN is not an empty
                    // string.
                    callaza_l_drResult = callaza_i_dtValuesPVZS.Select("ItemIN <> ''");
                    for (int callaza_l_iCount = 0; callaza_l_iCount < callaza_l_drResult.Length; callaza_l_iCount++)
                    {
                        callaza_i_dtValuesVZS.ImportRow(callaza_l_drResult[callaza_l_iCount]);
                    }

                    callaza_i_bValuesP = true;
                }
                else
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_Result.CALLAZA_p_ErrorDescription);
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPSU :: " + ex.Message);
            }
        }

        /// <summary>
        /// Tlačenie fdf pre Adobe Reader
        /// </summary>
        private void CALLAZA_m_PrintSuvahaFDF()
        {
            try
            {
                // Generation runs on the UI thread, unlike the XML save, and uses the CALLAZA_ESAB
                // template name with every space removed, so "A B" becomes "AB". The status text
                // is cleared in finally whether or not generation succeeds.
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callaza_l_clsVykazy.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save2;

                callaza_l_clsVykazy.CALLAZA_m_GenerujVykazZMatrixu4(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value.Replace(" ", ""), callaza_i_TemplateDir, callaza_i_OutputDir, false, false, "");

            }
            catch (System.Exception ex)
            {
                throw new System.Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrintSuvahaFDF :: " + ex.Message);
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_LoadSuvaha()
        {
            try
            {
                // The form is frozen here and unfrozen in the worker thread's finally block. The
                // thread runs in a single-threaded apartment, and this method returns as soon as
                // the thread starts.
                this.CALLAZA_p_SboForm.Freeze(true);

                //funkcionalita v threade
                System.Threading.Thread t = new System.Threading.Thread(CALLAZA_m_ThreadLoadSuvaha);
                t.SetApartmentState(System.Threading.ApartmentState.STA);
                t.Start();

            }
            catch (System.Exception ex)
            {
                throw new System.Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvaha :: " + ex.Message);
            }
        }

        private void CALLAZA_m_ThreadLoadSuvaha()
        {
            string callaza_l_sDirectory = string.Empty;
            string callaza_l_sFile = string.Empty;

            try
            {
                // Set on the worker thread; while it is true, the close handler refuses to close
                // the form.
                callaza_i_bThread = true;

                // With no configured directory, the dialog opens in the add-on's reports path.
                // With an existing directory, it opens there with a backslash appended. With a
                // missing directory, a message names it in place of %par1%, no file is chosen and
                // nothing loads.
                callaza_l_sDirectory = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                if (callaza_l_sDirectory.Equals(string.Empty))
                {
                    callaza_l_sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else //kontrola adresara
                {
                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sDirectory))
                    {
                        callaza_l_sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sDirectory + @"\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sDirectory));
                    }
                }
                // Loading happens only when a non-empty file name came back.
                if (!callaza_l_sFile.Equals(string.Empty))
                {
                    // Pane 1 is selected, and CALLAZA_ESAB is enabled and clicked before loading;
                    // the finally block moves focus away and disables the field again.
                    this.CALLAZA_p_Items.Item("CALLAZA_F1").CALLAZA_m_Click();
                    this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = true;
                    this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_m_Click();
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_LoadSuvaha_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    CALLAZA_Vykazy _o_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                    // The template name without spaces, the chosen file and "ucPod1Suvaha" are
                    // passed to CALLAZA_m_LoadVykaz2x together with this form.
                    _o_clsVykazy.CALLAZA_m_LoadVykaz2x(this, this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value.Replace(" ", ""), callaza_l_sFile, "", "ucPod1Suvaha");
                    // Splits the loaded four-character years and ten-character dates back into
                    // their separate fields, the reverse of what saving composes.
                    this.CALLAZA_m_NastavenieHodnot(false);
                }
            }
            catch (System.Exception callaza_Ex)
            {
                // Shown on the worker thread, where no caller would catch a thrown error.
                this.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadSuvaha :: " + callaza_Ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                // Runs even after a failed load: the flag is cleared, the form is unfrozen and the
                // status text is reset.
                callaza_i_bThread = false;
                this.CALLAZA_p_SboForm.Freeze(false);
                // Focus is moved to CALLAZA_EICO before the template field is disabled again,
                // since a focused item cannot be disabled.
                this.CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();
                this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = false;
                this.CALLAZA_p_SboForm.Update();
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Loads the file named by the parent with a template name built from CALLAZA_ESAB without
        /// spaces, then "_" and the suffix, so "A B" with "PP" gives "AB_PP". It runs on the
        /// calling thread. Whether or not the load succeeds, the finally block unfreezes the form,
        /// moves focus to CALLAZA_EICO and refreshes the form.
        /// </summary>
        private void CALLAZA_m_LoadSuvahaVV(string callaza_a_sVstup)
        {
            string callaza_l_sSuvaha = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value.Replace(" ", "") + "_" + callaza_a_sVstup;
            try
            {
                string callaza_l_sFile = callaza_i_clsFDPVZSCZ.CALLAZA_p_File;
                this.CALLAZA_p_Items.Item("CALLAZA_F1").CALLAZA_m_Click();
                this.CALLAZA_p_SboForm.Freeze(true);
                CALLAZA_Vykazy _o_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                _o_clsVykazy.CALLAZA_m_LoadVykaz2x(this, callaza_l_sSuvaha, callaza_l_sFile, "", "ucPod1Suvaha");
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvahaVV :: " + ex.Message);
            }
            finally
            {
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();
                this.CALLAZA_p_SboForm.Update();
            }
        }

        /// <summary>
        /// Po zmene hodnoty v matici sa prepočítajú súčtové položky, ktoré od nej závisia
        /// </summary>

        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID, int callaza_a_iRow, string callaza_a_sCol)
        {
            ArrayList callaza_l_arlRadky = new ArrayList();
            ArrayList callaza_l_arlRadky2 = new ArrayList();
            // The last character of the column UID selects the amount column that is read and
            // written, so editing ColZSE3 recalculates only ColZSE3 cells. A column UID ending in
            // a two-digit number would give only its final digit.
            string callaza_l_sPosition = callaza_a_sCol.Substring(callaza_a_sCol.Length - 1, 1);
            string callaza_l_sRow = "";
            string callaza_l_sParCel = "";
            double callaza_l_dbSuma = 0;
            bool callaza_execRakcedure = false;
            string callaza_l_sPoradie = "";
            string callaza_l_sColE = "ColZSE";

            try
            {
                // Fetches the rule table on the first edit if form load did not. Nothing is
                // recalculated when the table stays null or empty, or when the item is not
                // CALLAZA_MVZS.
                if (callaza_i_bValuesP == false && callaza_a_sItemUID == "CALLAZA_MVZS")
                {
                    this.CALLAZA_m_GetValuesPSU(callaza_i_clsFDPVZSCZ.CALLAZA_p_Template);
                }
                if ((callaza_a_sItemUID == "CALLAZA_MVZS") && (callaza_i_dtValuesPVZS != null) && (callaza_i_dtValuesPVZS.Rows.Count > 0))
                {
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    this.CALLAZA_p_SboForm.Freeze(true);
                    // Records the freeze so that finally unfreezes the form only when an exception
                    // skips the normal unfreeze below.
                    callaza_execRakcedure = true;

                    // The work list starts with the edited row as an int; later rounds hold
                    // strings from the rule table, and both are compared through ToString.
                    callaza_l_arlRadky.Add(callaza_a_iRow);

                    // Recalculation proceeds level by level. For each listed row, every rule row
                    // whose fifth column names that row gives a target row from its third column.
                    // The target's value is rebuilt from all rule rows with that target, adding or
                    // subtracting the cell named in their fifth column according to the sign in
                    // the fourth. Each target goes into the next list, and the loop ends when a
                    // round finds no rule naming a listed row, which requires the rules to contain
                    // no cycle.
                    while (callaza_l_arlRadky.Count > 0)
                    {
                        callaza_l_arlRadky2.Clear();
                        foreach (object callaza_l_oItem in callaza_l_arlRadky)
                        {
                            // Reset for each listed row. It skips only a target equal to the one
                            // matched just before, so a target that appears in non-adjacent rule
                            // rows is recalculated and queued more than once.
                            callaza_l_sPoradie = "";
                            foreach (DataRow callaza_l_drResult in callaza_i_dtValuesPVZS.Rows)
                            {
                                if (callaza_l_oItem.ToString() == callaza_l_drResult.ItemArray[4].ToString() && callaza_l_drResult.ItemArray[2].ToString() != callaza_l_sPoradie)
                                {
                                    callaza_l_sPoradie = callaza_l_drResult.ItemArray[2].ToString();
                                    callaza_l_sRow = callaza_l_drResult.ItemArray[2].ToString();
                                    callaza_l_arlRadky2.Add(callaza_l_drResult.ItemArray[2].ToString());
                                    callaza_l_dbSuma = 0;
                                    foreach (DataRow callaza_l_drResult2 in callaza_i_dtValuesPVZS.Rows)
                                    {
                                        if (callaza_l_drResult2.ItemArray[2].ToString() == callaza_l_drResult.ItemArray[2].ToString())
                                        {
                                            callaza_l_sParCel = callaza_l_drResult2.ItemArray[4].ToString();
                                            // Example: rules make row 10 = +3 +4 −5. Editing row 4
                                            // in ColZSE2, with 100, 50 and 30 in rows 3, 4 and 5,
                                            // writes 100 + 50 − 30 = 120 into row 10, and row 10
                                            // becomes the next round's list. A sign other than "+"
                                            // or "-" leaves the sum unchanged, and a non-numeric
                                            // row reference makes int.Parse throw.
                                            switch (callaza_l_drResult2.ItemArray[3].ToString())
                                            {
                                                case ("+"):
                                                    callaza_l_dbSuma += this.CALLAZA_m_ParseDouble(callaza_i_clsMatrixMVZS.CALLAZA_m_GetCellValueConverted(callaza_l_sColE + callaza_l_sPosition, int.Parse(callaza_l_sParCel)));
                                                    break;
                                                case ("-"):
                                                    callaza_l_dbSuma -= this.CALLAZA_m_ParseDouble(callaza_i_clsMatrixMVZS.CALLAZA_m_GetCellValueConverted(callaza_l_sColE + callaza_l_sPosition, int.Parse(callaza_l_sParCel)));
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                    }
                                    // The sum is written back after converting its default
                                    // ToString text with the SQL-to-SAP number conversion.
                                    callaza_i_clsMatrixMVZS.CALLAZA_m_SetCellValue(callaza_l_sColE + callaza_l_sPosition, int.Parse(callaza_l_sRow), this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dbSuma.ToString()));
                                    callaza_l_dbSuma = 0;
                                }
                            }
                        }
                        callaza_l_arlRadky.Clear();
                        // A copy is needed because callaza_l_arlRadky2 is cleared at the start of
                        // the next round.
                        callaza_l_arlRadky = (ArrayList)callaza_l_arlRadky2.Clone();
                    }
                    this.CALLAZA_p_SboForm.Freeze(false);
                    callaza_execRakcedure = false;
                    this.CALLAZA_p_SboForm.Update();
                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + ex.Message);
            }
            finally
            {
                // True here only when an exception left the form frozen.
                if (callaza_execRakcedure)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                }
            }
        }

        /// <summary>
        /// Uloží hodnoty do súboru * XML
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {

            try
            {
                // Composes the full years and dates on the UI thread before the worker starts. A
                // failure there is shown in a message box rather than thrown, so the thread still
                // starts.
                this.CALLAZA_m_NastavenieHodnot(true);

                //funkcionalita v threade
                System.Threading.Thread t = new System.Threading.Thread(CALLAZA_m_ThreadSaveToXML);
                // Unlike the load, the save does not freeze the form, and this method returns as
                // soon as the thread starts.
                t.SetApartmentState(System.Threading.ApartmentState.STA);
                t.Start();

            }
            catch (System.Exception ex)
            {
                throw new System.Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + ex.Message);
            }

        }

        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                callaza_i_bThread = true;
                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_l_clsVykazy.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save;
                // callaza_i_sTypVystupu, set to an empty string by the constructor, is passed as
                // the encoding.
                callaza_l_clsVykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;
                // The template name is handled as in printing, but with the xml1 output type and
                // the save mode instead of save2.
                callaza_l_clsVykazy.CALLAZA_m_GenerujVykazZMatrixu4(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this, this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value.Replace(" ", ""), callaza_i_TemplateDir, callaza_i_OutputDir, false, false, "");
            }
            catch (System.Exception ex)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// Naplní edit text položky pre roky a dátumy
        /// </summary>
        private void CALLAZA_m_NastavenieHodnot(bool callaza_a_bSetEditTexty)
        {
            try
            {
                // Composing: each year field gets its label caption followed by its combo value,
                // so caption "EF" and value "GH" give "EFGH". Each date becomes day, ".", month,
                // ".", then label caption plus year value, giving a text such as "AB.CD.EFGH". The
                // else branch reverses this, but only for values of the expected lengths.
                if (callaza_a_bSetEditTexty)
                {
                    this.CALLAZA_p_Items.Item("CALLAZA_ER").CALLAZA_p_Value = this.CALLAZA_p_Items.Item("CALLAZA_LR").CALLAZA_p_SboStaticText.Caption + this.CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value;
                    this.CALLAZA_p_Items.Item("CALLAZA_EROO").CALLAZA_p_Value = this.CALLAZA_p_Items.Item("CALLAZA_LROO").CALLAZA_p_SboStaticText.Caption + this.CALLAZA_p_Items.Item("CALLAZA_CROO").CALLAZA_p_Value;
                    this.CALLAZA_p_Items.Item("CALLAZA_EROD").CALLAZA_p_Value = this.CALLAZA_p_Items.Item("CALLAZA_LROD").CALLAZA_p_SboStaticText.Caption + this.CALLAZA_p_Items.Item("CALLAZA_CROD").CALLAZA_p_Value;
                    this.CALLAZA_p_Items.Item("CALLAZA_ERPO").CALLAZA_p_Value = this.CALLAZA_p_Items.Item("CALLAZA_LRPO").CALLAZA_p_SboStaticText.Caption + this.CALLAZA_p_Items.Item("CALLAZA_CRPO").CALLAZA_p_Value;
                    this.CALLAZA_p_Items.Item("CALLAZA_ERPD").CALLAZA_p_Value = this.CALLAZA_p_Items.Item("CALLAZA_LRPD").CALLAZA_p_SboStaticText.Caption + this.CALLAZA_p_Items.Item("CALLAZA_CRPD").CALLAZA_p_Value;
                    this.CALLAZA_p_Items.Item("CALLAZA_EDATZ").CALLAZA_p_Value = this.CALLAZA_p_Items.Item("CALLAZA_CDZ").CALLAZA_p_Value + "." + this.CALLAZA_p_Items.Item("CALLAZA_CMZ").CALLAZA_p_Value + "." + this.CALLAZA_p_Items.Item("CALLAZA_LRZ").CALLAZA_p_SboStaticText.Caption + this.CALLAZA_p_Items.Item("CALLAZA_CRZ").CALLAZA_p_Value;
                    this.CALLAZA_p_Items.Item("CALLAZA_EDATS").CALLAZA_p_Value = this.CALLAZA_p_Items.Item("CALLAZA_CDS").CALLAZA_p_Value + "." + this.CALLAZA_p_Items.Item("CALLAZA_CMS").CALLAZA_p_Value + "." + this.CALLAZA_p_Items.Item("CALLAZA_LRS").CALLAZA_p_SboStaticText.Caption + this.CALLAZA_p_Items.Item("CALLAZA_CRS").CALLAZA_p_Value;
                }
                else
                {
                    string callaza_l_sDatum = "";

                    // A year is split only when it is exactly four characters long, and its last
                    // two characters go to the combo, so "EFGH" gives "GH". A value of any other
                    // length leaves the combo unchanged.
                    if (this.CALLAZA_p_Items.Item("CALLAZA_ER").CALLAZA_p_Value.Length == 4)
                    {
                        this.CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value = this.CALLAZA_p_Items.Item("CALLAZA_ER").CALLAZA_p_Value.Substring(2, 2);
                    }
                    if (this.CALLAZA_p_Items.Item("CALLAZA_EROO").CALLAZA_p_Value.Length == 4)
                    {
                        this.CALLAZA_p_Items.Item("CALLAZA_CROO").CALLAZA_p_Value = this.CALLAZA_p_Items.Item("CALLAZA_EROO").CALLAZA_p_Value.Substring(2, 2);
                    }
                    if (this.CALLAZA_p_Items.Item("CALLAZA_EROD").CALLAZA_p_Value.Length == 4)
                    {
                        this.CALLAZA_p_Items.Item("CALLAZA_CROD").CALLAZA_p_Value = this.CALLAZA_p_Items.Item("CALLAZA_EROD").CALLAZA_p_Value.Substring(2, 2);
                    }
                    if (this.CALLAZA_p_Items.Item("CALLAZA_ERPO").CALLAZA_p_Value.Length == 4)
                    {
                        this.CALLAZA_p_Items.Item("CALLAZA_CRPO").CALLAZA_p_Value = this.CALLAZA_p_Items.Item("CALLAZA_ERPO").CALLAZA_p_Value.Substring(2, 2);
                    }
                    if (this.CALLAZA_p_Items.Item("CALLAZA_ERPD").CALLAZA_p_Value.Length == 4)
                    {
                        this.CALLAZA_p_Items.Item("CALLAZA_CRPD").CALLAZA_p_Value = this.CALLAZA_p_Items.Item("CALLAZA_ERPD").CALLAZA_p_Value.Substring(2, 2);
                    }
                    // A date is split only when it is ten characters long. For "AB.CD.EFGH" the
                    // day is "AB" from position 0, the month "CD" from position 3 and the year
                    // "GH" from position 8; the first two year characters are not written back.
                    if (this.CALLAZA_p_Items.Item("CALLAZA_EDATZ").CALLAZA_p_Value.Length == 10)
                    {
                        callaza_l_sDatum = this.CALLAZA_p_Items.Item("CALLAZA_EDATZ").CALLAZA_p_Value;
                        this.CALLAZA_p_Items.Item("CALLAZA_CDZ").CALLAZA_p_Value = callaza_l_sDatum.Substring(0, 2);//Deň
                        this.CALLAZA_p_Items.Item("CALLAZA_CMZ").CALLAZA_p_Value = callaza_l_sDatum.Substring(3, 2);//Mesiac
                        this.CALLAZA_p_Items.Item("CALLAZA_CRZ").CALLAZA_p_Value = callaza_l_sDatum.Substring(8, 2);//Rok
                    }
                    if (this.CALLAZA_p_Items.Item("CALLAZA_EDATS").CALLAZA_p_Value.Length == 10)
                    {
                        callaza_l_sDatum = this.CALLAZA_p_Items.Item("CALLAZA_EDATS").CALLAZA_p_Value;
                        this.CALLAZA_p_Items.Item("CALLAZA_CDS").CALLAZA_p_Value = callaza_l_sDatum.Substring(0, 2);//Deň
                        this.CALLAZA_p_Items.Item("CALLAZA_CMS").CALLAZA_p_Value = callaza_l_sDatum.Substring(3, 2);//Mesiac
                        this.CALLAZA_p_Items.Item("CALLAZA_CRS").CALLAZA_p_Value = callaza_l_sDatum.Substring(8, 2);//Rok
                    }
                }

            }
            catch (System.Exception callaza_Ex)
            {
                // Errors are shown rather than thrown, so callers such as CALLAZA_m_SaveToXML
                // continue after a failed step.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_NastavenieHodnot :: " + callaza_Ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
        }
        #endregion
    }
}
