/*
 * Turns semicolon-separated import lines into journal-line values, checking each column against
 * per-column options and optional lookup queries and reporting problems in message boxes. It also
 * converts dot-separated day.month.year dates into the business layer's date format and adds two
 * extra buttons to system forms, each placed relative to existing items. The last method checks
 * that an open invoice was paid by a receipt. If so, it loads the invoice data and stored
 * credentials into the shared callaza_i_htParamsHOTP table and sets the *GET fields before
 * creating the CALLAZA_FDGET form. The methods share callaza_i_sErrMsg for localized message text.
 */
using CALLAZA.Base;
using CALLAZA.Base.Form;
using SAPbouiCOM;
using System;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_SAPFORM : CALLAZA_Form
    {
        /// <summary>
        /// CALLAZA_m_ConvertDataLineToStruct
        /// </summary>
        private CALLAZA_IMPDValues CALLAZA_m_ConvertDataLineToStruct(string callaza_a_sLine, int callaza_a_iLine, bool callaza_a_bHeadRow, ref CALLAZA_IMPDItems callaza_a_clsItems, out bool callaza_a_bCancel)
        {
            // The struct is created first because its ItemCount sets how many columns a line must
            // have, and it collects the parsed values column by column.
            CALLAZA_IMPDValues callaza_l_structData = new CALLAZA_IMPDValues();
            callaza_a_bCancel = false;

            try
            {
                string[] callaza_l_saLine = callaza_a_sLine.Split(';');

                string callaza_l_sVerifyErrMess = "";
                int callaza_l_iVerifyOk = 0;
                int i;
                bool callaza_l_bVerifyJDT = true;
                CALLAZA_IMPDOptions callaza_l_structOptions;
                string callaza_l_sParam;
                string callaza_l_sSql;
                // The localized resource is itself semicolon-separated. Parts 0 to 5 hold the two
                // button captions, the row label, the mandatory marker, the not-verified marker
                // and the column-count marker, so it must contain at least six parts or the
                // indexing throws.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ConvertDataLineToStruct_01");
                string[] callaza_l_saErrMsg = callaza_i_sErrMsg.Split(';');
                // Each '#' in the button captions is replaced by '&' before the captions are
                // passed to the message box.
                string callaza_l_sErrTitle = callaza_l_saErrMsg[0].Replace("#", "&");
                string callaza_l_sInfoTitle = callaza_l_saErrMsg[1].Replace("#", "&");
                string callaza_l_sRow = callaza_l_saErrMsg[2];
                string callaza_l_sCol = callaza_l_saErrMsg[5];
                string callaza_l_sMadatory = callaza_l_saErrMsg[3];
                string callaza_l_sColNotVerify = callaza_l_saErrMsg[4];
                if (callaza_l_saLine.Length == 0 || callaza_l_saLine.Length == 1)
                    return null;

                // Either exactly ItemCount fields or one extra field is accepted. For example, if
                // ItemCount were 8, a line ending in ';' splits into 9 fields and passes, and the
                // loop reads only the first 8.
                if (callaza_l_saLine.Length == callaza_l_structData.ItemCount || callaza_l_saLine.Length == callaza_l_structData.ItemCount + 1)
                {
                    for (i = 0; i < callaza_l_structData.ItemCount; i++)
                    {
                        // The flag is reset for each column so that a failure in one column does
                        // not mark the next one as failed.
                        callaza_l_bVerifyJDT = true;
                        callaza_l_sParam = callaza_l_saLine[i].Trim();
                        // Options are looked up by position, so the file's column order must match
                        // the order of the options in callaza_a_clsItems.
                        callaza_l_structOptions = callaza_a_clsItems.GetOptions(i);
                        if (callaza_l_structOptions.mandatory == true)
                        {
                            // An empty mandatory value fails here, which also skips the lookup
                            // queries below because they require the flag to still be true.
                            callaza_l_bVerifyJDT = (callaza_l_sParam != "");
                            if (callaza_l_bVerifyJDT == false)
                            {
                                // The row header is built only once per line, on the first
                                // failure. The row number is 1-based in the file: with a header
                                // row, callaza_a_iLine 0 is reported as row 2, and without one as
                                // row 1.
                                if (callaza_l_sVerifyErrMess == "")
                                    callaza_l_sVerifyErrMess = callaza_l_sRow + ":" + (callaza_a_iLine + (callaza_a_bHeadRow == true ? 2 : 1)).ToString() + "|" + callaza_a_sLine + "| ";
                                callaza_l_sVerifyErrMess += callaza_l_structOptions.caption + " (" + callaza_l_sMadatory + "), ";
                            }
                        }

                        if (callaza_l_structOptions.datatype == "string")
                        {
                            // Only non-empty values whose options carry a verify query are looked
                            // up, so empty optional string columns always pass.
                            if (callaza_l_bVerifyJDT == true && callaza_l_structOptions.verify != "" && callaza_l_sParam != "")
                            {
                                // Single quotes are doubled before the value replaces
                                // "callaza_parameter" in the check query. The value is only valid
                                // if the query returns a non-empty first value.
                                callaza_l_sSql = callaza_l_structOptions.verify.Replace("callaza_parameter", callaza_l_sParam.Replace("'", "''"));
                                callaza_l_bVerifyJDT = (CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSql) != "");
                                if (callaza_l_bVerifyJDT == false)
                                {
                                    if (callaza_l_structOptions.verify2 != "")
                                    {
                                        callaza_l_sSql = callaza_l_structOptions.verify2.Replace("callaza_parameter", callaza_l_sParam.Replace("'", "''"));
                                        callaza_l_bVerifyJDT = (CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSql) != "");

                                        if (callaza_l_bVerifyJDT == true)
                                        {
                                            // Only the two account columns record which query
                                            // matched. Other columns that pass the fallback query
                                            // are simply accepted.
                                            switch (callaza_l_structOptions.item)
                                            {
                                                case "AccountDB": callaza_l_structData.AccountTypeDB = CALLAZA_e_IMPDAccountType.BP; break;
                                                case "AccountCR": callaza_l_structData.AccountTypeCR = CALLAZA_e_IMPDAccountType.BP; break;
                                            }
                                        }
                                    }

                                    if (callaza_l_bVerifyJDT == false)
                                    {
                                        if (callaza_l_sVerifyErrMess == "")
                                            callaza_l_sVerifyErrMess = callaza_l_sRow + ":" + (callaza_a_iLine + (callaza_a_bHeadRow == true ? 2 : 1)).ToString() + "|" + callaza_a_sLine + "| ";
                                        callaza_l_sVerifyErrMess += callaza_l_structOptions.caption + " (" + callaza_l_sColNotVerify + "), ";
                                    }
                                }
                            }
                        }
                        else if (callaza_l_structOptions.datatype == "decimal")
                        {
                            // Decimal columns are checked only when the mandatory test passed.
                            // Spaces are removed and a comma becomes a dot, so "1 234,50" becomes
                            // "1234.50" before the business-layer conversion.
                            if (callaza_l_bVerifyJDT == true)
                            {
                                callaza_l_sParam = callaza_l_sParam.Replace(" ", "");
                                callaza_l_sParam = callaza_l_sParam.Replace(",", ".");
                                // A value that parses to zero is stored as the literal "0" and
                                // skips the conversion.
                                if (CALLAZA_m_ParseDecimal(callaza_l_sParam) == decimal.Zero)
                                    callaza_l_sParam = "0";
                                else
                                    callaza_l_sParam = CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_sParam);
                            }
                        }

                        // Decimal columns fail only through the mandatory test, so the count is
                        // short only because of mandatory or lookup failures.
                        if (callaza_l_bVerifyJDT == true)
                            callaza_l_iVerifyOk++;

                        switch (callaza_l_structOptions.item)
                        {
                            case "Date": callaza_l_structData.Date = callaza_l_sParam; break;
                            // HK is assigned only when the account passed its checks and the
                            // fallback query has not already set the type to BP.
                            case "AccountDB": callaza_l_structData.AccountDB = callaza_l_sParam; if (callaza_l_bVerifyJDT == true && callaza_l_structData.AccountTypeDB == CALLAZA_e_IMPDAccountType.UNKNOW) callaza_l_structData.AccountTypeDB = CALLAZA_e_IMPDAccountType.HK; break;
                            case "AccountCR": callaza_l_structData.AccountCR = callaza_l_sParam; if (callaza_l_bVerifyJDT == true && callaza_l_structData.AccountTypeCR == CALLAZA_e_IMPDAccountType.UNKNOW) callaza_l_structData.AccountTypeCR = CALLAZA_e_IMPDAccountType.HK; break;
                            case "Debit": callaza_l_structData.Debit = callaza_l_sParam; break;
                            case "Credit": callaza_l_structData.Credit = callaza_l_sParam; break;
                            case "ProfitCode": callaza_l_structData.ProfitCode = callaza_l_sParam; break;
                            case "Project": callaza_l_structData.Project = callaza_l_sParam; break;
                            case "LineMemo": callaza_l_structData.LineMemo = callaza_l_sParam; break;
                        }
                    }

                    // A single failed column rejects the whole line.
                    if (callaza_l_iVerifyOk != callaza_l_structData.ItemCount)
                    {
                        if (callaza_l_sVerifyErrMess != "")
                        {
                            callaza_l_sVerifyErrMess = callaza_l_sVerifyErrMess.Substring(0, callaza_l_sVerifyErrMess.Length - 2);
                            // The message box has two buttons. Returning 2 means the user chose
                            // the second caption, which is passed back through callaza_a_bCancel.
                            callaza_a_bCancel = (CALLAZA_p_SboApplication.MessageBox(callaza_l_sVerifyErrMess, 1, callaza_l_sErrTitle, callaza_l_sInfoTitle, "") == 2);
                        }
                        return null;
                    }
                }
                else
                {
                    // A wrong column count gets a message with only a default button, so
                    // callaza_a_bCancel stays false and the caller only receives null.
                    callaza_l_sVerifyErrMess = callaza_l_sRow + ":" + (callaza_a_iLine + (callaza_a_bHeadRow == true ? 2 : 1)).ToString() + "|" + callaza_a_sLine + "| ";
                    callaza_l_sVerifyErrMess += " (" + callaza_l_sCol + ")";
                    CALLAZA_p_SboApplication.MessageBox(callaza_l_sVerifyErrMess, 1, "", "", "");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the lookup queries or from a short message
                // resource, is passed on to the caller.
                throw ex;
            }

            return callaza_l_structData;
        }

        /// <summary>
        /// CALLAZA_m_ConvertDateToSAP
        /// </summary>
        private string CALLAZA_m_ConvertDateToSAP(string callaza_s_sDate, ref string callaza_a_sErrMsg)
        {
            // On any failure the method returns an empty string and the reason is in
            // callaza_a_sErrMsg, so callers must check the message rather than the result.
            string callaza_l_bl_ret = "";
            callaza_a_sErrMsg = "";

            try
            {
                if (String.IsNullOrEmpty(callaza_s_sDate))
                {
                    callaza_a_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ConvertDateToSAP_01");
                }
                else
                {
                    // Parts are read as day, month and year in indexes 0, 1 and 2. Fewer than
                    // three parts, non-numeric parts or an impossible date throw, and the catch
                    // stores the exception message.
                    string[] callaza_l_as_t = callaza_s_sDate.Split('.');
                    DateTime callaza_l_dt_t = new DateTime(Convert.ToInt32(callaza_l_as_t[2]), Convert.ToInt32(callaza_l_as_t[1]), Convert.ToInt32(callaza_l_as_t[0]));
                    // The date is first normalized to yyyyMMdd and then converted by the business
                    // layer into its date representation.
                    callaza_l_bl_ret = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_l_dt_t.ToString("yyyyMMdd"));
                }
            }
            catch (Exception ex)
            {
                callaza_a_sErrMsg = ex.Message;
            }

            return callaza_l_bl_ret;
        }

        /// <summary>
        /// Do create Zap button.
        /// </summary>
        /// <param name="pVal">SBO Item event properties.</param>
        private void CALLAZA_m_CreateZapButton(ref ItemEvent pVal)
        {
            // The form is fetched outside the try block so that the finally block can always
            // unfreeze it.
            Form callaza_l_sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            try
            {
                // Freezing the form stops it from redrawing while the button is added and
                // positioned one property at a time.
                callaza_l_sboForm.Freeze(true);

                // The reconciliation number is read from row 0 of OITR before the button is added.
                callaza_i_sNumOsdh = callaza_l_sboForm.DataSources.DBDataSources.Item("OITR").GetValue("ReconNum", 0);

                // Any exception from here on, such as adding an item whose UID already exists on
                // the form, is swallowed by the empty catch, and the button is then missing
                // without a message.
                Item callaza_l_itZAP = callaza_l_sboForm.Items.Add("CALLAZA_BZAP", BoFormItemTypes.it_BUTTON);
                callaza_l_itZAP.Top = callaza_l_sboForm.Items.Item("120000002").Top;
                // The padding is the horizontal gap between the right edge of item 120000001 and
                // the left edge of item 120000002. For example, with 120000001 at Left 5 and Width
                // 65 and 120000002 at Left 75, the padding is 5.
                int callaza_ll_iPadding = callaza_l_sboForm.Items.Item("120000002").Left - callaza_l_sboForm.Items.Item("120000001").Left - callaza_l_sboForm.Items.Item("120000001").Width;
                // The new button sits to the right of 120000002 with the same gap. Continuing the
                // example with Width 65, its Left is 75 + 65 + 5 = 145.
                callaza_l_itZAP.Left = callaza_l_sboForm.Items.Item("120000002").Left + callaza_l_sboForm.Items.Item("120000002").Width + callaza_ll_iPadding;
                callaza_l_itZAP.Width = callaza_l_sboForm.Items.Item("120000002").Width;
                callaza_l_itZAP.Height = callaza_l_sboForm.Items.Item("120000002").Height;

                ((Button)callaza_l_itZAP.Specific).Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateZapButton_01");
            }
            catch
            { }
            finally
            {
                callaza_l_sboForm.Freeze(false);
            }
        }

        /// <summary>
        /// The storno button is added only when CALLAZA_p_Functionality88 is true. Otherwise the
        /// method does nothing.
        /// </summary>
        private void CALLAZA_m_CreateStornoButton(ref ItemEvent pVal)
        {
            if (CALLAZA_p_AddOn.CALLAZA_p_Functionality88 == true)
            {
                Form callaza_l_sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                try
                {
                    callaza_l_sboForm.Freeze(true);

                    // The button has a fixed width of 160 and copies only the top and height of
                    // item 10000330.
                    Item callaza_l_itSTF = callaza_l_sboForm.Items.Add("CALLAZA_BSTF", BoFormItemTypes.it_BUTTON);
                    callaza_l_itSTF.Top = callaza_l_sboForm.Items.Item("10000330").Top;
                    callaza_l_itSTF.Width = 160;
                    // The padding is the gap between the right edge of 10000330 and the left edge
                    // of 10000329. For example, with 10000330 at Left 300 and Width 80 and
                    // 10000329 at Left 385, the padding is 5.
                    int callaza_ll_iPadding = callaza_l_sboForm.Items.Item("10000329").Left - callaza_l_sboForm.Items.Item("10000330").Left - callaza_l_sboForm.Items.Item("10000330").Width;
                    // The button is placed to the left of 10000330 with the same gap. In the
                    // example its Left is 300 - 160 - 5 = 135.
                    callaza_l_itSTF.Left = callaza_l_sboForm.Items.Item("10000330").Left - callaza_l_itSTF.Width - callaza_ll_iPadding;
                    callaza_l_itSTF.Height = callaza_l_sboForm.Items.Item("10000330").Height;

                    ((Button)callaza_l_itSTF.Specific).Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateStornoButton_01");
                }
                catch
                { }
                finally
                {
                    callaza_l_sboForm.Freeze(false);
                }
            }
        }

        /// <summary>
        /// CALLAZA_m_StornoFakturaPlatbaEnabled.
        /// </summary>
        private void CALLAZA_m_StornoFakturaPlatbaEnabled(ref ItemEvent pVal)
        {
            // The shared table is cleared first so that values from an earlier call cannot remain,
            // and so that the Add calls below do not throw on keys that already exist.
            callaza_i_htParamsHOTP.Clear();
            Form callaza_l_sboForm = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            DBDataSource callaza_l_sboDBDataSource = callaza_l_sboForm.DataSources.DBDataSources.Item("OINV");
            callaza_i_sErrMsg = "";
            try
            {
                bool callaza_l_bOpen = false;

                // The checks run in this order: form in OK mode, at least one invoice row, invoice
                // not canceled, receipt number present, last payment type "R", non-zero total, and
                // all four stored settings non-empty.
                if (pVal.FormMode == (int)BoFormMode.fm_OK_MODE)
                {
                    if (callaza_l_sboDBDataSource.Size > 0)
                    {
                        string callaza_l_sValue = callaza_l_sboDBDataSource.GetValue("CANCELED", 0).Trim();
                        if (callaza_l_sValue != "Y")
                        {
                            callaza_l_sValue = callaza_l_sboDBDataSource.GetValue("ReceiptNum", 0);
                            if (!String.IsNullOrEmpty(callaza_l_sValue))
                            {
                                if (callaza_l_sboDBDataSource.GetValue("LastPmnTyp", 0).Trim() == "R")
                                {
                                    int callaza_l_iReceiptNum = CALLAZA_m_ParseInt(callaza_l_sValue);
                                    Decimal callaza_l_decDocTotal = CALLAZA_m_ParseDecimal(callaza_l_sboDBDataSource.GetValue("DocTotal", 0));
                                    if (callaza_l_decDocTotal != decimal.Zero)
                                    {
                                        // The two password settings are decrypted with the global
                                        // crypting helper before the emptiness check, so a setting
                                        // that decrypts to an empty string also fails with message
                                        // _07.
                                        string callaza_l_sSQLU = CALLAZA_p_Bussiness.p_Nastavenia["U_KELAR_SQLU"].ToString();
                                        string callaza_l_sSQLP = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", CALLAZA_p_Bussiness.p_Nastavenia["U_KELAR_SQLP"].ToString());
                                        string callaza_l_sSAPU = CALLAZA_p_Bussiness.p_Nastavenia["U_KELAR_SAPU"].ToString();
                                        string callaza_l_sSAPP = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", CALLAZA_p_Bussiness.p_Nastavenia["U_KELAR_SAPP"].ToString());
                                        if (callaza_l_sSQLU != "" && callaza_l_sSQLP != "" && callaza_l_sSAPU != "" && callaza_l_sSAPP != "")
                                        {
                                            // The table holds typed values: ints for DocEntry,
                                            // DocNum and ReceiptNum, a decimal for DocTotal, and
                                            // strings for the form UID and credentials.
                                            callaza_i_htParamsHOTP.Add("FormUID", callaza_l_sboForm.UniqueID);
                                            callaza_i_htParamsHOTP.Add("DocEntry", CALLAZA_m_ParseInt(callaza_l_sboDBDataSource.GetValue("DocEntry", 0)));
                                            callaza_i_htParamsHOTP.Add("DocNum", CALLAZA_m_ParseInt(callaza_l_sboDBDataSource.GetValue("DocNum", 0)));
                                            callaza_i_htParamsHOTP.Add("ReceiptNum", callaza_l_iReceiptNum);
                                            callaza_i_htParamsHOTP.Add("DocTotal", callaza_l_decDocTotal);
                                            callaza_i_htParamsHOTP.Add("SQLU", callaza_l_sSQLU);
                                            callaza_i_htParamsHOTP.Add("SQLP", callaza_l_sSQLP);
                                            callaza_i_htParamsHOTP.Add("SAPU", callaza_l_sSAPU);
                                            callaza_i_htParamsHOTP.Add("SAPP", callaza_l_sSAPP);

                                            callaza_l_bOpen = true;
                                        }
                                        else
                                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_07");
                                    }
                                    else
                                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_06");
                                }
                                else
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_05");
                            }
                            else
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_04");
                        }
                        else
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_03");
                    }
                    else
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_02");
                }
                else
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_01");

                if (callaza_l_bOpen == true)
                {
                    // These fields are set before CALLAZA_m_CreateForm is called with this form,
                    // so the state is already in place when CALLAZA_FDGET is created. DocNum is
                    // passed as a string parameter.
                    callaza_i_sboFormSAPGET = callaza_l_sboForm;
                    callaza_i_bActivatedGET = true;
                    callaza_i_bSelectedGET = false;
                    callaza_i_bCanceledGET = false;
                    callaza_i_sParamGET = callaza_i_htParamsHOTP["DocNum"].ToString();
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDGET", this, true);
                }
                else
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
            catch (Exception ex)
            {
                // Unlike the line parser, this method shows any exception in a message box instead
                // of passing it on to the caller.
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                callaza_l_sboDBDataSource = null;
                callaza_l_sboForm = null;
            }
        }
    }
}
