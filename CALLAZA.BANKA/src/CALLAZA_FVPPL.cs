/*
 * Collects a payment method, a currency, a due date and a date range, checks them, and opens form
 * CALLAZA_FDPPL with this form as parent. Choosing a method in CALLAZA_CMET looks up its
 * sub-module code and sets callaza_i_bPermission from two module permission checks. The same
 * choice also fills CALLAZA_EUCET from a query and enables CALLAZA_HOkaP only for sub-modules S01
 * to S04. Pressing item 3 requires a method, the permission, a due date not before today and a
 * currency that CALLAZA_m_GetISOCurrCod accepts without an error text. CALLAZA_m_Continue then
 * copies nine item values into the hashtable exposed as CALLAZA_p_FormParams before it creates the
 * next form.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;
using SAPbouiCOM;

namespace CALLAZA.BANKA
{
    /// <summary>
    /// CALLAZA_FVPPL description.
    /// </summary>
    public partial class CALLAZA_FVPPL : CALLAZA_Form
    {
        // Fields of the form (the state its constructor and event handlers keep).
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Created empty; CALLAZA_m_Continue adds its nine keys on first use and overwrites their
        /// values on each later call.
        /// </summary>
        private Hashtable callaza_i_htFormParams;
        /// <summary>
        /// False until a method with a sub-module code passes both permission checks; it is reset
        /// on each method change, and item 3 does nothing while it is false.
        /// </summary>
        private bool callaza_i_bPermission;
        /// <summary>
        /// _sDatumIBAN is set at the end of CALLAZA_m_LoadForm and exposed through p_DatumIBAN;
        /// callaza_i_sSelectUcet keeps its placeholder and is copied on each use.
        /// </summary>
        private string _sDatumIBAN, callaza_i_sSelectUcet;

        /// <summary>CALLAZA.BANKA.CALLAZA_FVPPL constructor.</summary>
        /// <param name="callaza_a_clsAddOn">CALLAZA_AddOn Object</param>
        /// <param name="callaza_a_sFormName">Form's name</param>
        /// <param name="callaza_a_ParentObject">Object calling form</param>
        public CALLAZA_FVPPL(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sFormName = "CALLAZA_FVPPL";
            callaza_i_sErrMsg = string.Empty;

            callaza_i_htFormParams = new Hashtable();
            _sDatumIBAN = "";
            callaza_i_sSelectUcet = "";

            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Index 1 of the SQL source file holds the query whose callaza_parameter placeholder
            // is filled with the escaped method code.
            callaza_i_sSelectUcet = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
        }

        /// <summary>CALLAZA_AddOn - CALLAZA.BANKA.CALLAZA_AddOn object</summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>CALLAZA_Bussiness</summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>Remark</summary>
        public System.Collections.Hashtable CALLAZA_p_FormParams
        {
            get
            {
                return callaza_i_htFormParams;
            }
        }

        /// <summary>Remark</summary>
        public string p_DatumIBAN
        {
            get
            {
                return _sDatumIBAN;
            }
        }

        /// <summary>Remark</summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>Remark</summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
				{
					case "CALLAZA_CMET":
                        // Cleared first, so a method without a sub-module code leaves the
                        // permission false.
                        callaza_i_bPermission = false;
                        String sSubModulCod = CALLAZA_p_Bussiness.CALLAZA_m_GetSubModulFromPayMethCod(CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted);
                        if (sSubModulCod != "")
                        {
                            // The PRIPRPL module and the PLPR module for this sub-module must both
                            // be permitted.
                            callaza_i_bPermission = (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PRIPRPL", CALLAZA_DEMO.CALLAZA_p_UseDemo, true) && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", sSubModulCod, CALLAZA_DEMO.CALLAZA_p_UseDemo, true));
                        }
						
                        // Replace swaps every occurrence of callaza_parameter for the escaped
                        // method code.
                        string callaza_l_sSelectUcet = callaza_i_sSelectUcet.Replace("callaza_parameter", callaza_m_SqlTextLiteral(CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted));
						// The first value of the result goes into CALLAZA_EUCET.
						string callaza_l_sUcet	= CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelectUcet);
						
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EUCET", callaza_l_sUcet);
                        // CALLAZA_HOkaP is reset to "N" on every method change, before its enabled
                        // state is decided.
                        CALLAZA_p_Items["CALLAZA_HOkaP"].CALLAZA_p_ValueConverted = "N";

                        if (sSubModulCod == "S01" || sSubModulCod == "S02" || sSubModulCod == "S03" || sSubModulCod == "S04")
                        {
                            CALLAZA_p_Items["CALLAZA_HOkaP"].CALLAZA_p_SboItem.Enabled = true;
                        }
                        else
                        {
                            // The item is disabled only when it is currently enabled.
                            if (CALLAZA_p_Items["CALLAZA_HOkaP"].CALLAZA_p_SboItem.Enabled)
                            {
                                CALLAZA_p_Items["CALLAZA_HOkaP"].CALLAZA_p_SboItem.Enabled = false;
                            }
                        }
						break;

                    case "CALLAZA_CMEN":
                        // Called only for its error text; a non-empty text is shown and the chosen
                        // currency is left as it is.
                        CALLAZA_p_Bussiness.CALLAZA_m_GetISOCurrCod(CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted, out callaza_i_sErrMsg);
                        
                        if (callaza_i_sErrMsg != "")
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
						break;
				}
            }
            catch
            {
            }

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Only item 3 is checked here, after the platform has already handled the press.
                if (pVal.ItemUID == "3")
                {
                    
                    // An empty method shows message 01; a method without permission shows nothing
                    // and opens no form.
                    if (CALLAZA_p_Items["CALLAZA_CMET"].CALLAZA_p_ValueConverted == "")
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                    else if (callaza_i_bPermission)
                    {
                        bool bContinue = true;
                        if (bContinue)
                        {
                            // Both dates go through CALLAZA_m_ParseInt and are compared as
                            // integers; a due date whose value is below today's shows message 02
                            // and stops.
                            string callaza_l_sDatumSplatnostiForSQL = CALLAZA_p_Items["CALLAZA_EDSPL"].CALLAZA_p_ValueConverted;
                           
                            string callaza_l_sDatumOdForSQL = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                            int callaza_l_iDatumOd = CALLAZA_m_ParseInt(callaza_l_sDatumOdForSQL);
                            int callaza_l_iDatumSplatnosti = CALLAZA_m_ParseInt(callaza_l_sDatumSplatnostiForSQL);
                            
                            //callaza_l_iDatumSplatnosti cannot be < callaza_l_iDatumOd
                            if (callaza_l_iDatumOd > callaza_l_iDatumSplatnosti)
                            {
                                bContinue = false;
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_02");
                                
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }

                        if (bContinue)
                        {
                            // The currency is checked again at press time, and only an empty error
                            // text leads to CALLAZA_m_Continue.
                            CALLAZA_p_Bussiness.CALLAZA_m_GetISOCurrCod(CALLAZA_p_Items["CALLAZA_CMEN"].CALLAZA_p_ValueConverted, out callaza_i_sErrMsg);
                            
                            if (callaza_i_sErrMsg != "")
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                            else
                            {
                                CALLAZA_m_Continue();
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // the company's outgoing payment methods and its currencies
                CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CMET"].CALLAZA_p_SboComboBox, CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 92), false);
                CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CMEN"].CALLAZA_p_SboComboBox, CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 95), false);
                // The currency combo defaults to the local currency, and HPRP and HPA default to
                // "Y".
                CALLAZA_p_Items["CALLAZA_CMEN"].CALLAZA_p_ValueConverted = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;

                CALLAZA_p_Items["CALLAZA_HPRP"].CALLAZA_p_ValueConverted = "Y";
                CALLAZA_p_Items["CALLAZA_HPA"].CALLAZA_p_ValueConverted = "Y";
                // The due date and both ends of the range start at today's date in SQL format.
                CALLAZA_p_Items["CALLAZA_EDSPL"].CALLAZA_p_ValueConverted = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                CALLAZA_p_Items["CALLAZA_EDSOD"].CALLAZA_p_ValueConverted = CALLAZA_p_Items["CALLAZA_EDSPL"].CALLAZA_p_ValueConverted;
                CALLAZA_p_Items["CALLAZA_EDSDO"].CALLAZA_p_ValueConverted = CALLAZA_p_Items["CALLAZA_EDSPL"].CALLAZA_p_ValueConverted;

                CALLAZA_p_Bussiness.CALLAZA_m_CorrectNegativeValues_BAmP("PPL");

                // The form is selected only when it is not already selected.
                if (!CALLAZA_p_SboForm.Selected)
                {
                    CALLAZA_p_SboForm.Select();
                }

                CALLAZA_m_ModeOk();

                // Read last, so an exception earlier in loading leaves _sDatumIBAN empty.
                _sDatumIBAN = CALLAZA_p_Bussiness.m_GetDatumIBAN();
            }
            catch (Exception e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL text, so a'b becomes
        /// a''b; null is returned as null.
        /// </summary>
        private static string callaza_m_SqlTextLiteral(string callaza_a_sValue)
        {
            return (callaza_a_sValue == null) ? callaza_a_sValue : callaza_a_sValue.Replace("'", "''");
        }

        private void CALLAZA_m_Continue()
        {
            try
            {
                // The keys are added only once, because adding an existing key to a Hashtable
                // throws.
                if (callaza_i_htFormParams.Count == 0)
                {
                    callaza_i_htFormParams.Add("CALLAZA_CMET", "");
                    callaza_i_htFormParams.Add("CALLAZA_CMEN", "");
                    callaza_i_htFormParams.Add("CALLAZA_EDSPL", "");
                    callaza_i_htFormParams.Add("CALLAZA_EDSOD", "");
                    callaza_i_htFormParams.Add("CALLAZA_EDSDO", "");
                    callaza_i_htFormParams.Add("CALLAZA_HGRP", "");
                    callaza_i_htFormParams.Add("CALLAZA_HPRP", "");
                    callaza_i_htFormParams.Add("CALLAZA_HPA", "");
                    callaza_i_htFormParams.Add("CALLAZA_HOkaP", "");
                }
                
                // Values are copied at press time, so later edits on this form change the
                // parameters only on the next press.
                callaza_i_htFormParams["CALLAZA_CMET"] = CALLAZA_p_Items["CALLAZA_CMET"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_CMEN"] = CALLAZA_p_Items["CALLAZA_CMEN"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_EDSPL"] = CALLAZA_p_Items["CALLAZA_EDSPL"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_EDSOD"] = CALLAZA_p_Items["CALLAZA_EDSOD"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_EDSDO"] = CALLAZA_p_Items["CALLAZA_EDSDO"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_HGRP"] = CALLAZA_p_Items["CALLAZA_HGRP"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_HPRP"] = CALLAZA_p_Items["CALLAZA_HPRP"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_HPA"] = CALLAZA_p_Items["CALLAZA_HPA"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_HOkaP"] = CALLAZA_p_Items["CALLAZA_HOkaP"].CALLAZA_p_ValueConverted;

                // The caller form is set before CALLAZA_FDPPL is created.
                CALLAZA_p_CallerForm = this;

                callaza_i_clsAddOn.CALLAZA_m_CreateForm("CALLAZA_FDPPL", this);
            }
            catch (Exception e)
            {
                // Any failure while copying or creating the form is shown as a message box.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
        }
    }
}
