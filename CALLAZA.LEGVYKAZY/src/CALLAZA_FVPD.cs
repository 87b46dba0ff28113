/*
 * Lets the user choose a month and a date range plus an account, then prints through
 * CALLAZA_TlacPenaznyDennik. On load, the year and month combos default to the previous month, and
 * CALLAZA_m_SetObdobie turns them into the first and last day of that month in the from/to fields.
 * The account combo is filled from query 1, and the form keeps that query's table so it can look
 * up the account later. Picking a year or month recomputes the range, while editing a date by hand
 * disables both combos. The print button checks the mandatory items, maps the chosen code to its
 * account and passes the dates, account and code to the print class.
 */
namespace CALLAZA.LEGVYKAZY
{
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using System.Data;

    using SAPbobsCOM;
    using SAPbouiCOM;

    using CALLAZA.Base;
    using CALLAZA.Base.Form;

    public class CALLAZA_FVPD : CALLAZA_Form
    {
        /// <summary>
        /// Rows of the account query, with columns Kod, Popis and Ucet. CALLAZA_m_LoadForm fills it
        /// and printing searches it by Kod, so printing relies on the load having run.
        /// </summary>
        private System.Data.DataTable callaza_i_dtUcty;
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// SQL text of query 1 from the form's XML source file, read once in the constructor.
        /// </summary>
        private string callaza_i_sSelectUcty = "";

        public CALLAZA_FVPD(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            callaza_i_sSelectUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);            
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
                return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }

        protected override void CALLAZA_m_FormLoadEvent()
        {                       
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            string callaza_l_sItemUID = pVal.ItemUID;
            // Picking a year or a month rebuilds the from/to dates from both combos.
            switch (callaza_l_sItemUID)
            {
                case "CALLAZA_CM":
                case "CALLAZA_CY":
                    CALLAZA_m_SetObdobie();
                    break;
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            string callaza_l_sItemUID = pVal.ItemUID;
            switch(callaza_l_sItemUID)
            {
                case "CALLAZA_BPRNT":
                    CALLAZA_m_PrintPenaznyDennik();
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            string callaza_l_sItemUID = pVal.ItemUID;
            switch(callaza_l_sItemUID)
            {
                case "CALLAZA_EDT":
                case "CALLAZA_EDF":                   
                    // Only a real edit of a date locks the period combos, so a later combo pick
                    // cannot replace a range typed by hand.
                    if (pVal.ItemChanged == true)
                    {
                        CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_SboItem.Enabled = false;
                        CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = false;
                    }                    
                    break;
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        private void CALLAZA_m_LoadForm()
        {
            string callaza_l_sMesiac = "";
            string callaza_l_sRok = "";
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                CALLAZA_p_SboForm.Mode = BoFormMode.fm_OK_MODE;
                // Year and month come from the same date one month back, so in January 2024 the
                // defaults are year "2023" and month "12".
                DateTime predchmesiac = DateTime.Today;
                predchmesiac = predchmesiac.AddMonths(-1);
                callaza_l_sMesiac = predchmesiac.Month.ToString();
                predchmesiac = DateTime.Today;
                predchmesiac = predchmesiac.AddMonths(-1);
                callaza_l_sRok = predchmesiac.Year.ToString();
                // Single-digit months get a leading zero ("3" becomes "03"), so the year-month-day
                // string built in CALLAZA_m_SetObdobie has eight characters.
                if (callaza_l_sMesiac.Length == 1)
                {
                    callaza_l_sMesiac = "0" + callaza_l_sMesiac;
                }
                CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_Value = callaza_l_sRok;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = callaza_l_sMesiac;

                // Must run after both combo values are set, because it reads them.
                CALLAZA_m_SetObdobie();
                callaza_i_dtUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectUcty);
                // Each row adds its Kod as the combo value and its Popis as the description.
                foreach (DataRow row in callaza_i_dtUcty.Rows)
                {
                    CALLAZA_p_Items["CALLAZA_CACC"].CALLAZA_p_SboComboBox.ValidValues.Add(row["Kod"].ToString(), row["Popis"].ToString());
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
                // Called before any date string is built or parsed.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                // The first day is year + month + "01", e.g. "2024" + "02" + "01" = "20240201",
                // which is converted before being written to the from field.
                string callaza_l_sRE = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value + "01");
                CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_Value = callaza_l_sRE;
                // DaysInMonth(2024, 2) gives 29, so the to field gets the converted "20240229";
                // leap years are handled by the framework.
                int callaza_l_nPocetDni = DateTime.DaysInMonth(int.Parse(CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_Value), int.Parse(CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value));
                callaza_l_sRE = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value + callaza_l_nPocetDni.ToString());
                CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_Value = callaza_l_sRE;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void CALLAZA_m_PrintPenaznyDennik()
        {
            try
            {
                string callaza_l_sErrMsg = "";
                // If the check fails, its error text is shown in a message box and nothing is
                // printed.
                if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_l_sErrMsg) == true)
                {
                    string callaza_l_sUcet = "";
                    // Single quotes in the code are doubled so the DataTable filter expression
                    // stays valid. Only the first matching row is used, and with no match the
                    // account stays empty.
                    DataRow[] rows = callaza_i_dtUcty.Select("Kod='" + (CALLAZA_p_Items["CALLAZA_CACC"].CALLAZA_p_Value ?? "").Replace("'", "''") + "'");
                    for (int i = 0; i < rows.Length; i++)
                    {
                        callaza_l_sUcet = rows[i]["Ucet"].ToString();
                        break;
                    }
                    // The loading message appears in the status bar before printing starts.
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    CALLAZA_TlacPenaznyDennik callaza_l_clsTlacPenaznyDennik = new CALLAZA_TlacPenaznyDennik(CALLAZA_p_Bussiness);
                    callaza_l_clsTlacPenaznyDennik.CALLAZA_m_TlacPenaznyDennik(CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_Value, CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_Value, callaza_l_sUcet, CALLAZA_p_Items["CALLAZA_CACC"].CALLAZA_p_Value);
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrMsg);
                }
            }            
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs after success, a failed check or an exception, so the status bar message
                // never stays behind.
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }
    }
}
