/*
 * Collects a reporting period and an optional branch, then opens CALLAZA_FZPNPSK with this form as
 * its parent. CALLAZA_FZPNPSK can read the chosen dates and branch through the public properties.
 * The constructor takes the form mode from a CALLAZA_SAPMENU parent and reads two queries. The
 * load fetches a settings table and presets CALLAZA_COB and the year in CALLAZA_CR.
 * CALLAZA_m_HandleCOB then enables either the month combo CALLAZA_CM or the quarter combo
 * CALLAZA_CS, with defaults from the settings. CALLAZA_m_SetObdobie turns year plus month or
 * quarter into CALLAZA_EOD and CALLAZA_EDO and stores their converted values in the fields behind
 * the properties. CALLAZA_m_HandleCOB reads callaza_i_dtNastavenia, so the load has to fill it
 * first.
 */
using System;
using System.Data;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.DataSupply;
using System.Windows.Forms;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FVPNPSK : CALLAZA_Form
    {
        #region Fields
        /// <summary>
        /// Used as the section key when the title texts are looked up in CALLAZA_m_FormLoadEvent.
        /// </summary>
        private string callaza_i_sFormName = "CALLAZA_FVPNPSK";
        /// <summary>
        /// Filled by the mandatory-item test and shown in a message box when that test fails.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        #endregion  // Fields

        public CALLAZA_FVPNPSK(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Everything starts empty, so the date and branch properties return "" until a period
            // or branch is chosen.
            _i_sFormMode = "";
            callaza_i_sDatumOd = "";
            callaza_i_sDatumDo = "";
            callaza_i_sPobocka = "";

            callaza_i_sSelectNastavenia = "";
            callaza_i_sSelectZoznamPobociek = "";

            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The form mode comes from the parent only when it was opened from CALLAZA_SAPMENU;
            // from any other parent the mode stays empty and the title is left unchanged.
            if (CALLAZA_p_ParentObject != null)
                if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_SAPMENU")
                {
                    _clsSAPMENU = (CALLAZA_SAPMENU)CALLAZA_p_ParentObject;
                    _i_sFormMode = _clsSAPMENU.CALLAZA_p_KodCiselnika;
                }

            // Entry 1 is the settings query and entry 2 is the branch list; both are run only in
            // CALLAZA_m_LoadForm.
            callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectZoznamPobociek = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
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
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// FormMode property.
        /// </summary>
        public string CALLAZA_p_FormMode
        {
            get { return _i_sFormMode; }
        }

        /// <summary>
        /// Datum od property.
        /// </summary>
        public string CALLAZA_p_DatumOd
        {
            get { return callaza_i_sDatumOd; }
        }

        /// <summary>
        /// Datum do property.
        /// </summary>
        public string CALLAZA_p_DatumDo
        {
            get { return callaza_i_sDatumDo; }
        }

        /// <summary>
        /// Pobocka property.
        /// </summary>
        public string CALLAZA_p_Pobocka
        {
            get { return callaza_i_sPobocka; }
        }
        #endregion  // Properties

        #region Events
        /// <summary>
        /// Form Load event.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            try
            {
                // Modes "P" and "Z" each pick their own title text from the language texts.
                switch (_i_sFormMode)
                {
                    case "P":
                        CALLAZA_p_SboForm.Title = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FormLoadEvent_01");
                        break;
                    case "Z":
                        CALLAZA_p_SboForm.Title = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FormLoadEvent_02");
                        break;
                    default:
                        break;
                }
                CALLAZA_m_LoadForm();
                base.CALLAZA_m_FormLoadEvent();
            }
            catch (Exception exc)
            {
                // A failure in the load is shown to the user in a message box instead of being
                // passed on.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
            }
            base.CALLAZA_m_FormLoadEvent();
        }
        #endregion // Events

        #region CallBackEvents
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Nothing is recomputed unless the selected value actually changed.
            if (pVal.ItemChanged)
            {
                switch (pVal.ItemUID)
                {
                    // Switching CALLAZA_COB resets the newly active combo to its settings default
                    // instead of keeping the user's earlier choice.
                    case "CALLAZA_COB":
                        CALLAZA_m_HandleCOB();
                        break;
                    // A change of month, quarter or year recomputes the date range.
                    case "CALLAZA_CM":
                    case "CALLAZA_CS":
                    case "CALLAZA_CR":
                        CALLAZA_m_SetObdobie();
                        break;
                    case "CALLAZA_CPOB":
                        // The chosen branch is kept in a field because the report generation
                        // screen reads it through CALLAZA_p_Pobocka; an empty value means no
                        // branch filter.
                        callaza_i_sPobocka = CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_Value;
                        break;
                    default:
                        break;
                }
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BGZ":
                    // Which of CALLAZA_CM and CALLAZA_CS counts as mandatory here depends on
                    // CALLAZA_m_HandleCOB and the current CALLAZA_COB value.
                    if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_i_sErrMsg))
                    {
                        // Passing this form as parent is how CALLAZA_FZPNPSK reaches the date and
                        // branch properties.
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZPNPSK", this);
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                    break;
                default: break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion // CallBackEvents

        #region Private methods
        /// <summary>
        /// Loads the form.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            CALLAZA_DataSupply m_clsDataSupply = null;
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                CALLAZA_p_SboForm.Mode = BoFormMode.fm_UPDATE_MODE;

                // The settings table is kept in a field because CALLAZA_m_HandleCOB reads its
                // defaults again on each CALLAZA_COB change.
                callaza_i_dtNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectNastavenia);
                // Defaults apply only when the settings query returns exactly one row; with none
                // or several, CALLAZA_COB keeps its current value.
                if (callaza_i_dtNastavenia.Rows.Count == 1)
                {
                    DataRow m_dr = callaza_i_dtNastavenia.Rows[0];
                    CALLAZA_p_Items["CALLAZA_COB"].CALLAZA_p_Value = m_dr["CALLAZA_COB"].ToString();
                }
                // Both period combos are disabled first, and CALLAZA_m_HandleCOB then enables only
                // the one that matches CALLAZA_COB.
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = false;
                // The first four characters of the current date string become the year. CALLAZA_CR
                // is therefore already filled when CALLAZA_m_HandleCOB runs, so the settings'
                // CALLAZA_CR default is not applied on load.
                CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false).Substring(0, 4);
                CALLAZA_m_HandleCOB();

                if (CALLAZA_p_Bussiness.CALLAZA_m_EnableBranches())
                {
                    CALLAZA_p_Items["CALLAZA_LPOB"].CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_SboItem.Visible = true;

                    // An empty value is added first so the user can choose no branch; its
                    // description comes from the language texts.
                    CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_SboComboBox.ValidValues.Add("", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "ComboBox", "ValidValues_01"));
                    CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamPobociek, false);
                }
                else
                {
                    CALLAZA_p_Items["CALLAZA_LPOB"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_SboItem.Visible = false;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (m_clsDataSupply != null)
                    m_clsDataSupply.Dispose();
            }
        }
        /// <summary>
        /// Nastavuje datum od/do na zaklade rokov/mesiaca/kvartalu
        /// </summary>
        private void CALLAZA_m_SetObdobie()
        {
            try
            {
                // Nothing changes while the year is empty. If both month and quarter hold values,
                // the quarter wins.
                if (CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value != "")
                {
                    if (CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value != "" || CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value != "")
                    {
                        if (CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value != "")
                        {
                            //ak sa nastavil kvartal pocitaj datumOD/DO podla kvartalu
                            CALLAZA_m_SetKvartalneObdobie();
                        }
                        else if (CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value != "")
                        {
                            //ak sa nastavil mesiac pocitaj datumOD/DO podla mesiacu
                            CALLAZA_m_SetMesacneObdobie();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }
        /// <summary>
        /// Nastavuje mesacne datumy na form
        /// </summary>
        private void CALLAZA_m_SetMesacneObdobie()
        {
            string m_sDatum;
            try
            {
                int m_iDatumDay;
                // For CALLAZA_CR 2024 and CALLAZA_CM 02 this yields 29, so the range becomes
                // 20240201 to 20240229 before conversion.
                m_iDatumDay = DateTime.DaysInMonth(int.Parse(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value), int.Parse(CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value));
                // The month value is joined as it stands, so the yyyyMMdd string depends on
                // CALLAZA_CM holding two digits.
                m_sDatum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value + "01");
                CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value = m_sDatum;
                // The properties hand out the item's converted value, not the displayed text that
                // was just set.
                callaza_i_sDatumOd = CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_ValueConverted;
                m_sDatum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value + m_iDatumDay);
                CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value = m_sDatum;
                callaza_i_sDatumDo = CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_ValueConverted;
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }
        /// <summary>
        /// Nastavuje kvartalne datumy na form
        /// </summary>
        private void CALLAZA_m_SetKvartalneObdobie()
        {
            string m_sDatum;
            try
            {
                string m_sNullas = "";
                int m_sFrom, m_sTo;
                int m_sQuart = Int32.Parse(CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value);
                // The quarter maps to its last and first month. Quarter 3 gives months 9 and 7, so
                // the range is yyyy0701 to yyyy0930. Quarter 4 gives 12 and 10.
                m_sTo = m_sQuart * 3;
                m_sFrom = m_sTo - 2;
                // Only quarters below 4 need a leading "0", because both of their months are
                // single digits; quarter 4's months 10 and 12 already have two.
                if (m_sQuart < 4)
                {
                    m_sNullas = "0";
                }
                int m_iDatumDay;
                // A quarter outside 1 to 4 gives a month outside 1 to 12, and DaysInMonth throws
                // on it; the exception is passed on.
                m_iDatumDay = DateTime.DaysInMonth(int.Parse(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value), m_sTo);

                m_sDatum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + m_sNullas + m_sFrom.ToString() + "01");
                CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value = m_sDatum;
                callaza_i_sDatumOd = CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_ValueConverted;

                m_sDatum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + m_sNullas + m_sTo.ToString() + m_iDatumDay);
                CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value = m_sDatum;
                callaza_i_sDatumDo = CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_ValueConverted;
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }
        /// <summary>
        /// Nastavuje form v zavislosti na combo cob
        /// </summary>
        private void CALLAZA_m_HandleCOB()
        {
            string m_sSelected = CALLAZA_p_Items["CALLAZA_COB"].CALLAZA_p_Value;
            string m_sCM = "";
            // The default month or quarter comes from the settings row only when exactly one row
            // exists; otherwise m_sCM stays empty.
            if (callaza_i_dtNastavenia.Rows.Count == 1)
            {
                DataRow m_dr = callaza_i_dtNastavenia.Rows[0];

                if (m_sSelected == "M")
                {
                    m_sCM = m_dr["CALLAZA_CM"].ToString();
                }
                else if (m_sSelected == "Q")
                {
                    m_sCM = m_dr["CALLAZA_CS"].ToString();
                }
                // The settings year is used only when CALLAZA_CR is still empty.
                if (CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value == "")
                {
                    CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value = m_dr["CALLAZA_CR"].ToString();
                }
            }
            
            // "M" makes the month combo active and mandatory and clears the quarter, while "Q"
            // does the reverse. Any other value leaves both combos untouched.
            if (m_sSelected == "M")
            {
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value = string.Empty;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Mandatory = false;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = m_sCM;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = true;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Mandatory = true;
            }
            else if (m_sSelected == "Q")
            {
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = string.Empty;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Mandatory = false;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value = m_sCM;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = true;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Mandatory = true;
            }

            // Without a default period, CALLAZA_EOD and CALLAZA_EDO are cleared instead of being
            // computed.
            if (m_sCM != "")
            {
                CALLAZA_m_SetObdobie();
            }
            else
            {
                CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value = string.Empty; CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value = string.Empty;
            }
        }
        #endregion // Private methods
    }
}
