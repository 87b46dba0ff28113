/*
 * Lets the user enter a from-account and a to-account and hands that range to the form that opened
 * the dialog, so the parent can mark the accounts in it. At load, the parent is identified by its
 * exact type name and its account-number setting is copied. That setting picks the column that
 * both choose-from-list fields use (AccntntCod for "2", AcctCode otherwise). Choosing from either
 * list writes the first selected row's value back into that field. The OK button passes both
 * values with "x" to the parent's CALLAZA_m_OznacenieUctov and then closes the dialog.
 */
using System;
using CALLAZA.Base;
using SAPbouiCOM;
using SAPbobsCOM;
using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Dialog for marking an account range on the opening form, which must be CALLAZA_FHK or
    /// CALLAZA_FS; with any other parent, OK only closes the dialog.
    /// </summary>
    public class CALLAZA_FVU : CALLAZA_Form
    {
        /// <summary>
        /// At most one of these two fields is set, by CALLAZA_m_SettingParentForms. The OK handler
        /// checks CALLAZA_FHK first.
        /// </summary>
        private CALLAZA_FHK callaza_i_clsFHK = null;
        private CALLAZA_FS callaza_i_clsFS = null;
        private CALLAZA_AddOn callaza_i_clsAddOn;
        private string callaza_i_sErrMsg = String.Empty;
        /// <summary>
        /// Copied from the parent at load. "2" selects the AccntntCod column for both the list
        /// setup and the selection read-back. Any other value, including the initial empty string
        /// when there is no known parent, selects AcctCode.
        /// </summary>
        private string callaza_i_sVyberCislaUctov = "";

        public CALLAZA_FVU(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            CALLAZA_m_SettingFormSelects();
        }

        /// <summary>
        /// The match uses the full type name, so only these two exact classes are recognised. Any
        /// other parent leaves both parent fields null and the column setting empty.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FHK":
                        callaza_i_clsFHK = (CALLAZA_FHK)CALLAZA_p_ParentObject;
                        callaza_i_sVyberCislaUctov = callaza_i_clsFHK.CALLAZA_p_VyberCislaUctov;
                        break;

                    case "CALLAZA.LEGVYKAZY.CALLAZA_FS":
                        callaza_i_clsFS = (CALLAZA_FS)CALLAZA_p_ParentObject;
                        callaza_i_sVyberCislaUctov = callaza_i_clsFS.CALLAZA_p_VyberCislaUctov;
                        break;

                    default:
                        break;
                }
            }
        }

        private void CALLAZA_m_SettingFormSelects()
        {
        }

        public CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; } }

        /// <summary>
        /// These are write-only setters that fill the from-field and to-field directly. They let
        /// code holding this dialog preset the range.
        /// </summary>
        public string CALLAZA_p_UcetOd { set { CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value = value; } }
        public string CALLAZA_p_UcetDo { set { CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value = value; } }

        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            string loc_sItemUID = pVal.ItemUID;

            switch (loc_sItemUID)
            {
                case "CALLAZA_EOD":
                case "CALLAZA_EDO":
                    // The column must match the one set for CFL1 and CFL2 in CALLAZA_m_LoadForm,
                    // or GetValue asks the selection for a column it lacks.
                    CALLAZA_m_HandleChooseFromList(ref pVal,(callaza_i_sVyberCislaUctov == "2" ? "AccntntCod" : "AcctCode"), "", "", "", "");
                    break;
            }

            base.CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            string loc_sUID = pVal.ItemUID;

            switch (loc_sUID)
            {
                // The values are read as they stand when OK is pressed, with no check. Either
                // field may still be empty.
                case "CALLAZA_BOK":
                    if (callaza_i_clsFHK != null)
                    {
                        callaza_i_clsFHK.CALLAZA_m_OznacenieUctov(CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value, CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value, "x");
                    }
                    else if (callaza_i_clsFS != null)
                    {
                        callaza_i_clsFS.CALLAZA_m_OznacenieUctov(CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value, CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value, "x");
                    }

                    // The dialog closes whether or not a parent received the range.
                    CALLAZA_p_SboForm.Close();
                    break;

                default:
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // The parent must be resolved before the lists are configured, because both lists
                // read callaza_i_sVyberCislaUctov.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                CALLAZA_m_SettingParentForms();
                // Each field gets its own list (CFL1, CFL2) with the same column and the condition
                // Postable co_EQUAL "Y".
                CALLAZA_m_SetCFL_Item(CALLAZA_p_SboForm, "CALLAZA_EOD", "CFL1", "1", (callaza_i_sVyberCislaUctov == "2" ? "AccntntCod" : "AcctCode"), BoConditionOperation.co_EQUAL, "Postable", "Y");
                CALLAZA_m_SetCFL_Item(CALLAZA_p_SboForm, "CALLAZA_EDO", "CFL2", "1", (callaza_i_sVyberCislaUctov == "2" ? "AccntntCod" : "AcctCode"), BoConditionOperation.co_EQUAL, "Postable", "Y");

                CALLAZA_m_ModeOk();
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Column1 fills the item that raised the event. Column2 and Column3, with their target
        /// items, are optional; empty strings skip them. This form passes only Column1.
        /// </summary>
        private void CALLAZA_m_HandleChooseFromList(ref ItemEvent pVal, string callaza_loc_sColumn1, string callaza_loc_sColumn2, string callaza_loc_sColumn3, string callaza_a_sItem2, string callaza_a_sItem3)
        {
            try
            {
                // SelectedObjects is null when nothing was chosen, for example when the list was
                // cancelled. In that case the field is left unchanged. Only row 0 of the selection
                // is read.
                IDataTable callaza_loc_dtSelected = ((IChooseFromListEvent)pVal).SelectedObjects;

                if (callaza_loc_dtSelected != null)
                {
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted = Convert.ToString(callaza_loc_dtSelected.GetValue(callaza_loc_sColumn1, 0));
                    // Column3 is used only together with Column2. If just Column2 is given, the
                    // third item is written with an empty string.
                    if (callaza_loc_sColumn2 != "" & callaza_loc_sColumn3 != "")
                    {
                        CALLAZA_m_NaplnItemy(Convert.ToString(callaza_loc_dtSelected.GetValue(callaza_loc_sColumn2, 0)), Convert.ToString(callaza_loc_dtSelected.GetValue(callaza_loc_sColumn3, 0)), callaza_a_sItem2, callaza_a_sItem3);
                    }
                    else if (callaza_loc_sColumn2 != "")
                    {
                        CALLAZA_m_NaplnItemy(Convert.ToString(callaza_loc_dtSelected.GetValue(callaza_loc_sColumn2, 0)), "", callaza_a_sItem2, callaza_a_sItem3);
                    }
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// An empty item name skips that write, so a caller can fill one extra item, both, or none.
        /// </summary>
        private void CALLAZA_m_NaplnItemy(string callaza_a_sValue2, string callaza_a_sValue3, string callaza_a_sItem2, string callaza_a_sItem3)
        {
            try
            {
                if (callaza_a_sItem2 != "")
                {
                    CALLAZA_p_Items[callaza_a_sItem2].CALLAZA_p_ValueConverted = callaza_a_sValue2;
                }

                if (callaza_a_sItem3 != "")
                {
                    CALLAZA_p_Items[callaza_a_sItem3].CALLAZA_p_ValueConverted = callaza_a_sValue3;
                }
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
        }
    }
}
