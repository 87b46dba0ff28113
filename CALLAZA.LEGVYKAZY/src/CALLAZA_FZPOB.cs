/*
 * Shows a matrix with a check box per row so that one of six parent forms can get a chosen set of
 * rows back. The constructor gets the parent's parameter hashtable by the parent's full type name.
 * The load takes its SELECT text to fill matrix CALLAZA_M, then ticks every row whose Col1 value
 * is a key in its DATA table. Button CALLAZA_B1 rebuilds DATA from the ticked rows, sets the
 * parent's CALLAZA_p_ActiveFZPOB to true and closes the form. CALLAZA_B2 sets that flag false and
 * closes without touching DATA. DATA is changed in place, never replaced.
 */
using System;
using System.Data;
using System.Collections;

using CALLAZA.Base;
using CALLAZA.Base.Form;

using SAPbouiCOM;
using SAPbobsCOM;


namespace CALLAZA.LEGVYKAZY
{
    public class CALLAZA_FZPOB : CALLAZA_Form
    {
        private CALLAZA_AddOn callaza_i_clsAddOn;

        private string callaza_i_sErrMsg = String.Empty;

        //Ítem panelu formuláøe
        private Matrix _sboMatrix;
        private SAPbouiCOM.CheckBox _sboCheckBox;
        private EditText _sboEditKod;

        /// <summary>
        /// The parent's parameter table. The load reads its SELECT and DATA keys.
        /// </summary>
        private Hashtable _htFHK_FZPOB = null;
        /// <summary>
        /// Keys are Col1 values of the ticked rows. Values are empty strings, so only the keys
        /// matter.
        /// </summary>
        private Hashtable _htData = null;

        /// <summary>
        /// Only the field matching the parent's type is set. The others stay null.
        /// </summary>
        private CALLAZA_FHK _clsFHK;
        private CALLAZA_FDPUZPOD _clsFDPUZPOD;
        private CALLAZA_FS _clsFS;
        private CALLAZA_FVKF _clsFVKF;
        private CALLAZA_FDPROZCZ _clsFDPROZCZ;
        private CALLAZA_FDPVZSCZ _clsFDPVZSCZ;

        public CALLAZA_FZPOB(CALLAZA_AddOn callaza_a_clsAddOn,
                         string callaza_a_sFormName,
                         object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Kept in a field because CALLAZA_p_AddOn and CALLAZA_p_Bussiness read the add-on
            // through it.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            //Globální parametry pøedané do formuláøe
            if (callaza_a_ParentObject != null)
            {
                // Only these parent types are handled. With any other parent, _htFHK_FZPOB
                // stays null and loading fails with a message box.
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
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPROZCZ":
                        _clsFDPROZCZ = (CALLAZA_FDPROZCZ)CALLAZA_p_ParentObject;
                        _htFHK_FZPOB = _clsFDPROZCZ.CALLAZA_p_FParamsFZPOB;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPVZSCZ":
                        _clsFDPVZSCZ = (CALLAZA_FDPVZSCZ)CALLAZA_p_ParentObject;
                        _htFHK_FZPOB = _clsFDPVZSCZ.CALLAZA_p_FParamsFZPOB;
                        break;
                }
            }
        }

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// The load failure message is raised inside CALLAZA_m_LoadForm. The base load event runs
        /// afterwards in any case.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Every parent type handles the same two buttons in the same way. The branch only
            // chooses which typed parent field gets the flag. Any exception, including one from a
            // null parent or from m_GetMatrix, is swallowed, and the base handler still runs.
            try
            {
                // Nastavení parametrù
                switch(CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FHK":
                        switch (pVal.ItemUID)
                        {
                            // The matrix is read before Close, while the form's rows can still be
                            // reached.
                            case "CALLAZA_B1":
                                //Naèítání dat z matice do glob.param.
                                m_GetMatrix();

                                _clsFHK.CALLAZA_p_ActiveFZPOB = true;

                                CALLAZA_p_SboForm.Close();

                                break;
                            // DATA is left as it was, so the parent keeps its earlier selection
                            // and only the flag changes.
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
                                //Naèítání dat z matice do glob.param.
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
                                //Naèítání dat z matice do glob.param.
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
                                //Naèítání dat z matice do glob.param.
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
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPROZCZ":
                        switch (pVal.ItemUID)
                        {
                            case "CALLAZA_B1":
                                m_GetMatrix();
                                _clsFDPROZCZ.CALLAZA_p_ActiveFZPOB = true;
                                CALLAZA_p_SboForm.Close();
                                break;
                            case "CALLAZA_B2":
                                _clsFDPROZCZ.CALLAZA_p_ActiveFZPOB = false;
                                CALLAZA_p_SboForm.Close();
                                break;
                        }
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPVZSCZ":
                        switch (pVal.ItemUID)
                        {
                            case "CALLAZA_B1":
                                m_GetMatrix();
                                _clsFDPVZSCZ.CALLAZA_p_ActiveFZPOB = true;
                                CALLAZA_p_SboForm.Close();
                                break;
                            case "CALLAZA_B2":
                                _clsFDPVZSCZ.CALLAZA_p_ActiveFZPOB = false;
                                CALLAZA_p_SboForm.Close();
                                break;
                        }
                        break;
                }

                
            }
            catch
            {
            }

            // Called after the buttons are handled, so BubbleEvent is whatever the base handler
            // sets.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        //###########################################################################################
        //NAÈÍTÁNI FORM 
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icons are turned off while this form is active.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                string _sSql;

                // A missing SELECT key gives null from the Hashtable, and ToString throws. The
                // catch below then shows the message.
                _sSql = _htFHK_FZPOB["SELECT"].ToString();
                _htData = (Hashtable)_htFHK_FZPOB["DATA"];

                //Matrix z panelu formuláøe
                _sboMatrix = ((Matrix)(CALLAZA_p_SboForm.Items.Item("CALLAZA_M").Specific));

                //Nastavení matice
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(CALLAZA_p_SboForm, "CALLAZA_M", _sSql);
                //Napuštìní zaškrtnutých hodnot
                m_SetMatrix();
                //Úprava šíøky sloupcù matice                
                _sboMatrix.AutoResizeColumns();

                // The form is brought to the front only when it is not already selected.
                if (CALLAZA_p_SboForm.Selected == false)
                {
                    CALLAZA_p_SboForm.Select();
                }

                // Puts the form in OK mode after loading, so the pre-ticked boxes do not count as
                // user edits.
                CALLAZA_m_ModeOk();
            }
            catch (System.Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }

        //Vyplnìní matice èísly PK závazkù
        private void m_SetMatrix()
        {
            try
            {
                // With no stored keys there is nothing to tick, so the row scan is skipped.
                if (_htData.Count > 0)
                {

                    string _sdocEntry = "";

                    // Matrix rows are numbered from 1 to RowCount.
                    for (int _icounter = 1; _icounter <= _sboMatrix.RowCount; _icounter++)
                    {
                        //Matice
                        _sboEditKod = (EditText)_sboMatrix.Columns.Item("Col1").Cells.Item(_icounter).Specific;
                        _sdocEntry = _sboEditKod.Value;

                        // The match is an exact string comparison of the cell text with the stored
                        // key.
                        if (_htData.ContainsKey(_sdocEntry) == true)
                        {
                            //Matice
                            _sboCheckBox = ((SAPbouiCOM.CheckBox)(this._sboMatrix.Columns.Item("Col7").Cells.Item(_icounter).Specific));
                            _sboCheckBox.Checked = true;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Passed up to CALLAZA_m_LoadForm, which shows the message.
                throw ex;
            }
        }

        //Vyplnìní pomocného kódu a èísla protokolu svazku v HashTable 
        private void m_GetMatrix()
        {
            // DATA is cleared first, so unticked rows drop out. For example, ticks on rows 2 and 5
            // leave exactly their two Col1 values as keys.
            try
            {
                //Vyèištìní Hashtable
                _htData.Clear();

                string _sDocEntry = "";

                for (int _icounter = 1; _icounter <= _sboMatrix.RowCount; _icounter++)
                {
                    //Matice
                    _sboCheckBox = ((SAPbouiCOM.CheckBox)(this._sboMatrix.Columns.Item("Col7").Cells.Item(_icounter).Specific));
                    
                    //Pokud je checkbox pokud je checkbox zaškrtnutý
                    if (_sboCheckBox.Checked)
                    {
                        _sboEditKod = (EditText)_sboMatrix.Columns.Item("Col1").Cells.Item(_icounter).Specific;
                        // A Col1 value that appears twice among the ticked rows makes
                        // Hashtable.Add throw. The button handler's catch then stops before the
                        // flag and Close, and DATA holds only the rows read so far.
                        _sDocEntry = _sboEditKod.Value;
                        
                        //Naplnìní HashTable                        
                        _htData.Add(_sDocEntry, "");
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Passed up to the button handler, whose catch swallows it.
                throw ex;
            }
        }
    }
}    
