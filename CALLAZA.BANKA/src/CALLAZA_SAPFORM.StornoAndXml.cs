/*
 * Reverses a paid invoice for the form that asked for it: it copies the source invoice into a new
 * invoice and creates an outgoing payment for the customer against that new invoice. The invoice
 * passes through three XML files: it is exported, transformed by an XSLT, cleared of empty and
 * zero values, and then loaded back as a new business object. Parameters come from the form-level
 * hashtable callaza_i_htParamsHOTP, which is read once and then cleared. The new invoice, the
 * payment and the SQL updates run in one DI API transaction, using the shared company or a second
 * login. The helpers below do the transform, the XML cleanup and the raw SQL calls, and each
 * releases its own COM recordset.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Xml;
using System.IO;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Xsl;
using SAPbouiCOM;
using SAPbobsCOM;
using CALLAZA.Base.Form;
using CALLAZA.Base;

namespace CALLAZA.BANKA
{
    /// <summary>
    /// SAP BO template form class 
    /// </summary>
    public partial class CALLAZA_SAPFORM : CALLAZA_Form
    {
        /// <summary>
        /// Method for storno of the invoice and the incoming payment
        /// </summary>
        /// <param name="pVal">event parameters of the ItemEvent</param>
        private void CALLAZA_m_StornoFakturaPlatba(ref ItemEvent pVal)
        {
            // The flow is a chain of steps gated by callaza_bOK: each step clears it first and
            // sets it back only on success, so the first failure skips every later step and falls
            // through to the rollback and message at the end.
            int callaza_lDocEntry = 0;
            int callaza_lDocEntryIP = 0;
            int callaza_lDocNum = 0;
            int callaza_lDocNumDST = 0;
            int callaza_lDocEntryDST = 0;
            int callaza_lDocEntryOVPMdst = 0;
            // Read from the shared session before any second login, so later SQL updates stamp the
            // user who runs the add-on, not the user whose credentials may be used to connect.
            int callaza_lUserInv = CALLAZA_p_SboCompany.UserSignature;
            decimal callaza_decDocSumSrc;
            string callaza_sOperationType = "";
            string callaza_sBoxSQLU;
            string callaza_sBoxSQLP;
            string callaza_sBoxSAPU;
            string callaza_sBoxSAPP;
            // Freeze(false) in the finally block runs only when this is true, so an early return
            // or a failure before freezing never unfreezes a form that was not frozen.
            bool callaza_bFreezedForm = false;
            bool callaza_bOK = true;
            SAPbouiCOM.Form callaza_FormSboForm = null;
            callaza_decDocSumSrc = 0;
            try
            {
                // Every key read below must be present and boxed as the exact type cast to (int
                // for DocEntry, DocNum and ReceiptNum, decimal for DocTotal); a missing key or
                // other boxed type throws, and the catch below shows the message and returns.
                if (pVal.FormUID == callaza_i_sboFormSAPGET.UniqueID && callaza_i_htParamsHOTP.ContainsKey("FormUID") && callaza_i_htParamsHOTP["FormUID"].ToString() == pVal.FormUID)
                {
                    // "AD" is the only operation type tested later; with any other value the new
                    // invoice keeps the dates from the source XML and the payment copies the
                    // source payment's dates.
                    callaza_sOperationType = callaza_i_sParamGET;
                    callaza_lDocEntry = (int)callaza_i_htParamsHOTP["DocEntry"];
                    callaza_lDocNum = (int)callaza_i_htParamsHOTP["DocNum"];
                    callaza_lDocEntryIP = (int)callaza_i_htParamsHOTP["ReceiptNum"];
                    callaza_decDocSumSrc = (decimal)callaza_i_htParamsHOTP["DocTotal"];
                    callaza_sBoxSQLU = callaza_i_htParamsHOTP["SQLU"].ToString();
                    callaza_sBoxSQLP = callaza_i_htParamsHOTP["SQLP"].ToString();
                    callaza_sBoxSAPU = callaza_i_htParamsHOTP["SAPU"].ToString();
                    callaza_sBoxSAPP = callaza_i_htParamsHOTP["SAPP"].ToString();
                    // Clearing the hand-off state here means another event for the same form falls
                    // into the else branch until the state is filled again.
                    callaza_i_sboFormSAPGET = null;
                    callaza_i_sParamGET = "";
                    callaza_i_htParamsHOTP.Clear();
                    callaza_FormSboForm = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                }
                else
                {
                    callaza_i_sboFormSAPGET = null;
                    callaza_i_sParamGET = "";
                    callaza_i_htParamsHOTP.Clear();
                    // A mismatched or missing form id ends the method before any DI API work, with
                    // the localized message _01.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatba_01");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    return;
                }
            }
            catch (Exception exc)
            {
                CALLAZA_p_SboApplication.MessageBox(exc.Message);
                return;
            }
            callaza_i_sErrMsg = "";
            int callaza_lRetCode;
            int callaza_lErrCode;
            string callaza_sErrMsg;
            Documents callaza_oDocumentsTMP = null;
            Documents callaza_oDocumentsNEW = null;
            Payments callaza_oPaymentsTMP = null;
            Payments callaza_oPaymentsNEW = null;
            string callaza_sFilename = "";
            string callaza_sFilenameDST = "";
            string callaza_sFilenameDSTmod = "";
            SAPbobsCOM.Company callaza_sboCompany = null;
            bool callaza_bDisconnectCompany = false;
            try
            {
                bool callaza_bPermissionSAP = false;
                string callaza_sSQLCommand;
                // Localized text used as a prefix of the new documents' comments, journal memo and
                // remarks, followed by the source DocNum; with DocNum 1045 the text is this prefix
                // plus "1045".
                string callaza_sErrMsgBase = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatba_02");
                // XSLT that turns the exported source invoice into the XML loaded back as the new
                // invoice.
                string callaza_sXSLT = CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "13-OINV.xslt";
                int callaza_lDefaultSeriesOINV = 0;
                int callaza_lDefaultSeriesOVPM = 0;
                callaza_lRetCode = 0;
                callaza_lErrCode = 0;

                // The form is non-null here, because the else branch above returns before reaching
                // this point.
                callaza_FormSboForm.Freeze(true);
                callaza_bFreezedForm = true;

                if (callaza_bOK)
                {
                    callaza_bOK = false;
                    ArrayList Arguments = new ArrayList();
                    Arguments.Add("13");
                    // "13" and "46" are the object type codes of invoices and outgoing payments,
                    // the same objects created later with the series found here; a null result
                    // leaves the series at 0.
                    Series callaza_SeriesObj = (Series)CALLAZA_p_Bussiness.CALLAZA_m_SeriesObjects("GetDefaultSeries", Arguments, false);
                    if (callaza_SeriesObj != null) callaza_lDefaultSeriesOINV = callaza_SeriesObj.Series;
                    Arguments[0] = "46";
                    callaza_SeriesObj = (Series)CALLAZA_p_Bussiness.CALLAZA_m_SeriesObjects("GetDefaultSeries", Arguments, false);
                    if (callaza_SeriesObj != null) callaza_lDefaultSeriesOVPM = callaza_SeriesObj.Series;

                    // Both series must be found; the else branches pick the message: _03 when both
                    // are missing, _04 when only the invoice series is missing, _05 when only the
                    // payment series is missing.
                    if (callaza_lDefaultSeriesOINV != 0 && callaza_lDefaultSeriesOVPM != 0)
                    {
                        callaza_bOK = true;
                    }
                    else if (callaza_lDefaultSeriesOINV == 0 && callaza_lDefaultSeriesOVPM == 0)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatba_03");
                    }
                    else if (callaza_lDefaultSeriesOINV == 0)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatba_04");
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatba_05");
                    }
                }
                if (callaza_bOK)
                {
                    // Permission is granted outright when the SAP user from the parameters is the
                    // user already logged in; otherwise the current user must hold all three
                    // object permissions, combined with &=, so one denial makes the result false.
                    if (callaza_sBoxSAPU == CALLAZA_p_SboCompany.UserName)
                    {
                        callaza_bPermissionSAP = true;
                    }
                    else
                    {
                        // The result of this step decides whether the shared session is reused or
                        // a second login is made with the credentials from the parameters.
                        callaza_bPermissionSAP = CALLAZA_p_Bussiness.CALLAZA_m_ObjectPermission("oVendorPayments", false);
                        callaza_bPermissionSAP &= CALLAZA_p_Bussiness.CALLAZA_m_ObjectPermission("oIncomingPayments", false);
                        callaza_bPermissionSAP &= CALLAZA_p_Bussiness.CALLAZA_m_ObjectPermission("oInvoices", false);
                    }
                }
                if (callaza_bOK)
                {
                    callaza_bOK = false;
                    if (callaza_bPermissionSAP)
                    {
                        // Reusing the shared company object means callaza_bDisconnectCompany stays
                        // false, so the finally block never disconnects the session the add-on
                        // itself depends on.
                        callaza_sboCompany = CALLAZA_p_SboCompany;
                        callaza_bOK = true;
                    }
                    else
                    {
                        // Creates a fresh DI API company object so that the shared session is left
                        // untouched by the second login (there is no COM here to create it by class id).
                        Type callaza_Type1 = Marshal.GetTypeFromCLSID(new Guid("632F4591-AA62-4219-8FB6-22BCF5F60100"));
                        callaza_sboCompany = new SAPbobsCOM.Company();

                        // Server, database and trust settings come from the shared session, while
                        // the database and SAP credentials come from the hashtable values read
                        // earlier.
                        callaza_sboCompany.DbServerType = CALLAZA_p_SboCompany.DbServerType;
                        callaza_sboCompany.Server = CALLAZA_p_SboCompany.Server;
                        callaza_sboCompany.CompanyDB = CALLAZA_p_SboCompany.CompanyDB;
                        callaza_sboCompany.UseTrusted = CALLAZA_p_SboCompany.UseTrusted;
                        callaza_sboCompany.DbUserName = callaza_sBoxSQLU;
                        callaza_sboCompany.DbPassword = callaza_sBoxSQLP;
                        callaza_sboCompany.UserName = callaza_sBoxSAPU;
                        callaza_sboCompany.Password = callaza_sBoxSAPP;

                        // Connect returns 0 on success; on any other value the DI API error text
                        // is appended to message _06 and the chain stops.
                        callaza_lRetCode = callaza_sboCompany.Connect();
                        if (callaza_lRetCode == 0)
                        {
                            callaza_bOK = true;
                            callaza_bDisconnectCompany = true;
                        }
                        else
                        {
                            callaza_sboCompany.GetLastError(out callaza_lErrCode, out callaza_sErrMsg);
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatba_06") + "\r\n" + callaza_sErrMsg;
                        }
                    }
                }
                if (callaza_bOK)
                {
                    callaza_bOK = false;
                    // Export-import mode makes SaveXML write a form that GetBusinessObjectFromXML
                    // can read back later in this method.
                    callaza_sboCompany.XmlExportType = BoXmlExportTypes.xet_ExportImportMode;
                    callaza_oPaymentsTMP = (Payments)callaza_sboCompany.GetBusinessObject(BoObjectTypes.oIncomingPayments);
                    // The source payment is loaded by the ReceiptNum parameter; its partner,
                    // currency, dates, accounts, sums, checks and cards are copied into the new
                    // payment.
                    if (callaza_oPaymentsTMP.GetByKey(callaza_lDocEntryIP))
                    {
                        callaza_bOK = true;
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatba_07");
                    }
                }
                if (callaza_bOK)
                {
                    callaza_bOK = false;
                    // All three names share the source DocEntry and differ by suffix; for DocEntry
                    // 157 they are OINV157A.xml (export), OINV157B.xml (transformed) and
                    // OINV157C.xml (cleaned).
                    callaza_sFilename = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + "OINV" + callaza_lDocEntry.ToString() + "A.xml";
                    callaza_sFilenameDST = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + "OINV" + callaza_lDocEntry.ToString() + "B.xml";
                    callaza_sFilenameDSTmod = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + "OINV" + callaza_lDocEntry.ToString() + "C.xml";
                    callaza_oDocumentsTMP = (Documents)callaza_sboCompany.GetBusinessObject(BoObjectTypes.oInvoices);
                    if (callaza_oDocumentsTMP.GetByKey(callaza_lDocEntry))
                    {
                        try
                        {
                            // Removing an old file first means the file read by the transform
                            // comes only from this export.
                            if (File.Exists(callaza_sFilename)) File.Delete(callaza_sFilename);
                            callaza_oDocumentsTMP.SaveXML(ref callaza_sFilename);
                            callaza_bOK = true;
                        }
                        catch (Exception exc)
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatba_08") + "\r\n" + exc.Message;
                        }
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatba_09");
                    }
                }
                if (callaza_bOK)
                {
                    callaza_bOK = false;
                    // The out argument is callaza_i_sErrMsg itself, so messages the transform
                    // writes to that field reach the check at the end; with a missing XSLT or a
                    // failed transform the chain stops here.
                    if (CALLAZA_m_Transform(callaza_sFilename, callaza_sXSLT, ref callaza_sFilenameDST, out callaza_i_sErrMsg))
                    {
                        callaza_bOK = true;
                    }
                }
                if (callaza_bOK)
                {
                    callaza_bOK = false;
                    XmlDocument callaza_xmlDocument;
                    callaza_xmlDocument = new XmlDocument();
                    callaza_xmlDocument.Load(callaza_sFilenameDST);
                    // Only the path BOM, then BO, then its children is walked; the four document
                    // sections are cleaned, and every other section stays as it is.
                    foreach (XmlNode callaza_nodeTemp1 in callaza_xmlDocument.ChildNodes)
                    {
                        if (callaza_nodeTemp1.Name == "BOM")
                        {
                            foreach (XmlNode callaza_nodeTemp2 in callaza_nodeTemp1.ChildNodes)
                            {
                                if (callaza_nodeTemp2.Name == "BO")
                                {
                                    foreach (XmlNode callaza_nodeTemp3 in callaza_nodeTemp2.ChildNodes)
                                    {
                                        switch (callaza_nodeTemp3.Name)
                                        {
                                            case "Documents":
                                            case "Document_Lines":
                                            case "Document_LinesAdditionalExpenses":
                                            case "DocumentsAdditionalExpenses":
                                                // The helper removes only grandchildren of the node
                                                // in hand, so the collection enumerated by this loop
                                                // is not changed during the walk.
                                                CALLAZA_m_RemoveEmptyValuesFromObject(ref callaza_xmlDocument, callaza_nodeTemp3);
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    try
                    {
                        if (File.Exists(callaza_sFilenameDSTmod)) File.Delete(callaza_sFilenameDSTmod);
                        // The cleaned document is saved under the third name, which is the file
                        // loaded as the new invoice.
                        callaza_xmlDocument.Save(callaza_sFilenameDSTmod);
                        callaza_bOK = true;
                    }
                    catch (Exception exc)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatba_10") + "\r\n" + exc.Message;
                    }
                }
                if (callaza_bOK)
                {
                    callaza_bOK = false;
                    // Index 0 loads the first business object in the cleaned file.
                    callaza_oDocumentsNEW = (Documents)callaza_sboCompany.GetBusinessObjectFromXML(callaza_sFilenameDSTmod, 0);
                    callaza_oDocumentsNEW.Comments = callaza_sErrMsgBase + callaza_lDocNum.ToString();
                    callaza_oDocumentsNEW.JournalMemo = callaza_sErrMsgBase + callaza_lDocNum.ToString();
                    // For "AD" all four dates become the current time; for any other type the
                    // dates loaded from the XML are kept.
                    if (callaza_sOperationType == "AD")
                    {
                        callaza_oDocumentsNEW.DocDate = DateTime.Now;
                        callaza_oDocumentsNEW.DocDueDate = callaza_oDocumentsNEW.DocDate;
                        callaza_oDocumentsNEW.TaxDate = callaza_oDocumentsNEW.DocDate;
                        callaza_oDocumentsNEW.VatDate = callaza_oDocumentsNEW.DocDate;
                    }
                    callaza_oDocumentsNEW.Series = callaza_lDefaultSeriesOINV;
                    // The transaction starts before the invoice Add, so the invoice, the payment
                    // and the three SQL updates are committed together or rolled back together.
                    callaza_sboCompany.StartTransaction();
                    callaza_lRetCode = callaza_oDocumentsNEW.Add();
                    if (callaza_lRetCode == 0)
                    {
                        // GetNewObjectCode returns the new DocEntry as a string; it is parsed and
                        // then used as the invoice link of the payment and in the SQL updates.
                        callaza_sboCompany.GetNewObjectCode(out callaza_sErrMsg);
                        callaza_lDocEntryDST = CALLAZA_m_ParseInt(callaza_sErrMsg);
                        callaza_bOK = true;
                    }
                    else
                    {
                        callaza_sboCompany.GetLastError(out callaza_lErrCode, out callaza_sErrMsg);
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatba_11") + "\r\n" + callaza_sErrMsg;
                    }
                }
                if (callaza_bOK)
                {
                    callaza_bOK = false;
                    // Created as an outgoing payment to the customer, with header data and amounts
                    // taken from the source incoming payment.
                    callaza_oPaymentsNEW = (Payments)callaza_sboCompany.GetBusinessObject(BoObjectTypes.oVendorPayments);
                    callaza_oPaymentsNEW.DocType = SAPbobsCOM.BoRcptTypes.rCustomer;
                    callaza_oPaymentsNEW.CardCode = callaza_oPaymentsTMP.CardCode;
                    callaza_oPaymentsNEW.CardName = callaza_oPaymentsTMP.CardName;
                    callaza_oPaymentsNEW.DocCurrency = callaza_oPaymentsTMP.DocCurrency;
                    callaza_oPaymentsNEW.DocRate = callaza_oPaymentsTMP.DocRate;
                    // Dates follow the same rule as the new invoice: the current time for "AD",
                    // otherwise each of the four dates copied from the source payment.
                    if (callaza_sOperationType == "AD")
                    {
                        callaza_oPaymentsNEW.DocDate = DateTime.Now;
                        callaza_oPaymentsNEW.DueDate = callaza_oPaymentsNEW.DocDate;
                        callaza_oPaymentsNEW.TaxDate = callaza_oPaymentsNEW.DocDate;
                        callaza_oPaymentsNEW.VatDate = callaza_oPaymentsNEW.DocDate;
                    }
                    else
                    {
                        callaza_oPaymentsNEW.DocDate = callaza_oPaymentsTMP.DocDate;
                        callaza_oPaymentsNEW.DueDate = callaza_oPaymentsTMP.DueDate;
                        callaza_oPaymentsNEW.TaxDate = callaza_oPaymentsTMP.TaxDate;
                        callaza_oPaymentsNEW.VatDate = callaza_oPaymentsTMP.VatDate;
                    }
                    callaza_oPaymentsNEW.Series = callaza_lDefaultSeriesOVPM;
                    callaza_oPaymentsNEW.JournalRemarks = callaza_sErrMsgBase + callaza_lDocNum.ToString();
                    callaza_oPaymentsNEW.Remarks = callaza_sErrMsgBase + callaza_lDocNum.ToString();
                    // Cash and transfer accounts and sums, plus the check account, are copied one
                    // for one, so the new payment carries the same totals as the source.
                    callaza_oPaymentsNEW.CashAccount = callaza_oPaymentsTMP.CashAccount;
                    callaza_oPaymentsNEW.CashSum = callaza_oPaymentsTMP.CashSum;
                    callaza_oPaymentsNEW.TransferAccount = callaza_oPaymentsTMP.TransferAccount;
                    callaza_oPaymentsNEW.TransferSum = callaza_oPaymentsTMP.TransferSum;
                    callaza_oPaymentsNEW.CheckAccount = callaza_oPaymentsTMP.CheckAccount;

                    // Check and card lines are copied when the source has more than one line or its
                    // only line holds a sum (a payment without checks or cards still has one empty
                    // line); the first line of the new object is written with the current line at 0,
                    // and Add is called before each further line.
                    if (callaza_oPaymentsTMP.Checks != null && (callaza_oPaymentsTMP.Checks.Count > 1 || callaza_oPaymentsTMP.Checks.CheckSum != 0))
                    {
                        for (int callaza_iIndex = 0; callaza_iIndex < callaza_oPaymentsTMP.Checks.Count; callaza_iIndex++)
                        {
                            if (callaza_iIndex > 0) callaza_oPaymentsNEW.Checks.Add();
                            callaza_oPaymentsTMP.Checks.SetCurrentLine(callaza_iIndex);
                            callaza_oPaymentsNEW.Checks.SetCurrentLine(callaza_iIndex);

                            callaza_oPaymentsNEW.Checks.BankCode = callaza_oPaymentsTMP.Checks.BankCode;
                            callaza_oPaymentsNEW.Checks.CountryCode = callaza_oPaymentsTMP.Checks.CountryCode;
                            callaza_oPaymentsNEW.Checks.CheckSum = callaza_oPaymentsTMP.Checks.CheckSum;
                        }
                    }
                    if (callaza_oPaymentsTMP.CreditCards != null && (callaza_oPaymentsTMP.CreditCards.Count > 1 || callaza_oPaymentsTMP.CreditCards.CreditSum != 0))
                    {
                        for (int callaza_iIndex = 0; callaza_iIndex < callaza_oPaymentsTMP.CreditCards.Count; callaza_iIndex++)
                        {
                            if (callaza_iIndex > 0) callaza_oPaymentsNEW.CreditCards.Add();
                            callaza_oPaymentsTMP.CreditCards.SetCurrentLine(callaza_iIndex);
                            callaza_oPaymentsNEW.CreditCards.SetCurrentLine(callaza_iIndex);

                            callaza_oPaymentsNEW.CreditCards.CreditCard = callaza_oPaymentsTMP.CreditCards.CreditCard;
                            callaza_oPaymentsNEW.CreditCards.CreditCardNumber = callaza_oPaymentsTMP.CreditCards.CreditCardNumber;
                            callaza_oPaymentsNEW.CreditCards.CardValidUntil = callaza_oPaymentsTMP.CreditCards.CardValidUntil;
                            callaza_oPaymentsNEW.CreditCards.CreditSum = callaza_oPaymentsTMP.CreditCards.CreditSum;
                        }
                    }
                    callaza_oPaymentsNEW.Invoices.SetCurrentLine(0);
                    callaza_oPaymentsNEW.Invoices.DocEntry = callaza_lDocEntryDST;
                    callaza_oPaymentsNEW.Invoices.InvoiceType = SAPbobsCOM.BoRcptInvTypes.it_Invoice;

                    // On failure the DI API error text is appended to message _12 and the
                    // transaction is rolled back at the end.
                    callaza_lRetCode = callaza_oPaymentsNEW.Add();
                    if (callaza_lRetCode == 0)
                    {
                        callaza_sboCompany.GetNewObjectCode(out callaza_sErrMsg);
                        callaza_lDocEntryOVPMdst = CALLAZA_m_ParseInt(callaza_sErrMsg);
                        callaza_bOK = true;
                    }
                    else
                    {
                        callaza_sboCompany.GetLastError(out callaza_lErrCode, out callaza_sErrMsg);
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatba_12") + "\r\n" + callaza_sErrMsg;
                    }
                }
                if (callaza_bOK)
                {
                    callaza_bOK = false;
                    // Each SQL template has its placeholder text replaced by a number; the new
                    // invoice and the new payment receive the new DocEntry and the user signature,
                    // and the source invoice receives only its own DocEntry.
                    callaza_sSQLCommand = callaza_i_sSelectUpdateOINVdst.Replace("callaza_parameter1", callaza_lDocEntryDST.ToString());
                    callaza_sSQLCommand = callaza_sSQLCommand.Replace("callaza_parameter2", callaza_lUserInv.ToString());
                    // The updates run in sequence, and each runs only when the one before it
                    // succeeded; a failure leaves its error text in callaza_i_sErrMsg for the
                    // message at the end.
                    if (CALLAZA_m_ExecSQLCommand(callaza_sSQLCommand, out callaza_i_sErrMsg, callaza_sboCompany))
                    {
                        callaza_sSQLCommand = callaza_i_sSelectUpdateOVPMdst.Replace("callaza_parameter1", callaza_lDocEntryOVPMdst.ToString());
                        callaza_sSQLCommand = callaza_sSQLCommand.Replace("callaza_parameter2", callaza_lUserInv.ToString());
                        if (CALLAZA_m_ExecSQLCommand(callaza_sSQLCommand, out callaza_i_sErrMsg, callaza_sboCompany))
                        {
                            // This update needs only the source DocEntry; callaza_parameter2 is
                            // not replaced in this template.
                            callaza_sSQLCommand = callaza_i_sSelectUpdateOINVsrc.Replace("callaza_parameter1", callaza_lDocEntry.ToString());
                            if (CALLAZA_m_ExecSQLCommand(callaza_sSQLCommand, out callaza_i_sErrMsg, callaza_sboCompany))
                            {
                                callaza_sSQLCommand = callaza_i_sSelectOINVdst.Replace("callaza_parameter1", callaza_lDocEntryDST.ToString());
                                // The returned string is reused as the DocNum text; an empty
                                // result leaves callaza_bOK false, so the transaction is rolled
                                // back even though all updates ran.
                                callaza_sErrMsg = CALLAZA_m_GetFirstValueFromRecord(callaza_sSQLCommand, out callaza_i_sErrMsg, callaza_sboCompany);
                                if (callaza_sErrMsg != "")
                                {
                                    callaza_lDocNumDST = CALLAZA_m_ParseInt(callaza_sErrMsg);
                                    // The commit happens only here, after all three updates and
                                    // the DocNum lookup have succeeded.
                                    if (callaza_sboCompany.InTransaction) callaza_sboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
                                    callaza_bOK = true;
                                }
                            }
                        }
                    }
                }
                if (callaza_bOK)
                {
                    // The success message is the localized text _13 followed by the new invoice's
                    // DocNum read by the last query.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_StornoFakturaPlatba_13") + callaza_lDocNumDST.ToString();
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
                else
                {
                    if (callaza_sboCompany != null)
                    {
                        // Any step that failed after StartTransaction lands here with an open
                        // transaction, which is rolled back; an empty message means the failing
                        // step set no text, and no box is shown.
                        if (callaza_sboCompany.InTransaction) callaza_sboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
                    }
                    if (callaza_i_sErrMsg != "")
                    {
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    }
                }
            }
            catch (Exception exc)
            {
                // An exception is reported with the best message available: an existing
                // callaza_i_sErrMsg, then the DI API last error of the active company (cleared
                // when its code is 0), and finally the exception text.
                if (callaza_i_sErrMsg == "")
                {
                    int callaza_lErrCode2 = 0;
                    if (callaza_sboCompany != null)
                    {
                        callaza_sboCompany.GetLastError(out callaza_lErrCode2, out callaza_i_sErrMsg);
                    }
                    else
                    {
                        CALLAZA_p_SboCompany.GetLastError(out callaza_lErrCode2, out callaza_i_sErrMsg);
                    }
                    if (callaza_lErrCode2 == 0) callaza_i_sErrMsg = "";
                }
                if (callaza_i_sErrMsg == "")
                {
                    callaza_i_sErrMsg = exc.Message;
                }
                CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                // The rollback comes after the message box, so an open transaction is undone on
                // any exception.
                if (callaza_sboCompany != null)
                {
                    if (callaza_sboCompany.InTransaction) callaza_sboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
                }
            }
            finally
            {
                if (callaza_bFreezedForm) callaza_FormSboForm.Freeze(false);
                // The three XML files are deleted only on success; after a failure they stay in
                // the reports directory.
                if (callaza_bOK)
                {
                    if (File.Exists(callaza_sFilename)) File.Delete(callaza_sFilename);
                    if (File.Exists(callaza_sFilenameDST)) File.Delete(callaza_sFilenameDST);
                    if (File.Exists(callaza_sFilenameDSTmod)) File.Delete(callaza_sFilenameDSTmod);
                }
                // Each business object is released only when it was created, so an early failure
                // with some objects still null is handled.
                if (callaza_oDocumentsTMP != null) if (Marshal.IsComObject(callaza_oDocumentsTMP)) Marshal.ReleaseComObject(callaza_oDocumentsTMP);
                if (callaza_oDocumentsNEW != null) if (Marshal.IsComObject(callaza_oDocumentsNEW)) Marshal.ReleaseComObject(callaza_oDocumentsNEW);
                if (callaza_oPaymentsTMP != null) if (Marshal.IsComObject(callaza_oPaymentsTMP)) Marshal.ReleaseComObject(callaza_oPaymentsTMP);
                if (callaza_oPaymentsNEW != null) if (Marshal.IsComObject(callaza_oPaymentsNEW)) Marshal.ReleaseComObject(callaza_oPaymentsNEW);
                if (callaza_sboCompany != null)
                {
                    // Only a session opened by this method is disconnected; the shared company
                    // object stays connected.
                    if (callaza_bDisconnectCompany) callaza_sboCompany.Disconnect();
                }
                callaza_oDocumentsTMP = null;
                callaza_oDocumentsNEW = null;
                callaza_oPaymentsTMP = null;
                callaza_oPaymentsNEW = null;
                callaza_sboCompany = null;
            }
        }

        /// <summary>
        /// Method for erasing not needed empty and zero decimal values
        /// </summary>
        /// <param name="callaza_a_xmlDocumentDst">dst XML document</param>
        /// <param name="callaza_a_nodeTemp2">object from XML</param>
        private void CALLAZA_m_RemoveEmptyValuesFromObject(ref XmlDocument callaza_a_xmlDocumentDst, XmlNode callaza_a_nodeTemp2)
        {
            // For every "row" child of the given section, it removes each field whose text is
            // exactly "" or "0.000000"; with a row holding Price 0.000000 and Quantity 2.000000,
            // only Price is removed. Text such as "0" or "0.00" is kept, because the match is on
            // exact strings. Matches are first collected into a list and removed afterwards, so
            // the ChildNodes collection is not changed while it is being enumerated.
            try
            {
                foreach (XmlNode callaza_nodeTemp3 in callaza_a_nodeTemp2.ChildNodes)
                {
                    if (callaza_nodeTemp3.Name == "row")
                    {
                        System.Collections.ArrayList callaza_arEmpty = new System.Collections.ArrayList();
                        foreach (XmlNode callaza_nodeTemp4 in callaza_nodeTemp3.ChildNodes)
                        {
                            switch (callaza_nodeTemp4.InnerText)
                            {
                                case "":
                                case "0.000000":
                                    callaza_arEmpty.Add(callaza_nodeTemp4);
                                    break;
                            }
                        }
                        if (callaza_arEmpty.Count > 0)
                        {
                            foreach (XmlNode callaza_nodeTemp4 in callaza_arEmpty)
                            {
                                callaza_nodeTemp3.RemoveChild(callaza_nodeTemp4);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Method for the transformation of the XML string according to the XSLT definition.
        /// </summary>
        /// <param name="callaza_a_sFileInput">source XML file</param>
        /// <param name="callaza_a_sFileXSLT">XSLT definition file</param>
        /// <param name="callaza_a_sFileOutput">output XML file</param>
        /// <param name="callaza_a_sErrMsg">err msg</param>
        /// <returns>
        /// bool - true, if successful
        /// </returns>
        private bool CALLAZA_m_Transform(string callaza_a_sFileInput, string callaza_a_sFileXSLT, ref string callaza_a_sFileOutput, out string callaza_a_sErrMsg)
        {
            // Compiles the XSLT and transforms the input file into a memory stream, rewinds that
            // stream, then writes its whole text to the output file as UTF-16, replacing any
            // existing content. It returns true only when this completes. With an empty or null
            // XSLT path, the output name is set to the input name and false is returned. A missing
            // XSLT file or any exception during the transform leaves false, with a localized
            // message in callaza_i_sErrMsg.
            bool callaza_bOK = false;
            callaza_a_sErrMsg = "";
            if (!String.IsNullOrEmpty(callaza_a_sFileXSLT))
            {
                if (!File.Exists(callaza_a_sFileXSLT))
                {
                    // These errors are written to the form field callaza_i_sErrMsg, not to the out
                    // parameter, which stays empty.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_Transform_01") + callaza_a_sFileXSLT;
                }
                else
                {
                    try
                    {
                        using (MemoryStream callaza_TempStream = new MemoryStream())
                        {
                            XslCompiledTransform Transformer = new XslCompiledTransform();
                            Transformer.Load(callaza_a_sFileXSLT);
                            XPathDocument Doc = new XPathDocument(callaza_a_sFileInput);
                            XsltArgumentList Args = new XsltArgumentList();
                            Transformer.Transform(Doc, Args, callaza_TempStream);
                            // The stream is at its end after the transform, so it must be rewound
                            // before ReadToEnd, or the reader would return an empty string and an
                            // empty output file would be written.
                            callaza_TempStream.Position = 0;
                            using (StreamReader callaza_TempReader = new StreamReader(callaza_TempStream))
                            {
                                using (StreamWriter callaza_TempWriter = new StreamWriter(callaza_a_sFileOutput, false, Encoding.Unicode))
                                {
                                    callaza_TempWriter.Write(callaza_TempReader.ReadToEnd());
                                    callaza_TempWriter.Flush();
                                }
                            }
                        }
                        callaza_bOK = true;
                    }
                    catch
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_Transform_02");
                    }
                }
            }
            else
            {
                callaza_a_sFileOutput = callaza_a_sFileInput;
            }
            return callaza_bOK;
        }

        /// <summary>
        /// Method for executing SQL query
        /// </summary>
        /// <param name="callaza_a_sSQLCommand">callaza_sSQLCommand</param>
        /// <param name="callaza_a_sErrMsg">error message</param>
        /// <returns>
        /// bool - true, if successful
        /// </returns>
        private bool CALLAZA_m_ExecSQLCommand(string callaza_a_sSQLCommand, out string callaza_a_sErrMsg, SAPbobsCOM.Company callaza_a_sboCompany)
        {
            // Runs a statement that returns nothing needed, on the given company, so it can join
            // that company's open transaction. Any result rows are ignored, and the method returns
            // true whenever DoQuery throws no exception. The exception text goes to the out
            // message. The recordset is released in finally on both paths.
            bool callaza_bOK = false;
            callaza_a_sErrMsg = "";
            Recordset callaza_oRecordsetTemp = null;
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                callaza_oRecordsetTemp = (Recordset)callaza_a_sboCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                callaza_oRecordsetTemp.DoQuery(callaza_a_sSQLCommand);
                callaza_bOK = true;
            }
            catch (Exception exc)
            {
                callaza_a_sErrMsg = exc.Message;
            }
            finally
            {
                if (callaza_oRecordsetTemp != null)
                {
                    if (Marshal.IsComObject(callaza_oRecordsetTemp)) Marshal.ReleaseComObject(callaza_oRecordsetTemp);
                    callaza_oRecordsetTemp = null;
                }
            }
            return callaza_bOK;
        }

        /// <summary>
        /// Get first value from record method
        /// </summary>
        /// <param name="callaza_a_sSQLCommand">sql command</param>
        /// <param name="callaza_a_sErrMsg">error message</param>
        /// <param name="callaza_a_sboCompany">SAP company connection</param>
        /// <returns>
        /// string - string from the first field
        /// </returns>
        private string CALLAZA_m_GetFirstValueFromRecord(string callaza_a_sSQLCommand, out string callaza_a_sErrMsg, SAPbobsCOM.Company callaza_a_sboCompany)
        {
            // Runs a query on the given company and returns the first field of the first row as a
            // string. The result is "" when the query throws, with the exception text in the out
            // message, or when the result has no columns. The caller treats "" as failure. The
            // recordset is released in finally on every path.
            string callaza_sRetValue = "";
            callaza_a_sErrMsg = "";
            Recordset callaza_oRecordsetTemp = null;
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                callaza_oRecordsetTemp = (Recordset)callaza_a_sboCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                callaza_oRecordsetTemp.DoQuery(callaza_a_sSQLCommand);
                if (callaza_oRecordsetTemp.Fields.Count > 0)
                {
                    callaza_oRecordsetTemp.MoveFirst();
                    // The field value is converted with ToString, so a numeric DocNum comes back
                    // as its text, which the caller parses back to an int.
                    callaza_sRetValue = (callaza_oRecordsetTemp.Fields.Item(0).Value).ToString();
                }
            }
            catch (Exception exc)
            {
                callaza_a_sErrMsg = exc.Message;
            }
            finally
            {
                if (callaza_oRecordsetTemp != null)
                {
                    if (Marshal.IsComObject(callaza_oRecordsetTemp)) Marshal.ReleaseComObject(callaza_oRecordsetTemp);
                    callaza_oRecordsetTemp = null;
                }
            }
            return callaza_sRetValue;
        }
    }
}
