/*
 * Builds an ISO 20022 pain.001.001.03 credit-transfer XML file from queued payments of one series
 * and writes it to disk as read-only. Three queries run first: the individual payment rows, one
 * row per due-date group, and the file's total amount. Each group becomes one PmtInf block, and
 * each payment row with the same due date becomes a CdtTrfTxInf block inside it. The XML is
 * assembled as strings and then parsed into one XmlDocument, so any malformed piece throws and
 * lands in the catch. On failure the partial file is removed, a series-specific delete statement
 * runs, and the method returns false.
 */
using System;
using System.IO;
using System.Collections;
using System.Data;
using CALLAZA.Base;
using CALLAZA.Base.Bussiness;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        #region Methods
        /// <summary>
        /// Returns true only after the file is written and marked read-only; callaza_a_sOutputFile
        /// receives the full path once a file name has been reserved, and callaza_a_sFileName is
        /// replaced by the reserved name.
        /// </summary>
        public bool CALLAZA_m_CreateFile_CitiBank_SX(
            string callaza_a_sStrOut,
            string callaza_a_sPathOut,
            string callaza_a_sFileName,
            string callaza_a_sExt,
            int callaza_a_iLength,
            string callaza_a_sPayMethCod,
            bool callaza_a_bGroupPayments,
            string callaza_a_sSeries,
            out string callaza_a_sOutputFile)
        {
            // Stays false on every early return and in the catch; it is set to true only as the
            // last step of the try.
            bool callaza_l_bRet = false;
            callaza_a_sOutputFile = "";

            // Declared outside the try so the catch can close the writer and delete a half-written
            // file.
            System.Xml.XmlTextWriter callaza_l_xmlTextWriter = null;
            string callaza_l_sSelect;
            DataTable callaza_l_tPLPR = null;
            DataTable callaza_l_tSEPA = null;
            int callaza_l_iNumPaym;
            string callaza_l_sTmp;
            string callaza_l_sTmp1;
            decimal callaza_l_dTotAmountPLPR;
            // Apostrophes are doubled so the series can be placed inside a quoted SQL literal; a
            // null series becomes an empty string here.
            string callaza_l_sSeriesSql = (callaza_a_sSeries ?? "").Replace("'", "''");

            try
            {
                callaza_l_iNumPaym = 0;
                callaza_l_sTmp = "";

                // The payment-row query takes both the series and the grouping flag, written as 1
                // or 0, through text replacement of the placeholders.
                callaza_l_sSelect = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_l_sSeriesSql);
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter(Grouped)", callaza_a_bGroupPayments ? "1" : "0");
                callaza_l_tPLPR = CALLAZA_m_GetDataTable(callaza_l_sSelect);

                // One row per due-date group; each row drives one PmtInf block in the loop below.
                callaza_l_sSelect = callaza_i_sSelectSepa_01.Replace("callaza_parameter(Series)", callaza_l_sSeriesSql);
                callaza_l_tSEPA = CALLAZA_m_GetDataTable(callaza_l_sSelect);
                callaza_l_sSelect = callaza_i_sSelectSepa_02.Replace("callaza_parameter(Series)", callaza_l_sSeriesSql);
                // The file-level CtrlSum comes from this separate query, not from adding up the
                // rows.
                callaza_l_dTotAmountPLPR = CALLAZA_m_ParseDecimal(CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelect));

                // A result with exactly one row and one column named ERR is an error report rather
                // than data; its value selects a localized message. The method then returns false
                // before any file name is reserved, and the finally block still releases both
                // tables.
                if (callaza_l_tPLPR != null && callaza_l_tPLPR.Rows.Count == 1 && callaza_l_tPLPR.Columns.Count == 1 && callaza_l_tPLPR.Columns[0].ColumnName == "ERR")
                {
                    string callaza_l_sValErr = callaza_l_tPLPR.Rows[0][0].ToString();
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_sValErr);
                    // The %par1% marker in the message text becomes a line break.
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return callaza_l_bRet;
                }

                // Reserves the next file name for the series and writes it back into
                // callaza_a_sFileName; a false result aborts with no file created.
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
                    return callaza_l_bRet;

                // Keeps the last callaza_a_iLength characters of the reserved name, for example
                // the final 4 characters when the length is 4. They end the file's unique ID.
                callaza_l_sTmp1 = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);

                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

                // The extra remittance lines are used only for ungrouped payments, and only when
                // the count shows all four user columns exist on JDT1.
                bool callaza_l_bCALLAZAZlozka = !callaza_a_bGroupPayments &&
                    m_ExistsUserColumns("JDT1", "'CALLAZA_BZPP1','CALLAZA_BZPP2','CALLAZA_BZPP3','CALLAZA_BZPP4'") == 4;
                bool callaza_l_bCALLAZAZlozka2 = false;
                ArrayList callaza_l_alZlozkyFaktur = new ArrayList();

                // The keys iban and swift of this table fill the debtor account and debtor agent
                // of every PmtInf.
                Hashtable callaza_l_htCALLAZA_MyBank = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);

                string callaza_l_sQuote = "\"";
                // Name fields are cut to 70 characters and address fields to 35.
                int callaza_l_iAdrLen = 35, callaza_l_iAdrLineLen = 2 * callaza_l_iAdrLen;
                callaza_l_sTmp = "";
                CALLAZA_m_GetAdminInfo("CompanyName", ref callaza_l_sTmp);
                string callaza_l_sCompany_Name = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_l_sTmp), "", false);
                // Padding before Substring stops it from throwing on short names; Trim then
                // removes the padding again. An 80-character name keeps its first 70 characters,
                // while a 20-character name comes back unchanged apart from trailing spaces.
                callaza_l_sCompany_Name = callaza_l_sCompany_Name.PadRight(callaza_l_iAdrLineLen, ' ').Substring(0, callaza_l_iAdrLineLen).Trim();

                string callaza_l_sCompany_Street, callaza_l_sCompany_CityName, callaza_l_sCompany_City;
                // Only street and city name are later written as AdrLine. The third value only
                // takes part in the test that decides whether a debtor address is written at all.
                CALLAZA_m_GetCompanyAddresses(out callaza_l_sCompany_Street, out callaza_l_sCompany_CityName, out callaza_l_sCompany_City, true);
                callaza_l_sCompany_Street = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_l_sCompany_Street).PadRight(callaza_l_iAdrLen, ' ').Substring(0, callaza_l_iAdrLen).Trim(), "", false);
                callaza_l_sCompany_CityName = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_l_sCompany_CityName).PadRight(callaza_l_iAdrLen, ' ').Substring(0, callaza_l_iAdrLen).Trim(), "", false);

                // SecurityElement.Escape replaces the XML special characters, so the country text
                // can be placed in element content.
                CALLAZA_m_GetAdminInfo("Country", ref callaza_l_sTmp);
                string callaza_l_sCompany_Country = System.Security.SecurityElement.Escape(callaza_l_sTmp);

                // The first payment row of the whole file sets the charge bearer for every PmtInf.
                // If there are no payment rows, the default SHAR is used.
                bool callaza_l_bFirstInstructionPaument = true;
                // The currency is fixed to EUR for every instructed amount and for the debtor
                // account.
                string callaza_l_sCurrency = "EUR";
                string callaza_l_sChargeBear = "SHAR";
                string callaza_l_sCurrDate = global::System.DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
                // Timestamp in yyyyMMdd-HHmmss form followed by the file-number suffix. This
                // string is the root of the MsgId, PmtInfId and InstrId values, so they share one
                // prefix per file.
                string callaza_l_sUniqueIDFile = global::System.DateTime.Now.ToString("yyyyMMdd-HHmmss") + "-" + callaza_l_sTmp1;

                System.Xml.XmlDocument callaza_l_xmlOutputBankContainer = new System.Xml.XmlDocument();
                string callaza_l_sXmlTemplate = "<?xml version='1.0' encoding='UTF-8'?>";
                callaza_l_sXmlTemplate += "<Document xmlns='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'>";
                callaza_l_sXmlTemplate += "</Document>";

                // The root Document element carries the pain.001.001.03 default namespace; the
                // content built below is placed inside it at the end.
                callaza_l_xmlOutputBankContainer.LoadXml(callaza_l_sXmlTemplate);

                System.Xml.XmlElement callaza_l_elmBankContainer = callaza_l_xmlOutputBankContainer.DocumentElement;

                // The first fragment will hold the whole CstmrCdtTrfInitn block; the second holds
                // only GrpHdr.
                System.Xml.XmlDocumentFragment callaza_l_xmlOutputBankGroupHeader = callaza_l_xmlOutputBankContainer.CreateDocumentFragment();
                System.Xml.XmlDocumentFragment callaza_l_xmlOutputBankGroupHeader2 = callaza_l_xmlOutputBankContainer.CreateDocumentFragment();

                callaza_l_sXmlTemplate = "<GrpHdr>";

                callaza_l_sTmp = "MS-" + callaza_l_sUniqueIDFile;
                // The MsgId also includes the add-on version number, followed by a literal N.
                callaza_l_sXmlTemplate += "<MsgId>" + callaza_l_sTmp + "-" + _sAddonVersionNum + "N</MsgId>";

                callaza_l_sXmlTemplate += "<CreDtTm>" + callaza_l_sCurrDate + "</CreDtTm>";

                // The header transaction count is the total number of payment rows, whether or not
                // a due-date group picks them up below.
                callaza_l_sTmp = callaza_l_tPLPR.Rows.Count.ToString();
                callaza_l_sXmlTemplate += "<NbOfTxs>" + callaza_l_sTmp + "</NbOfTxs>";

                callaza_l_sTmp = CALLAZA_m_TransformNumberToString(callaza_l_dTotAmountPLPR, 2);
                callaza_l_sXmlTemplate += "<CtrlSum>" + callaza_l_sTmp + "</CtrlSum>";

                callaza_l_sXmlTemplate += "<InitgPty>";
                callaza_l_sXmlTemplate += "<Nm>" + callaza_l_sCompany_Name + "</Nm>";
                callaza_l_sXmlTemplate += "</InitgPty>";

                callaza_l_sXmlTemplate += "</GrpHdr>";

                // Assigning InnerXml parses the string, so a malformed header throws here.
                callaza_l_xmlOutputBankGroupHeader2.InnerXml = callaza_l_sXmlTemplate;

                System.Xml.XmlDocumentFragment callaza_l_xmlOutputBankPaymentInformation = callaza_l_xmlOutputBankContainer.CreateDocumentFragment();

                string callaza_l_sBankPaymentInformation = "";
                string callaza_l_sAllPaymentInformation = "";
                // callaza_l_iNumPaym counts due-date groups starting from 1. Each group's
                // transactions are built first, because the PmtInf header has to be written before
                // them.
                foreach (DataRow callaza_l_rPLPR in callaza_l_tSEPA.Rows)
                {
                    callaza_l_iNumPaym++;

                    string callaza_l_sContentTransferInformation = "";

                    string callaza_l_sDueDate = callaza_l_rPLPR["DueDate"].ToString();
                    decimal callaza_l_dAmount = CALLAZA_m_ParseDecimal(callaza_l_rPLPR["Amount"].ToString());

                    int callaza_l_iNumTransf = 0;

                    // The filter compares DueDate with the group's value as text. A group with no
                    // matching rows gives a PmtInf with NbOfTxs 0 and no CdtTrfTxInf.
                    DataRow[] callaza_l_aPLPR_sel = callaza_l_tPLPR.Select("DueDate='" + callaza_l_sDueDate + "'", "");

                    foreach (DataRow callaza_l_rPLPR_Marker in callaza_l_aPLPR_sel)
                    {
                        callaza_l_iNumTransf++;

                        Hashtable callaza_l_htBPInfo = CALLAZA_m_GetBPInfo(callaza_l_rPLPR_Marker["CardCode"].ToString());
                        Hashtable callaza_l_htBPBankInfo = CALLAZA_m_GetBPBankInfo(callaza_l_rPLPR_Marker);

                        // Cleared for each payment row; the finished block is collected in
                        // callaza_l_sContentTransferInformation.
                        callaza_l_sBankPaymentInformation = "";

                        callaza_l_sBankPaymentInformation += "<CdtTrfTxInf>";

                        callaza_l_sBankPaymentInformation += "<PmtId>";

                        // Made of group number and row number within the group, so the second row
                        // of the third group ends in -3-2.
                        callaza_l_sTmp = "IN-" + callaza_l_sUniqueIDFile + "-" + callaza_l_iNumPaym.ToString() + "-" + callaza_l_iNumTransf.ToString();
                        callaza_l_sBankPaymentInformation += "<InstrId>" + callaza_l_sTmp + "</InstrId>";

                        callaza_l_sTmp = "";
                        // Avizo takes priority over VarSym. Either value is left-padded with zeros
                        // to 10 characters, or cut to its first 10: 12345 becomes 0000012345, and
                        // 123456789012 becomes 1234567890.
                        if (callaza_l_rPLPR_Marker["Avizo"].ToString() != "")
                        {
                            callaza_l_sTmp += "/VS" + callaza_l_rPLPR_Marker["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        else
                        {
                            callaza_l_sTmp += "/VS" + callaza_l_rPLPR_Marker["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        // An empty or blank SpecSym still writes the bare /SS marker, so the three
                        // parts always appear in the same order.
                        if (callaza_l_rPLPR_Marker["SpecSym"].ToString().Trim() != "")
                        {
                            callaza_l_sTmp += "/SS" + callaza_l_rPLPR_Marker["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        else
                        {
                            callaza_l_sTmp += "/SS";
                        }
                        if (callaza_l_rPLPR_Marker["ConsSym"].ToString().Trim() != "")
                        {
                            // ConsSym uses a width of 4, so 8 becomes 0008.
                            callaza_l_sTmp += "/KS" + callaza_l_rPLPR_Marker["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
                        }
                        else
                        {
                            callaza_l_sTmp += "/KS";
                        }
                        callaza_l_sBankPaymentInformation += "<EndToEndId>" + System.Security.SecurityElement.Escape(callaza_l_sTmp) + "</EndToEndId>";

                        callaza_l_sBankPaymentInformation += "</PmtId>";

                        callaza_l_sBankPaymentInformation += "<Amt>";

                        // Only the first row of the file reaches this branch; its Charges value is
                        // escaped and reused for all later PmtInf blocks.
                        if (callaza_l_bFirstInstructionPaument)
                        {
                            callaza_l_sChargeBear = System.Security.SecurityElement.Escape(callaza_l_rPLPR_Marker["Charges"].ToString());
                            callaza_l_bFirstInstructionPaument = false;
                        }

                        // The currency goes into the Ccy attribute, in double quotes.
                        callaza_l_sBankPaymentInformation += "<InstdAmt Ccy=" + callaza_l_sQuote + callaza_l_sCurrency + callaza_l_sQuote + ">";
                        callaza_l_sTmp = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_rPLPR_Marker["Amount"].ToString()), 2);
                        callaza_l_sBankPaymentInformation += callaza_l_sTmp + "</InstdAmt>";

                        callaza_l_sBankPaymentInformation += "</Amt>";

                        callaza_l_sBankPaymentInformation += "<CdtrAgt>";
                        callaza_l_sBankPaymentInformation += "<FinInstnId>";
                        callaza_l_sTmp = System.Security.SecurityElement.Escape(callaza_l_htBPBankInfo["swift"].ToString());
                        callaza_l_sBankPaymentInformation += "<BIC>" + callaza_l_sTmp + "</BIC>";
                        callaza_l_sBankPaymentInformation += "</FinInstnId>";
                        callaza_l_sBankPaymentInformation += "</CdtrAgt>";

                        callaza_l_sBankPaymentInformation += "<Cdtr>";
                        // When the BNBU value is Y in any letter case, the creditor name comes
                        // from the bank account name; otherwise it comes from the row's CardName.
                        // Either way it is cut to 70 characters.
                        if (callaza_l_htBPInfo["BNBU"].ToString().ToUpper() == "Y")
                        {
                            callaza_l_sTmp = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML2(callaza_l_htBPBankInfo["acctname"].ToString()).PadRight(callaza_l_iAdrLineLen, ' ').Substring(0, callaza_l_iAdrLineLen).Trim(), "", false);
                        }
                        else
                        {
                            callaza_l_sTmp = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML2(callaza_l_rPLPR_Marker["CardName"].ToString()).PadRight(callaza_l_iAdrLineLen, ' ').Substring(0, callaza_l_iAdrLineLen).Trim(), "", false);
                        }
                        callaza_l_sBankPaymentInformation += "<Nm>" + callaza_l_sTmp + "</Nm>";

                        callaza_l_sBankPaymentInformation += "<PstlAdr>";
                        // Ctry is always written; each AdrLine appears only when its escaped value
                        // is not empty.
                        callaza_l_sTmp = callaza_l_htBPInfo["countrycode"].ToString();
                        callaza_l_sBankPaymentInformation += "<Ctry>" + System.Security.SecurityElement.Escape(callaza_l_sTmp) + "</Ctry>";
                        callaza_l_sTmp = System.Security.SecurityElement.Escape(callaza_l_htBPInfo["street"].ToString());
                        if (callaza_l_sTmp != "") callaza_l_sBankPaymentInformation += "<AdrLine>" + callaza_l_sTmp + "</AdrLine>";
                        callaza_l_sTmp = System.Security.SecurityElement.Escape(callaza_l_htBPInfo["city"].ToString());
                        if (callaza_l_sTmp != "") callaza_l_sBankPaymentInformation += "<AdrLine>" + callaza_l_sTmp + "</AdrLine>";
                        callaza_l_sBankPaymentInformation += "</PstlAdr>";

                        callaza_l_sBankPaymentInformation += "</Cdtr>";

                        callaza_l_sBankPaymentInformation += "<CdtrAcct>";
                        callaza_l_sBankPaymentInformation += "<Id>";
                        // Spaces are removed from the IBAN before escaping.
                        callaza_l_sTmp = System.Security.SecurityElement.Escape(callaza_l_rPLPR_Marker["IBAN"].ToString().Replace(" ", ""));
                        callaza_l_sBankPaymentInformation += "<IBAN>" + callaza_l_sTmp + "</IBAN>";
                        callaza_l_sBankPaymentInformation += "</Id>";
                        callaza_l_sBankPaymentInformation += "</CdtrAcct>";

                        // Reset for each row so one row's remittance lines never carry over to the
                        // next.
                        callaza_l_bCALLAZAZlozka2 = false;
                        if (callaza_l_bCALLAZAZlozka)
                        {
                            // The returned list must have at least four entries. Only entries 1 to
                            // 3 decide whether the list is used, so an entry 0 on its own does not
                            // switch it on.
                            callaza_l_alZlozkyFaktur = m_GetZlozenka(callaza_l_rPLPR_Marker);
                            for (int i = 1; i < 4; i++)
                            {
                                if (callaza_l_alZlozkyFaktur[i].ToString() != "")
                                {
                                    callaza_l_bCALLAZAZlozka2 = true;
                                    break;
                                }
                            }
                        }

                        // When the list is used, every non-empty entry from 0 to 3 becomes its own
                        // Ustrd line, replacing the note and symbol lines.
                        if (callaza_l_bCALLAZAZlozka2)
                        {
                            callaza_l_sBankPaymentInformation += "<RmtInf>";
                            for (int i = 0; i < 4; i++)
                            {
                                if (callaza_l_alZlozkyFaktur[i].ToString() != "")
                                {
                                    callaza_l_sTmp = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_l_alZlozkyFaktur[i].ToString()), "", false);
                                    callaza_l_sBankPaymentInformation += "<Ustrd>" + callaza_l_sTmp + "</Ustrd>";
                                }
                            }
                            callaza_l_sBankPaymentInformation += "</RmtInf>";
                        }
                        else
                        {
                            callaza_l_sBankPaymentInformation += "<RmtInf>";

                            // Otherwise the remittance holds the note if it is not empty, then the
                            // EMCV line and the EMCS line, padded the same way as in EndToEndId.
                            callaza_l_sTmp = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_l_rPLPR_Marker["Pozn"].ToString()), "", false);
                            if (callaza_l_sTmp != "") callaza_l_sBankPaymentInformation += "<Ustrd>" + callaza_l_sTmp + "</Ustrd>";

                            if (callaza_l_rPLPR_Marker["Avizo"].ToString() != "")
                            {
                                callaza_l_sTmp = "/EMCV/" + callaza_l_rPLPR_Marker["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                            }
                            else
                            {
                                callaza_l_sTmp = "/EMCV/" + callaza_l_rPLPR_Marker["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                            }
                            callaza_l_sBankPaymentInformation += "<Ustrd>" + callaza_l_sTmp + "</Ustrd>";

                            if (callaza_l_rPLPR_Marker["SpecSym"].ToString().Trim() != "")
                            {
                                callaza_l_sTmp = "/EMCS/" + callaza_l_rPLPR_Marker["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                            }
                            else
                            {
                                callaza_l_sTmp = "/EMCS/";
                            }
                            callaza_l_sBankPaymentInformation += "<Ustrd>" + callaza_l_sTmp + "</Ustrd>";

                            callaza_l_sBankPaymentInformation += "</RmtInf>";
                        }
                        callaza_l_sBankPaymentInformation += "</CdtTrfTxInf>";

                        callaza_l_sContentTransferInformation += callaza_l_sBankPaymentInformation;
                    }

                    // The variable is reused here for the group's PmtInf header, now that its
                    // transactions are stored in callaza_l_sContentTransferInformation.
                    callaza_l_sBankPaymentInformation = "<PmtInf>";

                    callaza_l_sTmp = "PM-" + callaza_l_sUniqueIDFile + "-" + callaza_l_iNumPaym.ToString();
                    callaza_l_sBankPaymentInformation += "<PmtInfId>" + callaza_l_sTmp + "</PmtInfId>";

                    callaza_l_sBankPaymentInformation += "<PmtMtd>TRF</PmtMtd>";

                    // The group count is the number of matching rows, and the group CtrlSum is the
                    // Amount value of the group row.
                    callaza_l_sTmp = callaza_l_aPLPR_sel.Length.ToString();
                    callaza_l_sBankPaymentInformation += "<NbOfTxs>" + callaza_l_sTmp + "</NbOfTxs>";

                    callaza_l_sTmp = CALLAZA_m_TransformNumberToString(callaza_l_dAmount, 2);
                    callaza_l_sBankPaymentInformation += "<CtrlSum>" + callaza_l_sTmp + "</CtrlSum>";

                    callaza_l_sBankPaymentInformation += "<PmtTpInf>";
                    callaza_l_sBankPaymentInformation += "<SvcLvl>";
                    callaza_l_sBankPaymentInformation += "<Cd>SEPA</Cd>";
                    callaza_l_sBankPaymentInformation += "</SvcLvl>";
                    // An InstP value of exactly 1 adds the INST local instrument to this group.
                    if (callaza_l_rPLPR["InstP"].ToString() == "1")
                    {
                        callaza_l_sBankPaymentInformation += "<LclInstrm>";
                        callaza_l_sBankPaymentInformation += "<Cd>INST</Cd>";
                        callaza_l_sBankPaymentInformation += "</LclInstrm>";
                    }
                    callaza_l_sBankPaymentInformation += "</PmtTpInf>";

                    // The due date is rewritten with - as separator for ReqdExctnDt.
                    callaza_l_sTmp = CALLAZA_m_DateToSep(callaza_l_sDueDate, "-");
                    callaza_l_sBankPaymentInformation += "<ReqdExctnDt>" + callaza_l_sTmp + "</ReqdExctnDt>";

                    callaza_l_sBankPaymentInformation += "<Dbtr>";
                    callaza_l_sBankPaymentInformation += "<Nm>" + callaza_l_sCompany_Name + "</Nm>";

                    // A debtor PstlAdr appears only if at least one of the three company address
                    // parts is not empty.
                    if ((callaza_l_sCompany_Street + callaza_l_sCompany_CityName + callaza_l_sCompany_City) != "")
                    {
                        callaza_l_sBankPaymentInformation += "<PstlAdr>";
                        callaza_l_sBankPaymentInformation += "<Ctry>" + callaza_l_sCompany_Country + "</Ctry>";
                        if (callaza_l_sCompany_Street != "") callaza_l_sBankPaymentInformation += "<AdrLine>" + callaza_l_sCompany_Street + "</AdrLine>";
                        if (callaza_l_sCompany_CityName != "") callaza_l_sBankPaymentInformation += "<AdrLine>" + callaza_l_sCompany_CityName + "</AdrLine>";
                        callaza_l_sBankPaymentInformation += "</PstlAdr>";
                    }

                    callaza_l_sBankPaymentInformation += "</Dbtr>";

                    callaza_l_sBankPaymentInformation += "<DbtrAcct>";
                    callaza_l_sBankPaymentInformation += "<Id>";
                    callaza_l_sTmp = System.Security.SecurityElement.Escape(callaza_l_htCALLAZA_MyBank["iban"].ToString().Replace(" ", ""));
                    callaza_l_sBankPaymentInformation += "<IBAN>" + callaza_l_sTmp + "</IBAN>";
                    callaza_l_sBankPaymentInformation += "</Id>";
                    callaza_l_sBankPaymentInformation += "<Ccy>" + callaza_l_sCurrency + "</Ccy>";
                    callaza_l_sBankPaymentInformation += "</DbtrAcct>";

                    callaza_l_sBankPaymentInformation += "<DbtrAgt>";
                    callaza_l_sBankPaymentInformation += "<FinInstnId>";
                    callaza_l_sTmp = System.Security.SecurityElement.Escape(callaza_l_htCALLAZA_MyBank["swift"].ToString());
                    callaza_l_sBankPaymentInformation += "<BIC>" + callaza_l_sTmp + "</BIC>";
                    callaza_l_sBankPaymentInformation += "</FinInstnId>";
                    callaza_l_sBankPaymentInformation += "</DbtrAgt>";

                    // The charge bearer is the value taken from the file's first payment row.
                    callaza_l_sBankPaymentInformation += "<ChrgBr>" + callaza_l_sChargeBear + "</ChrgBr>";

                    // The transactions go after all debtor fields, which closes the group in the
                    // element order of the schema.
                    callaza_l_sBankPaymentInformation += callaza_l_sContentTransferInformation;

                    callaza_l_sBankPaymentInformation += "</PmtInf>";

                    callaza_l_sAllPaymentInformation += callaza_l_sBankPaymentInformation;

                }

                // Parsing all PmtInf blocks at once makes any malformed transaction fail before
                // the file is opened.
                callaza_l_xmlOutputBankPaymentInformation.InnerXml = callaza_l_sAllPaymentInformation;

                callaza_l_sXmlTemplate = "<CstmrCdtTrfInitn>";
                callaza_l_sXmlTemplate += callaza_l_xmlOutputBankGroupHeader2.InnerXml;
                callaza_l_sXmlTemplate += callaza_l_xmlOutputBankPaymentInformation.InnerXml;
                callaza_l_sXmlTemplate += "</CstmrCdtTrfInitn>";

                // The whole CstmrCdtTrfInitn block is parsed once more and then becomes the
                // content of the root Document element.
                callaza_l_xmlOutputBankGroupHeader.InnerXml = callaza_l_sXmlTemplate;

                callaza_l_elmBankContainer.InnerXml = callaza_l_xmlOutputBankGroupHeader.InnerXml;

                // The writer is created only after the XML is complete. A failure while the
                // document is being built therefore leaves no file to clean up.
                callaza_l_xmlTextWriter = new System.Xml.XmlTextWriter(callaza_a_sOutputFile, System.Text.Encoding.UTF8);
                callaza_l_xmlTextWriter.Formatting = System.Xml.Formatting.Indented;
                // WriteContentTo writes the declaration and the root element, with indentation and
                // UTF-8 encoding.
                callaza_l_xmlOutputBankContainer.WriteContentTo(callaza_l_xmlTextWriter);
                callaza_l_xmlTextWriter.Flush();
                callaza_l_xmlTextWriter.Close();

                // The file is marked read-only and archive after the writer is closed.
                System.IO.File.SetAttributes(callaza_a_sOutputFile, System.IO.FileAttributes.ReadOnly | System.IO.FileAttributes.Archive);

                callaza_l_bRet = true;
            }
            catch (Exception ex)
            {
                // A file exists only if the writer was created; it is closed before the delete,
                // and errors during this cleanup are ignored.
                if (callaza_l_xmlTextWriter != null)
                {
                    try
                    {
                        callaza_l_xmlTextWriter.Close();
                        // The output path is rebuilt from path, reserved name and extension before
                        // the delete.
                        System.IO.File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch { }
                }

                try
                {
                    // For a non-empty series, the series-specific delete statement runs. Its own
                    // errors are ignored, so the original exception message is still shown.
                    if (callaza_a_sSeries != "")
                    {
                        callaza_l_sSelect = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_l_sSeriesSql);
                        CALLAZA_m_ExecSQLCommand(callaza_l_sSelect);
                    }
                }
                catch { }

                // The user sees the exception message, and the method reports failure.
                this.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");

                return callaza_l_bRet;
            }
            finally
            {
                // Runs on every exit, including the early returns, so both query tables are
                // released even when the method aborts.
                CALLAZA_m_ReleaseDataTable(callaza_l_tPLPR);
                CALLAZA_m_ReleaseDataTable(callaza_l_tSEPA);
            }

            return callaza_l_bRet;
        } 

        #endregion
    }
}
