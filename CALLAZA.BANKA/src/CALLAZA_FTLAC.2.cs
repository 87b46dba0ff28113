/*
 * Runs a print dialog whose content depends on a print code taken from a CALLAZA_SAPMENU parent;
 * with the code PoklKniha or BankVypis it shows its pane, sets mandatory items and sets both date
 * items to the current date. Pressing item 3 checks the mandatory items, then checks the date
 * order and the account. If both pass, the report name, location and parameters are stored in
 * fields, and a single-threaded-apartment thread shows the report through CALLAZA_ReportView. The
 * callaza_i_bThread flag, set while that thread runs, keeps the form from closing. With any other
 * code, the form loads without a title or defaults and pressing item 3 prints nothing.
 */
using System;
using System.Collections;
using System.Threading;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.Application;

using SAPbouiCOM;

using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System.Data.OleDb;



namespace CALLAZA.BANKA
{
    public partial class CALLAZA_FTLAC : CALLAZA_Form
    {
        #region Constructors
        /// <summary>
        /// Print dialog for one report type, chosen by the code the parent menu object supplies.
        /// Without a CALLAZA_SAPMENU parent, the code stays empty and no report is printed.
        /// </summary>
        public CALLAZA_FTLAC(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base((CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            //Settings
            callaza_i_sFormName = "CALLAZA_FTLAC";
            callaza_i_sErrMsg = string.Empty;

            // An empty code is kept when no CALLAZA_SAPMENU parent is given. Every switch on the
            // code then takes no action.
            callaza_i_sKodTlace = "";

            callaza_i_sRptName = "";
            callaza_i_sRptLocation = "";
            callaza_i_htRptParams = new Hashtable();

            callaza_i_clsAddOn = callaza_a_clsAddOn;

            //parents
            CALLAZA_m_SettingParentObjects();

            //formselects
            CALLAZA_m_SettingFormSelects();
        }
        /// <summary>
        /// The parent is matched by its full type name, so only that exact type is recognised and a
        /// derived type is not.
        /// </summary>
        private void CALLAZA_m_SettingParentObjects()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.BANKA.CALLAZA_SAPMENU":
                        callaza_i_clsSAPMENU = (CALLAZA_SAPMENU)CALLAZA_p_ParentObject;
                        callaza_i_sKodTlace = callaza_i_clsSAPMENU.CALLAZA_p_KodCiselnika;
                        break;

                }
            }
        }
        private void CALLAZA_m_SettingFormSelects()
        {
        }
        #endregion Constructors

        #region Properties
        public CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return (CALLAZA_Bussiness)CALLAZA_p_AddOn.CALLAZA_p_Bussiness; } }
        #endregion Properties


        #region Event Functions
        protected override void CALLAZA_m_FormLoadEvent()
        {
            //1) CALLAZA Text
            CALLAZA_m_LoadForm();

            //2) CALLAZA BASE 
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Validation runs in two steps, and each failure shows its own message box. Printing
        /// starts only when both steps pass, and only for the two known codes.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "3":
                    //1) validations
                    if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_i_sErrMsg))
                    {
                        if (CALLAZA_m_ValidateItems(out callaza_i_sErrMsg))
                        {
                            //2) parameters
                            switch (callaza_i_sKodTlace)
                            {
                                case "PoklKniha":
                                    CALLAZA_m_TlacPoklKniha();
                                    break;
                                case "BankVypis":
                                    CALLAZA_m_TlacBankVypis();
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                    }
                    else
                    {
                        //msgo: missing value
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    }
                    break;
            }

            //base
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// While the report thread runs, the close is cancelled by returning BubbleEvent false, and
        /// the base handler is skipped. Otherwise the base handler decides.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            //block form closing
            try
            {
                if (callaza_i_bThread == true)
                {
                    BubbleEvent = false;
                }
            }
            catch { }

            //ostatne
            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        #endregion Event Functions


        #region Private Functions
        private void CALLAZA_m_LoadForm()
        {
            //formu switch toolbar
            CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

            //podla konfiguracie
            switch (callaza_i_sKodTlace)
            {
                // Pane 1 and the items ending in 1 belong to this code. Each mandatory item's
                // error text is its label's caption, and both date items start at the current date
                // from CALLAZA_m_GetCurrentDateForSQL.
                case "PoklKniha":
                    //form title
                    CALLAZA_p_SboForm.Title = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01");
                    //form default pane
                    CALLAZA_p_SboForm.PaneLevel = 1;
                    //item atributtes
                    CALLAZA_p_Items.get_Item("CALLAZA_EDOD1").CALLAZA_p_MandatoryErrMsg = CALLAZA_p_Items.get_Item("CALLAZA_LDOD1").CALLAZA_p_SboStaticText.Caption;
                    CALLAZA_p_Items.get_Item("CALLAZA_EDOD1").CALLAZA_p_Mandatory = true;
                    CALLAZA_p_Items.get_Item("CALLAZA_EDDO1").CALLAZA_p_MandatoryErrMsg = CALLAZA_p_Items.get_Item("CALLAZA_LDDO1").CALLAZA_p_SboStaticText.Caption;
                    CALLAZA_p_Items.get_Item("CALLAZA_EDDO1").CALLAZA_p_Mandatory = true;
                    CALLAZA_p_Items.get_Item("CALLAZA_CUC1").CALLAZA_p_MandatoryErrMsg = CALLAZA_p_Items.get_Item("CALLAZA_LUC1").CALLAZA_p_SboStaticText.Caption;
                    CALLAZA_p_Items.get_Item("CALLAZA_CUC1").CALLAZA_p_Mandatory = true;

                    CALLAZA_p_Items.get_Item("CALLAZA_EDOD1").CALLAZA_p_ValueConverted = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                    CALLAZA_p_Items.get_Item("CALLAZA_EDDO1").CALLAZA_p_ValueConverted = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);

                    break;
                // This mirrors the PoklKniha case on pane 2 with the items ending in 2, and uses a
                // different title key.
                case "BankVypis":
                    //form title
                    CALLAZA_p_SboForm.Title = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_02");
                    //form default pane
                    CALLAZA_p_SboForm.PaneLevel = 2;
                    //item atributtes
                    CALLAZA_p_Items.get_Item("CALLAZA_EDOD2").CALLAZA_p_MandatoryErrMsg = CALLAZA_p_Items.get_Item("CALLAZA_LDOD2").CALLAZA_p_SboStaticText.Caption;
                    CALLAZA_p_Items.get_Item("CALLAZA_EDOD2").CALLAZA_p_Mandatory = true;
                    CALLAZA_p_Items.get_Item("CALLAZA_EDDO2").CALLAZA_p_MandatoryErrMsg = CALLAZA_p_Items.get_Item("CALLAZA_LDDO2").CALLAZA_p_SboStaticText.Caption;
                    CALLAZA_p_Items.get_Item("CALLAZA_EDDO2").CALLAZA_p_Mandatory = true;
                    CALLAZA_p_Items.get_Item("CALLAZA_CUC2").CALLAZA_p_MandatoryErrMsg = CALLAZA_p_Items.get_Item("CALLAZA_LUC2").CALLAZA_p_SboStaticText.Caption;
                    CALLAZA_p_Items.get_Item("CALLAZA_CUC2").CALLAZA_p_Mandatory = true;

                    CALLAZA_p_Items.get_Item("CALLAZA_EDOD2").CALLAZA_p_ValueConverted = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                    CALLAZA_p_Items.get_Item("CALLAZA_EDDO2").CALLAZA_p_ValueConverted = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);

                    break;
            }
        }

        /// <summary>
        /// The report parameters are read from the pane 1 items into fresh fields, which the thread
        /// then uses. The parameter keys here carry no @ prefix, and the location is empty.
        /// </summary>
        private void CALLAZA_m_TlacPoklKniha()
        {
            try
            {
                callaza_i_sRptName = "PokladniKniha88";
                callaza_i_sRptLocation = "";
                callaza_i_htRptParams = new Hashtable();
                callaza_i_htRptParams.Add("DatumOd", CALLAZA_p_Items.get_Item("CALLAZA_EDOD1").CALLAZA_p_ValueConverted);
                callaza_i_htRptParams.Add("DatumDo", CALLAZA_p_Items.get_Item("CALLAZA_EDDO1").CALLAZA_p_ValueConverted);
                callaza_i_htRptParams.Add("Ucet", CALLAZA_p_Items.get_Item("CALLAZA_CUC1").CALLAZA_p_ValueConverted);

                //thread
                Thread callaza_l_thTlac = new Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadTlac));
                // The thread is started and this method returns right away. CALLAZA_m_LoadingEnd
                // in the finally block therefore runs as soon as the thread has started, not when
                // the report has finished.
                callaza_l_thTlac.SetApartmentState(ApartmentState.STA);
                callaza_l_thTlac.Start();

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

        /// <summary>
        /// Same flow as CALLAZA_m_TlacPoklKniha, but with the pane 2 items and parameter keys
        /// prefixed with @, plus a Lng entry holding the add-on's message language.
        /// </summary>
        private void CALLAZA_m_TlacBankVypis()
        {

            try
            {
                callaza_i_sRptName = "CALLAZA_BankovyVypis";
                callaza_i_sRptLocation = "sp";
                callaza_i_htRptParams = new Hashtable();
                callaza_i_htRptParams.Add("@DenOd", CALLAZA_p_Items.get_Item("CALLAZA_EDOD2").CALLAZA_p_ValueConverted);
                callaza_i_htRptParams.Add("@DenDo", CALLAZA_p_Items.get_Item("CALLAZA_EDDO2").CALLAZA_p_ValueConverted);
                callaza_i_htRptParams.Add("@BankUct", CALLAZA_p_Items.get_Item("CALLAZA_CUC2").CALLAZA_p_ValueConverted);
                callaza_i_htRptParams.Add("Lng", CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);

                //thread
                Thread callaza_l_thTlac = new Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadTlac));
                callaza_l_thTlac.SetApartmentState(ApartmentState.STA);
                callaza_l_thTlac.Start();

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

        /// <summary>
        /// Shows the report from the name, location and parameter fields. The thread flag is
        /// cleared in finally, so a failed report still lets the form close, and the error is shown
        /// with the form name in front.
        /// </summary>
        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                callaza_i_bThread = true;
                

                CALLAZA_ReportView callaza_l_clsRpt = new CALLAZA_ReportView(CALLAZA_p_AddOn);
                callaza_l_clsRpt.CALLAZA_m_ShowReport(callaza_i_sRptName, callaza_i_sRptLocation, callaza_i_htRptParams);

            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + ex.Message);
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// Both checks run for the current code, and the account check comes second. When both
        /// fail, the account label replaces the date label, so only one label follows the common
        /// message text.
        /// </summary>
        private bool CALLAZA_m_ValidateItems(out string callaza_a_sErrMsg)
        {
            bool callaza_l_bValid = true;

            callaza_a_sErrMsg = "";

            switch (callaza_i_sKodTlace)
            {
                case "PoklKniha":
                    // Both values go through CALLAZA_m_ParseInt and are compared as integers. For
                    // example, if the end item parses to 5 and the start item to 7, the range is
                    // rejected; equal values pass.
                    callaza_l_bValid = CALLAZA_m_ParseInt(CALLAZA_p_Items.get_Item("CALLAZA_EDDO1").CALLAZA_p_ValueConverted) >= CALLAZA_m_ParseInt(CALLAZA_p_Items.get_Item("CALLAZA_EDOD1").CALLAZA_p_ValueConverted);
                    if (!callaza_l_bValid)
                    {
                        callaza_a_sErrMsg = CALLAZA_p_Items.get_Item("CALLAZA_LDOD1").CALLAZA_p_SboStaticText.Caption + ": ";
                    }

                    if (CALLAZA_p_Items.get_Item("CALLAZA_CUC1").CALLAZA_p_ValueConverted == "")
                    {
                        callaza_l_bValid = false;
                        callaza_a_sErrMsg = CALLAZA_p_Items.get_Item("CALLAZA_LUC1").CALLAZA_p_SboStaticText.Caption + ": ";
                    }
                    break;
                case "BankVypis":
                    callaza_l_bValid = CALLAZA_m_ParseInt(CALLAZA_p_Items.get_Item("CALLAZA_EDDO2").CALLAZA_p_ValueConverted) >= CALLAZA_m_ParseInt(CALLAZA_p_Items.get_Item("CALLAZA_EDOD2").CALLAZA_p_ValueConverted);
                    if (!callaza_l_bValid)
                    {
                        callaza_a_sErrMsg = CALLAZA_p_Items.get_Item("CALLAZA_LDOD2").CALLAZA_p_SboStaticText.Caption + ": ";
                    }

                    if (CALLAZA_p_Items.get_Item("CALLAZA_CUC2").CALLAZA_p_ValueConverted == "")
                    {
                        callaza_l_bValid = false;
                        callaza_a_sErrMsg = CALLAZA_p_Items.get_Item("CALLAZA_LUC2").CALLAZA_p_SboStaticText.Caption + ": ";
                    }
                    break;
            }

            if (!callaza_l_bValid)
            {
                // The language text keyed CALLAZA_m_ValidateItems_01 is put in front of the label,
                // giving a message of the form text plus label plus ": ".
                callaza_a_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ValidateItems_01") + callaza_a_sErrMsg;
            }

            return callaza_l_bValid;
        }
        #endregion Private Functions
    }
}
