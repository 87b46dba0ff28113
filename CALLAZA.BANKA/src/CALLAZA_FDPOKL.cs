/*
 * Drives a form that edits one header record in the WELRILIO_BCISPOKL user table, together with
 * its operation lines in WELRILIO_BOPERPOKL. It is opened from a CALLAZA_FVPOKL parent, whose
 * CALLAZA_p_PressedADD and CALLAZA_p_PressedMODIFY flags pick add mode or modify mode. The
 * constructor loads numbered SQL texts from the XML source. CALLAZA_m_LoadForm then fills the
 * combo lists, the dimension columns and the choose-from-lists, and in modify mode it also fills
 * the header and the matrix. The event overrides keep one blank row at the bottom of the matrix,
 * rebuild the VAT code list for each row's movement type and block duplicate code and type pairs.
 * Pressing button 1 saves: a modify deletes the old lines by their keys, updates the header and
 * inserts the current lines, all inside one company transaction.
 */
using System;
using System.Collections;
using System.Data;
using System.Runtime.InteropServices;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Record;
using SAPbouiCOM;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_FDPOKL : CALLAZA.Base.Form.CALLAZA_Form
    {
        // Fields of the form (the state its constructor and event handlers keep).
        private ArrayList callaza_i_alHighLight, callaza_i_alHighLightCol;
        /// <summary>
        /// Holds the add-on passed to the constructor. CALLAZA_p_AddOn returns it, and
        /// CALLAZA_p_Bussiness reads through it, so it must be assigned before any query text is
        /// loaded.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// The parent list form. It stays null when the parent object is of another type.
        /// CALLAZA_m_LoadForm and the button 1 handler test it for null, but the other handlers and
        /// helpers dereference it directly.
        /// </summary>
        private CALLAZA_FVPOKL callaza_i_clsFVPOKL;
        /// <summary>
        /// Wrapper over the operations matrix, taken from CALLAZA_p_Matrixes. It is used for cell
        /// reads, CALLAZA_m_AddRow and access to column data sources. Like the two raw matrix
        /// fields, it is set only in CALLAZA_m_LoadForm when a parent form exists.
        /// </summary>
        private CALLAZA_Matrix callaza_i_clsMatrix;
        private SAPbouiCOM.ChooseFromList callaza_i_sboCFL_MUPO, callaza_i_sboCFL_UCT, callaza_i_sboCFL_UZP, callaza_i_sboCFL_UZV;
        /// <summary>
        /// The matrix item itself. It is used to disable the grid in add mode and to call Update
        /// after columns change or rows are renumbered.
        /// </summary>
        private Item callaza_i_sboItemMatrix;
        /// <summary>
        /// The COM matrix behind the item. It supplies RowCount, GetLineData and SetLineData,
        /// DeleteRow and cell clicks. Row numbers on this object start at 1.
        /// </summary>
        private Matrix callaza_i_sboMatrix;
        /// <summary>
        /// Row number last clicked on the row-number column. A value of 0 means that no row is
        /// selected for deletion.
        /// </summary>
        private int callaza_i_iMatrixRow;
        /// <summary>
        /// UID of the operations matrix. It also begins with the prefix "CALLAZA_M", which the
        /// combo and validate handlers use to skip matrix events when flagging changed items.
        /// </summary>
        private const string callaza_i_sMatrix = "CALLAZA_M";
        /// <summary>
        /// Menu captions and SQL templates. Each template holds placeholders such as
        /// callaza_parameter1, which are filled in with String.Replace just before the query runs.
        /// The menu captions stay empty until CALLAZA_m_LoadForm reads them from the language
        /// messages.
        /// </summary>
        private string callaza_i_sMatrixID, callaza_i_sMenuCALLAZA_1292, callaza_i_sMenuCALLAZA_1293, callaza_i_sSelectDeletePoklOper,
           callaza_i_sSelectExist, callaza_i_sSelectFormatAccount, callaza_i_sSelectPocet, callaza_i_sSelectPokl, callaza_i_sSelectPoklOper, callaza_i_sSelectVV_KodPokl,
           callaza_i_sSelectVV_OOCR, callaza_i_sSelectVV_OPRJ, callaza_i_sSelectVV_OVTG, callaza_i_sUserTableNameLines;

        /// <summary>
        /// Sets the table names, empties every string field and loads all SQL templates by their
        /// index in CALLAZA_p_SqlSourceFileName. No form item is touched here. All UI setup waits
        /// for CALLAZA_m_FormLoadEvent.
        /// </summary>
        public CALLAZA_FDPOKL(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // The form name is the key that CALLAZA_Lang uses to look up messages and that the
            // valid-value helpers use to find combo entries. Changing it changes which texts and
            // lists are found.
            callaza_i_sFormName = "CALLAZA_FDPOKL";
            callaza_i_sErrMsg = string.Empty;
            // Header table. It is used by the insert in add mode, the update in modify mode and
            // the delete on close of a record that was only established.
            callaza_i_sUserTableName = "WELRILIO_BCISPOKL";
            // Lines table. CALLAZA_m_MODIFY_Pokladna establishes and then updates one record in
            // this table for each matrix row that has an operation code.
            callaza_i_sUserTableNameLines = "WELRILIO_BOPERPOKL";
            callaza_i_alHighLight = new ArrayList();
            callaza_i_alHighLightCol = new ArrayList();

            // Comma-separated keys of the lines loaded from the database. It stays empty until
            // CALLAZA_m_InitMatrix appends to it, and an empty value skips the delete step when
            // saving.
            callaza_i_sMatrixID = "";

            callaza_i_sMenuCALLAZA_1292 = "";
            callaza_i_sMenuCALLAZA_1293 = "";

            callaza_i_sSelectPokl = "";
            callaza_i_sSelectPocet = "";
            callaza_i_sSelectExist = "";
            callaza_i_sSelectPoklOper = "";
            callaza_i_sSelectDeletePoklOper = "";
            callaza_i_sSelectFormatAccount = "";

            callaza_i_sSelectVV_KodPokl = "";
            callaza_i_sSelectVV_OOCR = "";
            callaza_i_sSelectVV_OPRJ = "";
            callaza_i_sSelectVV_OVTG = "";
            
            // This assignment must come before the first call to CALLAZA_p_Bussiness below,
            // because that property reads the add-on through this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // The parent is recognised by its full type name. Any other parent leaves
            // callaza_i_clsFVPOKL null, and then CALLAZA_m_LoadForm skips all setup.
            if (CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_FVPOKL")
            {
                callaza_i_clsFVPOKL = (CALLAZA_FVPOKL) CALLAZA_p_ParentObject;
            }

            // Query 7, which resolves account format codes, is loaded only with segmentation on
            // and is used only on that path.
            if (callaza_i_clsAddOn.CALLAZA_p_EnableAccountSegmentation)
            {                
                // Index 2 is the header query used when segmentation is on, and index 1 is used
                // when it is off. Either one is filled in with callaza_parameter1 to
                // callaza_parameter3 in modify mode.
                callaza_i_sSelectPokl = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
                callaza_i_sSelectFormatAccount = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
            }
            else
            {
                callaza_i_sSelectPokl = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            }
            // Count query. It takes the code typed in the code field, and CALLAZA_m_ADD_Pokladna
            // compares its first value with "0".
            callaza_i_sSelectPocet = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);            
            // Existence query. Its first column of the first row is compared with the current
            // primary key to detect another record with the same code.
            callaza_i_sSelectExist = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
            // Lines query used by CALLAZA_m_InitMatrix. Its column Col1 supplies the keys that are
            // later deleted on save.
            callaza_i_sSelectPoklOper = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
            // Delete command. Its callaza_parameter1 receives the whole comma-separated key list
            // from callaza_i_sMatrixID.
            callaza_i_sSelectDeletePoklOper = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);

            // Valid values for the CALLAZA_KP column, filtered by the parent's
            // CALLAZA_p_KodPokladny.
            callaza_i_sSelectVV_KodPokl = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 91);
            // Dimension query. Its placeholder callaza_parameter(DimCode) is replaced by the
            // digits 1 to 5, one per profit-centre column.
            callaza_i_sSelectVV_OOCR = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 92);
            // Project list for the CALLAZA_KPR column. It is used without any replacement.
            callaza_i_sSelectVV_OPRJ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 93);
            // VAT code query. Its callaza_parameter1 receives "O", "I" or an empty string,
            // depending on the row's movement type.
            callaza_i_sSelectVV_OVTG = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 94);
        }

        /// <summary>
        /// Exposes the add-on stored by the constructor.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Every query, cell read, parse and message helper in this class goes through this
        /// property, which forwards to the add-on's business object.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Runs CALLAZA_m_LoadForm first and then the base load handler, so the items, lists and
        /// mode are already set up when the base code runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Adds the two custom row entries before the context menu opens. It does this only outside
        /// find mode and only for right clicks on the row-number column of the operations matrix.
        /// </summary>
        protected override void CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ContextMenuInfo ContextMenuInfo, out bool BubbleEvent)
        {
            if (CALLAZA_p_SboForm.Mode != BoFormMode.fm_FIND_MODE)
            {
                // Col0 is the row-number column. Right clicks on any other column or item get no
                // custom entries.
                if (ContextMenuInfo.ColUID == "Col0" && ContextMenuInfo.ItemUID == callaza_i_sMatrix)
                {
                    // The delete-row entry appears only on rows that hold an operation code. The
                    // blank bottom row cannot be offered for deletion.
                    if (callaza_i_sboMatrix.RowCount > 0 && ContextMenuInfo.Row <= callaza_i_sboMatrix.RowCount && CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "CALLAZA_KPO", ContextMenuInfo.Row) != "")
                    {
                        CALLAZA_m_CreateContextMenu("CALLAZA_1293", callaza_i_sMenuCALLAZA_1293, true);
                    }
                    // The add-row entry appears only when the matrix is empty or its bottom row is
                    // already filled. This keeps at most one blank row at the end.
                    if (callaza_i_sboMatrix.RowCount == 0 || CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "CALLAZA_KPO", callaza_i_sboMatrix.RowCount) != "")
                    {
                        CALLAZA_m_CreateContextMenu("CALLAZA_1292", callaza_i_sMenuCALLAZA_1292, true);
                    }
                }
            }

            // The base handler runs whether or not entries were added, and it sets BubbleEvent.
            base.CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref ContextMenuInfo, out BubbleEvent);
        }
        /// <summary>
        /// Runs after the context menu has been handled, whatever the form mode is.
        /// </summary>
        protected override void CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ContextMenuInfo ContextMenuInfo, out bool BubbleEvent)
        {
            if (ContextMenuInfo.ItemUID == callaza_i_sMatrix)
            {
                // Both custom entries are removed after every right click on the matrix, so they
                // never show up on other items.
                CALLAZA_m_RemoveContextMenu("CALLAZA_1292");
                CALLAZA_m_RemoveContextMenu("CALLAZA_1293");
            }

            base.CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref ContextMenuInfo, out BubbleEvent);                       
        }

        /// <summary>
        /// Runs when the form's current matrix is the operations matrix. The row to delete comes
        /// from callaza_i_iMatrixRow, which the Col0 click stored, not from the menu event.
        /// </summary>
        protected override void CALLAZA_m_RowDelete_BeforeActionTRUE(ref SAPbouiCOM.Form callaza_a_sboForm, ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            // Settings.MatrixUID names the matrix the form treats as current. Other matrices fall
            // straight through to the base handler.
            if (callaza_a_sboForm.Settings.MatrixUID == callaza_i_sMatrix)
            {
                CALLAZA_m_DeleteUserMatrixRow();
            }

            base.CALLAZA_m_RowDelete_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Appends a blank row that already holds the parent's code and moves focus to it.
        /// </summary>
        protected override void CALLAZA_m_RowAdd_BeforeActionTRUE(ref SAPbouiCOM.Form callaza_a_sboForm, ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            // This handler always leaves BubbleEvent true, so the base handler always runs.
            BubbleEvent = true;

            if (callaza_a_sboForm.Settings.MatrixUID == callaza_i_sMatrix)
            {
                CALLAZA_m_AddEmptyUserMatrixRow();
            }
            
            if (BubbleEvent)
            {
                base.CALLAZA_m_RowAdd_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
            }                        
        }

        /// <summary>
        /// After a combo selection, the changed item is flagged. When the combo is the
        /// movement-type column of the matrix, the VAT code list is rebuilt.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            { 
                // Only items whose UID does not start with the matrix prefix are flagged.
                // CALLAZA_p_Items is indexed by UID, so a missing UID raises an exception, which
                // the outer catch swallows.
                if (pVal.ItemChanged && !pVal.ItemUID.StartsWith("CALLAZA_M"))
                {
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                }

                // Row 0 is the title row, so only data rows of the movement-type column go on.
                if (pVal.ItemUID == callaza_i_sMatrix && pVal.Row > 0 && pVal.ColUID == "CALLAZA_TPO")
                {
                    // The form is frozen while the list is rebuilt and unfrozen in finally, even
                    // if the query fails.
                    CALLAZA_p_SboForm.Freeze(true);
                    try
                    {
                        // The handler runs after the action, so the cell already holds the newly
                        // selected movement type.
                        string callaza_l_sValue = callaza_i_clsMatrix.CALLAZA_m_GetCellValue(pVal.ColUID, pVal.Row);
                        // The VAT code list depends on the movement type: P filters the query by
                        // "O", V by "I", and any other value passes an empty filter.
                        if (callaza_l_sValue == PokladnaPohyb.P.ToString())
                        {
                            CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_KDPH", callaza_i_sSelectVV_OVTG.Replace("callaza_parameter1", "O"), true);
                        }
                        else if (callaza_l_sValue == PokladnaPohyb.V.ToString())
                        {
                            CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_KDPH", callaza_i_sSelectVV_OVTG.Replace("callaza_parameter1", "I"), true);
                        }
                        else
                        {
                            CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_KDPH", callaza_i_sSelectVV_OVTG.Replace("callaza_parameter1", ""), true);
                        }
                    }
                    finally
                    {
                        CALLAZA_p_SboForm.Freeze(false);
                    }
                }
            }
            catch
            {
            }

            // The base handler runs even if the code above threw.
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Copies the chosen account from a choose-from-list into the matching header field, or
        /// into the account cell of one matrix row, and then switches the form to update mode.
        /// </summary>
        protected override void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // The item event is cast to the choose-from-list event interface to reach the CFL UID
            // and the selected rows.
            IChooseFromListEvent oCFLEvento = (IChooseFromListEvent) pVal;
            string callaza_l_sCFL_ID = oCFLEvento.ChooseFromListUID;
            ChooseFromList callaza_a_oCFL = CALLAZA_p_SboForm.ChooseFromLists.Item(callaza_l_sCFL_ID);           
            // SelectedObjects is null when the user closes the list without choosing, and both
            // branches below test for that.
            SAPbouiCOM.DataTable callaza_a_oDataTable = oCFLEvento.SelectedObjects;
            
            try
            {
                switch (callaza_l_sCFL_ID)
                {
                    // The three header account fields share one path. Each CFL UID is also the UID
                    // of the user data source that holds the field's value.
                    case "S_CALLAZA_EUCT":
                    case "S_CALLAZA_EUZP":
                    case "S_CALLAZA_EUZV":
                        // The item is flagged as changed before the null check, so it is flagged
                        // even when the list was cancelled.
                        CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

                        if (callaza_a_oDataTable != null)
                        {
                            string callaza_l_sShortAccCode;
                            if (CALLAZA_p_AddOn.CALLAZA_p_EnableAccountSegmentation)
                            {
                                // With account segmentation on, the chosen formatted code is
                                // turned into the short account code by a query. Without
                                // segmentation, AcctCode is used directly.
                                string callaza_l_sSelect = callaza_i_sSelectFormatAccount.Replace("callaza_parameter1", CALLAZA_m_SqlLiteral(callaza_a_oDataTable.GetValue("FormatCode", 0).ToString()));
                                // Returns the first value of the first row of the format-code
                                // query. The result is written into the field without further
                                // checks.
                                callaza_l_sShortAccCode = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelect);
                            }
                            else
                            {
                                // Only row 0 is read, because the CFLs are created with
                                // MultiSelection set to false.
                                callaza_l_sShortAccCode = callaza_a_oDataTable.GetValue("AcctCode", 0).ToString();
                            }
                            
                            try
                            {
                                // The user data source has the same ID as the CFL. Both must keep
                                // the same name.
                                CALLAZA_p_SboForm.DataSources.UserDataSources.Item(callaza_l_sCFL_ID).ValueEx = callaza_l_sShortAccCode;

                                // Choosing a value in OK mode switches the form to update mode so
                                // the change can be saved.
                                if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_OK_MODE)
                                {
                                    CALLAZA_m_ModeUpdate();
                                }
                            }
                            catch
                            {
                            }
                        }

                        break;

                    // Matrix account column. Row 0 is excluded because it is the title row.
                    case "S_CALLAZA_UPO":                        
                        if (pVal.Row > 0 && callaza_a_oDataTable != null)
                        {
                            string callaza_l_sShortAccCode;
                            if (CALLAZA_p_AddOn.CALLAZA_p_EnableAccountSegmentation)
                            {
                                string callaza_l_sSelect = callaza_i_sSelectFormatAccount.Replace("callaza_parameter1", CALLAZA_m_SqlLiteral(callaza_a_oDataTable.GetValue("FormatCode", 0).ToString()));
                                callaza_l_sShortAccCode = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelect);
                            }
                            else
                            {
                                callaza_l_sShortAccCode = callaza_a_oDataTable.GetValue("AcctCode", 0).ToString();
                            }

                            try
                            {
                                // GetLineData/SetLineData copy the row into the data sources and
                                // back, so only the chosen row's account cell changes.
                                callaza_i_sboMatrix.GetLineData(pVal.Row);
                                // The user data source with the UID S_CALLAZA_UPO carries the cell
                                // value between GetLineData and SetLineData.
                                CALLAZA_p_SboForm.DataSources.UserDataSources.Item(callaza_l_sCFL_ID).ValueEx = callaza_l_sShortAccCode;
                                callaza_i_sboMatrix.SetLineData(pVal.Row);

                                if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_OK_MODE)
                                {
                                    CALLAZA_m_ModeUpdate();
                                }
                            }
                            catch
                            {
                            }
                        }

                        break;
                }
            }
            catch
            {
            }

            // The base handler runs after every CFL event, whichever branch was taken.
            base.CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// After focus leaves a filled code cell on the bottom row, a new blank row is appended so
        /// that one empty row always stays at the end.
        /// </summary>
        protected override void CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Typing a code on the last row automatically appends a new blank row carrying the
                // desk code.
                if (pVal.Row > 0 && pVal.ItemUID == callaza_i_sMatrix && pVal.ColUID == "CALLAZA_KPO" && pVal.Row == callaza_i_sboMatrix.RowCount && callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_KPO", pVal.Row) != "")
                {
                    // Example: with 3 rows, a code typed in row 3 makes AddRow create row 4. Row 4
                    // gets the parent's code in CALLAZA_KP, and the focus then moves to the name
                    // cell of row 3.
                    callaza_i_clsMatrix.CALLAZA_m_AddRow();
                    callaza_i_sboMatrix.GetLineData(callaza_i_sboMatrix.RowCount);                    
                    // CALLAZA_p_ValueConverted writes into the column's data source. This takes
                    // effect because GetLineData loaded the new row before it and SetLineData
                    // writes it back after.
                    callaza_i_clsMatrix.CALLAZA_p_ColumnsMtx["CALLAZA_KP"].CALLAZA_p_ValueConverted = callaza_i_clsFVPOKL.CALLAZA_p_KodPokladny;
                    callaza_i_sboMatrix.SetLineData(callaza_i_sboMatrix.RowCount);
                    // After the add, RowCount - 1 is the row that was just filled, so focus moves
                    // to its name cell.
                    callaza_i_sboMatrix.Columns.Item("CALLAZA_NPO").Cells.Item(callaza_i_sboMatrix.RowCount - 1).Click(SAPbouiCOM.BoCellClickType.ct_Regular);
                }
            }
            catch
            {
            }

            // The base handler runs whether or not a row was added.
            base.CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Handles clicks on the matrix before they take effect: Col0 clicks record the row, and
        /// clicks on the VAT column rebuild its list.
        /// </summary>
        protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            { 
                if (pVal.ItemUID == callaza_i_sMatrix && pVal.Row > 0)
                {
                    if (pVal.ColUID == "Col0")
                    {
                        // Remembers the row chosen on the row-number column.
                        // CALLAZA_m_DeleteUserMatrixRow deletes this row and then resets it to 0.
                        callaza_i_iMatrixRow = pVal.Row;
                    }
                    else if (pVal.ColUID == "CALLAZA_KDPH")
                    {
                        // The same VAT list is rebuilt on click, using the current row's type,
                        // because every row shares one column list.
                        CALLAZA_p_SboForm.Freeze(true);
                        try
                        {
                            // Reads the movement type of the clicked row. The combo handler uses
                            // the selected cell instead, so each path builds the list for the row
                            // being edited.
                            string callaza_l_sValue = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_TPO", pVal.Row);
                            if (callaza_l_sValue == PokladnaPohyb.P.ToString())
                            {
                                CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_KDPH", callaza_i_sSelectVV_OVTG.Replace("callaza_parameter1", "O"), true);
                            }
                            else if (callaza_l_sValue == PokladnaPohyb.V.ToString())
                            {
                                CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_KDPH", callaza_i_sSelectVV_OVTG.Replace("callaza_parameter1", "I"), true);
                            }
                            else
                            {
                                CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_KDPH", callaza_i_sSelectVV_OVTG.Replace("callaza_parameter1", ""), true);
                            }
                        }
                        finally
                        {
                            CALLAZA_p_SboForm.Freeze(false);
                        }
                    }
                }
            }
            catch
            {
            }

            base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Blocks leaving a code or type cell when another row already holds the same pair of
        /// operation code and type. Setting BubbleEvent to false keeps the user in the cell.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // The default is true, so only a found duplicate stops the event. Exceptions in the
            // check are swallowed and leave it true.
            BubbleEvent = true;

            try
            {
                if (pVal.ItemUID == callaza_i_sMatrix && pVal.Row > 0)
                {
                    if (pVal.ColUID == "CALLAZA_KPO" || pVal.ColUID == "CALLAZA_TPO")
                    {
                        // Both cells are read from the same row, whichever of the two columns was
                        // edited, so editing either one checks the pair.
                        string callaza_l_sKPO = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_KPO", pVal.Row);
                        string callaza_l_sTPO = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_TPO", pVal.Row);
                        if (callaza_l_sTPO != "" && callaza_l_sKPO != "")
                        {
                            // Validation is blocked when another row already has the same pair of
                            // operation code and type.
                            BubbleEvent = !CALLAZA_m_ExistKPO(callaza_l_sKPO, callaza_l_sTPO, pVal.Row);
                        }
                    }
                }
            }
            catch
            {
            }

            // The base validation runs only when no duplicate was found.
            if (BubbleEvent)
            {
                base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Flags non-matrix items as changed after validation, in the same way as the combo
        /// handler.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            { 
                if (pVal.ItemChanged && !pVal.ItemUID.StartsWith("CALLAZA_M"))
                {
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                }
            }
            catch
            {
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Handles button 1. It resets error colours and then runs the add or modify save when the
        /// parent's flag matches the current form mode.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Starts as true. Only the save methods set it to false, and they do so only when a
            // mandatory item or column is empty.
            BubbleEvent = true;

            try
            {
                if (pVal.ItemUID == "1")  // Ok
                {
                    // Error highlighting from the previous attempt is cleared before validation
                    // runs again.
                    CALLAZA_m_HighlightItems(ref callaza_i_alHighLight, "normal");
                    CALLAZA_m_HighlightColumns(callaza_i_sMatrix, ref callaza_i_alHighLightCol, "normal");

                    if (callaza_i_clsFVPOKL != null)
                    {
                        // Saving runs only when the parent form's flag matches the form mode.
                        // Other presses of button 1 go on to the base handler unchanged.
                        if (callaza_i_clsFVPOKL.CALLAZA_p_PressedADD && pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_ADD_MODE)
                        {
                            // Returns false only when a mandatory item is empty. When the code is
                            // already used or the code field is blank, it still returns true, so
                            // the base handler runs.
                            BubbleEvent = CALLAZA_m_ADD_Pokladna();
                        }
                        else if (callaza_i_clsFVPOKL.CALLAZA_p_PressedMODIFY && pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
                        {
                            // Returns false only when a mandatory item or column is empty. A
                            // duplicate code or too few lines show a message but return true.
                            BubbleEvent = CALLAZA_m_MODIFY_Pokladna();
                        }
                    }
                }
            }
            catch
            {
            }

            // When a save method throws, the catch swallows the exception. BubbleEvent then keeps
            // its initial value of true, and the base handler runs.
            if (BubbleEvent)
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }                        
        }

        /// <summary>
        /// Runs after the form closes. It deletes an unfinished header record and then refreshes
        /// the parent list.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // A record that was only established and never completed is deleted when the form
                // closes.
                if (CALLAZA_p_FormDataProcess.CALLAZA_p_RecordOnlyEstablished)
                {
                    // The key comes from the primary key item's raw value, which
                    // CALLAZA_m_ADD_Pokladna or CALLAZA_m_MODIFY_Pokladna filled earlier.
                    CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value);
                }

                // Refreshes the parent list and puts it back into OK mode after this form closes.
                callaza_i_clsFVPOKL.CALLAZA_m_Refresh();
                callaza_i_clsFVPOKL.CALLAZA_m_ModeOk();
            }
            catch
            {
            }

            // The base close handler runs even if the cleanup above threw.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Sets up the form once on load. It fills the language captions, the column lists and the
        /// header combos, loads the record in modify mode and attaches the four account
        /// choose-from-lists.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All toolbar buttons are turned off for this dialog.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Without a CFL parent, everything except the toolbar change is skipped, and the
                // matrix fields stay null.
                if (callaza_i_clsFVPOKL != null)
                {
                    // These two texts become the captions of the custom row entries in the
                    // right-click handler.
                    callaza_i_sMenuCALLAZA_1292 = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01");
                    callaza_i_sMenuCALLAZA_1293 = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_02");

                    // These two header items are made read-only in both add mode and modify mode.
                    CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items["CALLAZA_EMEU"].CALLAZA_p_SboItem.Enabled = false;                    

                    callaza_i_sboItemMatrix = CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrix);
                    callaza_i_sboMatrix = (Matrix)callaza_i_sboItemMatrix.Specific;
                    callaza_i_clsMatrix = CALLAZA_p_Matrixes[callaza_i_sMatrix];

                    // The row selection and the key list are reset so a new load does not append
                    // to old keys.
                    callaza_i_iMatrixRow = 0;
                    callaza_i_sMatrixID = "";

                    string callaza_l_sSelect = "";
                    string callaza_l_sLevels = "";
                    string callaza_l_sLevel = "";
                    // Returns a hashtable from dimension number strings ("1" to "5") to captions,
                    // plus a levels flag. The flag decides whether dimension 1 gets its caption,
                    // and the keys decide whether dimensions 2 to 5 are shown.
                    Hashtable callaza_items = CALLAZA_p_Bussiness.CALLAZA_m_GetMultiDimInfo(out callaza_l_sLevels, out callaza_l_sLevel);
                                        
                    // The code column offers only values that match the parent's current code.
                    callaza_l_sSelect = callaza_i_sSelectVV_KodPokl.Replace("callaza_parameter1", CALLAZA_m_SqlLiteral(callaza_i_clsFVPOKL.CALLAZA_p_KodPokladny));
                    CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_KP", callaza_l_sSelect, false);

                    // Dimension 1 always gets its list. Only its caption depends on the levels
                    // flag.
                    CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_KPC", callaza_i_sSelectVV_OOCR.Replace("callaza_parameter(DimCode)", "1"), false);
                    // The caption of dimension 1 is set only when levels are enabled. Dimensions
                    // 2–5 are shown only if they exist, and are hidden and locked otherwise.
                    if (callaza_l_sLevels == "Y")
                    {
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_KPC").TitleObject.Caption = callaza_items["1"].ToString();
                    }

                    if (callaza_items.ContainsKey("2"))
                    {
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_KPC2").TitleObject.Caption = callaza_items["2"].ToString();
                        CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_KPC2", callaza_i_sSelectVV_OOCR.Replace("callaza_parameter(DimCode)", "2"), false);
                    }
                    else
                    {
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_KPC2").Editable = false;
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_KPC2").Visible = false;
                    }

                    if (callaza_items.ContainsKey("3"))
                    {
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_KPC3").TitleObject.Caption = callaza_items["3"].ToString();
                        CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_KPC3", callaza_i_sSelectVV_OOCR.Replace("callaza_parameter(DimCode)", "3"), false);
                    }
                    else
                    {
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_KPC3").Editable = false;
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_KPC3").Visible = false;
                    }

                    if (callaza_items.ContainsKey("4"))
                    {
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_KPC4").TitleObject.Caption = callaza_items["4"].ToString();
                        CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_KPC4", callaza_i_sSelectVV_OOCR.Replace("callaza_parameter(DimCode)", "4"), false);
                    }
                    else
                    {
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_KPC4").Editable = false;
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_KPC4").Visible = false;
                    }

                    if (callaza_items.ContainsKey("5"))
                    {
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_KPC5").TitleObject.Caption = callaza_items["5"].ToString();
                        CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_KPC5", callaza_i_sSelectVV_OOCR.Replace("callaza_parameter(DimCode)", "5"), false);
                    }
                    else
                    {
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_KPC5").Editable = false;
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_KPC5").Visible = false;
                    }

                    // The matrix item is updated once after all dimension columns are configured.
                    callaza_i_sboItemMatrix.Update();

                    // The project column list comes from a fixed query.
                    CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_KPR", callaza_i_sSelectVV_OPRJ, false);
                                        
                    ComboBox callaza_l_cboItem = null;
                    try
                    {
                        // Each header combo gets its values from entries stored under this form
                        // name and item UID. The combo then shows only the description.
                        callaza_l_cboItem = (ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CSPZ").Specific;
                        CALLAZA_m_SetItemValidValuesDB(callaza_l_cboItem, callaza_i_sFormName, "CALLAZA_CSPZ", false);
                        callaza_l_cboItem.ExpandType = BoExpandType.et_DescriptionOnly;

                        callaza_l_cboItem = (ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CZAO").Specific;
                        CALLAZA_m_SetItemValidValuesDB(callaza_l_cboItem, callaza_i_sFormName, "CALLAZA_CZAO", false);
                        callaza_l_cboItem.ExpandType = BoExpandType.et_DescriptionOnly;

                        callaza_l_cboItem = (ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CDD").Specific;
                        CALLAZA_m_SetItemValidValuesDB(callaza_l_cboItem, callaza_i_sFormName, "CALLAZA_CDD", false);
                        callaza_l_cboItem.ExpandType = BoExpandType.et_DescriptionOnly;

                        // This overload fills the movement-type column from entries stored under
                        // the form name and the matrix UID, not from an SQL query.
                        CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "CALLAZA_TPO", callaza_i_sFormName, callaza_i_sMatrix, false);
                        callaza_i_sboMatrix.Columns.Item("CALLAZA_TPO").ExpandType = BoExpandType.et_DescriptionOnly;
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // Only the combo box referenced last is released here. The earlier ones
                        // were reassigned before this point.
                        if (callaza_l_cboItem != null)
                        {
                            if (Marshal.IsComObject(callaza_l_cboItem)) Marshal.ReleaseComObject(callaza_l_cboItem);
                            callaza_l_cboItem = null;
                        }
                    }

                    // In modify mode, the header is filled from the record query, then the matrix
                    // is filled, the name field gets focus and the form is set to OK mode last.
                    if (callaza_i_clsFVPOKL.CALLAZA_p_PressedMODIFY)
                    {
                        // callaza_parameter1 is quoted through CALLAZA_m_SqlLiteral, so a code
                        // such as A'B reaches the query as A''B.
                        callaza_l_sSelect = callaza_i_sSelectPokl.Replace("callaza_parameter1", CALLAZA_m_SqlLiteral(callaza_i_clsFVPOKL.CALLAZA_p_KodPokladny));
                        // The currency and separator are inserted without quoting.
                        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
                        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter3", CALLAZA_p_AddOn.CALLAZA_p_AccountSegmentsSeparator);
                        CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_l_sSelect);

                        CALLAZA_m_InitMatrix();
                        // The focus goes to the name field. The code field is enabled only in the
                        // add branch.
                        CALLAZA_p_Items["CALLAZA_ENAZ"].CALLAZA_p_SboItem.Click(BoCellClickType.ct_Regular);

                        CALLAZA_m_ModeOk();
                    }
                    else if (callaza_i_clsFVPOKL.CALLAZA_p_PressedADD)
                    {
                        // The code field is enabled only here, so the code is typed only when the
                        // record is created.
                        CALLAZA_p_Items["CALLAZA_EKOD"].CALLAZA_p_SboItem.Enabled = true;
                        // In add mode the operations grid stays disabled. Lines can only be edited
                        // in modify mode, which opens after the header exists.
                        callaza_i_sboItemMatrix.Enabled = false;

                        // The cursor starts in the code field.
                        CALLAZA_p_Items["CALLAZA_EKOD"].CALLAZA_p_SboItem.Click(BoCellClickType.ct_Regular);

                        CALLAZA_m_ModeAdd();
                    }

                    // The conditions are triples of alias, operation and value, joined with AND by
                    // CALLAZA_m_SetCFL_Item and CALLAZA_m_SetCFL_Column.
                    string callaza_a_sAlias = "";
                    // Two triples, so the account lists are limited to Postable = Y AND LocManTran
                    // = N.
                    ArrayList Conditions = new ArrayList();
                    Conditions.Add("Postable");
                    Conditions.Add(SAPbouiCOM.BoConditionOperation.co_EQUAL);
                    Conditions.Add("Y");

                    Conditions.Add("LocManTran");
                    Conditions.Add(SAPbouiCOM.BoConditionOperation.co_EQUAL);
                    Conditions.Add("N");

                    // The CFL alias matches the code that CHOOSE_FROM_LIST reads back, which is
                    // FormatCode with segmentation on and AcctCode otherwise.
                    if (CALLAZA_p_AddOn.CALLAZA_p_EnableAccountSegmentation)
                    {
                        callaza_a_sAlias = "FormatCode";
                    }
                    else
                    {
                        callaza_a_sAlias = "AcctCode";
                    }
                    // Each call either creates a CFL and binds it to its field or column, or
                    // returns an existing CFL with the same UID unchanged. The header CFL UIDs
                    // must match the user data sources written in the choose-from-list handler.
                    callaza_i_sboCFL_UCT = CALLAZA_m_SetCFL_Item(CALLAZA_p_SboForm, "CALLAZA_EUCT", "S_CALLAZA_EUCT", "1", callaza_a_sAlias, Conditions);
                    callaza_i_sboCFL_UZP = CALLAZA_m_SetCFL_Item(CALLAZA_p_SboForm, "CALLAZA_EUZP", "S_CALLAZA_EUZP", "1", callaza_a_sAlias, Conditions);
                    callaza_i_sboCFL_UZV = CALLAZA_m_SetCFL_Item(CALLAZA_p_SboForm, "CALLAZA_EUZV", "S_CALLAZA_EUZV", "1", callaza_a_sAlias, Conditions);
                    callaza_i_sboCFL_MUPO = CALLAZA_m_SetCFL_Column(CALLAZA_p_SboForm, callaza_i_sMatrix, "CALLAZA_UPO", "S_CALLAZA_UPO", "1", callaza_a_sAlias, Conditions);
                }
            }
            catch (Exception e)
            {
                // Any exception during setup is shown in a message box. The remaining setup steps
                // after the failing one are skipped.
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "OK", "","");
            }            
        }

        /// <summary>
        /// Inserts a new header record when the mandatory items are filled and the count query
        /// returns "0" for the typed code. It then stores the new key, clears the parent's add flag
        /// and closes the form.
        /// </summary>
        private bool CALLAZA_m_ADD_Pokladna()
        {
            // Stays true on every path except empty mandatory items, including a blank code or a
            // code that is already used.
            bool callaza_l_bWriteSUCC = true;

            if (CALLAZA_m_TestMandatoryItems(ref callaza_i_alHighLight))
            {
                try
                {
                    // A blank code skips the insert and closes nothing. The method then returns
                    // true with no message.
                    string callaza_l_sKodPokl = CALLAZA_p_Items["CALLAZA_EKOD"].CALLAZA_p_ValueConverted;
                    if (callaza_l_sKodPokl != "")
                    {
                        string callaza_l_sSelect = callaza_i_sSelectPocet.Replace("callaza_parameter1", CALLAZA_m_SqlLiteral(callaza_l_sKodPokl));
                        // A count of "0" means the desk code is not used yet. Any other count
                        // shows a message, and the add is refused.
                        if (CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelect) == "0")
                        { 
                            string callaza_l_sRecordKey = "";
                            // The insert writes the changed items and returns the new record key
                            // through the out parameter.
                            CALLAZA_RecordResult callaza_l_clsRC = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordInsert(callaza_i_sUserTableName, out callaza_l_sRecordKey, CALLAZA_p_ItemsChanged);
                            if (callaza_l_clsRC.CALLAZA_p_IsError)
                            {
                                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsRC.CALLAZA_p_ErrorDescription, 1, "", "", "");
                            }
                            else
                            {
                                // The primary key item receives the new key only when the insert
                                // succeeded.
                                CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = callaza_l_sRecordKey;
                            }

                            // The flag is cleared and the form closed even when the insert
                            // reported an error.
                            callaza_i_clsFVPOKL.CALLAZA_p_PressedADD = false;                            
                            CALLAZA_p_SboForm.Close();
                        }
                        else
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ADD_Pokladna_01");
                            callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }
                }
                catch (Exception e)
                {
                    // Rethrows to the button handler, whose empty catch swallows the exception.
                    throw e;
                }
            }
            else
            {
                callaza_l_bWriteSUCC = false;
                CALLAZA_m_HighlightItems(ref callaza_i_alHighLight, "error");
            }

            return callaza_l_bWriteSUCC;
        }

        /// <summary>
        /// Checks the header, the lines and the code's uniqueness. It then replaces every stored
        /// line in one transaction and closes the form whether the transaction committed or rolled
        /// back.
        /// </summary>
        private bool CALLAZA_m_MODIFY_Pokladna()
        {
            bool callaza_l_bWriteSUCC = true;
            // The primary key is taken from the ID item before the checks, so the duplicate test
            // below compares against this record.
            CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = CALLAZA_p_Items["CALLAZA_EID@"].CALLAZA_p_ValueConverted;

            // When mandatory items fail, the column test is not run, so column highlighting from
            // this attempt stays empty.
            if (CALLAZA_m_TestMandatoryItems(ref callaza_i_alHighLight))
            {
                // Passes whether the bottom row is blank, so that row is left out of the mandatory
                // column check.
                if (CALLAZA_m_TestMandatoryColumns(callaza_i_sMatrix, (callaza_i_sboMatrix.RowCount == 0 || CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "CALLAZA_KPO", callaza_i_sboMatrix.RowCount) == ""), ref callaza_i_alHighLightCol))
                {
                    try
                    {
                        // Collects the outcome of the uniqueness and line-count checks. Either
                        // failure skips the transaction and leaves the form open.
                        bool callaza_l_bCheckSUCC = true;
                        string callaza_l_sKodPokl = CALLAZA_p_Items["CALLAZA_EKOD"].CALLAZA_p_ValueConverted;

                        // With a blank code, nothing is checked or saved, and the method returns
                        // true.
                        if (callaza_l_sKodPokl != "")
                        {
                            string callaza_l_sSelect = "";                            
                            callaza_l_sSelect = callaza_i_sSelectExist.Replace("callaza_parameter1", CALLAZA_m_SqlLiteral(callaza_l_sKodPokl));
                            // Loads the existence query into a data supply, so its first row and
                            // first column can be compared with the current key.
                            CALLAZA_DataSupply callaza_clsDataSupply = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_l_sSelect);
                            // The code already exists under a different key, which means another
                            // desk uses it.
                            if (callaza_clsDataSupply.CALLAZA_p_Rows.Count > 0 && callaza_clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value != CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted)
                            {
                                callaza_l_bCheckSUCC = false;
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MODIFY_Pokladna_01");
                                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }

                            if (callaza_l_bCheckSUCC)
                            {
                                // True when the matrix has no rows or its bottom row has no
                                // operation code.
                                bool bMatrixEmpty = (callaza_i_sboMatrix.RowCount == 0 || CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "CALLAZA_KPO", callaza_i_sboMatrix.RowCount) == "");
                                // A filled matrix keeps one blank row at the bottom, so at least
                                // one real line needs RowCount >= 2 when the bottom row is blank,
                                // or >= 1 when it is filled. Example: one blank row only gives
                                // RowCount 1 < 2, so it is rejected.
                                if ((bMatrixEmpty && callaza_i_sboMatrix.RowCount < 2) || (!bMatrixEmpty && callaza_i_sboMatrix.RowCount < 1))
                                {
                                    callaza_l_bCheckSUCC = false;
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MODIFY_Pokladna_02");
                                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }

                                if (callaza_l_bCheckSUCC)
                                {                                    
                                    // The blank bottom row is dropped before the transaction so it
                                    // is not counted among the saved lines.
                                    if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "CALLAZA_KPO", callaza_i_sboMatrix.RowCount) == "")
                                    {
                                        // This removes the bottom row from the UI matrix before
                                        // the transaction. CALLAZA_m_GetRecords therefore reads
                                        // only the real lines.
                                        callaza_i_sboMatrix.DeleteRow(callaza_i_sboMatrix.RowCount);
                                    }

                                    // One transaction covers deleting the old lines, updating the
                                    // header and inserting the new lines. Either all of these are
                                    // committed or all are rolled back.
                                    CALLAZA_p_SboCompany.StartTransaction();

                                    bool callaza_l_bWriteSUBSUCC = true;
                                    // Empty in add mode or when the desk had no lines. Otherwise
                                    // it holds the keys loaded by CALLAZA_m_InitMatrix, and all of
                                    // those old lines are deleted so every current row can be
                                    // inserted again below.
                                    if (callaza_i_sMatrixID != "")
                                    {
                                        // The key list is put into the command as it stands, with
                                        // no quoting.
                                        callaza_l_sSelect = callaza_i_sSelectDeletePoklOper.Replace("callaza_parameter1", callaza_i_sMatrixID);                                    
                                        // The command runs inside the open transaction. On
                                        // failure, the error text comes back through
                                        // callaza_i_sErrMsg.
                                        if (!CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSelect, ref callaza_i_sErrMsg))
                                        {
                                            callaza_l_bWriteSUBSUCC = false;                                                                                    
                                            callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                        }                                    
                                    }
                            
                                    if (callaza_l_bWriteSUBSUCC)
                                    {                                        
                                        // The header is updated by its primary key with the
                                        // changed items. An error here skips the line inserts and
                                        // leads to the rollback.
                                        CALLAZA_RecordResult callaza_l_clsRC = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, CALLAZA_p_ItemsChanged);
                                        if (callaza_l_clsRC.CALLAZA_p_IsError)
                                        {
                                            callaza_l_bWriteSUBSUCC = false;
                                            callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsRC.CALLAZA_p_ErrorDescription, 1, "", "", "");
                                        }
                                        else
                                        {
                                            // CALLAZA_m_GetRecords returns the matrix rows as a
                                            // DataTable whose column names are the column UIDs
                                            // read below.
                                            System.Data.DataTable callaza_l_tblIDs = CALLAZA_p_Matrixes[callaza_i_sMatrix].CALLAZA_m_GetRecords();
                                            if (callaza_l_tblIDs.Rows.Count > 0)
                                            {
                                                string callaza_l_sKeyName = "";
                                                // The rows are inserted in matrix order, and the
                                                // first failure stops the loop.
                                                foreach (DataRow callaza_l_rwDataRow in callaza_l_tblIDs.Rows)
                                                {
                                                    // Rows without an operation code are skipped,
                                                    // including any blank row that is still present.
                                                    if (callaza_l_rwDataRow["CALLAZA_KPO"].ToString() != "")
                                                    {
                                                        #region MatrixOperations
                                                        CALLAZA_p_AdditiveValues.Clear();
                                                        // Each line gets a new record key from Establish
                                                        // first, and is then filled through an update keyed
                                                        // by that key. The additive values are cleared per
                                                        // row so no value carries over from the previous
                                                        // line.
                                                        callaza_l_clsRC = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableNameLines, out callaza_l_sKeyName);
                                                        if (!callaza_l_clsRC.CALLAZA_p_IsError)
                                                        {
                                                            // Twelve values are copied from the row's columns of
                                                            // the same names into the lines table. The
                                                            // profit-centre columns 2 to 5 are copied even when
                                                            // they are hidden.
                                                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_KP", callaza_i_sUserTableNameLines, "U_KodPokl", callaza_l_rwDataRow["CALLAZA_KP"].ToString());
                                                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_TPO", callaza_i_sUserTableNameLines, "U_TypPokl", callaza_l_rwDataRow["CALLAZA_TPO"].ToString());
                                                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_KPO", callaza_i_sUserTableNameLines, "U_KodPoklOper", callaza_l_rwDataRow["CALLAZA_KPO"].ToString());
                                                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_NPO", callaza_i_sUserTableNameLines, "U_NazPoklO", callaza_l_rwDataRow["CALLAZA_NPO"].ToString());
                                                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_UPO", callaza_i_sUserTableNameLines, "U_UcetPO", callaza_l_rwDataRow["CALLAZA_UPO"].ToString());
                                                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_KDPH", callaza_i_sUserTableNameLines, "U_KodDPH", callaza_l_rwDataRow["CALLAZA_KDPH"].ToString());
                                                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_KPC", callaza_i_sUserTableNameLines, "U_ProfitCntr", callaza_l_rwDataRow["CALLAZA_KPC"].ToString());
                                                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_KPC2", callaza_i_sUserTableNameLines, "U_ProfitCnt2", callaza_l_rwDataRow["CALLAZA_KPC2"].ToString());
                                                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_KPC3", callaza_i_sUserTableNameLines, "U_ProfitCnt3", callaza_l_rwDataRow["CALLAZA_KPC3"].ToString());
                                                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_KPC4", callaza_i_sUserTableNameLines, "U_ProfitCnt4", callaza_l_rwDataRow["CALLAZA_KPC4"].ToString());
                                                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_KPC5", callaza_i_sUserTableNameLines, "U_ProfitCnt5", callaza_l_rwDataRow["CALLAZA_KPC5"].ToString());
                                                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_KPR", callaza_i_sUserTableNameLines, "U_Projekt", callaza_l_rwDataRow["CALLAZA_KPR"].ToString());
                                                            
                                                            // The items argument is null, so only the additive
                                                            // values are written to the line record.
                                                            callaza_l_clsRC = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableNameLines, callaza_l_sKeyName, null, CALLAZA_p_AdditiveValues);
                                                            // The &= keeps the flag false after the first failed
                                                            // line. The break then stops inserting, so the
                                                            // rollback below discards the lines written so far.
                                                            callaza_l_bWriteSUBSUCC &= !callaza_l_clsRC.CALLAZA_p_IsError;

                                                            if (!callaza_l_bWriteSUBSUCC)
                                                            {
                                                                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsRC.CALLAZA_p_ErrorDescription, 1, "", "", "");
                                                                break;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            callaza_l_bWriteSUBSUCC = false;
                                                            callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsRC.CALLAZA_p_ErrorDescription, 1, "", "", "");
                                                            break;
                                                        }
                                                        #endregion
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    
                                    // Commits the deletes, the header update and the inserts
                                    // together.
                                    if (callaza_l_bWriteSUBSUCC)
                                    {
                                        CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
                                    }
                                    else if (CALLAZA_p_SboCompany.InTransaction)
                                    {
                                        CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
                                    }

                                    // The flag is cleared and the form closed on both commit and
                                    // rollback. The form does not stay open after a failed save.
                                    callaza_i_clsFVPOKL.CALLAZA_p_PressedMODIFY = false;
                                    CALLAZA_p_SboForm.Close();
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // On an exception, the open transaction is rolled back and the exception
                        // rethrown. The parent's flag is not cleared and the form stays open on
                        // this path.
                        if (CALLAZA_p_SboCompany.InTransaction)
                        {
                            CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
                        }
                        throw e;
                    }
                }
                else
                {
                    // A mandatory column is empty in a counted row, so the columns collected by
                    // the test are coloured.
                    callaza_l_bWriteSUCC = false;
                    CALLAZA_m_HighlightColumns(callaza_i_sMatrix, ref callaza_i_alHighLightCol, "error");
                }
            }
            else
            {
                // A mandatory header item is empty, so the labels collected by the test are
                // coloured.
                callaza_l_bWriteSUCC = false;
                CALLAZA_m_HighlightItems(ref callaza_i_alHighLight, "error");
            }

            return callaza_l_bWriteSUCC;
        }

        /// <summary>
        /// Fills the matrix with the stored lines of the parent's code, records their keys for the
        /// delete step on save and appends the blank bottom row.
        /// </summary>
        private void CALLAZA_m_InitMatrix()
        {
            try
            {
                string callaza_l_sSelect = callaza_i_sSelectPoklOper.Replace("callaza_parameter1", CALLAZA_m_SqlLiteral(callaza_i_clsFVPOKL.CALLAZA_p_KodPokladny));
                // The rows come from the lines query, and after this RowCount equals the number of
                // stored lines.
                callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataSupply(callaza_l_sSelect);

                if (callaza_i_sboMatrix.RowCount > 0)
                {                    
                    for (int i = 1; i <= callaza_i_sboMatrix.RowCount; i++)
                    {
                        // Builds a comma-separated list of the line keys from Col1. Example: keys
                        // 3 and 7 give "3,7," before the trim.
                        callaza_i_sMatrixID += callaza_i_clsMatrix.CALLAZA_m_GetCellValue("Col1", i) + ",";
                    }
                    // Drops the trailing comma, so "3,7," becomes "3,7". This runs only when at
                    // least one row exists, so Substring never receives a negative length.
                    callaza_i_sMatrixID = callaza_i_sMatrixID.Substring(0, callaza_i_sMatrixID.Length - 1);
                }
                
                // Appends the editable blank bottom row, pre-filled with the desk code, so the
                // user can type a new operation straight away.
                callaza_i_clsMatrix.CALLAZA_m_AddRow();
                // GetLineData and SetLineData load the new bottom row into the column data sources
                // and write it back, so only that row receives the code.
                callaza_i_sboMatrix.GetLineData(callaza_i_sboMatrix.RowCount);                
                callaza_i_clsMatrix.CALLAZA_p_ColumnsMtx["CALLAZA_KP"].CALLAZA_p_ValueConverted = callaza_i_clsFVPOKL.CALLAZA_p_KodPokladny;
                callaza_i_sboMatrix.SetLineData(callaza_i_sboMatrix.RowCount);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Called from the row-add menu. It appends a blank row pre-filled with the parent's code
        /// and clicks its code cell.
        /// </summary>
        private void CALLAZA_m_AddEmptyUserMatrixRow()
        {
            try
            {
                callaza_i_clsMatrix.CALLAZA_m_AddRow();
                callaza_i_sboMatrix.GetLineData(callaza_i_sboMatrix.RowCount);                
                callaza_i_clsMatrix.CALLAZA_p_ColumnsMtx["CALLAZA_KP"].CALLAZA_p_ValueConverted = callaza_i_clsFVPOKL.CALLAZA_p_KodPokladny;
                callaza_i_sboMatrix.SetLineData(callaza_i_sboMatrix.RowCount);
                // The click moves the focus to the CALLAZA_KP cell of the new last row.
                callaza_i_sboMatrix.Columns.Item("CALLAZA_KP").Cells.Item(callaza_i_sboMatrix.RowCount).Click(SAPbouiCOM.BoCellClickType.ct_Regular);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Deletes the row stored by the Col0 click after the user confirms, then renumbers the
        /// rows after it and switches the form to update mode outside add mode.
        /// </summary>
        private void CALLAZA_m_DeleteUserMatrixRow()
        {
            int callaza_l_iRow = callaza_i_iMatrixRow;
            // 0 means no row was chosen through the row-number column. The user gets a message and
            // nothing is deleted.
            if (callaza_l_iRow > 0)
            {
                try
                {
                    // A row without an operation code, such as the blank bottom row, shows the
                    // same message as when no row is selected.
                    if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "CALLAZA_KPO", callaza_l_iRow) != "")
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeleteUserMatrixRow_01");
                        // The message box shows two buttons, and a return value of 1 means the
                        // first (OK) button was pressed. Any other answer leaves the matrix
                        // unchanged.
                        if (callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "") == 1)
                        {
                            callaza_i_sboMatrix.DeleteRow(callaza_l_iRow);
                            // After a delete, the row-number column is renumbered from the deleted
                            // position to the end so the numbers stay consecutive.
                            for (int i = callaza_l_iRow; i <= callaza_i_sboMatrix.RowCount; i++)
                            {
                                // Example: deleting row 2 of 4 leaves 3 rows, and rows 2 and 3 get
                                // the numbers "2" and "3".
                                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_i_sboMatrix, "Col0", i, i.ToString());
                            }

                            callaza_i_sboItemMatrix.Update();
                            // Add mode is left unchanged. In other modes, deleting a row switches
                            // the form to update mode so the change can be saved.
                            if (CALLAZA_p_SboForm.Mode != BoFormMode.fm_ADD_MODE)
                            {
                                CALLAZA_m_ModeUpdate();
                            }
                        }
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeleteUserMatrixRow_02");
                        callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            else
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeleteUserMatrixRow_02");
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
            // These two steps run on every path, so the next delete needs a new click on the
            // row-number column.
            callaza_i_sboMatrix.ClearSelections();
            callaza_i_iMatrixRow = 0;
        }

        /// <summary>
        /// Used wherever a typed or stored value goes into a query template. It adds no surrounding
        /// quotes, so the template must already hold them around the placeholder.
        /// </summary>
        private static string CALLAZA_m_SqlLiteral(string callaza_a_sValue)
        {
            // Doubles single quotes for SQL text literals, and turns null into an empty string.
            // Example: A'B becomes A''B.
            return callaza_a_sValue == null ? "" : callaza_a_sValue.Replace("'", "''");
        }

        /// <summary>
        /// Scans every matrix row for another row with the same operation code and type, and shows
        /// a message when one is found.
        /// </summary>
        private bool CALLAZA_m_ExistKPO(string callaza_a_sKPO, string callaza_a_sTPO, int callaza_a_iRow)
        {
            bool callaza_l_bExist = false;
            try
            {
                // Example: rows 1 (A, P) and 2 (A, V) with row 3 validated as (A, P) match at row
                // 1. Row 2 does not match because its type differs.
                for (int i = 1; i <= callaza_i_sboMatrix.RowCount; i++)
                {
                    // The row being validated is excluded, so a row never matches itself. A
                    // duplicate needs both the code and the type to be equal.
                    if (i != callaza_a_iRow && callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_KPO", i) == callaza_a_sKPO && callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_TPO", i) == callaza_a_sTPO)
                    {
                        callaza_l_bExist = true;
                        break;
                    }
                }

                if (callaza_l_bExist)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ExistKPO_01");
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch
            {
            }

            // Returns false when reading a cell throws, because the empty catch leaves the flag
            // unchanged.
            return callaza_l_bExist;
        }

        #region CFL            
        /// <summary>
        /// Creates a single-select choose-from-list with the given object type and conditions,
        /// binds it to an edit-text item with the given alias and returns it. A list with the same
        /// UID is returned unchanged.
        /// </summary>
        public ChooseFromList CALLAZA_m_SetCFL_Item(Form callaza_a_sboForm, string callaza_a_sItemUID, string callaza_a_sCFLUID, string callaza_a_sObjectType, string callaza_a_sAlias, ArrayList callaza_a_alConditions)
        {
            ChooseFromList callaza_l_sboCFL = null;

            // The creation parameters come from the application object.
            ChooseFromListCreationParams fcCFLParams = (ChooseFromListCreationParams)(CALLAZA_p_SboApplication.CreateObject(BoCreatableObjectType.cot_ChooseFromListCreationParams));
            fcCFLParams.MultiSelection = false;

            ChooseFromListCollection callaza_l_cfcAllCFL = callaza_a_sboForm.ChooseFromLists;
            try
            {
                // If a CFL with this UID already exists, it is returned as is. Its conditions and
                // the binding to the item are not applied again.
                if (callaza_l_cfcAllCFL.Count > 0)
                {
                    foreach (ChooseFromList callaza_l_sboCFLList in callaza_l_cfcAllCFL)
                    {
                        if (callaza_l_sboCFLList.UniqueID == callaza_a_sCFLUID)
                        {
                            return callaza_l_sboCFLList;
                        }
                    }
                }

                #region Add_CFL_And_SetConditions
                fcCFLParams.ObjectType = callaza_a_sObjectType;
                fcCFLParams.UniqueID = callaza_a_sCFLUID;
                // Adding a CFL with a UID that already exists on the form is avoided by the search
                // loop above.
                callaza_l_sboCFL = callaza_l_cfcAllCFL.Add(fcCFLParams);

                // The conditions are fetched from the new CFL, extended and written back with
                // SetConditions.
                Conditions callaza_a_oCons = callaza_l_sboCFL.GetConditions();
                if (callaza_a_alConditions != null)
                {
                    SAPbouiCOM.Condition callaza_a_oCon = null;
                    // Conditions are read as triples of alias, operation and value. i + 2 < Count
                    // uses only complete triples: 6 entries give 2 conditions, and 7 or 8 entries
                    // also give 2.
                    for (int i = 0; i + 2 < callaza_a_alConditions.Count; i += 3)
                    {
                        // The AND relationship is set on the previous condition before the next
                        // one is added, so every condition except the last is joined with AND.
                        if (callaza_a_oCon != null)
                        {
                            callaza_a_oCon.Relationship = BoConditionRelationship.cr_AND;
                        }
                        callaza_a_oCon = callaza_a_oCons.Add();
                        callaza_a_oCon.Alias = callaza_a_alConditions[i].ToString();
                        callaza_a_oCon.Operation = (SAPbouiCOM.BoConditionOperation)callaza_a_alConditions[i + 1];
                        callaza_a_oCon.CondVal = callaza_a_alConditions[i + 2].ToString();
                        // SetConditions runs after every added condition, so the last call carries
                        // the full set.
                        callaza_l_sboCFL.SetConditions(callaza_a_oCons);
                    }
                }
                else
                {
                    // With no condition list, a single NOT NULL condition on the alias is used.
                    SAPbouiCOM.Condition callaza_a_oCon = callaza_a_oCons.Add();
                    callaza_a_oCon.Alias = callaza_a_sAlias;
                    callaza_a_oCon.Operation = BoConditionOperation.co_NOT_NULL;
                    callaza_l_sboCFL.SetConditions(callaza_a_oCons);
                }

                // The item must be an edit text. Any other item type makes the cast throw, and the
                // exception is rethrown to the caller.
                EditText callaza_a_sboItem = (EditText)callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific;
                callaza_a_sboItem.ChooseFromListUID = callaza_a_sCFLUID;
                callaza_a_sboItem.ChooseFromListAlias = callaza_a_sAlias;
                #endregion
            }
            catch (Exception e)
            {
                throw e;
            }

            return callaza_l_sboCFL;
        }

        /// <summary>
        /// The same as the item version, but it binds the list to a column of the given matrix
        /// instead of an edit-text item.
        /// </summary>
        public ChooseFromList CALLAZA_m_SetCFL_Column(Form callaza_a_sboForm, string callaza_a_sMatrix, string callaza_a_sColumnUID, string callaza_a_sCFLUID, string callaza_a_sObjectType, string callaza_a_sAlias, ArrayList callaza_a_alConditions)
        {
            ChooseFromList callaza_l_sboCFL = null;

            ChooseFromListCreationParams fcCFLParams = (ChooseFromListCreationParams)(CALLAZA_p_SboApplication.CreateObject(BoCreatableObjectType.cot_ChooseFromListCreationParams));
            fcCFLParams.MultiSelection = false;

            ChooseFromListCollection callaza_l_cfcAllCFL = callaza_a_sboForm.ChooseFromLists;
            try
            {
                // As for items, an existing CFL is reused unchanged. This keeps a UID from being
                // added twice when the form loads again.
                if (callaza_l_cfcAllCFL.Count > 0)
                {
                    foreach (ChooseFromList callaza_l_sboCFLList in callaza_l_cfcAllCFL)
                    {
                        if (callaza_l_sboCFLList.UniqueID == callaza_a_sCFLUID)
                        {
                            return callaza_l_sboCFLList;
                        }
                    }
                }

                #region Add_CFL_And_SetConditions
                fcCFLParams.ObjectType = callaza_a_sObjectType;
                fcCFLParams.UniqueID = callaza_a_sCFLUID;
                callaza_l_sboCFL = callaza_l_cfcAllCFL.Add(fcCFLParams);

                Conditions callaza_a_oCons = callaza_l_sboCFL.GetConditions();
                if (callaza_a_alConditions != null)
                {
                    SAPbouiCOM.Condition callaza_a_oCon = null;
                    // Same triple rule as for item CFLs. Incomplete trailing entries are ignored.
                    for (int i = 0; i + 2 < callaza_a_alConditions.Count; i += 3)
                    {
                        if (callaza_a_oCon != null)
                        {
                            callaza_a_oCon.Relationship = BoConditionRelationship.cr_AND;
                        }
                        callaza_a_oCon = callaza_a_oCons.Add();
                        callaza_a_oCon.Alias = callaza_a_alConditions[i].ToString();
                        callaza_a_oCon.Operation = (SAPbouiCOM.BoConditionOperation)callaza_a_alConditions[i + 1];
                        callaza_a_oCon.CondVal = callaza_a_alConditions[i + 2].ToString();
                        callaza_l_sboCFL.SetConditions(callaza_a_oCons);
                    }
                }
                else
                {
                    SAPbouiCOM.Condition callaza_a_oCon = callaza_a_oCons.Add();
                    callaza_a_oCon.Alias = callaza_a_sAlias;
                    callaza_a_oCon.Operation = BoConditionOperation.co_NOT_NULL;
                    callaza_l_sboCFL.SetConditions(callaza_a_oCons);
                }

                Matrix callaza_l_sboMatrix = (Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific;
                // The column is looked up by UID inside the named matrix. An unknown UID throws,
                // and the exception is rethrown.
                Column callaza_a_sboColumn = callaza_l_sboMatrix.Columns.Item(callaza_a_sColumnUID);
                callaza_a_sboColumn.ChooseFromListUID = callaza_a_sCFLUID;
                callaza_a_sboColumn.ChooseFromListAlias = callaza_a_sAlias;
                #endregion
            }
            catch (Exception e)
            {
                throw e;
            }

            return callaza_l_sboCFL;
        }
        #endregion

        /// <summary>
        /// Collects the label UIDs of empty mandatory items into the given list and returns whether
        /// all were filled. The list is cleared first, so it holds only this call's results.
        /// </summary>
        public bool CALLAZA_m_TestMandatoryItems(ref ArrayList callaza_a_alHighLight)
        {
            bool callaza_l_bMandatoryItemsFilled = true;
            try
            {
                // Clearing here happens after the button handler has reset the old colours, so the
                // previous items are uncoloured before the list is replaced.
                callaza_a_alHighLight.Clear();

                // Checks run only in update or add mode. In any other mode the method returns
                // true.
                if ((CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE || CALLAZA_p_SboForm.Mode == BoFormMode.fm_ADD_MODE))
                {
                    string callaza_l_sItemName = "";
                    foreach (CALLAZA_Item callaza_l_clsItem in CALLAZA_p_Items.CALLAZA_p_MandatoryItems)
                    {
                        // The raw value is tested, so any non-empty text counts as filled.
                        if (callaza_l_clsItem.CALLAZA_p_Value == "")
                        {
                            callaza_l_bMandatoryItemsFilled = false;
                            callaza_l_sItemName = callaza_l_clsItem.CALLAZA_p_ItemUID;
                            // Builds the label UID from the item UID by replacing the character
                            // found at index 4 with "L". String.Replace swaps every occurrence of
                            // that character, not only the one at index 4. Substring throws if the
                            // UID has fewer than five characters.
                            callaza_l_sItemName = callaza_l_sItemName.Replace(callaza_l_sItemName.Substring(4, 1), "L");
                            callaza_a_alHighLight.Add(callaza_l_sItemName);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return callaza_l_bMandatoryItemsFilled;
        }

        /// <summary>
        /// Checks every counted matrix row for empty mandatory columns and collects each failing
        /// column UID once. The blank bottom row can be left out of the count.
        /// </summary>
        public bool CALLAZA_m_TestMandatoryColumns(string callaza_a_sMatrixUID, bool callaza_a_bEmptyBottomRow, ref ArrayList callaza_a_alHighLightCol)
        {
            bool callaza_l_bMandatoryColumnsFilled = true;
            Hashtable callaza_l_htHighLightColumn = new Hashtable();

            try
            {
                callaza_a_alHighLightCol.Clear();

                if ((CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE || CALLAZA_p_SboForm.Mode == BoFormMode.fm_ADD_MODE))
                {
                    CALLAZA_Matrix callaza_clsMatrix = CALLAZA_p_Matrixes[callaza_a_sMatrixUID];

                    // Example: 3 rows with a blank bottom row give a count of 2, so rows 1 and 2
                    // are checked.
                    int callaza_l_iRowCount = callaza_clsMatrix.CALLAZA_m_RowsCount();
                    // The blank bottom row is not counted. If the row count drops to 0, the check
                    // passes.
                    if (callaza_a_bEmptyBottomRow)
                    {
                        callaza_l_iRowCount--;
                    }

                    if (callaza_l_iRowCount > 0)
                    {
                        BoDataType callaza_l_oDataType;
                        string callaza_l_sValue = "";

                        for (int i = 1; i <= callaza_l_iRowCount; i++)
                        {
                            // Loads row i into the column data sources so CALLAZA_p_ValueConverted
                            // returns that row's values.
                            callaza_clsMatrix.CALLAZA_m_GetLineData(i);
                            foreach (CALLAZA_ColumnMtx callaza_clsColumnMtx in callaza_clsMatrix.CALLAZA_p_ColumnsMtx.CALLAZA_p_MandatoryColumns)
                            {
                                callaza_l_oDataType = callaza_clsColumnMtx.CALLAZA_p_SboUserDataSource.DataType;
                                callaza_l_sValue = callaza_clsColumnMtx.CALLAZA_p_ValueConverted;

                                // Text and date columns count as missing when empty. All other
                                // types count as missing when they parse to zero.
                                if (callaza_l_oDataType == BoDataType.dt_SHORT_TEXT || callaza_l_oDataType == BoDataType.dt_DATE || callaza_l_oDataType == BoDataType.dt_LONG_TEXT)
                                {
                                    if (callaza_l_sValue == "")
                                    {
                                        callaza_l_bMandatoryColumnsFilled = false;
                                        if (!callaza_l_htHighLightColumn.ContainsKey(callaza_clsColumnMtx.CALLAZA_p_ColumnUID))
                                        {
                                            callaza_l_htHighLightColumn.Add(callaza_clsColumnMtx.CALLAZA_p_ColumnUID, "");
                                        }
                                    }
                                }
                                else
                                {
                                    // Numeric columns fail when the parsed value equals zero, so a
                                    // typed 0 counts as missing.
                                    if (CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_sValue) == 0)
                                    {
                                        callaza_l_bMandatoryColumnsFilled = false;
                                        if (!callaza_l_htHighLightColumn.ContainsKey(callaza_clsColumnMtx.CALLAZA_p_ColumnUID))
                                        {
                                            callaza_l_htHighLightColumn.Add(callaza_clsColumnMtx.CALLAZA_p_ColumnUID, "");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            // The hashtable lists each column only once, however many rows have that column empty.
            if (!callaza_l_bMandatoryColumnsFilled)
            {
                foreach (DictionaryEntry callaza_l_deHighLightColumn in callaza_l_htHighLightColumn)
                {
                    callaza_a_alHighLightCol.Add(callaza_l_deHighLightColumn.Key);
                }
            }

            return callaza_l_bMandatoryColumnsFilled;
        }

        /// <summary>
        /// Sets the back colour of the listed form items for the given mode. An empty list or an
        /// unknown mode changes nothing.
        /// </summary>
        public void CALLAZA_m_HighlightItems(ref ArrayList callaza_a_alItems, string callaza_a_sMode)
        {
            try
            {
                if (callaza_a_alItems.Count > 0)
                {                    
                    // -9 marks an unknown mode, and then no color is changed. "normal" sets -1.
                    int callaza_l_iColor = -9;
                    switch (callaza_a_sMode)
                    {
                        case "normal":
                            callaza_l_iColor = -1;
                            break;
                        case "error":
                            callaza_l_iColor = 8421631;
                            break;
                    }

                    if (callaza_l_iColor > -9)
                    {
                        SAPbouiCOM.Item callaza_l_sboItem = null;

                        foreach (string callaza_l_sItemUID in callaza_a_alItems)
                        {                        
                            // Each UID must exist in CALLAZA_p_Items. A missing one throws, and
                            // the empty catch then skips the rest of the list.
                            callaza_l_sboItem = CALLAZA_p_Items[callaza_l_sItemUID].CALLAZA_p_SboItem;                        
                            callaza_l_sboItem.BackColor = callaza_l_iColor;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets the back colour of the listed columns of one matrix, with the same mode rules as
        /// the item version.
        /// </summary>
        public void CALLAZA_m_HighlightColumns(string callaza_a_sMatrixUID, ref ArrayList callaza_a_alColumns, string callaza_a_sMode)
        {
            try
            {
                if (callaza_a_alColumns.Count > 0)
                {                    
                    int callaza_l_iColor = -9;
                    switch (callaza_a_sMode)
                    {
                        case "normal":
                            callaza_l_iColor = -1;
                            break;
                        case "error":
                            callaza_l_iColor = 8421631;
                            break;
                    }

                    if (callaza_l_iColor > -9)
                    {
                        CALLAZA_Matrix callaza_clsMatrix = CALLAZA_p_Matrixes[callaza_a_sMatrixUID];                        
                        SAPbouiCOM.Columns callaza_l_sboColumns = callaza_clsMatrix.CALLAZA_p_SboMatrix.Columns;
                        
                        foreach (string callaza_l_sColumnUID in callaza_a_alColumns)
                        {                        
                            // An unknown column UID throws, and the empty catch then leaves the
                            // remaining columns uncoloured.
                            callaza_l_sboColumns.Item(callaza_l_sColumnUID).BackColor = callaza_l_iColor;
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
