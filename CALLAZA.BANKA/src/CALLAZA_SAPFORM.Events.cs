/*
 * Routes SAP Business One UI item events and form-data events for many system and add-on form
 * types to module-specific handlers. Most overrides switch on the event's FormTypeEx, run at most
 * one branch, and require CALLAZA_m_EnabledAction together with a licence check through
 * CALLAZA_m_IsPermittedModul. Each override then passes the event to the base class. The
 * before-action overrides for click, double click, item press and form close skip that base call
 * once they have set BubbleEvent to false. State shared between events lives in instance fields.
 * callaza_i_bWriteBPfromCFL is set by a picker selection and cleared when the viewer form closes,
 * callaza_i_bF120060805Close lets a later got-focus event close its form, and CALLAZA_p_CallerForm
 * links a picker or common form back to the add-on form that opened it until that link is used.
 */
using System;
using CALLAZA.Base;
using SAPbouiCOM;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_SAPFORM : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// Runs after a choose-from-list selection. Only for form 120060803, item 10000085, column
        /// 10000003, with the ZAP module licensed and checkbox 10000084 ticked does it collect into
        /// callaza_i_alConnBP the connected partners of the picked partners that are not already
        /// part of the form's partner set. The base handler runs in every case.
        /// </summary>
        protected override void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Passing false means no message box is shown when the add-on is not ready; the
            // selection then simply falls through to the base handler.
            if (CALLAZA_m_EnabledAction(false))
            {
                SAPbouiCOM.IChooseFromListEvent oCFL = (SAPbouiCOM.IChooseFromListEvent)pVal;
                string sCFLID = oCFL.ChooseFromListUID;
                // The form is looked up by the picker event's own FormUID, so it is the form that
                // owns the picker.
                SAPbouiCOM.Form oForm = CALLAZA_p_SboApplication.Forms.Item(oCFL.FormUID);

                // bFormCFL ends up true only when the form has at least one picker and none of
                // them has UniqueID "-1". An empty picker collection or any "-1" entry skips all
                // handling.
                bool bFormCFL = false;
                if (oForm.ChooseFromLists.Count > 0)
                {
                    bFormCFL = true;
                    foreach (SAPbouiCOM.ChooseFromList oItemChooseFromList in oForm.ChooseFromLists)
                    {
                        if (oItemChooseFromList.UniqueID == "-1")
                        {
                            bFormCFL = false;
                            break;
                        }
                    }
                }

                if (bFormCFL)
                {
                    SAPbouiCOM.ChooseFromList oChooseFromList = oForm.ChooseFromLists.Item(sCFLID);
                    SAPbouiCOM.DataTable oDataTable = oCFL.SelectedObjects;

                    // A null table means no rows were picked, so nothing is collected.
                    if (oDataTable != null)
                    {
                        // Errors outside the inner partner block are caught here and shown in a
                        // message box, so they never stop the base call.
                        try
                        {
                            if (oForm.TypeEx == "120060803")//CALLAZA Imp.- prohlizec dokladu
                            {
                                if (oCFL.ItemUID == "10000085" && oCFL.ColUID == "10000003" && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("ZAP", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                                {
                                    // The value read for checkbox 10000084 is cast straight to
                                    // bool, so the helper must return a boolean for this item.
                                    if ((bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(oForm, "10000084"))   //zobrazit prirazene partnery
                                    {
                                        // Once the flag is set, this whole block is skipped.
                                        // Selections made before that still rebuild the list from
                                        // scratch.
                                        if (!callaza_i_bWriteBPfromCFL)
                                        {
                                            try
                                            {
                                                // Cleared first so the list holds only candidates
                                                // from this selection, not from an earlier one.
                                                callaza_i_alConnBP.Clear();
                                                string sText;
                                                // alReal collects card codes of partners already
                                                // loaded plus those just picked. alReserve collects
                                                // the ConnBP values already present in the loaded
                                                // OCRD rows. alOut collects picked ConnBP values not
                                                // found in alReserve.
                                                System.Collections.ArrayList alReal = new System.Collections.ArrayList();
                                                System.Collections.ArrayList alReserve = new System.Collections.ArrayList();
                                                System.Collections.ArrayList alOut = new System.Collections.ArrayList();

                                                //plni se v nactenem partnerovi ocrd
                                                DBDataSource dbOCRD = oForm.DataSources.DBDataSources.Item("OCRD");
                                                // With Size 0 the loop would not run anyway. In that
                                                // case alReal and alReserve stay empty, and every
                                                // non-empty picked ConnBP goes to alOut.
                                                if (dbOCRD.Size > 0)
                                                {
                                                    for (int i = 0; i < dbOCRD.Size; i++)
                                                    {
                                                        // Values are trimmed so that they compare equal to
                                                        // the codes read from the picker table.
                                                        alReal.Add(dbOCRD.GetValue("CardCode", i).Trim());
                                                        alReserve.Add(dbOCRD.GetValue("ConnBP", i).Trim());
                                                    }
                                                }
                                                //plni se z CFL - jejich hlavni partner (zde default = True)
                                                for (int i1 = 0; i1 < oDataTable.Rows.Count; i1++)
                                                {
                                                    // Worked example: OCRD holds C1 with an empty
                                                    // ConnBP. The picker returns (C2, ConnBP C1) and
                                                    // (C3, ConnBP C9). alReal becomes C1, C2, C3,
                                                    // alReserve holds "", and alOut gets C1 and C9. The
                                                    // loop below drops C1 because it is in alReal and
                                                    // keeps C9.
                                                    sText = oDataTable.GetValue("CardCode", i1).ToString();
                                                    if (!alReal.Contains(sText))
                                                        alReal.Add(sText);

                                                    sText = oDataTable.GetValue("ConnBP", i1).ToString();
                                                    // An empty ConnBP means the picked partner has no
                                                    // connected partner, so nothing is queued. alOut
                                                    // itself may hold duplicates; they are filtered at
                                                    // the next step.
                                                    if (sText != "" && !alReserve.Contains(sText))
                                                        alOut.Add(sText);
                                                }

                                                //test, jestli pridavany partner ve vylovu ocrd a ocrd z CFL uz je v nacitanem RF_CALLAZA_CBP
                                                for (int i1 = 0; i1 < alOut.Count; i1++)
                                                {
                                                    // A candidate is kept only if it is not itself one
                                                    // of the real partners and is not already in the
                                                    // list. This check also removes duplicates that came
                                                    // from several picked rows.
                                                    if (!alReal.Contains(alOut[i1]) && !callaza_i_alConnBP.Contains(alOut[i1]))
                                                    {
                                                        // The flag is set only when at least one candidate
                                                        // is added. A selection that adds nothing leaves it
                                                        // false, so the next selection runs the block again.
                                                        callaza_i_alConnBP.Add(alOut[i1]);
                                                        // The flag stays set until the viewer form closes,
                                                        // so later picker selections on the same form skip
                                                        // the whole block and do not refill
                                                        // callaza_i_alConnBP.
                                                        callaza_i_bWriteBPfromCFL = true;
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // Errors in the partner collection are reported and
                                                // swallowed, so the outer catch and the base call
                                                // still follow.
                                                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
                        }
                    }
                }
            }

            // The base handler always runs here and is what assigns BubbleEvent for this
            // after-action event.
            base.CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        /// <summary>
        /// Before the OK button is processed on a cash document form in add mode, cancels the click
        /// when CALLAZA_m_IsMyPoklDocNum rejects the document number. Otherwise it lets
        /// CALLAZA_Pokladna handle the click, then the base class.
        /// </summary>
        protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                if (CALLAZA_m_EnabledAction(false))
                {
                    switch (pVal.FormTypeEx)
                    {
                        case "170"://Prijmovy Pokladni Doklad
                        case "426"://Vydajovy Pokladni Doklad
                            if (CALLAZA_m_IsFormPokladna(pVal.FormUID) && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                            {
                                // sPrType is filled by CALLAZA_m_IsMyPoklDocNum and appended to
                                // the localized error text, so the message names the value it
                                // reports.
                                string sPrType = "";
                                // The number check runs only when callaza_i_sFindKey is empty;
                                // with any value there it is skipped and the click goes straight
                                // to the handler.
                                if (callaza_i_sFindKey == "")
                                {
                                    // Only the add mode of the UI API form modes is checked; only
                                    // the first item, the OK button, is checked.
                                    if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE && pVal.ItemUID == "1" &&
                                        !CALLAZA_m_IsMyPoklDocNum(pVal.FormUID, out sPrType))
                                    {
                                        // Setting BubbleEvent to false in a before-action event
                                        // stops SAP from processing the click, so the document is
                                        // not added.
                                        BubbleEvent = false;
                                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CLICK_BeforeActionTRUE_01");
                                        callaza_i_sErrMsg += sPrType;
                                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                    }
                                }
                                // The cash document handler and the base handler see only clicks
                                // that were not blocked above.
                                if (BubbleEvent)
                                    CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_ClickT(pVal);
                            }
                            break;
                    }
                }
            }
            catch
            {
                // Any exception cancels the click and also skips the base handler, because
                // BubbleEvent is checked after the catch.
                BubbleEvent = false;
            }
            if (BubbleEvent)
                base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Handles double clicks before SAP processes them. Here CALLAZA_m_EnabledAction is called
        /// with true, so the user is told when the add-on is active but not ready.
        /// </summary>
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            switch (pVal.FormTypeEx)
            {
                // Form 9999 is handled only through CALLAZA_m_HandleForm9999, which checks the
                // licence per caller form itself.
                case "9999":
                    if (CALLAZA_m_EnabledAction(true))
                        CALLAZA_m_HandleForm9999(pVal);
                    break;

                case "10072":    //CFL CALLAZA Předkontace
                    if (CALLAZA_m_EnabledAction(true) && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PREC", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                    {
                        // Row 0 is skipped, so only rows from 1 upward reach the handler.
                        if (pVal.Row != 0)
                        {
                            // The handler sets BubbleEvent itself and can cancel the double click.
                            // A false value also keeps the base handler from running.
                            CALLAZA_m_HandleFormCFL10072(ref pVal, out BubbleEvent);
                        }
                    }
                    break;
            }

            if (BubbleEvent)
                base.CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }


        /// <summary>
        /// After a double click on a row other than 0 in item 3 of form 155, runs the CENSPEC
        /// handler. The base handler always follows.
        /// </summary>
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.FormTypeEx == "155" && pVal.ItemUID == "3" && pVal.Row != 0&&
                CALLAZA_m_EnabledAction(false) && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("CENSPEC", CALLAZA_DEMO.CALLAZA_p_UseDemo))
            {
                CALLAZA_m_HandleF155_DC_CenSpec(ref pVal);
            }
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        /// <summary>
        /// Handles item presses before SAP processes them. Only the cash document forms and form
        /// 608 can cancel the press; 10072 does so through its handler's out parameter.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                if (CALLAZA_m_EnabledAction(false))
                {
                    switch (pVal.FormTypeEx)
                    {
                        case "170"://Prijmovy Pokladni Doklad
                        case "426"://Vydajovy Pokladni Doklad
                            
                            if (CALLAZA_m_IsFormPokladna(pVal.FormUID) &&
                                CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                            {
                                // 3 is the numeric value of BoFormMode.fm_ADD_MODE, the same
                                // condition the click handler writes with the enum name.
                                if (pVal.FormMode == 3 && pVal.ItemUID == "1")  //pri pridavani Platby
                                {
                                    // A demo licence over its limit cancels the save; the message
                                    // text comes back in callaza_i_sErrMsg.
                                    if (!CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_i_sErrMsg, false, "POKL"))
                                    {
                                        BubbleEvent = false;
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                    }
                                    else
                                    {
                                        // The cash document handler runs only when the demo check
                                        // passes. A failed check leaves BubbleEvent false, which
                                        // stops both SAP and the base handler.
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_ItemPressedT(pVal);
                                    }
                                }
                                // Both breaks leave the switch; a non-cash form of type 170 or 426
                                // just passes through untouched.
                                break;
                            }
                            break;

                        case "9999":
                            // No licence check is made here; CALLAZA_m_HandleForm9999 applies one
                            // per caller form.
                            CALLAZA_m_HandleForm9999(pVal);
                            break;

                        case "10072":    //CFL CALLAZA Předkontace
                            // The outer CALLAZA_m_EnabledAction(false) already gates this case, so
                            // no message box is shown when the add-on is not ready.
                            if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PREC", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                            {
                                if (pVal.Row != 0)
                                {
                                    CALLAZA_m_HandleFormCFL10072(ref pVal, out BubbleEvent);
                                }
                            }
                            break;

                        case "608":   //faktura prijata
                            // CALLAZA_m_EnabledAction is checked a second time, with the same
                            // result as the outer check.
                            if (CALLAZA_m_EnabledAction(false) && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("CENSPEC", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                            {
                                // The handler's boolean result becomes BubbleEvent, so a false
                                // return cancels the press on the received invoice form.
                                BubbleEvent = CALLAZA_m_HandleF608_IP_CenSpec(ref pVal);
                            }
                            break;
                    }
                }
            }
            catch
            {
            }
            // If an exception was swallowed, BubbleEvent keeps the value it had when the exception
            // was thrown. The base handler still runs if that value is true.
            if (BubbleEvent)
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }


        /// <summary>
        /// Handles item presses after SAP has processed them, dispatching by form type and pressed
        /// item. Exceptions are swallowed and the base handler always runs.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (CALLAZA_m_EnabledAction(false))
                {
                    switch (pVal.FormTypeEx)
                    {
                        case "505"://
                            if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", CALLAZA_DEMO.CALLAZA_p_UseDemo) &&
                                pVal.ItemUID == "CALLAZA_BABO")  //kliknuti na tlac. realne slozeni priplatku
                            {
                                CALLAZA_m_HandleForm505_ABODef(ref pVal);
                            }
                            break;

                        case "170"://Prijmovy Pokladni Doklad
                        case "426"://Vydajovy Pokladni Doklad
                            if (CALLAZA_m_IsFormPokladna(pVal.FormUID) &&       //je navazano na formData 170 ci 426 (Ptype<>"")
                                CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                            {
                                // CALLAZA_p_CallerForm is passed along so the cash document
                                // handler can work with the add-on form linked to this one.
                                CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_ItemPressedF(pVal, CALLAZA_p_CallerForm);
                            }
                            break;

                        case "138":   //journal
                            // The journal handler runs only when OK button 1 is pressed, the POKL
                            // module is licensed and account segmentation is enabled in the
                            // add-on.
                            if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo) &&
                                pVal.ItemUID == "1" && 
                                CALLAZA_p_AddOn.CALLAZA_p_EnableAccountSegmentation)
                            {
                                CALLAZA_m_HandleForm138_ActSep();
                            }
                            break;

                        case "392"://RF_CALLAZA_IMPD import zahranicniho vypisu
                            // Without the IMPD licence, no branch below runs for this form type.
                            if(!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("IMPD", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                            {
                                break;
                            }
                            // The statement import starts only from button CALLAZA_BIMPD in add
                            // mode; other modes are sent to the branch at the end.
                            if (pVal.ItemUID == "CALLAZA_BIMPD" && 
                                pVal.FormMode == (int)BoFormMode.fm_ADD_MODE) 
                            {
                                if(CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_i_sErrMsg, true, "IMPD"))
                                {
                                    // The form is stored in a field rather than a local, so it
                                    // stays reachable after this handler returns.
                                    callaza_i_sboFormIMPD = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                                    DBDataSource dbJDT1 = callaza_i_sboFormIMPD.DataSources.DBDataSources.Item("JDT1");
                                    // The import starts only while JDT1 holds exactly one row
                                    // whose Account is blank, that is, while the journal lines are
                                    // still empty. With Size 2, or one row with an account,
                                    // message _03 is shown instead.
                                    if(dbJDT1.Size == 1 && dbJDT1.GetValue("Account", 0).Trim() == "")
                                    {
                                        CALLAZA_m_GetFile();
                                    }
                                    else
                                    {
                                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_03");
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                                    }
                                }
                                else
                                {
                                    // callaza_i_sErrMsg here is the text returned by the failed
                                    // demo check.
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                                }
                            }
                            else if (pVal.ItemUID == "CALLAZA_BIMPD" && 
                                     pVal.FormMode != (int)BoFormMode.fm_ADD_MODE) 
                            {
                                // Pressing the import button in any mode other than add mode only
                                // shows message _01.
                                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                            }
                            break;

                        case "60090"://RF_CALLAZA_HOTPLAT tlacitko stornovani fakturu nebo splatky
                            if (pVal.ItemUID == "CALLAZA_BSTF" && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("HOTP", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                            {
                                // This runs only for button CALLAZA_BSTF with the HOTP module
                                // licensed.
                                CALLAZA_m_StornoFakturaPlatbaEnabled(ref pVal);
                            }
                            break;

                        case "608"://Faktura prijata upravy
                            if (pVal.ItemUID == "CALLAZA_BOK" && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("CENSPEC", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                            {
                                // The boolean result is ignored here, since an after-action event
                                // can no longer be cancelled.
                                CALLAZA_m_HandleF608_IP_CenSpec(ref pVal);
                            }
                            break;

                        case "120060805":
                            // No licence check is made for this form; the handler receives the tag
                            // "IP" for item pressed.
                            CALLAZA_m_HandleF120060805(ref pVal, "IP");
                            break;

                        case "WELRILIO_BPPL": //okno Zálohy
                            m_HandleFormBPPL(pVal);
                            break;

                        case "134": //A/R Invoice "Vystavená faktura"
                            // The handler runs only while the invoice is in OK mode, meaning a
                            // saved document with no unsaved edits.
                            if (pVal.ItemUID == "CALLAZA_BOBUKB" && pVal.FormMode == (int)BoFormMode.fm_OK_MODE)
                            {
                                m_HandleForm134_BOVBU(ref pVal);
                            }
                            break;
                    }
                }
            }
            catch
            {
            }
            // The base handler runs even after a swallowed exception.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// After an item on form 120060805 gets focus, closes that form if
        /// callaza_i_bF120060805Close was set. Closing happens here, not at the point where the
        /// flag is set.
        /// </summary>
        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (CALLAZA_m_EnabledAction(false))
                {
                    switch (pVal.FormTypeEx)
                    {
                        case "120060805"://Zaveruka pohledavky - API  doklad

                            if (callaza_i_bF120060805Close == true)
                            {    //zde se okno uzavira z CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE .../btn "Pokračovat"
                                // The flag is cleared before Close, so a later focus event does
                                // not try to close the form again, even if Close throws.
                                callaza_i_bF120060805Close = false;

                                try
                                {
                                    CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID).Close();   //uzavreni okna F120060805
                                }
                                catch (Exception ex)
                                {
                                    CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
                                }
                            }
                            break;
                    }

                }
            }
            catch
            {
            }
            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        /// <summary>
        /// After an item on a linked cash document form loses focus, passes the event to
        /// CALLAZA_Pokladna. The base handler always follows.
        /// </summary>
        protected override void CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (CALLAZA_m_EnabledAction(false))
                {
                    switch (pVal.FormTypeEx)
                    {
                        case "170"://Prijmovy Pokladni Doklad
                        case "426"://Vydajovy Pokladni Doklad
                            if (CALLAZA_m_IsFormPokladna(pVal.FormUID) &&
                                CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                            {
                                CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_LostFocusF(pVal);
                                
                            }
                            break;
                    }

                }
            }
            catch
            {
            }
            base.CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        /// <summary>
        /// After validation of an item on a linked cash document form, passes the event to
        /// CALLAZA_Pokladna. The base handler always follows.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (CALLAZA_m_EnabledAction(false))
                {
                    switch (pVal.FormTypeEx)
                    {
                        case "170"://Prijmovy Pokladni Doklad
                        case "426"://Vydajovy Pokladni Doklad
                            if (CALLAZA_m_IsFormPokladna(pVal.FormUID) &&
                                CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                            {
                                CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_ValidateF(pVal);
                            }
                            break;
                    }
                }
            }
            catch
            {
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// After a cash document is added, lets CALLAZA_Pokladna finish its own processing, then
        /// starts printing for that form type.
        /// </summary>
        protected override void CALLAZA_m_FORM_DATA_ADD_BeforeActionFALSE(ref SAPbouiCOM.BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent)
        {
            try
            {
                if (CALLAZA_m_EnabledAction(false))
                {
                    switch (BusinessObjectInfo.FormTypeEx)//Pokladni Doklady 
                    {
                        case "170"://Prijmovy Pokladni Doklad
                        case "426"://Vydajovy Pokladni Doklad
                            if (CALLAZA_m_IsFormPokladna(BusinessObjectInfo.FormUID) &&
                                CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                            {
                                CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_FormDataAddF(BusinessObjectInfo);
                                // Printing comes second, so it runs only if the add handler
                                // returned without throwing. An exception skips it silently.
                                CALLAZA_m_HandlePrinting(BusinessObjectInfo.FormTypeEx);
                            }
                            break;
                    }
                }
            }
            catch
            {
            }
            base.CALLAZA_m_FORM_DATA_ADD_BeforeActionFALSE(ref BusinessObjectInfo, out BubbleEvent);
        }

        /// <summary>
        /// After a cash document is loaded into its form, lets CALLAZA_Pokladna set the form modes
        /// for the loaded data.
        /// </summary>
        protected override void CALLAZA_m_FORM_DATA_LOAD_BeforeActionFALSE(ref SAPbouiCOM.BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent)
        {
            try
            {
                if (CALLAZA_m_EnabledAction(false))
                {
                    switch (BusinessObjectInfo.FormTypeEx)
                    {
                        case "170":
                        case "426":
                            if (CALLAZA_m_IsFormPokladna(BusinessObjectInfo.FormUID) &&
                                CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                            {

                                CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_SetFormModes(BusinessObjectInfo);
                                
                            }
                            break;
                    }
                }
            }
            catch
            {
            }
            base.CALLAZA_m_FORM_DATA_LOAD_BeforeActionFALSE(ref BusinessObjectInfo, out BubbleEvent);
        }

        /// <summary>
        /// Decides before SAP closes a form whether the close may go ahead, and resets
        /// callaza_i_sMenu1296 for a set of form types.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                if (CALLAZA_m_EnabledAction(false))
                {
                    switch (pVal.FormTypeEx)
                    {
                        case "608"://Faktura prijata (run CenSpec)
                            // The CENSPEC handler's result becomes BubbleEvent, so it can keep the
                            // received invoice form open.
                            if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("CENSPEC", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                                BubbleEvent = CALLAZA_m_HandleF608_FC_CenSpec(ref pVal);
                            break;

                        case "392"://RF_CALLAZA_IMPD, muze byt nacitany zahr.vypis
                            // While callaza_i_bThread is true, the import form cannot be closed.
                            // callaza_i_sMenu1296 is then also left unchanged, because of the
                            // break.
                            if (callaza_i_bThread)
                            {
                                BubbleEvent = false;
                                break;
                            }     
                            // Clearing callaza_i_sMenu1296 on close means the next form of these
                            // types does not take over the previous menu choice.
                            callaza_i_sMenu1296 = "";
                            break;
                        // These form types only reset callaza_i_sMenu1296 on close and never block
                        // it.
                        case "-141":    //IM - ruzne Menu
                        case "-65309":
                        case "-133":    //Contact employee
                        case "-179":    //FI - Bank Statement
                        case "-181":    //FI - Reconciliation 
                        case "-70002":  //FI  report: Trial Balance
                        case "-70008":  //FI report: General Ledger
                        case "-170":    //Incomming payment fi report: 
                            callaza_i_sMenu1296 = "";
                            break;
                    }
                }
            }
            catch
            {
            }
            if (BubbleEvent)
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// After SAP closes a form, notifies the linked caller form when one of its pickers closed,
        /// and resets per-form state for the other listed types.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (CALLAZA_m_EnabledAction(false))
                {
                    switch (pVal.FormTypeEx)
                    {
                        case "10001": //CFL Sablony
                            // Template picker 10001 is gated by the PLPR licence, while the other
                            // pickers below are gated by PREC; all use the same caller
                            // notification.
                            if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                            {
                                CALLAZA_m_HandleFormCFL(pVal);
                            }
                            break;

                        case "10003": //CFL Ucet
                        case "10017": //CFL Banka
                        case "10019": //CFL Cislo dochazkoveho zarizeni
                        case "10022": //CFL Stredisko
                        case "10072": //CFL CALLAZA Předkontace
                            if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PREC", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                            {
                                CALLAZA_m_HandleFormCFL(pVal);
                            }
                            break;

                        case "120060803":   //CALLAZA Imp.- prohlizec dokladu
                            // Clearing this flag lets the next viewer form of this type collect
                            // connected partners again on its first picker selection.
                            callaza_i_bWriteBPfromCFL = false;
                            break;

                        case "9999":        //SBOCOMMON
                            CALLAZA_m_HandleForm9999C(pVal);
                            break;
                    }
                }
            }
            catch
            {
            }
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }  


        /// <summary>
        /// Returns true only when the add-on is both active and fully initialized. If it is active
        /// but not all OK, it returns false and, when asked, shows a localized message with the
        /// main add-on's name in place of %par1%. If it is inactive, it returns false without any
        /// message.
        /// </summary>
        private bool CALLAZA_m_EnabledAction(bool callaza_a_bMessageBox)
        {
            bool bEnabled = false;

            try
            {
                if (CALLAZA_p_AddOn.CALLAZA_p_AddOnActive && CALLAZA_p_AddOn.CALLAZA_p_AddOnWasAllOK)
                {
                    bEnabled = true;
                }
                else if (CALLAZA_p_AddOn.CALLAZA_p_AddOnActive && !CALLAZA_p_AddOn.CALLAZA_p_AddOnWasAllOK)
                {
                    if (callaza_a_bMessageBox)
                    {
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_EnabledAction_01");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName);
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, for example while building or showing the message, is passed on to
                // the caller instead of being turned into false.
                throw ex;
            }
            return bEnabled;
        }


        /// <summary>
        /// Tells the caller form that its picker has closed. CALLAZA_FDPZP receives the closed
        /// picker's form type in CALLAZA_p_EndCFLs, and CALLAZA_FDPREC gets CALLAZA_p_EndCFL set to
        /// true. The link is then dropped so a later close does not notify it again. For any other
        /// caller name the link is kept and nothing is set.
        /// </summary>
        private void CALLAZA_m_HandleFormCFL(SAPbouiCOM.ItemEvent pVal)
        {
            try
            {
                // With no caller form linked, closing a picker has no effect here.
                if (this.CALLAZA_p_CallerForm != null)
                {
                    switch (this.CALLAZA_p_CallerForm.CALLAZA_p_FormName)
                    {
                        case "CALLAZA_FDPZP":
                            ((CALLAZA.BANKA.CALLAZA_FDPZP)this.CALLAZA_p_CallerForm).CALLAZA_p_EndCFLs = pVal.FormTypeEx;
                            this.CALLAZA_p_CallerForm = null;
                            break;

                        case "CALLAZA_FDPREC":
                            ((CALLAZA.BANKA.CALLAZA_FDPREC)this.CALLAZA_p_CallerForm).CALLAZA_p_EndCFL = true;
                            this.CALLAZA_p_CallerForm = null;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Handles events on common form 9999 opened by a caller form. For CALLAZA_FDPREC and
        /// CALLAZA_FDFAKT, the OK button or a double click on a row above 0 in item 7 counts as a
        /// selection while the caller's find mode is active. For CALLAZA_FDPPL and CALLAZA_FDPPLN,
        /// a form load event rearranges the buttons. Every branch that acts also drops the caller
        /// link.
        /// </summary>
        private void CALLAZA_m_HandleForm9999(SAPbouiCOM.ItemEvent pVal)
        {
            if (this.CALLAZA_p_CallerForm != null)
            {
                switch (this.CALLAZA_p_CallerForm.CALLAZA_p_FormName)
                {
                    case "CALLAZA_FDPREC":
                        if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PREC", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                        {
                            CALLAZA_FDPREC oForm = (CALLAZA_FDPREC)this.CALLAZA_p_CallerForm;
                            switch (pVal.ItemUID)
                            {
                                case "1"://OK
                                    // The selection is accepted only while the caller's find is
                                    // active. Afterwards FindActivated is cleared, so a second OK
                                    // on the same form is ignored.
                                    if (oForm.CALLAZA_p_FindActivated)
                                    {
                                        oForm.CALLAZA_p_FindSelected = true;
                                        oForm.CALLAZA_p_FindActivated = false;
                                        this.CALLAZA_p_CallerForm = null;
                                        return;
                                    }
                                    break;

                                case "7"://Seznam
                                    // The event type is checked because this method is also called
                                    // for item presses. A single press on a list row is therefore
                                    // not taken as a choice; only a double click on a real row is.
                                    if (oForm.CALLAZA_p_FindActivated && pVal.Row > 0 &&
                                        pVal.EventType == BoEventTypes.et_DOUBLE_CLICK)
                                    {
                                        oForm.CALLAZA_p_FindSelected = true;
                                        oForm.CALLAZA_p_FindActivated = false;
                                        this.CALLAZA_p_CallerForm = null;
                                        return;
                                    }
                                    break;
                            }
                        }
                        break;

                    // Same selection logic as above, but for the factoring form and gated by the
                    // FAKTOR licence.
                    case "CALLAZA_FDFAKT":
                        if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                        {
                            CALLAZA_FDFAKT oFrame = (CALLAZA_FDFAKT)this.CALLAZA_p_CallerForm;
                            switch (pVal.ItemUID)
                            {
                                case "1"://OK
                                    if (oFrame.CALLAZA_p_FindActivated)
                                    {
                                        oFrame.CALLAZA_p_FindSelected = true;
                                        oFrame.CALLAZA_p_FindActivated = false;
                                        this.CALLAZA_p_CallerForm = null;
                                        return;
                                    }
                                    break;

                                case "7"://Seznam
                                    if (oFrame.CALLAZA_p_FindActivated && pVal.Row > 0 &&
                                        pVal.EventType == BoEventTypes.et_DOUBLE_CLICK)
                                    {
                                        oFrame.CALLAZA_p_FindSelected = true;
                                        oFrame.CALLAZA_p_FindActivated = false;
                                        this.CALLAZA_p_CallerForm = null;
                                        return;
                                    }
                                    break;
                            }
                        }
                        break;

                    case "CALLAZA_FDPPL":
                    case "CALLAZA_FDPPLN":
                        if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PRIPRPL", CALLAZA_DEMO.CALLAZA_p_UseDemo))
                        {
                            // Only the form load event changes the layout; any other event for
                            // these caller types does nothing and keeps the link.
                            if (pVal.EventType == BoEventTypes.et_FORM_LOAD)
                            {
                                SAPbouiCOM.Form oForm = null;
                                try
                                {
                                    oForm = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                                    oForm.Items.Item("5").Visible = false;
                                    oForm.Items.Item("1").Visible = false;
                                    // Item 1 is hidden, but its Left still gives its position, so
                                    // button 2 moves into the place of button 1 and becomes the
                                    // default button.
                                    oForm.Items.Item("2").Left = oForm.Items.Item("1").Left;
                                    oForm.DefButton = "2";
                                    oForm.Items.Item("6").Visible = false;
                                    oForm.Items.Item("8").Visible = false;
                                    return;
                                }
                                catch (Exception ex)
                                {
                                    // The error text is kept only in a local; no message is shown,
                                    // and the finally block still runs.
                                    string sTemp = ex.Message;
                                    return;
                                }
                                finally
                                {
                                    // The finally block releases the COM wrapper of the form and
                                    // drops the caller link, whether or not the layout change
                                    // succeeded.
                                    if(oForm != null)
                                    {
                                        if (System.Runtime.InteropServices.Marshal.IsComObject(oForm)) System.Runtime.InteropServices.Marshal.ReleaseComObject(oForm);
                                        oForm = null;
                                    }
                                    this.CALLAZA_p_CallerForm = null;
                                }
                            }
                        }
                        break;
                }
            }
        }


    }
}
