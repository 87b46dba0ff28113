/*
 * Fills a combo with code and description pairs from a query, checks two date fields and prints a
 * report in the background. The constructor reads the query text. The form-load event runs that
 * query once into callaza_i_dtUcty and fills the combo, and the print step searches the same table
 * again for the chosen entry. Date edits are checked on validate and either kept in
 * callaza_i_htValueOld or rolled back to the last kept value. Printing stages the report name,
 * location and parameters in instance fields, then starts an STA thread that reads them and opens
 * CALLAZA_ReportView.
 */
using System;
using System.Collections;
using System.Data;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.UI;
using SAPbobsCOM;
using SAPbouiCOM;
using Application = System.Windows.Forms.Application;
using BoDataType = SAPbobsCOM.BoDataType;
using BoFormMode = SAPbouiCOM.BoFormMode;
using BoHistoryEditStatus = SAPbobsCOM.BoHistoryEditStatus;
using BoMessageTime = SAPbouiCOM.BoMessageTime;
using BoStatusBarMessageType = SAPbouiCOM.BoStatusBarMessageType;
using DataTable = System.Data.DataTable;

namespace CALLAZA.EVDEREN
{
    public class CALLAZA_FVBV : CALLAZA_Form
    {
        /// <summary>
        /// Rows loaded in CALLAZA_m_LoadForm. They are kept after the combo is filled because the
        /// print step looks up the selected Kod here to read its Ucet column.
        /// </summary>
        private DataTable callaza_i_dtUcty = null;
        private CALLAZA_AddOn callaza_i_clsAddOn = null;
        private string callaza_i_sErrMsg = String.Empty;

        /// <summary>
        /// Query text from slot 1 of the form's SQL source file. It is read once in the constructor
        /// and run on form load.
        /// </summary>
        private string callaza_i_sSelectUcty = "";

        /// <summary>
        /// Report name, location and parameters are staged in fields because the print thread takes
        /// no arguments and reads them when it runs.
        /// </summary>
        private string callaza_i_sNameRpt = "";
        private string callaza_i_sLocation = "";
        private Hashtable callaza_i_htParams = new Hashtable();

        /// <summary>
        /// Last accepted value of each date field, keyed by item id, so a rejected entry can be
        /// rolled back; both keys are added in CALLAZA_m_LoadForm.
        /// </summary>
        private Hashtable callaza_i_htValueOld = new Hashtable();

        public CALLAZA_FVBV(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) :
            base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            callaza_i_sSelectUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
        }

        #region "vlastnosti"

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }
        #endregion

        #region "udalosti"
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Loads data before the base load handling, so the combo entries and stored dates
            // exist by the time it runs.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            string sPrikaz = pVal.ItemUID;
            switch (sPrikaz)
            {
                case "CALLAZA_BPRNT":
                    CALLAZA_m_GenerujCryslatR();
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            string sPrikaz = pVal.ItemUID;
            switch (sPrikaz)
            {
                case "CALLAZA_EDT":
                case "CALLAZA_EDF":
                    // Only a changed value is checked; a validate without a change leaves the
                    // stored rollback value as it is.
                    if (pVal.ItemChanged)
                    {
                        if (
                            !CALLAZA_p_Bussiness.m_VerifySqlDateTime(CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted,
                                out callaza_i_sErrMsg))
                        {
                            CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                            // Throws if the item id was never stored in the table, so this relies
                            // on CALLAZA_m_LoadForm having run.
                            CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted = callaza_i_htValueOld[pVal.ItemUID].ToString();
                        }
                        else
                        {
                            // The accepted value becomes the rollback target for the next failed
                            // edit of the same field.
                            callaza_i_htValueOld[pVal.ItemUID] = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted;
                        }
                    }
                    break;
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region "Funkcie a procedury"

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                CALLAZA_p_SboForm.Mode = BoFormMode.fm_OK_MODE;

                callaza_i_dtUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectUcty);
                // Each row adds one combo entry, with Kod as the value and Popis as the
                // description.
                foreach (DataRow dr in callaza_i_dtUcty.Rows)
                {
                    CALLAZA_p_Items["CALLAZA_CACC"].CALLAZA_p_SboComboBox.ValidValues.Add(dr["Kod"].ToString(),
                        dr["Popis"].ToString());
                }

                // Stores the dates shown at load time as the first rollback values. Hashtable.Add
                // throws on an existing key, so this must run only once per form instance.
                callaza_i_htValueOld.Add("CALLAZA_EDF", CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_ValueConverted);
                callaza_i_htValueOld.Add("CALLAZA_EDT", CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_ValueConverted);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private void CALLAZA_m_SetObdobie()
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                // Year and month both come from the same AddMonths(-1) shift, so in January the
                // year also goes back one and the result is December of the prior year.
                string sRok = DateTime.Today.AddMonths(-1).Year.ToString();
                string sMesiac = DateTime.Today.AddMonths(-1).Month.ToString();
                // Pads a one-digit month so the parts join into an eight-character year, month,
                // day string; e.g. month 7 becomes "07" and the start is year + "0701".
                if (sMesiac.Length == 1)
                {
                    //doplnim 0
                    sMesiac = "0" + sMesiac;
                }

                string sData = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(sRok + sMesiac + "01");
                CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_Value = sData;

                // The last day is appended without padding, which works because DaysInMonth always
                // returns 28 to 31; for month "07" it is 31, giving year + "0731".
                int iPocetDniVMesiaci = DateTime.DaysInMonth(Int32.Parse(sRok), Int32.Parse(sMesiac));
                sData = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(sRok + sMesiac + iPocetDniVMesiaci);
                CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_Value = sData;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #region "Generovanie CRYSTAL reportu"

        private void CALLAZA_m_GenerujCryslatR()
        {
            string sTmp = "";


            try
            {
                CALLAZA_m_ModeUpdate();
                // The mandatory test returns true when all required items are filled, so bChyba is
                // its negation, and sTmp receives the text shown in the else branch.
                bool bChyba = !CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(ref sTmp);
                if (!bChyba)
                {
                    CALLAZA_p_SboApplication.StatusBar.SetText(
                        CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName,
                            "CALLAZA_m_GenerujCryslatR_01"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
                    string sE_UCT = "";
                    // Looks up the combo's selected Kod in the loaded table. The loop keeps only
                    // the first match, and when nothing matches @BankUct stays an empty string.
                    DataRow[] drUctTmp =
                        callaza_i_dtUcty.Select("Kod='" + CALLAZA_p_Items["CALLAZA_CACC"].CALLAZA_p_Value + "'");
                    for (int i = 0; i < drUctTmp.Length; i++)
                    {
                        sE_UCT = drUctTmp[i]["Ucet"].ToString();
                        break;
                    }

                    // The dates go in their converted form, and the whole table is passed
                    // unchanged to CALLAZA_ReportView.CALLAZA_m_ShowReport.
                    Hashtable htParams = new Hashtable();
                    htParams.Add("@BankUct", sE_UCT);
                    htParams.Add("@DenOd", CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_ValueConverted);
                    htParams.Add("@DenDo", CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_ValueConverted);
                    htParams.Add("Lng", CALLAZA_Lang.CALLAZA_p_MessagesLng);

                    callaza_i_sNameRpt = "CALLAZA_BankovyVypis";
                    callaza_i_sLocation = "BankovyVypis";

                    // These fields must be assigned before the thread starts, since
                    // CALLAZA_m_ThreadTlac reads them instead of receiving arguments.
                    callaza_i_htParams = htParams;

                    //zavolam funkciu       
                    System.Threading.Thread th =
                        new System.Threading.Thread(CALLAZA_m_ThreadTlac);

                    // Apartment state has to be set before Start, because it throws once the
                    // thread is running. STA is the apartment that Windows Forms and COM UI code
                    // require.
                    th.SetApartmentState(System.Threading.ApartmentState.STA);
                    th.Start();
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sTmp);
                }
            }
            catch (Exception e)
            {
                // Rethrows with the form and method name prefixed to the message, so the caller
                // can see where the failure happened.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GenerujCryslatR :: " + e.Message);
            }
            finally
            {
                // Clears the status text as soon as the thread has been started, not when the
                // report appears.
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short);
            }
        }

        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                CALLAZA_ReportView clsRV = new CALLAZA_ReportView(CALLAZA_p_AddOn);
                clsRV.CALLAZA_m_ShowReport(callaza_i_sNameRpt, callaza_i_sLocation, callaza_i_htParams);
            }
            catch (Exception e)
            {
                // Everything is caught here because an unhandled exception on a worker thread
                // would end the whole process; the error is shown in a message box instead.
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + e.Message);
            }
        }

        #endregion
        #endregion
    }
}
