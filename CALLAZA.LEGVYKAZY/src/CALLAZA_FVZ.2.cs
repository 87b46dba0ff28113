/*
 * Lists registration numbers (ICO) in a matrix so the user can pick one for the CALLAZA_FVSK2007
 * form that opened it. Two queries are read from the form's SQL file, and callaza_parameter1 in
 * both is filled with the add-on's CLCEx value at construction. On load the parent's CALLAZA_p_ICO
 * chooses between them: "*" runs the unfiltered query, and any other value fills
 * callaza_parameter2 of the filtered one. Pressing item 1 or double-clicking the matrix copies
 * column V_0 of the first selected row into the parent's CALLAZA_EICO item, and a double-click
 * also closes the form.
 */
using SAPbouiCOM;
using CALLAZA.Base.Form;
using System;
using System.Collections;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FVZ : CALLAZA_Form
    {
        // Poslane objekty z predosleho okna
        private CALLAZA_FVSK2007 callaza_i_clsFVSK2007 = null;

        /// <summary>
        /// The parent reference and both queries are prepared here, so the load event only has to
        /// choose a query and fill in the ICO.
        /// </summary>
        public CALLAZA_FVZ(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_sSelectVyberICOLike = "";
            this.callaza_i_sSelectVyberICOAll = "";

            this.callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Nastavenie parent form objektov
            CALLAZA_m_SettingParentForms();

            // Pomocou XMLka lamem query, aby sme pracovali v MDB (master database)
            CALLAZA_m_SettingFormSelects();
        }

        private void CALLAZA_m_SettingParentForms()
        {
            // Any parent other than CALLAZA_FVSK2007 leaves the reference null, the matrix stays
            // empty, and a pick is not written anywhere.
            if (CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FVSK2007")
            {
                callaza_i_clsFVSK2007 = (CALLAZA_FVSK2007)CALLAZA_p_ParentObject;
            }
        }

        private void CALLAZA_m_SettingFormSelects()
        {
            // Nastavenie query na vybrane kriteria
            callaza_i_sSelectVyberICOLike = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 0);
            // Query 0 takes the ICO filter through callaza_parameter2; query 1 has no such
            // placeholder and lists all rows.
            callaza_i_sSelectVyberICOAll = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);

            //doplnenie CLCEx s runtime parametrom
            callaza_i_sSelectVyberICOLike = callaza_i_sSelectVyberICOLike.Replace("callaza_parameter1", this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx);
            callaza_i_sSelectVyberICOAll  = callaza_i_sSelectVyberICOAll.Replace("callaza_parameter1", this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx);
        }

        // Property
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return this.callaza_i_clsAddOn;
            }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }

        public CALLAZA_FVSK2007 CALLAZA_p_ParentFormFVSK2007
        {
            get
            {
                return callaza_i_clsFVSK2007;
            }
        }

        // Eventy
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID == "1")
            {
                // Vyber ICO do formulara FVSK_XX
                CALLAZA_m_VyberICO();
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID == "CALLAZA_MX")
            {
                // Vyber ICO do formulara FVSK_XX
                CALLAZA_m_VyberICO();
                // Only the double-click path closes the form here, after the value has been
                // written.
                CALLAZA_p_SboForm.Close();
            }

            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        // Metody
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_Matrix callaza_clsMatrix = CALLAZA_p_Matrixes.get_Item("CALLAZA_MX");

                if (CALLAZA_p_ParentFormFVSK2007 != null)
                {
                    // Naplnenie matrixu vysledkami
                    if (CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_ICO.Equals("*"))
                    {
                        callaza_clsMatrix.CALLAZA_m_SetMatrixFromDataSupply(callaza_i_sSelectVyberICOAll);
                    }
                    else
                    {
                        // The result is stored back into the field, so callaza_parameter2 is
                        // filled only on the first load of this instance.
                        callaza_i_sSelectVyberICOLike = callaza_i_sSelectVyberICOLike.Replace("callaza_parameter2", CALLAZA_m_SqlLiteral(CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_ICO));
                        callaza_clsMatrix.CALLAZA_m_SetMatrixFromDataSupply(callaza_i_sSelectVyberICOLike);
                    }
                }

                // Nastavenie selectovania riadkov v matrixe
                callaza_clsMatrix.CALLAZA_m_SelectionModeAuto();
                callaza_clsMatrix.CALLAZA_m_Update();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Doubles every single quote so the ICO stays inside a SQL string literal: AB'C becomes
        /// AB''C, and null is returned unchanged.
        /// </summary>
        private static string CALLAZA_m_SqlLiteral(string callaza_a_sValue)
        {
            return callaza_a_sValue == null ? callaza_a_sValue : callaza_a_sValue.Replace("'", "''");
        }

        private void CALLAZA_m_VyberICO()
        {
            try
            {
                CALLAZA_Matrix callaza_clsMatrix = CALLAZA_p_Matrixes.get_Item("CALLAZA_MX");

                ArrayList arSelectedRows = callaza_clsMatrix.CALLAZA_m_GetSelectedRows();

                // With no row selected nothing is written; with several selected, only the first
                // entry returned by CALLAZA_m_GetSelectedRows is used.
                if (arSelectedRows.Count > 0)
                {
                    // Column V_0 is the one holding the registration number that is written into
                    // the parent's CALLAZA_EICO field.
                    string sICO = callaza_clsMatrix.CALLAZA_m_GetCellValue("V_0", (int)arSelectedRows[0]);

                    if (callaza_i_clsFVSK2007 != null)
                    {
                        // The picked text goes into the CALLAZA_p_Value of the parent's
                        // CALLAZA_EICO item exactly as read from the cell.
                        callaza_i_clsFVSK2007.CALLAZA_p_Items.get_Item("CALLAZA_EICO").CALLAZA_p_Value = sICO;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
