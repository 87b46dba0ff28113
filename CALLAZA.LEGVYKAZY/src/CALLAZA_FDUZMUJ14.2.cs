/*
 * Runs a form that shows three matrices: balance sheet assets, balance sheet liabilities and the
 * income statement. They are filled from result tables held by a parent CALLAZA_FDPUZPOD form, and
 * the form keeps their computed rows consistent while the user edits. The constructor finds that
 * parent, and the load event reads the parent's template, currency and rounding settings, fills
 * the header items and matrices, and decides which cells, columns and buttons are usable. Rule
 * tables from a stored procedure list, for each output row, the signed input rows it sums. A
 * validated edit starts CALLAZA_m_PrepocetHodnot, which recomputes the dependent rows wave by
 * wave. Buttons print the form through CALLAZA_Vykazy, export it to XML on a worker thread, or
 * load values from a chosen file on another worker thread, and callaza_i_bThread blocks closing
 * the form while a worker runs.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using SAPbouiCOM;
using CALLAZA.Base.StoredProcs;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Formulár pre položku menú CALLAZA_FDUZMUJ14 - Suvaha
    /// </summary>
    public partial class CALLAZA_FDUZMUJ14 : CALLAZA_Form
    {
        /// <summary>
        /// Starts with an empty error text, empty template and output directories and an empty
        /// output type. CALLAZA_m_LoadForm fills the directories later. The output type is handed
        /// to the XML export as its encoding.
        /// </summary>
        public CALLAZA_FDUZMUJ14(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sErrMsg = string.Empty;
            callaza_i_TemplateDir = "";
            callaza_i_OutputDir = "";
            callaza_i_sTypVystupu = "";

            // Kept in its own field because CALLAZA_p_AddOn and CALLAZA_p_Bussiness read it from
            // there. Every language lookup, path and message box reached through those properties
            // depends on this assignment.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Must run after the base constructor has stored the parent object. Everything in
            // CALLAZA_m_LoadForm depends on the parent form found here.
            CALLAZA_m_SettingParentForms(); //V prípade použitia formu z inej položky menu

        }

        /// <summary>
        /// Nastavenie prislúchajúcich parent formularov - formulár jednotlivých položiek nie sú načítané, ale existujú
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            // The parent is matched by its full type name. Only a CALLAZA_FDPUZPOD parent is kept.
            // When the form is opened from any other menu item, callaza_i_clsFDPUZPOD stays null
            // and CALLAZA_m_LoadForm fills nothing.
            if(base.CALLAZA_p_ParentObject != null)
            {
                // The comparison uses the exact full type name. Only an object whose runtime type
                // is CALLAZA_FDPUZPOD itself passes, and an instance of a class derived from it
                // would not match.
                if (base.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPUZPOD")
                    callaza_i_clsFDPUZPOD = (CALLAZA_FDPUZPOD)base.CALLAZA_p_ParentObject;
            }
        }

        /// <summary>
        /// Returns the add-on given to the constructor. Message texts, the add-on code, the
        /// namespace prefix and the directory paths used in this form are all read through it.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Reads the business object from the add-on on every access instead of caching it. It runs
        /// the stored procedure, converts numbers into the matrix format and supplies the Yes, No
        /// and Cancel button captions.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// LoadForm
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Fills the form from the parent before the base load handling runs.
            // CALLAZA_m_LoadForm rethrows any error with the form name in front, so a failure
            // there also skips the base call.
            CALLAZA_m_LoadForm();

			base.CALLAZA_m_FormLoadEvent();
        }


        //pm_Event regionálne eventy pre všetky métody formulára 
       #region "Form events"

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The four tab items CALLAZA_FUZ1 to CALLAZA_FUZ4 select panes 1 to 4. Pressing any
            // other item leaves the pane as it is, and an error here only produces a message box.
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FUZ1":
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FUZ2":
                        this.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FUZ3":
                        this.CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                    case "CALLAZA_FUZ4":
                        this.CALLAZA_p_SboForm.PaneLevel = 4;
                        break;
                }
            }
            catch (Exception ex)
            {
                // The error is shown with a single button and is not rethrown, so the finally
                // block below still hands the event to the base form.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                // BubbleEvent is an out parameter and this base call is its only assignment in the
                // method. It sits in finally so it runs on every path, including after a failed
                // pane switch.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out  BubbleEvent);

            }
        
		}

        /// <summary>
        /// Handles presses after the default action: CALLAZA_BPRNT prints, CALLAZA_BXML exports and
        /// CALLAZA_BNS loads values from a file. Print and export throw wrapped errors, which skip
        /// the base call below. The load starts a worker thread that reports its own errors.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BPRNT":
                    int callaza_l_iReturnProcess = 1;
                    // When rounding is off, the user must confirm before printing. MessageBox
                    // returns 1 for the first (Yes) button, so only Yes keeps
                    // callaza_l_iReturnProcess at 1 and lets the print go ahead.
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        // The confirmation text is looked up under the key CALLAZA_FDSUV, and the
                        // two buttons get the business object's Yes and No captions. Choosing No
                        // returns 2, so nothing is printed.
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        callaza_l_iReturnProcess = this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                    }
                    if (callaza_l_iReturnProcess == 1)
                    {
                        CALLAZA_m_PrintSuvahaFDF();
                    }
                    break;
                // The export first copies the composed year and date texts into their edit fields
                // on this thread, and then writes the file on a worker thread.
                case "CALLAZA_BXML":
                    CALLAZA_m_SaveToXML();
                    break;
                // Loading runs on a worker thread. The form is frozen at once and stays frozen
                // until that worker's finally block releases it.
                case "CALLAZA_BNS":
                    CALLAZA_m_LoadSuvaha();
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out  BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Only the three matrices have UIDs starting with "CALLAZA_M". Recalculation runs only
            // when the value really changed, so merely leaving a cell does not trigger the full
            // propagation.
            if (pVal.ItemUID.StartsWith("CALLAZA_M"))
            {
                if (pVal.ItemChanged == true)
                {
                    // Passes the matrix UID, the edited row and the column UID. The last character
                    // of the column UID selects which value columns are recomputed.
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID, pVal.Row, pVal.ColUID);
                }

            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out  BubbleEvent);
        }

        /// <summary>
        /// Refuses to close the form while CALLAZA_m_ThreadLoadSuvaha or CALLAZA_m_ThreadSaveToXML
        /// has callaza_i_bThread set. When closing is allowed, the base close handling runs and may
        /// still set BubbleEvent to false.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                if (callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
            }
            catch
            {
            }
            if (BubbleEvent)
            {
                // The base handler is skipped while a worker runs, so the close is refused without
                // any further close processing.
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out  BubbleEvent);
            }
        }
        #endregion

        #region "Metódy formulára"

        /// <summary>
        /// Métoda pre načítanie tohto AddOn formulára - CALLAZA_m_Load
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try 
            {
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // Both directories are read once here. Print and XML export pass them to
                // CALLAZA_Vykazy, while the file dialog of the load looks up its own directory
                // each time it opens.
                callaza_i_TemplateDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                
                // The three matrix wrappers are looked up once and kept in fields.
                // CALLAZA_m_PrepocetHodnot reads and writes cells through them, so they must be
                // set before any validate event reaches that method.
                callaza_i_clsMatrixMSUVA = base.CALLAZA_p_Matrixes.Item("CALLAZA_MSUVA");
                callaza_i_clsMatrixMSUVP = base.CALLAZA_p_Matrixes.Item("CALLAZA_MSUVP");
                callaza_i_clsMatrixMVZS = base.CALLAZA_p_Matrixes.Item("CALLAZA_MVZS");

                // Without a parent CALLAZA_FDPUZPOD form there is no template, no data and no
                // settings, so the form stays empty.
                if (callaza_i_clsFDPUZPOD != null)
                {
                    // CALLAZA_ESAB holds the template name. Print, export and both load paths read
                    // it back from this item, and CALLAZA_m_LoadSuvahaVV appends _PP or _AP to it.
                    base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = callaza_i_clsFDPUZPOD.CALLAZA_p_Template;
                    
                    // Kept in a field because the print handler asks for confirmation when
                    // rounding is off. Without rounding, a notice goes into CALLAZA_EOM2, both
                    // CALLAZA_EOM2 and CALLAZA_EUL are disabled, and further down the load and XML
                    // buttons are disabled too.
                    callaza_i_bZaokruhlovanie = callaza_i_clsFDPUZPOD.CALLAZA_p_Zaokruhlovanie;
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_01");
                        base.CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value = callaza_i_sErrMsg;
                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_EUL", false);
                    }

                    //Typ od-do
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_02");
                    // The period text is a localized prefix followed by the caption of the
                    // parent's option button for the chosen type: 1 for CALLAZA_OUCT, 2 for
                    // CALLAZA_ODOK and 3 for CALLAZA_ODPH. Any other value leaves CALLAZA_EODD
                    // unchanged, and the prefix fetched above is then unused.
                    switch (callaza_i_clsFDPUZPOD.CALLAZA_p_iTypOdDo)
                    {
                        case 1:
                            base.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + callaza_i_clsFDPUZPOD.CALLAZA_p_Items.Item("CALLAZA_OUCT").CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 2:
                            base.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + callaza_i_clsFDPUZPOD.CALLAZA_p_Items.Item("CALLAZA_ODOK").CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 3:
                            base.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + callaza_i_clsFDPUZPOD.CALLAZA_p_Items.Item("CALLAZA_ODPH").CALLAZA_p_SboOptionButton.Caption;
                            break;
                    }

                    // The rounding caption checks the parent property again instead of the stored
                    // field. At this point both hold the same value.
                    if(!callaza_i_clsFDPUZPOD.CALLAZA_p_Zaokruhlovanie)
                        base.CALLAZA_p_Items.Item("CALLAZA_LZAO").CALLAZA_p_SboStaticText.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_04");

                    //Načítanie dát suvahy
                    if (callaza_i_clsFDPUZPOD.CALLAZA_p_ResultSUV != null)
                    {
                        // A null or empty balance sheet result skips all matrix filling, including
                        // the income statement matrix. The button, label, file and cost-centre
                        // handling below still runs.
                        if (callaza_i_clsFDPUZPOD.CALLAZA_p_ResultSUV.Rows.Count > 0)
                        {
                            //Načítanie hodnôt do použitých premenných
                            if (!callaza_i_bValuesP && callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaPovolena == true)
                            {
                                CALLAZA_m_GetValuesPSU(callaza_i_clsFDPUZPOD.CALLAZA_p_Template, "SUV");
                                CALLAZA_m_GetValuesPSU(callaza_i_clsFDPUZPOD.CALLAZA_p_Template, "VZS");
                            }
                            // Row 0 of the result carries the header values. Each result column
                            // whose name equals an item UID on this form is copied into that item
                            // through CALLAZA_p_ValueConverted. Other columns are ignored, so if
                            // the names differ the value is simply not shown.
                            DataRow callaza_l_drHeader = callaza_i_clsFDPUZPOD.CALLAZA_p_ResultSUV.Rows[0];
                            //Naplnenie formulára pri aktualizácii hlavičky
                            foreach (DataColumn dc in callaza_l_drHeader.Table.Columns)
                            {
                                if (base.CALLAZA_p_Items.CALLAZA_m_Contains(dc.ColumnName))
                                    base.CALLAZA_p_Items.Item(dc.ColumnName).CALLAZA_p_ValueConverted = callaza_l_drHeader[dc.ColumnName].ToString();
                            }

                            //Naplnenie matrixu aktív 
                            callaza_i_clsMatrixMSUVA.CALLAZA_m_SetMatrixFromDataRows(callaza_i_clsFDPUZPOD.CALLAZA_p_ResultSUV.Select("ColSAC<>''", "Riadok"), false);
                            // Asset rows are the result rows with a non-empty ColSAC, ordered by
                            // Riadok. The loop index 4 to 9 is passed straight to SetCellEditable,
                            // and the hashtable values are that index plus one. For example, index
                            // 6 gives "7", which is ColSAE3, and index 7 gives "8", which is
                            // ColSAE7.
                            int[] callaza_l_aColumns = new int[2] { 4, 9 };
                            Hashtable callaza_l_htColumns = new Hashtable();
                            callaza_l_htColumns.Add("ColSAE1", 5);
                            callaza_l_htColumns.Add("ColSAE2", 6);
                            callaza_l_htColumns.Add("ColSAE3", 7);
                            callaza_l_htColumns.Add("ColSAE7", 8);
                            callaza_l_htColumns.Add("ColSAE4", 9);
                            callaza_l_htColumns.Add("ColSAE8", 10);
                            
                            // Cells are opened for editing only when the parent allows updates.
                            // Otherwise this code makes no cell editable.
                            if (callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaPovolena == true)
                            {
                                for (int callaza_l_iRow = 1; callaza_l_iRow <= callaza_i_clsMatrixMSUVA.CALLAZA_m_RowsCount(); callaza_l_iRow++)
                                {
                                    bool callaza_l_bUprav = false;
                                    // A row counts as computed when its ColSAC code appears as
                                    // ItemOUT in the distinct rule table. If that table is null or
                                    // empty, every row counts as an input row and is opened for
                                    // editing.
                                    if (callaza_i_dtDistinctPSU != null && callaza_i_dtDistinctPSU.Rows.Count > 0)
                                    {

                                    string callaza_l_sItemOUT = callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValue("ColSAC", callaza_l_iRow);
                                    if (callaza_i_dtDistinctPSU.Select("ItemOUT ='" + callaza_l_sItemOUT + "'").Length > 0)
                                        callaza_l_bUprav = true;

                                    }
                                    // Computed rows stay closed, so their values come only from
                                    // CALLAZA_m_PrepocetHodnot. When summary-row updating is "Y",
                                    // every row is opened, computed ones included.
                                    if (callaza_l_bUprav == false || callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                    {
                                        for (int callaza_l_iColumn = callaza_l_aColumns[0]; callaza_l_iColumn <= callaza_l_aColumns[1]; callaza_l_iColumn++)
                                        {
                                            // With summary-row updating on, every value cell of
                                            // the row becomes editable. Otherwise the net columns
                                            // ColSAE3 and ColSAE7 stay locked, because
                                            // CALLAZA_m_PrepocetHodnot writes them from the gross
                                            // and correction columns.
                                            if (callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                            {
                                                callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.CommonSetting.SetCellEditable(callaza_l_iRow, callaza_l_iColumn, true);
                                            }
                                            else
                                            {
                                                string callaza_l_sColumn = (callaza_l_iColumn + 1).ToString();
                                                // The index plus one is compared as text with the
                                                // hashtable positions. Indexes 6 and 7 are skipped,
                                                // and indexes 4, 5, 8 and 9 (ColSAE1, ColSAE2,
                                                // ColSAE4, ColSAE8) become editable.
                                                if (callaza_l_sColumn != callaza_l_htColumns["ColSAE3"].ToString() && callaza_l_sColumn != callaza_l_htColumns["ColSAE7"].ToString())
                                                {
                                                    callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.CommonSetting.SetCellEditable(callaza_l_iRow, callaza_l_iColumn, true);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Column widths follow the parent's currency flags. With only the
                            // company currency, ColSAE3 and ColSAE4 are set to 190 and ColSAE7 and
                            // ColSAE8 to 0. With only the system currency it is the other way
                            // round. With both flags set, or neither, no width changes.
                            for (int callaza_l_iColumn = callaza_l_aColumns[0]; callaza_l_iColumn <= callaza_l_aColumns[1]; callaza_l_iColumn++)
                            {
                                string callaza_l_sColumn = (callaza_l_iColumn + 1).ToString();
                                
                                if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                                {
                                    if (callaza_l_sColumn == callaza_l_htColumns["ColSAE3"].ToString() || callaza_l_sColumn == callaza_l_htColumns["ColSAE4"].ToString())
                                    {
                                        // The position text picks the pair: "7" pairs ColSAE3 with
                                        // ColSAE7 and "9" pairs ColSAE4 with ColSAE8. Each pair is
                                        // therefore handled once per loop.
                                        Column callaza_l_clmnFir = callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sColumn == callaza_l_htColumns["ColSAE3"].ToString() ? "ColSAE3" : "ColSAE4");
                                        Column callaza_l_clmnSys = callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sColumn == callaza_l_htColumns["ColSAE3"].ToString() ? "ColSAE7" : "ColSAE8");
                                        if (!callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                                        {
                                            callaza_l_clmnFir.Width = 190;
                                            callaza_l_clmnSys.Width = 0;
                                        }
                                    }
                                }
                                if (callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                                {
                                    // In the system-currency branch, "8" pairs ColSAE7 with
                                    // ColSAE3 and "10" pairs ColSAE8 with ColSAE4. The company
                                    // column is hidden only when the company currency is off.
                                    if (callaza_l_sColumn == callaza_l_htColumns["ColSAE7"].ToString() || callaza_l_sColumn == callaza_l_htColumns["ColSAE8"].ToString())
                                    {
                                        Column callaza_l_clmnSys = callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sColumn == callaza_l_htColumns["ColSAE7"].ToString() ? "ColSAE7" : "ColSAE8");
                                        Column callaza_l_clmnFir = callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sColumn == callaza_l_htColumns["ColSAE7"].ToString() ? "ColSAE3" : "ColSAE4");
                                        if (!callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                                        {
                                            callaza_l_clmnSys.Width = 190;
                                            callaza_l_clmnFir.Width = 0;
                                        }
                                    }
                                }
                            }

                            //Naplnenie matrixu pasíva
                            callaza_i_clsMatrixMSUVP.CALLAZA_m_SetMatrixFromDataRows(callaza_i_clsFDPUZPOD.CALLAZA_p_ResultSUV.Select("ColSPC<>''", "Riadok"), false);
                            // Liability rows are the result rows with a non-empty ColSPC, ordered
                            // by Riadok. Index 4 to 7 matches positions 5 to 8, that is ColSPE5,
                            // ColSPE9, ColSPE6 and ColSPEA. Unlike the assets, no value column of
                            // an opened liability row stays locked.
                            int[] callaza_l_aPColumns = new int[2] { 4, 7 };
                            Hashtable callaza_l_htPColumns = new Hashtable();
                            callaza_l_htPColumns.Add("ColSPE5", 5);
                            callaza_l_htPColumns.Add("ColSPE9", 6);
                            callaza_l_htPColumns.Add("ColSPE6", 7);
                            callaza_l_htPColumns.Add("ColSPEA", 8);
                            if (callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaPovolena == true)
                            {
                                for (int callaza_l_iRow = 1; callaza_l_iRow <= callaza_i_clsMatrixMSUVP.CALLAZA_m_RowsCount(); callaza_l_iRow++)
                                {
                                    bool callaza_l_bUprav = false;
                                    if (callaza_i_dtDistinctPSU != null && callaza_i_dtDistinctPSU.Rows.Count > 0)
                                    {

                                    // Liability codes are checked against the same distinct
                                    // balance sheet rule table as the asset codes, because the
                                    // rules for both sides come in one table.
                                    string callaza_l_sItemOUT = callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValue("ColSPC", callaza_l_iRow);
                                    if (callaza_i_dtDistinctPSU.Select("ItemOUT ='" + callaza_l_sItemOUT + "'").Length > 0)
                                        callaza_l_bUprav = true;

                                    }
                                    if (callaza_l_bUprav == false || callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                    {
                                        for (int callaza_l_iColumn = callaza_l_aPColumns[0]; callaza_l_iColumn <= callaza_l_aPColumns[1]; callaza_l_iColumn++)
                                        {
                                            callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix.CommonSetting.SetCellEditable(callaza_l_iRow, callaza_l_iColumn, true);
                                        }
                                    }
                                }
                            }
                            // Same width rule as for the assets, but with 305 instead of 190.
                            // ColSPE5 and ColSPE6 belong to the company currency, and ColSPE9 and
                            // ColSPEA to the system currency.
                            for (int callaza_l_iColumn = callaza_l_aPColumns[0]; callaza_l_iColumn <= callaza_l_aPColumns[1]; callaza_l_iColumn++)
                            {
                                string callaza_l_sColumn = (callaza_l_iColumn + 1).ToString();
                                
                                if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                                {
                                    if (callaza_l_sColumn == callaza_l_htPColumns["ColSPE5"].ToString() || callaza_l_sColumn == callaza_l_htPColumns["ColSPE6"].ToString())
                                    {
                                        Column callaza_l_clmnFir = callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sColumn == callaza_l_htPColumns["ColSPE5"].ToString() ? "ColSPE5" : "ColSPE6");
                                        Column callaza_l_clmnSys = callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sColumn == callaza_l_htPColumns["ColSPE5"].ToString() ? "ColSPE9" : "ColSPEA");
                                        if (!callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                                        {
                                            callaza_l_clmnFir.Width = 305;
                                            callaza_l_clmnSys.Width = 0;
                                        }
                                    }
                                }
                                if (callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                                {
                                    if (callaza_l_sColumn == callaza_l_htPColumns["ColSPE9"].ToString() || callaza_l_sColumn == callaza_l_htPColumns["ColSPEA"].ToString())
                                    {
                                        Column callaza_l_clmnSys = callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sColumn == callaza_l_htPColumns["ColSPE9"].ToString() ? "ColSPE9" : "ColSPEA");
                                        Column callaza_l_clmnFir = callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sColumn == callaza_l_htPColumns["ColSPE9"].ToString() ? "ColSPE5" : "ColSPE6");
                                        if (!callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                                        {
                                            callaza_l_clmnSys.Width = 305;
                                            callaza_l_clmnFir.Width = 0;
                                        }
                                    }
                                }
                            }

                            // The income statement comes from the separate CALLAZA_p_ResultVZS
                            // table, but only when the balance sheet result has rows. It uses the
                            // same editing and width rules as the liability matrix.
                            callaza_i_clsMatrixMVZS.CALLAZA_m_SetMatrixFromDataRows(callaza_i_clsFDPUZPOD.CALLAZA_p_ResultVZS.Select("ColZSC<>''", "Riadok"), false);
                            // Income statement positions 5 to 8 are ColZSE1, ColZSE3, ColZSE2 and
                            // ColZSE4. Computed rows are recognized through the distinct income
                            // rule table, matched against the row code in ColZSC.
                            int[] callaza_l_aZColumns = new int[2] { 4, 7 };
                            Hashtable callaza_l_htZColumns = new Hashtable();
                            callaza_l_htZColumns.Add("ColZSE1", 5);
                            callaza_l_htZColumns.Add("ColZSE3", 6);
                            callaza_l_htZColumns.Add("ColZSE2", 7);
                            callaza_l_htZColumns.Add("ColZSE4", 8);
                            if (callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaPovolena == true)
                            {
                                for (int callaza_l_iRow = 1; callaza_l_iRow <= callaza_i_clsMatrixMVZS.CALLAZA_m_RowsCount(); callaza_l_iRow++)
                                {
                                    bool callaza_l_bUprav = false;
                                    if (callaza_i_dtDistinctPVZS != null && callaza_i_dtDistinctPVZS.Rows.Count > 0)
                                    {

                                    string callaza_l_sItemOUT = callaza_i_clsMatrixMVZS.CALLAZA_m_GetCellValue("ColZSC", callaza_l_iRow);
                                    if (callaza_i_dtDistinctPVZS.Select("ItemOUT ='" + callaza_l_sItemOUT + "'").Length > 0)
                                        callaza_l_bUprav = true;

                                    }
                                    if (callaza_l_bUprav == false || callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                    {
                                        for (int callaza_l_iColumn = callaza_l_aZColumns[0]; callaza_l_iColumn <= callaza_l_aZColumns[1]; callaza_l_iColumn++)
                                        {
                                            callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.CommonSetting.SetCellEditable(callaza_l_iRow, callaza_l_iColumn, true);
                                        }
                                    }
                                }
                            }
                            // ColZSE1 and ColZSE2 belong to the company currency, and ColZSE3 and
                            // ColZSE4 to the system currency. The other pair gets width 0 only
                            // when its own currency flag is off.
                            for (int callaza_l_iColumn = callaza_l_aZColumns[0]; callaza_l_iColumn <= callaza_l_aZColumns[1]; callaza_l_iColumn++)
                            {
                                string callaza_l_sColumn = (callaza_l_iColumn + 1).ToString();
                                
                                if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                                {
                                    if (callaza_l_sColumn == callaza_l_htZColumns["ColZSE1"].ToString() || callaza_l_sColumn == callaza_l_htZColumns["ColZSE2"].ToString())
                                    {
                                        Column callaza_l_clmnFir = callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sColumn == callaza_l_htZColumns["ColZSE1"].ToString() ? "ColZSE1" : "ColZSE2");
                                        Column callaza_l_clmnSys = callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sColumn == callaza_l_htZColumns["ColZSE1"].ToString() ? "ColZSE3" : "ColZSE4");
                                        if (!callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                                        {
                                            callaza_l_clmnFir.Width = 305;
                                            callaza_l_clmnSys.Width = 0;
                                        }
                                    }
                                }
                                if (callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                                {
                                    if (callaza_l_sColumn == callaza_l_htZColumns["ColZSE3"].ToString() || callaza_l_sColumn == callaza_l_htZColumns["ColZSE4"].ToString())
                                    {
                                        Column callaza_l_clmnSys = callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sColumn == callaza_l_htZColumns["ColZSE3"].ToString() ? "ColZSE3" : "ColZSE4");
                                        Column callaza_l_clmnFir = callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sColumn == callaza_l_htZColumns["ColZSE3"].ToString() ? "ColZSE1" : "ColZSE2");
                                        if (!callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                                        {
                                            callaza_l_clmnSys.Width = 305;
                                            callaza_l_clmnFir.Width = 0;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // With the system currency shown, or without rounding, both loading from a
                    // file and XML export are disabled. The system currency alone also disables
                    // printing, so without rounding printing stays available behind the
                    // confirmation in the press handler.
                    if (callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena || !callaza_i_clsFDPUZPOD.CALLAZA_p_Zaokruhlovanie)
                    {
                        base.CALLAZA_p_Items.Item("CALLAZA_BNS").CALLAZA_p_SboItem.Enabled = false;
                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_BXML", false);
                    }

                    if (callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                    {
                        base.CALLAZA_p_Items.Item("CALLAZA_BPRNT").CALLAZA_p_SboItem.Enabled = false;
                    }

                    // With both currencies, all eight CALLAZA_EM items become visible and keep
                    // their layout unchanged.
                    if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena && callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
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
                        // With only the system currency, the items ending in 2 appear and take the
                        // space of the hidden company items. CALLAZA_EM32 and CALLAZA_EM42 move
                        // left by 95 and become 188 wide. CALLAZA_EM52 and CALLAZA_EM62 move left
                        // by 153 and become 304 wide. The shift is relative to the current
                        // position, so every run of this method moves them again.
                        if (callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                        {
                            base.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Left - 95;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Width = 188;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Left - 95;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Width = 188;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Left - 153;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Width = 304;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Left - 153;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Width = 304;
                            
                        }
                        // With only the company currency, the items ending in 1 appear and are
                        // widened in place, to 188 and 304, without moving.
                        if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                        {
                            base.CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM51").CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM61").CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Width = 188;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Width = 188;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM51").CALLAZA_p_SboItem.Width = 304;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM61").CALLAZA_p_SboItem.Width = 304;
                        }

                    }

                    // When the parent names a file, values are loaded from it right away, with a
                    // template variant chosen by CALLAZA_p_UdajePO: "3" adds _PP and "4" adds _AP.
                    // Any other value loads nothing. This runs after the matrices are filled from
                    // the result tables.
                    if (callaza_i_clsFDPUZPOD.CALLAZA_p_File.Length > 0)
                    {
                        switch (callaza_i_clsFDPUZPOD.CALLAZA_p_UdajePO)
                        {
                            case "3":
                                CALLAZA_m_LoadSuvahaVV("PP");
                                break;
                            case "4":
                                CALLAZA_m_LoadSuvahaVV("AP");
                                break;
                        }

                    }

                    //Info k stávajúemu stredisku
                    if (callaza_i_clsFDPUZPOD.CALLAZA_p_Stredisko != "")
                    {
                        // This message key is looked up under CALLAZA_p_FormName, while the other
                        // texts in this method use CALLAZA_FDSUV. The text is appended with +=, so
                        // anything already in CALLAZA_EOM1 stays in front of it.
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_LoadForm_01");
                        base.CALLAZA_p_Items.Item("CALLAZA_EOM1").CALLAZA_p_Value += callaza_i_sErrMsg + callaza_i_clsFDPUZPOD.CALLAZA_p_StrediskoPopis;
                    }

                    // Ends on the first pane, whatever pane the file load or earlier steps left
                    // active.
                    base.CALLAZA_p_SboForm.PaneLevel = 1;
                }
            }
            catch (Exception ex)
            {
                // Only the message of the original exception is kept, with the form and method
                // name in front. Its type and stack trace are not carried into the new exception.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
        }

        /// <summary>
        /// Načíta hodnoty pre prepočet riadkov výkazu
        /// </summary>
        /// <param name="callaza_a_sTemplateSuvaha"></param>
        /// <param name="callaza_a_sCast"></param>
        private void CALLAZA_m_GetValuesPSU(string callaza_a_sTemplateSuvaha, string callaza_a_sCast)
        {
            try
            {
                // The procedure name is built from the add-on's namespace prefix and code. The
                // procedure receives the template name and the part, "SUV" for the balance sheet
                // or "VZS" for the income statement. Any other part loads no table, but the loaded
                // flag is still recomputed.
                ArrayList callaza_l_aArguments = new ArrayList();
                callaza_l_aArguments.Add(callaza_a_sTemplateSuvaha);
                callaza_l_aArguments.Add(callaza_a_sCast);

                // The last argument passed to CALLAZA_m_RunStoredProcedure is false. Errors come
                // back in the result object rather than as exceptions and are shown in a message
                // box. The tables then stay as they were, and the loaded flag stays unset.
                CALLAZA_ResultSP callaza_l_drResult = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_UZPOD_Ptab_SK", callaza_l_aArguments, false);
                if (!callaza_l_drResult.CALLAZA_p_IsError)
                {
                    switch (callaza_a_sCast)
                    {
                        case "SUV":
                            // The procedure's result table becomes the full rule table. In it,
                            // position 2 holds the output row code (the value later matched as
                            // ItemOUT), position 3 the sign "+" or "-", and positions from 4 on
                            // the input rows that CALLAZA_m_PrepocetHodnot reads.
                            callaza_i_dtValuesPSU = callaza_l_drResult.CALLAZA_p_ResultTable;
                            // Clone copies only the schema, so each derived table starts empty
                            // with the same column positions. The distinct table takes the first
                            // row of every run of equal output codes, so it depends on the result
                            // being grouped by that code. Codes 10, 10, 12, 10 give three rows:
                            // 10, 12 and 10.
                            callaza_i_dtDistinctPSU = callaza_i_dtValuesPSU.Clone();
                            string callaza_l_sDistinct = "";
                            foreach (DataRow callaza_l_drRow in callaza_i_dtValuesPSU.Select())
                            {
                                if (callaza_l_sDistinct != callaza_l_drRow.ItemArray[2].ToString())
                                {
                                    callaza_i_dtDistinctPSU.ImportRow(callaza_l_drRow);
                                    callaza_l_sDistinct = callaza_l_drRow.ItemArray[2].ToString();
                                }
                            }

                            // Three filtered views split the rules by which input column is
                            // filled: ItemINAkt1, ItemINAkt2 or ItemINPas5. A rule row with
                            // several inputs filled is copied into every matching view.
                            callaza_i_dtValuesAkt1 = callaza_i_dtValuesPSU.Clone();
                            DataRow[] callaza_l_valuesAkt1 = callaza_i_dtValuesPSU.Select("ItemINAkt1 <> ''");
                            for (int i = 0; i < callaza_l_valuesAkt1.Length; i++)
                            {
                                callaza_i_dtValuesAkt1.ImportRow(callaza_l_valuesAkt1[i]);
                            }

                            callaza_i_dtValuesAkt2 = callaza_i_dtValuesPSU.Clone();
                            DataRow[] callaza_l_valuesAkt2 = callaza_i_dtValuesPSU.Select("ItemINAkt2 <> ''");
                            for (int i = 0; i < callaza_l_valuesAkt2.Length; i++)
                            {
                                callaza_i_dtValuesAkt2.ImportRow(callaza_l_valuesAkt2[i]);
                            }

                            callaza_i_dtValuesPas5 = callaza_i_dtValuesPSU.Clone();
                            DataRow[] callaza_l_valuesPas5 = callaza_i_dtValuesPSU.Select("ItemINPas5 <> ''");
                            for (int i = 0; i < callaza_l_valuesPas5.Length; i++)
                            {
                                callaza_i_dtValuesPas5.ImportRow(callaza_l_valuesPas5[i]);
                            }
                            break;
                        case "VZS":
                            // The income part has the same full and distinct tables, plus one
                            // filtered view of the rules with a filled ItemIN.
                            callaza_i_dtValuesPVZS = callaza_l_drResult.CALLAZA_p_ResultTable;
                            callaza_i_dtDistinctPVZS = callaza_i_dtValuesPVZS.Clone();
                            callaza_l_sDistinct = "";
                            foreach (DataRow callaza_l_drRow in callaza_i_dtValuesPVZS.Select())
                            {
                                if (callaza_l_sDistinct != callaza_l_drRow.ItemArray[2].ToString())
                                {
                                    callaza_i_dtDistinctPVZS.ImportRow(callaza_l_drRow);
                                    callaza_l_sDistinct = callaza_l_drRow.ItemArray[2].ToString();
                                }
                            }

                            callaza_i_dtValuesVZS = callaza_i_dtValuesPVZS.Clone();
                            DataRow[] callaza_l_values = callaza_i_dtValuesPVZS.Select("ItemIN <> ''");
                            for (int i = 0; i < callaza_l_values.Length; i++)
                            {
                                callaza_i_dtValuesVZS.ImportRow(callaza_l_values[i]);
                            }
                            break;
                    }
                    // One flag covers both parts. It is set once both "SUV" and "VZS" have
                    // loaded; until then CALLAZA_m_PrepocetHodnot loads the missing part.
                    callaza_i_bValuesP = callaza_i_dtValuesPSU != null && callaza_i_dtValuesPVZS != null;
                }
                else
                {
                    // A failed call only shows its error text and throws nothing. Callers continue
                    // with whatever tables were loaded before, possibly none, and
                    // callaza_i_bValuesP keeps its previous value.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_drResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPSU :: " + ex.Message);
            }
        }

        /// <summary>
        /// Spustí tlač výkazu Súvaha
        /// </summary>
        private void CALLAZA_m_PrintSuvahaFDF()
        {
            try
            {
                // The status text is shown before the report is built and cleared in finally even
                // when generation fails. The error is then rethrown with the form name.
                base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_Vykazy vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // The report object fills the print form from this form's matrices, using the
                // template named in CALLAZA_ESAB, and writes the output into the reports
                // directory.
                vykazy.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save1;
                vykazy.CALLAZA_m_GenerujVykazZMatrixu4(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir, true, false);
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintSuvahaFDF :: " + ex.Message);
            }
            finally
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Spustí načítanie výkazu Súvaha cez Thread
        /// </summary>
        private void CALLAZA_m_LoadSuvaha()
        {
            try
            {
                // The form stays frozen until the worker's finally block releases it. That also
                // happens when the user cancels the file dialog or the output directory is
                // missing.
                this.CALLAZA_p_SboForm.Freeze(true);

                Thread callaza_l_oThread = new Thread(this.CALLAZA_m_ThreadLoadSuvaha);
                // The apartment state must be set before Start. The worker runs in a
                // single-threaded apartment.
                callaza_l_oThread.SetApartmentState(ApartmentState.STA);
				callaza_l_oThread.Start();
            }
            catch (Exception ex)
            {
                // Only errors from creating or starting the thread arrive here. Errors inside the
                // worker are handled by the worker itself.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvaha :: " + ex.Message);
            }
        }

        /// <summary>
        /// Načítanie výkazu Súvaha cez Thread
        /// </summary>
        private void CALLAZA_m_ThreadLoadSuvaha()
        {
            string callaza_l_sOutputDir = string.Empty;
            string callaza_l_sFilePathName = string.Empty;
            try
            {
                // Set first so a close request during the dialog or the load is refused by
                // CALLAZA_m_FORM_CLOSE_BeforeActionTRUE.
                callaza_i_bThread = true;
                // The file dialog opens in the configured output directory when one is set. An
                // empty setting falls back to the add-on's reports directory.
                callaza_l_sOutputDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                if (callaza_l_sOutputDir.Equals(string.Empty))
                {
                    // The default file name is a localized text with ".xml" appended, and the
                    // dialog filters for xml.
                    callaza_l_sFilePathName = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    //Ak je dir OutputDir zadaný, ale neexistuje
                    if (!CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sOutputDir))
                    {
                        // A configured directory that does not exist is reported with %par1%
                        // replaced by its path. No dialog opens and the path stays empty.
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutputDir), 1, "", "", "");
                    }
                    else
                        callaza_l_sFilePathName = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sOutputDir + "\\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }

                // An empty path, from a cancelled dialog or a missing directory, skips the load.
                // The finally block still resets the thread flag and unfreezes the form.
                if (!callaza_l_sFilePathName.Equals(string.Empty))
                {
                    //Aktualizuj
                    base.CALLAZA_p_Items.Item("CALLAZA_FUZ1").CALLAZA_m_Click();
                    // The first tab is selected, then CALLAZA_ESAB is enabled and clicked before
                    // loading. The finally block turns it back off.
                    base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = true;
                    base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_m_Click();
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_LoadSuvaha_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    
                    CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                    // Both file loads in this form call CALLAZA_m_LoadVykaz2x with an empty fourth
                    // argument and "ucMuj1Suvaha". This one uses the plain template and the file
                    // the user chose, while CALLAZA_m_LoadSuvahaVV uses the template with a suffix
                    // and the parent's file.
                    callaza_l_clsVykazy.CALLAZA_m_LoadVykaz2x(this, base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_l_sFilePathName, "", "ucMuj1Suvaha");

                    // After loading, the full year and date texts are split back into their
                    // two-digit combo parts, the reverse of what the export does before writing.
                    CALLAZA_m_NastavenieHodnot(false);
                }
            }
            catch (Exception ex)
            {
                // Errors end here in a message box and are not rethrown. An exception escaping a
                // worker thread would end the process.
                base.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadSuvaha :: " + ex.Message, 1, base.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Resetting the flag and unfreezing happen even when the load throws. Clicking
                // CALLAZA_EICO moves focus off CALLAZA_ESAB so that field can be disabled.
                this.callaza_i_bThread = false;
                this.CALLAZA_p_SboForm.Freeze(false);
                base.CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();
                base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = false;
                // Update redraws the form once the freeze is lifted, and the status text from the
                // load is cleared afterwards.
                this.CALLAZA_p_SboForm.Update();
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Načítanie výkazu Súvaha
        /// </summary>
        /// <param name="callaza_a_sVstup"></param>
        private void CALLAZA_m_LoadSuvahaVV(string callaza_a_sVstup)
        {
            // The template name is the CALLAZA_ESAB value, an underscore and the given suffix, so
            // template T with "PP" gives T_PP. The file is the parent's CALLAZA_p_File, so this
            // opens no dialog and runs on the calling thread. It needs callaza_i_clsFDPUZPOD to be
            // set.
            string callaza_l_sSablona = base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_" + callaza_a_sVstup;
            try
            {
                string callaza_l_sFilePathName = callaza_i_clsFDPUZPOD.CALLAZA_p_File;
                //Aktualizuj
                base.CALLAZA_p_Items.Item("CALLAZA_FUZ1").CALLAZA_m_Click();
                // The tab is selected before the form is frozen. The finally block unfreezes,
                // clicks CALLAZA_EICO and redraws even when the load throws, and the error then
                // leaves with the form name in front.
                base.CALLAZA_p_SboForm.Freeze(true);
                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callaza_l_clsVykazy.CALLAZA_m_LoadVykaz2x(this, callaza_l_sSablona, callaza_l_sFilePathName, "", "ucMuj1Suvaha");
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvahaVV :: " + ex.Message);
            }
            finally
            {
                base.CALLAZA_p_SboForm.Freeze(false);
                base.CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();
                this.CALLAZA_p_SboForm.Update();
            }
        }

        /// <summary>
        /// Metóda pre prepočet hodnôt v matrixoch A a P
        /// </summary>
        /// <param name="callaza_a_sItemUID"></param>
        /// <param name="callaza_a_iRow"></param>
        /// <param name="callaza_a_sCol"></param>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID, int callaza_a_iRow, string callaza_a_sCol) 
        {

            ArrayList callaza_l_arValues = new ArrayList();
            ArrayList callaza_l_arValuesTemp = new ArrayList();
            // The last character of the column UID is the part code that chooses the branch below:
            // ColSAE1 gives "1" and ColSPEA gives "A". Asset columns end in 1, 2, 3, 4, 7 or 8,
            // liability columns in 5, 6, 9 or A, and income columns in 1 to 4.
            string callaza_l_sCast = callaza_a_sCol.Substring(callaza_a_sCol.Length - 1, 1);
            string callaza_l_sRow = "";
            string callaza_l_sRowOut = "", callaza_l_RowIN = "";
            double callaza_l_dValue = 0;
            string callaza_l_sDistinct = "";
            string callaza_l_sDistinct2 = string.Empty;
            string callaza_l_sColA = string.Empty, callaza_l_sColP = "";
            bool callaza_l_bStopForm = false;
            string callaza_l_sKod = "";
            string callaza_l_sCol = "ColSAE", callaza_l_sCol2 = "ColSPE", callaza_l_sCol3 = "ColZSE";
            double callaza_l_dValue1 = 0;
            // The ColSPC code of the first liability row is the statement row number where the
            // liabilities begin. Rules use statement row numbers, and a liability matrix row is
            // the statement row minus the start plus 1: with a start of 40, row 45 is matrix row
            // 6. This parse runs before the try block, also for income edits, so a non-numeric
            // code throws without the method-name prefix.
            int callaza_l_iStartPRow = Int32.Parse(callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValue("ColSPC", 1));
            try
            {
                // The rule tables are normally loaded by CALLAZA_m_LoadForm. They are fetched here
                // only when that did not happen.
                if (!callaza_i_bValuesP)
                {
                    switch (callaza_a_sItemUID)
                    {
                        case "CALLAZA_MSUVA":
                        case "CALLAZA_MSUVP":
                            if (callaza_i_dtValuesPSU == null)
                                CALLAZA_m_GetValuesPSU(callaza_i_clsFDPUZPOD.CALLAZA_p_Template, "SUV");
                            break;
                        case "CALLAZA_MVZS":
                            if (callaza_i_dtValuesPVZS == null)
                                CALLAZA_m_GetValuesPSU(callaza_i_clsFDPUZPOD.CALLAZA_p_Template, "VZS");
                            break;
                    }
                }
                switch (callaza_a_sItemUID)
                {
                    case "CALLAZA_MSUVA":
                    case "CALLAZA_MSUVP":
                        // With no balance sheet rules, or an empty rule table, nothing is
                        // recomputed and the edited value simply stays.
                        if (callaza_i_dtValuesPSU != null && callaza_i_dtValuesPSU.Rows.Count > 0)
                        {
                            base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                            base.CALLAZA_p_SboForm.Freeze(true);
                            // The flag records that the form is frozen, so finally can unfreeze it
                            // if an exception ends the method early.
                            callaza_l_bStopForm = true;
                            if (callaza_a_sItemUID == "CALLAZA_MSUVA")
                            {
                                // TrimEnd('E') turns "ColSAE" into "ColSA", so this reads the code
                                // column ColSAC, and the liability branch reads ColSPC the same
                                // way. Asset matrix rows serve directly as statement row numbers.
                                callaza_l_sKod = callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValue(callaza_l_sCol.TrimEnd('E') + "C", callaza_a_iRow);
                                callaza_l_arValues.Add(callaza_a_iRow);
                            }
                            else
                            {
                                callaza_l_sKod = callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValue(callaza_l_sCol2.TrimEnd('E') + "C", callaza_a_iRow);
                                // A liability row is converted to its statement row: row 6 with a
                                // start of 40 becomes 45.
                                callaza_l_arValues.Add(callaza_a_iRow + callaza_l_iStartPRow - 1);
                            }
                            // An edit in column 1 or 2 on a row that no rule outputs is an input
                            // row, so its net is recomputed at once as ColSAE1 minus ColSAE2. For
                            // example, 1000 − 250 = 750 goes into ColSAE3 with the company
                            // currency, or into ColSAE7 otherwise. Computed rows get their net
                            // from the rules below instead.
                            if ((callaza_l_sCast == "1" || callaza_l_sCast == "2") && callaza_i_dtValuesPSU.Select("ItemOUT='" + callaza_l_sKod + "'").Length == 0)
                            {
                                callaza_l_dValue = base.CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_l_sCol + "1", callaza_a_iRow)) - base.CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_l_sCol + "2", callaza_a_iRow));
                                if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                                    callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(callaza_l_sCol + "3", callaza_a_iRow, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dValue.ToString()));
                                else
                                    callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(callaza_l_sCol + "7", callaza_a_iRow, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dValue.ToString()));
                            }

                            // Propagation runs in waves. callaza_l_arValues holds the rows changed
                            // in the current wave, and each output row recomputed from them goes
                            // into callaza_l_arValuesTemp to form the next wave. The loop stops
                            // once a wave produces no output row. The first wave holds an int and
                            // later waves hold strings, which works because every comparison goes
                            // through ToString.
                            while (callaza_l_arValues.Count > 0)
                            {
                                callaza_l_arValuesTemp.Clear();
                                foreach (object callaza_l_iRowV in callaza_l_arValues)
                                {
                                    // The distinct trackers are reset for each changed row. An
                                    // output is therefore recomputed once per changed row that
                                    // reaches it.
                                    callaza_l_dValue = 0;
                                    callaza_l_sDistinct = "";
                                    callaza_l_sDistinct2 = "";
                                    switch (callaza_l_sCast)
                                    {
                                        case "1":
                                        case "2":
                                            // For parts 1 and 2 the matching input column of the
                                            // full rule table is at position 3 + part, so 4 for
                                            // column 1 and 5 for column 2.
                                            int callaza_l_iCol2 = Convert.ToInt16(callaza_l_sCast);
                                            foreach (DataRow callaza_l_drRow in callaza_i_dtValuesPSU.Rows)
                                            {
                                                // A rule row matches when that input equals the
                                                // changed row. Matching rows are skipped while their
                                                // output code equals the last one handled, so an
                                                // output is recomputed once per run of consecutive
                                                // rules, not once per rule.
                                                if (callaza_l_drRow.ItemArray[3 + callaza_l_iCol2].ToString() != "" &&
                                                    callaza_l_iRowV.ToString() == callaza_l_drRow.ItemArray[3 + callaza_l_iCol2].ToString() &&
                                                    callaza_l_drRow.ItemArray[2].ToString() != callaza_l_sDistinct)
                                                {
                                                    callaza_l_sDistinct = callaza_l_drRow.ItemArray[2].ToString();
                                                    callaza_l_sRow = callaza_l_drRow.ItemArray[2].ToString();
                                                    callaza_l_arValuesTemp.Add(callaza_l_sRow);
                                                    callaza_l_dValue = 0;
                                                    // The output value is the signed sum over all its
                                                    // rules in the Akt1 or Akt2 view, read from the same
                                                    // column at each input row. Rules +20 and −21 with
                                                    // values 500 and 120 give 380. A sign other than "+"
                                                    // or "-" adds nothing.
                                                    switch (callaza_l_sCast)
                                                    {
                                                        case "1":
                                                            foreach (DataRow callaza_l_drAkt1 in callaza_i_dtValuesAkt1.Rows)
                                                            {
                                                                if (callaza_l_drAkt1.ItemArray[2].ToString() == callaza_l_drRow.ItemArray[2].ToString())
                                                                {
                                                                    callaza_l_RowIN = callaza_l_drAkt1.ItemArray[3 + callaza_l_iCol2].ToString();
                                                                    switch (callaza_l_drAkt1.ItemArray[3].ToString())
                                                                    {
                                                                        case "+":
                                                                            callaza_l_dValue += CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_l_sCol + Convert.ToString(callaza_l_iCol2), Int32.Parse(callaza_l_RowIN)));
                                                                            break;
                                                                        case "-":
                                                                            callaza_l_dValue -= CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_l_sCol + Convert.ToString(callaza_l_iCol2), Int32.Parse(callaza_l_RowIN)));
                                                                            break;
                                                                    }
                                                                }
                                                            }
                                                            break;
                                                        case "2":
                                                            foreach (DataRow callaza_l_drAkt2 in callaza_i_dtValuesAkt2.Rows)
                                                            {
                                                                if (callaza_l_drAkt2.ItemArray[2].ToString() == callaza_l_drRow.ItemArray[2].ToString())
                                                                {
                                                                    callaza_l_RowIN = callaza_l_drAkt2.ItemArray[3 + callaza_l_iCol2].ToString();
                                                                    switch (callaza_l_drAkt2.ItemArray[3].ToString())
                                                                    {
                                                                        case "+":
                                                                            callaza_l_dValue += CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_l_sCol + Convert.ToString(callaza_l_iCol2), Int32.Parse(callaza_l_RowIN)));
                                                                            break;
                                                                        case "-":
                                                                            callaza_l_dValue -= CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_l_sCol + Convert.ToString(callaza_l_iCol2), Int32.Parse(callaza_l_RowIN)));
                                                                            break;
                                                                    }
                                                                }
                                                            }

                                                            break;
                                                    }
                                                    // The sum is written to the output's own row in the
                                                    // asset matrix, because asset rows use statement row
                                                    // numbers directly.
                                                    callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(callaza_l_sCol + callaza_l_sCast, Int32.Parse(callaza_l_sRow), CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dValue.ToString()));
                                                    callaza_l_dValue = 0;

                                                    // The output's net is then rebuilt as well, as the
                                                    // signed sum over its Akt1 rules of the net column
                                                    // at each ItemINAkt1 row: column 3 with the company
                                                    // currency, 7 otherwise.
                                                    if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                                                        callaza_l_sColA = "3";
                                                    else
                                                        callaza_l_sColA = "7";

                                                    foreach (DataRow callaza_l_drAkt2 in callaza_i_dtValuesAkt1.Rows)
                                                    {
                                                        if (callaza_l_drAkt2["ItemOUT"].ToString() == callaza_l_drRow.ItemArray[2].ToString())
                                                        {
                                                            callaza_l_RowIN = callaza_l_drAkt2["ItemINAkt1"].ToString();
                                                            switch (callaza_l_drAkt2.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    callaza_l_dValue += CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_l_sCol + callaza_l_sColA, Int32.Parse(callaza_l_RowIN)));
                                                                    break;
                                                                case "-":
                                                                    callaza_l_dValue -= CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_l_sCol + callaza_l_sColA, Int32.Parse(callaza_l_RowIN)));
                                                                    break;
                                                            }
                                                        }
                                                    }

                                                    callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(callaza_l_sCol + callaza_l_sColA, Int32.Parse(callaza_l_sRow), CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dValue.ToString()));
                                                    callaza_l_dValue = 0;
                                                }
                                                // Separately from the check above, a rule whose
                                                // position 6 input equals the changed row feeds an
                                                // output on the liability side. callaza_l_sDistinct2
                                                // skips repeated outputs in the same way.
                                                if (callaza_l_drRow.ItemArray[6].ToString() != "" &&
                                                    callaza_l_iRowV.ToString() == callaza_l_drRow.ItemArray[6].ToString() &&
                                                    callaza_l_drRow.ItemArray[2].ToString() != callaza_l_sDistinct2)
                                                {
                                                    callaza_l_sDistinct2 = callaza_l_drRow.ItemArray[2].ToString();
                                                    // With the company currency the target is ColSPE5,
                                                    // otherwise ColSPE9, matching the asset net column
                                                    // read for asset inputs.
                                                    if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                                                        callaza_l_sColP = "5";
                                                    else
                                                        callaza_l_sColP = "9";
                                                    callaza_l_sRowOut = callaza_l_drRow.ItemArray[2].ToString();
                                                    callaza_l_arValuesTemp.Add(callaza_l_sRowOut);
                                                    callaza_l_dValue = 0;

                                                    foreach (DataRow callaza_l_drPaM in callaza_i_dtValuesPas5.Rows)
                                                    {
                                                        callaza_l_dValue1 = 0;
                                                        if (callaza_l_drPaM.ItemArray[2].ToString() == callaza_l_drRow.ItemArray[2].ToString())
                                                        {
                                                            callaza_l_RowIN = callaza_l_drPaM.ItemArray[6].ToString();

                                                            // Inputs below the liability start row are asset
                                                            // rows and are read from the asset net column.
                                                            // Inputs at or above it are read from the liability
                                                            // matrix after the row shift. With a start of 40,
                                                            // input 12 reads asset row 12 and input 43 reads
                                                            // liability row 4.
                                                            if (Convert.ToInt16(callaza_l_drPaM.ItemArray[6].ToString()) < callaza_l_iStartPRow)
                                                            {
                                                                if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                                                                    callaza_l_dValue1 = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_l_sCol + "3", Int32.Parse(callaza_l_RowIN)));
                                                                else
                                                                    callaza_l_dValue1 = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_l_sCol + "7", Int32.Parse(callaza_l_RowIN)));
                                                            }
                                                            else
                                                                callaza_l_dValue1 = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValueConverted(callaza_l_sCol2 + callaza_l_sColP, Int32.Parse(callaza_l_RowIN) - callaza_l_iStartPRow + 1));

                                                            switch (callaza_l_drPaM.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    callaza_l_dValue += callaza_l_dValue1;
                                                                    break;
                                                                case "-":
                                                                    callaza_l_dValue -= callaza_l_dValue1;
                                                                    break;
                                                            }
                                                        }
                                                    }

                                                    // The output row is shifted in the same way, so this
                                                    // write needs the output code to be at or above the
                                                    // start row.
                                                    callaza_i_clsMatrixMSUVP.CALLAZA_m_SetCellValue(callaza_l_sCol2 + callaza_l_sColP, Int32.Parse(callaza_l_sRowOut) - callaza_l_iStartPRow + 1, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dValue.ToString()));
                                                    callaza_l_dValue = 0;
                                                }
                                            }
                                            break;

                                        // Edits in parts 3, 7, 4 and 8 propagate through position
                                        // 4 of the full rule table. The sum is taken from the Akt1
                                        // view in the same column as the edit, so an edit in
                                        // ColSAE4 recomputes ColSAE4 of each dependent row.
                                        case "3":
                                        case "7":
                                        case "4":
                                        case "8":
                                            foreach (DataRow callaza_l_drRow in callaza_i_dtValuesPSU.Rows)
                                            {
                                                if (callaza_l_drRow.ItemArray[4].ToString() != "" &&
                                                    callaza_l_iRowV.ToString() == callaza_l_drRow.ItemArray[4].ToString() &&
                                                    callaza_l_drRow.ItemArray[2].ToString() != callaza_l_sDistinct)
                                                {
                                                    callaza_l_sDistinct = callaza_l_drRow.ItemArray[2].ToString();
                                                    callaza_l_sRow = callaza_l_drRow.ItemArray[2].ToString();
                                                    callaza_l_arValuesTemp.Add(callaza_l_sRow);
                                                    callaza_l_dValue = 0;
                                                    foreach (DataRow callaza_l_drPan in callaza_i_dtValuesAkt1.Rows)
                                                    {
                                                        if (callaza_l_drPan.ItemArray[2].ToString() == callaza_l_drRow.ItemArray[2].ToString())
                                                        {
                                                            callaza_l_RowIN = callaza_l_drPan.ItemArray[4].ToString();
                                                            switch (callaza_l_drPan.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    callaza_l_dValue += CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_l_sCol + callaza_l_sCast, Int32.Parse(callaza_l_RowIN)));
                                                                    break;
                                                                case "-":
                                                                    callaza_l_dValue -= CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_l_sCol + callaza_l_sCast, Int32.Parse(callaza_l_RowIN)));
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                    callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(callaza_l_sCol + callaza_l_sCast, Int32.Parse(callaza_l_sRow), CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dValue.ToString()));
                                                    callaza_l_dValue = 0;
                                                }
                                                // Rules with a position 6 input equal to the changed
                                                // row also recompute a liability output for the
                                                // matching currency column.
                                                if (callaza_l_drRow.ItemArray[6].ToString() != "" &&
                                                    callaza_l_iRowV.ToString() == callaza_l_drRow.ItemArray[6].ToString() &&
                                                    callaza_l_drRow.ItemArray[2].ToString() != callaza_l_sDistinct2)
                                                {
                                                    // The asset column is mapped to its liability
                                                    // counterpart: 3→5, 7→9, 4→6 and 8→A. Asset inputs
                                                    // below the start row are read in the edited column,
                                                    // and liability inputs in the mapped column.
                                                    switch (callaza_l_sCast)
                                                    {
                                                        case "3":
                                                            callaza_l_sColP = "5";
                                                            break;
                                                        case "7":
                                                            callaza_l_sColP = "9";
                                                            break;
                                                        case "4":
                                                            callaza_l_sColP = "6";
                                                            break;
                                                        case "8":
                                                            callaza_l_sColP = "A";
                                                            break;
                                                    }

                                                    callaza_l_sDistinct2 = callaza_l_drRow.ItemArray[2].ToString();
                                                    callaza_l_sRowOut = callaza_l_drRow.ItemArray[2].ToString();
                                                    callaza_l_arValuesTemp.Add(callaza_l_sRowOut);
                                                    callaza_l_dValue = 0;

                                                    foreach (DataRow callaza_l_drPaM in callaza_i_dtValuesPas5.Rows)
                                                    {
                                                        callaza_l_dValue1 = 0;
                                                        if (callaza_l_drPaM.ItemArray[2].ToString() == callaza_l_drRow.ItemArray[2].ToString())
                                                        {
                                                            callaza_l_RowIN = callaza_l_drPaM.ItemArray[6].ToString();

                                                            if (Convert.ToInt16(callaza_l_drPaM.ItemArray[6].ToString()) < callaza_l_iStartPRow)
                                                            {
                                                                callaza_l_dValue1 = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_l_sCol + callaza_l_sCast, Int32.Parse(callaza_l_RowIN)));
                                                            }
                                                            else
                                                                callaza_l_dValue1 = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValueConverted(callaza_l_sCol2 + callaza_l_sColP, Int32.Parse(callaza_l_RowIN) - callaza_l_iStartPRow + 1));

                                                            switch (callaza_l_drPaM.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    callaza_l_dValue += callaza_l_dValue1;
                                                                    break;
                                                                case "-":
                                                                    callaza_l_dValue -= callaza_l_dValue1;
                                                                    break;
                                                            }
                                                        }
                                                    }

                                                    callaza_i_clsMatrixMSUVP.CALLAZA_m_SetCellValue(callaza_l_sCol2 + callaza_l_sColP, Int32.Parse(callaza_l_sRowOut) - callaza_l_iStartPRow + 1, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dValue.ToString()));
                                                    callaza_l_dValue = 0;

                                                }
                                            }
                                            break;

                                        // Liability edits are matched only on position 6 in the
                                        // Pas5 view. Asset inputs are read through the reverse
                                        // mapping 5→3, 6→4, 9→7 and A→8, liability inputs in the
                                        // edited column, and the sum goes to that same liability
                                        // column.
                                        case "5":
                                        case "6":
                                        case "9":
                                        case "A":
                                            foreach (DataRow callaza_l_drRow in callaza_i_dtValuesPas5.Rows)
                                            {
                                                if (callaza_l_drRow.ItemArray[6].ToString() != "" &&
                                                    callaza_l_iRowV.ToString() == callaza_l_drRow.ItemArray[6].ToString() && 
                                                    callaza_l_drRow.ItemArray[2].ToString() != callaza_l_sDistinct2)
                                                {
                                                    callaza_l_sDistinct2 = callaza_l_drRow.ItemArray[2].ToString();
                                                    callaza_l_sRowOut = callaza_l_drRow.ItemArray[2].ToString();
                                                    callaza_l_arValuesTemp.Add(callaza_l_sRowOut);
                                                    callaza_l_dValue = 0;

                                                    foreach (DataRow callaza_l_drPaM in callaza_i_dtValuesPas5.Rows)
                                                    {
                                                        callaza_l_dValue1 = 0;
                                                        if (callaza_l_drPaM.ItemArray[2].ToString() == callaza_l_drRow.ItemArray[2].ToString())
                                                        {
                                                            callaza_l_RowIN = callaza_l_drPaM.ItemArray[6].ToString();

                                                            if (Convert.ToInt16(callaza_l_drPaM.ItemArray[6].ToString()) < callaza_l_iStartPRow)
                                                            {
                                                                switch (callaza_l_sCast)
                                                                {
                                                                    case "5":
                                                                        callaza_l_dValue1 = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_l_sCol + "3", Int32.Parse(callaza_l_RowIN)));
                                                                        break;
                                                                    case "6":
                                                                        callaza_l_dValue1 = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_l_sCol + "4", Int32.Parse(callaza_l_RowIN)));
                                                                        break;
                                                                    case "9":
                                                                        callaza_l_dValue1 = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_l_sCol + "7", Int32.Parse(callaza_l_RowIN)));
                                                                        break;
                                                                    case "A":
                                                                        callaza_l_dValue1 = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_l_sCol + "8", Int32.Parse(callaza_l_RowIN)));
                                                                        break;
                                                                }
                                                            }
                                                            else
                                                                callaza_l_dValue1 = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValueConverted(callaza_l_sCol2 + callaza_l_sCast, Int32.Parse(callaza_l_RowIN) - callaza_l_iStartPRow + 1));

                                                            switch (callaza_l_drPaM.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    callaza_l_dValue += callaza_l_dValue1;
                                                                    break;
                                                                case "-":
                                                                    callaza_l_dValue -= callaza_l_dValue1;
                                                                    break;
                                                            }
                                                        }
                                                    }

                                                    // The output code minus the start plus 1 gives the
                                                    // liability matrix row. With a start of 40, output
                                                    // 52 is written to row 13.
                                                    callaza_i_clsMatrixMSUVP.CALLAZA_m_SetCellValue(callaza_l_sCol2 + callaza_l_sCast, Int32.Parse(callaza_l_sRowOut) - callaza_l_iStartPRow + 1, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dValue.ToString()));

                                                    callaza_l_dValue = 0;
                                                }
                                            }
                                            break;
                                    }

                                }
                                // The next wave replaces the current one. An output reached from
                                // several rows of a wave is listed once for each of them, and the
                                // repeats only redo the same recomputation.
                                callaza_l_arValues.Clear();
                                callaza_l_arValues = (ArrayList)callaza_l_arValuesTemp.Clone();
                            }
                            // The flag is cleared before unfreezing on the normal path, so finally
                            // does not unfreeze a second time.
                            callaza_l_bStopForm = false;
                            base.CALLAZA_p_SboForm.Freeze(false);
                            base.CALLAZA_p_SboForm.Update();
                            base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                        }
                        break;

                    case "CALLAZA_MVZS":
                        // Income edits need the income rules. Without them, or with an empty
                        // table, nothing is recomputed.
                        if (callaza_i_dtValuesPVZS != null && callaza_i_dtValuesPVZS.Rows.Count > 0)
                        {
                            base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                            base.CALLAZA_p_SboForm.Freeze(true);
                            callaza_l_bStopForm = true;

                            // Income rules use a single input column at position 4. The whole rule
                            // table finds the dependent rows, and its view of rows with an input
                            // row sums them.
                            callaza_l_arValues.Add(callaza_a_iRow);
                            while (callaza_l_arValues.Count > 0)
                            {
                                callaza_l_arValuesTemp.Clear();
                                foreach (object callaza_l_iRowV in callaza_l_arValues)
                                {
                                    callaza_l_sDistinct = "";
                                    foreach (DataRow callaza_l_drRow in callaza_i_dtValuesPVZS.Rows)
                                    {
                                        // Income rules have one input, at position 4. The distinct
                                        // tracker is reset for each changed row, so an output is
                                        // handled once per run of consecutive rules that name this
                                        // row.
                                        if (callaza_l_iRowV.ToString() == callaza_l_drRow.ItemArray[4].ToString() && callaza_l_drRow.ItemArray[2].ToString() != callaza_l_sDistinct)
                                        {
                                            callaza_l_sDistinct = callaza_l_drRow.ItemArray[2].ToString();
                                            callaza_l_sRow = callaza_l_drRow.ItemArray[2].ToString();
                                            callaza_l_arValuesTemp.Add(callaza_l_drRow.ItemArray[2].ToString());
                                            callaza_l_dValue = 0;
                                            // The sum over the ItemIN view reads ColZSE plus the
                                            // edited part at each input row and writes the same
                                            // column of the output row. For example, editing
                                            // ColZSE2 recomputes ColZSE2 of every dependent row,
                                            // wave by wave.
                                            foreach (DataRow callaza_l_drAkt1 in callaza_i_dtValuesVZS.Rows)
                                            {
                                                if (callaza_l_drAkt1.ItemArray[2].ToString() == callaza_l_drRow.ItemArray[2].ToString())
                                                {
                                                    callaza_l_RowIN = callaza_l_drAkt1.ItemArray[4].ToString();
                                                    switch (callaza_l_drAkt1.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            callaza_l_dValue += CALLAZA_m_ParseDouble(callaza_i_clsMatrixMVZS.CALLAZA_m_GetCellValueConverted(callaza_l_sCol3 + callaza_l_sCast, Int32.Parse(callaza_l_RowIN)));
                                                            break;
                                                        case "-":
                                                            callaza_l_dValue -= CALLAZA_m_ParseDouble(callaza_i_clsMatrixMVZS.CALLAZA_m_GetCellValueConverted(callaza_l_sCol3 + callaza_l_sCast, Int32.Parse(callaza_l_RowIN)));
                                                            break;
                                                    }
                                                }
                                            }
                                            callaza_i_clsMatrixMVZS.CALLAZA_m_SetCellValue(callaza_l_sCol3 + callaza_l_sCast, Int32.Parse(callaza_l_sRow), CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dValue.ToString()));
                                            callaza_l_dValue = 0;
                                        }
                                    }
                                }
                                callaza_l_arValues.Clear();
                                callaza_l_arValues = (ArrayList)callaza_l_arValuesTemp.Clone();
                            }

                            callaza_l_bStopForm = false;
                            base.CALLAZA_p_SboForm.Freeze(false);
                            base.CALLAZA_p_SboForm.Update();
                            base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                            
                        }
                        break;

                }
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + ex.Message);
            }
            finally 
            {
                // The flag is still set only when an exception ended the balance sheet or income
                // branch. The form is then unfrozen before the wrapped error leaves this method,
                // and the status text from that branch is not cleared.
                if (callaza_l_bStopForm)
                    base.CALLAZA_p_SboForm.Freeze(false);
            }
        }

        /// <summary>
        /// HFM All Vykazy :: Métoda volaná pri uložení XML súboru
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // Runs on the calling thread before the worker starts, so the edit fields already
                // hold the composed year and date texts when the export reads the form.
                CALLAZA_m_NastavenieHodnot(true);

                // The worker is set to a single-threaded apartment before Start. Unlike the load,
                // the export does not freeze the form.
                Thread callaza_l_oThread = new Thread(this.CALLAZA_m_ThreadSaveToXML);

                      callaza_l_oThread.SetApartmentState(ApartmentState.STA);
                     callaza_l_oThread.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + ex.Message);
            }
        }

        /// <summary>
        /// HFM All Vykazy :: XML
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                // Set at the start so a close request is refused while the file is written. The
                // finally block clears it even after an error.
                this.callaza_i_bThread = true;
                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callaza_l_clsVykazy.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save;
                // The encoding comes from callaza_i_sTypVystupu, which the constructor sets to an
                // empty string.
                callaza_l_clsVykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;
                // Generates the xml1 report type from this form, using the CALLAZA_ESAB template
                // and the directories read at load. The mode here is save, where printing uses
                // save1, and the sixth argument is false, where printing passes true.
                callaza_l_clsVykazy.CALLAZA_m_GenerujVykazZMatrixu4(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this, base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir, false, false);
            }
            catch (Exception ex)
            {
                // Errors are shown in a message box on this thread and are not rethrown, since
                // nothing on this thread would catch them.
                base.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + ex.Message, 1, base.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                this.callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// Converts between full year and date texts in edit fields and their parts, which are held
        /// in combo items and static-label captions. With true it composes the full texts before
        /// export, and with false it splits loaded texts back into the combos. Errors only show a
        /// message box.
        /// </summary>
        private void CALLAZA_m_NastavenieHodnot(bool callaza_a_bSetEditTexty)
        {
            try
            {
                if (callaza_a_bSetEditTexty)
                {
                    // Each year text is a static-label caption followed by the two-digit combo
                    // value. With caption "20" and combo value "23", CALLAZA_ER becomes "2023".
                    base.CALLAZA_p_Items.Item("CALLAZA_ER").CALLAZA_p_Value = base.CALLAZA_p_Items.Item("CALLAZA_LR").CALLAZA_p_SboStaticText.Caption + base.CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value;
                    base.CALLAZA_p_Items.Item("CALLAZA_EROO").CALLAZA_p_Value = base.CALLAZA_p_Items.Item("CALLAZA_LROO").CALLAZA_p_SboStaticText.Caption + base.CALLAZA_p_Items.Item("CALLAZA_CROO").CALLAZA_p_Value;
                    base.CALLAZA_p_Items.Item("CALLAZA_EROD").CALLAZA_p_Value = base.CALLAZA_p_Items.Item("CALLAZA_LROD").CALLAZA_p_SboStaticText.Caption + base.CALLAZA_p_Items.Item("CALLAZA_CROD").CALLAZA_p_Value;
                    base.CALLAZA_p_Items.Item("CALLAZA_ERPO").CALLAZA_p_Value = base.CALLAZA_p_Items.Item("CALLAZA_LRPO").CALLAZA_p_SboStaticText.Caption + base.CALLAZA_p_Items.Item("CALLAZA_CRPO").CALLAZA_p_Value;
                    base.CALLAZA_p_Items.Item("CALLAZA_ERPD").CALLAZA_p_Value = base.CALLAZA_p_Items.Item("CALLAZA_LRPD").CALLAZA_p_SboStaticText.Caption + base.CALLAZA_p_Items.Item("CALLAZA_CRPD").CALLAZA_p_Value;
                    // Dates are built as day, dot, month, dot, label caption and two-digit year.
                    // With 05, 11, caption "20" and 23 the text is "05.11.2023".
                    base.CALLAZA_p_Items.Item("CALLAZA_EDATZ").CALLAZA_p_Value = base.CALLAZA_p_Items.Item("CALLAZA_CDZ").CALLAZA_p_Value + "." + base.CALLAZA_p_Items.Item("CALLAZA_CMZ").CALLAZA_p_Value + "." + base.CALLAZA_p_Items.Item("CALLAZA_LRZ").CALLAZA_p_SboStaticText.Caption + base.CALLAZA_p_Items.Item("CALLAZA_CRZ").CALLAZA_p_Value;
                    base.CALLAZA_p_Items.Item("CALLAZA_EDATS").CALLAZA_p_Value = base.CALLAZA_p_Items.Item("CALLAZA_CDS").CALLAZA_p_Value + "." + base.CALLAZA_p_Items.Item("CALLAZA_CMS").CALLAZA_p_Value + "." + base.CALLAZA_p_Items.Item("CALLAZA_LRS").CALLAZA_p_SboStaticText.Caption + base.CALLAZA_p_Items.Item("CALLAZA_CRS").CALLAZA_p_Value;
                }
                else
                {
                    string callaza_l_sDatum = "";
                    // Only a text of exactly four characters is split, and its last two characters
                    // go to the combo, so "2023" sets "23" and the first two are dropped. A text
                    // of any other length leaves the combo unchanged.
                    if (base.CALLAZA_p_Items.Item("CALLAZA_ER").CALLAZA_p_Value.Length == 4)
                        base.CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value = base.CALLAZA_p_Items.Item("CALLAZA_ER").CALLAZA_p_Value.Substring(2, 2);
                    if (base.CALLAZA_p_Items.Item("CALLAZA_EROO").CALLAZA_p_Value.Length == 4)
                        base.CALLAZA_p_Items.Item("CALLAZA_CROO").CALLAZA_p_Value = base.CALLAZA_p_Items.Item("CALLAZA_EROO").CALLAZA_p_Value.Substring(2, 2);
                    if (base.CALLAZA_p_Items.Item("CALLAZA_EROD").CALLAZA_p_Value.Length == 4)
                        base.CALLAZA_p_Items.Item("CALLAZA_CROD").CALLAZA_p_Value = base.CALLAZA_p_Items.Item("CALLAZA_EROD").CALLAZA_p_Value.Substring(2, 2);
                    if (base.CALLAZA_p_Items.Item("CALLAZA_ERPO").CALLAZA_p_Value.Length == 4)
                        base.CALLAZA_p_Items.Item("CALLAZA_CRPO").CALLAZA_p_Value = base.CALLAZA_p_Items.Item("CALLAZA_ERPO").CALLAZA_p_Value.Substring(2, 2);
                    if (base.CALLAZA_p_Items.Item("CALLAZA_ERPD").CALLAZA_p_Value.Length == 4)
                        base.CALLAZA_p_Items.Item("CALLAZA_CRPD").CALLAZA_p_Value = base.CALLAZA_p_Items.Item("CALLAZA_ERPD").CALLAZA_p_Value.Substring(2, 2);
                    // A ten-character date is cut at fixed positions. From "05.11.2023" the day
                    // "05" starts at 0, the month "11" at 3 and the year "23" at 8. The separators
                    // are not checked, and any other length leaves the combos as they are.
                    if (base.CALLAZA_p_Items.Item("CALLAZA_EDATZ").CALLAZA_p_Value.Length == 10)
                    {
                        callaza_l_sDatum = base.CALLAZA_p_Items.Item("CALLAZA_EDATZ").CALLAZA_p_Value;
                        base.CALLAZA_p_Items.Item("CALLAZA_CDZ").CALLAZA_p_Value = callaza_l_sDatum.Substring(0, 2);
                        base.CALLAZA_p_Items.Item("CALLAZA_CMZ").CALLAZA_p_Value = callaza_l_sDatum.Substring(3, 2);
                        base.CALLAZA_p_Items.Item("CALLAZA_CRZ").CALLAZA_p_Value = callaza_l_sDatum.Substring(8, 2);

                    }
                    if (base.CALLAZA_p_Items.Item("CALLAZA_EDATS").CALLAZA_p_Value.Length == 10)
                    {
                        callaza_l_sDatum = base.CALLAZA_p_Items.Item("CALLAZA_EDATS").CALLAZA_p_Value;
                        base.CALLAZA_p_Items.Item("CALLAZA_CDS").CALLAZA_p_Value = callaza_l_sDatum.Substring(0, 2);
                        base.CALLAZA_p_Items.Item("CALLAZA_CMS").CALLAZA_p_Value = callaza_l_sDatum.Substring(3, 2);
                        base.CALLAZA_p_Items.Item("CALLAZA_CRS").CALLAZA_p_Value = callaza_l_sDatum.Substring(8, 2);

                    }
                }
            }
            catch (Exception ex)
            {
                // The message box uses the business object's Cancel caption as its only button,
                // and nothing is rethrown, so the caller's export or load goes on.
                base.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_NastavenieHodnot :: " + ex.Message, 1, base.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
        }

        #endregion

    }
}
