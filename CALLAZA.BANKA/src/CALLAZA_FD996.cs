/*
 * Lets the user build a multi-level sort for the list screen that opened it. On load, each visible
 * and sortable column of the caller's matrix becomes a choice in Col1, and one row per such column
 * is added to matrix CALLAZA_M3. Rows after the first start locked, and choosing a column in a row
 * unlocks the row below it. Button 4 clears every row, button 5 passes the rows to the caller's
 * CALLAZA_m_SortTable996, and button 6 passes them to CALLAZA_FDPLN's CALLAZA_m_SaveSortingBefore.
 * The caller references set in the constructor must be present before the load runs, because the
 * load reads the caller's form through them.
 */
using System;
using CALLAZA.Base;
using SAPbouiCOM;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;


namespace CALLAZA.BANKA
{
    public partial class CALLAZA_FD996 : CALLAZA_Form
    {
        // Fields of the form (the state its constructor and event handlers keep).
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Set by the constructor only when the caller is CALLAZA_FDPLN. It is checked before
        /// _clsFDPPL everywhere, and it is the only target of the save request from button 6.
        /// </summary>
        private CALLAZA_FDPLN _clsFDPLN;
        /// <summary>
        /// Set only when the caller is CALLAZA_FDPPL. It is used as the source form and sort target
        /// when _clsFDPLN is null.
        /// </summary>
        private CALLAZA_FDPPL _clsFDPPL;
        /// <summary>
        /// CommonSetting of CALLAZA_M3, used to lock and unlock whole rows by their 1-based row
        /// number.
        /// </summary>
        private CommonSetting callaza_i_sboCommonSetting;
        /// <summary>
        /// The caller's form; its matrix, named by the form's Settings.MatrixUID, supplies the
        /// sortable columns.
        /// </summary>
        private SAPbouiCOM.Form callaza_i_sboFormSRC;
        private Matrix callaza_i_sboMatrix, callaza_i_sboMatrixSRC;
        /// <summary>
        /// UDS0 ("#") holds the number given to a row as it is added. S_Col1 to S_Col3 are treated
        /// by every handler as the values of Col1 to Col3 of the row last read with GetLineData,
        /// and rows are changed by filling these and calling SetLineData.
        /// </summary>
        private UserDataSource callaza_i_sboUDS0, callaza_i_sboUDS1, callaza_i_sboUDS2, callaza_i_sboUDS3;

        /// <summary>
        /// Keeps a typed reference to the calling list screen; only CALLAZA_FDPLN and CALLAZA_FDPPL
        /// are recognised, any other caller leaves both references null and the screen loads with
        /// no sort rows.
        /// </summary>
        public CALLAZA_FD996(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Fixed name used with the add-on code to look up this form's error texts in
            // CALLAZA_Lang.
            callaza_i_sFormName = "CALLAZA_FD996";
            callaza_i_sErrMsg = string.Empty;
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            if (CALLAZA_p_CallerForm != null)
            {
                switch (CALLAZA_p_CallerForm.CALLAZA_p_FormName)
                {
                    case "CALLAZA_FDPLN":
                        _clsFDPLN = (CALLAZA_FDPLN)CALLAZA_p_CallerForm;
                        break;
                    case "CALLAZA_FDPPL":
                        _clsFDPPL = (CALLAZA_FDPPL)CALLAZA_p_CallerForm;
                        break;
                }
            }
        }

        // معرف انكين 
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }
        // معرف رجعيه
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                // Reaches the business object through the add-on passed to the constructor.
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        // حدث تحميل الشاشه
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }
        // حدث متغير اختيار النمط
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemUID == "CALLAZA_M3")
                {
                    if (pVal.ColUID == "Col1")
                    {
                        // Loads the changed row into the data sources so its Col1 choice can be
                        // compared with the column's first valid value.
                        callaza_i_sboMatrix.GetLineData(pVal.Row);

                        // A real column was chosen, so the following row is unlocked for a further
                        // sort level; the last row has no next row, hence the RowCount check. For
                        // example, choosing a column in row 2 of 4 unlocks row 3.
                        if (callaza_i_sboUDS1.ValueEx != callaza_i_sboMatrix.Columns.Item(1).ValidValues.Item(0).Value)
                        {
                            if (pVal.Row < callaza_i_sboMatrix.RowCount)
                                callaza_i_sboCommonSetting.SetRowEditable((pVal.Row + 1), true);
                        }
                        else
                        {
                            // The first (blank) choice was taken: this row's Col2 and Col3 go back
                            // to their first values and the next row is locked. Only the next row
                            // is locked; rows further down keep their state and values.
                            callaza_i_sboUDS2.ValueEx = callaza_i_sboMatrix.Columns.Item(2).ValidValues.Item(0).Value;
                            callaza_i_sboUDS3.ValueEx = callaza_i_sboMatrix.Columns.Item(3).ValidValues.Item(0).Value;
                            callaza_i_sboMatrix.SetLineData(pVal.Row);

                            if (pVal.Row < callaza_i_sboMatrix.RowCount)
                                callaza_i_sboCommonSetting.SetRowEditable((pVal.Row + 1), false);
                        }
                    }

                    // Runs for any combo change in CALLAZA_M3, not only Col1. Any exception above
                    // is dropped, so a failing call leaves the row as far as it got, and the base
                    // handler still runs.
                    CALLAZA_p_Items.Item("5").CALLAZA_p_SboButton.Caption = CALLAZA_p_SboForm.Title;
                }
            }
            catch 
            {
            }

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        // حدث ضغط زر الاختيار
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    // Clear: every row gets the first valid value of each column, rows 2 onward
                    // are locked, and the form returns to OK mode with button 5 captioned OK.
                    case "4":
                        for (int i = 1; i <= callaza_i_sboMatrix.RowCount; i++)
                        {
                            callaza_i_sboMatrix.GetLineData(i);
                            callaza_i_sboUDS1.ValueEx = callaza_i_sboMatrix.Columns.Item(1).ValidValues.Item(0).Value;
                            callaza_i_sboUDS2.ValueEx = callaza_i_sboMatrix.Columns.Item(2).ValidValues.Item(0).Value;
                            callaza_i_sboUDS3.ValueEx = callaza_i_sboMatrix.Columns.Item(3).ValidValues.Item(0).Value;
                            callaza_i_sboMatrix.SetLineData(i);

                            if (i > 1)
                                callaza_i_sboCommonSetting.SetRowEditable(i, false);
                        }

                        CALLAZA_m_ModeOk();

                        CALLAZA_p_Items.Item("5").CALLAZA_p_SboButton.Caption = "OK";
                        break;
                    case "5":
                        // In update mode button 5 applies the sort and leaves the form open; in
                        // any other mode it only closes the form.
                        if (CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
                        {
                            bool bSorting = false;

                            // At least one row must hold a Col1 value other than the first valid
                            // value; the scan stops at the first such row.
                            for (int i = 1; i <= callaza_i_sboMatrix.RowCount; i++)
                            {
                                callaza_i_sboMatrix.GetLineData(i);
                                if (callaza_i_sboUDS1.ValueEx != callaza_i_sboMatrix.Columns.Item(1).ValidValues.Item(0).Value)
                                {
                                    bSorting = true;
                                    break;
                                }
                            }

                            if (bSorting == true)
                            {
                                // The caller receives the matrix with the Col1 and Col2 sources
                                // only; S_Col3 is not passed.
                                if (_clsFDPLN != null)
                                    _clsFDPLN.CALLAZA_m_SortTable996(callaza_i_sboMatrix, callaza_i_sboUDS1, callaza_i_sboUDS2);
                                else if (_clsFDPPL != null)
                                    _clsFDPPL.CALLAZA_m_SortTable996(callaza_i_sboMatrix, callaza_i_sboUDS1, callaza_i_sboUDS2);
                            }
                            else
                            {
                                // No column chosen in any row: the form's message text is shown on
                                // the status bar as an error, and nothing is sorted.
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                                CALLAZA_p_SboApplication.SetStatusBarMessage(callaza_i_sErrMsg, BoMessageTime.bmt_Short, true);
                            }
                        }
                        else
                        {
                            CALLAZA_p_SboForm.Close();
                        }
                        break;
                    case "6":
                        bool bSortingTF = false;

                        for (int i = 1; i <= callaza_i_sboMatrix.RowCount; i++)
                        {
                            callaza_i_sboMatrix.GetLineData(i);
                            // Unlike button 5, an empty Col1 value also counts as unset, and the
                            // check does not depend on the form mode.
                            if (callaza_i_sboUDS1.ValueEx != callaza_i_sboMatrix.Columns.Item(1).ValidValues.Item(0).Value && callaza_i_sboUDS1.ValueEx != "")
                            {
                                bSortingTF = true;
                                break;
                            }
                        }

                        if (bSortingTF == true)
                        {
                            // The save goes only to a CALLAZA_FDPLN caller, together with this
                            // form's UniqueID; with a CALLAZA_FDPPL caller a valid selection calls
                            // nothing and shows no message.
                            if (_clsFDPLN != null)
                                _clsFDPLN.CALLAZA_m_SaveSortingBefore(CALLAZA_p_SboForm.UniqueID, callaza_i_sboMatrix, callaza_i_sboUDS1, callaza_i_sboUDS2);
                        }
                        else
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                            CALLAZA_p_SboApplication.SetStatusBarMessage(callaza_i_sErrMsg, BoMessageTime.bmt_Short, true);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch
            {
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        // Cالدوال الرئيسية
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                callaza_i_sboMatrix = (Matrix)CALLAZA_p_SboForm.Items.Item("CALLAZA_M3").Specific;

                // Col2 and Col3 take their choices from the database setup for this form and
                // matrix; Col1 is filled from the caller further down.
                CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "Col2", callaza_i_sFormName, "CALLAZA_M3", false);
                CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "Col3", callaza_i_sFormName, "CALLAZA_M3", false);

                callaza_i_sboCommonSetting = callaza_i_sboMatrix.CommonSetting;

                callaza_i_sboUDS0 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("#");
                callaza_i_sboUDS1 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col1");
                callaza_i_sboUDS2 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col2");
                callaza_i_sboUDS3 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Col3");

                bool bFormPassed = true;
                if (_clsFDPLN != null)
                {
                    callaza_i_sboFormSRC = _clsFDPLN.CALLAZA_p_SboForm;
                }
                else if (_clsFDPPL != null)
                {
                    callaza_i_sboFormSRC = _clsFDPPL.CALLAZA_p_SboForm;
                }
                else
                {
                    bFormPassed = false;
                }

                if (bFormPassed == true)
                {
                    // The caller's list matrix is only read here, to collect its column IDs and
                    // captions.
                    callaza_i_sboMatrixSRC = (Matrix)callaza_i_sboFormSRC.Items.Item(callaza_i_sboFormSRC.Settings.MatrixUID).Specific;
                    ValidValues SrcValidValues = callaza_i_sboMatrix.Columns.Item("Col1").ValidValues;

                    callaza_i_sboMatrix.Columns.Item("Col1").ExpandType = BoExpandType.et_DescriptionOnly;
                    callaza_i_sboMatrix.Columns.Item("Col2").ExpandType = BoExpandType.et_DescriptionOnly;

                    // The blank "-1" entry is added before any column, so unless Col1 already held
                    // values, ValidValues.Item(0) is the "no column" choice the handlers compare
                    // against.
                    SrcValidValues.Add("-1", "");

                    int iMaxRow = 0;
                    for (int i = 0; i < callaza_i_sboMatrixSRC.Columns.Count; i++)
                    {
                        // Only columns that are both visible and sortable become choices, and each
                        // one adds one row. For example, a caller with 5 columns, 3 of them
                        // visible and sortable, gives rows 1 to 3, with rows 2 and 3 locked.
                        if (callaza_i_sboMatrixSRC.Columns.Item(i).Visible == true && callaza_i_sboMatrixSRC.Columns.Item(i).TitleObject.Sortable == true)
                        {
                            iMaxRow++;

                            SrcValidValues.Add(callaza_i_sboMatrixSRC.Columns.Item(i).UniqueID, callaza_i_sboMatrixSRC.Columns.Item(i).TitleObject.Caption);

                            // The row number is set before AddRow so the new row picks it up from
                            // the "#" source.
                            callaza_i_sboUDS0.ValueEx = iMaxRow.ToString();
                            callaza_i_sboMatrix.AddRow();

                            if (iMaxRow > 1)
                                callaza_i_sboCommonSetting.SetRowEditable(iMaxRow, false);
                        }
                    }
                }

                // OK mode after filling means button 5 closes the form until the form is in update
                // mode.
                CALLAZA_m_ModeOk();

                this.CALLAZA_p_Items.Item("5").CALLAZA_p_SboButton.Caption = "OK";
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
