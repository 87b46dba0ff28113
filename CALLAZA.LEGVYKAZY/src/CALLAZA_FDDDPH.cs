/*
 * Maintains the entries of user table CALLAZA_VNOD through a form with a matrix "CALLAZA_MODD" of
 * stored rows and a combo "CALLAZA_CODD" of rows that can be added. The constructor reads two SQL
 * selects from the form's XML source file: index 0 fills the matrix and index 1 fills the combo.
 * On load the toolbar icons are switched off and only the matrix is filled. Pressing item "17"
 * inserts the combo selection as a new record, and item "5" deletes the selected matrix rows.
 * After either press the matrix is reloaded when the change succeeds and the combo options are
 * rebuilt, so both views follow the table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SAPbouiCOM;
using SAPbobsCOM;
using System.Data;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;
using CALLAZA.Base.DataSupply;
#region SIŽ CALLAZA
    #region ************************ FORMULÁR "CALLAZA_FDDDPH" **************************
namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// CALLAZA_FDDDPH.cs
    /// 
    /// </summary>
    public class CALLAZA_FDDDPH : CALLAZA_Form
    {
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// The user table that every insert and delete in this form targets.
        /// </summary>
        private string callaza_i_sUserTableName = "CALLAZA_VNOD";
        /// <summary>
        /// Filled once by the constructor and used by every matrix reload.
        /// </summary>
        private string callaza_i_sSelectOpravneDoklady = "";
        /// <summary>
        /// Filled once by the constructor and used each time the combo options are rebuilt.
        /// </summary>
        private string callaza_i_sSelectVyberOpravnychDokladov = "";

        /// <summary>
        /// Form that keeps the list of correcting document types in user table CALLAZA_VNOD. The
        /// matrix shows the stored entries and the combo offers entries to add.
        /// </summary>
        public CALLAZA_FDDDPH(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;

            // The selects must be set here, before the form load event, because the load fills the
            // matrix from them.
            this.CALLAZA_m_SettingFormSelects();
        }

        #region *** M E T O D Y ***
        /// <summary>
        /// Nastavenie definičných selectov načitaných z XML súboru
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            // Index 0 of the XML source gives the select for the matrix rows.
            callaza_i_sSelectOpravneDoklady = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 0);
            // Index 1 of the XML source gives the select for the combo options, expected to return
            // a value column and then a description column.
            callaza_i_sSelectVyberOpravnychDokladov = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);

        }
       
        #endregion

        #region *** P R O P E R T I E S ***

        public CALLAZA_AddOn CALLAZA_p_AddOn {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        #endregion

        #region *** E V E N T S ***

        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // The mode is set first, and then the combo is marked as changed before the base
            // handler runs.
            this.CALLAZA_m_ModeOk();

            // Marking the combo as changed puts its value into CALLAZA_p_ItemsChanged, which the
            // insert uses as the record's values.
            CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

            base.CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // These presses are handled after the default action, and the base handler is called
            // for every item, handled or not.
            switch (pVal.ItemUID)
            {
                case "5":   // Vymaž
                    this.CALLAZA_m_DeleteSelectedOpravneDoklady();
                    // The combo options are rebuilt after every press of "5", even when no rows
                    // were selected.
                    this.CALLAZA_m_RefreshVyberOpravnehoDokladu();
                    break;

                case "17":  // OK
                    this.CALLAZA_m_InsertOpravnehoDokladu();
                    // The combo is rebuilt even when nothing was inserted because the combo was
                    // empty.
                    this.CALLAZA_m_RefreshVyberOpravnehoDokladu();
                    break;
            }
            
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region *** F O R M - Methods ***

        /// <summary>
        /// Metóda pre zinicializovanie zobrazenia formulára. Volá sa z udalosti "CALLAZA_m_FormLoadEvent"
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            // All six toolbar icon flags are false.
            base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

            this.CALLAZA_m_RefreshMatrix();
        }

        /// <summary>
        /// Zobrazenie opravných dokladov
        /// </summary>
        public void CALLAZA_m_RefreshMatrix()
        {
            try
            {
                CALLAZA_Matrix oMatrix = CALLAZA_p_Matrixes["CALLAZA_MODD"];
                // The form is frozen while the matrix is cleared and refilled, so the rows are
                // drawn once at the end.
                CALLAZA_p_SboForm.Freeze(true);

                oMatrix.CALLAZA_m_Clear();
                // The matrix is cleared and refilled from the first select each time, so it always
                // shows the current table content.
                oMatrix.CALLAZA_m_SetMatrixFromDataSupply(callaza_i_sSelectOpravneDoklady);

                oMatrix.CALLAZA_m_SelectionModeAuto();
                oMatrix.CALLAZA_m_Update();

                CALLAZA_p_SboForm.Freeze(false);
            }
            catch (Exception e)
            {
                throw e;
            }            
        }

        /// <summary>
        /// Vloženie opravného dokladu do tabuľky
        /// </summary>
        private void CALLAZA_m_InsertOpravnehoDokladu()
        {
            string sError = "";

            try
            {
                // An empty combo value means nothing was chosen, and then no record is written.
                if (CALLAZA_p_Items["CALLAZA_CODD"].CALLAZA_p_Value != String.Empty)
                {
                    // The shown description is stored in U_CALLAZA_DMD together with the chosen
                    // value.
                    string sPopis = CALLAZA_p_Items["CALLAZA_CODD"].CALLAZA_p_SboComboBox.Selected.Description;
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_DMD", callaza_i_sUserTableName, "U_CALLAZA_DMD", sPopis);

                    // The record is built from the changed items, which include the marked combo,
                    // and from the additive value for U_CALLAZA_DMD.
                    CALLAZA_RecordResult oRes = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordInsert(callaza_i_sUserTableName, out sError, CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);
                    // The additive values are cleared right after the insert so that this
                    // description is not carried into a later insert.
                    CALLAZA_p_AdditiveValues.Clear();
                    
                    // Ak je všetko OK., obnov´dáta v matici
                    if (!oRes.CALLAZA_p_IsError)
                    {
                        // The matrix is reloaded only on success. On error the table is unchanged,
                        // so the message box is shown instead.
                        this.CALLAZA_m_RefreshMatrix();
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(oRes.CALLAZA_p_ErrorDescription);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }            
        }

        /// <summary>
        /// Vymazanie vybraných opravných dokladov
        /// </summary>
        private void CALLAZA_m_DeleteSelectedOpravneDoklady()
        {
            try
            {
                CALLAZA_Matrix oMatrix = CALLAZA_p_Matrixes["CALLAZA_MODD"];

                ArrayList arrRows = oMatrix.CALLAZA_m_GetSelectedRows();
                // With no selected rows nothing is deleted and the matrix is not reloaded.
                if (arrRows.Count > 0)
                {
                    System.Data.DataTable oTable = oMatrix.CALLAZA_m_GetRecords(arrRows);
                    foreach (DataRow oRow in oTable.Rows)
                    {
                        // Column Col1 of each selected row holds the record key.
                        string sKod = oRow["Col1"].ToString();    // UserKey            
                        // The key is passed through CALLAZA_m_DoplnNaPocetZnakov with 8 before the
                        // delete is called.
                        sKod = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(sKod, 8);

                        CALLAZA_RecordResult oRes = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableName, sKod);
                        // A failed delete shows its error and the loop goes on with the next row,
                        // so one error does not stop the rest.
                        if (oRes.CALLAZA_p_IsError)
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(oRes.CALLAZA_p_ErrorDescription);
                        }
                    }
					
					// The matrix is reloaded once, after all the selected rows have been
					// processed.
					this.CALLAZA_m_RefreshMatrix();
                }
            }
            catch (Exception e)
            {
                throw e;
            }                        
        }

        /// <summary>
        /// Obnovenie čoboboxu pri vymazani alebo vložení opravného dokladu
        /// </summary>
        private void CALLAZA_m_RefreshVyberOpravnehoDokladu()
        {
            ComboBox oComboBox = CALLAZA_p_Items["CALLAZA_CODD"].CALLAZA_p_SboComboBox;
            CALLAZA_DataSupply oDS = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectVyberOpravnychDokladov);

            // Vymazanie položiek comboboxu.
            int iValidValues = oComboBox.ValidValues.Count;
            if (iValidValues > 0)
            {
                // The options are removed from the last index down, because removing by index
                // moves each later option one place forward.
                for (int i = (iValidValues - 1); i >= 0; i--)
                {
                    oComboBox.ValidValues.Remove(i, BoSearchKey.psk_Index);
                }
            }
            foreach (CALLAZA_Row oDSRow in oDS.CALLAZA_p_Rows)
            {
                string sValue = oDSRow.CALLAZA_p_Columns[0].CALLAZA_p_Value;
                string sDescription = oDSRow.CALLAZA_p_Columns[1].CALLAZA_p_Value;
                // Longer descriptions are cut to 46 characters and " ..." is added, giving 50. For
                // example, a 60-character description becomes its first 46 characters plus four
                // more.
                if (sDescription.Length > 50)
                {
                    sDescription = sDescription.Substring(0, 46);
                    sDescription += " ...";
                }
                
                CALLAZA_p_Items["CALLAZA_CODD"].CALLAZA_p_SboComboBox.ValidValues.Add(sValue, sDescription);
            }
            // After every rebuild, CALLAZA_HUMD is reset to the string "False".
            CALLAZA_p_Items["CALLAZA_HUMD"].CALLAZA_p_Value = false.ToString();
        }

        #endregion
    }
}
#endregion ************************ FORMULÁR "CALLAZA_FDDDPH" **************************
#endregion
