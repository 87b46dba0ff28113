/*
 * Adds two buttons to SAP forms and carries out a two-step posting for an A/R invoice that was
 * paid by an incoming payment. Both button methods add a button beside existing items, place it
 * using the gap between two of those items, and unfreeze the form in a finally block.
 * CALLAZA_m_StornoFakturaPlatbaEnabled checks the invoice open in the form and saves its keys and
 * the configured logins in callaza_i_htParamsHOTP. It then opens the CALLAZA_FDGET form. When
 * CALLAZA_m_StornoFakturaPlatba runs later for the same form UID, it reads those values back and
 * clears them. It exports the invoice to XML, passes it through an XSLT, and adds a new invoice
 * and a customer-type oVendorPayments document in one transaction. It then runs three SQL updates
 * and a lookup, and commits only if all of them succeed.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using SAPbouiCOM;
using SAPbobsCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using System.Runtime.InteropServices;
using System.Xml.Xsl;

namespace CALLAZA.BANKA
{
    /// <summary>
    /// Handles events for SAP forms. In this part, callaza_i_htParamsHOTP, callaza_i_sboFormSAPGET
    /// and callaza_i_sParamGET pass state from the validation step to the posting step that runs
    /// after the CALLAZA_FDGET form.
    /// </summary>
    public class CALLAZA_SAPFORM : CALLAZA_Form
    {
        //------------------------------------------------------------------
        //  PRIVATE PROCEDURES:
        //------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        private void CALLAZA_m_CreateZapButton(ref ItemEvent pVal)
        {
            // The form is found by the UID carried in the item event, so this works for whichever
            // open instance raised the event.
            Form callaza_l_oboFormSAP = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            try
            {
                // Freezing stops the form from redrawing while the button is added and moved. The
                // finally block unfreezes it whether or not an item lookup or the Add throws.
                callaza_l_oboFormSAP.Freeze(true);

                // The first row's ReconNum from the OITR data source is saved to
                // callaza_i_sNumOsdh before the button is created. The value stays saved even if
                // creating the button fails.
                callaza_i_sNumOsdh = callaza_l_oboFormSAP.DataSources.DBDataSources.Item("OITR").GetValue("ReconNum", 0);

                // Any exception raised while adding or placing this item is caught by the empty
                // catch below, so the event handler continues without the button.
                Item callaza_l_objectbutton = callaza_l_oboFormSAP.Items.Add("CALLAZA_BZAP", BoFormItemTypes.it_BUTTON);

                // The new button lines up with item 120000002 and goes to its right.
                callaza_l_objectbutton.Top = callaza_l_oboFormSAP.Items.Item("120000002").Top;
                // The gap between items 120000001 and 120000002 is measured so the new button uses
                // the same spacing. Example: 120000001 at Left 5, Width 65 and 120000002 at Left
                // 75 give a gap of 75 - 5 - 65 = 5.
                int callaza_l_nRozdiel = (callaza_l_oboFormSAP.Items.Item("120000002").Left - callaza_l_oboFormSAP.Items.Item("120000001").Left - callaza_l_oboFormSAP.Items.Item("120000001").Width);
                // Continuing the example, with 120000002 at Left 75 and Width 65, the button's
                // Left is 75 + 65 + 5 = 145.
                callaza_l_objectbutton.Left = callaza_l_oboFormSAP.Items.Item("120000002").Left + callaza_l_oboFormSAP.Items.Item("120000002").Width + callaza_l_nRozdiel;
                // Width and height are copied from item 120000002, so the new button matches the
                // buttons next to it.
                callaza_l_objectbutton.Width = callaza_l_oboFormSAP.Items.Item("120000002").Width;
                callaza_l_objectbutton.Height = callaza_l_oboFormSAP.Items.Item("120000002").Height;
                //***
                ((Button)callaza_l_objectbutton.Specific).Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateZapButton_01");
            }
            catch (Exception)
            {
            }
            finally
            {
                // The unfreeze runs even after a swallowed exception, so the form never stays
                // frozen.
                callaza_l_oboFormSAP.Freeze(false);
            }
        }
        //--------------------------------------------------------------------------------
        private void CALLAZA_m_CreateStornoButton(ref ItemEvent pVal)
        {
            // The button is added only when Functionality88 is switched on for the add-on.
            // Otherwise the form is not touched at all.
            if (CALLAZA_p_AddOn.CALLAZA_p_Functionality88)
            {
                // The form is found by the event's UID, as in CALLAZA_m_CreateZapButton.
                Form callaza_l_oboFormSAP = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                try
                {
                    // Freezing hides the intermediate layout while the item is added. The finally
                    // block always unfreezes.
                    callaza_l_oboFormSAP.Freeze(true);

                    // The button gets the UID CALLAZA_BSTF. Other handlers must use this same UID
                    // to recognise the button.
                    Item callaza_l_objectbutton = callaza_l_oboFormSAP.Items.Add("CALLAZA_BSTF", BoFormItemTypes.it_BUTTON);

                    // The button shares the top edge of item 10000330.
                    callaza_l_objectbutton.Top = callaza_l_oboFormSAP.Items.Item("10000330").Top;
                    // The width is fixed at 160 and must be set before Left, because the Left
                    // calculation below subtracts it.
                    callaza_l_objectbutton.Width = 160;
                    // The gap is measured from the right edge of 10000330 to the left edge of
                    // 10000329, so the button sits to the left of 10000330 with the same spacing.
                    // Example: 10000330 at Left 200, Width 65 and 10000329 at Left 270 give a gap
                    // of 5.
                    int callaza_l_nRozdiel = (callaza_l_oboFormSAP.Items.Item("10000329").Left - callaza_l_oboFormSAP.Items.Item("10000330").Left - callaza_l_oboFormSAP.Items.Item("10000330").Width);
                    // Continuing the example, Left = 200 - 160 - 5 = 35. If that space is narrower
                    // than 160, the value can become negative.
                    callaza_l_objectbutton.Left = callaza_l_oboFormSAP.Items.Item("10000330").Left - callaza_l_objectbutton.Width - callaza_l_nRozdiel;
                    // The height is copied from 10000330 so the button lines up with it.
                    callaza_l_objectbutton.Height = callaza_l_oboFormSAP.Items.Item("10000330").Height;
                    //***
                    ((Button)callaza_l_objectbutton.Specific).Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateStornoButton_01");
                }
                catch (Exception)
                {
                }
                finally
                {
                    callaza_l_oboFormSAP.Freeze(false);
                }
            }
        }
        //------------------------------------------------------------------
        private void CALLAZA_m_StornoFakturaPlatbaEnabled(ref ItemEvent pVal)
        {
            // Clearing removes parameters left from an earlier attempt. This is needed because
            // Hashtable.Add throws on a duplicate key such as "FormUID".
            callaza_i_htParamsHOTP.Clear();
            Form callaza_l_oboFormSAP = base.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            // The invoice fields are read from row 0 of the form's OINV data source, which holds
            // the document currently shown.
            DBDataSource callaza_l_oboDBFormSAP = callaza_l_oboFormSAP.DataSources.DBDataSources.Item("OINV");
            // The error text is reset so that only a message from this run is shown.
            callaza_i_sErrMsg = "";
            try
            {
                // This flag becomes true only when every nested check passes. Each failed check
                // sets its own message key: _01 not in OK mode, _02 no data row, _03 CANCELED is
                // "Y", _04 no ReceiptNum, _05 LastPmnTyp not "R", _06 zero DocTotal, _07 a missing
                // login value.
                bool callaza_l_bPokracovat = false;
                // OK mode is required, so the checks run on a saved document that has no unsaved
                // edits.
                if (pVal.FormMode == (int)BoFormMode.fm_OK_MODE)
                {
                    // With an empty data source there is no row 0 to read, so the check stops here
                    // with message _02.
                    if (callaza_l_oboDBFormSAP.Size > 0)
                    {
                        // CANCELED is trimmed before comparing, so padded values still match "Y".
                        string callaza_l_sTempHOTP = callaza_l_oboDBFormSAP.GetValue("CANCELED", 0).Trim();
                        if (callaza_l_sTempHOTP != "Y")
                        {
                            // An empty ReceiptNum means the invoice has no linked receipt to work
                            // from, which gives message _04.
                            callaza_l_sTempHOTP = callaza_l_oboDBFormSAP.GetValue("ReceiptNum", 0);
                            if (!string.IsNullOrEmpty(callaza_l_sTempHOTP))
                            {
                                // Only the value "R" in LastPmnTyp passes. Any other last-payment
                                // type gives message _05.
                                if (callaza_l_oboDBFormSAP.GetValue("LastPmnTyp", 0).Trim() == "R")
                                {
                                    // The receipt number is parsed now so it can be stored as an
                                    // int for the posting step.
                                    int callaza_l_nReceiptNumHOTP = base.CALLAZA_m_ParseInt(callaza_l_sTempHOTP);
                                    decimal callaza_l_TotalAmountHOTP = base.CALLAZA_m_ParseDecimal(callaza_l_oboDBFormSAP.GetValue("DocTotal", 0));
                                    // A DocTotal of exactly zero stops the process with message
                                    // _06.
                                    if (callaza_l_TotalAmountHOTP != decimal.Zero)
                                    {
                                        // These four settings are the SQL and SAP logins that
                                        // CALLAZA_m_StornoFakturaPlatba uses when the current user
                                        // lacks the needed object permissions. The two passwords
                                        // are decrypted with CALLAZA_m_DecryptDataG.
                                        string callaza_l_sSqlUserHOTP = CALLAZA_p_Bussiness.p_Nastavenia["U_KELAR_SQLU"].ToString();
                                        string callaza_l_sSqlPassHOTP = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", CALLAZA_p_Bussiness.p_Nastavenia["U_KELAR_SQLP"].ToString());
                                        string callaza_l_sSapUserHOTP = CALLAZA_p_Bussiness.p_Nastavenia["U_KELAR_SAPU"].ToString();
                                        string callaza_l_sSapPassHOTP = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", CALLAZA_p_Bussiness.p_Nastavenia["U_KELAR_SAPP"].ToString());
                                        // All four values must be non-empty, even though the
                                        // posting step may end up using the current connection
                                        // instead.
                                        if ((callaza_l_sSqlUserHOTP != "") && (callaza_l_sSqlPassHOTP != "") && (callaza_l_sSapUserHOTP != "") && (callaza_l_sSapPassHOTP != ""))
                                        {
                                            //***
                                            callaza_i_htParamsHOTP.Add("FormUID", callaza_l_oboFormSAP.UniqueID);
                                            // DocEntry, DocNum and ReceiptNum are stored as boxed
                                            // int and DocTotal as boxed decimal. The posting step
                                            // unboxes them with (int) and (decimal) casts, so
                                            // changing a stored type here makes those casts throw.
                                            callaza_i_htParamsHOTP.Add("DocEntry", base.CALLAZA_m_ParseInt(callaza_l_oboDBFormSAP.GetValue("DocEntry", 0)));
                                            callaza_i_htParamsHOTP.Add("DocNum", base.CALLAZA_m_ParseInt(callaza_l_oboDBFormSAP.GetValue("DocNum", 0)));
                                            callaza_i_htParamsHOTP.Add("ReceiptNum", callaza_l_nReceiptNumHOTP);
                                            callaza_i_htParamsHOTP.Add("DocTotal", callaza_l_TotalAmountHOTP);
                                            callaza_i_htParamsHOTP.Add("SQLU", callaza_l_sSqlUserHOTP);
                                            callaza_i_htParamsHOTP.Add("SQLP", callaza_l_sSqlPassHOTP);
                                            callaza_i_htParamsHOTP.Add("SAPU", callaza_l_sSapUserHOTP);
                                            callaza_i_htParamsHOTP.Add("SAPP", callaza_l_sSapPassHOTP);
                                            // The flag is set only after every key has been added,
                                            // so the form below opens only with a complete
                                            // parameter set.
                                            callaza_l_bPokracovat = true;
                                        }
                                        else
                                        {
                                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_07");
                                        }
                                    }
                                    else
                                    {
                                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_06");
                                    }
                                }
                                else
                                {
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_05");
                                }
                            }
                            else
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_04");
                            }
                        }
                        else
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_03");
                        }
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_02");
                    }
                }
                else
                {
                    // The checks do not reach this branch when the form is in any mode other than
                    // OK mode.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatbaEnabled_01");
                }
                //***
                if (callaza_l_bPokracovat)
                {
                    // These fields hand the source form and state flags to the CALLAZA_FDGET form.
                    // The posting step compares the saved form's UniqueID with the event's
                    // FormUID.
                    callaza_i_sboFormSAPGET = callaza_l_oboFormSAP;
                    callaza_i_bActivatedGET = true;
                    callaza_i_bSelectedGET = false;
                    callaza_i_bCanceledGET = false;
                    // callaza_i_sParamGET starts as the invoice's DocNum. The posting step reads
                    // it back as its mode and uses today's dates only when it equals "AD".
                    callaza_i_sParamGET = callaza_i_htParamsHOTP["DocNum"].ToString();
                    // The CALLAZA_FDGET form opens with this object passed in, so it can work with
                    // these fields before the posting step runs.
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDGET", this, true);
                }
                else
                {
                    // Only the message from the failed check is shown, and no form is opened.
                    base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
            }
            catch (Exception callaza_l_ExceptionHOTP)
            {
                // Exceptions, such as a failed parse or a missing setting, are shown as a message
                // box and are not rethrown.
                base.CALLAZA_p_SboApplication.MessageBox(callaza_l_ExceptionHOTP.Message);
            }
            finally
            {
                // The local references to the form and data source are cleared. The form itself is
                // still referenced by callaza_i_sboFormSAPGET when the checks passed.
                callaza_l_oboDBFormSAP = null;
                callaza_l_oboFormSAP = null;
            }
        }
        //------------------------------------------------------------------
        private void CALLAZA_m_StornoFakturaPlatba(ref ItemEvent pVal)
        {
            int callaza_l_nReceiptNum = 0;
            int callaza_l_nDocEntry = 0;
            int callaza_l_nDocNum = 0;
            int callaza_l_nDocEntryN = 0;
            int callaza_l_nDocEntryDST = 0;
            int callaza_l_nSeriesVP = 0;
            int callaza_l_nSeriesCV = 0;
            decimal callaza_l_TotalAmount;
            callaza_l_TotalAmount = 0.0M;
            // The current user's signature is captured before any other connection is opened. It
            // fills "callaza_parameter2" in the SQL templates, so the updates record the user who
            // started the action even when a different SAP login posts the documents.
            int callaza_l_nUserSignature = base.CALLAZA_p_SboCompany.UserSignature;
            string callaza_l_sParam = "";
            string callaza_l_sSqlUser;
            string callaza_l_sSqlPass;
            string callaza_l_sSapUser;
            string callaza_l_sSapPass;
            // This flag gates a chain of stages. Each stage first sets it to false and sets it
            // back to true only on success, so the first failure skips every later stage and leads
            // to the rollback branch.
            bool callaza_l_bAssign = true;
            // This records whether the form was actually frozen, so the finally block unfreezes
            // only in that case.
            bool callaza_l_bFormFreeze = false;
            // The form stays null until the guard below passes. Later code reaches it only after
            // that point.
            Form callaza_l_oboFormSAP = null;
            try
            {
                // All three conditions must hold: the event's form is the saved form, a parameter
                // set exists, and it was built for this form. If callaza_i_sboFormSAPGET is null,
                // the comparison throws, and the catch below shows that message.
                if ((pVal.FormUID == callaza_i_sboFormSAPGET.UniqueID) && (callaza_i_htParamsHOTP.ContainsKey("FormUID")) && (callaza_i_htParamsHOTP["FormUID"].ToString() == pVal.FormUID))
                {
                    // All values are copied into locals first, because the shared fields are
                    // cleared right after.
                    callaza_l_sParam = callaza_i_sParamGET;
                    callaza_l_nDocEntry = (int)callaza_i_htParamsHOTP["DocEntry"];
                    callaza_l_nDocNum = (int)callaza_i_htParamsHOTP["DocNum"];
                    callaza_l_nReceiptNum = (int)callaza_i_htParamsHOTP["ReceiptNum"];
                    callaza_l_TotalAmount = (decimal)callaza_i_htParamsHOTP["DocTotal"];
                    callaza_l_sSqlUser = callaza_i_htParamsHOTP["SQLU"].ToString();
                    callaza_l_sSqlPass = callaza_i_htParamsHOTP["SQLP"].ToString();
                    callaza_l_sSapUser = callaza_i_htParamsHOTP["SAPU"].ToString();
                    callaza_l_sSapPass = callaza_i_htParamsHOTP["SAPP"].ToString();
                    //***
                    callaza_i_sboFormSAPGET = null;
                    // The shared state is cleared as soon as it has been read, so a repeated event
                    // cannot post the same invoice twice from the same parameters.
                    callaza_i_sParamGET = "";
                    callaza_i_htParamsHOTP.Clear();
                    // The form is looked up again by the event UID. It is frozen during the
                    // posting.
                    callaza_l_oboFormSAP = base.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                }
                else
                {
                    // On a mismatch, the shared state is cleared so that stale parameters cannot
                    // match a later event. Message _01 is then shown.
                    callaza_i_sboFormSAPGET = null;
                    callaza_i_sParamGET = "";
                    callaza_i_htParamsHOTP.Clear();
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatba_01");
                    base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    return;
                }
            }
            catch (Exception callaza_l_ExceptionHOTP)
            {
                // A failure while reading the parameters, such as a bad cast, ends the method
                // before any document is touched.
                base.CALLAZA_p_SboApplication.MessageBox(callaza_l_ExceptionHOTP.Message);
                return;
            }
            //***
            callaza_i_sErrMsg = "";
            Documents callaza_l_oboDocuments = null;
            Documents callaza_l_oboDocumentsTEMP = null;
            Payments callaza_l_oboPaymentVP = null;
            Payments callaza_l_oboPaymentCV = null;
            // The three temporary XML files hold the raw export (A), the XSLT output (B) and the
            // cleaned file that gets imported (C).
            string callaza_l_sFilePath1 = "";
            string callaza_l_sFilePath2 = "";
            string callaza_l_sFilePath3 = "";
            SAPbobsCOM.Company callaza_l_oboCompDST = null;
            // This is true only when this method opened its own connection, so the finally block
            // never disconnects the add-on's shared company.
            bool callaza_l_bConnected = false;
            try
            {
                bool callaza_l_bPermission = false;
                //***
                string callaza_l_sCommentOrJournalMemo = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatba_02");
                // The XSLT that turns the exported invoice into the XML for the new invoice is
                // read from the add-on's schema directory.
                string callaza_l_sSchemaXsltDST = CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + @"13-OINV.xslt";
                int callaza_l_nRETCODE = 0;
                int callaza_l_nTempNum = 0;
                callaza_l_oboFormSAP.Freeze(true);
                callaza_l_bFormFreeze = true;
                //***
                Series callaza_l_oboSeries = null;
                // This check always passes on entry, because the flag starts as true. It keeps the
                // stage in the same pattern as the others.
                if (callaza_l_bAssign)
                {
                    callaza_l_bAssign = false;
                    ArrayList callaza_l_arrActivity = new ArrayList();
                    // The default series for object type "13" becomes the series of the new
                    // invoice. The one for "46", looked up next, becomes the series of the
                    // oVendorPayments document.
                    callaza_l_arrActivity.Add("13");
                    callaza_l_oboSeries = (Series)CALLAZA_p_Bussiness.CALLAZA_m_SeriesObjects("GetDefaultSeries", callaza_l_arrActivity, false);
                    if (callaza_l_oboSeries != null)
                    {
                        callaza_l_nSeriesCV = callaza_l_oboSeries.Series;
                    }
                    callaza_l_arrActivity[0] = "46";
                    callaza_l_oboSeries = (Series)CALLAZA_p_Bussiness.CALLAZA_m_SeriesObjects("GetDefaultSeries", callaza_l_arrActivity, false);
                    if (callaza_l_oboSeries != null)
                    {
                        callaza_l_nSeriesVP = callaza_l_oboSeries.Series;
                    }
                    // Both series must be non-zero to continue. Messages _03, _04 and _05 tell
                    // apart "both missing", "invoice series missing" and "payment series missing".
                    if ((callaza_l_nSeriesCV != 0) && (callaza_l_nSeriesVP != 0))
                    {
                        callaza_l_bAssign = true;
                    }
                    else if ((callaza_l_nSeriesCV == 0) && (callaza_l_nSeriesVP == 0))
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatba_03");
                    }
                    else if (callaza_l_nSeriesCV == 0)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatba_04");
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatba_05");
                    }
                }
                if (callaza_l_bAssign)
                {
                    // If the saved SAP login is the user already connected, the current company is
                    // used as it is. Otherwise the current user must have permission on all three
                    // object types, because the &= chain makes any single false deny access.
                    if (callaza_l_sSapUser == base.CALLAZA_p_SboCompany.UserName)
                    {
                        callaza_l_bPermission = true;
                    }
                    else
                    {
                        callaza_l_bPermission = CALLAZA_p_Bussiness.CALLAZA_m_ObjectPermission("oVendorPayments", false);
                        callaza_l_bPermission &= CALLAZA_p_Bussiness.CALLAZA_m_ObjectPermission("oIncomingPayments", false);
                        callaza_l_bPermission &= CALLAZA_p_Bussiness.CALLAZA_m_ObjectPermission("oInvoices", false);
                    }
                }
                if (callaza_l_bAssign)
                {
                    callaza_l_bAssign = false;
                    if (callaza_l_bPermission)
                    {
                        // With permission, the posting uses the add-on's own company connection,
                        // and bConnected stays false.
                        callaza_l_oboCompDST = base.CALLAZA_p_SboCompany;
                        callaza_l_bAssign = true;
                    }
                    else
                    {
                        // Without permission, a separate company object is created through COM
                        // from its class id. It is pointed at the same server and database, and
                        // logs in with the saved SQL and SAP credentials.
                        callaza_l_oboCompDST = (SAPbobsCOM.Company)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("632F4591-AA62-4219-8FB6-22BCF5F60100")));
                        //***
                        callaza_l_oboCompDST.DbServerType = (BoDataServerTypes)base.CALLAZA_p_SboCompany.DbServerType;
                        callaza_l_oboCompDST.Server = base.CALLAZA_p_SboCompany.Server;
                        callaza_l_oboCompDST.CompanyDB = base.CALLAZA_p_SboCompany.CompanyDB;
                        callaza_l_oboCompDST.UseTrusted = base.CALLAZA_p_SboCompany.UseTrusted;
                        callaza_l_oboCompDST.DbUserName = callaza_l_sSqlUser;
                        callaza_l_oboCompDST.DbPassword = callaza_l_sSqlPass;
                        //***
                        callaza_l_oboCompDST.UserName = callaza_l_sSapUser;
                        callaza_l_oboCompDST.Password = callaza_l_sSapPass;
                        // Connect returns 0 on success. Any other code is replaced by the last
                        // error text, which is appended to message _06.
                        callaza_l_nRETCODE = callaza_l_oboCompDST.Connect();
                        if (callaza_l_nRETCODE == 0)
                        {
                            callaza_l_bAssign = true;
                            callaza_l_bConnected = true;
                        }
                        else
                        {
                            string callaza_l_sErrDesc;
                            callaza_l_oboCompDST.GetLastError(out callaza_l_nRETCODE, out callaza_l_sErrDesc);
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatba_06") + "\r\n" + callaza_l_sErrDesc;
                        }
                    }
                }
                if (callaza_l_bAssign)
                {
                    callaza_l_bAssign = false;
                    // The XML export type is set on the posting connection before SaveXML runs, so
                    // the file matches the format that GetBusinessObjectFromXML reads back on the
                    // same connection.
                    callaza_l_oboCompDST.XmlExportType = BoXmlExportTypes.xet_ExportImportMode;
                    // The original receipt is loaded by its key. Its card, currency, dates and
                    // means of payment are copied onto the new payment.
                    callaza_l_oboPaymentVP = (Payments)callaza_l_oboCompDST.GetBusinessObject(BoObjectTypes.oIncomingPayments);
                    if (callaza_l_oboPaymentVP.GetByKey(callaza_l_nReceiptNum))
                    {
                        callaza_l_bAssign = true;
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatba_07");
                    }
                }
                if (callaza_l_bAssign)
                {
                    callaza_l_bAssign = false;
                    // The file names come from the original DocEntry. For example, DocEntry 125
                    // gives OINV125A.xml, OINV125B.xml and OINV125C.xml in the reports directory.
                    callaza_l_sFilePath1 = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + @"OINV" + callaza_l_nDocEntry.ToString() + @"A.xml";
                    callaza_l_sFilePath2 = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + @"OINV" + callaza_l_nDocEntry.ToString() + @"B.xml";
                    callaza_l_sFilePath3 = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + @"OINV" + callaza_l_nDocEntry.ToString() + @"C.xml";
                    // The original invoice is loaded through the posting connection, so its export
                    // uses the format set above.
                    callaza_l_oboDocumentsTEMP = (Documents)callaza_l_oboCompDST.GetBusinessObject(BoObjectTypes.oInvoices);
                    if (callaza_l_oboDocumentsTEMP.GetByKey(callaza_l_nDocEntry))
                    {
                        try
                        {
                            // An old file with the same name is deleted first, so SaveXML always
                            // writes into a fresh path.
                            if (File.Exists(callaza_l_sFilePath1))
                            {
                                File.Delete(callaza_l_sFilePath1);
                            }
                            callaza_l_oboDocumentsTEMP.SaveXML(ref callaza_l_sFilePath1);
                            callaza_l_bAssign = true;
                        }
                        catch (Exception callaza_l_ExceptionDST)
                        {
                            // A failed delete or export gives message _08 plus the exception text.
                            // The failure of GetByKey instead gives _09.
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatba_08") + "\r\n" + callaza_l_ExceptionDST.Message;
                        }
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatba_09");
                    }
                }
                //*********************************************************************
                if (callaza_l_bAssign)
                {
                    callaza_l_bAssign = false;
                    // CALLAZA_m_Transform applies the XSLT from file A into file B. It writes its
                    // message into callaza_i_sErrMsg through the out parameter, even when it
                    // succeeds.
                    if (CALLAZA_m_Transform(callaza_l_sFilePath1, callaza_l_sSchemaXsltDST, ref callaza_l_sFilePath2, out callaza_i_sErrMsg))
                    {
                        callaza_l_bAssign = true;
                    }
                }
                //*********************************************************************
                if (callaza_l_bAssign)
                {
                    callaza_l_bAssign = false;
                    XmlDocument callaza_l_xmlinvoiceDST = new XmlDocument();
                    callaza_l_xmlinvoiceDST.Load(callaza_l_sFilePath2);
                    // The walk goes from the BOM root through each BO element. Only its Documents,
                    // Document_Lines and the two additional-expenses sections are passed on to be
                    // cleaned.
                    foreach (XmlNode callaza_l_nodeTemp0 in callaza_l_xmlinvoiceDST.ChildNodes)
                    {
                        if (callaza_l_nodeTemp0.Name == "BOM")
                        {
                            foreach (XmlNode callaza_l_nodeTemp1 in callaza_l_nodeTemp0.ChildNodes)
                            {
                                if (callaza_l_nodeTemp1.Name == "BO")
                                {
                                    foreach (XmlNode callaza_l_nodeTemp2 in callaza_l_nodeTemp1.ChildNodes)
                                    {
                                        string callaza_l_sNodeName = callaza_l_nodeTemp2.Name;
                                        if ((callaza_l_sNodeName == "Documents") || (callaza_l_sNodeName == "Document_Lines") || (callaza_l_sNodeName == "Document_LinesAdditionalExpenses") || (callaza_l_sNodeName == "DocumentsAdditionalExpenses"))
                                        {
                                            // The cleaning removes grandchildren of nodeTemp2 and
                                            // leaves nodeTemp1's child list unchanged, so the
                                            // enclosing foreach is not disturbed.
                                            CALLAZA_m_RemoveEmptyValuesFromObject(ref callaza_l_xmlinvoiceDST, callaza_l_nodeTemp2);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    try
                    {
                        // The cleaned document is saved to file C, after any older copy is
                        // removed. A failure here gives message _10.
                        if (File.Exists(callaza_l_sFilePath3))
                        {
                            File.Delete(callaza_l_sFilePath3);
                        }
                        //***
                        callaza_l_xmlinvoiceDST.Save(callaza_l_sFilePath3);
                        callaza_l_bAssign = true;
                    }
                    catch (Exception callaza_l_ExceptionDST)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatba_10") + "\r\n" + callaza_l_ExceptionDST.Message;
                    }
                }
                if (callaza_l_bAssign)
                {
                    callaza_l_bAssign = false;
                    // The new invoice is built from file C. The index 0 selects the first business
                    // object in that file.
                    callaza_l_oboDocuments = (Documents)callaza_l_oboCompDST.GetBusinessObjectFromXML(callaza_l_sFilePath3, 0);
                    // Comments and JournalMemo are set to the localized text followed by the
                    // original DocNum. For example, text "X " and DocNum 1045 give "X 1045".
                    callaza_l_oboDocuments.Comments = callaza_l_sCommentOrJournalMemo + callaza_l_nDocNum.ToString();
                    callaza_l_oboDocuments.JournalMemo = callaza_l_sCommentOrJournalMemo + callaza_l_nDocNum.ToString();
                    // In mode "AD", all four document dates become the current date and time. In
                    // any other mode, the dates come from the imported XML.
                    if (callaza_l_sParam == "AD")
                    {
                        callaza_l_oboDocuments.DocDate = DateTime.Now;
                        callaza_l_oboDocuments.DocDueDate = callaza_l_oboDocuments.DocDate;
                        callaza_l_oboDocuments.TaxDate = callaza_l_oboDocuments.DocDate;
                        callaza_l_oboDocuments.VatDate = callaza_l_oboDocuments.DocDate;
                    }
                    callaza_l_oboDocuments.Series = callaza_l_nSeriesCV;
                    // The transaction starts right before the first Add. The invoice, the payment
                    // and the SQL updates are then committed together, or rolled back together on
                    // any later failure.
                    callaza_l_oboCompDST.StartTransaction();
                    callaza_l_nRETCODE = callaza_l_oboDocuments.Add();
                    if (callaza_l_nRETCODE == 0)
                    {
                        string callaza_l_sErrDesc;
                        // The new object code is the key of the new invoice. The payment below
                        // links to it, and the SQL updates use it.
                        callaza_l_oboCompDST.GetNewObjectCode(out callaza_l_sErrDesc);
                        callaza_l_nDocEntryDST = base.CALLAZA_m_ParseInt(callaza_l_sErrDesc);
                        callaza_l_bAssign = true;
                    }
                    else
                    {
                        string callaza_l_sErrDesc;
                        callaza_l_oboCompDST.GetLastError(out callaza_l_nRETCODE, out callaza_l_sErrDesc);
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatba_11") + "\r\n" + callaza_l_sErrDesc;
                    }
                }
                if (callaza_l_bAssign)
                {
                    callaza_l_bAssign = false;
                    // An oVendorPayments document of type rCustomer is filled from the receipt. It
                    // takes the receipt's card, currency and rate, and uses the second series
                    // looked up above.
                    callaza_l_oboPaymentCV = (Payments)callaza_l_oboCompDST.GetBusinessObject(BoObjectTypes.oVendorPayments);
                    callaza_l_oboPaymentCV.DocType = BoRcptTypes.rCustomer;
                    callaza_l_oboPaymentCV.CardCode = callaza_l_oboPaymentVP.CardCode;
                    callaza_l_oboPaymentCV.CardName = callaza_l_oboPaymentVP.CardName;
                    callaza_l_oboPaymentCV.DocCurrency = callaza_l_oboPaymentVP.DocCurrency;
                    callaza_l_oboPaymentCV.DocRate = callaza_l_oboPaymentVP.DocRate;
                    // Mode "AD" dates the payment now, like the invoice. In any other mode, the
                    // four dates are copied from the original receipt.
                    if (callaza_l_sParam == "AD")
                    {
                        callaza_l_oboPaymentCV.DocDate = DateTime.Now;
                        callaza_l_oboPaymentCV.DueDate = callaza_l_oboPaymentCV.DocDate;
                        callaza_l_oboPaymentCV.TaxDate = callaza_l_oboPaymentCV.DocDate;
                        callaza_l_oboPaymentCV.VatDate = callaza_l_oboPaymentCV.DocDate;
                    }
                    else
                    {
                        callaza_l_oboPaymentCV.DocDate = callaza_l_oboPaymentVP.DocDate;
                        callaza_l_oboPaymentCV.DueDate = callaza_l_oboPaymentVP.DueDate;
                        callaza_l_oboPaymentCV.TaxDate = callaza_l_oboPaymentVP.TaxDate;
                        callaza_l_oboPaymentCV.VatDate = callaza_l_oboPaymentVP.VatDate;
                    }
                    callaza_l_oboPaymentCV.Series = callaza_l_nSeriesVP;
                    callaza_l_oboPaymentCV.JournalRemarks = callaza_l_sCommentOrJournalMemo + callaza_l_nDocNum.ToString();
                    callaza_l_oboPaymentCV.Remarks = callaza_l_sCommentOrJournalMemo + callaza_l_nDocNum.ToString();
                    // Cash, transfer and check accounts and their sums are copied one-to-one from
                    // the receipt.
                    callaza_l_oboPaymentCV.CashAccount = callaza_l_oboPaymentVP.CashAccount;
                    callaza_l_oboPaymentCV.CashSum = callaza_l_oboPaymentVP.CashSum;
                    callaza_l_oboPaymentCV.TransferAccount = callaza_l_oboPaymentVP.TransferAccount;
                    callaza_l_oboPaymentCV.TransferSum = callaza_l_oboPaymentVP.TransferSum;
                    callaza_l_oboPaymentCV.CheckAccount = callaza_l_oboPaymentVP.CheckAccount;
                    // Check lines are copied when the receipt has more than one or its only line
                    // holds a sum (a receipt without checks still has one empty line). Line 0
                    // already exists on a new object, so lines are added only from index 1.
                    if ((callaza_l_oboPaymentVP.Checks != null) && (callaza_l_oboPaymentVP.Checks.Count > 1 || callaza_l_oboPaymentVP.Checks.CheckSum != 0))
                    {
                        for (int callaza_l_nCurrentLine = 0; callaza_l_nCurrentLine < callaza_l_oboPaymentVP.Checks.Count; callaza_l_nCurrentLine++)
                        {
                            if (callaza_l_nCurrentLine > 0)
                            {
                                callaza_l_oboPaymentCV.Checks.Add();
                            }
                            callaza_l_oboPaymentVP.Checks.SetCurrentLine(callaza_l_nCurrentLine);
                            callaza_l_oboPaymentCV.Checks.SetCurrentLine(callaza_l_nCurrentLine);
                            callaza_l_oboPaymentCV.Checks.BankCode = callaza_l_oboPaymentVP.Checks.BankCode;
                            callaza_l_oboPaymentCV.Checks.CountryCode = callaza_l_oboPaymentVP.Checks.CountryCode;
                            callaza_l_oboPaymentCV.Checks.CheckSum = callaza_l_oboPaymentVP.Checks.CheckSum;
                        }
                    }
                    if ((callaza_l_oboPaymentVP.CreditCards != null) && (callaza_l_oboPaymentVP.CreditCards.Count > 1 || callaza_l_oboPaymentVP.CreditCards.CreditSum != 0))
                    {
                        for (int callaza_l_nCurrentLine = 0; callaza_l_nCurrentLine < callaza_l_oboPaymentVP.CreditCards.Count; callaza_l_nCurrentLine++)
                        {
                            if (callaza_l_nCurrentLine > 0)
                            {
                                callaza_l_oboPaymentCV.CreditCards.Add();
                            }
                            callaza_l_oboPaymentVP.CreditCards.SetCurrentLine(callaza_l_nCurrentLine);
                            callaza_l_oboPaymentCV.CreditCards.SetCurrentLine(callaza_l_nCurrentLine);
                            callaza_l_oboPaymentCV.CreditCards.CreditCard = callaza_l_oboPaymentVP.CreditCards.CreditCard;
                            callaza_l_oboPaymentCV.CreditCards.CreditCardNumber = callaza_l_oboPaymentVP.CreditCards.CreditCardNumber;
                            callaza_l_oboPaymentCV.CreditCards.CardValidUntil = callaza_l_oboPaymentVP.CreditCards.CardValidUntil;
                            callaza_l_oboPaymentCV.CreditCards.CreditSum = callaza_l_oboPaymentVP.CreditCards.CreditSum;
                        }
                    }
                    // Only the first invoice line is set. It points at the invoice just added in
                    // this transaction.
                    callaza_l_oboPaymentCV.Invoices.SetCurrentLine(0);
                    callaza_l_oboPaymentCV.Invoices.DocEntry = callaza_l_nDocEntryDST;
                    callaza_l_oboPaymentCV.Invoices.InvoiceType = BoRcptInvTypes.it_Invoice;
                    callaza_l_nRETCODE = callaza_l_oboPaymentCV.Add();
                    if (callaza_l_nRETCODE == 0)
                    {
                        string callaza_l_sErrDesc;
                        callaza_l_oboCompDST.GetNewObjectCode(out callaza_l_sErrDesc);
                        // The new payment's key is kept for the OVPM update template.
                        callaza_l_nDocEntryN = base.CALLAZA_m_ParseInt(callaza_l_sErrDesc);
                        callaza_l_bAssign = true;
                    }
                    else
                    {
                        string callaza_l_sErrDesc;
                        callaza_l_oboCompDST.GetLastError(out callaza_l_nRETCODE, out callaza_l_sErrDesc);
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatba_12") + "\r\n" + callaza_l_sErrDesc;
                    }
                }
                if (callaza_l_bAssign)
                {
                    callaza_l_bAssign = false;
                    // Each SQL template has its placeholders replaced by plain string
                    // substitution. "callaza_parameter1" becomes a document key, and
                    // "callaza_parameter2" becomes the user signature captured at the start.
                    string callaza_l_sSqlString = callaza_i_sSelectUpdateOINVdst.Replace("callaza_parameter1", callaza_l_nDocEntryDST.ToString());
                    callaza_l_sSqlString = callaza_l_sSqlString.Replace("callaza_parameter2", callaza_l_nUserSignature.ToString());
                    // The three updates run in order on the posting connection: new invoice, new
                    // payment, then the original invoice. Each one runs only if the previous one
                    // returned true.
                    if (CALLAZA_m_ExecSQLCommand(callaza_l_sSqlString, out callaza_i_sErrMsg, callaza_l_oboCompDST))
                    {
                        callaza_l_sSqlString = callaza_i_sSelectUpdateOVPMdst.Replace("callaza_parameter1", callaza_l_nDocEntryN.ToString());
                        callaza_l_sSqlString = callaza_l_sSqlString.Replace("callaza_parameter2", callaza_l_nUserSignature.ToString());
                        if (CALLAZA_m_ExecSQLCommand(callaza_l_sSqlString, out callaza_i_sErrMsg, callaza_l_oboCompDST))
                        {
                            callaza_l_sSqlString = callaza_i_sSelectUpdateOINVsrc.Replace("callaza_parameter1", callaza_l_nDocEntry.ToString());
                            if (CALLAZA_m_ExecSQLCommand(callaza_l_sSqlString, out callaza_i_sErrMsg, callaza_l_oboCompDST))
                            {
                                // A lookup on the new invoice returns the number that the success
                                // message shows.
                                callaza_l_sSqlString = callaza_i_sSelectOINVdst.Replace("callaza_parameter1", callaza_l_nDocEntryDST.ToString());
                                string callaza_l_sTempNum = CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSqlString, out callaza_i_sErrMsg, callaza_l_oboCompDST);
                                // An empty lookup result counts as a failure, so the transaction
                                // is not committed and is rolled back below.
                                if (callaza_l_sTempNum != "")
                                {
                                    callaza_l_nTempNum = base.CALLAZA_m_ParseInt(callaza_l_sTempNum);
                                    // The commit happens only if the transaction is still open.
                                    // This is the only place where the work is committed.
                                    if (callaza_l_oboCompDST.InTransaction)
                                    {
                                        callaza_l_oboCompDST.EndTransaction(BoWfTransOpt.wf_Commit);
                                    }
                                    callaza_l_bAssign = true;
                                }
                            }
                        }
                    }
                }
                if (callaza_l_bAssign)
                {
                    // The success message is the localized text _13 followed by the number
                    // returned by the lookup.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatba_13") + callaza_l_nTempNum.ToString();
                    base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
                else
                {
                    // Every failed stage ends here. Anything already added inside the transaction
                    // is rolled back.
                    if ((callaza_l_oboCompDST != null) && (callaza_l_oboCompDST.InTransaction))
                    {
                        callaza_l_oboCompDST.EndTransaction(BoWfTransOpt.wf_RollBack);
                    }
                    // A failed stage that left no text, such as an empty lookup result, is not
                    // reported with a message box.
                    if (callaza_i_sErrMsg != "")
                    {
                        base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    }
                }
            }
            catch (Exception callaza_l_ExceptionSAP)
            {
                // The catch prefers the message from the stage that failed. Otherwise it takes the
                // DI API's last error from the posting connection, or from the base company if
                // none was created. An error code of 0 counts as no DI error, and the exception's
                // own Message is used instead.
                if (callaza_i_sErrMsg == "")
                {
                    int callaza_l_nErrorCode = 0;
                    if (callaza_l_oboCompDST != null)
                    {
                        callaza_l_oboCompDST.GetLastError(out callaza_l_nErrorCode, out callaza_i_sErrMsg);
                    }
                    else
                    {
                        base.CALLAZA_p_SboCompany.GetLastError(out callaza_l_nErrorCode, out callaza_i_sErrMsg);
                    }
                    if (callaza_l_nErrorCode == 0)
                    {
                        callaza_i_sErrMsg = "";
                    }
                }
                if (callaza_i_sErrMsg == "")
                {
                    callaza_i_sErrMsg = callaza_l_ExceptionSAP.Message;
                }
                base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                // The rollback also runs after an exception, so a partly posted invoice or payment
                // is not left behind.
                if ((callaza_l_oboCompDST != null) && (callaza_l_oboCompDST.InTransaction))
                {
                    callaza_l_oboCompDST.EndTransaction(BoWfTransOpt.wf_RollBack);
                }
            }
            finally
            {
                // The form is unfrozen only if it was frozen, because an early failure can leave
                // it unfrozen and null.
                if (callaza_l_bFormFreeze)
                {
                    callaza_l_oboFormSAP.Freeze(false);
                }
                // The temporary XML files are deleted only after a full success. After a failure
                // they stay in the reports directory.
                if (callaza_l_bAssign)
                {
                    if (File.Exists(callaza_l_sFilePath1))
                    {
                        File.Delete(callaza_l_sFilePath1);
                    }
                    if (File.Exists(callaza_l_sFilePath2))
                    {
                        File.Delete(callaza_l_sFilePath2);
                    }
                    if (File.Exists(callaza_l_sFilePath3))
                    {
                        File.Delete(callaza_l_sFilePath3);
                    }
                }
                // Each DI API COM object is released explicitly, instead of waiting for garbage
                // collection to free it.
                if (callaza_l_oboDocumentsTEMP != null)
                {
                    if (Marshal.IsComObject(callaza_l_oboDocumentsTEMP)) Marshal.ReleaseComObject(callaza_l_oboDocumentsTEMP);
                }
                if (callaza_l_oboDocuments != null)
                {
                    if (Marshal.IsComObject(callaza_l_oboDocuments)) Marshal.ReleaseComObject(callaza_l_oboDocuments);
                }
                if (callaza_l_oboPaymentVP != null)
                {
                    if (Marshal.IsComObject(callaza_l_oboPaymentVP)) Marshal.ReleaseComObject(callaza_l_oboPaymentVP);
                }
                if (callaza_l_oboPaymentCV != null)
                {
                    if (Marshal.IsComObject(callaza_l_oboPaymentCV)) Marshal.ReleaseComObject(callaza_l_oboPaymentCV);
                }
                // Disconnect runs only for the connection this method opened itself. The shared
                // company connection stays open.
                if (callaza_l_oboCompDST != null)
                {
                    if (callaza_l_bConnected)
                    {
                        callaza_l_oboCompDST.Disconnect();
                    }
                }
                callaza_l_oboDocumentsTEMP = null;
                callaza_l_oboDocuments = null;
                callaza_l_oboPaymentVP = null;
                callaza_l_oboPaymentCV = null;
                callaza_l_oboCompDST = null;
            }
        }

        //-------------------------------------------------------------------------
        private void CALLAZA_m_RemoveEmptyValuesFromObject(ref XmlDocument callaza_a_xmlDocumentDst, XmlNode callaza_a_nodeTemp2)
        {
            // The method removes child elements that are empty or hold "0.000000" from each "row"
            // element under the given section node. It then returns the document, which the caller
            // saves to file C for import.
            try
            {
                // Only the direct "row" children of the section are cleaned. Any other children
                // are left as they are.
                foreach (XmlNode callaza_l_subchildnode in callaza_a_nodeTemp2.ChildNodes)
                {
                    if (callaza_l_subchildnode.Name == "row")
                    {
                        // The matching nodes are collected first and removed afterwards, because
                        // removing them while enumerating the live ChildNodes list would disturb
                        // that loop.
                        ArrayList callaza_l_removechild = new ArrayList();
                        foreach (XmlNode callaza_l_subsubchildnode in callaza_l_subchildnode.ChildNodes)
                        {
                            // The comparison is on exact text. "0.000000" and empty values are
                            // removed, but a value such as "0" or "0.00" stays.
                            if ((callaza_l_subsubchildnode.InnerText == "") || (callaza_l_subsubchildnode.InnerText == "0.000000"))
                            {
                                callaza_l_removechild.Add(callaza_l_subsubchildnode);
                            }
                        }
                        if (callaza_l_removechild.Count > 0)
                        {
                            foreach (XmlNode callaza_l_tempnode in callaza_l_removechild)
                            {
                                callaza_l_subchildnode.RemoveChild(callaza_l_tempnode);
                            }
                        }
                    }
                }
            }
            catch (Exception callaza_l_exce)
            {
                throw callaza_l_exce;
            }
        }

    }
}
