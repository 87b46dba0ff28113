/*
 * Shows a matrix of coded rows with a checkbox column for picking codes, opened from one of four
 * parent forms. The constructor recognises the parent by its runtime type name and takes a
 * parameter hashtable from it. On load, the entry "SELECT" drives how the matrix is filled, and
 * rows whose code is a key of the "DATA" hashtable start checked. Confirming rebuilds "DATA" from
 * the checked rows, sets the parent's active flag to true and closes the form. Cancelling sets the
 * flag to false and leaves "DATA" as it was.
 */
using System;
using System.Collections;
using System.Data;
using SAPbobsCOM;
using SAPbouiCOM;
using CALLAZA.Base.Utilities;
using CALLAZA.Base.AddOn;

namespace CALLAZA.LEGVYKAZY
{
	public partial class CALLAZA_FZPOB : Base.Form.CALLAZA_Form
	{		
		/// <summary>
		/// Stores the add-on and picks the parameter hashtable from whichever of the four parent
		/// types opened the form. With a null or unrecognised parent, _htFHK_FZPOB stays unset, and
		/// loading then fails inside the load try block and shows a message box.
		/// </summary>
		public CALLAZA_FZPOB(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
            callaza_i_sErrMsg = string.Empty;
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            if (callaza_a_ParentObject != null)
            {
                // The parent is matched by its full type name, so only the one matching parent
                // field is assigned; the button handler later looks the parent up by the same
                // name.
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FHK":
                        _clsFHK = (CALLAZA_FHK)CALLAZA_p_ParentObject;
                        _htFHK_FZPOB = _clsFHK.CALLAZA_p_FParamsFZPOB;
                        break;

                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPUZPOD":
                        _clsFDPUZPOD = (CALLAZA_FDPUZPOD)CALLAZA_p_ParentObject;
                        _htFHK_FZPOB = _clsFDPUZPOD.CALLAZA_p_FParamsFZPOB;
                        break;

                    case "CALLAZA.LEGVYKAZY.CALLAZA_FS":
                        _clsFS = (CALLAZA_FS)CALLAZA_p_ParentObject;
                        _htFHK_FZPOB = _clsFS.CALLAZA_p_FParamsFZPOB;
                        break;

                    case "CALLAZA.LEGVYKAZY.CALLAZA_FVKF":
                        _clsFVKF = (CALLAZA_FVKF)CALLAZA_p_ParentObject;
                        _htFHK_FZPOB = _clsFVKF.CALLAZA_p_FParamsFZPOB;
                        break;
                }
            }
        }

		//--------------------------------------------------------------------------
		public new CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }
		//--------------------------------------------------------------------------
		public new CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; } }
		//--------------------------------------------------------------------------
		#region ==========                           Формы         ==========

		// ----------------------------------------------------
		// Býûòèå ôîðìû
		// ----------------------------------------------------
		protected override void CALLAZA_m_FormLoadEvent()
		{
            // The matrix is set up before the base load handling runs.
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }
		// ----------------------------------------------------
		// Íàæàòèå êíîïêè äî îáðàáîò÷èêîâ ñîáûòèé
		// ----------------------------------------------------
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Any exception in the switch is swallowed, and the base handler below still runs.
			try
			{
                // Each parent type gets the same handling. "CALLAZA_B1" confirms and "CALLAZA_B2"
                // cancels.
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FHK":
                        switch (pVal.ItemUID)
                        {
                            case "CALLAZA_B1":
                                // The checked codes are read into "DATA" while the form is still
                                // open, before the parent's flag is set.
                                m_GetMatrix();

                                _clsFHK.CALLAZA_p_ActiveFZPOB = true;
                                CALLAZA_p_SboForm.Close();
                                break;

                            case "CALLAZA_B2":
                                _clsFHK.CALLAZA_p_ActiveFZPOB = false;
                                CALLAZA_p_SboForm.Close();
                                break;
                        }
                        break;

                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPUZPOD":
                        switch (pVal.ItemUID)
                        {
                            case "CALLAZA_B1":
                                m_GetMatrix();

                                _clsFDPUZPOD.CALLAZA_p_ActiveFZPOB = true;
                                CALLAZA_p_SboForm.Close();
                                break;

                            case "CALLAZA_B2":
                                _clsFDPUZPOD.CALLAZA_p_ActiveFZPOB = false;
                                CALLAZA_p_SboForm.Close();
                                break;
                        }
                        break;

                    case "CALLAZA.LEGVYKAZY.CALLAZA_FS":
                        switch (pVal.ItemUID)
                        {
                            case "CALLAZA_B1":
                                m_GetMatrix();

                                _clsFS.CALLAZA_p_ActiveFZPOB = true;
                                CALLAZA_p_SboForm.Close();
                                break;

                            case "CALLAZA_B2":
                                _clsFS.CALLAZA_p_ActiveFZPOB = false;
                                CALLAZA_p_SboForm.Close();
                                break;
                        }
                        break;

                    case "CALLAZA.LEGVYKAZY.CALLAZA_FVKF":
                        switch (pVal.ItemUID)
                        {
                            case "CALLAZA_B1":
                                m_GetMatrix();

                                _clsFVKF.CALLAZA_p_ActiveFZPOB = true;
                                CALLAZA_p_SboForm.Close();
                                break;

                            case "CALLAZA_B2":
                                _clsFVKF.CALLAZA_p_ActiveFZPOB = false;
                                CALLAZA_p_SboForm.Close();
                                break;
                        }
                        break;
                }
            }
			catch { }
			// Runs for every press, including after the form was closed above; BubbleEvent gets
			// its value only from this base call.
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}
		//--------------------------------------------------------------------------
		void CALLAZA_m_LoadForm()
		{
			try
			{
                // All six toolbar icon flags are passed as false.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // "SELECT" is passed to the data supply as the source for the matrix rows; "DATA"
                // holds the selected codes as hashtable keys.
                string v_ItemUID = _htFHK_FZPOB["SELECT"].ToString();
                _htData = (Hashtable)_htFHK_FZPOB["DATA"];

                _sboMatrix = (Matrix)CALLAZA_p_SboForm.Items.Item("CALLAZA_M").Specific;
                // The matrix has to be filled before m_SetMatrix, because that method walks the
                // rows that now exist.
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(CALLAZA_p_SboForm, "CALLAZA_M", v_ItemUID);
                m_SetMatrix();

                _sboMatrix.AutoResizeColumns();

                // Brings the form to the front if it is not already the selected form.
                if (!CALLAZA_p_SboForm.Selected) CALLAZA_p_SboForm.Select();
                CALLAZA_m_ModeOk();
            }
			catch (Exception ex)
			{
				// A failure anywhere in loading is reported in a message box, and the form stays
				// open with whatever was set up so far.
				CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
		}
        //--------------------------------------------------------------------------
        void m_SetMatrix()
        {
            try
            {
                // With an empty "DATA" the loop is skipped and no row is checked.
                if (_htData.Count > 0)
                {
                    string v_KOD = "";

                    // Matrix rows are 1-based, so the loop runs from 1 to RowCount inclusive.
                    for (int v_Index = 1; v_Index <= _sboMatrix.RowCount; v_Index++)
                    {
                        _sboEditKod = (EditText)_sboMatrix.Columns.Item("Col1").Cells.Item(v_Index).Specific;
                        v_KOD = _sboEditKod.Value;

                        // Rows are only ever checked here, never unchecked; for example, with
                        // "DATA" keys "A" and "C" and rows coded "A", "B", "C", rows 1 and 3 get
                        // checked.
                        if (_htData.ContainsKey(v_KOD))
                        {
                            _sboCheckBox = (CheckBox)_sboMatrix.Columns.Item("Col7").Cells.Item(v_Index).Specific;
                            _sboCheckBox.Checked = true;
                        }

                    }
                }
            }
            catch (Exception ex) { throw ex; }
        }
        //--------------------------------------------------------------------------
        void m_GetMatrix()
        {
            try
            {
                // Clearing first means codes whose rows are now unchecked drop out of "DATA". The
                // same hashtable object stays in the parameter table under "DATA", so the new
                // contents show up there.
                _htData.Clear();
                string v_KOD = "";

                for (int v_Index = 1; v_Index <= _sboMatrix.RowCount; v_Index++)
                {
                    _sboCheckBox = (CheckBox)_sboMatrix.Columns.Item("Col7").Cells.Item(v_Index).Specific;

                    if (_sboCheckBox.Checked)
                    {
                        _sboEditKod = (EditText)_sboMatrix.Columns.Item("Col1").Cells.Item(v_Index).Specific;
                        v_KOD = _sboEditKod.Value;

                        // Hashtable.Add throws on a duplicate key, so two checked rows with the
                        // same code stop the loop with "DATA" only partly rebuilt. The exception
                        // then reaches the swallowing catch in the button handler, so the parent
                        // flag is not set and the form stays open.
                        _htData.Add(v_KOD, "");
                    }
                }
            }
            catch (Exception ex) { throw ex; }
        }
        //--------------------------------------------------------------------------
        #endregion
    }
}
