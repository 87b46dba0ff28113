/*
 * Lets add-on forms drive standard SAP Business One forms. A caller form, CALLAZA_FDFAKT or
 * CALLAZA_FDBGND, raises a flag and stores its parameters; the item-event handlers here then fill
 * in the opened SAP form, click the matching rows and buttons, and read back the outcome. State
 * passes through CALLAZA_p_CallerForm and through Activated/Selected flag pairs on the caller.
 * Each handler clears one flag and sets the next, so a later event carries on where an earlier one
 * stopped. For example, mode "IP" reads the result of the button clicked in mode "L". Results
 * return to the caller's parameter hashtable or, for CALLAZA_FDBGND, go into SQL updates built
 * from string templates. A form button can also open CALLAZA_FDZAP, and CALLAZA_IMPDItems builds a
 * column options list from the captions of a passed form.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Microsoft.Win32;
using SAPbobsCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;

using CALLAZA.BANKA;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_SAPFORM : CALLAZA_Form
    {
#region "EVENTS"

        // *** CALLAZA_m_HandleF120060805 ***
        private void CALLAZA_m_HandleF120060805(ref SAPbouiCOM.ItemEvent pVal, string callaza_a_sMode)
        {
            // Only the modes "L", "A" and "IP" do anything; any other mode passes through. In "L"
            // the form is prepared and item 120000001 is clicked, and in "IP" the press of that
            // same item is read back, with the caller's F120060805Activated flag linking the two
            // steps.
            try
            {

            #region "L"

            if (callaza_a_sMode == "L")
            {

                // With no caller form, only the ZAP button step further down runs in mode "L".
                if (CALLAZA_p_CallerForm != null)
                {
                switch (CALLAZA_p_CallerForm.CALLAZA_p_FormName)
                {
                    case "CALLAZA_FDFAKT":
                        // Without the FAKTOR module the break skips the whole case and leaves the
                        // caller's flags as they were.
                        if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false)) { break; }

                        CALLAZA_FDFAKT callaza_l_clsFDFAKT = (CALLAZA_FDFAKT)CALLAZA_p_CallerForm;

                        // The flag is cleared at once so this matching runs only once per request.
                        // Setting F120060805Activated hands over to the "IP" branch, which waits
                        // for the press of item 120000001.
                        if (callaza_l_clsFDFAKT.CALLAZA_p_F120060803Selected)
                        {
                            callaza_l_clsFDFAKT.CALLAZA_p_F120060803Selected = false;
                            callaza_l_clsFDFAKT.CALLAZA_p_F120060805Activated = true;

                            Hashtable callaza_l_ht = callaza_l_clsFDFAKT.CALLAZA_p_Params;
                            SAPbouiCOM.Form callaza_l_sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                            // The form is made the selected form before its items are set and
                            // clicked.
                            if (!callaza_l_sboForm.Selected)
                            {
                                callaza_l_sboForm.Select();
                            }

                            // The hashtable must hold the keys Date, Typ, BaseRef, Celkom and
                            // Mena. A missing key yields null, ToString then throws, and the outer
                            // catch passes the error up.
                            string callaza_l_sDate = callaza_l_ht["Date"].ToString();
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_l_sboForm, "120000020", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_l_sDate));

                            SAPbouiCOM.Matrix callaza_l_sboMatrix = (SAPbouiCOM.Matrix)(callaza_l_sboForm.Items.Item("120000039").Specific);

                            // An empty matrix skips both the row matching and the click on item
                            // 120000001, so F120060805Activated stays set.
                            if (callaza_l_sboMatrix.RowCount > 0)
                            {
                                string callaza_l_sTyp = callaza_l_ht["Typ"].ToString();
                                string callaza_l_sBaseRef = callaza_l_ht["BaseRef"].ToString();
                                // Celkom is parsed once and compared as a decimal with each JE
                                // row, so trailing zeros do not matter: 150.00 equals 150.
                                decimal callaza_l_dCelkom = CALLAZA_m_ParseDecimal(callaza_l_ht["Celkom"].ToString());

                                string callaza_l_sMena_P = callaza_l_ht["Mena"].ToString();
                                // Picks the amount column for JE rows. When the document currency
                                // equals the add-on's local currency, column 120000014 is read;
                                // otherwise column 120000016 is read.
                                bool callaza_l_bMena_P = (callaza_l_sMena_P == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);

                                string callaza_l_sTyp_M;
                                string callaza_l_sBaseRef_M;
                                string callaza_l_sMena_M;
                                int callaza_l_i;

                                // Matrix rows are numbered from 1, so the loop runs from 1 to
                                // RowCount inclusive.
                                for (callaza_l_i = 1; callaza_l_i <= callaza_l_sboMatrix.RowCount; callaza_l_i++)
                                {
                                    // Two reference columns are read for each row: 10000045 is
                                    // compared for rows of the parameter's own type, and 120000011
                                    // for JE rows.
                                    callaza_l_sTyp_M = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_l_sboMatrix, "120000005", callaza_l_i);
                                    // pre AP faktury a dobropis
                                    string callaza_l_sBaseRef_PR = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_l_sboMatrix, "10000045", callaza_l_i);
                                    // pre PR
                                    callaza_l_sBaseRef_M = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_l_sboMatrix, "120000011", callaza_l_i);

                                    // A row whose type equals Typ and whose 10000045 reference
                                    // equals BaseRef is clicked in column 120000002. The loop goes
                                    // on, so every such row is clicked, not only the first.
                                    if (callaza_l_sBaseRef_PR == callaza_l_sBaseRef && callaza_l_sTyp_M == callaza_l_sTyp)
                                    {
                                        (callaza_l_sboMatrix.Columns.Item("120000002").Cells.Item(callaza_l_i)).Click(SAPbouiCOM.BoCellClickType.ct_Regular, 0);

                                    }
                                    else if (callaza_l_sBaseRef_M == callaza_l_sBaseRef && callaza_l_sTyp_M == "JE")
                                    {
                                        // JE
                                        if (callaza_l_bMena_P)
                                        {
                                            callaza_l_sMena_M = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_l_sboMatrix, "120000014", callaza_l_i);
                                            // Celkom-sucet LC Debit, or LC Credit
                                        }
                                        else
                                        {
                                            callaza_l_sMena_M = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_l_sboMatrix, "120000016", callaza_l_i);
                                            // Celkom-sucet FC Debit, or FC Credit
                                        }

                                        // A JE row is clicked only if its amount text contains the
                                        // currency code and, after CALLAZA_m_OdstranKodMeny and
                                        // CALLAZA_m_ConvertNumberSapToSql, parses to Celkom. For
                                        // example, with local currency EUR, Mena "EUR" and Celkom
                                        // 150, a row whose column 120000014 text holds EUR and
                                        // converts to 150 is clicked, while one that converts to
                                        // 149.99 is not.
                                        if (callaza_l_sMena_M.IndexOf(callaza_l_sMena_P) > -1 &&
                                            CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_OdstranKodMeny(callaza_l_sMena_M))) == callaza_l_dCelkom)
                                        {
                                            (callaza_l_sboMatrix.Columns.Item("120000002").Cells.Item(callaza_l_i)).Click(SAPbouiCOM.BoCellClickType.ct_Regular, 0);
                                        }

                                    }

                                }

                                #region "Click"
                                // Clicking item 120000001 after the rows are marked raises the
                                // item press that the "IP" branch below picks up through
                                // F120060805Activated.
                                callaza_l_sboForm.Items.Item("120000001").Click(SAPbouiCOM.BoCellClickType.ct_Regular);
                                #endregion

                            }
                        }

                        break;

                    // This case mirrors the CALLAZA_FDFAKT case, with two differences. The
                    // parameters come from the shared FHIV hashtable and not from the calling
                    // form. callaza_i_bF0Clik is set before the button click.
                    case "CALLAZA_FDBGND":
                        if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false)) { break; }

                        CALLAZA_FDBGND callaza_l_clsFDBGND = (CALLAZA_FDBGND)CALLAZA_p_CallerForm;

                        if (callaza_l_clsFDBGND.CALLAZA_p_F120060803Selected)
                        {
                            callaza_l_clsFDBGND.CALLAZA_p_F120060803Selected = false;
                            callaza_l_clsFDBGND.CALLAZA_p_F120060805Activated = true;

                            // The FHIV table lives on CALLAZA_p_Bussiness, so it must be filled
                            // before this event; the "IP" branch reads the same table back.
                            Hashtable callaza_l_ht = CALLAZA_p_Bussiness.CALLAZA_p_FHIVParams;
                            SAPbouiCOM.Form callaza_l_sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                            if (!callaza_l_sboForm.Selected)
                            {
                                callaza_l_sboForm.Select();
                            }

                            string callaza_l_sDate = callaza_l_ht["Date"].ToString();
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_l_sboForm, "120000020", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_l_sDate));

                            SAPbouiCOM.Matrix callaza_l_sboMatrix = (SAPbouiCOM.Matrix)(callaza_l_sboForm.Items.Item("120000039").Specific);

                            if (callaza_l_sboMatrix.RowCount > 0)
                            {
                                string callaza_l_sTyp = callaza_l_ht["Typ"].ToString();
                                string callaza_l_sBaseRef = callaza_l_ht["BaseRef"].ToString();
                                decimal callaza_l_dCelkom = CALLAZA_m_ParseDecimal(callaza_l_ht["Celkom"].ToString());

                                string callaza_l_sMena_P = callaza_l_ht["Mena"].ToString();
                                bool callaza_l_bMena_P = (callaza_l_sMena_P == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);

                                string callaza_l_sTyp_M;
                                string callaza_l_sBaseRef_M;
                                string callaza_l_sMena_M;
                                int callaza_l_i;

                                // The row matching is the same as in the CALLAZA_FDFAKT case, so a
                                // change to one loop should be checked against the other.
                                for (callaza_l_i = 1; callaza_l_i <= callaza_l_sboMatrix.RowCount; callaza_l_i++)
                                {
                                    callaza_l_sTyp_M = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_l_sboMatrix, "120000005", callaza_l_i);
                                    // pre AP faktury a dobropis
                                    string callaza_l_sBaseRef_PR = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_l_sboMatrix, "10000045", callaza_l_i);
                                    // pre PR
                                    callaza_l_sBaseRef_M = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_l_sboMatrix, "120000011", callaza_l_i);

                                    if (callaza_l_sBaseRef_PR == callaza_l_sBaseRef && callaza_l_sTyp_M == callaza_l_sTyp)
                                    {
                                        (callaza_l_sboMatrix.Columns.Item("120000002").Cells.Item(callaza_l_i)).Click(SAPbouiCOM.BoCellClickType.ct_Regular, 0);

                                    }
                                    else if (callaza_l_sBaseRef_M == callaza_l_sBaseRef && callaza_l_sTyp_M == "JE")
                                    {
                                        // JE
                                        if (callaza_l_bMena_P)
                                        {
                                            callaza_l_sMena_M = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_l_sboMatrix, "120000014", callaza_l_i);
                                            // Celkom-sucet LC Debit, or LC Credit
                                        }
                                        else
                                        {
                                            callaza_l_sMena_M = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_l_sboMatrix, "120000016", callaza_l_i);
                                            // Celkom-sucet FC Debit, or FC Credit
                                        }

                                        if (callaza_l_sMena_M.IndexOf(callaza_l_sMena_P) > -1 &&
                                            CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_OdstranKodMeny(callaza_l_sMena_M))) == callaza_l_dCelkom)
                                        {
                                            (callaza_l_sboMatrix.Columns.Item("120000002").Cells.Item(callaza_l_i)).Click(SAPbouiCOM.BoCellClickType.ct_Regular, 0);
                                        }

                                    }

                                }

                                #region "Click"
                                callaza_i_bF0Clik = true;
                                callaza_l_sboForm.Items.Item("120000001").Click(SAPbouiCOM.BoCellClickType.ct_Regular);
                                #endregion

                            }
                        }

                        break;
                }
                }

                // Runs on every mode "L" event while the ZAP module is permitted, whether or not a
                // caller form was set or matched.
                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("ZAP", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                {
                    CALLAZA_m_CreateZapButton(ref pVal);
                }

            }
            #endregion

            #region "A"
            else if (callaza_a_sMode == "A")
            {
                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("ZAP", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                {
                    // Records the ReconNum of the first OITR row as the last handled
                    // reconciliation. The ZAP button in mode "IP" compares the current record
                    // against this value.
                    callaza_i_sNumOsdh = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID).DataSources.DBDataSources.Item("OITR").GetValue("ReconNum", 0);
                }
            }
            #endregion

            #region "IP"
            else if (callaza_a_sMode == "IP")
            {

                // While a caller form is set, the ZAP button branch below is never reached in mode
                // "IP".
                if (CALLAZA_p_CallerForm != null)
                {
                switch (CALLAZA_p_CallerForm.CALLAZA_p_FormName)
                {
                    case "CALLAZA_FDFAKT":
                        if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false)) { break; }

                        CALLAZA_FDFAKT callaza_l_clsFDFAKT = (CALLAZA_FDFAKT)CALLAZA_p_CallerForm;
                        // Only a press of item 120000001 while F120060805Activated is set counts;
                        // other items leave the caller set.
                        if (callaza_l_clsFDFAKT.CALLAZA_p_F120060805Activated && pVal.ItemUID == "120000001")
                        {
                            // Cleared first so that a second press does not repeat the lookup.
                            callaza_l_clsFDFAKT.CALLAZA_p_F120060805Activated = false;

                            Hashtable callaza_l_ht = callaza_l_clsFDFAKT.CALLAZA_p_Params;

                            string callaza_l_sSQL;
                            string callaza_l_sReconNum;
                            // On a failed action the lookup is skipped, but the caller is still
                            // released below.
                            if (pVal.ActionSuccess)
                            {
                                string callaza_l_sMena = callaza_l_ht["Mena"].ToString();
                                callaza_l_sReconNum = "";
                                // Local currency uses template callaza_i_sSelectOITRid1. Any other
                                // currency uses callaza_i_sSelectOITRid2, with the currency code
                                // put into callaza_parameter6 and its single quotes doubled for
                                // the SQL literal.
                                if (callaza_l_sMena == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                {
                                    callaza_l_sSQL = callaza_i_sSelectOITRid1;
                                }
                                else
                                {
                                    callaza_l_sSQL = callaza_i_sSelectOITRid2.Replace("callaza_parameter6", callaza_l_ht["Mena"].ToString().Replace("'", "''"));
                                }
                                // The placeholders are filled by plain text replacement. OdberCC
                                // has its quotes doubled, while BaseType, BaseEntr, TransId and
                                // Celkom go in as their text.
                                callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter1", callaza_l_ht["OdberCC"].ToString().Replace("'", "''"));
                                callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter2", callaza_l_ht["BaseType"].ToString());
                                callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter3", callaza_l_ht["BaseEntr"].ToString());
                                callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter4", callaza_l_ht["TransId"].ToString());
                                callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter5", callaza_l_ht["Celkom"].ToString());
                                // A result of "0" or an empty string both mean no reconciliation
                                // was found, and then the params stay unchanged.
                                callaza_l_sReconNum = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSQL);

                                if (callaza_l_sReconNum != "0" && callaza_l_sReconNum != "")
                                {
                                    // The found number is written into the caller's params under
                                    // ReconNum, and F120060805Selected tells the caller a result
                                    // is ready.
                                    callaza_l_ht["ReconNum"] = callaza_l_sReconNum;
                                    callaza_l_clsFDFAKT.CALLAZA_p_F120060805Selected = true;
                                    callaza_l_clsFDFAKT.CALLAZA_p_Params = callaza_l_ht;
                                }
                            }

                            // The caller is released whether or not a number was found, so later
                            // events on this form are no longer routed to it.
                            CALLAZA_p_CallerForm = null;
                        }
                        break;

                    case "CALLAZA_FDBGND":
                        if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false)) { break; }

                        CALLAZA_FDBGND callaza_l_clsFDBGND = (CALLAZA_FDBGND)CALLAZA_p_CallerForm;
                        if (callaza_l_clsFDBGND.CALLAZA_p_F120060805Activated && pVal.ItemUID == "120000001")
                        {
                            callaza_l_clsFDBGND.CALLAZA_p_F120060805Activated = false;

                            // Reads the same shared FHIV table that mode "L" used for this caller.
                            Hashtable callaza_l_ht = CALLAZA_p_Bussiness.CALLAZA_p_FHIVParams;

                            string callaza_l_sSQL;
                            string callaza_l_sReconNum;
                            if (pVal.ActionSuccess)
                            {
                                string callaza_l_sMena;
                                callaza_l_sMena = callaza_l_ht["Mena"].ToString();
                                callaza_l_sReconNum = "";
                                if (callaza_l_sMena == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                                {
                                    callaza_l_sSQL = callaza_i_sSelectOITRid1;
                                }
                                else
                                {
                                    callaza_l_sSQL = callaza_i_sSelectOITRid2.Replace("callaza_parameter6", callaza_l_ht["Mena"].ToString().Replace("'", "''"));
                                }
                                callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter1", callaza_l_ht["OdberCC"].ToString().Replace("'", "''"));
                                callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter2", callaza_l_ht["BaseType"].ToString());
                                callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter3", callaza_l_ht["BaseEntr"].ToString());
                                callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter4", callaza_l_ht["TransId"].ToString());
                                callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter5", callaza_l_ht["Celkom"].ToString());
                                callaza_l_sReconNum = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSQL);

                                // F120060805Selected is set here only when a reconciliation was
                                // found. When the action succeeds but the lookup returns nothing,
                                // the flag is not set and no update runs.
                                if (callaza_l_sReconNum != "0" && callaza_l_sReconNum != "")
                                {
                                    try
                                    {
                                        callaza_l_clsFDBGND.CALLAZA_p_F120060805Selected = true;

                                        // UpdateFHIV1 receives the ReconNum in callaza_parameter3,
                                        // and the FHIV row is identified by DocEntry and LineId.
                                        callaza_l_sSQL = callaza_i_sSelectUpdateFHIV1.Replace("callaza_parameter3", callaza_l_sReconNum);
                                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter1", callaza_l_ht["DocEntry"].ToString());
                                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter2", callaza_l_ht["LineId"].ToString());
                                        CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);
                                    }
                                    catch (Exception ex)
                                    {

                                        // An SQL error is shown in a message box and not rethrown,
                                        // so the caller is still released below.
                                        CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
                                    }

                                }

                            }
                            else
                            {
                                try
                                {
                                    // A failed action also sets F120060805Selected, so the caller
                                    // sees a finished attempt either way, and the error message
                                    // goes into the FHIV row through UpdateFHIV2.
                                    callaza_l_clsFDBGND.CALLAZA_p_F120060805Selected = true;

                                    // The add-on message is cut to 254 characters before its
                                    // quotes are doubled. A 300-character message keeps its first
                                    // 254 characters, and null becomes empty. Doubling afterwards
                                    // can lengthen the SQL literal but not the stored text.
                                    string callaza_l_sMsg = CALLAZA_p_AddOn.CALLAZA_p_Message == null ? "" : CALLAZA_p_AddOn.CALLAZA_p_Message.Length > 254 ? CALLAZA_p_AddOn.CALLAZA_p_Message.Substring(0, 254) : CALLAZA_p_AddOn.CALLAZA_p_Message;
                                    callaza_l_sSQL = callaza_i_sSelectUpdateFHIV2.Replace("callaza_parameter3", callaza_l_sMsg.Replace("'", "''"));
                                    callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter1", callaza_l_ht["DocEntry"].ToString());
                                    callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter2", callaza_l_ht["LineId"].ToString());
                                    CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);
                                }
                                catch (Exception ex)
                                {

                                    CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
                                }

                            }

                            CALLAZA_p_CallerForm = null;
                        }
                        break;
                }
                }
                else if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("ZAP", CALLAZA_DEMO.CALLAZA_p_UseDemo, false) && pVal.ItemUID == "CALLAZA_BZAP")
                {
                    //*** zobrazenie a ovladanie CALLAZA_FDZAP form    ***

                    SAPbouiCOM.Form callaza_l_sboForm = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                    // This is the ReconNum of the form's current OITR record.
                    string callaza_l_sNumOsdhRowActive = callaza_l_sboForm.DataSources.DBDataSources.Item("OITR").GetValue("ReconNum", 0);

                    // CALLAZA_FDZAP opens only in OK mode and only for a ReconNum different from
                    // the one stored in mode "A" or by the previous open. Pressing again on the
                    // same record shows the error message instead.
                    if (callaza_l_sNumOsdhRowActive != callaza_i_sNumOsdh && callaza_l_sboForm.Mode == SAPbouiCOM.BoFormMode.fm_OK_MODE)
                    {
                        // Stored before the form is created, so even if creation fails, the same
                        // record is refused on the next press.
                        callaza_i_sNumOsdh = callaza_l_sNumOsdhRowActive;
                        try
                        {
                            string callaza_l_sFormSAPUID = callaza_l_sboForm.UniqueID;
                            // The form stays frozen while the new form is created and this one is
                            // hidden; the finally block always unfreezes it.
                            callaza_l_sboForm.Freeze(true);

                            // The ZAP parameter table is cleared and refilled with this form's UID
                            // and ReconNum before CALLAZA_FDZAP is created.
                            callaza_i_htFormParamsZAP.Clear();
                            callaza_i_htFormParamsZAP.Add("FormSAPUID", callaza_l_sFormSAPUID);
                            callaza_i_htFormParamsZAP.Add("NumOsdh", callaza_l_sNumOsdhRowActive);

                            // This form is set as the caller before the new form is created.
                            CALLAZA_p_CallerForm = this;

                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDZAP", this, false);

                            // The form is hidden only after creation succeeds; on failure the
                            // catch makes it visible again.
                            callaza_l_sboForm.Visible = false;
                        }
                        catch (Exception ex)
                        {
                            callaza_l_sboForm.Visible = true;
                            CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
                        }
                        finally
                        {
                            callaza_l_sboForm.Freeze(false);
                        }
                    }
                    else
                    {
                        // The error text is looked up by add-on code, form name and message key.
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CLICK_BeforeActionFALSE_01");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    }
                }
            }
            #endregion
            }
            catch (Exception ex)
            {
                // Any failure in the modes above goes up to the caller of this handler.
                throw ex;
            }
        }

        // *** CALLAZA_m_HandleF10000006 ***
        private void CALLAZA_m_HandleF10000006(ref SAPbouiCOM.ItemEvent pVal, string callaza_a_sMode)
        {
            // Only mode "A" with a caller form set does anything, and each case that passes its
            // module check releases the caller.
            try
            {
            #region "A"

            if (callaza_a_sMode == "A" && CALLAZA_p_CallerForm != null)
            {
                switch (CALLAZA_p_CallerForm.CALLAZA_p_FormName)
                {
                    case "CALLAZA_FDZAP":
                        // Without the ZAP module the break comes before CallerForm is reset, so
                        // the caller stays set.
                        if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("ZAP", CALLAZA_DEMO.CALLAZA_p_UseDemo, false)) { break; }

                        CALLAZA_FDZAP callaza_l_clsFDZAP = (CALLAZA_FDZAP)CALLAZA_p_CallerForm;

                        // PrintForm is cleared first so printing runs once. Menu 519 is activated
                        // when PrintPreview is set and 520 otherwise, and the form is then closed.
                        if (callaza_l_clsFDZAP.CALLAZA_p_PrintForm)
                        {
                            callaza_l_clsFDZAP.CALLAZA_p_PrintForm = false;

                            SAPbouiCOM.Form callaza_l_sboForm = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                            if (callaza_l_clsFDZAP.CALLAZA_p_PrintPreview)
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("519");
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("520");
                            }

                            callaza_l_sboForm.Close();
                        }

                        // The caller is released whether or not printing ran.
                        CALLAZA_p_CallerForm = null;
                        break;

                    case "CALLAZA_FDFAKT":
                        if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false)) { break; }

                        CALLAZA_FDFAKT callaza_l_clsFDFAKT = (CALLAZA_FDFAKT)CALLAZA_p_CallerForm;

                        if (callaza_l_clsFDFAKT.CALLAZA_p_F10000006Activated)
                        {
                            // The Activated flag is turned into Selected so the caller can see
                            // that this step has run.
                            callaza_l_clsFDFAKT.CALLAZA_p_F10000006Activated = false;
                            callaza_l_clsFDFAKT.CALLAZA_p_F10000006Selected = true;

                            Hashtable callaza_l_ht = callaza_l_clsFDFAKT.CALLAZA_p_Params;
                            SAPbouiCOM.Form callaza_l_sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                            // Item 10000011 is clicked only if it is enabled; otherwise an error
                            // text is shown. ResetOK is set to true in both branches, and the form
                            // is closed either way.
                            if (callaza_l_sboForm.Items.Item("10000011").Enabled)
                            {
                                #region "Click"
                                callaza_l_sboForm.Items.Item("10000011").Click(SAPbouiCOM.BoCellClickType.ct_Regular);
                                #endregion
                                callaza_l_ht["ResetOK"] = true;
                            }
                            else
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleF10000006_01");
                                CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                callaza_l_ht["ResetOK"] = true;
                            }

                            callaza_l_sboForm.Close();
                        }

                        // The caller is released even when F10000006Activated was not set.
                        CALLAZA_p_CallerForm = null;
                        break;
                }
            }
            #endregion
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        #endregion

        #region "F184 DOCS"

        // *** CALLAZA_m_HandleF184 ***
        private void CALLAZA_m_HandleF184(ref SAPbouiCOM.ItemEvent pVal)
        {
            // Fills the filter fields of the form from the caller's CALLAZA_p_F184F row and
            // confirms it. The caller is not released here, because CALLAZA_m_HandleF191 reads the
            // Selected flags set below and releases it.
            try
            {
                if (CALLAZA_p_CallerForm != null && CALLAZA_p_CallerForm.CALLAZA_p_FormName == "CALLAZA_FDFAKT" && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                {
                    CALLAZA_FDFAKT callaza_l_clsFDFAKT = (CALLAZA_FDFAKT)CALLAZA_p_CallerForm;

                    if (callaza_l_clsFDFAKT.CALLAZA_p_F184Activated13 || callaza_l_clsFDFAKT.CALLAZA_p_F184Activated14 || callaza_l_clsFDFAKT.CALLAZA_p_F184Activated165)
                    {
                        DataRow callaza_l_drP = callaza_l_clsFDFAKT.CALLAZA_p_F184F;
                        SAPbouiCOM.Form callaza_l_sboForm = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                        // Item 3 gets the BaseType followed by " --". Items 25, 10000078, 5, 6 and
                        // 22 get fixed values, and the two DatUct dates are converted from SQL to
                        // SAP format.
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_l_sboForm, "3", callaza_l_drP["BaseType"].ToString() + " --");
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_l_sboForm, "25", "-2");
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_l_sboForm, "10000078", "D");
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_l_sboForm, "5", "N");
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_l_sboForm, "6", "N");
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_l_sboForm, "10000080", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_l_drP["DatUct1"].ToString()));
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_l_sboForm, "10000081", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_l_drP["DatUct2"].ToString()));
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_l_sboForm, "11", callaza_l_drP["BaseRef1"].ToString());
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_l_sboForm, "13", callaza_l_drP["BaseRef2"].ToString());
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_l_sboForm, "22", "1");

                        // Only a BaseType of 13, 14 or 165 sets a Selected flag. Any other type
                        // sets none, and CALLAZA_m_HandleF191 then only releases the caller.
                        switch (callaza_l_drP["BaseType"].ToString())
                        {
                            case "13":
                                callaza_l_clsFDFAKT.CALLAZA_p_F184Selected13 = true;
                                break;

                            case "14":
                                callaza_l_clsFDFAKT.CALLAZA_p_F184Selected14 = true;
                                break;

                            case "165":
                                callaza_l_clsFDFAKT.CALLAZA_p_F184Selected165 = true;
                                break;
                        }

                        // Item 1 is pressed to apply the filters before the form is closed.
                        callaza_l_sboForm.Items.Item("1").Click(SAPbouiCOM.BoCellClickType.ct_Regular);
                        callaza_l_sboForm.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        // *** CALLAZA_m_HandleF191 ***
        private void CALLAZA_m_HandleF191(ref SAPbouiCOM.ItemEvent pVal)
        {
            // Clicks the rows in matrix 3 whose column 1 value matches a BaseRef row in the
            // caller's CALLAZA_p_F184D table.
            try
            {
                if (CALLAZA_p_CallerForm != null && CALLAZA_p_CallerForm.CALLAZA_p_FormName == "CALLAZA_FDFAKT" && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                {
                    CALLAZA_FDFAKT callaza_l_clsFDFAKT = (CALLAZA_FDFAKT)CALLAZA_p_CallerForm;

                    if (callaza_l_clsFDFAKT.CALLAZA_p_F184Selected13 || callaza_l_clsFDFAKT.CALLAZA_p_F184Selected14 || callaza_l_clsFDFAKT.CALLAZA_p_F184Selected165)
                    {
                        DataTable callaza_l_dtRefs = callaza_l_clsFDFAKT.CALLAZA_p_F184D;
                        SAPbouiCOM.Form callaza_l_sboForm = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                        if (!callaza_l_sboForm.Selected)
                        {
                            callaza_l_sboForm.Select();
                        }

                        // Gets the values of column 1 of matrix 3 in row order; an empty list
                        // skips all clicks.
                        ArrayList callaza_l_alId = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellsValues(callaza_l_sboForm, "3", "1");
                        if (callaza_l_alId.Count > 0)
                        {
                            SAPbouiCOM.Matrix callaza_l_sboMatrix = (SAPbouiCOM.Matrix)(callaza_l_sboForm.Items.Item("3").Specific);

                            // The list index is 0-based and matrix rows are 1-based, so the first
                            // value (i = 0) is clicked on row 1.
                            for (int callaza_l_i = 0; callaza_l_i < callaza_l_alId.Count; callaza_l_i++)
                            {
                                // The value is placed inside single quotes in a DataTable.Select
                                // filter. At least one matching row triggers a click on column 0
                                // with modifier value 4096.
                                if (callaza_l_dtRefs.Select("BaseRef='" + callaza_l_alId[callaza_l_i].ToString() + "'").Length != 0)
                                {
                                    (callaza_l_sboMatrix.Columns.Item("0").Cells.Item(callaza_l_i + 1)).Click(SAPbouiCOM.BoCellClickType.ct_Regular, 4096);
                                }
                            }
                        }

                    }

                    // The caller is released whenever it is CALLAZA_FDFAKT and FAKTOR is
                    // permitted, even if no Selected flag was set.
                    CALLAZA_p_CallerForm = null;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region "IMPD"

        private partial class CALLAZA_IMPDItems
        {
            /// <summary>
            /// Builds eight options at positions 0 to 7, each stored twice: by item name in
            /// OptionsItem and by position in OptionsPosition, so the same object is found either
            /// way. callaza_a_alSelects needs at least four entries: 0 and 1 verify both account
            /// options, 2 verifies ProfitCode and 3 verifies Project; fewer entries make the
            /// ArrayList indexer throw.
            /// </summary>
            public CALLAZA_IMPDItems(SAPbouiCOM.Form callaza_a_sboForm, ArrayList callaza_a_alSelects, string a_sUseMltDims, string a_sMDStyle)
            {

                OptionsItem = new Hashtable();
                OptionsPosition = new Hashtable();

                // The column titles come from matrix item 76 of the passed form, so the captions
                // follow that form's current labels.
                SAPbouiCOM.Columns callaza_l_cs = ((SAPbouiCOM.Matrix)(callaza_a_sboForm.Items.Item("76").Specific)).Columns;

                CALLAZA_IMPDOptions callaza_l_opt = new CALLAZA_IMPDOptions();
                callaza_l_opt.position = 0;
                callaza_l_opt.item = "Date";
                callaza_l_opt.column = "";
                // Date has no matrix column; its caption comes from static text item 12, and it is
                // mandatory.
                callaza_l_opt.caption = ((SAPbouiCOM.StaticText)(callaza_a_sboForm.Items.Item("12").Specific)).Caption;
                callaza_l_opt.mandatory = true;

                OptionsItem.Add(callaza_l_opt.item, callaza_l_opt);
                OptionsPosition.Add(callaza_l_opt.position, callaza_l_opt);

                callaza_l_opt = new CALLAZA_IMPDOptions();
                callaza_l_opt.position = 1;
                callaza_l_opt.item = "AccountDB";
                callaza_l_opt.column = "1";
                callaza_l_opt.caption = callaza_l_cs.Item(callaza_l_opt.column).TitleObject.Caption;
                callaza_l_opt.mandatory = true;
                // AccountDB and AccountCR share column 1 and the same two verify entries; only
                // these two and Date are mandatory.
                callaza_l_opt.verify = callaza_a_alSelects[0].ToString();
                callaza_l_opt.verify2 = callaza_a_alSelects[1].ToString();

                OptionsItem.Add(callaza_l_opt.item, callaza_l_opt);
                OptionsPosition.Add(callaza_l_opt.position, callaza_l_opt);

                callaza_l_opt = new CALLAZA_IMPDOptions();
                callaza_l_opt.position = 2;
                callaza_l_opt.item = "AccountCR";
                callaza_l_opt.column = "1";
                callaza_l_opt.caption = callaza_l_cs.Item(callaza_l_opt.column).TitleObject.Caption;
                callaza_l_opt.mandatory = true;
                callaza_l_opt.verify = callaza_a_alSelects[0].ToString();
                callaza_l_opt.verify2 = callaza_a_alSelects[1].ToString();

                OptionsItem.Add(callaza_l_opt.item, callaza_l_opt);
                OptionsPosition.Add(callaza_l_opt.position, callaza_l_opt);

                callaza_l_opt = new CALLAZA_IMPDOptions();
                callaza_l_opt.position = 3;
                callaza_l_opt.item = "Debit";
                callaza_l_opt.column = "5";
                callaza_l_opt.caption = callaza_l_cs.Item(callaza_l_opt.column).TitleObject.Caption;
                // Debit and Credit are typed decimal and are not mandatory.
                callaza_l_opt.datatype = "decimal";

                OptionsItem.Add(callaza_l_opt.item, callaza_l_opt);
                OptionsPosition.Add(callaza_l_opt.position, callaza_l_opt);

                callaza_l_opt = new CALLAZA_IMPDOptions();
                callaza_l_opt.position = 4;
                callaza_l_opt.item = "Credit";
                callaza_l_opt.column = "6";
                callaza_l_opt.caption = callaza_l_cs.Item(callaza_l_opt.column).TitleObject.Caption;
                callaza_l_opt.datatype = "decimal";

                OptionsItem.Add(callaza_l_opt.item, callaza_l_opt);
                OptionsPosition.Add(callaza_l_opt.position, callaza_l_opt);

                callaza_l_opt = new CALLAZA_IMPDOptions();
                callaza_l_opt.position = 5;
                callaza_l_opt.item = "ProfitCode";
                // The two flags are joined into one key. For example, "Y" + "U" selects column
                // 10002014, "Y" + "S" selects 2006, and anything else, such as "N" + "U", selects
                // 23.
                switch (a_sUseMltDims + a_sMDStyle)
                {
                    case "YU":  // multidimensions
                        callaza_l_opt.column = "10002014";
                        break;

                    case "YS":
                        callaza_l_opt.column = "2006";
                        break;

                    default:
                        callaza_l_opt.column = "23";
                        break;
                }
                // The caption is read after the column is chosen, so it matches the column in use.
                callaza_l_opt.caption = callaza_l_cs.Item(callaza_l_opt.column).TitleObject.Caption;
                callaza_l_opt.verify = callaza_a_alSelects[2].ToString();

                OptionsItem.Add(callaza_l_opt.item, callaza_l_opt);
                OptionsPosition.Add(callaza_l_opt.position, callaza_l_opt);

                callaza_l_opt = new CALLAZA_IMPDOptions();
                callaza_l_opt.position = 6;
                callaza_l_opt.item = "Project";
                callaza_l_opt.column = "16";
                callaza_l_opt.caption = callaza_l_cs.Item(callaza_l_opt.column).TitleObject.Caption;
                callaza_l_opt.verify = callaza_a_alSelects[3].ToString();

                OptionsItem.Add(callaza_l_opt.item, callaza_l_opt);
                OptionsPosition.Add(callaza_l_opt.position, callaza_l_opt);

                callaza_l_opt = new CALLAZA_IMPDOptions();
                callaza_l_opt.position = 7;
                callaza_l_opt.item = "LineMemo";
                callaza_l_opt.column = "9";
                // LineMemo has no verify entry and is not mandatory; all eight item names and
                // positions are distinct, so neither Hashtable.Add call throws.
                callaza_l_opt.caption = callaza_l_cs.Item(callaza_l_opt.column).TitleObject.Caption;

                OptionsItem.Add(callaza_l_opt.item, callaza_l_opt);
                OptionsPosition.Add(callaza_l_opt.position, callaza_l_opt);
            }

        }

        #endregion

    }
}
