/*
 * Lists company IDs in the matrix CALLAZA_MX and writes the chosen one into the CALLAZA_EICO field
 * of a CALLAZA_FVSK2007 parent. Queries 0 and 1 from the form's SQL file are loaded at
 * construction, with parameter1 filled from the add-on. At load, query 1 is used when the parent's
 * ID is "*". Otherwise the parent's ID goes into parameter2 of query 0. The OK button and a
 * double-click on the matrix both copy the first selected row's V_0 value to the parent; the
 * double-click also closes the dialog.
 */
using System;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Dialog for picking a company ID for CALLAZA_FVSK2007; the chosen value goes into that form's
    /// CALLAZA_EICO field.
    /// </summary>
    public class CALLAZA_FVZ : CALLAZA_Form
    {
        private CALLAZA_FVSK2007 callaza_i_clsFVSK2007 = null;
        private CALLAZA_AddOn callaza_i_clsAddOn;

        /// <summary>
        /// Query 0 is used when the parent's ID is anything other than "*". Query 1 is used when it
        /// is "*".
        /// </summary>
        private string callaza_i_sSelectVyberICOLike = "";
        private string callaza_i_sSelectVyberICOAll = "";

        public CALLAZA_FVZ(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The parent must be resolved here, because CALLAZA_m_LoadForm reads the parent's
            // CALLAZA_p_ICO.
            CALLAZA_m_SettingParentForms();
            CALLAZA_m_SettingFormSelects();
        }

        private void CALLAZA_m_SettingParentForms()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FVSK2007":
                        callaza_i_clsFVSK2007 = (CALLAZA_FVSK2007)CALLAZA_p_ParentObject;
                        break;
                }
            }
        }

        private void CALLAZA_m_SettingFormSelects()
        {
            // Queries are picked by their index in the SQL source file: 0 for the filtered list
            // and 1 for the full list.
            callaza_i_sSelectVyberICOLike = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 0);
            callaza_i_sSelectVyberICOAll = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
        
            // Both queries take CALLAZA_p_CLCEx as parameter1; parameter2 of the filtered one is
            // filled at load.
            callaza_i_sSelectVyberICOLike = callaza_i_sSelectVyberICOLike.Replace("callaza_parameter1", CALLAZA_p_AddOn.CALLAZA_p_CLCEx);
            callaza_i_sSelectVyberICOAll = callaza_i_sSelectVyberICOAll.Replace("callaza_parameter1", CALLAZA_p_AddOn.CALLAZA_p_CLCEx);
        }

        public CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; } }

        public CALLAZA_FVSK2007 CALLAZA_p_ParentFormFVSK2007 { get { return callaza_i_clsFVSK2007; } }

        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            string loc_sUID = pVal.ItemUID;

            switch (loc_sUID)
            {
                // Copies the selection to the parent. With no row selected, the parent's field is
                // left as it was.
                case "1":// na buttone "OK"
                    CALLAZA_m_VyberICO();
                    break;

                default:
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            string loc_sUID = pVal.ItemUID;

            switch (loc_sUID)
            {
                // A double-click writes the selected ID and closes the dialog without needing OK.
                case "CALLAZA_MX":
                    CALLAZA_m_VyberICO();
                    CALLAZA_p_SboForm.Close();
                    break;


                default:
                    break;
            }

            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_Matrix callaza_loc_matrixVYBER_ICO = CALLAZA_p_Matrixes["CALLAZA_MX"];

                if (CALLAZA_p_ParentFormFVSK2007 != null)
                {
                    // With no CALLAZA_FVSK2007 parent, neither query runs and the matrix is only
                    // set to auto selection.
                    if (CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_ICO.Equals("*"))
                    {
                        callaza_loc_matrixVYBER_ICO.CALLAZA_m_SetMatrixFromDataSupply(callaza_i_sSelectVyberICOAll);
                    }
                    else
                    {
                        // Single quotes in the parent's ID are doubled so that it can sit inside a
                        // SQL string literal. For example, a'b becomes a''b. The replacement is
                        // made in the field, which holds only for the first load.
                        callaza_i_sSelectVyberICOLike = callaza_i_sSelectVyberICOLike.Replace("callaza_parameter2", CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_ICO.Replace("'", "''"));
                        callaza_loc_matrixVYBER_ICO.CALLAZA_m_SetMatrixFromDataSupply(callaza_i_sSelectVyberICOLike);
                    }
                }

                // Automatic selection lets the user highlight a row that CALLAZA_m_VyberICO then
                // reads.
                callaza_loc_matrixVYBER_ICO.CALLAZA_m_SelectionModeAuto();
                callaza_loc_matrixVYBER_ICO.CALLAZA_m_Update();
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
        }

        private void CALLAZA_m_VyberICO()
        {
            try
            {
                CALLAZA_Matrix callaza_loc_matrixVYBER_ICO = CALLAZA_p_Matrixes["CALLAZA_MX"];
                // Only the first entry of the selected rows is used, even if several rows are
                // selected.
                System.Collections.ArrayList callaza_loc_aRowsSelected = callaza_loc_matrixVYBER_ICO.CALLAZA_m_GetSelectedRows();
                if (callaza_loc_aRowsSelected.Count > 0)
                {
                   // V_0 is the matrix column read as the ID.
                   string callaza_loc_sICO = callaza_loc_matrixVYBER_ICO.CALLAZA_m_GetCellValue("V_0", (int)callaza_loc_aRowsSelected[0]);

                    // Without a parent the value is read but not written anywhere.
                    if (callaza_i_clsFVSK2007 != null)
                    {
                        callaza_i_clsFVSK2007.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = callaza_loc_sICO;
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

    }
}
