/*
 * Builds ISO 20022 pain.001.001.03 credit-transfer initiation XML files for one payment series, in
 * two layouts (TX and ZX) that follow the same flow. Each method fills SQL templates with the
 * series, loads the payments, one row per due-date group, and a grand control sum, then asks
 * CALLAZA_m_GetNextFileNameDB for the file name. It then builds a group header, one PmtInf block
 * per group row and one CdtTrfTxInf per payment whose DueDate matches that group. The pieces are
 * built as strings, parsed through document fragments into the Document root, written indented as
 * UTF-8 and marked read-only. On an exception the method deletes any file it has started, runs a
 * series cleanup SQL command and shows the message, and the finally block passes both data tables
 * to the release method.
 */
using CALLAZA.Base;
using System;
using System.Data;
using System.Collections;
using System.Xml;
using Microsoft.VisualBasic;
using System.IO;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_Bussiness : Base.Bussiness.CALLAZA_Bussiness
    {
        /// <summary>
        /// Writes the TX layout. Returns true only after the file has been written and marked
        /// read-only. Returns false when the payments query answers with an ERR row, when no file
        /// name can be obtained, or when any later step throws. callaza_a_sOutputFile stays empty
        /// on the two early false returns and holds path + name + extension once a name has been
        /// obtained.
        /// </summary>
        public bool CALLAZA_m_CreateFile_CitiBank_TX(string callaza_a_sStrOut,
                                                 string callaza_a_sPathOut,
                                                 string callaza_a_sFileName,
                                                 string callaza_a_sExt,
                                                 int callaza_a_iLength,
                                                 string callaza_a_sPayMethCod,
                                                 bool callaza_a_bGroupPayments,
                                                 string callaza_a_sSeries,
                                                 out string callaza_a_sOutputFile)
        {
            // Set to true only as the last statement of the try block, so every exception path
            // returns false.
            bool functionReturnValue = false;
            callaza_a_sOutputFile = "";
            XmlTextWriter OUTPUT = null;
            string callaza_l_sSQL;
            DataTable callaza_l_tPayments = null;
            DataTable callaza_l_tSepa_01 = null;
            int callaza_l_iMsgIndex;
            string callaza_l_sTmp;
            decimal callaza_l_dCtrlSum;
            bool callaza_l_bUseUserFields;
            ArrayList callaza_l_oZlozenkaArray;
            Hashtable callaza_l_tBPInfo, callaza_l_tMyBankInfo, callaza_l_tBPBankInfo;
            // Double-quote character used to wrap the Ccy attribute value of InstdAmt.
            string callaza_l_sQU = "\"";
            int callaza_l_iMaxAddrLines, callaza_l_iMaxLineLen;
            string callaza_l_sCompanyName;
            string callaza_l_sCompanyAddress1, callaza_l_sCompanyAddress2, callaza_l_sCompanyAddress3;
            string callaza_l_sCountry;
            // Latch for the first payment row of the whole file, not of each group; see the
            // currency block inside the inner loop.
            bool callaza_l_bFirstLine = true;
            // These defaults reach the output only when no payment row is processed, for example
            // when every group matches zero payments.
            string callaza_l_sCurrency = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;
            string callaza_l_sChargeBearer = "SHAR";
            string callaza_l_sCurrentDate;
            string callaza_l_sMsgId;
            string callaza_l_sMsgFile, callaza_l_sPaymentMsgFile;
            XmlDocument callaza_l_oMsgSepaDoc;
            XmlElement callaza_l_oMsgSepaDocRoot;
            XmlDocumentFragment callaza_l_oXDocFrag, callaza_l_oXDocFrag_Msg, callaza_l_oXDocFrag_Payment;
            string callaza_l_sBuf, callaza_l_sPayments;
            int callaza_l_iPaymentIndex;
            string callaza_l_sDueDate;
            bool callaza_l_bZadnaZlozenka;
            DataRow[] callaza_l_aDuePayments;
            try
            {
                callaza_l_iMsgIndex = 0;
                callaza_l_sTmp = "";
                // Each placeholder is replaced literally in the stored SQL text. For series "ABC"
                // with grouping on, "callaza_parameter(Series)" becomes ABC and
                // "callaza_parameter(Grouped)" becomes 1.
                callaza_l_sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter(Grouped)", callaza_a_bGroupPayments ? "1" : "0");
                // The payments table feeds the transactions, the Sepa_01 table supplies one row
                // per PmtInf group, and the Sepa_02 query supplies a single value used as the
                // header CtrlSum.
                callaza_l_tPayments = CALLAZA_m_GetDataTable(callaza_l_sSQL);
                callaza_l_sSQL = callaza_i_sSelectSepa_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                callaza_l_tSepa_01 = CALLAZA_m_GetDataTable(callaza_l_sSQL);
                callaza_l_sSQL = callaza_i_sSelectSepa_02.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                callaza_l_dCtrlSum = CALLAZA_m_ParseDecimal(CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSQL));

                // The payments query signals failure by returning exactly one row with a single
                // column named ERR instead of payment data. It is checked before a file name is
                // requested, so nothing needs to be cleaned up.
                if (callaza_l_tPayments != null && callaza_l_tPayments.Rows.Count == 1 && callaza_l_tPayments.Columns.Count == 1 && callaza_l_tPayments.Columns[0].ColumnName == "ERR")
                {
                    callaza_l_sTmp = callaza_l_tPayments.Rows[0][0].ToString();       //<< MsgNumber
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_sTmp);
                    // "%par1%" in the looked-up text is replaced by a line break before the
                    // message is shown.
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    // This return inside try still runs the finally block, so both tables are
                    // released.
                    return false;
                }

                // On success the out argument replaces callaza_a_sFileName with the name that was
                // obtained. A false result ends the method with no message shown here.
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
                    return false;

                // Takes the last callaza_a_iLength characters of the obtained name. With a name
                // ending in "0042" and a length of 4 this yields "0042". If the length exceeds the
                // name, Substring throws and the catch block handles it. The variable is later
                // reused for each group's due date.
                callaza_l_sDueDate = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);              //<< oriznutie datumovej casti

                // Parts are joined directly, so any directory separator must already end
                // callaza_a_sPathOut.
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
                // Per-payment user-field remittance lines are used only for ungrouped runs, and
                // only when all four listed JDT1 user columns are reported as present, the count
                // of 4.
                callaza_l_bUseUserFields = !callaza_a_bGroupPayments && (m_ExistsUserColumns("JDT1", "'CALLAZA_BZPP1','CALLAZA_BZPP2','CALLAZA_BZPP3','CALLAZA_BZPP4'") == 4);
                callaza_l_bZadnaZlozenka = false;
                callaza_l_oZlozenkaArray = new ArrayList();

                // Test and load data first.
                callaza_l_tMyBankInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);

                // 35 is the character cap for address lines and 70 the cap for names.
                callaza_l_iMaxAddrLines = 35;
                callaza_l_iMaxLineLen = 70;
                CALLAZA_m_GetAdminInfo("CompanyName", ref callaza_l_sTmp);
                callaza_l_sCompanyName = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_l_sTmp), "", false);
                // The string is padded to 70, cut to 70 and trimmed. An 80-character name keeps
                // its first 70 characters, and a 20-character name comes back unchanged apart from
                // surrounding spaces.
                callaza_l_sCompanyName = callaza_l_sCompanyName.PadRight(callaza_l_iMaxLineLen, ' ').Substring(0, callaza_l_iMaxLineLen).Trim();
                // Three company address strings are fetched. The first two are capped at 35 below,
                // and all three take part in the emptiness test for the debtor address.
                CALLAZA_m_GetCompanyAddresses(out callaza_l_sCompanyAddress1, out callaza_l_sCompanyAddress2, out callaza_l_sCompanyAddress3, true);
                callaza_l_sCompanyAddress1 = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_l_sCompanyAddress1).PadRight(callaza_l_iMaxAddrLines, ' ').Substring(0, callaza_l_iMaxAddrLines).Trim(), "", false);
                callaza_l_sCompanyAddress2 = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_l_sCompanyAddress2).PadRight(callaza_l_iMaxAddrLines, ' ').Substring(0, callaza_l_iMaxAddrLines).Trim(), "", false);
                // callaza_l_sTmp is reused as the ref buffer for the country value.
                CALLAZA_m_GetAdminInfo("Country", ref callaza_l_sTmp);
                callaza_l_sCountry = callaza_l_sTmp;
                // Local time without an offset, used for CreDtTm.
                callaza_l_sCurrentDate = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
                // Shared stem of every identifier in the file, shaped like yyyyMMdd-HHmmss-0042
                // when the name suffix is 0042. MsgId, PmtInfId and InstrId all start from it,
                // which ties them to this one run.
                callaza_l_sMsgId = DateTime.Now.ToString("yyyyMMdd-HHmmss") + "-" + callaza_l_sDueDate;

                callaza_l_oMsgSepaDoc = new XmlDocument();
                // Skeleton with the XML declaration and the pain.001.001.03 Document root. The
                // message body is put inside the root later.
                callaza_l_sMsgFile = "<?xml version='1.0' encoding='UTF-8'?>" +
                            "<Document xmlns='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'>" +
                            "</Document>";

                callaza_l_oMsgSepaDoc.LoadXml(callaza_l_sMsgFile);
                callaza_l_oMsgSepaDocRoot = callaza_l_oMsgSepaDoc.DocumentElement;
                // Both fragments belong to the same document. The first receives the final message
                // string and the second the group header.
                callaza_l_oXDocFrag = callaza_l_oMsgSepaDoc.CreateDocumentFragment();
                callaza_l_oXDocFrag_Msg = callaza_l_oMsgSepaDoc.CreateDocumentFragment();

                // Message Header.
                callaza_l_sBuf = "<GrpHdr>";

                // Result is "MS-" + stem + "-" + add-on version number + "N".
                callaza_l_sBuf = callaza_l_sBuf + "<MsgId>" + "MS-" + callaza_l_sMsgId + "-" + _sAddonVersionNum + "N</MsgId>";
               
                callaza_l_sBuf = callaza_l_sBuf + "<CreDtTm>" + callaza_l_sCurrentDate + "</CreDtTm>";
               
                // NbOfTxs here counts all payment rows, across every group, while CtrlSum comes
                // from the separate Sepa_02 query rather than from a sum in this code.
                callaza_l_sBuf = callaza_l_sBuf + "<NbOfTxs>" + callaza_l_tPayments.Rows.Count.ToString() + "</NbOfTxs>";
               
                callaza_l_sBuf = callaza_l_sBuf + "<CtrlSum>" + CALLAZA_m_TransformNumberToString(callaza_l_dCtrlSum, 2) + "</CtrlSum>";

                callaza_l_sBuf = callaza_l_sBuf + "<InitgPty>";
                callaza_l_sBuf = callaza_l_sBuf + "<Nm>" + callaza_l_sCompanyName + "</Nm>";
                callaza_l_sBuf = callaza_l_sBuf + "</InitgPty>";

                callaza_l_sBuf = callaza_l_sBuf + "</GrpHdr>";

                // Assigning InnerXml parses the string, so malformed markup throws here and is
                // reported by the catch block.
                callaza_l_oXDocFrag_Msg.InnerXml = callaza_l_sBuf;

                // Payment Header (body).
                callaza_l_oXDocFrag_Payment = callaza_l_oMsgSepaDoc.CreateDocumentFragment();
                callaza_l_sPaymentMsgFile = "";
                // One PmtInf block per Sepa_01 row. callaza_l_iMsgIndex numbers the groups from 1
                // and feeds both PmtInfId and InstrId.
                foreach (DataRow callaza_l_oRow in callaza_l_tSepa_01.Rows)
                {
                    callaza_l_iMsgIndex = callaza_l_iMsgIndex + 1;
                    callaza_l_sPayments = "";
                    callaza_l_sDueDate = callaza_l_oRow["DueDate"].ToString();
                    callaza_l_iPaymentIndex = 0;
                    // Picks the payment rows whose DueDate matches this group's value. The array
                    // is kept for the group's NbOfTxs. A group with no matches still produces a
                    // PmtInf with no transactions.
                    callaza_l_aDuePayments = callaza_l_tPayments.Select("DueDate='" + callaza_l_sDueDate + "'");
                    //
                    // Payment transaction info.
                    foreach (DataRow callaza_l_oRow2 in callaza_l_aDuePayments)
                    {
                        // Restarts at 1 in each group, so InstrId is unique only in combination
                        // with the group index.
                        callaza_l_iPaymentIndex = callaza_l_iPaymentIndex + 1;
                        // Business partner data keyed by CardCode and the partner's bank data
                        // taken from the row. Their hashtable keys are read further down.
                        callaza_l_tBPInfo = CALLAZA_m_GetBPInfo(callaza_l_oRow2["CardCode"].ToString());
                        callaza_l_tBPBankInfo = CALLAZA_m_GetBPBankInfo(callaza_l_oRow2);

                        callaza_l_sBuf = "<CdtTrfTxInf>";
                        callaza_l_sBuf = callaza_l_sBuf + "<PmtId>";

                        // The third payment of the second group gets "IN-" + stem + "-2-3".
                        callaza_l_sTmp = "IN-" + callaza_l_sMsgId + "-" + callaza_l_iMsgIndex.ToString() + "-" + callaza_l_iPaymentIndex.ToString();
                        callaza_l_sBuf = callaza_l_sBuf + "<InstrId>" + callaza_l_sTmp + "</InstrId>";

                        callaza_l_sTmp = "";
                        // Builds EndToEndId from three tagged segments. Avizo wins over VarSym
                        // when it is non-empty, and each value is left-padded with zeros and cut
                        // to 10 characters. With an empty Avizo, VarSym "12345", a blank SpecSym
                        // and ConsSym "308", the result is "/VS0000012345/SS/KS0308".
                        if (callaza_l_oRow2["Avizo"].ToString() != "")
                            callaza_l_sTmp = callaza_l_sTmp + "/VS" + callaza_l_oRow2["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                        else
                            callaza_l_sTmp = callaza_l_sTmp + "/VS" + callaza_l_oRow2["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);

                        if (callaza_l_oRow2["SpecSym"].ToString().Trim() != "")
                            callaza_l_sTmp = callaza_l_sTmp + "/SS" + callaza_l_oRow2["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        else
                            callaza_l_sTmp = callaza_l_sTmp + "/SS";

                        // The ConsSym segment is padded and cut to 4 characters, so "308" becomes
                        // "0308" and a longer value keeps its first 4 characters.
                        if (callaza_l_oRow2["ConsSym"].ToString().Trim() != "")
                            callaza_l_sTmp = callaza_l_sTmp + "/KS" + callaza_l_oRow2["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
                        else
                            callaza_l_sTmp = callaza_l_sTmp + "/KS";
                        callaza_l_sBuf = callaza_l_sBuf + "<EndToEndId>" + callaza_l_sTmp + "</EndToEndId>";

                        callaza_l_sBuf = callaza_l_sBuf + "</PmtId>";

                        callaza_l_sBuf = callaza_l_sBuf + "<Amt>";

                        // Create Currency First.
                        if (callaza_l_bFirstLine)
                        {
                            // Taken from the first payment only. Every InstdAmt Ccy, every
                            // DbtrAcct Ccy and every ChrgBr in the whole file reuse these two
                            // values, in all groups.
                            callaza_l_sCurrency = callaza_l_oRow2["DocCur"].ToString();
                            callaza_l_sChargeBearer = callaza_l_oRow2["Charges"].ToString();
                            callaza_l_bFirstLine = false;
                        }

                        callaza_l_sBuf = callaza_l_sBuf + "<InstdAmt Ccy=" + callaza_l_sQU + callaza_l_sCurrency + callaza_l_sQU + ">";
                        // The Amount text is parsed to decimal and formatted with 2 as the
                        // precision argument.
                        callaza_l_sTmp = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_oRow2["Amount"].ToString()), 2);
                        callaza_l_sBuf = callaza_l_sBuf + callaza_l_sTmp + "</InstdAmt>";
                        callaza_l_sBuf = callaza_l_sBuf + "</Amt>";

                        callaza_l_sBuf = callaza_l_sBuf + "<CdtrAgt>";                                                                   // Creditor Agent
                        callaza_l_sBuf = callaza_l_sBuf + "<FinInstnId>";                                                                // Financial Institution
                        // The creditor BIC element is emitted only when the bank data has a
                        // non-empty swift value.
                        callaza_l_sTmp = callaza_l_tBPBankInfo["swift"].ToString();
                        if (callaza_l_sTmp != "")
                            callaza_l_sBuf = callaza_l_sBuf + "<BIC>" + callaza_l_sTmp + "</BIC>";

                        callaza_l_sBuf = callaza_l_sBuf + "<ClrSysMmbId>";
                        // The cleaned bank code is left-padded and cut to 4 characters, so "75"
                        // becomes "0075". It is always emitted as the clearing member id.
                        callaza_l_sTmp = CALLAZA_m_GetPureBankCode(callaza_l_oRow2["BankCode"].ToString()).PadLeft(4, '0').Substring(0, 4);
                        callaza_l_sBuf = callaza_l_sBuf + "<MmbId>" + callaza_l_sTmp + "</MmbId>";
                        callaza_l_sBuf = callaza_l_sBuf + "</ClrSysMmbId>";

                        // The bank name goes through the same two string helpers as the other text
                        // fields and is omitted when the result is empty.
                        callaza_l_sTmp = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_l_tBPBankInfo["name"].ToString()), "", false);
                        if (callaza_l_sTmp != "")
                            callaza_l_sBuf = callaza_l_sBuf + "<Nm>" + callaza_l_sTmp + "</Nm>";

                        callaza_l_sBuf = callaza_l_sBuf + "<PstlAdr>";
                        // Ctry is written even when the country code is empty.
                        callaza_l_sTmp = callaza_l_tBPBankInfo["countrycode"].ToString();
                        callaza_l_sBuf = callaza_l_sBuf + "<Ctry>" + callaza_l_sTmp + "</Ctry>";
                        callaza_l_sBuf = callaza_l_sBuf + "</PstlAdr>";

                        callaza_l_sBuf = callaza_l_sBuf + "</FinInstnId>";
                        callaza_l_sBuf = callaza_l_sBuf + "</CdtrAgt>";

                        callaza_l_sBuf = callaza_l_sBuf + "<Cdtr>";
                        // If the partner's BNBU flag is "Y" (any case), the bank account holder
                        // name is used. Otherwise CardName from the payment row is used. Both pass
                        // through the PreXML2 helper and are capped at 70 characters.
                        if (callaza_l_tBPInfo["BNBU"].ToString().ToUpper() == "Y")
                            callaza_l_sTmp = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML2(callaza_l_tBPBankInfo["acctname"].ToString()).PadRight(callaza_l_iMaxLineLen, ' ').Substring(0, callaza_l_iMaxLineLen).Trim(), "", false);
                        else
                            callaza_l_sTmp = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML2(callaza_l_oRow2["CardName"].ToString()).PadRight(callaza_l_iMaxLineLen, ' ').Substring(0, callaza_l_iMaxLineLen).Trim(), "", false);
                        callaza_l_sBuf = callaza_l_sBuf + "<Nm>" + callaza_l_sTmp + "</Nm>";

                        callaza_l_sBuf = callaza_l_sBuf + "<PstlAdr>";
                        // The creditor address always carries Ctry. Street and city each become
                        // their own AdrLine, and only when non-empty.
                        callaza_l_sTmp = callaza_l_tBPInfo["countrycode"].ToString();
                        callaza_l_sBuf = callaza_l_sBuf + "<Ctry>" + callaza_l_sTmp + "</Ctry>";
                        callaza_l_sTmp = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_l_tBPInfo["street"].ToString()), "", false);
                        if (callaza_l_sTmp != "")
                            callaza_l_sBuf = callaza_l_sBuf + "<AdrLine>" + callaza_l_sTmp + "</AdrLine>";
                        callaza_l_sTmp = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_l_tBPInfo["city"].ToString()), "", false);
                        if (callaza_l_sTmp != "")
                            callaza_l_sBuf = callaza_l_sBuf + "<AdrLine>" + callaza_l_sTmp + "</AdrLine>";
                        callaza_l_sBuf = callaza_l_sBuf + "</PstlAdr>";

                        callaza_l_sBuf = callaza_l_sBuf + "</Cdtr>";

                        callaza_l_sBuf = callaza_l_sBuf + "<CdtrAcct>";
                        callaza_l_sBuf = callaza_l_sBuf + "<Id>";
                        callaza_l_sBuf = callaza_l_sBuf + "<Othr>";
                        // The creditor account number is written from the row's Account column as
                        // it is stored, inside Othr/Id.
                        callaza_l_sTmp = callaza_l_oRow2["Account"].ToString();
                        callaza_l_sBuf = callaza_l_sBuf + "<Id>" + callaza_l_sTmp + "</Id>";
                        callaza_l_sBuf = callaza_l_sBuf + "</Othr>";
                        callaza_l_sBuf = callaza_l_sBuf + "</Id>";
                        callaza_l_sBuf = callaza_l_sBuf + "</CdtrAcct>";

                        // V pripade potreby vytvorit zlozenky budeme sekvencne vyhladavat od danych vstupov
                        // az kym ich nenajdeme, pokial je zaplnena zlozenka vytvorime jeden element
                        callaza_l_bZadnaZlozenka = false;
                        if (callaza_l_bUseUserFields)
                        {
                            // Returns the list read by index 0 to 3 below.
                            callaza_l_oZlozenkaArray = m_GetZlozenka(callaza_l_oRow2);
                            // The flag is set as soon as any entry at positions 1 to 3 is
                            // non-empty. Position 0 alone does not switch to this branch.
                            for (int row = 1; row < 4; row++)
                                if (callaza_l_oZlozenkaArray[row].ToString() != "")
                                {
                                    callaza_l_bZadnaZlozenka = true;
                                    break;
                                }
                        }

                        if (callaza_l_bZadnaZlozenka)
                        {
                            // Remittance information.
                            callaza_l_sBuf = callaza_l_sBuf + "<RmtInf>";

                            // Every non-empty entry from position 0 to 3 becomes one Ustrd line,
                            // in order, after the two string helpers.
                            for (int callaza_l_iZlozenkaWalker = 0; callaza_l_iZlozenkaWalker < 4; callaza_l_iZlozenkaWalker++)
                                if (callaza_l_oZlozenkaArray[callaza_l_iZlozenkaWalker].ToString() != "")
                                {
                                    callaza_l_sTmp = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_l_oZlozenkaArray[callaza_l_iZlozenkaWalker].ToString()), "", false);
                                    callaza_l_sBuf = callaza_l_sBuf + "<Ustrd>" + callaza_l_sTmp + "</Ustrd>";
                                }
                            callaza_l_sBuf = callaza_l_sBuf + "</RmtInf>";
                        }
                        else
                        {
                            // Fallback remittance. Pozn is written only if non-empty, and the
                            // "/EMCV/" and "/EMCS/" lines are always written. With VarSym "12345"
                            // and a blank SpecSym the lines are "/EMCV/0000012345" and "/EMCS/".
                            callaza_l_sBuf = callaza_l_sBuf + "<RmtInf>";

                            callaza_l_sTmp = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_l_oRow2["Pozn"].ToString()), "", false);
                            if (callaza_l_sTmp != "")
                                callaza_l_sBuf = callaza_l_sBuf + "<Ustrd>" + callaza_l_sTmp + "</Ustrd>";

                            if (callaza_l_oRow2["Avizo"].ToString() != "")
                                callaza_l_sTmp = "/EMCV/" + callaza_l_oRow2["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                            else
                                callaza_l_sTmp = "/EMCV/" + callaza_l_oRow2["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);

                            callaza_l_sBuf = callaza_l_sBuf + "<Ustrd>" + callaza_l_sTmp + "</Ustrd>";

                            if (callaza_l_oRow2["SpecSym"].ToString().Trim() != "")
                                callaza_l_sTmp = "/EMCS/" + callaza_l_oRow2["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                            else
                                callaza_l_sTmp = "/EMCS/";

                            callaza_l_sBuf = callaza_l_sBuf + "<Ustrd>" + callaza_l_sTmp + "</Ustrd>";
                            callaza_l_sBuf = callaza_l_sBuf + "</RmtInf>";
                        }

                        callaza_l_sBuf = callaza_l_sBuf + "</CdtTrfTxInf>";

                        // The finished transaction is appended. It is placed after the group's
                        // debtor and charge elements, once the whole group has been built.
                        callaza_l_sPayments = callaza_l_sPayments + callaza_l_sBuf;
                    }
                    //
                    // Payment condition.
                    callaza_l_sBuf = "<PmtInf>";
                    // The second group gets "PM-" + stem + "-2".
                    callaza_l_sTmp = "PM-" + callaza_l_sMsgId + "-" + callaza_l_iMsgIndex.ToString();
                    callaza_l_sBuf = callaza_l_sBuf + "<PmtInfId>" + callaza_l_sTmp + "</PmtInfId>";
                    callaza_l_sBuf = callaza_l_sBuf + "<PmtMtd>TRF</PmtMtd>";
                    // NbOfTxs is the number of matched rows for this group, while CtrlSum comes
                    // from the group row's own Amount column and is not added up from the
                    // transactions written above.
                    callaza_l_sTmp = callaza_l_aDuePayments.Length.ToString();                                                      //<< NbOfTxs
                    callaza_l_sBuf = callaza_l_sBuf + "<NbOfTxs>" + callaza_l_sTmp + "</NbOfTxs>";
                    callaza_l_sTmp = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_oRow["Amount"].ToString()), 2);       //<< CtrlSum
                    callaza_l_sBuf = callaza_l_sBuf + "<CtrlSum>" + callaza_l_sTmp + "</CtrlSum>";
                    callaza_l_sBuf = callaza_l_sBuf + "<PmtTpInf>";
                    callaza_l_sBuf = callaza_l_sBuf + "<LclInstrm>";
                    // Fixed proprietary local-instrument code written into every PmtInf of this
                    // layout.
                    callaza_l_sBuf = callaza_l_sBuf + "<Prtry>CITI555</Prtry>";
                    callaza_l_sBuf = callaza_l_sBuf + "</LclInstrm>";
                    callaza_l_sBuf = callaza_l_sBuf + "</PmtTpInf>";
                    // The group's due date is converted with "-" as separator and used as the
                    // requested execution date.
                    callaza_l_sTmp = CALLAZA_m_DateToSep(callaza_l_sDueDate, "-");                                               //<< ReqdExctnDt (Datum spatnosti budeme pouzivat aj ako datum realizacie platby)
                    callaza_l_sBuf = callaza_l_sBuf + "<ReqdExctnDt>" + callaza_l_sTmp + "</ReqdExctnDt>";

                    callaza_l_sBuf = callaza_l_sBuf + "<Dbtr>";
                    callaza_l_sBuf = callaza_l_sBuf + "<Nm>" + callaza_l_sCompanyName + "</Nm>";
                    // The debtor PstlAdr is written when any of the three address strings is
                    // non-empty. It contains Ctry and then the first two lines where they are
                    // non-empty.
                    if (callaza_l_sCompanyAddress1 + callaza_l_sCompanyAddress2 + callaza_l_sCompanyAddress3 != "")
                    {
                        callaza_l_sBuf = callaza_l_sBuf + "<PstlAdr>";
                        callaza_l_sBuf = callaza_l_sBuf + "<Ctry>" + callaza_l_sCountry + "</Ctry>";
                        if (callaza_l_sCompanyAddress1 != "")
                            callaza_l_sBuf = callaza_l_sBuf + "<AdrLine>" + callaza_l_sCompanyAddress1 + "</AdrLine>";
                        if (callaza_l_sCompanyAddress2 != "")
                            callaza_l_sBuf = callaza_l_sBuf + "<AdrLine>" + callaza_l_sCompanyAddress2 + "</AdrLine>";
                        callaza_l_sBuf = callaza_l_sBuf + "</PstlAdr>";
                    }
                    callaza_l_sBuf = callaza_l_sBuf + "</Dbtr>";

                    callaza_l_sBuf = callaza_l_sBuf + "<DbtrAcct>";                                                                  //<< Debitor Account
                    callaza_l_sBuf = callaza_l_sBuf + "<Id>";
                    // Spaces are removed from the stored IBAN, so "AB12 3456 7890" becomes
                    // "AB1234567890".
                    callaza_l_sTmp = callaza_l_tMyBankInfo["iban"].ToString().Replace(" ", "");
                    callaza_l_sBuf = callaza_l_sBuf + "<IBAN>" + callaza_l_sTmp + "</IBAN>";
                    callaza_l_sBuf = callaza_l_sBuf + "</Id>";
                    callaza_l_sBuf = callaza_l_sBuf + "<Ccy>" + callaza_l_sCurrency + "</Ccy>";                                    //<< Pouzijeme opat Currency Prvej Faktury
                    callaza_l_sBuf = callaza_l_sBuf + "</DbtrAcct>";

                    callaza_l_sBuf = callaza_l_sBuf + "<DbtrAgt>";                                                                   //<< Debitor Bank
                    callaza_l_sBuf = callaza_l_sBuf + "<FinInstnId>";
                    callaza_l_sTmp = callaza_l_tMyBankInfo["swift"].ToString();
                    callaza_l_sBuf = callaza_l_sBuf + "<BIC>" + callaza_l_sTmp + "</BIC>";
                    callaza_l_sBuf = callaza_l_sBuf + "</FinInstnId>";
                    callaza_l_sBuf = callaza_l_sBuf + "</DbtrAgt>";

                    // pain.001 defines a fixed element order inside PmtInf, and the blocks are
                    // appended in that order. ChrgBr therefore comes after the debtor agent and
                    // before the transactions, so keep this order when adding elements.
                    callaza_l_sBuf = callaza_l_sBuf + "<ChrgBr>" + callaza_l_sChargeBearer + "</ChrgBr>";

                    callaza_l_sBuf = callaza_l_sBuf + callaza_l_sPayments;
                    callaza_l_sBuf = callaza_l_sBuf + "</PmtInf>";
                    //
                    // Header/condition merge.
                    callaza_l_sPaymentMsgFile = callaza_l_sPaymentMsgFile + callaza_l_sBuf;
                }

                // Parsing all PmtInf blocks at once catches malformed markup before anything is
                // written. With no group rows the string is empty and so is the fragment.
                callaza_l_oXDocFrag_Payment.InnerXml = callaza_l_sPaymentMsgFile;

                // The header comes before the payment blocks inside CstmrCdtTrfInitn. The parsed
                // fragments are read back as strings for this concatenation.
                callaza_l_sMsgFile = "<CstmrCdtTrfInitn>";
                callaza_l_sMsgFile = callaza_l_sMsgFile + callaza_l_oXDocFrag_Msg.InnerXml;
                callaza_l_sMsgFile = callaza_l_sMsgFile + callaza_l_oXDocFrag_Payment.InnerXml;
                callaza_l_sMsgFile = callaza_l_sMsgFile + "</CstmrCdtTrfInitn>";

                callaza_l_oXDocFrag.InnerXml = callaza_l_sMsgFile;

                // Replaces the content of the Document root with the whole message, below the
                // declaration loaded earlier.
                callaza_l_oMsgSepaDocRoot.InnerXml = callaza_l_oXDocFrag.InnerXml;

                // Save the message.
                OUTPUT = new XmlTextWriter(callaza_a_sOutputFile, System.Text.Encoding.UTF8);
                // From this point OUTPUT is non-null, which tells the catch block that a file may
                // exist and must be deleted.
                OUTPUT.Formatting = Formatting.Indented;

                // WriteContentTo writes the declaration and the Document element, indented,
                // through the UTF-8 writer.
                callaza_l_oMsgSepaDoc.WriteContentTo(OUTPUT);
                OUTPUT.Flush();
                // The writer is closed before the attributes change, so the file is complete when
                // it becomes read-only.
                OUTPUT.Close();

                File.SetAttributes(callaza_a_sOutputFile, System.IO.FileAttributes.ReadOnly | System.IO.FileAttributes.Archive);

                //
                // Return true.
                functionReturnValue = true;
            }
            catch (Exception exc)
            {
                // Only attempted once the writer exists. Any failure while closing or deleting is
                // swallowed so the cleanup SQL and the message still run.
                if (OUTPUT != null)
                {
                    try
                    {
                        OUTPUT.Close();
                        // The assignment rebuilds the same path from the name obtained earlier
                        // before the delete.
                        File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch { }
                }
                try
                {
                    // With a non-empty series, the cleanup command runs with its
                    // "callaza_parameter" token replaced by the series. Its errors are also
                    // swallowed.
                    if (callaza_a_sSeries != "")
                    {
                        callaza_l_sSQL = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);
                    }
                }
                catch { }

                // The exception text is shown, and the method then returns false because the
                // return value was never set.
                CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");

            }
            finally
            {

                // Runs on every exit, including the early returns, so both tables go through the
                // release method even when they are still null.
                CALLAZA_m_ReleaseDataTable(callaza_l_tPayments);
                CALLAZA_m_ReleaseDataTable(callaza_l_tSepa_01);
            }
            return functionReturnValue;
        }   
        /// <summary>
        /// Writes the ZX layout with the same flow, queries, return values and cleanup as the TX
        /// method. Currency and charge bearer are taken per transaction, the creditor BIC is always
        /// written, and the creditor has only a name. The creditor account comes from the IBAN
        /// column, the debtor account is written under Othr without Ccy, PmtInf has no NbOfTxs or
        /// CtrlSum, and the proprietary code differs.
        /// </summary>
        public bool CALLAZA_m_CreateFile_CitiBank_ZX(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            bool functionReturnValue = false;
            callaza_a_sOutputFile = "";
            XmlTextWriter OUTPUT = null;
            string callaza_l_sSQL;
            DataTable callaza_l_tSepa_01 = null;
            DataTable callaza_l_tPayments = null;
            int callaza_l_iMsgIndex;
            string callaza_l_sFileDate, callaza_l_sTmp;
            decimal callaza_l_dCtrlSum;
            bool callaza_l_bUseUserFields, callaza_l_bZadnaZlozenka;
            ArrayList callaza_l_oZlozenkaArray;
            Hashtable callaza_l_tMyBankInfo, callaza_l_tBPBankInfo, callaza_l_tBPInfo;
            string callaza_l_sQU;
            int callaza_l_iMaxAddrLines, callaza_l_iMaxLineLen;
            string callaza_l_sCompanyName, callaza_l_sCompanyAddress1, callaza_l_sCompanyAddress2, callaza_l_sCompanyAddress3, callaza_l_sCountry;
            string callaza_l_sBuf, callaza_l_sCurrentDate, callaza_l_sMsgId;
            XmlDocument callaza_l_oMsgSepaDoc;
            XmlElement callaza_l_oMsgSepaDocRoot;
            XmlDocumentFragment callaza_l_oXDocFrag, callaza_l_oXDocFrag_Msg, callaza_l_oXDocFrag_Payment;
            string callaza_l_sPaymentMsgFile, callaza_l_sPayments, callaza_l_sDueDate;
            int callaza_l_iPaymentIndex;
            try
            {
                callaza_l_iMsgIndex = 0;
                callaza_l_sTmp = "";
                // Same template substitution as in the TX method, with series and grouping flag
                // replaced literally.
                callaza_l_sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter(Grouped)", callaza_a_bGroupPayments ? "1" : "0");
                callaza_l_tPayments = CALLAZA_m_GetDataTable(callaza_l_sSQL);
                callaza_l_sSQL = callaza_i_sSelectSepa_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                callaza_l_tSepa_01 = CALLAZA_m_GetDataTable(callaza_l_sSQL);
                callaza_l_sSQL = callaza_i_sSelectSepa_02.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                callaza_l_dCtrlSum = CALLAZA_m_ParseDecimal(CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSQL));

                // Same ERR convention: one row with a single ERR column carries a message number,
                // and the method stops before requesting a file name.
                if (callaza_l_tPayments != null && callaza_l_tPayments.Rows.Count == 1 && callaza_l_tPayments.Columns.Count == 1 && callaza_l_tPayments.Columns[0].ColumnName == "ERR")
                {
                    callaza_l_sTmp = callaza_l_tPayments.Rows[0][0].ToString();       //<< MsgNumber
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_sTmp);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return false;
                }

                // A false result leaves callaza_a_sOutputFile empty and returns without a message.
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
                    return false;

                // Last callaza_a_iLength characters of the obtained name. In this method the value
                // is used only in the identifier stem.
                callaza_l_sFileDate = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);              //<< oriznutie datumovej casti
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
                // User-field remittance lines apply only to ungrouped runs with all four JDT1 user
                // columns present.
                callaza_l_bUseUserFields = !callaza_a_bGroupPayments && (m_ExistsUserColumns("JDT1", "'CALLAZA_BZPP1','CALLAZA_BZPP2','CALLAZA_BZPP3','CALLAZA_BZPP4'") == 4);
                callaza_l_bZadnaZlozenka = false;
                callaza_l_oZlozenkaArray = new ArrayList();

                // Test and load data first.
                callaza_l_tMyBankInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);

                // Quote used around the Ccy attribute, the same as in the TX method.
                callaza_l_sQU = "\"";
                callaza_l_iMaxAddrLines = 35;
                callaza_l_iMaxLineLen = 70;
                CALLAZA_m_GetAdminInfo("CompanyName", ref callaza_l_sTmp);
                callaza_l_sCompanyName = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_l_sTmp), "", false);
                callaza_l_sCompanyName = callaza_l_sCompanyName.PadRight(callaza_l_iMaxLineLen, ' ').Substring(0, callaza_l_iMaxLineLen).Trim();
                CALLAZA_m_GetCompanyAddresses(out callaza_l_sCompanyAddress1, out callaza_l_sCompanyAddress2, out callaza_l_sCompanyAddress3, true);
                callaza_l_sCompanyAddress1 = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_l_sCompanyAddress1).PadRight(callaza_l_iMaxAddrLines, ' ').Substring(0, callaza_l_iMaxAddrLines).Trim(), "", false);
                callaza_l_sCompanyAddress2 = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_l_sCompanyAddress2).PadRight(callaza_l_iMaxAddrLines, ' ').Substring(0, callaza_l_iMaxAddrLines).Trim(), "", false);
                CALLAZA_m_GetAdminInfo("Country", ref callaza_l_sTmp);
                callaza_l_sCountry = callaza_l_sTmp;
                callaza_l_sCurrentDate = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
                // Identifier stem shared by MsgId, PmtInfId and InstrId, built from the current
                // local time and the file-name suffix.
                callaza_l_sMsgId = DateTime.Now.ToString("yyyyMMdd-HHmmss") + "-" + callaza_l_sFileDate;

                callaza_l_oMsgSepaDoc = new XmlDocument();
                callaza_l_sBuf = "<?xml version='1.0' encoding='UTF-8'?>";
                callaza_l_sBuf = callaza_l_sBuf + "<Document xmlns='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03' xmlns:xsi='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03'>";
                callaza_l_sBuf = callaza_l_sBuf + "</Document>";
                callaza_l_oMsgSepaDoc.LoadXml(callaza_l_sBuf);
                callaza_l_oMsgSepaDocRoot = callaza_l_oMsgSepaDoc.DocumentElement;
                callaza_l_oXDocFrag = callaza_l_oMsgSepaDoc.CreateDocumentFragment();
                callaza_l_oXDocFrag_Msg = callaza_l_oMsgSepaDoc.CreateDocumentFragment();

                // Message Header.
                callaza_l_sBuf = "<GrpHdr>";
                callaza_l_sBuf = callaza_l_sBuf + "<MsgId>" + "MS-" + callaza_l_sMsgId + "-" + _sAddonVersionNum + "N</MsgId>";
                callaza_l_sBuf = callaza_l_sBuf + "<CreDtTm>" + callaza_l_sCurrentDate + "</CreDtTm>";
                // Header NbOfTxs counts every payment row, and CtrlSum comes from the Sepa_02
                // query.
                callaza_l_sBuf = callaza_l_sBuf + "<NbOfTxs>" + callaza_l_tPayments.Rows.Count.ToString() + "</NbOfTxs>";
                callaza_l_sBuf = callaza_l_sBuf + "<CtrlSum>" + CALLAZA_m_TransformNumberToString(callaza_l_dCtrlSum, 2) + "</CtrlSum>";
                callaza_l_sBuf = callaza_l_sBuf + "<InitgPty>";
                callaza_l_sBuf = callaza_l_sBuf + "<Nm>" + callaza_l_sCompanyName + "</Nm>";
                callaza_l_sBuf = callaza_l_sBuf + "</InitgPty>";
                callaza_l_sBuf = callaza_l_sBuf + "</GrpHdr>";
                // Parsing here surfaces malformed header markup as an exception handled by the
                // catch block.
                callaza_l_oXDocFrag_Msg.InnerXml = callaza_l_sBuf;

                // Payment Header (body).
                callaza_l_oXDocFrag_Payment = callaza_l_oMsgSepaDoc.CreateDocumentFragment();
                callaza_l_sPaymentMsgFile = "";
                // One PmtInf per Sepa_01 row, with the due-date filter applied to the payments
                // table. Groups with no matching payments still produce an empty PmtInf.
                foreach (DataRow callaza_l_oRow in callaza_l_tSepa_01.Rows)
                {
                    callaza_l_iMsgIndex = callaza_l_iMsgIndex + 1;
                    callaza_l_sPayments = "";
                    callaza_l_sDueDate = callaza_l_oRow["DueDate"].ToString();
                    callaza_l_iPaymentIndex = 0;
                    //
                    // Payment transaction info.
                    foreach (DataRow callaza_l_oRow2 in callaza_l_tPayments.Select("DueDate='" + callaza_l_sDueDate + "'"))
                    {
                        // Restarts at 1 for each group. InstrId combines it with the group index,
                        // for example "IN-" + stem + "-1-4".
                        callaza_l_iPaymentIndex = callaza_l_iPaymentIndex + 1;
                        callaza_l_tBPInfo = CALLAZA_m_GetBPInfo(callaza_l_oRow2["CardCode"].ToString());
                        callaza_l_tBPBankInfo = CALLAZA_m_GetBPBankInfo(callaza_l_oRow2);

                        callaza_l_sBuf = "<CdtTrfTxInf>";
                        callaza_l_sBuf = callaza_l_sBuf + "<PmtId>";
                        callaza_l_sTmp = "IN-" + callaza_l_sMsgId + "-" + callaza_l_iMsgIndex.ToString() + "-" + callaza_l_iPaymentIndex.ToString();
                        callaza_l_sBuf = callaza_l_sBuf + "<InstrId>" + callaza_l_sTmp + "</InstrId>";

                        callaza_l_sTmp = "";
                        // Same EndToEndId rule: Avizo or VarSym zero-padded and cut to 10, SpecSym
                        // to 10, ConsSym to 4, with bare tags when blank.
                        if (callaza_l_oRow2["Avizo"].ToString() != "")
                            callaza_l_sTmp = callaza_l_sTmp + "/VS" + callaza_l_oRow2["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                        else
                            callaza_l_sTmp = callaza_l_sTmp + "/VS" + callaza_l_oRow2["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        if (callaza_l_oRow2["SpecSym"].ToString().Trim() != "")
                            callaza_l_sTmp = callaza_l_sTmp + "/SS" + callaza_l_oRow2["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        else
                            callaza_l_sTmp = callaza_l_sTmp + "/SS";
                        if (callaza_l_oRow2["ConsSym"].ToString().Trim() != "")
                            callaza_l_sTmp = callaza_l_sTmp + "/KS" + callaza_l_oRow2["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
                        else
                            callaza_l_sTmp = callaza_l_sTmp + "/KS";
                        callaza_l_sBuf = callaza_l_sBuf + "<EndToEndId>" + callaza_l_sTmp + "</EndToEndId>";
                        callaza_l_sBuf = callaza_l_sBuf + "</PmtId>";

                        callaza_l_sBuf = callaza_l_sBuf + "<Amt>";
                        // Unlike the TX layout, each transaction carries its own row's DocCur, so
                        // one group can mix currencies.
                        callaza_l_sTmp = callaza_l_oRow2["DocCur"].ToString();
                        callaza_l_sBuf = callaza_l_sBuf + "<InstdAmt Ccy=" + callaza_l_sQU + callaza_l_sTmp + callaza_l_sQU + ">";
                        callaza_l_sTmp = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_oRow2["Amount"].ToString()), 2);
                        callaza_l_sBuf = callaza_l_sBuf + callaza_l_sTmp + "</InstdAmt>";
                        callaza_l_sBuf = callaza_l_sBuf + "</Amt>";

                        // In this layout the charge bearer is written per transaction, after Amt
                        // and before CdtrAgt, which keeps the pain.001 element order.
                        callaza_l_sTmp = callaza_l_oRow2["Charges"].ToString();
                        callaza_l_sBuf = callaza_l_sBuf + "<ChrgBr>" + callaza_l_sTmp + "</ChrgBr>";

                        callaza_l_sBuf = callaza_l_sBuf + "<CdtrAgt>";                                                                   // Creditor Agent
                        callaza_l_sBuf = callaza_l_sBuf + "<FinInstnId>";                                                                // Financial Institution
                        // The creditor BIC is written even when the swift value is empty.
                        callaza_l_sTmp = callaza_l_tBPBankInfo["swift"].ToString();
                        callaza_l_sBuf = callaza_l_sBuf + "<BIC>" + callaza_l_sTmp + "</BIC>";
                        callaza_l_sBuf = callaza_l_sBuf + "</FinInstnId>";
                        callaza_l_sBuf = callaza_l_sBuf + "</CdtrAgt>";

                        callaza_l_sBuf = callaza_l_sBuf + "<Cdtr>";
                        // BNBU "Y" (any case) selects the bank account holder name, otherwise
                        // CardName is used. Either is capped at 70 characters.
                        if (callaza_l_tBPInfo["BNBU"].ToString().ToUpper() == "Y")
                            callaza_l_sTmp = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML2(callaza_l_tBPBankInfo["acctname"].ToString()).PadRight(callaza_l_iMaxLineLen, ' ').Substring(0, callaza_l_iMaxLineLen).Trim(), "", false);
                        else
                            callaza_l_sTmp = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML2(callaza_l_oRow2["CardName"].ToString()).PadRight(callaza_l_iMaxLineLen, ' ').Substring(0, callaza_l_iMaxLineLen).Trim(), "", false);
                        callaza_l_sBuf = callaza_l_sBuf + "<Nm>" + callaza_l_sTmp + "</Nm>";
                        callaza_l_sBuf = callaza_l_sBuf + "</Cdtr>";

                        callaza_l_sBuf = callaza_l_sBuf + "<CdtrAcct>";
                        callaza_l_sBuf = callaza_l_sBuf + "<Id>";
                        callaza_l_sBuf = callaza_l_sBuf + "<Othr>";
                        // The row's IBAN column is written under Othr/Id as it is stored.
                        callaza_l_sTmp = callaza_l_oRow2["IBAN"].ToString();
                        callaza_l_sBuf = callaza_l_sBuf + "<Id>" + callaza_l_sTmp + "</Id>";
                        callaza_l_sBuf = callaza_l_sBuf + "</Othr>";
                        callaza_l_sBuf = callaza_l_sBuf + "</Id>";
                        callaza_l_sBuf = callaza_l_sBuf + "</CdtrAcct>";

                        // V pripade potreby vytvorit zlozenky budeme sekvencne vyhladavat od danych vstupov
                        // az kym ich nenajdeme, pokial je zaplnena zlozenka vytvorime jeden element
                        callaza_l_bZadnaZlozenka = false;
                        // The flag was reset just above. It is set when any list entry at
                        // positions 1 to 3 is non-empty.
                        if (callaza_l_bUseUserFields)
                        {
                            callaza_l_oZlozenkaArray = m_GetZlozenka(callaza_l_oRow2);
                            for (int row = 1; row < 4; row++)
                                if (callaza_l_oZlozenkaArray[row].ToString() != "")
                                {
                                    callaza_l_bZadnaZlozenka = true;
                                    break;
                                }
                        }

                        // Writes each non-empty entry from position 0 to 3 as an Ustrd line.
                        if (callaza_l_bZadnaZlozenka)
                        {
                            // Remittance information.
                            callaza_l_sBuf = callaza_l_sBuf + "<RmtInf>";
                            for (int callaza_l_iZlozenkaWalker = 0; callaza_l_iZlozenkaWalker < 4; callaza_l_iZlozenkaWalker++)
                                if (callaza_l_oZlozenkaArray[callaza_l_iZlozenkaWalker].ToString() != "")
                                {
                                    callaza_l_sTmp = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_l_oZlozenkaArray[callaza_l_iZlozenkaWalker].ToString()), "", false);
                                    callaza_l_sBuf = callaza_l_sBuf + "<Ustrd>" + callaza_l_sTmp + "</Ustrd>";
                                }
                            callaza_l_sBuf = callaza_l_sBuf + "</RmtInf>";
                        }
                        else
                        {
                            // Fallback: optional Pozn, then the "/EMCV/" line with Avizo or VarSym
                            // and the "/EMCS/" line with SpecSym or nothing.
                            callaza_l_sBuf = callaza_l_sBuf + "<RmtInf>";
                            callaza_l_sTmp = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_l_oRow2["Pozn"].ToString()), "", false);
                            if (callaza_l_sTmp != "")
                                callaza_l_sBuf = callaza_l_sBuf + "<Ustrd>" + callaza_l_sTmp + "</Ustrd>";
                            if (callaza_l_oRow2["Avizo"].ToString() != "")
                                callaza_l_sTmp = "/EMCV/" + callaza_l_oRow2["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                            else
                                callaza_l_sTmp = "/EMCV/" + callaza_l_oRow2["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                            callaza_l_sBuf = callaza_l_sBuf + "<Ustrd>" + callaza_l_sTmp + "</Ustrd>";
                            if (callaza_l_oRow2["SpecSym"].ToString().Trim() != "")
                                callaza_l_sTmp = "/EMCS/" + callaza_l_oRow2["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                            else
                                callaza_l_sTmp = "/EMCS/";
                            callaza_l_sBuf = callaza_l_sBuf + "<Ustrd>" + callaza_l_sTmp + "</Ustrd>";
                            callaza_l_sBuf = callaza_l_sBuf + "</RmtInf>";
                        }
                        callaza_l_sBuf = callaza_l_sBuf + "</CdtTrfTxInf>";
                        callaza_l_sPayments = callaza_l_sPayments + callaza_l_sBuf;
                    }
                    //
                    // Payment condition.
                    callaza_l_sBuf = "<PmtInf>";
                    // Group identifier "PM-" + stem + "-" + group index.
                    callaza_l_sTmp = "PM-" + callaza_l_sMsgId + "-" + callaza_l_iMsgIndex.ToString();
                    callaza_l_sBuf = callaza_l_sBuf + "<PmtInfId>" + callaza_l_sTmp + "</PmtInfId>";
                    callaza_l_sBuf = callaza_l_sBuf + "<PmtMtd>TRF</PmtMtd>";
                    callaza_l_sBuf = callaza_l_sBuf + "<PmtTpInf>";
                    callaza_l_sBuf = callaza_l_sBuf + "<LclInstrm>";
                    // Fixed proprietary local-instrument code of this layout.
                    callaza_l_sBuf = callaza_l_sBuf + "<Prtry>CITI574</Prtry>";
                    callaza_l_sBuf = callaza_l_sBuf + "</LclInstrm>";
                    callaza_l_sBuf = callaza_l_sBuf + "</PmtTpInf>";
                    // Requested execution date taken from the group's due date.
                    callaza_l_sTmp = CALLAZA_m_DateToSep(callaza_l_sDueDate, "-");                                               //<< ReqdExctnDt (Datum spatnosti budeme pouzivat aj ako datum realizacie platby)
                    callaza_l_sBuf = callaza_l_sBuf + "<ReqdExctnDt>" + callaza_l_sTmp + "</ReqdExctnDt>";

                    callaza_l_sBuf = callaza_l_sBuf + "<Dbtr>";
                    callaza_l_sBuf = callaza_l_sBuf + "<Nm>" + callaza_l_sCompanyName + "</Nm>";
                    // The debtor address is written only when at least one address string is
                    // non-empty, with Ctry first.
                    if (callaza_l_sCompanyAddress1 + callaza_l_sCompanyAddress2 + callaza_l_sCompanyAddress3 != "")
                    {
                        callaza_l_sBuf = callaza_l_sBuf + "<PstlAdr>";
                        callaza_l_sBuf = callaza_l_sBuf + "<Ctry>" + callaza_l_sCountry + "</Ctry>";
                        if (callaza_l_sCompanyAddress1 != "")
                            callaza_l_sBuf = callaza_l_sBuf + "<AdrLine>" + callaza_l_sCompanyAddress1 + "</AdrLine>";
                        if (callaza_l_sCompanyAddress2 != "")
                            callaza_l_sBuf = callaza_l_sBuf + "<AdrLine>" + callaza_l_sCompanyAddress2 + "</AdrLine>";
                        callaza_l_sBuf = callaza_l_sBuf + "</PstlAdr>";
                    }
                    callaza_l_sBuf = callaza_l_sBuf + "</Dbtr>";

                    callaza_l_sBuf = callaza_l_sBuf + "<DbtrAcct>";                                                                  //<< Debitor Account
                    callaza_l_sBuf = callaza_l_sBuf + "<Id>";
                    callaza_l_sBuf = callaza_l_sBuf + "<Othr>";
                    // Spaces are stripped from the own IBAN, which is written as an Othr
                    // identifier.
                    callaza_l_sTmp = callaza_l_tMyBankInfo["iban"].ToString().Replace(" ", "");
                    callaza_l_sBuf = callaza_l_sBuf + "<Id>" + callaza_l_sTmp + "</Id>";
                    callaza_l_sBuf = callaza_l_sBuf + "</Othr>";
                    callaza_l_sBuf = callaza_l_sBuf + "</Id>";
                    callaza_l_sBuf = callaza_l_sBuf + "</DbtrAcct>";

                    callaza_l_sBuf = callaza_l_sBuf + "<DbtrAgt>";                                                                   //<< Debitor Bank
                    callaza_l_sBuf = callaza_l_sBuf + "<FinInstnId>";
                    callaza_l_sTmp = callaza_l_tMyBankInfo["swift"].ToString();
                    callaza_l_sBuf = callaza_l_sBuf + "<BIC>" + callaza_l_sTmp + "</BIC>";
                    callaza_l_sBuf = callaza_l_sBuf + "</FinInstnId>";
                    callaza_l_sBuf = callaza_l_sBuf + "</DbtrAgt>";

                    // Transactions follow the debtor agent directly, since this layout has no
                    // group-level ChrgBr.
                    callaza_l_sBuf = callaza_l_sBuf + callaza_l_sPayments;
                    callaza_l_sBuf = callaza_l_sBuf + "</PmtInf>";
                    //
                    // Header/condition merge.
                    callaza_l_sPaymentMsgFile = callaza_l_sPaymentMsgFile + callaza_l_sBuf;
                }
                // Parses all PmtInf blocks together, so a markup error aborts before the file is
                // created.
                callaza_l_oXDocFrag_Payment.InnerXml = callaza_l_sPaymentMsgFile;

                callaza_l_sBuf = "<CstmrCdtTrfInitn>";
                callaza_l_sBuf = callaza_l_sBuf + callaza_l_oXDocFrag_Msg.InnerXml;
                callaza_l_sBuf = callaza_l_sBuf + callaza_l_oXDocFrag_Payment.InnerXml;
                callaza_l_sBuf = callaza_l_sBuf + "</CstmrCdtTrfInitn>";
                callaza_l_oXDocFrag.InnerXml = callaza_l_sBuf;
                callaza_l_oMsgSepaDocRoot.InnerXml = callaza_l_oXDocFrag.InnerXml;

                // Save the message.
                OUTPUT = new XmlTextWriter(callaza_a_sOutputFile, System.Text.Encoding.UTF8);
                // Once the writer exists, a later failure makes the catch block close it and
                // delete the file.
                OUTPUT.Formatting = Formatting.Indented;
                callaza_l_oMsgSepaDoc.WriteContentTo(OUTPUT);
                OUTPUT.Flush();
                OUTPUT.Close();
                // The file is marked read-only and archive only after the writer has been closed.
                File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);

                //
                // Return true.
                functionReturnValue = true;
            }
            catch (Exception exc)
            {
                // Cleanup errors are swallowed so the series cleanup and the message still run.
                if (OUTPUT != null)
                {
                    try
                    {
                        OUTPUT.Close();
                        File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch
                    {
                    }
                }
                try
                {
                    // With a non-empty series the cleanup command runs with the series put in
                    // place of "callaza_parameter". Failures here are ignored.
                    if (callaza_a_sSeries != "")
                    {
                        callaza_l_sSQL = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);
                    }
                }
                catch
                {
                }
                // Shows the exception text. The method returns false.
                CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
            }
            finally
            {
                // Releases both tables on every exit, including the early returns.
                CALLAZA_m_ReleaseDataTable(callaza_l_tPayments);
                CALLAZA_m_ReleaseDataTable(callaza_l_tSepa_01);
            }
            return functionReturnValue;
        }
    }
}
