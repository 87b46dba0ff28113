/*
 * A selection dialog opened from a CALLAZA_FVPLN form. On load it fills matrix CALLAZA_M from the
 * "SELECT" entry of the parent's parameter table and ticks the Col7 checkbox of every row whose
 * Col1 value is a key in that table's "DATA" Hashtable. CALLAZA_B1 rebuilds that Hashtable from
 * the ticked rows, sets the parent's CALLAZA_p_ActiveFZPOB to true and closes the form. CALLAZA_B2
 * sets the flag to false and closes without touching the data. Hashtable is a reference type, so
 * the parent sees these edits directly, and the form must finish loading before a button is
 * pressed.
 */
using CALLAZA.Base.Form;
using CALLAZA.BANKA;
using SAPbouiCOM;
using System;
using System.Collections;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_FZPOB : CALLAZA_Form
    {
        // Fields of the form (the state its constructor and event handlers keep).
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Parent form, whose CALLAZA_p_ActiveFZPOB flag the two buttons set.
        /// </summary>
        private CALLAZA_FVPLN _clsFVPLN;
        private CheckBox _sboCheckBox;
        private EditText _sboEditKod;
        /// <summary>
        /// _htData is the "DATA" entry of _htFVPLN_FZPOB, not a copy: keys are Col1 values of the
        /// chosen rows and values are empty strings.
        /// </summary>
        private Hashtable _htData, _htFVPLN_FZPOB;
        private Matrix _sboMatrix;

        public CALLAZA_FZPOB(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sErrMsg = string.Empty;

            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Only a CALLAZA_FVPLN parent supplies the parameter table; with any other parent
            // _clsFVPLN and _htFVPLN_FZPOB stay unset and loading or pressing a button will fail.
            if (callaza_a_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_FVPLN")
            {
                _clsFVPLN = (CALLAZA_FVPLN)CALLAZA_p_ParentObject;
                _htFVPLN_FZPOB = _clsFVPLN.CALLAZA_p_FParamsFZPOB;
            }
        }

        #region Properties
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        #endregion Properties

        #region Events
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The matrix is filled and pre-ticked before the base load handling runs.
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_B1":
                        // The ticked rows are written to _htData before the flag is set, so if the
                        // read throws, the catch below skips both the flag and the close.
                        m_GetMatrix();
                        _clsFVPLN.CALLAZA_p_ActiveFZPOB = true;

                        CALLAZA_p_SboForm.Close();
                        break;

                    case "CALLAZA_B2":
                        // Cancel leaves _htData as it was when the form opened.
                        _clsFVPLN.CALLAZA_p_ActiveFZPOB = false;

                        CALLAZA_p_SboForm.Close();
                        break;
                }
            }
            catch
            {
            }

            // Runs after either button and also for any other item, and the base call supplies
            // BubbleEvent.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        #endregion Events

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // The parameter table must hold a string under "SELECT" and a Hashtable under
                // "DATA". A missing entry throws here, and the catch below shows the error in a
                // message box.
                string ssSelect = _htFVPLN_FZPOB["SELECT"].ToString();
                _htData = (Hashtable)_htFVPLN_FZPOB["DATA"];

                _sboMatrix = (Matrix)CALLAZA_p_SboForm.Items.Item("CALLAZA_M").Specific;
                // The matrix is filled before m_SetMatrix so that its rows exist to be ticked.
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(CALLAZA_p_SboForm, "CALLAZA_M", ssSelect);

                m_SetMatrix();            

                _sboMatrix.AutoResizeColumns();

                if (!CALLAZA_p_SboForm.Selected) { CALLAZA_p_SboForm.Select(); }
                CALLAZA_m_ModeOk();
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }

        private void m_SetMatrix()
        {
            try
            {
                // With no stored keys the scan is skipped and every row stays as loaded.
                if (_htData.Count > 0)
                {
                   string vsRadId = "";

                    // Matrix rows are numbered from 1 to RowCount.
                    for (int vi = 1; vi <= _sboMatrix.RowCount; vi++)
                    {
                        _sboEditKod = (EditText)_sboMatrix.Columns.Item("Col1").Cells.Item(vi).Specific;
                        vsRadId = _sboEditKod.Value;

                        // For example, if _htData holds key "K7" and row 3's Col1 reads "K7", row
                        // 3's Col7 box is ticked. Rows not found are left unchanged rather than
                        // cleared.
                        if (_htData.ContainsKey(vsRadId))
                        {
                            _sboCheckBox = (CheckBox)_sboMatrix.Columns.Item("Col7").Cells.Item(vi).Specific;
                            _sboCheckBox.Checked = true;
                        }
                    }
                    
                }
            }
            catch (Exception vs)
            {
                throw vs;
            }
        }

        private void m_GetMatrix()
        {
            try
            {
                // Clearing first drops rows the user unticked. Hashtable.Add throws on a repeated
                // key, so two ticked rows with the same Col1 value end in an exception.
                _htData.Clear();

                string vsRadId = "";

                for (int vi = 1; vi <= _sboMatrix.RowCount; vi++)
                {
                    _sboCheckBox = (CheckBox)_sboMatrix.Columns.Item("Col7").Cells.Item(vi).Specific;
                    if (_sboCheckBox.Checked)
                    {
                        _sboEditKod = (EditText)_sboMatrix.Columns.Item("Col1").Cells.Item(vi).Specific;
                        vsRadId = _sboEditKod.Value;
                        _htData.Add(vsRadId, "");
                    }
                }
            }
            catch (Exception vs)
            {
                throw vs;
            }
        }
    }
}
