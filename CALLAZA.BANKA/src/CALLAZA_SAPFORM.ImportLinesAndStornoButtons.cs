/*
 * Parses and validates semicolon-separated import lines into value records, converts
 * day.month.year dates for the client, adds two extra buttons to system forms, and checks whether
 * an invoice's payment can be reversed. A line is split, and each of its first eight fields is
 * read through the position map in CALLAZA_IMPDItems, then checked by the field's rules:
 * mandatory, a lookup query, or number normalization. The result is stored in a CALLAZA_IMPDValues
 * record. Any failure is reported in a message box and yields null. The reversal check collects
 * the invoice data and credentials into the shared callaza_i_htParamsHOTP table and the
 * callaza_i_*GET fields, then opens CALLAZA_FDGET, which reads that state.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO.Compression;
using CALLAZA.Base;
using SAPbouiCOM;
using SAPS = SAPbobsCOM;
using Microsoft.Win32;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_SAPFORM : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// Returns a filled record only when all eight fields pass. Otherwise it returns null.
        /// callaza_a_iLine is the 0-based data line index and is used only in messages.
        /// callaza_a_bCancel comes back true when the user picks the second button of the error
        /// box, so the caller can stop the whole import.
        /// </summary>
        private CALLAZA_IMPDValues CALLAZA_m_ConvertDataLineToStruct(string callaza_a_sLine, int callaza_a_iLine, bool callaza_a_bHeadRow, ref CALLAZA_IMPDItems callaza_a_clsItems, out bool callaza_a_bCancel)
        {
            CALLAZA_IMPDValues callaza_l_clsValues = new CALLAZA_IMPDValues();
            callaza_a_bCancel = false;
            try
            {
                string[] callaza_l_asLine = callaza_a_sLine.Split(';');
                Boolean callaza_l_bVerify;
                string callaza_l_sErrMsg = "";
                // The localized message template is split on ';' and must have at least six parts:
                // caption, message, error label, and the suffixes for a missing value, a failed
                // lookup and a bad format. '#' is turned into '&' in the first two parts.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ConvertDataLineToStruct_01");
                string[] callaza_l_asErrMsg = callaza_i_sErrMsg.Split(';');
                string callaza_l_sCaption = callaza_l_asErrMsg[0].Replace("#","&");
                string callaza_l_sMessage = callaza_l_asErrMsg[1].Replace("#","&");
                string callaza_l_sError = callaza_l_asErrMsg[2];
                string callaza_l_sLine = callaza_l_asErrMsg[3];
                string callaza_l_sBP = callaza_l_asErrMsg[4];
                string callaza_l_sFormat = callaza_l_asErrMsg[5];

                // A line without any ';', such as a blank line, is skipped silently with no
                // message.
                if (callaza_l_asLine.Length == 0 || callaza_l_asLine.Length == 1) return null;

                if ((callaza_l_asLine.Length == callaza_l_clsValues.ItemCount) || (callaza_l_asLine.Length == callaza_l_clsValues.ItemCount + 1)) // pokus pre &#xD; pre koniec riadku
                {
                    CALLAZA_IMPDOptions callaza_l_clsImpDOptions;
                    string callaza_l_sValue;
                    string callaza_l_sVerifyValue;
                    int callaza_l_iCountFull = 0;

                    // Fields past index 7 are ignored, and so is the optional ninth field.
                    for (int i = 0; i < callaza_l_clsValues.ItemCount; i++)
                    {
                        callaza_l_bVerify = true;
                        callaza_l_sValue = callaza_l_asLine[i].Trim();
                        // The options are looked up by position, so field i of the line is
                        // interpreted by the option with position i.
                        callaza_l_clsImpDOptions = callaza_a_clsItems.GetOptions(i);

                        if (callaza_l_clsImpDOptions.mandatory)
                        {
                            callaza_l_bVerify = callaza_l_sValue != "";

                            if (!callaza_l_bVerify)
                            {
                                // The header with the error label, the shown line number and the
                                // raw line is written only once. For a data index of 0 with a head
                                // row the shown number is 2, and without a head row it is 1. The
                                // caption on the following line is appended for every failing
                                // field.
                                if (callaza_l_sErrMsg == "")
                                    callaza_l_sErrMsg += callaza_l_sError + ":" + (callaza_a_iLine + (callaza_a_bHeadRow ? 2 : 1)) + "|" + callaza_a_sLine + "| ";

                                    callaza_l_sErrMsg += callaza_l_clsImpDOptions.caption + " (" + callaza_l_sLine + "), ";

                            }
                        }

                        // Mandatory fields that are empty keep callaza_l_bVerify false, so their
                        // lookup and number handling are skipped.
                        if (callaza_l_clsImpDOptions.datatype == "string")
                        {
                            if (callaza_l_bVerify && callaza_l_clsImpDOptions.verify != "" && callaza_l_sValue != "")
                            {
                                // Single quotes are doubled because the value is pasted as text
                                // into the query at every "callaza_parameter" placeholder. A
                                // lookup counts as passed when the query's first value is
                                // non-empty.
                                string callaza_l_sSqlValue = callaza_l_sValue.Replace("'", "''");
                                callaza_l_sVerifyValue = callaza_l_clsImpDOptions.verify.Replace("callaza_parameter", callaza_l_sSqlValue);
                                callaza_l_bVerify = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sVerifyValue) != "";

                                if (!callaza_l_bVerify)
                                {
                                    // If the first query finds nothing, the second query is tried.
                                    // A match there marks the debit or credit account as a
                                    // business partner.
                                    if (callaza_l_clsImpDOptions.verify2 != "")
                                    {
                                        callaza_l_sVerifyValue = callaza_l_clsImpDOptions.verify2.Replace("callaza_parameter", callaza_l_sSqlValue);
                                        callaza_l_bVerify = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sVerifyValue) != "";
                                        if (callaza_l_bVerify)
                                        {
                                            switch (callaza_l_clsImpDOptions.item)
                                            {
                                                case "AccountDB": callaza_l_clsValues.AccountTypeDB = CALLAZA_e_IMPDAccountType.BP; break;
                                                case "AccountCR": callaza_l_clsValues.AccountTypeCR = CALLAZA_e_IMPDAccountType.BP; break;
                                            }
                                        }
                                    }

                                    if (!callaza_l_bVerify)
                                    {
                                        if (callaza_l_sErrMsg == "")
                                            callaza_l_sErrMsg += callaza_l_sError + ":" + (callaza_a_iLine + (callaza_a_bHeadRow ? 2 : 1)) + "|" + callaza_a_sLine + "| ";
                                        callaza_l_sErrMsg += callaza_l_clsImpDOptions.caption + " (" + callaza_l_sBP + "), ";
                                    }
                                }
                            }
                        }

                        else if (callaza_l_clsImpDOptions.datatype == "decimal")
                        {
                            if (callaza_l_bVerify)
                            {
                                // Spaces and decimal commas are normalized first. For example, "1
                                // 250,50" becomes "1250.50" and is then turned into the client's
                                // number format. A value that parses to zero is stored as "0".
                                callaza_l_sValue = callaza_l_sValue.Replace(" ","");
                                callaza_l_sValue = callaza_l_sValue.Replace(",", ".");

                                if (CALLAZA_m_ParseDecimal(callaza_l_sValue) == 0)
                                {
                                    callaza_l_sValue = "0";
                                }
                                else
                                {
                                    callaza_l_sValue = CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_sValue);
                                }
                            }
                        }

                        // Only fields that passed every check are counted, and the record is
                        // returned only when the count reaches ItemCount.
                        if (callaza_l_bVerify)
                            callaza_l_iCountFull++;

                        switch (callaza_l_clsImpDOptions.item)
                        {
                            case "Date": callaza_l_clsValues.Date = callaza_l_sValue; break;
                            case "AccountDB":

                                callaza_l_clsValues.AccountDB = callaza_l_sValue;
                                // The account becomes a general-ledger account only if it was not
                                // already marked as a business partner by the second query.
                                if (callaza_l_bVerify && callaza_l_clsValues.AccountTypeDB == CALLAZA_e_IMPDAccountType.NS)
                                    callaza_l_clsValues.AccountTypeDB = CALLAZA_e_IMPDAccountType.HK;
                                break;
                            case "AccountCR":
                                callaza_l_clsValues.AccountCR = callaza_l_sValue;
                                if (callaza_l_bVerify && callaza_l_clsValues.AccountTypeCR == CALLAZA_e_IMPDAccountType.NS)
                                    callaza_l_clsValues.AccountTypeCR = CALLAZA_e_IMPDAccountType.HK;
                                break;
                            case "Debit": callaza_l_clsValues.Debit = callaza_l_sValue; break;
                            case "Credit": callaza_l_clsValues.Credit = callaza_l_sValue; break;
                            case "ProfitCode": callaza_l_clsValues.ProfitCode = callaza_l_sValue; break;
                            case "Project": callaza_l_clsValues.Project = callaza_l_sValue; break;
                            case "LineMemo": callaza_l_clsValues.LineMemo = callaza_l_sValue; break;
                            default: break;
                        }
                    }

                    if (callaza_l_iCountFull != callaza_l_clsValues.ItemCount)
                    {
                        if (callaza_l_sErrMsg != "")
                        {
                            // The trailing ", " left by the last appended caption is removed.
                            callaza_l_sErrMsg = callaza_l_sErrMsg.Substring(0, callaza_l_sErrMsg.Length - 2);
                            // The box shows the message caption as the first button and the
                            // caption part as the second. Pressing the second button, which
                            // returns 2, sets the cancel flag.
                            callaza_a_bCancel = callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrMsg, 1, callaza_l_sCaption, callaza_l_sMessage, "") == 2;
                        }

                        return null;
                    }
                }
                else
                {
                    // A wrong field count produces a single format message with only an OK button,
                    // so this case never sets the cancel flag.
                    callaza_l_sErrMsg += callaza_l_sError + ":" + (callaza_a_iLine + (callaza_a_bHeadRow ? 2 : 1)) + "|" + callaza_a_sLine + "| ";
                    
                        callaza_l_sErrMsg += " (" + callaza_l_sFormat + ")";
                    
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrMsg,1);
                    return null;
                }
                
            }
            catch (Exception e)
            {
                throw e;
            }

            // Reached only when the line had the right field count and all eight fields passed.
            return callaza_l_clsValues;
        }

        /// <summary>
        /// Expects the parts in the order day, month, year, separated by '.'. It returns the
        /// client-formatted date, or "" with callaza_a_sErrMsg set.
        /// </summary>
        private string CALLAZA_m_ConvertDateToSAP(string callaza_s_sDate, ref string callaza_a_sErrMsg)
        {
            string callaza_l_sReturn = "";
            callaza_a_sErrMsg = "";
            try
            {
                // Null or empty input gets the localized message and no conversion.
                if (String.IsNullOrEmpty(callaza_s_sDate)) callaza_a_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ConvertDateToSAP_01");
                else
                {
                    string[] callaza_l_asDebCred = callaza_s_sDate.Split('.');
                    // Fewer than three parts, non-numeric parts or an impossible date throw here.
                    // The catch then returns "" with the exception text as the error message.
                    DateTime callaza_l_tDate = new DateTime(Convert.ToInt32(callaza_l_asDebCred[2]), Convert.ToInt32(callaza_l_asDebCred[1]), Convert.ToInt32(callaza_l_asDebCred[0]));
                    callaza_l_sReturn = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_l_tDate.ToString("yyyyMMdd"));
                }
            }
            catch (Exception e)
            {
                callaza_a_sErrMsg = e.Message;
            }

            return callaza_l_sReturn;
        }
        /// <summary>
        /// Adds the extra button next to the item "120000002" and stores the reconciliation number
        /// that is shown.
        /// </summary>
        private void CALLAZA_m_CreateZapButton(ref ItemEvent pVal)
        {
            Form callaza_l_boForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

            try
            {
                callaza_l_boForm.Freeze(true);
                // The stored number is compared later when the button is pressed, to tell whether
                // another reconciliation is displayed.
                callaza_i_sNumOsdh = callaza_l_boForm.DataSources.DBDataSources.Item("OITR").GetValue("ReconNum", 0);

                Item callaza_l_itOk;
                callaza_l_itOk = callaza_l_boForm.Items.Add("CALLAZA_BZAP", BoFormItemTypes.it_BUTTON);
                callaza_l_itOk.Top = callaza_l_boForm.Items.Item("120000002").Top;
                // The gap between items "120000001" and "120000002" is reused. For example, with
                // "120000001" at Left 5 and Width 65 and "120000002" at Left 75 and Width 65, the
                // gap is 5 and the new button gets Left 145.
                int left = callaza_l_boForm.Items.Item("120000002").Left - callaza_l_boForm.Items.Item("120000001").Left - callaza_l_boForm.Items.Item("120000001").Width;
                callaza_l_itOk.Left = callaza_l_boForm.Items.Item("120000002").Left + callaza_l_boForm.Items.Item("120000002").Width + left;
                callaza_l_itOk.Width = callaza_l_boForm.Items.Item("120000002").Width;
                callaza_l_itOk.Height = callaza_l_boForm.Items.Item("120000002").Height;
                ((Button)callaza_l_itOk.Specific).Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateZapButton_01");
            }
            catch { }
            finally
            {
                // The form is always unfrozen, even when creation failed and the empty catch
                // swallowed the exception.
                callaza_l_boForm.Freeze(false);
            }
        }

        /// <summary>
        /// Adds the reversal button only when the add-on's functionality flag is on.
        /// </summary>
        private void CALLAZA_m_CreateStornoButton(ref ItemEvent pVal)
        {
            if (CALLAZA_p_AddOn.CALLAZA_p_Functionality88)
            {
                Form callaza_l_boForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                try
                {
                    callaza_l_boForm.Freeze(true);

                    Item callaza_l_itOk;
                    callaza_l_itOk = callaza_l_boForm.Items.Add("CALLAZA_BSTF", BoFormItemTypes.it_BUTTON);
                    callaza_l_itOk.Top = callaza_l_boForm.Items.Item("10000330").Top;
                    callaza_l_itOk.Width = 160;
                    // The button keeps the same gap to the left of "10000330" as lies between
                    // "10000330" and "10000329". For example, with "10000330" at Left 300 and
                    // Width 80 and "10000329" at Left 385, the gap is 5 and the 160-wide button
                    // gets Left 135.
                    int left = callaza_l_boForm.Items.Item("10000329").Left - callaza_l_boForm.Items.Item("10000330").Left - callaza_l_boForm.Items.Item("10000330").Width;
                    callaza_l_itOk.Left = callaza_l_boForm.Items.Item("10000330").Left - callaza_l_itOk.Width - left;
                    callaza_l_itOk.Height = callaza_l_boForm.Items.Item("10000330").Height;
                    ((Button)callaza_l_itOk.Specific).Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateStornoButton_01");
                }
                catch { }
                finally
                {
                    callaza_l_boForm.Freeze(false);
                }
            }
        }

        /// <summary>
        /// Checks the open invoice step by step. Only when every check passes does it fill the
        /// parameter table and open CALLAZA_FDGET. Otherwise it shows the message of the first
        /// check that failed.
        /// </summary>
        private void CALLAZA_m_StornoFakturaPlatbaEnabled(ref ItemEvent pVal)
        {
            // The shared table is cleared first, because Hashtable.Add throws on a key left over
            // from an earlier call.
            callaza_i_htParamsHOTP.Clear();

            Form callaza_l_boForm = base.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            DBDataSource dbdsDataSource = callaza_l_boForm.DataSources.DBDataSources.Item("OINV");
            callaza_i_sErrMsg = "";

            try
            {
                bool callaza_l_bStorno = false;

                // The checks in order are: OK mode, a loaded row, not canceled, a receipt number,
                // last payment type "R", a non-zero total, and all four credentials set. Each
                // failure picks its own message, numbered 01 to 07.
                if (pVal.FormMode == (int)BoFormMode.fm_OK_MODE)
                {
                    if (dbdsDataSource.Size > 0)
                    {
                        string callaza_l_sCanceled = dbdsDataSource.GetValue("CANCELED", 0).Trim();
                        
                        if (callaza_l_sCanceled != "Y")
                        {
                            string callaza_l_sReceiptNum = dbdsDataSource.GetValue("ReceiptNum", 0);
                            
                            if (!String.IsNullOrEmpty(callaza_l_sReceiptNum))
                            {
                                string callaza_l_sLastPmnTyp = dbdsDataSource.GetValue("LastPmnTyp", 0).Trim();
                                
                                if (callaza_l_sLastPmnTyp == "R")
                                {
                                    int callaza_l_iReceiptNum = CALLAZA_m_ParseInt(callaza_l_sReceiptNum);
                                    decimal callaza_l_dDocTotal = CALLAZA_m_ParseDecimal(dbdsDataSource.GetValue("DocTotal", 0));

                                    if (callaza_l_dDocTotal != 0)
                                    {
                                        string callaza_l_sSQLU = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_SQLU"].ToString();
                                        // The passwords are kept encrypted in the settings and are
                                        // decrypted with key "A" before use.
                                        string callaza_l_sSQLP = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_SQLP"].ToString());
                                        string callaza_l_sSAPU = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_SAPU"].ToString();
                                        string callaza_l_sSAPP = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_SAPP"].ToString());

                                        if (callaza_l_sSQLU != "" && callaza_l_sSQLP != "" && callaza_l_sSAPU != "" && callaza_l_sSAPP != "")
                                        {
                                            callaza_i_htParamsHOTP.Add("FormUID", callaza_l_boForm.UniqueID);
                                            callaza_i_htParamsHOTP.Add("DocEntry", CALLAZA_m_ParseInt(dbdsDataSource.GetValue("DocEntry", 0)));
                                            callaza_i_htParamsHOTP.Add("DocNum", CALLAZA_m_ParseInt(dbdsDataSource.GetValue("DocNum", 0)));
                                            callaza_i_htParamsHOTP.Add("ReceiptNum", callaza_l_iReceiptNum);
                                            callaza_i_htParamsHOTP.Add("DocTotal", callaza_l_dDocTotal);
                                            callaza_i_htParamsHOTP.Add("SQLU", callaza_l_sSQLU);
                                            callaza_i_htParamsHOTP.Add("SQLP", callaza_l_sSQLP);
                                            callaza_i_htParamsHOTP.Add("SAPU", callaza_l_sSAPU);
                                            callaza_i_htParamsHOTP.Add("SAPP", callaza_l_sSAPP);
                                            callaza_l_bStorno = true;
                                        }
                                        else callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_07");
                                    }
                                    else callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_06");
                                }
                                else callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_05");
                            }
                            else callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_04");
                        }
                        else callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_03");
                    }
                    else callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_02");
                }
                else callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_01");

                if (callaza_l_bStorno)
                {
                    // This state is set before the form is created, so the new form can read the
                    // source form, the flags and the document number when it opens.
                    callaza_i_sboFormSAPGET = callaza_l_boForm;
                    callaza_i_bActivatedGET = true;
                    callaza_i_bSelectedGET = false;
                    callaza_i_bCanceledGET = false;
                    callaza_i_sParamGET = callaza_i_htParamsHOTP["DocNum"].ToString();
                    base.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDGET", this, true);
                }
                else CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(e.Message);
            }
            finally
            {
                // Only the local references are dropped.
                dbdsDataSource = null;
                callaza_l_boForm = null;
            }
        }
    }
}
