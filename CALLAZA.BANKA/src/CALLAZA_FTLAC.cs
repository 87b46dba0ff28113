/*
 * Collects a date range and an account for one of two printouts and starts the report on a
 * background thread. The print code, taken from a CALLAZA_SAPMENU parent, decides at load the form
 * title, the pane (1 for PoklKniha, 2 for BankVypis), which fields are mandatory and their default
 * dates. Pressing OK runs the mandatory test and CALLAZA_m_ValidateItems; a print method then
 * fills the shared report name, location and parameter fields and starts CALLAZA_m_ThreadTlac,
 * which reads them. While that thread is running, the form refuses to close.
 */
using System;
using System.Collections;
using System.Threading;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using CrystalDecisions.Windows.Forms;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.BANKA;
using SAPbouiCOM;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_FTLAC : CALLAZA_Form
    {
        // Fields of the form (the state its constructor and event handlers keep).
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Parent menu object, set only when the form was opened from CALLAZA_SAPMENU.
        /// </summary>
        private CALLAZA_SAPMENU callaza_i_clsSAPMENU;
        /// <summary>
        /// Written by the print methods just before the thread starts and read by
        /// CALLAZA_m_ThreadTlac, so it must be complete before Start is called.
        /// </summary>
        private Hashtable callaza_i_htRptParams;
        /// <summary>
        /// The print code selects the pane, the validation and the report; the name and location
        /// are what get handed to the report viewer.
        /// </summary>
        private string callaza_i_sKodTlace, callaza_i_sRptLocation, callaza_i_sRptName;

        public CALLAZA_FTLAC(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sFormName = "CALLAZA_FTLAC";
            callaza_i_sErrMsg = string.Empty;

            //Specificke promene
            callaza_i_sKodTlace = "";

            callaza_i_sRptName = "";
            callaza_i_sRptLocation = "";
            callaza_i_htRptParams = new Hashtable();

            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The parent is read here, before load, because CALLAZA_m_LoadForm switches on the
            // print code it sets.
            CALLAZA_m_SettingParentObjects();
            CALLAZA_m_SettingFormSelects();
        }

        private void CALLAZA_m_SettingParentObjects()
        {
            // The print code comes only from a CALLAZA_SAPMENU parent. From any other parent it
            // stays empty, so no pane is set up and OK prints nothing.
            if (CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_SAPMENU")
            {
                callaza_i_clsSAPMENU = (CALLAZA_SAPMENU)CALLAZA_p_ParentObject;
                callaza_i_sKodTlace = callaza_i_clsSAPMENU.CALLAZA_p_KodCiselnika;
            }
        }

        private void CALLAZA_m_SettingFormSelects()
        {

        }

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        //========
        // Events
        //========

        protected override void CALLAZA_m_FormLoadEvent()
        {
            //Vykonaj priradeni objektov oproti novemu modelu
            CALLAZA_m_LoadForm();

            //base metoda musi by na konci
            base.CALLAZA_m_FormLoadEvent();
        }

        //Pred akci FALSE
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            //=============
            //OK Tlačítko
            //=============
            if (pVal.ItemUID == "3")
            {
                //Test povinnych udaju
                if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_i_sErrMsg))
                {
                    // Runs only after the mandatory check has passed. Either failure shows its
                    // message in a message box, and the base handler runs in every case.
                    if (CALLAZA_m_ValidateItems(out callaza_i_sErrMsg))
                    {
                        // Any code other than these two cases prints nothing.
                        switch (callaza_i_sKodTlace)
                        {
                            //Pokladni kniha
                            case "PoklKniha":
                                CALLAZA_m_TlacPoklKniha();
                                break;
                            //Vypis z banky
                            case "BankVypis":
                                CALLAZA_m_TlacBankVypis();
                                break;
                        }
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }

            }

            //base metoda musi by na konci
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Cancels the close while the print thread's flag is set. The base handler runs only when
        /// the close goes ahead.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                if (callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
            }
            catch { }

            if (BubbleEvent)
            {
                //base metoda musi by na konci
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        //===========================
        // Metody ze standard menu
        //===========================
        private void CALLAZA_m_LoadForm()
        {
            //Vypne aktualni ikony v menu
            CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

            // Each code selects the pane holding its own fields, marks its from-date, to-date and
            // account fields mandatory with the label captions as messages, and fills both dates
            // from CALLAZA_m_GetCurrentDateForSQL(false). Any other code leaves the form as it is.
            switch (callaza_i_sKodTlace)
            {
                //Pokladni kniha
                case "PoklKniha":
                    CALLAZA_p_SboForm.Title = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01");
                    CALLAZA_p_SboForm.PaneLevel = 1;
                    CALLAZA_p_Items["CALLAZA_EDOD1"].CALLAZA_p_MandatoryErrMsg = CALLAZA_p_Items["CALLAZA_LDOD1"].CALLAZA_p_SboStaticText.Caption;
                    CALLAZA_p_Items["CALLAZA_EDOD1"].CALLAZA_p_Mandatory = true;
                    CALLAZA_p_Items["CALLAZA_EDDO1"].CALLAZA_p_MandatoryErrMsg = CALLAZA_p_Items["CALLAZA_LDDO1"].CALLAZA_p_SboStaticText.Caption;
                    CALLAZA_p_Items["CALLAZA_EDDO1"].CALLAZA_p_Mandatory = true;
                    CALLAZA_p_Items["CALLAZA_CUC1"].CALLAZA_p_MandatoryErrMsg = CALLAZA_p_Items["CALLAZA_LUC1"].CALLAZA_p_SboStaticText.Caption;
                    CALLAZA_p_Items["CALLAZA_CUC1"].CALLAZA_p_Mandatory = true;

                    CALLAZA_p_Items["CALLAZA_EDOD1"].CALLAZA_p_ValueConverted = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                    CALLAZA_p_Items["CALLAZA_EDDO1"].CALLAZA_p_ValueConverted = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);

                    break;
                //Vypis z banky
                case "BankVypis":
                    CALLAZA_p_SboForm.Title = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_02");
                    CALLAZA_p_SboForm.PaneLevel = 2;
                    CALLAZA_p_Items["CALLAZA_EDOD2"].CALLAZA_p_MandatoryErrMsg = CALLAZA_p_Items["CALLAZA_LDOD2"].CALLAZA_p_SboStaticText.Caption;
                    CALLAZA_p_Items["CALLAZA_EDOD2"].CALLAZA_p_Mandatory = true;
                    CALLAZA_p_Items["CALLAZA_EDDO2"].CALLAZA_p_MandatoryErrMsg = CALLAZA_p_Items["CALLAZA_LDDO2"].CALLAZA_p_SboStaticText.Caption;
                    CALLAZA_p_Items["CALLAZA_EDDO2"].CALLAZA_p_Mandatory = true;
                    CALLAZA_p_Items["CALLAZA_CUC2"].CALLAZA_p_MandatoryErrMsg = CALLAZA_p_Items["CALLAZA_LUC2"].CALLAZA_p_SboStaticText.Caption;
                    CALLAZA_p_Items["CALLAZA_CUC2"].CALLAZA_p_Mandatory = true;

                    CALLAZA_p_Items["CALLAZA_EDOD2"].CALLAZA_p_ValueConverted = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                    CALLAZA_p_Items["CALLAZA_EDDO2"].CALLAZA_p_ValueConverted = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);

                    break;
            }
        }

        //Metoda pro tisk
        private void CALLAZA_m_TlacPoklKniha()
        {
            try
            {
                // This report uses an empty location and plain parameter names; BankVypis below
                // uses location "sp", @-prefixed names and an extra Lng parameter.
                callaza_i_sRptName = "PokladniKniha88";
                callaza_i_sRptLocation = "";

                // A new table is made on each print, so parameters from an earlier print are not
                // carried over.
                callaza_i_htRptParams = new Hashtable();
                callaza_i_htRptParams.Add("Schema@", CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
                callaza_i_htRptParams.Add("DatumOd", CALLAZA_p_Items["CALLAZA_EDOD1"].CALLAZA_p_ValueConverted);
                callaza_i_htRptParams.Add("DatumDo", CALLAZA_p_Items["CALLAZA_EDDO1"].CALLAZA_p_ValueConverted);
                callaza_i_htRptParams.Add("Ucet", CALLAZA_p_Items["CALLAZA_CUC1"].CALLAZA_p_ValueConverted);

                // The viewer runs on its own single-threaded-apartment thread, which Windows Forms
                // controls require, so this handler returns without waiting for the report.
                Thread th = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
                th.SetApartmentState(ApartmentState.STA);
                th.Start();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs as soon as the thread has been started, not when the report has been shown.
                CALLAZA_m_LoadingEnd();
            }
        }

        //Metoda pro tisk
        private void CALLAZA_m_TlacBankVypis()
        {
            try
            {
                callaza_i_sRptName = "CALLAZA_BankovyVypis";
                callaza_i_sRptLocation = "sp";

                callaza_i_htRptParams = new Hashtable();
                callaza_i_htRptParams.Add("Schema@", CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
                callaza_i_htRptParams.Add("@DenOd", CALLAZA_p_Items["CALLAZA_EDOD2"].CALLAZA_p_ValueConverted);
                callaza_i_htRptParams.Add("@DenDo", CALLAZA_p_Items["CALLAZA_EDDO2"].CALLAZA_p_ValueConverted);
                callaza_i_htRptParams.Add("@BankUct", CALLAZA_p_Items["CALLAZA_CUC2"].CALLAZA_p_ValueConverted);
                callaza_i_htRptParams.Add("Lng", CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);

                Thread th = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
                th.SetApartmentState(ApartmentState.STA);
                th.Start();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CALLAZA_m_LoadingEnd();
            }
        }

        //Metoda pro tisk
        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                // The flag is set inside the thread and cleared in finally, so the close handler
                // blocks closing until CALLAZA_m_ShowReport returns or fails.
                callaza_i_bThread = true;
                CALLAZA_ReportView rv = new CALLAZA_ReportView(CALLAZA_p_AddOn);
                rv.CALLAZA_m_ShowReport(callaza_i_sRptName, callaza_i_sRptLocation, callaza_i_htRptParams);
            }
            catch (Exception ex)
            {
                // Errors are caught on this thread and shown with the form and method name,
                // because an exception left unhandled on a worker thread ends the process.
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + ex.Message, 1, "", "", "");
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }

        //Metoda pro validaci zadanych parametru
        private bool CALLAZA_m_ValidateItems(out string callaza_a_sErrMsg)
        {
            // Returns false with a message naming the first field that fails. The date check runs
            // first, and the account check runs only if the dates passed.
            bool bOK = true;
            callaza_a_sErrMsg = "";

            switch (callaza_i_sKodTlace)
            {
                //Pokladni kniha
                case "PoklKniha":

                    // Both dates are compared as integers from CALLAZA_m_ParseInt. For example,
                    // from 7 and to 5 gives 5 >= 7, which is false, so the from-date label is
                    // reported; equal values pass.
                    bOK = CALLAZA_m_ParseInt(CALLAZA_p_Items["CALLAZA_EDDO1"].CALLAZA_p_ValueConverted) >= CALLAZA_m_ParseInt(CALLAZA_p_Items["CALLAZA_EDOD1"].CALLAZA_p_ValueConverted);
                    if (!bOK) { callaza_a_sErrMsg = CALLAZA_p_Items["CALLAZA_LDOD1"].CALLAZA_p_SboStaticText.Caption + ": "; };

                    if (bOK)
                    {
                        // An empty account fails here even though the field is also marked
                        // mandatory.
                        bOK = CALLAZA_p_Items["CALLAZA_CUC1"].CALLAZA_p_ValueConverted != "";
                        if (!bOK) { callaza_a_sErrMsg = CALLAZA_p_Items["CALLAZA_LUC1"].CALLAZA_p_SboStaticText.Caption + ": "; };
                    }

                    break;
                //Vypis z banky
                case "BankVypis":

                    bOK = CALLAZA_m_ParseInt(CALLAZA_p_Items["CALLAZA_EDDO2"].CALLAZA_p_ValueConverted) >= CALLAZA_m_ParseInt(CALLAZA_p_Items["CALLAZA_EDOD2"].CALLAZA_p_ValueConverted);
                    if (!bOK) { callaza_a_sErrMsg = CALLAZA_p_Items["CALLAZA_LDOD2"].CALLAZA_p_SboStaticText.Caption + ": "; };

                    if (bOK)
                    {
                        bOK = CALLAZA_p_Items["CALLAZA_CUC2"].CALLAZA_p_ValueConverted != "";
                        if (!bOK) { callaza_a_sErrMsg = CALLAZA_p_Items["CALLAZA_LUC2"].CALLAZA_p_SboStaticText.Caption + ": "; };
                    }

                    break;
            }

            if (!bOK)
            {
                // The form's language text is put in front, giving text + label + ": ".
                callaza_a_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ValidateItems_01") + callaza_a_sErrMsg;
            }

            return bOK;
        }
    }
}
