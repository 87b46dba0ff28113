/*
 * Lets the user pick a year and month, fills a date range from them and prints for a chosen
 * account through CALLAZA_TlacPenaznyDennik. The constructor reads the account query.
 * CALLAZA_m_LoadForm presets CALLAZA_CY and CALLAZA_CM to the previous month, derives CALLAZA_EDF
 * and CALLAZA_EDT through CALLAZA_m_SetObdobie, and fills CALLAZA_CACC from the query result. That
 * result is cached in callaza_i_dtUcty, so the load must run before CALLAZA_BPRNT is pressed.
 * Typing a date by hand disables both period combos.
 */
using System;
using System.Data;
using System.Linq;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;
using System.Windows.Forms;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FVPD : CALLAZA_Form
    {
        public CALLAZA_FVPD(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sSelectUcty = string.Empty;
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The account query is read once here, as entry 1 of the form's SQL source file, and
            // is only run later in CALLAZA_m_LoadForm.
            callaza_i_sSelectUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
        }

        #region Properties
        /// <summary>
        /// CALLAZA_AddOn property.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// CALLAZA_Bussiness property.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }
        #endregion  // Properties

        #region Events
        /// <summary>
        /// Form Load event.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        #endregion // Events

        #region CallBackEvents
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            string m_sItemUID = pVal.ItemUID;
            switch (m_sItemUID)
            {
                // A change to either CALLAZA_CM or CALLAZA_CY rebuilds both dates from the pair,
                // so both combos must hold numeric values at that point.
                case "CALLAZA_CM":
                    CALLAZA_m_SetObdobie();
                    break;
                case "CALLAZA_CY":
                    CALLAZA_m_SetObdobie();
                    break;
                default: break;
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BPRNT":
                    CALLAZA_m_PrintPenaznyDennik();
                    break;
                default: break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            string m_sItemUID = pVal.ItemUID;
            switch (m_sItemUID)
            {
                case "CALLAZA_EDT":
                case "CALLAZA_EDF":
                    // After a date is typed by hand, both combos are disabled so that no later
                    // combo selection can overwrite the typed range; nothing in this form enables
                    // them again.
                    if (pVal.ItemChanged)
                    {
                        CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_SboItem.Enabled = false;
                        CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = false;
                    }
                    break;
                default: break;
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion // CallBackEvents

        #region Private methods
        /// <summary>
        /// Loads the form.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            string m_sObdobie = string.Empty;
            string m_sRok = string.Empty;

            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                CALLAZA_p_SboForm.Mode = BoFormMode.fm_UPDATE_MODE;

                // The preset is the month before today, so a day in January of year Y gives month
                // 12 and year Y-1; both values are taken from the same shifted date.
                DateTime m_dDatum = DateTime.Today;
                m_dDatum = m_dDatum.AddMonths(-1);
                m_sObdobie = m_dDatum.Month.ToString();
                m_dDatum = DateTime.Today;
                m_dDatum = m_dDatum.AddMonths(-1);
                m_sRok = m_dDatum.Year.ToString();

                // Padding to two digits keeps the yyyyMMdd string built in CALLAZA_m_SetObdobie at
                // eight characters; for example, month 3 becomes "03".
                if (m_sObdobie.Length == 1)
                    m_sObdobie = "0" + m_sObdobie;

                CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_Value = m_sRok;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = m_sObdobie;

                CALLAZA_m_SetObdobie();

                // The table stays in a field because CALLAZA_m_PrintPenaznyDennik later looks up
                // the Ucet column for the chosen Kod in it.
                callaza_i_dtUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectUcty);
                foreach (DataRow m_dr in callaza_i_dtUcty.Rows)
                {
                    // Each row adds Kod as the combo value and Popis as its description, so the
                    // value saved in CALLAZA_CACC is a Kod.
                    CALLAZA_p_Items["CALLAZA_CACC"].CALLAZA_p_SboComboBox.ValidValues.Add(m_dr["Kod"].ToString(), m_dr["Popis"].ToString());
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }
        /// <summary>
        /// Nastavuje datum od/do na zaklade roku/mesiaca
        /// </summary>
        private void CALLAZA_m_SetObdobie()
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                // Year, month and day "01" are joined into yyyyMMdd before conversion; for
                // example, year 2024 and month 02 give 20240201.
                string m_sDatum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value + "01");
                CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_Value = m_sDatum;

                int m_iDatumDay;
                // int.Parse throws on an empty or non-numeric combo value, and that exception goes
                // on to the caller. For year 2024 and month 02, DaysInMonth returns 29.
                m_iDatumDay = DateTime.DaysInMonth(int.Parse(CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_Value), int.Parse(CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value));
                // The day count, always 28 to 31, is appended as two digits, so the earlier
                // example gives 20240229 as the last day.
                m_sDatum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value + m_iDatumDay);
                CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_Value = m_sDatum;
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }
        private void CALLAZA_m_PrintPenaznyDennik()
        {
            try
            {
                string m_sErrMessage;
                //test mandatory items
                if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out m_sErrMessage))
                {
                    string m_Ucet = "";
                    // Only the first row matching the selected Kod supplies Ucet. With no match,
                    // m_Ucet stays empty and the print still runs with it.
                    DataRow[] m_dr = callaza_i_dtUcty.Select("Kod='" + CALLAZA_p_Items["CALLAZA_CACC"].CALLAZA_p_Value + "'");
                    for (int i = 0; i < m_dr.Length; i++) { m_Ucet = m_dr[i]["Ucet"].ToString(); break; }

                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"),
                                             BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    CALLAZA_TlacPenaznyDennik m_clsTlacPenaznyDennik = new CALLAZA_TlacPenaznyDennik(CALLAZA_p_Bussiness);
                    // The print gets the date values as they stand in CALLAZA_EDF and CALLAZA_EDT,
                    // plus the looked-up account and the selected code.
                    m_clsTlacPenaznyDennik.CALLAZA_m_TlacPenaznyDennik(CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_Value, CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_Value, m_Ucet, CALLAZA_p_Items["CALLAZA_CACC"].CALLAZA_p_Value);
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(m_sErrMessage, 1, "", "", "");
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                // The status text set before printing is cleared here whether the print succeeds
                // or throws.
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }
        #endregion // Private methods
    }
}
