/*
 * Builds ISO 20022 pain.001.001.03 credit-transfer XML files for one payment series, in two
 * variants that follow the same flow. Each method runs SQL templates with the escaped series
 * substituted: transaction rows go into dtPLPR, one row per due date goes into dtSepa, and a total
 * becomes the header control sum. It then reserves a file name through CALLAZA_m_GetNextFileNameDB
 * and builds the group header. For each dtSepa row it builds a PmtInf block holding the dtPLPR
 * rows with the same DueDate, concatenating markup and parsing it through document fragments. The
 * XML is written indented in UTF-8 and marked read-only; on an exception the file is deleted and a
 * series cleanup statement is run.
 */
namespace CALLAZA.BANKA
{
    using System;
    using System.Xml;         
    using System.Collections;
    using System.Data;
    using System.IO;

    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {

        /// <summary>
        /// Returns true only after the file is written and its attributes are set, and false on
        /// both early returns and on any caught exception. callaza_a_sOutputFile stays empty on the
        /// early returns but may already hold the target path when an exception is caught, so only
        /// the return value tells success.
        /// </summary>
        public bool CALLAZA_m_CreateFile_CitiBank_TX(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile) {

            bool l_bRetVal = false;
            callaza_a_sOutputFile = "";

            XmlTextWriter tw = null;

            String sSQL;
            // Doubling single quotes is the SQL escape for a quote inside a string literal, and a
            // null series is treated as the empty string.
            string sSeriesSql = (callaza_a_sSeries ?? "").Replace("'", "''");
            DataTable dtPLPR = null;
            DataTable dtSepa = null;
            int  m;
            string sTmp;
            decimal  dSepaCtrlSum;

            bool bParseZlozenka, bKuVsZlozenke;
            ArrayList aZlozenky;
            Hashtable hMyBank, hBPBank, hBPInfo;
            string sCurrency, sCharges;
            int iMaxCompanyNameLen, iMaxCompanyPartLen;
            string sCompanyName, sCompanyAddress, sCompanyCity, sCompanyCountry, sCountryCode;
            bool bCompanyHeaderDone;
            XmlDocument xmlDocument;
            string sSwift, sIBAN, sFirstExecDate, sPayDate, sXML;
            XmlElement root;
            XmlDocumentFragment xmlFragment, xmlFragment_1;
            string sPaymentIDs, sMsgID, sBatchID;

            try
            {
                m = 0;
                sTmp = "";

                // The series is substituted into every template, while the grouped flag becomes 1
                // or 0 in the transaction query only.
                sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", sSeriesSql);
                sSQL = sSQL.Replace("callaza_parameter(Grouped)", callaza_a_bGroupPayments ? "1" : "0");
                dtPLPR = CALLAZA_m_GetDataTable(sSQL);

                // dtSepa drives the outer loop below: each of its rows yields one PmtInf block, is
                // matched to transactions by DueDate, and supplies that block's CtrlSum from its
                // Amount.
                sSQL = callaza_i_sSelectSepa_01.Replace("callaza_parameter(Series)", sSeriesSql);
                dtSepa = CALLAZA_m_GetDataTable(sSQL);

                // The header control sum comes from this separate query rather than from adding up
                // the amounts written below.
                sSQL = callaza_i_sSelectSepa_02.Replace("callaza_parameter(Series)", sSeriesSql);
                dSepaCtrlSum = CALLAZA_m_ParseDecimal(CALLAZA_m_GetFirstValueFromRecord(sSQL));

                // A one-row, one-column result named ERR is treated as an error code from the
                // query. It is mapped to a localized message with %par1% turned into a line break
                // and shown, and the method returns false before any file name is reserved.
                if (dtPLPR != null && 
                    dtPLPR.Rows.Count == 1 && dtPLPR.Columns.Count == 1 &&
                    dtPLPR.Columns[0].ColumnName == "ERR"
                ) {
                    string l_sDBErrorCode = dtPLPR.Rows[0][0].ToString();
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", l_sDBErrorCode);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return l_bRetVal;
                }

                // Overwrites callaza_a_sFileName with the generated name. The batch number is then
                // taken from its last callaza_a_iLength characters, so the generated name must be
                // at least that long.
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName)) {
                    return l_bRetVal;
                }

                // zaznamenaj cislo vystupneho suboru
                sBatchID = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);

                // The batch number is the tail of the generated name: for example, name OUT0042
                // with length 4 gives 0042, which ends every MsgId, PmtInfId and InstrId below.
                // Path, name and extension are joined with no separator, so callaza_a_sPathOut
                // must already end with one.
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

                // The four JDT1 user columns are used for remittance lines only when payments are
                // not grouped and all four exist; otherwise m_GetZlozenka is never called.
                bParseZlozenka = (!callaza_a_bGroupPayments) && (m_ExistsUserColumns("JDT1", "'CALLAZA_BZPP1','CALLAZA_BZPP2','CALLAZA_BZPP3','CALLAZA_BZPP4'") == 4);
                bKuVsZlozenke = false;
                
                aZlozenky = new ArrayList();    //prazdny zoznam zlozeniek

                // Supplies the debtor side of every PmtInf block: the iban entry, with spaces
                // stripped, and the swift entry.
                hMyBank = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);

                // sCurrency and sCharges hold the local currency and SHAR until the first
                // transaction of the file is written, which overwrites both (see
                // bCompanyHeaderDone).
                sCurrency = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;
                sCharges = "SHAR";
                DateTime dtNow = DateTime.Now;
                sPayDate = dtNow.ToString("yyyy-MM-ddTHH:mm:ss");
                dtNow = DateTime.Now;
                // sMsgID has the form yyyyMMdd-HHmmss-batch. The prefixes MS-, PM- and IN- turn it
                // into the message, block and transaction ids, so these ids differ between files
                // only through the timestamp and the batch number.
                sMsgID = dtNow.ToString("yyyyMMdd-HHmmss") + "-" + sBatchID;


                string sQ = "\"";

                iMaxCompanyNameLen = 70;     // PACS.001.001.02 = 70 => XSD_MaxLenForXMLTag
                iMaxCompanyPartLen = 35;     // PACS.001.001.02 = 35 => XSD_MaxLenForXMLTag

                CALLAZA_m_GetAdminInfo("CompanyName", ref sTmp);
                sCompanyName = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(sTmp), "", false);
                // Padding to the limit before Substring keeps Substring from throwing on shorter
                // text, and Trim then drops the padding. For example, a 90-character name keeps
                // its first 70 characters, and a 20-character name stays 20 characters long.
                sCompanyName = sCompanyName.PadRight(iMaxCompanyNameLen, ' ').Substring(0, iMaxCompanyNameLen).Trim(); // tento postup sa pouziva pri spracovani zoznamov DocSerial

                CALLAZA_m_GetCompanyAddresses(out sCompanyAddress, out sCompanyCity, out sCompanyCountry, true);
                // Unlike the company name, address and city are cleaned, cut to 35 characters and
                // only then recoded, so the limit applies to the cleaned text before
                // CALLAZA_m_PrekodujRetazec.
                sCompanyAddress = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(sCompanyAddress).PadRight(iMaxCompanyPartLen, ' ').Substring(0, iMaxCompanyPartLen).Trim(), "", false);
                sCompanyCity = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(sCompanyCity).PadRight(iMaxCompanyPartLen, ' ').Substring(0, iMaxCompanyPartLen).Trim(), "", false);

                CALLAZA_m_GetAdminInfo("Country", ref sTmp);
                // This admin country code is written as Ctry for the debtor.
                sCountryCode = sTmp;

                // Stays true until the first transaction of the whole file is written. That row's
                // DocCur and Charges then fix sCurrency and sCharges for every later InstdAmt Ccy,
                // every DbtrAcct Ccy and every ChrgBr. For example, if the first row has EUR and
                // SHAR, every later block and transaction is written with EUR and SHAR, whatever
                // later rows hold.
                bCompanyHeaderDone = true;

                // vygeneruj vystupny subor
                xmlDocument = new XmlDocument();

                // The Document root carries the pain.001.001.03 default namespace, and the whole
                // body is later assigned to this element's InnerXml, so the built elements are
                // parsed within that namespace scope.
                sTmp = @"<?xml version='1.0' encoding='UTF-8'?>";
                sTmp += @"<Document xmlns='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'>";
                sTmp += "</Document>";
                
                xmlDocument.LoadXml(sTmp);

                root = xmlDocument.DocumentElement; // Document

                // Each InnerXml assignment on these fragments parses the string. Malformed markup
                // in any value therefore throws at that point and is handled by the catch block.
                xmlFragment = xmlDocument.CreateDocumentFragment();      // toto obsahuje hlavicku (vypocitavanu cast) + XMLTag

                xmlFragment_1 = xmlDocument.CreateDocumentFragment();     // hlavicka zo spracovania zoznamu DocSerial   

                sXML = "<GrpHdr>";       // SPRACOVANIE NA HUBE AS XML

                // MsgID = Message identification
                sTmp = "MS-" + sMsgID;   
                sXML += "<MsgId>" + sTmp + "-" + this._sAddonVersionNum + "N</MsgId>";

                // 2010-07-12T14:51:25
                sXML += "<CreDtTm>" + sPayDate + "</CreDtTm>";

                // Number of transactions
                sTmp = dtPLPR.Rows.Count.ToString();
                // Counts every dtPLPR row, while the PmtInf blocks include only rows whose DueDate
                // matches a dtSepa row.
                sXML += "<NbOfTxs>" + sTmp + "</NbOfTxs>";

                // Control sum 
                sTmp = CALLAZA_m_TransformNumberToString(dSepaCtrlSum, 2);
                sXML += "<CtrlSum>" + sTmp + "</CtrlSum>";

                sXML += "<InitgPty>";

                // sCompanyName was cleaned and cut above; it is written here and again as the
                // debtor name of each block.
                sXML += "<Nm>" + sCompanyName + "</Nm>";

                sXML += "</InitgPty>";

                sXML += "</GrpHdr>";

                // Parsing the header now means bad markup in the company name fails before any
                // transaction is built.
                xmlFragment_1.InnerXml = sXML;

                var xmlFragment_2_All = xmlDocument.CreateDocumentFragment();    // podfragment, obsahujuci vsetny payments (paymentsDoc)

                sPaymentIDs = "";

                // Each dtSepa row is one due date, and m numbers the blocks from 1 for PmtInfId
                // and InstrId. If dtSepa has no rows, the file holds only the group header.
                foreach (DataRow r in dtSepa.Rows)     // paymentsDoc loop 
                {
                    m++;       // number of nodes will be pre-counted and appended later, as 1st node of each DocSerial
                    var xmlFragment_2_One_DocSerial = "";

                    sFirstExecDate = r["DueDate"].ToString();
                    int iCurrentPaymentID = 0;
                    // Selects this block's transactions by comparing DueDate text, and the same
                    // text is later converted for ReqdExctnDt. A dtPLPR row whose DueDate matches
                    // no dtSepa row is written in no block.
                    DataRow[] aDocSerialRows = dtPLPR.Select("DueDate='" + sFirstExecDate + "'");
                    foreach (DataRow rr in aDocSerialRows)    // nested loop for 1 docserial
                    {
                        iCurrentPaymentID += 1;
                        // The creditor's address comes from CardCode and the creditor bank from
                        // the whole row. Both hashtables must hold the keys read below:
                        // countrycode, street and city, and swift, name and countrycode.
                        hBPInfo = CALLAZA_m_GetBPInfo(rr["CardCode"].ToString());
                        hBPBank = CALLAZA_m_GetBPBankInfo(rr);

                        sXML = "<CdtTrfTxInf>";    // <<< 1st node of <PMTINF><Document>

                        sXML += "<PmtId>";

                        // iCurrentPaymentID restarts at 1 in each block; for example, the second
                        // transaction of the third block gets InstrId IN-<sMsgID>-3-2.
                        sTmp = "IN-" + sMsgID + "-" + m.ToString() + "-" + iCurrentPaymentID.ToString();  // m = number of DocSerial, iCurrentPaymentID = number of k in n
                        sXML += $"<InstrId>{sTmp}</InstrId>";    // payment ids

                        sTmp = "";
                        // EndToEndId joins three symbols: VS from Avizo when non-empty, else from
                        // VarSym; SS from SpecSym, or the bare prefix; and KS from ConsSym cut to
                        // 4 characters. Avizo is tested untrimmed, while SpecSym and ConsSym are
                        // trimmed before their test. For example, empty Avizo, VarSym 123, blank
                        // SpecSym and ConsSym 308 give /VS0000000123/SS/KS0308.
                        if (rr["Avizo"].ToString() != "")
                        {
                            // Left-padding with zeros and then taking 10 characters keeps the
                            // first 10 of a longer value: 123456789012 becomes 1234567890, and 55
                            // becomes 0000000055.
                            sTmp += "/VS" + rr["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        else
                        {
                            sTmp += "/VS" + rr["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        if (rr["SpecSym"].ToString().Trim() != "")
                        {
                            sTmp += "/SS" + rr["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        else
                        {
                            sTmp += "/SS";
                        }
                        if (rr["ConsSym"].ToString().Trim() != "")
                        {
                            sTmp += "/KS" + rr["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
                        }
                        else
                        {
                            sTmp += "/KS";
                        }
                        sXML += "<EndToEndId>" + sTmp + "</EndToEndId>";

                        sXML += "</PmtId>";

                        sXML += "<Amt>";

                        // Instructed amount & Currency
                        if (bCompanyHeaderDone)              // mena je nic prehlada hlavickou bezencou zapojena do finalneho vystupu => no menit sa nemoze
                        {
                            sCurrency = rr["DocCur"].ToString();
                            sCharges = rr["Charges"].ToString();
                            bCompanyHeaderDone = false;
                        }
                        sXML += "<InstdAmt Ccy=" + sQ + sCurrency + sQ + ">";
                        // The amount text is parsed to a decimal and formatted with two decimals,
                        // as is every amount in the file.
                        sTmp = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(rr["Amount"].ToString()), 2);
                        sXML += sTmp + "</InstdAmt>";

                        sXML += "</Amt>";

                        // <ChrgBr> (Charges) sa zatial nejak nepouziva

                        sXML += "<CdtrAgt>";
                        sXML += "<FinInstnId>";

                        // !!! BIC = SWIFT + CountryCode
                        sSwift = hBPBank["swift"].ToString();
                        // BIC is left out when the bank has no SWIFT. The clearing member id is
                        // always written: the bank code is reduced by CALLAZA_m_GetPureBankCode
                        // and padded or cut to 4 characters, so 75 becomes 0075.
                        if (sSwift != "")
                        {
                            sXML += $"<BIC>{sSwift}</BIC>";
                        }

                        sXML += "<ClrSysMmbId>";
                        sTmp = CALLAZA_m_GetPureBankCode(rr["BankCode"].ToString()).PadLeft(4, '0').Substring(0, 4);
                        sXML += $"<MmbId>{sTmp}</MmbId>";
                        sXML += "</ClrSysMmbId>";
                        // The bank name is written only when non-empty after cleaning and
                        // recoding, while the agent's Ctry is written even when empty.
                        sTmp = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(hBPBank["name"].ToString()), "", false);
                        if (sTmp != "")
                        {
                            sXML += $"<Nm>{sTmp}</Nm>";
                        }
                        sXML += "<PstlAdr>";
                        sTmp = hBPBank["countrycode"].ToString();
                        sXML += $"<Ctry>{sTmp}</Ctry>";
                        sXML += "</PstlAdr>";

                        sXML += "</FinInstnId>";
                        sXML += "</CdtrAgt>";

                        sXML += "<Cdtr>";

                        // The creditor name uses the same 70-character cut as the company name,
                        // but here the cut happens after cleaning and before recoding.
                        sTmp = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(rr["CardName"].ToString()).PadRight(iMaxCompanyNameLen, ' ').Substring(0, iMaxCompanyNameLen).Trim(), "", false);
                        sXML += $"<Nm>{sTmp}</Nm>";

                        sXML += "<PstlAdr>";
                        // Ctry is always written, and street and city each add an AdrLine only
                        // when non-empty after cleaning and recoding.
                        sTmp = hBPInfo["countrycode"].ToString();
                        sXML += "<Ctry>" + sTmp + "</Ctry>";
                        sTmp = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(hBPInfo["street"].ToString()), "", false);
                        if (sTmp != "")
                        {
                            sXML += $"<AdrLine>{sTmp}</AdrLine>";
                        }
                        sTmp = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(hBPInfo["city"].ToString()), "", false);
                        if (sTmp != "")
                        {
                            sXML += $"<AdrLine>{sTmp}</AdrLine>";
                        }
                        sXML += "</PstlAdr>";

                        sXML += "</Cdtr>";


                        sXML += "<CdtrAcct>";
                        sXML += "<Id>";
                        sXML += "<Othr>";
                        // The creditor account goes out unchanged from the Account column as an
                        // Othr Id, with no IBAN element.
                        sTmp = rr["Account"].ToString();
                        sXML += $"<Id>{sTmp}</Id>";
                        sXML += "</Othr>";
                        sXML += "</Id>";
                        sXML += "</CdtrAcct>";

                        // <RmtInf> obsahuje (v tomto poradi): 
                        // - poznamka
                        // - VS, sposob: 
                        //   (a) buf avizo, resp. 
                        //   (b) faktura 
                        // - SS
                        // - poziadavky banky vo formata: /PREFIX/<hodnota>
                        // - ak je zadefinovany PAAR pouzivatelsky mode, sem v strukturovanej verzii sa zalozenkove udaje

                        bKuVsZlozenke = false;
                        // m_GetZlozenka must return at least four entries, because indexes 0 to 3
                        // are read. Only entries 1 to 3 decide whether the structured lines are
                        // used; entry 0 is written only alongside one of them.
                        if (bParseZlozenka)
                        {
                            aZlozenky = m_GetZlozenka(rr);
                            for (int j = 1; j < 4; j++)
                            {
                                if (aZlozenky[j].ToString() != "")
                                {
                                    bKuVsZlozenke = true;
                                    break;
                                }
                            }
                        }

                        if (bKuVsZlozenke)
                        {
                            sXML += "<RmtInf>";
                            // For example, entries A, empty, B, empty trigger on index 2 and give
                            // Ustrd A then B. Entries A, empty, empty, empty do not trigger, so
                            // the row falls back to the note and symbols.
                            for (int j = 0; j <= 3; j++)
                            {
                                if (aZlozenky[j].ToString() != "")
                                {
                                    sTmp = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(aZlozenky[j].ToString()), "", false);
                                    sXML += $"<Ustrd>{sTmp}</Ustrd>";
                                }
                            }
                            sXML += "</RmtInf>";
                        }
                        else
                        {
                            // In the fallback, the note is written when non-empty, then /EMCV/
                            // with the same VS choice as EndToEndId, then /EMCS/ with SpecSym or
                            // nothing after the prefix. So this RmtInf always has at least two
                            // Ustrd lines; for example, VarSym 123 with a blank SpecSym gives
                            // /EMCV/0000000123 and /EMCS/.
                            sXML += "<RmtInf>";

                            sTmp = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(rr["Pozn"].ToString()), "", false);
                            if (sTmp != "")
                            {
                                sXML += $"<Ustrd>{sTmp}</Ustrd>";
                            }
                            if (rr["Avizo"].ToString() != "")
                            {
                                sTmp = "/EMCV/" + rr["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                            }
                            else
                            {
                                sTmp = "/EMCV/" + rr["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                            }
                            sXML += $"<Ustrd>{sTmp}</Ustrd>";
                            if (rr["SpecSym"].ToString().Trim() != "")
                            {
                                sTmp = "/EMCS/" + rr["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                            }
                            else
                            {
                                sTmp = "/EMCS/";
                            }
                            sXML += $"<Ustrd>{sTmp}</Ustrd>";
                            sXML += "</RmtInf>";
                        }
                        sXML += "</CdtTrfTxInf>";    // >>> 1st node of <PMTINF><Document>

                        // Transactions are gathered as text and appended after the block's header
                        // fields, because CdtTrfTxInf elements come last inside PmtInf.
                        xmlFragment_2_One_DocSerial += sXML;

                    }

                    // Create PmtInf node with corresponding child nodes for SEPA IG 4.2 - postupne vytvaranie celeho payment part of DocSerial XML

                    sXML = "<PmtInf>";        // PmtInf - <<< 2nd node of <Document>

                    // For example, the third dtSepa row gives PmtInfId PM-<sMsgID>-3.
                    sTmp = "PM-" + sMsgID + "-" + m.ToString();   // m = number of nodes (nested as childs of individual DocSerials)
                    sXML += $"<PmtInfId>{sTmp}</PmtInfId>";

                    sXML += "<PmtMtd>TRF</PmtMtd>";   

                    // Number of transactions of given DocSerial
                    sTmp = aDocSerialRows.Length.ToString();
                    // NbOfTxs is the count of rows selected for this due date, while CtrlSum comes
                    // from the dtSepa row's Amount and is not the total of the InstdAmt values.
                    sXML += $"<NbOfTxs>{sTmp}</NbOfTxs>";

                    // CtrlSum of transactions of given DocSerial:  - zaciatok generovania jedneho DocSerial:
                    sTmp = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(r["Amount"].ToString()), 2); 
                    sXML += $"<CtrlSum>{sTmp}</CtrlSum>";

                    sXML += "<PmtTpInf>";
                    sXML += "<LclInstrm>";
                    // This is a fixed proprietary local-instrument code; the ZX method writes a
                    // different one.
                    sXML += "<Prtry>" + "CITI555" + "</Prtry>";
                    sXML += "</LclInstrm>";
                    sXML += "</PmtTpInf>";

                    // ReqdExectnDate
                    sTmp = CALLAZA_m_DateToSep(sFirstExecDate, "-");
                    sXML += $"<ReqdExctnDt>{sTmp}</ReqdExctnDt>";

                    // Payer
                    sXML += "<Dbtr>";
                    sXML += "<Nm>" + sCompanyName + "</Nm>";
                    // sCompanyCountry only decides whether PstlAdr appears and is never written
                    // itself; empty address or city lines are skipped.
                    if ((sCompanyAddress + sCompanyCity + sCompanyCountry) != "")
                    {
                        sXML += "<PstlAdr>";
                        sXML += "<Ctry>" + sCountryCode + "</Ctry>";
                        if (sCompanyAddress != "")
                        {
                            sXML += "<AdrLine>" + sCompanyAddress + "</AdrLine>";
                        }
                        if (sCompanyCity != "")
                        {
                            sXML += "<AdrLine>" + sCompanyCity + "</AdrLine>";
                        }
                        sXML += "</PstlAdr>";
                    }
                    sXML += "</Dbtr>";

                    // Payer Account 
                    sXML += "<DbtrAcct>";
                    sXML += "<Id>";
                    // Spaces are stripped from the debtor IBAN. Ccy holds the first transaction's
                    // currency, or the local currency if no transaction has been written yet.
                    sIBAN = hMyBank["iban"].ToString().Replace(" ", "");
                    sXML += $"<IBAN>{sIBAN}</IBAN>";
                    sXML += "</Id>";
                    sXML += "<Ccy>" + sCurrency + "</Ccy>";
                    sXML += "</DbtrAcct>";

                    // Payer bank
                    sXML += "<DbtrAgt>";
                    sXML += "<FinInstnId>";
                    sSwift = hMyBank["swift"].ToString();
                    sXML += $"<BIC>{sSwift}</BIC>";
                    sXML += "</FinInstnId>";
                    sXML += "</DbtrAgt>";

                    // Like sCurrency, sCharges is fixed by the first transaction in the file, so
                    // every block after it carries the same ChrgBr.
                    sXML += $"<ChrgBr>{sCharges}</ChrgBr>";    // % SHAR, BORNE, SLEV, CRED or DEBT 

                    sXML += xmlFragment_2_One_DocSerial;

                    sXML += "</PmtInf>";        // PmtInf - >>> 2nd node of <Document>

                    // sPaymentIDs collects the PmtInf blocks in dtSepa order.
                    sPaymentIDs += sXML;

                }

                // Every transaction's markup is parsed here, so a malformed value in any row fails
                // at this point.
                xmlFragment_2_All.InnerXml = sPaymentIDs;

                sXML = "<CstmrCdtTrfInitn>";

                sXML += xmlFragment_1.InnerXml;
                sXML += xmlFragment_2_All.InnerXml; 

                sXML += "</CstmrCdtTrfInitn>";

                xmlFragment.InnerXml = sXML;
                // Assigning to the root's InnerXml parses the body inside Document, replacing its
                // empty content.
                root.InnerXml = xmlFragment.InnerXml;

                // XmlTextWriter creates or overwrites the target file. From here tw is non-null,
                // and the catch block relies on that to know a file may exist to delete.
                tw = new XmlTextWriter(callaza_a_sOutputFile, System.Text.Encoding.UTF8);
                tw.Formatting = Formatting.Indented;
                // WriteContentTo writes the document's child nodes, namely the XML declaration
                // from LoadXml and the Document element.
                xmlDocument.WriteContentTo(tw);
                tw.Flush();
                tw.Close();

                // This runs only after the writer is closed; if it throws, the catch block deletes
                // the written file.
                File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);  // Auto-Archive + read-only po XML

                l_bRetVal = true;
            }
            catch (Exception err)
            {
                // Closes the writer if one was opened and deletes the file, ignoring errors in
                // either step. callaza_a_sOutputFile is reassigned to the same computed path.
                if (tw != null)
                {
                    try
                    {
                        tw.Close();
                        File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch { }

                }
                try
                {
                    // A null series also passes this test, and then the empty sSeriesSql is
                    // substituted. This template's placeholder is callaza_parameter without the
                    // (Series) suffix.
                    if (callaza_a_sSeries != "")
                    {
                        sSQL = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", sSeriesSql);
                        CALLAZA_m_ExecSQLCommand(sSQL);
                    }
                }
                catch { }
                // The raw exception text is shown after both cleanup attempts, and the method then
                // returns false.
                CALLAZA_p_SboApplication.MessageBox(err.Message, 1, "", "", "");
            }
            finally
            {
                // Runs on every exit, including both early returns, so the tables fetched before
                // an ERR result or a naming failure are still released.
                CALLAZA_m_ReleaseDataTable(dtPLPR);
                CALLAZA_m_ReleaseDataTable(dtSepa);
            }

            return l_bRetVal;
        }




        /// <summary>
        /// Follows the TX method's flow but differs in what it writes. Each transaction carries its
        /// own currency and ChrgBr, and the creditor agent holds only a BIC, even when empty. The
        /// creditor holds only a name, and the creditor account Id comes from the IBAN column.
        /// PmtInf has no NbOfTxs or CtrlSum, the debtor account is an Othr Id without Ccy, and the
        /// local-instrument code differs.
        /// </summary>
        public bool CALLAZA_m_CreateFile_CitiBank_ZX(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile) {

            bool l_bRetVal = false;
            callaza_a_sOutputFile = "";

            XmlTextWriter tw = null;

            String sSQL;
            // Quotes are doubled as in the TX method, and the same three templates and
            // placeholders follow.
            string sSeriesSql = (callaza_a_sSeries ?? "").Replace("'", "''");
            DataTable dtPLPR = null;
            DataTable dtSepa = null;
            int  m;
            string sTmp;
            decimal  dSepaCtrlSum;

            bool bParseZlozenka, bKuVsZlozenke;
            ArrayList aZlozenky;
            Hashtable hMyBank, hBPBank, hBPInfo;
            string sCurrency, sCharges;
            int iMaxCompanyNameLen, iMaxCompanyPartLen;
            string sCompanyName, sCompanyAddress, sCompanyCity, sCompanyCountry, sCountryCode;

            XmlDocument xmlDocument;
            string sSwift, sIBAN, sFirstExecDate, sPayDate, sXML;
            XmlElement root;
            XmlDocumentFragment xmlFragment, xmlFragment_1;
            string sPaymentIDs, sMsgID, sBatchID;

            try
            {
                m = 0;
                sTmp = "";

                sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", sSeriesSql);
                sSQL = sSQL.Replace("callaza_parameter(Grouped)", callaza_a_bGroupPayments ? "1" : "0");
                dtPLPR = CALLAZA_m_GetDataTable(sSQL);

                sSQL = callaza_i_sSelectSepa_01.Replace("callaza_parameter(Series)", sSeriesSql);
                dtSepa = CALLAZA_m_GetDataTable(sSQL);

                sSQL = callaza_i_sSelectSepa_02.Replace("callaza_parameter(Series)", sSeriesSql);
                dSepaCtrlSum = CALLAZA_m_ParseDecimal(CALLAZA_m_GetFirstValueFromRecord(sSQL));

                // This is the same ERR-row check: the error code is mapped to a message and the
                // method returns false with an empty output path.
                if (dtPLPR != null && 
                    dtPLPR.Rows.Count == 1 && dtPLPR.Columns.Count == 1 &&
                    dtPLPR.Columns[0].ColumnName == "ERR"
                ) {
                    string l_sDBErrorCode = dtPLPR.Rows[0][0].ToString();
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", l_sDBErrorCode);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return l_bRetVal;
                }

                // Replaces callaza_a_sFileName with the generated name. Its last callaza_a_iLength
                // characters become the batch number.
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName)) {
                    return l_bRetVal;
                }

                // zaznamenaj cislo vystupneho suboru
                sBatchID = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);

                // For example, generated name OUT0007 with length 4 gives batch 0007. A length
                // larger than the generated name makes Substring throw, which the catch block
                // handles. The path must end with a separator, because the parts are joined
                // directly.
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

                // Structured remittance lines are possible only for ungrouped payments when all
                // four JDT1 user columns exist.
                bParseZlozenka = (!callaza_a_bGroupPayments) && (m_ExistsUserColumns("JDT1", "'CALLAZA_BZPP1','CALLAZA_BZPP2','CALLAZA_BZPP3','CALLAZA_BZPP4'") == 4);
                bKuVsZlozenke = false;
                
                aZlozenky = new ArrayList();    //prazdny zoznam zlozeniek

                // Supplies the debtor IBAN and SWIFT written in every PmtInf block.
                hMyBank = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);

                // sQ wraps the Ccy attribute value in double quotes.
                string sQ = "\"";

                iMaxCompanyNameLen = 70;     // PACS.001.001.02 = 70 => XSD_MaxLenForXMLTag
                iMaxCompanyPartLen = 35;     // PACS.001.001.02 = 35 => XSD_MaxLenForXMLTag

                CALLAZA_m_GetAdminInfo("CompanyName", ref sTmp);
                sCompanyName = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(sTmp), "", false);
                // For example, a 90-character name keeps its first 70 characters; padding first
                // keeps Substring valid for shorter names.
                sCompanyName = sCompanyName.PadRight(iMaxCompanyNameLen, ' ').Substring(0, iMaxCompanyNameLen).Trim(); // tento postup sa pouziva pri spracovani zoznamov DocSerial

                CALLAZA_m_GetCompanyAddresses(out sCompanyAddress, out sCompanyCity, out sCompanyCountry, true);
                sCompanyAddress = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(sCompanyAddress).PadRight(iMaxCompanyPartLen, ' ').Substring(0, iMaxCompanyPartLen).Trim(), "", false);
                sCompanyCity = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(sCompanyCity).PadRight(iMaxCompanyPartLen, ' ').Substring(0, iMaxCompanyPartLen).Trim(), "", false);

                CALLAZA_m_GetAdminInfo("Country", ref sTmp);
                // Written as the debtor's Ctry in each PmtInf block.
                sCountryCode = sTmp;

                DateTime dtNow = DateTime.Now;
                sPayDate = dtNow.ToString("yyyy-MM-ddTHH:mm:ss");

                dtNow = DateTime.Now;
                // sMsgID ends with the batch number and feeds the MS-, PM- and IN- ids.
                sMsgID = dtNow.ToString("yyyyMMdd-HHmmss") + "-" + sBatchID;

                // vygeneruj vystupny subor
                xmlDocument = new XmlDocument();

                sTmp = @"<?xml version='1.0' encoding='UTF-8'?>";
                // Here the xsi prefix is bound to the pain.001.001.03 namespace rather than to the
                // XML Schema instance namespace used by the TX method; no element below uses the
                // prefix.
                sTmp += @"<Document xmlns='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03' xmlns:xsi='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03'>";
                sTmp += "</Document>";
                
                xmlDocument.LoadXml(sTmp);

                root = xmlDocument.DocumentElement; // Document

                xmlFragment = xmlDocument.CreateDocumentFragment();      // toto obsahuje hlavicku (vypocitavanu cast) + XMLTag

                xmlFragment_1 = xmlDocument.CreateDocumentFragment();     // hlavicka zo spracovania zoznamu DocSerial   

                sXML = "<GrpHdr>";       // SPRACOVANIE NA HUBE AS XML

                // MsgID = Message identification
                sTmp = "MS-" + sMsgID;   
                sXML += "<MsgId>" + sTmp + "-" + this._sAddonVersionNum + "N</MsgId>";

                // 2010-07-12T14:51:25
                sXML += "<CreDtTm>" + sPayDate + "</CreDtTm>";

                // Number of transactions
                sTmp = dtPLPR.Rows.Count.ToString();
                // Counts every dtPLPR row, while the blocks include only rows matching a dtSepa
                // DueDate.
                sXML += "<NbOfTxs>" + sTmp + "</NbOfTxs>";

                // Control sum 
                sTmp = CALLAZA_m_TransformNumberToString(dSepaCtrlSum, 2);
                // Taken from the separate sum query and formatted with two decimals.
                sXML += "<CtrlSum>" + sTmp + "</CtrlSum>";

                sXML += "<InitgPty>";

                sXML += "<Nm>" + sCompanyName + "</Nm>";

                sXML += "</InitgPty>";

                sXML += "</GrpHdr>";

                // Parsing the header here fails early on malformed markup, before any transaction
                // is built.
                xmlFragment_1.InnerXml = sXML;

                var xmlFragment_2_All = xmlDocument.CreateDocumentFragment(); // podfragment, obsahujuci vsetky payments (paymentsDoc)

                sPaymentIDs = "";

                // There is one PmtInf block per dtSepa row, and m numbers the blocks from 1.
                foreach (DataRow r in dtSepa.Rows)     // paymentsDoc loop 
                {
                    m++;       // number of nodes will be pre-counted and appended later, as 1st node of each DocSerial
                    var xmlFragment_2_One_DocSerial = "";
                    
                    sFirstExecDate = r["DueDate"].ToString();
                    int iCurrentPaymentID = 0;
                    // Rows are matched by DueDate text. This variant writes no per-block count, so
                    // the selected rows are not kept.
                    foreach (DataRow rr in dtPLPR.Select("DueDate='" + sFirstExecDate + "'"))    // nested loop for 1 docserial
                    {
                        iCurrentPaymentID += 1;
                        hBPInfo = CALLAZA_m_GetBPInfo(rr["CardCode"].ToString());
                        hBPBank = CALLAZA_m_GetBPBankInfo(rr);

                        sXML = "<CdtTrfTxInf>";    // 1st node of <Document>

                        sXML += "<PmtId>";

                        // For example, the first transaction of the second block gets
                        // IN-<sMsgID>-2-1.
                        sTmp = "IN-" + sMsgID + "-" + m.ToString() + "-" + iCurrentPaymentID.ToString();  // m = number of DocSerial, iCurrentPaymentID = number of k in n
                        sXML += $"<InstrId>{sTmp}</InstrId>"; // payment ids

                        sTmp = "";
                        // The symbols follow the TX rules: VS comes from Avizo or VarSym, SS from
                        // SpecSym and KS from ConsSym, zero-padded and cut to 10, 10 and 4
                        // characters.
                        if (rr["Avizo"].ToString() != "")
                        {
                            sTmp += "/VS" + rr["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        else
                        {
                            sTmp += "/VS" + rr["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        if (rr["SpecSym"].ToString().Trim() != "")
                        {
                            sTmp += "/SS" + rr["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        else
                        {
                            sTmp += "/SS";
                        }
                        if (rr["ConsSym"].ToString().Trim() != "")
                        {
                            sTmp += "/KS" + rr["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
                        }
                        else
                        {
                            sTmp += "/KS";
                        }

                        sXML += "<EndToEndId>" + sTmp + "</EndToEndId>";

                        sXML += "</PmtId>";

                        sXML += "<Amt>";

                        // Instructed amount & Currency
                        sCurrency = rr["DocCur"].ToString();
                        // Currency is read from each row, so transactions within one block can
                        // carry different Ccy values.
                        sXML += $"<InstdAmt Ccy={sQ}{sCurrency}{sQ}>";

                        sTmp = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(rr["Amount"].ToString()), 2);
                        sXML += sTmp + "</InstdAmt>";

                        sXML += "</Amt>";

                        // Unlike the TX method, ChrgBr is written for each transaction, right
                        // after Amt, and not once per block.
                        sCharges = rr["Charges"].ToString();
                        sXML += $"<ChrgBr>{sCharges}</ChrgBr>";    // % SHAR, BORNE, SLEV, CRED or DEBT 

                        sXML += "<CdtrAgt>";
                        sXML += "<FinInstnId>";
                        // !!! BIC = SWIFT + CountryCode
                        sSwift = hBPBank["swift"].ToString();
                        // The BIC element is written even when the bank's swift entry is empty.
                        sXML += $"<BIC>{sSwift}</BIC>";
                        sXML += "</FinInstnId>";
                        sXML += "</CdtrAgt>";

                        sXML += "<Cdtr>";
                        // The creditor name is cut to 70 characters after cleaning and before
                        // recoding, and this variant writes no creditor address.
                        sTmp = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(rr["CardName"].ToString()).PadRight(iMaxCompanyNameLen, ' ').Substring(0, iMaxCompanyNameLen).Trim(), "", false);
                        sXML += $"<Nm>{sTmp}</Nm>";
                        sXML += "</Cdtr>";

                        sXML += "<CdtrAcct>";
                        sXML += "<Id>";
                        sXML += "<Othr>";
                        // The IBAN column's value goes inside Othr as an Id, not as an IBAN
                        // element.
                        sTmp = rr["IBAN"].ToString();
                        sXML += $"<Id>{sTmp}</Id>";
                        sXML += "</Othr>";
                        sXML += "</Id>";
                        sXML += "</CdtrAcct>";

                        // <RmtInf> obsahuje (v tomto poradi): 
                        // - poznamka
                        // - VS, sposob: 
                        //   (a) buf avizo, resp. 
                        //   (b) faktura 
                        // - SS
                        // - poziadavky banky vo formata: /PREFIX/<hodnota>
                        // - ak je zadefinovany PAAR pouzivatelsky mode, sem v strukturovanej verzii sa zalozenkove udaje

                        bKuVsZlozenke = false;
                        // m_GetZlozenka must return at least four entries. Only entries 1 to 3
                        // decide whether the structured lines replace the fallback, and entry 0 is
                        // then written too.
                        if (bParseZlozenka)
                        {
                            aZlozenky = m_GetZlozenka(rr);
                            for (int j = 1; j < 4; j++)
                            {
                                if (aZlozenky[j].ToString() != "")
                                {
                                    bKuVsZlozenke = true;
                                    break;
                                }
                            }
                        }

                        if (bKuVsZlozenke)
                        {
                            sXML += "<RmtInf>";
                            // Only non-empty entries produce an Ustrd line, and each is cleaned
                            // and recoded first.
                            for (int j = 0; j <= 3; j++)
                            {
                                if (aZlozenky[j].ToString() != "")
                                {
                                    sTmp = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(aZlozenky[j].ToString()), "", false);
                                    sXML += $"<Ustrd>{sTmp}</Ustrd>";
                                }
                            }
                            sXML += "</RmtInf>";
                        }
                        else
                        {
                            // In the fallback, the note is written if present, then /EMCV/ with
                            // the VS value and /EMCS/ with SpecSym or an empty suffix; for
                            // example, Avizo 55 gives /EMCV/0000000055.
                            sXML += "<RmtInf>";

                            sTmp = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(rr["Pozn"].ToString()), "", false);
                            if (sTmp != "")
                            {
                                sXML += $"<Ustrd>{sTmp}</Ustrd>";
                            }
                            if (rr["Avizo"].ToString() != "")
                            {
                                sTmp = "/EMCV/" + rr["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                            }
                            else
                            {
                                sTmp = "/EMCV/" + rr["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                            }
                            sXML += $"<Ustrd>{sTmp}</Ustrd>";
                            if (rr["SpecSym"].ToString().Trim() != "")
                            {
                                sTmp = "/EMCS/" + rr["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                            }
                            else
                            {
                                sTmp = "/EMCS/";
                            }
                            sXML += $"<Ustrd>{sTmp}</Ustrd>";
                            sXML += "</RmtInf>";
                        }
                        sXML += "</CdtTrfTxInf>";

                        // Transactions are collected as text and appended after the block's debtor
                        // fields.
                        xmlFragment_2_One_DocSerial += sXML;

                    }

                    // Create PmtInf node with corresponding child nodes for SEPA IG 4.2 - postupne vytvaranie celeho payment part of DocSerial XML

                    sXML = "<PmtInf>";        // PmtInf - <<< 2nd node of <Document> for SPLNOMOC

                    // For example, the second dtSepa row gives PM-<sMsgID>-2.
                    sTmp = "PM-" + sMsgID + "-" + m.ToString();     // m = number of nodes (nested as childs of individual DocSerials)
                    sXML += $"<PmtInfId>{sTmp}</PmtInfId>";
                    sXML += "<PmtMtd>TRF</PmtMtd>";

                    sXML += "<PmtTpInf>";
                    sXML += "<LclInstrm>";
                    // This is the fixed proprietary local-instrument code for this variant.
                    sXML += "<Prtry>" + "CITI574" + "</Prtry>";
                    sXML += "</LclInstrm>";
                    sXML += "</PmtTpInf>";

                    // ReqdExectnDate
                    sTmp = CALLAZA_m_DateToSep(sFirstExecDate, "-");
                    sXML += $"<ReqdExctnDt>{sTmp}</ReqdExctnDt>";

                    // Payer
                    sXML += "<Dbtr>";
                    sXML += "<Nm>" + sCompanyName + "</Nm>";
                    // PstlAdr appears when address, city or company country is non-empty, and its
                    // Ctry is sCountryCode.
                    if ((sCompanyAddress + sCompanyCity + sCompanyCountry) != "")
                    {
                        sXML += "<PstlAdr>";
                        sXML += "<Ctry>" + sCountryCode + "</Ctry>";
                        if (sCompanyAddress != "")
                        {
                            sXML += "<AdrLine>" + sCompanyAddress + "</AdrLine>";
                        }
                        if (sCompanyCity != "")
                        {
                            sXML += "<AdrLine>" + sCompanyCity + "</AdrLine>";
                        }
                        sXML += "</PstlAdr>";
                    }
                    sXML += "</Dbtr>";

                    // Payer Account 
                    sXML += "<DbtrAcct>";
                    sXML += "<Id>";
                    sXML += "<Othr>";
                    // Spaces are removed from the debtor IBAN, which is written as an Othr Id with
                    // no Ccy element.
                    sIBAN = hMyBank["iban"].ToString().Replace(" ", "");
                    sXML += $"<Id>{sIBAN}</Id>";
                    sXML += "</Othr>";
                    sXML += "</Id>";
                    sXML += "</DbtrAcct>";

                    // Payer bank
                    sXML += "<DbtrAgt>";
                    sXML += "<FinInstnId>";
                    sSwift = hMyBank["swift"].ToString();
                    sXML += $"<BIC>{sSwift}</BIC>";
                    sXML += "</FinInstnId>";
                    sXML += "</DbtrAgt>";

                    // An empty selection for this due date leaves a PmtInf with no CdtTrfTxInf.
                    sXML += xmlFragment_2_One_DocSerial;

                    sXML += "</PmtInf>";        // PmtInf - >>> 2nd node of <Document>

                    sPaymentIDs += sXML;

                }


                // All PmtInf blocks are parsed together here, so a malformed value in any
                // transaction fails at this point.
                xmlFragment_2_All.InnerXml = sPaymentIDs;

                sXML = "<CstmrCdtTrfInitn>";

                sXML += xmlFragment_1.InnerXml;
                sXML += xmlFragment_2_All.InnerXml; 

                sXML += "</CstmrCdtTrfInitn>";

                xmlFragment.InnerXml = sXML;
                // The body is parsed inside the Document element, within its default namespace
                // scope.
                root.InnerXml = xmlFragment.InnerXml;

                // Opening the writer makes tw non-null, which lets the catch block delete the
                // file.
                tw = new XmlTextWriter(callaza_a_sOutputFile, System.Text.Encoding.UTF8);
                tw.Formatting = Formatting.Indented;
                xmlDocument.WriteContentTo(tw);
                tw.Flush();
                tw.Close();

                // Read-only and archive are set only after a successful write and close.
                File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);  // Auto-Archive + read-only po XML

                l_bRetVal = true;
            }
            catch (Exception err)
            {
                // Failure cleanup matches the TX method: the writer is closed and the file
                // deleted, with errors ignored.
                if (tw != null)
                {
                    try
                    {
                        tw.Close();
                        File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch { }

                }
                try
                {
                    // A null series also runs the cleanup, with an empty value substituted for
                    // callaza_parameter.
                    if (callaza_a_sSeries != "")
                    {
                        sSQL = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", sSeriesSql);
                        CALLAZA_m_ExecSQLCommand(sSQL);
                    }
                }
                catch { }
                // Shows the exception text, and the method then returns false.
                CALLAZA_p_SboApplication.MessageBox(err.Message, 1, "", "", "");
            }
            finally
            {
                // Releases both tables on every exit path, including the early returns.
                CALLAZA_m_ReleaseDataTable(dtPLPR);
                CALLAZA_m_ReleaseDataTable(dtSepa);
            }

            return l_bRetVal;
        }







    }
}
