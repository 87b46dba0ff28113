/*
 * Manages the rows of a sort table for the form type of the parent CALLAZA_FDPLN. The
 * CALLAZA_MSort matrix lists the entries, and three buttons set the selected row as default,
 * delete it, or start an in-place rename of its Col2 cell. A rename runs in three steps: the
 * pressed handler stores the row and old values and disables the buttons, the before-validate
 * handler checks and saves the new name, and the after-validate handler leaves rename mode. _iOper
 * counts successful writes, and on close the parent is told through its flags whether anything
 * changed.
 */
using System;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_FDSRTT : CALLAZA_Form
    {
        // Fields of the form (the state its constructor and event handlers keep).
        private CALLAZA_AddOn _clsAddOn;
        /// <summary>
        /// Set only when the parent is a CALLAZA_FDPLN, and null otherwise; the parent form's
        /// TypeEx becomes _sSrcFormType, which every sort table call receives.
        /// </summary>
        private CALLAZA_FDPLN _clsFDPLN;
        private Matrix _sboMatrix;
        /// <summary>
        /// _iRow holds the matrix row being renamed, or -1 when no rename is in progress; _iOper
        /// counts successful default, delete and rename operations.
        /// </summary>
        private int _iOper, _iRow;
        /// <summary>
        /// _sCodeOld and _sNameOld keep the code and name of the row being renamed, so the old name
        /// can be restored if the new one is rejected.
        /// </summary>
        private string _sCodeOld, _sErrMsg, _sFormName, _sNameOld, _sSrcFormType;

        //......................................................................................
        public CALLAZA_FDSRTT(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject)
           : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            _sFormName  = "CALLAZA_FDSRTT";
            _sErrMsg    = string.Empty;

            _sSrcFormType = "";
            _sCodeOld     = "";
            _sNameOld     = "";

            _iRow         = -1;
           
            _clsAddOn = callaza_a_clsAddOn;

            //......................................................................................
            if (this.CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_FDPLN")
            {
                _clsFDPLN = (CALLAZA_FDPLN)CALLAZA_p_ParentObject;
                _sSrcFormType = _clsFDPLN.CALLAZA_p_SboForm.TypeEx;
            }
        }

        //late binding AddOn
		//.....................................................................................
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get 
			{
                return _clsAddOn;
            }
		}

        //late binding Bussiness
		//......................................................................................
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get 
			{
                // Resolved through CALLAZA_p_AddOn on each access, so it depends on the _clsAddOn
                // value set in the constructor.
                return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }
        
        //Form Load
		//......................................................................................
		protected override void CALLAZA_m_FormLoadEvent()
		{
			// CALLAZA_m_LoadForm caches the matrix in _sboMatrix, which the handlers below read,
			// so it must run before any of them.
			this.CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent();
		}

        //......................................................................................
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_BDflt":
                    case "CALLAZA_BRen":
                    case "CALLAZA_BDel":
                        bool isSave = false;
                        bool isOk   = false;
                        string sCode = "";

                        // GetNextSelectedRow returns the first selected row or -1, so with an
                        // empty matrix or no selection the three buttons do nothing.
                        if (_sboMatrix.RowCount > 0)
                        {
                            int iRow    = _sboMatrix.GetNextSelectedRow(0, BoOrderType.ot_RowOrder);
                            if (iRow > -1)
                            {
                                // Col1 holds the code that identifies the row in the business
                                // calls.
                                sCode       = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(_sboMatrix, "Col1", iRow );

                                switch (pVal.ItemUID)
                                {
                                    case "CALLAZA_BDflt":   //..................
                                        isSave = true;
                                        isOk = CALLAZA_p_Bussiness.m_SortTableSetDflt(_sSrcFormType, sCode, out _sErrMsg);
                                        break;

                                    case "CALLAZA_BRen":    //..................
                                        // Rename only prepares the edit; the save happens later in
                                        // CALLAZA_m_VALIDATE_BeforeActionTRUE, when the edited
                                        // cell is validated.
                                        _iRow = iRow;

                                        _sCodeOld = sCode;
                                        _sNameOld = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(_sboMatrix, "Col2", iRow);

                                        // The cell at column index 2 is made editable and clicked
                                        // to move the focus into it. The three buttons are then
                                        // disabled, so no other operation can start while the
                                        // rename is open.
                                        _sboMatrix.CommonSetting.SetCellEditable(iRow, 2, true);
                                        _sboMatrix.Columns.Item(2).Cells.Item(iRow).Click(BoCellClickType.ct_Regular, 0);

                                        base.CALLAZA_p_SboForm.Items.Item("CALLAZA_BDflt").Enabled = false;
                                        base.CALLAZA_p_SboForm.Items.Item("CALLAZA_BDel" ).Enabled = false;
                                        base.CALLAZA_p_SboForm.Items.Item("CALLAZA_BRen" ).Enabled = false;
                                        break;

                                    case "CALLAZA_BDel":    //..................
                                        _sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(_clsAddOn.CALLAZA_p_AddOnCode, _sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
                                        // Only a return of 1, meaning the first button labelled
                                        // with CALLAZA_p_MessageYes, deletes the row.
                                        if (base.CALLAZA_p_SboApplication.MessageBox(_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                                        {
                                            isSave = true;
                                            isOk = CALLAZA_p_Bussiness.m_SortTableDelete(sCode, out _sErrMsg);
                                        }
                                        break;
                                }

                                //..................
                                if (isSave)
                                {
                                    // isSave is set only when a database call ran, so a declined
                                    // delete shows nothing. On success the counter grows and the
                                    // matrix is cleared and reloaded; on failure the _sErrMsg from
                                    // the call is shown.
                                    if (isOk)
                                    {
                                        _iOper++;
                                        this.m_RefreshMatrix(true);
                                    }
                                    else
                                    {
                                        base.CALLAZA_p_SboApplication.MessageBox(_sErrMsg, 1, "", "", "");
                                    }
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        
        //Item Validate
        //......................................................................................
        protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                // _iRow > 0 holds only after a rename click, so validations of other cells fall
                // straight through to the base handler.
                if (pVal.ItemUID == "CALLAZA_MSort" && pVal.ColUID == "Col2" && _iRow > 0 )
                {
                    int    iRow   = _iRow;
                    string sCode  = _sCodeOld;
                    string sName  = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(_sboMatrix, "Col2", _iRow);

                    string sErr = "", sOut = "";
                    // The row is saved through m_SortTableUpSert only when m_SortTableTestName
                    // returns true. The prefix is wrapped in double quotes, and the Col5 text is
                    // lowercased before it is compared with "true". A false result puts the old
                    // name back into the cell.
                    bool isNeg = CALLAZA_p_Bussiness.m_SortTableTestName( _sSrcFormType,sName, "rename", ref sErr, ref sOut);
                    if (isNeg)
                    {
                        string sPref = "\"" + CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(_sboMatrix, "Col3", iRow) + "\"";
                        string sExt  = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(_sboMatrix, "Col4", iRow);
                        string sDflt = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(_sboMatrix, "Col5", iRow).ToLower();

                        isNeg = CALLAZA_p_Bussiness.m_SortTableUpSert( _sSrcFormType, sName, sPref, sExt, ( sDflt == "true" ), true, sCode, out _sErrMsg);
                    }
                    else
                    {
                        CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(_sboMatrix, "Col2", iRow, _sNameOld);
                    }

                    //.................
                    if (isNeg)
                    {
                        // On success the saved values are cleared, the counter grows and the
                        // matrix is reloaded; _iRow stays set so the after-validate handler can
                        // close rename mode.
                        _sCodeOld     = "";
                        _sNameOld     = "";

                        _iOper++;
                        this.m_RefreshMatrix(true);
                    }
                    else
                    {
                        // On failure the validate event is cancelled and the buttons are enabled
                        // again before _sErrMsg is shown.
                        BubbleEvent = false;

                        base.CALLAZA_p_SboForm.Items.Item("CALLAZA_BDflt").Enabled = true;
                        base.CALLAZA_p_SboForm.Items.Item("CALLAZA_BDel" ).Enabled = true;
                        base.CALLAZA_p_SboForm.Items.Item("CALLAZA_BRen" ).Enabled = true;

                        base.CALLAZA_p_SboApplication.MessageBox(this._sErrMsg, 1, "", "", "");
                    }
                }
            }
            catch (Exception ex)
            {
                BubbleEvent = false;
                throw ex;
            }

            // The base handler runs only when the event was not cancelled above.
            if (BubbleEvent)
            {
                base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        
        //......................................................................................
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemUID == "CALLAZA_MSort" && pVal.ColUID == "Col2" && _iRow > 0 )
                {
                    // Clearing _iRow ends rename mode. Moving the focus to CALLAZA_ELink takes it
                    // out of the matrix before column index 2 is made read-only again.
                    _iRow = -1;
                    base.CALLAZA_p_SboForm.ActiveItem = "CALLAZA_ELink";

                    _sboMatrix.Columns.Item(2).Editable = false;

                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_BDflt").Enabled = true;
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_BDel" ).Enabled = true;
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_BRen" ).Enabled = true;
                }
            }
            catch (Exception ex)
            {
                BubbleEvent = false;
                throw ex;
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        //......................................................................................
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The base close logic runs first; the parent's flags are updated afterwards, and any
            // error there is swallowed.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);

            try
            {
                // Acts only when the parent marked this form as opened through
                // CALLAZA_p_ActivatedSRTT. With _iOper at 0 the parent sees a cancel; after any
                // successful change it sees a selection.
                if (_clsFDPLN != null && _clsFDPLN.CALLAZA_p_ActivatedSRTT )
                {
                    _clsFDPLN.CALLAZA_p_ActivatedSRTT = false; 
                    if (_iOper > 0)
                    {
                        _clsFDPLN.CALLAZA_p_SelectedSRTT = true; 
                    }  
                    else
                    {
                        _clsFDPLN.CALLAZA_p_CanceledSRTT = true; 
                    }
                }
            }
            catch {}
        }
       
        //......................................................................................
        private void CALLAZA_m_LoadForm()
        {
            try
            {             
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // The matrix is cached here for every handler and then filled without a clear.
                _sboMatrix = (Matrix)base.CALLAZA_p_SboForm.Items.Item("CALLAZA_MSort").Specific;
                this.m_RefreshMatrix(false);
            }       
            catch (Exception ex)
            {
                throw ex;
            }       
        }
        
        //......................................................................................
        private void m_RefreshMatrix( bool a_bClear)
        {
            bool isOk = false;
            try
            {
                // isOk is set right after Freeze(true) succeeds, so the finally block unfreezes
                // only a form that was actually frozen, and redraws it once after the reload.
                base.CALLAZA_p_SboForm.Freeze(true); isOk = true;

                if (a_bClear)
                {
                    // After each change the matrix is cleared, so the reload starts from no rows.
                    _sboMatrix.Clear();
                }
                // Loads the entries for _sSrcFormType into the form; that type is empty when the
                // parent was not a CALLAZA_FDPLN.
                CALLAZA_p_Bussiness.m_SortTableBrowse(base.CALLAZA_p_SboForm, _sSrcFormType);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isOk)
                {
                    base.CALLAZA_p_SboForm.Freeze(false);
                }
            }
        }
    }
}
