/*
 * A form opened from a CALLAZA_FVPLN form that lists rows in matrix CALLAZA_MPP, filled by query 1
 * of the form's SQL source file. When OK is pressed in update mode, every ticked row must carry
 * the same S_CALLAZA_MEN, S_CALLAZA_MET, S_CALLAZA_GRP and S_CALLAZA_INST values. Their
 * S_CALLAZA_SER values are then joined into a comma list and substituted into queries 2 and 3. If
 * those queries' first values differ, the user must confirm with Yes before the list and the flags
 * are written to the parent and the form closes. Cancel clears the parent's series, and
 * double-clicking a row opens the CALLAZA_FDPPLN form for that row.
 */
using CALLAZA.Base;
using CALLAZA.Base.Form;
using SAPbouiCOM;
using System;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_FZPP : CALLAZA_Form
    {
        // Fields of the form (the state its constructor and event handlers keep).
        private CALLAZA_AddOn callaza_i_clsAddOn;
        private CALLAZA_FVPLN _clsFVPLN;
        private Matrix _sboMatrix;
        private System.Collections.Hashtable _htFZPPParams;
        /// <summary>
        /// User data sources bound to the matrix columns; each GetLineData call loads one row's
        /// cells into them.
        /// </summary>
        private UserDataSource _usdGrouped, _usdInstP, _usdMena, _usdMethod, _usdSeries, _usdYN;
        /// <summary>
        /// Queries 1, 2 and 3 of the SQL source file, read once in the constructor; 2 and 3 contain
        /// the text "callaza_parameter", which is replaced by the series list.
        /// </summary>
        private string _sSeries, callaza_i_sSelectDuplDoklad1, callaza_i_sSelectDuplDoklad2, callaza_i_sSelectMatrix;

        public CALLAZA_FZPP(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sFormName = "CALLAZA_FZPP";
            callaza_i_sErrMsg = string.Empty;
            _sSeries = "";

            _htFZPPParams = new System.Collections.Hashtable();

            callaza_i_sSelectMatrix = "";

            callaza_i_sSelectDuplDoklad1 = "";
            callaza_i_sSelectDuplDoklad2 = "";

            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // With any other parent _clsFVPLN stays null, and loading the form then throws when it
            // sets the parent's flag.
            if (callaza_a_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_FVPLN")
            {
                _clsFVPLN = (CALLAZA_FVPLN)this.CALLAZA_p_ParentObject;
            }

            callaza_i_sSelectMatrix = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);

            callaza_i_sSelectDuplDoklad1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectDuplDoklad2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
        }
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
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }
        public string CALLAZA_p_Series
        {
            get
            {
                return _sSeries;
            }
        }
        #endregion Properties

        #region Events

        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Row 0 is the column header, so only data rows open the detail form.
                if (pVal.Row > 0)
                {
                    if (pVal.ItemUID == "CALLAZA_MPP")
                    {
                        CALLAZA_m_DetailDavky(ref pVal);
                    }
                }
            }
            catch
            {
            }

            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            //=== EXCEPTION === TRY ============================================
            try
            {
                //-------------------------- START -------------------------------
                switch (pVal.ItemUID)
                {
                    case "1":
                        string vs_Series = "";
                        string vs_IsGrouped = "";
                        string vs_IsInstP = "";

                        // Validation and the write-back happen only in update mode; in any other
                        // mode the event passes to the base handler with the parent unchanged.
                        if (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
                        {
                            if (_sboMatrix.RowCount > 0)
                            {
                                string vs_ValuesGr = "";
                                for (int vi = 1; vi <= _sboMatrix.RowCount; vi++)
                                {
                                    // Copies row vi into the user data sources, so every ValueEx
                                    // read below refers to that row.
                                    _sboMatrix.GetLineData(vi);

                                    if (_usdYN.ValueEx == "Y")
                                    {
                                        if (vs_ValuesGr == "")
                                        {
                                            // The first ticked row sets the reference key; for
                                            // example, values A, B, Y and N give "A|B|Y|N".
                                            vs_ValuesGr = _usdMena.ValueEx + "|" + _usdMethod.ValueEx + "|" + _usdGrouped.ValueEx + "|" + _usdInstP.ValueEx;
                                        }

                                        // A later ticked row with a different key stops the loop,
                                        // blocks the event and shows message _01, so the base
                                        // handler is not called.
                                        if (vs_ValuesGr != _usdMena.ValueEx + "|" + _usdMethod.ValueEx + "|" + _usdGrouped.ValueEx + "|" + _usdInstP.ValueEx)
                                        {
                                            vs_Series = "";
                                            BubbleEvent = false;
                                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
                                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                            break;
                                        }
                                        else
                                        {
                                            // Single quotes are doubled and a comma is appended;
                                            // for example, series O'1 and S2 build "O''1,S2," and
                                            // the last comma is dropped further down.
                                            vs_Series += _usdSeries.ValueEx.Replace("'", "''") + ",";
                                            // Every ticked row matched the key, so the last row's
                                            // values equal the first row's.
                                            vs_IsGrouped = _usdGrouped.ValueEx;
                                            vs_IsInstP = _usdInstP.ValueEx;
                                        }
                                    }
                                }

                                if (BubbleEvent)
                                {
                                    // If no row is ticked the list stays empty and both queries
                                    // run with an empty replacement.
                                    if (vs_Series != "") { vs_Series = vs_Series.Substring(0, vs_Series.Length - 1); }

                                    string vs_DuplDoklad1Select_01 = callaza_i_sSelectDuplDoklad1.Replace("callaza_parameter", vs_Series);
                                    string vs_DuplDoklad1Value = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(vs_DuplDoklad1Select_01);
                                    string vs_DuplDoklad1Select_02 = callaza_i_sSelectDuplDoklad2.Replace("callaza_parameter", vs_Series);
                                    if (CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(vs_DuplDoklad1Select_02) != vs_DuplDoklad1Value)
                                    {
                                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_02");
                                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                                        // BubbleEvent stays true only if the user picks the first
                                        // button (Yes).
                                        BubbleEvent = CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1;
                                    }

                                    if (BubbleEvent)
                                    {
                                        // Only on this path does the parent receive the series
                                        // list and both flags before the form closes.
                                        _clsFVPLN.CALLAZA_p_SeriesPP = vs_Series;

                                        _clsFVPLN.CALLAZA_p_GroupedPP = vs_IsGrouped;

                                        _clsFVPLN.CALLAZA_p_InstPPP = vs_IsInstP;
                                        CALLAZA_p_SboForm.Close();
                                    }
                                }
                            }
                        }
                        break;

                    case "2": // For Cancel button
                        // An empty series tells the parent that nothing was chosen; BubbleEvent
                        // stays true, so the base handler still runs.
                        _clsFVPLN.CALLAZA_p_SeriesPP = "";
                        break;
                }
            }
            catch (Exception)
            {
            }

            //-------------------------- END ---------------------------------
            if (BubbleEvent)
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        #endregion Events

        #region Methods
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(CALLAZA_p_SboForm, "CALLAZA_MPP", callaza_i_sSelectMatrix);

                _sboMatrix = (Matrix)CALLAZA_p_SboForm.Items.Item("CALLAZA_MPP").Specific;

                _usdSeries = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_SER");
                _usdMena = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_MEN");
                _usdMethod = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_MET");
                _usdGrouped = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_GRP");
                _usdYN = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_YN");
                _usdInstP = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_INST");

                // Marks the parent as having this form open; a null _clsFVPLN makes this throw,
                // and the exception is passed on to the caller.
                _clsFVPLN.CALLAZA_p_ActiveFZPP = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        private void CALLAZA_m_DetailDavky(ref ItemEvent pVal)
        {
            try
            {
                // The series of the clicked row is stored first, because the detail form reads it
                // from this form through CALLAZA_p_Series.
                _sSeries = CALLAZA_p_Matrixes["CALLAZA_MPP"].CALLAZA_m_GetCellValue("Col1", pVal.Row);

                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPPLN", this);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion Methods
    }
}
