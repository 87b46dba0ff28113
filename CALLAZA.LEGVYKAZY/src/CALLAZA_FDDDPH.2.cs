/*
 * Lists the records of user table CALLAZA_VNOD in matrix CALLAZA_MODD and lets the user add and
 * remove them. The matrix is filled by the first SQL select from the form's SQL source file. The
 * combo CALLAZA_CODD offers choices from the second select. Pressing item "17" inserts the chosen
 * combo entry as a new record, and pressing "5" deletes the selected matrix rows; each press then
 * reloads the matrix and rebuilds the combo. Both select strings are read once in the constructor
 * and shared by every later refresh. CALLAZA_p_AdditiveValues is filled and emptied around each
 * single insert.
 */
using System;
using System.Collections;
using System.Data;

using SAPbouiCOM;

using CALLAZA.Base;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Form;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDDDPH : CALLAZA_Form
    {
        /// <summary>
        /// Returns the add-on stored by the constructor; the business object and every message box
        /// in this form are reached through it.
        /// </summary>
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
                return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// The add-on is assigned before CALLAZA_m_SettingFormSelects runs because that method
        /// reads the selects through CALLAZA_p_Bussiness, which goes through callaza_i_clsAddOn.
        /// Swapping these two steps would make the select lookup go through an unset add-on.
        /// </summary>
        public CALLAZA_FDDDPH(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_sUserTableName = "CALLAZA_VNOD";
            this.callaza_i_sSelectOpravneDoklady = "";
            this.callaza_i_sSelectVyberOpravnychDokladov = "";

            this.callaza_i_clsAddOn = callaza_a_clsAddOn;

            this.CALLAZA_m_SettingFormSelects();
        }

        /// <summary>
        /// Index 0 is the select behind the matrix and index 1 the select behind the combo's
        /// choices. They are read only here, so a form instance keeps the text it got when it was
        /// created.
        /// </summary>
        void CALLAZA_m_SettingFormSelects()
        {
            this.callaza_i_sSelectOpravneDoklady = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 0);
            this.callaza_i_sSelectVyberOpravnychDokladov = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
        }

        #region -----VIRTUAL METHODS-----

        /// <summary>
        /// The matrix is filled before the base load handling runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Marks the combo as changed so that the next insert passes its value through
        /// CALLAZA_p_ItemsChanged.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            this.CALLAZA_m_ModeOk();
            // The flag is set on whichever item raised the event, looked up by its ItemUID.
            this.CALLAZA_p_Items.get_Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;

            base.CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Runs after the press has been handled. In both cases the combo is rebuilt after the
            // data change, so its choices come from the table as it stands after the insert or
            // delete.
            switch (pVal.ItemUID)
            {
                case "5":
                    this.CALLAZA_m_DeleteSelectedOpravneDoklady();
                    this.CALLAZA_m_RefreshVyberOpravnehoDokladu();
                    break;

                case "17":
                    this.CALLAZA_m_InsertOpravnehoDokladu();
                    this.CALLAZA_m_RefreshVyberOpravnehoDokladu();
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        void CALLAZA_m_LoadForm()
        {
            this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
            this.CALLAZA_m_RefreshMatrix();
        }

        public void CALLAZA_m_RefreshMatrix()
        {
            try
            {
                // The form is frozen so it does not repaint while the matrix is cleared, refilled
                // and updated. It is unfrozen only after Update.
                CALLAZA_Matrix callaza_l_masterData = CALLAZA_p_Matrixes.get_Item("CALLAZA_MODD");
                CALLAZA_p_SboForm.Freeze(true);

                // Clearing first keeps rows from the previous load from staying next to the new
                // result.
                callaza_l_masterData.CALLAZA_m_Clear();
                callaza_l_masterData.CALLAZA_m_SetMatrixFromDataSupply(this.callaza_i_sSelectOpravneDoklady);

                callaza_l_masterData.CALLAZA_m_SelectionModeAuto();
                callaza_l_masterData.CALLAZA_m_Update();

                this.CALLAZA_p_SboForm.Freeze(false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Inserts the document chosen in CALLAZA_CODD. Nothing happens when the combo is empty.
        /// The combo's description is stored in U_CALLAZA_DMD next to the changed item values.
        /// </summary>
        void CALLAZA_m_InsertOpravnehoDokladu()
        {
            string callaza_l_sFindCode = "";
            try
            {
                if (CALLAZA_p_Items.get_Item("CALLAZA_CODD").CALLAZA_p_Value != string.Empty)
                {
                    string callaza_l_sName = CALLAZA_p_Items.get_Item("CALLAZA_CODD").CALLAZA_p_SboComboBox.Selected.Description;

                    // The description rides along with the changed items. It is cleared right
                    // after the insert, whatever the result, so a later insert never carries this
                    // description forward.
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_DMD", this.callaza_i_sUserTableName, "U_CALLAZA_DMD", callaza_l_sName);
                    Base.Record.CALLAZA_RecordResult callaza_l_Result = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordInsert(this.callaza_i_sUserTableName, out callaza_l_sFindCode,
                                                                this.CALLAZA_p_ItemsChanged, this.CALLAZA_p_AdditiveValues);
                    CALLAZA_p_AdditiveValues.Clear();

                    // On success the matrix is reloaded to show the new record. On failure the
                    // error text is shown and the matrix is left as it was.
                    if (!callaza_l_Result.CALLAZA_p_IsError)
                    {
                        this.CALLAZA_m_RefreshMatrix();
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_Result.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        void CALLAZA_m_DeleteSelectedOpravneDoklady()
        {
            try
            {
                CALLAZA_Matrix callaza_l_masterData = this.CALLAZA_p_Matrixes.get_Item("CALLAZA_MODD");

                // When no row is selected, nothing is deleted and the matrix is not reloaded.
                ArrayList callaza_l_alRows = callaza_l_masterData.CALLAZA_m_GetSelectedRows();
                if (callaza_l_alRows.Count > 0)
                {
                    foreach (DataRow callaza_l_drRow in callaza_l_masterData.CALLAZA_m_GetRecords(callaza_l_alRows).Rows)
                    {
                        string callaza_l_sCode = callaza_l_drRow["Col1"].ToString();
                        // The code from Col1 is brought to 8 characters by
                        // CALLAZA_m_DoplnNaPocetZnakov before the delete, so the key passed to
                        // CALLAZA_m_RecordDelete always has that length.
                        callaza_l_sCode = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_sCode, 8);

                        Base.Record.CALLAZA_RecordResult callaza_l_Result = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableName, callaza_l_sCode);
                        // A failed delete shows its message and the loop goes on with the next
                        // selected row. The matrix is reloaded once, after all rows have been
                        // tried.
                        if (callaza_l_Result.CALLAZA_p_IsError)
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_Result.CALLAZA_p_ErrorDescription, 1, "", "", "");
                        }
                    }
                    CALLAZA_m_RefreshMatrix();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        void CALLAZA_m_RefreshVyberOpravnehoDokladu()
        {
            SAPbouiCOM.ComboBox callaza_l_cmbVyberOpravnychDokladov = this.CALLAZA_p_Items.get_Item("CALLAZA_CODD").CALLAZA_p_SboComboBox;
            CALLAZA_DataSupply callaza_lDs_ZoznamOpravnychDokladov = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(this.callaza_i_sSelectVyberOpravnychDokladov);

            // Values are removed by index from the last one down. This way the lower indexes still
            // point at existing entries while the list shrinks.
            int callaza_l_PocetValidnychHodnot = callaza_l_cmbVyberOpravnychDokladov.ValidValues.Count;
            if (callaza_l_PocetValidnychHodnot > 0)
            {
                for (int i = callaza_l_PocetValidnychHodnot - 1; i >= 0; i--)
                {
                    callaza_l_cmbVyberOpravnychDokladov.ValidValues.Remove(i, BoSearchKey.psk_Index);
                }
            }

            foreach (CALLAZA_Row callaza_l_RRow in callaza_lDs_ZoznamOpravnychDokladov.CALLAZA_p_Rows)
            {
                // Column 0 of each row becomes the combo value and column 1 its description.
                string callaza_l_sCode = callaza_l_RRow.CALLAZA_p_Columns[0].CALLAZA_p_Value;
                string callaza_l_sOznacenie = callaza_l_RRow.CALLAZA_p_Columns[1].CALLAZA_p_Value;
                // Descriptions over 50 characters are cut to 46 and get " ..." appended, giving
                // exactly 50. For example, a 72-character text becomes 46 + 4 = 50 characters,
                // while a 50-character text is kept whole.
                if (callaza_l_sOznacenie.Length > 50)
                {
                    callaza_l_sOznacenie = callaza_l_sOznacenie.Substring(0, 46);
                    callaza_l_sOznacenie += " ...";
                }
                this.CALLAZA_p_Items.get_Item("CALLAZA_CODD").CALLAZA_p_SboComboBox.ValidValues.Add(callaza_l_sCode, callaza_l_sOznacenie);
            }

            // CALLAZA_HUMD is set to "False" (the text of false.ToString()) after every rebuild of
            // the combo.
            this.CALLAZA_p_Items.get_Item("CALLAZA_HUMD").CALLAZA_p_Value = false.ToString();
        }
    }
}
