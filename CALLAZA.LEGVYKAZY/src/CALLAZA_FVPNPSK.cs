/*
 * Collects a reporting period and, when branches are enabled, a branch, then opens the
 * CALLAZA_FZPNPSK form with this form as its parent. A settings query supplies the default period
 * type, month or quarter, and year. CALLAZA_m_HandleCOB applies the period type by enabling either
 * the month or the quarter combo and making it mandatory. CALLAZA_m_SetObdobie then turns the year
 * plus the month or quarter into from/to dates. The computed dates and the chosen branch are kept
 * in fields and exposed through public getters. When the form is opened from CALLAZA_SAPMENU, that
 * menu's code selects the form title.
 */
namespace CALLAZA.LEGVYKAZY
{
    using System;
    using System.Windows.Forms;
    using System.Data;

    using SAPbobsCOM;
    using SAPbouiCOM;

    using CALLAZA.Base;
    using CALLAZA.Base.Form;

    public class CALLAZA_FVPNPSK : CALLAZA_Form
    {
        private CALLAZA_AddOn callaza_i_clsAddOn;

        /// <summary>
        /// Result of the settings query. Both the load and CALLAZA_m_HandleCOB apply its values
        /// only when it has exactly one row.
        /// </summary>
        private System.Data.DataTable callaza_i_dtNastavenia;
        private CALLAZA_SAPMENU _clsSAPMENU;

        private string callaza_i_sFormName = "CALLAZA_FVPNPSK";
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Empty unless the parent is CALLAZA_SAPMENU. "P" and "Z" pick the title; any other value
        /// leaves the title unchanged.
        /// </summary>
        private string _i_sFormMode = "";
        /// <summary>
        /// Converted values of the from/to fields, set only by the month and quarter period
        /// methods.
        /// </summary>
        private string callaza_i_sDatumOd = "";
        private string callaza_i_sDatumDo = "";
        /// <summary>
        /// Branch code, set only when the branch combo changes and empty until then.
        /// </summary>
        private string callaza_i_sPobocka = "";

        private string callaza_i_sSelectNastavenia = "";
        private string callaza_i_sSelectZoznamPobociek = "";


        public CALLAZA_FVPNPSK(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The parent is matched by its full type name before the cast, so any other parent
            // leaves the form mode empty.
            if (CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_SAPMENU")
            {
                _clsSAPMENU = (CALLAZA_SAPMENU)CALLAZA_p_ParentObject;
                _i_sFormMode = _clsSAPMENU.CALLAZA_p_KodCiselnika;
            }

            // Query 1 returns the default settings and query 2 the list used to fill the branch
            // combo.
            callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectZoznamPobociek = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);

        }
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
        public string CALLAZA_p_FormMode
        {
            get
            {
                return _i_sFormMode;
            }
        }
        public string CALLAZA_p_DatumOd
        {
            get
            {
                return callaza_i_sDatumOd;
            }
        }
        public string CALLAZA_p_DatumDo
        {
            get
            {
                return callaza_i_sDatumDo;
            }
        }
        public string CALLAZA_p_Pobocka
        {
            get
            {
                return callaza_i_sPobocka;
            }
        }

        protected override void CALLAZA_m_FormLoadEvent()
        {
            try
            {
                switch (_i_sFormMode)
                {
                    case "P":
                        CALLAZA_p_SboForm.Title = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FormLoadEvent_01");
                        break;
                    case "Z":
                        CALLAZA_p_SboForm.Title = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FormLoadEvent_02");
                        break;
                }
                CALLAZA_m_LoadForm();

                // The base load event can run twice, here and after the catch; an error in loading
                // is shown to the user.
                base.CALLAZA_m_FormLoadEvent();
            }
            catch (Exception ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            string callaza_l_sItemUID = pVal.ItemUID;

            // The handlers run only on a real change of value.
            if (pVal.ItemChanged == true)
            {
                switch (callaza_l_sItemUID)
                {
                    case "CALLAZA_COB":
                        CALLAZA_m_HandleCOB();
                        break;
                    case "CALLAZA_CM":
                    // Changing the year, month or quarter recomputes the dates.
                    case "CALLAZA_CS":
                    case "CALLAZA_CR":
                        CALLAZA_m_SetObdobie();
                        break;
                    case "CALLAZA_CPOB":
                        callaza_i_sPobocka = CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_Value;
                        break;
                }
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            string callaza_l_sItemUID = pVal.ItemUID;
            switch (callaza_l_sItemUID)
            {
                case "CALLAZA_BGZ":
                    // Fills callaza_i_sErrMsg when a mandatory item is empty. Whether the month or
                    // the quarter is mandatory was set in CALLAZA_m_HandleCOB.
                    if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_i_sErrMsg) == true)
                    {
                        // The new form gets this form as its parent object.
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZPNPSK", this);
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    }
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
                
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                CALLAZA_p_SboForm.Mode = BoFormMode.fm_OK_MODE;

                callaza_i_dtNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectNastavenia);
                // With zero rows or several rows, no default period type is set.
                if (callaza_i_dtNastavenia.Rows.Count == 1)
                {
                    DataRow callaza_l_rNastavenia = callaza_i_dtNastavenia.Rows[0];
                    CALLAZA_p_Items["CALLAZA_COB"].CALLAZA_p_Value = callaza_l_rNastavenia["CALLAZA_COB"].ToString();
                }

                // Both period combos start disabled. CALLAZA_m_HandleCOB enables the one matching
                // the type, and with no type both stay disabled.
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = false;

                // The year is set before the handler, so the current year always wins over the year
                // from the settings row and the dates follow it; the first four characters of the
                // SQL date are the year.
                CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false).Substring(0, 4);
                // Applies the period type just taken from the settings and computes the dates.
                CALLAZA_m_HandleCOB();

                if (CALLAZA_p_Bussiness.CALLAZA_m_EnableBranches() == true)
                {
                    CALLAZA_p_Items["CALLAZA_LPOB"].CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_SboItem.Visible = true;
                    // A blank entry is added before the query values so the user can leave the
                    // branch unchosen.
                    CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_SboComboBox.ValidValues.Add("", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "ComboBox", "ValidValues_01"));
                    // Fills the branch combo from query 2 after the blank entry.
                    CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamPobociek, false);
                }
                else
                {
                    CALLAZA_p_Items["CALLAZA_LPOB"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_SboItem.Visible = false;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void CALLAZA_m_SetObdobie()
        {
            try
            {
                // Dates are built only when a year is set together with a month or a quarter. If
                // both a month and a quarter are set, the quarter wins.
                if (CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value != "")
                {
                    if (CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value != "" || CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value != "")
                    {
                        if (CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value != "")
                        {
                            CALLAZA_m_SetKvartalneObdobie();
                        }
                        else if (CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value != "")
                        {
                            CALLAZA_m_SetMesacneObdobie();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void CALLAZA_m_SetMesacneObdobie()
        {
            try
            {
                string callaza_l_sRE;
                // For year "2024" and month "02", days = 29, from = "20240201" and to =
                // "20240229". The month is appended as is, so it must be two characters to give an
                // eight-character date.
                int callaza_l_nPocetDni = DateTime.DaysInMonth(int.Parse(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value), int.Parse(CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value));
                callaza_l_sRE = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value + "01");
                CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value = callaza_l_sRE;
                // Stores the field's converted value, which the public getter returns.
                callaza_i_sDatumOd = CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_ValueConverted;
                callaza_l_sRE = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value + callaza_l_nPocetDni.ToString());
                CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value = callaza_l_sRE;
                callaza_i_sDatumDo = CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_ValueConverted;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void CALLAZA_m_SetKvartalneObdobie()
        {
            try
            {
                string callaza_l_sPrefix = "";
                string callaza_l_sRE;
                int callaza_l_nQuarter = int.Parse(CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value);
                // Quarter 3 gives last month 9 and first month 7.
                int callaza_l_nQuarterLastMonth = callaza_l_nQuarter * 3;
                int callaza_l_nQuarterFirstMonth = callaza_l_nQuarterLastMonth - 2;
                // Quarter 4's months 10 to 12 already have two digits, while quarters 1 to 3 get a
                // "0", e.g. "07" and "09".
                if (callaza_l_nQuarter < 4)
                {
                    callaza_l_sPrefix = "0";
                }
                // Days are counted in the quarter's last month (30 for September), so quarter 3 of
                // 2024 becomes "20240701" to "20240930".
                int callaza_l_nPocetDni = DateTime.DaysInMonth(int.Parse(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value), callaza_l_nQuarterLastMonth);

                callaza_l_sRE = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + callaza_l_sPrefix + callaza_l_nQuarterFirstMonth.ToString() + "01");
                CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value = callaza_l_sRE;
                callaza_i_sDatumOd = CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_ValueConverted;
                callaza_l_sRE = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + callaza_l_sPrefix + callaza_l_nQuarterLastMonth.ToString() + callaza_l_nPocetDni.ToString());
                CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value = callaza_l_sRE;
                callaza_i_sDatumDo = CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_ValueConverted;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void CALLAZA_m_HandleCOB()
        {
            // "M" means month and "Q" quarter. Any other value leaves both combos as they are and
            // clears the dates below, because the period value stays empty.
            string callaza_l_sPeriodType = CALLAZA_p_Items["CALLAZA_COB"].CALLAZA_p_Value;
            string callaza_l_sPeriodValue = "";
            if (callaza_i_dtNastavenia.Rows.Count == 1)
            {
                DataRow callaza_l_rNastavenia = callaza_i_dtNastavenia.Rows[0];
                if (callaza_l_sPeriodType == "M")
                {
                    callaza_l_sPeriodValue = callaza_l_rNastavenia["CALLAZA_CM"].ToString();
                }
                else if (callaza_l_sPeriodType == "Q")
                {
                    callaza_l_sPeriodValue = callaza_l_rNastavenia["CALLAZA_CS"].ToString();
                }
                // The settings year only fills an empty year, so a year already in the combo is
                // kept.
                if (CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value == "")
                {
                    CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value = callaza_l_rNastavenia["CALLAZA_CR"].ToString();
                }
            }

            if (callaza_l_sPeriodType == "M")                                  //Mesacne obdobie
            {
                // Clearing the quarter stops CALLAZA_m_SetObdobie from preferring it over the
                // month.
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value = string.Empty;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = false;
                // Switching the mandatory flag means the later mandatory check requires only the
                // active combo.
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Mandatory = false;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = callaza_l_sPeriodValue;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = true;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Mandatory = true;
            }
            else if (callaza_l_sPeriodType == "Q")                            //Kvartalne obdobie
            {
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = string.Empty;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Mandatory = false;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value = callaza_l_sPeriodValue;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = true;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Mandatory = true;
            }

            // With no default from the settings, the dates are cleared, and the user's later pick
            // of a month or quarter recomputes them through the combo handler.
            if (callaza_l_sPeriodValue != "")
            {
                CALLAZA_m_SetObdobie();
            }
            else
            {
                CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value = string.Empty;
                CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value = string.Empty;
            }
        }
    }
}
