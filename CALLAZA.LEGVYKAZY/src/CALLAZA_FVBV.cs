/*
 * Shows a dialog where the user picks an account from a combo box and a date range, checks the
 * dates as they are edited, and prints a report for that selection. The constructor reads query 1
 * from the form's SQL source file. CALLAZA_m_LoadForm runs that query on form load to fill the
 * combo, and it records the starting date values that the validate handler later restores or
 * replaces. Pressing the print button checks the mandatory fields and builds the report
 * parameters. It then hands them through instance fields to a background STA thread that opens the
 * report viewer.
 */
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using System;
using System.Collections;
using System.Data;
using System.Threading;

namespace CALLAZA.LEGVYKAZY
{
    public class CALLAZA_FVBV : CALLAZA_Form
    {
        #region " activeX "

        private CALLAZA_AddOn callaza_i_clsAddOn;
        private string callaza_i_sErrMsg;
        /// <summary>
        /// Rows of query 1. Each row is expected to carry Kod and Popis for the combo entries, and
        /// Ucet, which is read when printing.
        /// </summary>
        private DataTable callaza_i_dtUcty;
        /// <summary>
        /// SQL text of query 1, read once in the constructor and run later by CALLAZA_m_LoadForm.
        /// </summary>
        private string callaza_i_sSelectUcty;
        /// <summary>
        /// Report name, location and parameters are written by CALLAZA_m_GenerujCryslatR just
        /// before the worker thread starts, and read by CALLAZA_m_ThreadTlac on that thread.
        /// </summary>
        private string callaza_i_sNameRpt;
        private string callaza_i_sLocation;
        private Hashtable callaza_i_htParams;
        /// <summary>
        /// Last accepted value of each date field, keyed by item UID. CALLAZA_m_LoadForm fills it
        /// and every valid edit updates it.
        /// </summary>
        private Hashtable callaza_i_htValueOld;

        #endregion " activeX "

        #region " constructors "

        public CALLAZA_FVBV(CALLAZA_AddOn callaza_a_clsAddOn
                        , string callaza_a_sFormName
                        , object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            #region " UserForm "

            callaza_i_sErrMsg = string.Empty;
            callaza_i_sSelectUcty = "";
            callaza_i_sNameRpt = "";
            callaza_i_sLocation = "";
            callaza_i_htParams = new Hashtable();
            callaza_i_htValueOld = new Hashtable();

            #endregion " UserForm "
            // Must be set before the next line, because CALLAZA_p_Bussiness reads this field and
            // would throw a NullReferenceException while it is still null.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            callaza_i_sSelectUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
        }

        #endregion " constructors "

        #region " properties "

        public CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; } }

        #endregion " properties "

        #region " events "

        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                // CALLAZA_BPRNT starts report generation; every other item goes straight to the
                // base handler.
                case "CALLAZA_BPRNT":
                    CALLAZA_m_GenerujCryslatR();
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_EDT":
                case "CALLAZA_EDF":
                    // ItemChanged limits the check to edits that changed the value, so leaving a
                    // field untouched keeps its stored baseline as it is.
                    if (pVal.ItemChanged)
                    {
                        if (!CALLAZA_p_Bussiness.m_VerifySqlDateTime(CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted, out callaza_i_sErrMsg))
                        {
                            CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            // Relies on CALLAZA_m_LoadForm having stored a starting value for both
                            // date fields; without it the lookup returns null and ToString throws.
                            CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted = callaza_i_htValueOld[pVal.ItemUID].ToString();
                        }
                        else
                        {
                            // A valid value becomes the new baseline, so a later invalid edit
                            // rolls back to this value rather than to the one from form load.
                            callaza_i_htValueOld[pVal.ItemUID] = CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted;
                        }
                    }
                    break;

            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion " events "

        #region " methods "

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // The form is held in update mode so that the mode change in
                // CALLAZA_m_GenerujCryslatR has a consistent starting state.
                CALLAZA_p_SboForm.Mode = SAPbouiCOM.BoFormMode.fm_UPDATE_MODE;

                // Runs query 1 once; the same table is filtered again at print time to find the
                // account.
                callaza_i_dtUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectUcty);

                foreach (DataRow callaza_lrow in callaza_i_dtUcty.Rows)
                {
                    // Kod becomes the stored value and Popis the shown description of each combo
                    // entry.
                    CALLAZA_p_Items.Item("CALLAZA_CACC").CALLAZA_p_SboComboBox.ValidValues.Add(callaza_lrow["Kod"].ToString(), callaza_lrow["Popis"].ToString());
                }

                // Hashtable.Add throws for a key that is already present, so this method can run
                // only once per form instance.
                callaza_i_htValueOld.Add("CALLAZA_EDF", CALLAZA_p_Items.Item("CALLAZA_EDF").CALLAZA_p_ValueConverted);
                callaza_i_htValueOld.Add("CALLAZA_EDT", CALLAZA_p_Items.Item("CALLAZA_EDT").CALLAZA_p_ValueConverted);
            }
            catch (Exception callaza_lex)
            {
                throw callaza_lex;

            }
        }

        /// <summary>
        /// Fills the date fields with the first and last day of the previous month. Each date is
        /// built as a yyyyMMdd string and converted by CALLAZA_m_ConvertDateSqlToSap.
        /// </summary>
        private void CALLAZA_m_SetObdobie()
        {
            try
            {
                #region " variables "

                string callaza_lsYear;
                string callaza_lsMonth;
                string callaza_lsDate;
                DateTime callaza_ldtDate = DateTime.Today;
                int callaza_liDaysInMonth;

                #endregion " variables "

                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // The year comes from the shifted date, so in January the range falls in December
                // of the previous year.
                callaza_ldtDate = callaza_ldtDate.AddMonths(-1);
                callaza_lsYear = callaza_ldtDate.Year.ToString();

                callaza_ldtDate = DateTime.Today;
                callaza_ldtDate = callaza_ldtDate.AddMonths(-1);
                callaza_lsMonth = callaza_ldtDate.Month.ToString();

                // Pads the month to two digits, e.g. 3 becomes 03, so the concatenated string
                // keeps the yyyyMMdd shape.
                if (callaza_lsMonth.Length == 1)
                {
                    callaza_lsMonth = "0" + callaza_lsMonth;
                }

                callaza_lsDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_lsYear + callaza_lsMonth + "01");
                CALLAZA_p_Items.Item("CALLAZA_EDF").CALLAZA_p_Value = callaza_lsDate;

                // The last day is always 28 to 31, so it needs no padding; for month 02 it is 29
                // in a leap year and 28 otherwise.
                callaza_liDaysInMonth = DateTime.DaysInMonth(int.Parse(callaza_lsYear), int.Parse(callaza_lsMonth));
                callaza_lsDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_lsYear + callaza_lsMonth + callaza_liDaysInMonth.ToString());
                CALLAZA_p_Items.Item("CALLAZA_EDT").CALLAZA_p_Value = callaza_lsDate;
            }
            catch (Exception callaza_lex)
            {
                throw callaza_lex;
            }
        }

        private void CALLAZA_m_GenerujCryslatR()
        {
            try
            {
                #region " variables "

                string callaza_lsUcet = "";
                string callaza_lsErrMsg = "";

                #endregion " variables "

                CALLAZA_m_ModeUpdate();
                // When a mandatory item is empty, the method only shows callaza_lsErrMsg and
                // starts no report.
                if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_lsErrMsg))
                {
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode
                                                                                        , CALLAZA_p_FormName
                                                                                        , "CALLAZA_m_GenerujCryslatR_01"
                                                           )
                                                           , SAPbouiCOM.BoMessageTime.bmt_Medium
                                                           , SAPbouiCOM.BoStatusBarMessageType.smt_Warning
                                                          );

                    // DataTable.Select filters the cached rows by the combo's Kod and only the
                    // first match is used. With no match, @BankUct is passed as an empty string.
                    foreach (System.Data.DataRow callaza_lrowUct in callaza_i_dtUcty.Select("Kod='" + CALLAZA_p_Items.Item("CALLAZA_CACC").CALLAZA_p_Value + "'"))
                    {
                        callaza_lsUcet = callaza_lrowUct["Ucet"].ToString();
                        break;
                    }

                    // Parameter names are passed unchanged to CALLAZA_m_ShowReport; the company
                    // database name goes in under two different keys.
                    Hashtable htTmp = new Hashtable();
                    htTmp.Add("Schema@", CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
                    htTmp.Add("@CurrentSchema", CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
                    htTmp.Add("@BankUct", callaza_lsUcet);
                    htTmp.Add("@DenOd", CALLAZA_p_Items.Item("CALLAZA_EDF").CALLAZA_p_ValueConverted);
                    htTmp.Add("@DenDo", CALLAZA_p_Items.Item("CALLAZA_EDT").CALLAZA_p_ValueConverted);
                    htTmp.Add("Lng", CALLAZA_Lang.CALLAZA_p_MessagesLng);

                    callaza_i_sNameRpt = "CALLAZA_BankovyVypis";
                    callaza_i_sLocation = "BankovyVypis";
                    callaza_i_htParams = htTmp;

                    // ThreadStart takes no arguments, so the report name, location and parameters
                    // travel through the instance fields set just above. The apartment state must
                    // be set before Start, since Thread.SetApartmentState throws once the thread
                    // is running.
                    Thread t = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
                    t.SetApartmentState(ApartmentState.STA);
                    t.Start();
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lsErrMsg, 1, "", "", "");
                }

            }
            catch (Exception callaza_lex)
            {
                // Any failure is rethrown as a new Exception whose message starts with the form
                // name and method name.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GenerujCryslatR :: " + callaza_lex.Message);
            }
            finally
            {
                // This runs when the method returns, which is right after the thread starts, so
                // the status text can be cleared while the report is still loading.
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Body of the worker thread: it builds a report view for the add-on and shows the report
        /// named in the fields. Errors end in a message box instead of escaping the thread.
        /// </summary>
        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                CALLAZA_ReportView callaza_lclsReportView = new CALLAZA_ReportView(CALLAZA_p_AddOn);
                callaza_lclsReportView.CALLAZA_m_ShowReport(callaza_i_sNameRpt, callaza_i_sLocation, callaza_i_htParams);
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + ex.Message, 1, "", "", "");
            }
        }
        #endregion " methods "


    }
}
