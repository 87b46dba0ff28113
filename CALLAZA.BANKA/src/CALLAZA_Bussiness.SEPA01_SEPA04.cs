/*
 * Builds a SEPA credit transfer file in the ISO 20022 pain.001.001.03 XML format from the
 * remittance payments stored under one series, and writes it to disk as a read-only file. Both
 * methods follow the same path. They run three queries: transaction rows, one row per payment
 * group, and the control sum. They then stop on an error sentinel row, reserve a file name, gather
 * the company's name, address and bank, and build the group header. Next they add one PmtInf block
 * per group with its matching transactions nested inside, and parse and write the document. The
 * SEPA04 variant differs in a few ways: structured postal addresses for creditor and debtor, a
 * fixed initiating-party id, a fixed EUR debtor account currency, and no /SS segment in the
 * end-to-end id. On any exception, each method deletes the partial file, removes the series'
 * temporary records and shows the error text.
 */
using System;
using System.Data;
using DataTable = System.Data.DataTable;
using System.Data.SqlClient;
using System.Xml;
using System.Collections;
using System.Net.Mail;
using System.Text;
using System.IO;
using System.Linq;
using CALLAZA.Base;
using SAPbobsCOM;
using SAPbouiCOM;
using CrystalDecisions.CrystalReports.Engine;


namespace CALLAZA.BANKA
{
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        /// <summary>
        /// Returns true only after the file has been written and marked read-only. Every early exit
        /// returns false. The file-name parameter is overwritten with the name reserved by
        /// CALLAZA_m_GetNextFileNameDB, and the output parameter receives path + that name +
        /// extension.
        /// </summary>
        public Boolean CALLAZA_m_CreateFile_SEPA01(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt,
    int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            Boolean ret = false;
            // The out parameter must be assigned before any early return; an empty value tells the
            // caller that no file name was reserved.
            callaza_a_sOutputFile = "";
     
            XmlTextWriter xmlWriter = null;
            string sSQL;
            DataTable rsPayments2Process = null;
            DataTable rsPayments = null;

            int i = 0;
            string sDueDate, BPCode, BPName;
            decimal SumHlavicka;
            // The Hashtables are read with string keys such as "iban", "swift", "acctname" and
            // "BNBU". A missing key returns null, and the following ToString throws into the catch
            // block.
            Hashtable oCompanyBank, oBPBank, oBPInfo;
            // Wraps the Ccy attribute value of InstdAmt in double quotes.
            string sQuotation = "\"";

            // Names and address lines are cut with PadRight(n).Substring(0, n).Trim(). Padding
            // first keeps Substring from throwing on short text, so "ABC" stays "ABC" while a
            // 50-character street keeps its first 35 characters.
            int maxlen35 = 35;
            int maxlen70 = 70;
            string tmpstr;

            try
            {
                // i numbers the payment groups from 1 and goes into both PmtInfId and InstrId.
                i = 0; // index pre vety platby
                BPName = "";

                // The placeholders are filled by plain text substitution; the grouping flag
                // becomes the literal 1 or 0.
                sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                sSQL = sSQL.Replace("callaza_parameter(Grouped)", callaza_a_bGroupPayments ? "1" : "0");
                // One row per transaction, filtered by DueDate in the inner loop. Its total row
                // count also becomes NbOfTxs.
                rsPayments2Process = CALLAZA_m_GetDataTable(sSQL);

               
                // --------------------------------------------
                sSQL = callaza_i_sSelectSepa_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                // One row per payment group; each row must carry the DueDate and InstP columns
                // used in the outer loop.
                rsPayments = CALLAZA_m_GetDataTable(sSQL); // udaje o jednotlivych platbach

                // vypocitaj sumu pre realnu hodnotu v hlavicke
                sSQL = callaza_i_sSelectSepa_02.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                // The first value of the third query is parsed as a decimal and becomes CtrlSum,
                // formatted with 2 decimals.
                SumHlavicka = CALLAZA_m_ParseDecimal(CALLAZA_m_GetFirstValueFromRecord(sSQL));

                // sa predpoklada samostatne vykonanie prikazu 'Refresh Remittance Payments' a nasledny export
                if (rsPayments2Process != null && rsPayments2Process.Rows.Count == 1 && rsPayments2Process.Columns.Count == 1 && rsPayments2Process.Columns[0].ColumnName == "ERR")
                {
                    // the error message key is in the only cell
                    string sKey = rsPayments2Process.Rows[0][0].ToString();
                    // When the first query returns a single ERR cell, that cell is a message key
                    // looked up under "CALLAZA_SP". This exit happens before any file or
                    // temporary-record cleanup, and the finally block still releases the tables.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", sKey);
                    // %par1% in the message text is turned into a line break before it is shown.
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return ret;
                }

                // Reserves the next file name and writes it back into the file-name parameter. If
                // no name can be reserved, no file is written and the method returns false.
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
                {
                    return ret;
                }

                // temp file name 
                string tempStr = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
                // No separator is inserted here, so the path must already end with one and the
                // extension must carry its own dot. Just above, tempStr takes the last iLength
                // characters of the reserved name, so a name of "SEPA000123" with length 6 gives
                // "000123".
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

                // my bank
                oCompanyBank = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);
                // BPName is reused as a scratch buffer for the admin values CompanyName, Country
                // and AdditionalIdNumber.
                CALLAZA_m_GetAdminInfo("CompanyName", ref BPName);
                // The name is cleaned for XML, re-encoded by CALLAZA_m_PrekodujRetazec, then cut
                // to 70 characters.
                tmpstr = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(BPName), "", false);
                string CompanyName = tmpstr.PadRight(maxlen70, ' ').Substring(0, maxlen70).Trim();
                // Only the first two address lines are cleaned and cut to 35 characters. The third
                // line is used only in the emptiness tests below.
                CALLAZA_m_GetCompanyAddresses(out string sAdrLine1, out string sAdrLine2, out string sAdrLine3, true);
                sAdrLine1 = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(sAdrLine1).PadRight(maxlen35, ' ').Substring(0, maxlen35).Trim(), "", false);
                sAdrLine2 = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(sAdrLine2).PadRight(maxlen35, ' ').Substring(0, maxlen35).Trim(), "", false);
                // Here the country value is used as returned, without cleaning or re-encoding.
                CALLAZA_m_GetAdminInfo("Country", ref BPName);
                string Country = BPName;
                
                DateTime datum;
                datum = DateTime.Now;
                // tsStart is local time in ISO form with seconds and no zone offset, used for
                // CreDtTm.
                string tsStart = datum.ToString("yyyy-MM-ddTHH:mm:ss");
                datum = DateTime.Now;
                
               
                // tsStart2 is a compact timestamp followed by the file-name suffix. It is the
                // shared stem of MsgId, PmtInfId and InstrId, so ids in one file differ only by
                // their counters.
                string tsStart2 = datum.ToString("yyyyMMdd-HHmmss") + "-" + tempStr;

                // xml file
                XmlDocument xmlDoc = new XmlDocument();

                // The skeleton declares UTF-8 and the pain.001.001.03 default namespace on
                // Document. Every later element is built as text and parsed into this document.
                tmpstr = "<?xml version='1.0' encoding='UTF-8'?>" +
                    "<Document xmlns='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03' " +
                        "xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' " +
                        "xsi:schemaLocation='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03 pain.001.001.03.xsd'>" +
                    "</Document>";
                // LoadXml replaces any content, leaving an empty Document element with the
                // namespace declarations.
                xmlDoc.LoadXml(tmpstr);

                // root element <Document>
                XmlElement root = xmlDoc.DocumentElement;

                // create root element <CstmrCdtTrfInitn>
                XmlDocumentFragment CstmrCdtTrfInitn = xmlDoc.CreateDocumentFragment();

                // pripravime si GraphHdr
                XmlDocumentFragment GrpHdr = xmlDoc.CreateDocumentFragment();
                // MsgId is "MS-" + stem + "-" + _sAddonVersionNum + "N". NbOfTxs counts all rows
                // of the first query, including rows whose DueDate matches no group row.
                tmpstr = "<GrpHdr>" +
                            "<MsgId>" + "MS-" + tsStart2 + "-" + _sAddonVersionNum + "N" + "</MsgId>" +
                            "<CreDtTm>" + tsStart + "</CreDtTm>" +
                            "<NbOfTxs>" + rsPayments2Process.Rows.Count + "</NbOfTxs>" +
                            "<CtrlSum>" + CALLAZA_m_TransformNumberToString(SumHlavicka, 2) + "</CtrlSum>" +
                            "<InitgPty>" +
                                "<Nm>" + CompanyName + "</Nm>";

                // PstlAdr is written only if at least one of the three lines has text. Ctry comes
                // first, then up to two AdrLine elements.
                if (sAdrLine1 + sAdrLine2 + sAdrLine3 != "")
                {
                    tmpstr += "<PstlAdr>" +
                              "<Ctry>" + Country + "</Ctry>";

                    if (sAdrLine1 != "")
                    {
                        tmpstr += "<AdrLine>" + sAdrLine1 + "</AdrLine>";
                    }

                    if (sAdrLine2 != "")
                    {
                        tmpstr += "<AdrLine>" + sAdrLine2 + "</AdrLine>";
                    }

                    tmpstr += "</PstlAdr>";
                }

                // The initiating party is identified under OrgId/Othr.
                tmpstr += "<Id>" +
                            "<OrgId>" +
                                "<Othr>";

                // BPName is read again as scratch, this time holding the additional id number.
                CALLAZA_m_GetAdminInfo("AdditionalIdNumber", ref BPName);
                string sAdditionalIdNumber = BPName;

                // Spaces are removed, then the value is padded with leading zeros and cut to 10
                // characters. So "12 345" becomes "0000012345", and a 12-character value keeps its
                // first 10 characters.
                sAdditionalIdNumber = sAdditionalIdNumber.Replace(" ", "").PadLeft(10, '0').Substring(0, 10); 

                tmpstr += "<Id>" + sAdditionalIdNumber + "</Id>";

                tmpstr +=       "</Othr>" +
                            "</OrgId>" +
                        "</Id>" +
                       "</InitgPty>" +
                "</GrpHdr>";
                // Values are concatenated into the markup as text. Any character that the cleaning
                // helpers leave unescaped makes this parse throw into the catch block.
                GrpHdr.InnerXml = tmpstr;

                XmlDocumentFragment DocPmtInf = xmlDoc.CreateDocumentFragment();
                // All PmtInf blocks are collected as one string and parsed once after the loop.
                string xmldocpmtinf = "";


                // Each group row produces one PmtInf block holding the transactions that share its
                // DueDate.
                foreach (DataRow TPay in rsPayments.Rows)
                {
                    i = i + 1;
                    string xmldoctxs = "";
                    // The DueDate text is placed inside a quoted DataTable.Select filter, so the
                    // two queries' DueDate values must match through that filter.
                    sDueDate = TPay["DueDate"].ToString();
                    // CntTPay restarts at 0 for every group, so transaction numbers are only
                    // unique together with i.
                    int CntTPay = 0;
                    foreach (DataRow PayD in rsPayments2Process.Select("DueDate='" + sDueDate + "'"))
                    {
                        CntTPay = CntTPay + 1;
                        // Business partner data keyed by CardCode; only BNBU is read here.
                        oBPInfo = CALLAZA_m_GetBPInfo(PayD["CardCode"].ToString());

                        // The creditor bank data is taken from the transaction row and supplies
                        // swift and acctname.
                        oBPBank = CALLAZA_m_GetBPBankInfo(PayD);

                        // Payment Transaction Information
                        tmpstr = "<CdtTrfTxInf>";

                        tmpstr += "<PmtId>";

                        // For the third transaction of the second group, the id ends with "-2-3"
                        // after the shared stem.
                        tmpstr += "<InstrId>" + "IN-" + tsStart2 + "-" + i + "-" + CntTPay + "</InstrId>";

                        // The end-to-end id is built from symbol segments. For example, Avizo "",
                        // VarSym "123", SpecSym "" and ConsSym "8" give "/VS0000000123/SS/KS0008".
                        BPCode = "";
                        if (PayD["Avizo"].ToString() != "")
                        {
                            // A non-empty Avizo takes precedence over VarSym. PadLeft then
                            // Substring keeps the first 10 characters, so "12345678901" becomes
                            // "1234567890".
                            BPCode = BPCode + "/VS" + PayD["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        else
                        {
                            BPCode = BPCode + "/VS" + PayD["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }

                        // A blank SpecSym still writes the bare "/SS" marker, so the segment order
                        // stays fixed.
                        if (PayD["SpecSym"].ToString().Trim() != "")
                        {
                            BPCode = BPCode + "/SS" + PayD["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        else
                        {
                            BPCode = BPCode + "/SS";
                        }

                        if (PayD["ConsSym"].ToString().Trim() != "")
                        {
                            // The constant symbol is cut to 4 characters, for example "8" becomes
                            // "0008".
                            BPCode = BPCode + "/KS" + PayD["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
                        }
                        else
                        {
                            BPCode = BPCode + "/KS";
                        }

                        tmpstr += "<EndToEndId>" + BPCode + "</EndToEndId>";

                        tmpstr += "</PmtId>";

                        // The currency comes from DocCur. The amount is parsed and re-formatted
                        // with exactly 2 decimals.
                        tmpstr += "<Amt>" +
                                    "<InstdAmt Ccy=" + sQuotation + PayD["DocCur"].ToString() + sQuotation + ">" +
                                    CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(PayD["Amount"].ToString()), 2) + "</InstdAmt>" +
                                  "</Amt>";

                        // ChrgBr is copied as stored in the Charges column, and the creditor BIC
                        // comes from the partner bank's swift value.
                        tmpstr += "<ChrgBr>" + PayD["Charges"].ToString() + "</ChrgBr>" +
                                  "<CdtrAgt>" +
                                    "<FinInstnId>" +
                                        "<BIC>" + oBPBank["swift"].ToString() + "</BIC>" +
                                    "</FinInstnId>" +
                                  "</CdtrAgt>";

                        // When the partner's BNBU flag is "Y" (any case), the bank account name is
                        // used as the creditor name; otherwise the card name is used.
                        if (oBPInfo["BNBU"].ToString().ToUpper() == "Y")
                        {
                            BPName = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML2(oBPBank["acctname"].ToString()).PadRight(maxlen70, ' ').Substring(0, maxlen70).Trim(), "", false);
                        }
                        else
                        {
                            BPName = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML2(PayD["CardName"].ToString()).PadRight(maxlen70, ' ').Substring(0, maxlen70).Trim(), "", false);
                        }

                        // Spaces are removed from the creditor IBAN.
                        tmpstr += "<Cdtr>" +
                                    "<Nm>" + BPName + "</Nm>" +
                                  "</Cdtr>" +
                                  "<CdtrAcct>" +
                                    "<Id>" +
                                        "<IBAN>" + PayD["IBAN"].ToString().Replace(" ", "") + "</IBAN>" +
                                    "</Id>" +
                                  "</CdtrAcct>";

                        // The note text is cleaned and re-encoded; RmtInf/Ustrd is written only
                        // when the result is non-empty.
                        string aviso = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(PayD["Pozn"].ToString()), "", false);
                        if (aviso != "")
                        {
                            tmpstr += "<RmtInf>" +
                                        "<Ustrd>" + aviso + "</Ustrd>" +
                                      "</RmtInf>";
                        }

                        tmpstr += "</CdtTrfTxInf>";

                        // The group's transactions are kept aside because PmtInf needs its debtor
                        // elements written before them.
                        xmldoctxs += tmpstr;
                    }

                    // ------------------------
                    string sDueDate2 = CALLAZA_m_DateToSep(sDueDate, "-");
                    
                    // The group id is "PM-" + stem + "-" + i, with method TRF, batch booking
                    // false, priority NORM and service level SEPA. Just above, the DueDate is
                    // reformatted with "-" separators for ReqdExctnDt.
                    tmpstr = "<PmtInf>";
                    tmpstr += "<PmtInfId>" + "PM-" + tsStart2 + "-" + i + "</PmtInfId>" +
                               "<PmtMtd>TRF</PmtMtd>" +
                               "<BtchBookg>false</BtchBookg>" +
                               "<PmtTpInf>";
                    tmpstr += "<InstrPrty>NORM</InstrPrty>" +
                              "<SvcLvl>" +
                                "<Cd>SEPA</Cd>" +
                              "</SvcLvl>";

                    // A group with InstP equal to "1" is marked for instant payment with the local
                    // instrument code INST.
                    if (TPay["InstP"].ToString() == "1")
                    {
                        tmpstr += "<LclInstrm>" +
                                    "<Cd>INST</Cd>" +
                                  "</LclInstrm>";
                    }

                    tmpstr += "</PmtTpInf>" +
                              "<ReqdExctnDt>" + sDueDate2 + "</ReqdExctnDt>" +
                              "<Dbtr>" +
                                    "<Nm>" + CompanyName + "</Nm>";
                    
                    // The debtor block repeats the initiating party's name and address.
                    if (sAdrLine1 + sAdrLine2 + sAdrLine3 != "")
                    {
                        tmpstr += "<PstlAdr>" +
                            "<Ctry>" + Country + "</Ctry>";

                        if (sAdrLine1 != "")
                        {
                            tmpstr += "<AdrLine>" + sAdrLine1 + "</AdrLine>";
                        }

                        if (sAdrLine2 != "")
                        {
                            tmpstr += "<AdrLine>" + sAdrLine2 + "</AdrLine>";
                        }

                        tmpstr += "</PstlAdr>";
                    }
                    

                    // The debtor IBAN has its spaces removed; the bank name is cleaned and cut to
                    // 70 characters.
                    tmpstr += "</Dbtr>" +
                              "<DbtrAcct>" +
                                "<Id>" +
                                     "<IBAN>" + oCompanyBank["iban"].ToString().Replace(" ", "") + "</IBAN>" +
                                "</Id>" +
                              "</DbtrAcct>" +
                              "<DbtrAgt>" +
                                "<FinInstnId>" +
                                "<BIC>" + oCompanyBank["swift"].ToString() + "</BIC>" +
                                "<Nm>" + CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(oCompanyBank["bankname"].ToString()).PadRight(maxlen70, ' ').Substring(0, maxlen70).Trim(), "", false) + "</Nm>" +
                                "</FinInstnId>" +
                              "</DbtrAgt>";


                    // Transactions are appended after DbtrAgt, because CdtTrfTxInf comes last in
                    // the PmtInf element order.
                    tmpstr += xmldoctxs;

                    tmpstr += "</PmtInf>";

                    xmldocpmtinf += tmpstr;

                }
               
                // With no group rows the string is empty, and the file holds only the group
                // header.
                DocPmtInf.InnerXml = xmldocpmtinf;

                // modify xml tag 'Document/CstmrCdtTrfInitn'
                tmpstr = "<CstmrCdtTrfInitn>";
                // The fragments are read back as text and joined into one CstmrCdtTrfInitn string.
                tmpstr += GrpHdr.InnerXml;
                tmpstr += DocPmtInf.InnerXml;
                tmpstr += "</CstmrCdtTrfInitn>";
                CstmrCdtTrfInitn.InnerXml = tmpstr;

                // Setting Document's InnerXml parses the whole message inside the namespaced root,
                // replacing its empty content.
                root.InnerXml = CstmrCdtTrfInitn.InnerXml;

                // XmlTextWriter creates or overwrites the target file; Encoding.UTF8 writes a byte
                // order mark before the declaration.
                xmlWriter = new XmlTextWriter(callaza_a_sOutputFile, Encoding.UTF8);
                xmlWriter.Formatting = Formatting.Indented;
                // WriteContentTo writes the declaration and the Document element with indentation.
                xmlDoc.WriteContentTo(xmlWriter);
                xmlWriter.Flush();
                // The writer is closed before the attributes are set, so the file handle is
                // released first.
                xmlWriter.Close();

                // The finished file is marked read-only and archive.
                File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);

                // Only reached when every step above has succeeded.
                ret = true;
            }
            catch (Exception E)
            {
                // error
                if (xmlWriter != null)
                {
                    try
                    {
                        // Closes the writer so the partial file can be deleted. The out parameter
                        // is set to the full path again in the same call.
                        xmlWriter.Close();
                        File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch { }
                }

                try
                {
                    // delete the BABO records from the temp table
                    if (callaza_a_sSeries != "")
                    {
                        // Removing the temporary records of the series lets the run be repeated.
                        // Here the whole token "callaza_parameter" is replaced.
                        sSQL = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        // Any failure while deleting the temporary records is swallowed, so the
                        // original exception message is still shown.
                        CALLAZA_m_ExecSQLCommand(sSQL);
                    }
                }
                catch { }

                // After the message the method returns false.
                CALLAZA_p_SboApplication.MessageBox(E.Message, 1, "", "", "");

            }
            finally
            {
                // Runs on every exit, including the early returns, and releases both tables.
                CALLAZA_m_ReleaseDataTable(rsPayments2Process);
                CALLAZA_m_ReleaseDataTable(rsPayments);
            }

            return ret;
        }


        //=======================================
        // SEPA CT In Transaction
        //=======================================
        public Boolean CALLAZA_m_CreateFile_SEPA04(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt,
                int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            // Same flow and id scheme as the SEPA01 method. The differences are a fixed
            // initiating-party id, structured creditor and debtor postal addresses, a fixed EUR
            // debtor account currency, and an end-to-end id without the /SS segment.
            Boolean ret = false;
            callaza_a_sOutputFile = "";
         
            XmlTextWriter xmlWriter = null;
            string sSQL;
            DataTable rsPayments2Process = null;
            DataTable rsPayments = null;

            int i = 0;
            string sDueDate, BPCode, BPName;
            decimal SumHlavicka;
            // oCompanyAddress holds the company's city and zipcode for the structured debtor
            // address.
            Hashtable oCompanyBank, oBPBank, oBPInfo, oCompanyAddress;
            string sQuotation = "\"";

            int maxlen35 = 35;
            int maxlen70 = 70;
            string tmpstr;

           

            try
            {

                i = 0; // index pre vety platby
                BPName = "";

                sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                sSQL = sSQL.Replace("callaza_parameter(Grouped)", callaza_a_bGroupPayments ? "1" : "0");
                // Transaction rows, also the source of NbOfTxs and of the ERR sentinel check.
                rsPayments2Process = CALLAZA_m_GetDataTable(sSQL);

                // --------------------------------------------
                sSQL = callaza_i_sSelectSepa_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                // Group rows that drive the PmtInf loop.
                rsPayments = CALLAZA_m_GetDataTable(sSQL); // udaje o jednotlivych platbach

                // vypocitaj sumu pre realnu hodnotu v hlavicke
                sSQL = callaza_i_sSelectSepa_02.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                SumHlavicka = CALLAZA_m_ParseDecimal(CALLAZA_m_GetFirstValueFromRecord(sSQL));



                // sa predpoklada samostatne vykonanie prikazu 'Refresh Remittance Payments' a nasledny export
                if (rsPayments2Process != null && rsPayments2Process.Rows.Count == 1 && rsPayments2Process.Columns.Count == 1 && rsPayments2Process.Columns[0].ColumnName == "ERR")
                {
                    // the error message key is in the only cell
                    string sKey = rsPayments2Process.Rows[0][0].ToString();
                    // The message key from the ERR cell is resolved and shown, and the method
                    // returns false without writing a file.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", sKey);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return ret;
                }

                // Reserves the next file name for the series; failure ends the method with false.
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
                {
                    return ret;
                }

                // temp file name 
                string tempStr = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
                // The output path is built by plain concatenation of path, reserved name and
                // extension.
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

                // my bank
                oCompanyBank = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);
                CALLAZA_m_GetAdminInfo("CompanyName", ref BPName);
                tmpstr = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(BPName), "", false);
                string CompanyName = tmpstr.PadRight(maxlen70, ' ').Substring(0, maxlen70).Trim();
                CALLAZA_m_GetCompanyAddresses(out string sAdrLine1, out string sAdrLine2, out string sAdrLine3, true);
                sAdrLine1 = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(sAdrLine1).PadRight(maxlen35, ' ').Substring(0, maxlen35).Trim(), "", false);
                sAdrLine2 = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(sAdrLine2).PadRight(maxlen35, ' ').Substring(0, maxlen35).Trim(), "", false);
     
                CALLAZA_m_GetAdminInfo("Country", ref BPName);
                // Unlike SEPA01, the country value is re-encoded before use.
                string Country = CALLAZA_m_PrekodujRetazec(BPName, "", false);
                

                // address
                oCompanyAddress = CALLAZA_m_CompanyAddresseADM1();

                
                // The company city is cleaned and cut to 35 characters. The company zipcode is
                // used later as stored.
                string City = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(oCompanyAddress["city"].ToString()).PadRight(maxlen35, ' ').Substring(0, maxlen35).Trim(), "", false);
                

                DateTime datum;
                datum = DateTime.Now;
                string tsStart = datum.ToString("yyyy-MM-ddTHH:mm:ss");
                datum = DateTime.Now;
                
               
                string tsStart2 = datum.ToString("yyyyMMdd-HHmmss") + "-" + tempStr;

                // xml file
                XmlDocument xmlDoc = new XmlDocument();

                tmpstr = "<?xml version='1.0' encoding='UTF-8'?>" +
                        "<Document xmlns='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03' " +
                        "xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' " +
                        "xsi:schemaLocation='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03 pain.001.001.03.xsd'>" +
                    "</Document>";
                xmlDoc.LoadXml(tmpstr);

                // root element <Document>
                XmlElement root = xmlDoc.DocumentElement;

                // create root element <CstmrCdtTrfInitn>
                XmlDocumentFragment CstmrCdtTrfInitn = xmlDoc.CreateDocumentFragment();

                // pripravime si GraphHdr
                XmlDocumentFragment GrpHdr = xmlDoc.CreateDocumentFragment();
                // Same group header as SEPA01, built from the same timestamp stem and control sum.
                tmpstr = "<GrpHdr>" +
                            "<MsgId>" + "MS-" + tsStart2 + "-" + _sAddonVersionNum + "N" + "</MsgId>" +
                            "<CreDtTm>" + tsStart + "</CreDtTm>" +
                            "<NbOfTxs>" + rsPayments2Process.Rows.Count + "</NbOfTxs>" +
                            "<CtrlSum>" + CALLAZA_m_TransformNumberToString(SumHlavicka, 2) + "</CtrlSum>" +
                            "<InitgPty>" +
                                "<Nm>" + CompanyName + "</Nm>";


                // The initiating party address uses the same lines and emptiness test as in
                // SEPA01.
                if (sAdrLine1 + sAdrLine2 + sAdrLine3 != "")
                {

                    tmpstr += "<PstlAdr>" +
                         "<Ctry>" + Country + "</Ctry>";

                    if (sAdrLine1 != "")
                    {
                        tmpstr += "<AdrLine>" + sAdrLine1 + "</AdrLine>";
                    }

                    if (sAdrLine2 != "")
                    {
                        tmpstr += "<AdrLine>" + sAdrLine2 + "</AdrLine>";
                    }

                    tmpstr += "</PstlAdr>";
                }


                tmpstr += "<Id>" +
                            "<OrgId>" +
                                "<Othr>";

                // A fixed literal is written as the organisation id instead of the admin's
                // additional id number.
                tmpstr += "<Id>" + "ZEBRAEFDXML" + "</Id>";




                tmpstr += "</Othr>" +
                            "</OrgId>" +
                        "</Id>" +
                       "</InitgPty>" +
                "</GrpHdr>";
                GrpHdr.InnerXml = tmpstr;

                XmlDocumentFragment DocPmtInf = xmlDoc.CreateDocumentFragment();
                string xmldocpmtinf = "";


                foreach (DataRow TPay in rsPayments.Rows)
                {
                    i = i + 1;
                    string xmldoctxs = "";
                    sDueDate = TPay["DueDate"].ToString();
                    int CntTPay = 0;
                    // Transactions are matched to the group by the DueDate filter, as in SEPA01.
                    foreach (DataRow PayD in rsPayments2Process.Select("DueDate='" + sDueDate + "'"))
                    {
                        CntTPay = CntTPay + 1;
                        oBPInfo = CALLAZA_m_GetBPInfo(PayD["CardCode"].ToString());

                        oBPBank = CALLAZA_m_GetBPBankInfo(PayD);

                        // Payment Transaction Information
                        tmpstr = "<CdtTrfTxInf>";

                        tmpstr += "<PmtId>";

                        // The transaction id is the stem plus the group number and the per-group
                        // counter.
                        tmpstr += "<InstrId>" + "IN-" + tsStart2 + "-" + i + "-" + CntTPay + "</InstrId>";

                        BPCode = "";
                        if (PayD["Avizo"].ToString() != "")
                        {
                            BPCode = BPCode + "/VS" + PayD["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        else
                        {
                            BPCode = BPCode + "/VS" + PayD["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }

                        // There is no /SS segment here, so the example values give
                        // "/VS0000000123/KS0008".
                        if (PayD["ConsSym"].ToString().Trim() != "")
                        {
                            BPCode = BPCode + "/KS" + PayD["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
                        }
                        else
                        {
                            BPCode = BPCode + "/KS";
                        }

                        tmpstr += "<EndToEndId>" + BPCode + "</EndToEndId>";

                        tmpstr += "</PmtId>";

                        tmpstr += "<Amt>" +
                                    "<InstdAmt Ccy=" + sQuotation + PayD["DocCur"].ToString() + sQuotation + ">" +
                                    CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(PayD["Amount"].ToString()), 2) + "</InstdAmt>" +
                                  "</Amt>";

                        tmpstr += "<ChrgBr>" + PayD["Charges"].ToString() + "</ChrgBr>" +
                                  "<CdtrAgt>" +
                                    "<FinInstnId>" +
                                        "<BIC>" + oBPBank["swift"].ToString() + "</BIC>" +
                                    "</FinInstnId>" +
                                  "</CdtrAgt>";

                        // The BNBU flag again chooses between the account name and the card name.
                        if (oBPInfo["BNBU"].ToString().ToUpper() == "Y")
                        {
                            BPName = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML2(oBPBank["acctname"].ToString()).PadRight(maxlen70, ' ').Substring(0, maxlen70).Trim(), "", false);
                        }
                        else
                        {
                            BPName = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML2(PayD["CardName"].ToString()).PadRight(maxlen70, ' ').Substring(0, maxlen70).Trim(), "", false);
                        }

                        tmpstr += "<Cdtr>" +
                                    "<Nm>" + BPName + "</Nm>";


                        // The creditor address is always written, in the order PstCd, TwnNm, Ctry,
                        // AdrLine. Zipcode and country code are used as stored, while city and
                        // street are cleaned and cut to 35 characters.
                        tmpstr += "<PstlAdr>";
                   
                        string zipcode = oBPInfo["zipcode"].ToString();
                        tmpstr += "<PstCd>" + zipcode + "</PstCd>";

                        // BPName is reused for the city and then for the street once the creditor
                        // name has been written.
                        BPName = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(oBPInfo["city"].ToString()).PadRight(maxlen35, ' ').Substring(0, maxlen35).Trim(), "", false);
                        tmpstr += "<TwnNm>" + BPName + "</TwnNm>";


                        string countrycode = oBPInfo["countrycode"].ToString();
                        tmpstr += "<Ctry>" + countrycode + "</Ctry>";
                                      

                        BPName = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(oBPInfo["street"].ToString()).PadRight(maxlen35, ' ').Substring(0, maxlen35).Trim(), "", false);
                        tmpstr += "<AdrLine>" + BPName + "</AdrLine>";


                        tmpstr += "</PstlAdr>" +
                                    
                                    "</Cdtr>" +
                                  "<CdtrAcct>" +
                                    "<Id>" +
                                        "<IBAN>" + PayD["IBAN"].ToString().Replace(" ", "") + "</IBAN>" +
                                    "</Id>" +
                                  "</CdtrAcct>";





                        // The note becomes unstructured remittance text only when non-empty.
                        string aviso = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(PayD["Pozn"].ToString()), "", false);
                        if (aviso != "")
                        {
                            tmpstr += "<RmtInf>" +
                                        "<Ustrd>" + aviso + "</Ustrd>" +
                                      "</RmtInf>";
                        }

                        tmpstr += "</CdtTrfTxInf>";

                        xmldoctxs += tmpstr;
                    }

                    // ------------------------
                    string sDueDate2 = CALLAZA_m_DateToSep(sDueDate, "-");

                    tmpstr = "<PmtInf>";
                    tmpstr += "<PmtInfId>" + "PM-" + tsStart2 + "-" + i + "</PmtInfId>" +
                               "<PmtMtd>TRF</PmtMtd>" +
                               "<BtchBookg>false</BtchBookg>" +
                               "<PmtTpInf>";
                    tmpstr += "<InstrPrty>NORM</InstrPrty>" +
                              "<SvcLvl>" +
                                "<Cd>SEPA</Cd>" +
                              "</SvcLvl>";



                    // InstP "1" adds the INST local instrument, as in SEPA01.
                    if (TPay["InstP"].ToString() == "1")
                    {
                        tmpstr += "<LclInstrm>" +
                                    "<Cd>INST</Cd>" +
                                  "</LclInstrm>";
                    }
                   

                    tmpstr += "</PmtTpInf>" +
                              "<ReqdExctnDt>" + sDueDate2 + "</ReqdExctnDt>" +
                              "<Dbtr>" +
                                    "<Nm>" + CompanyName + "</Nm>";

                    // The debtor address is written only when the first address line has text. It
                    // uses the company zipcode, city, country and only that first line.
                    if (sAdrLine1 != "")
                    {
                        tmpstr += "<PstlAdr>" +
                            "<PstCd>" + oCompanyAddress["zipcode"].ToString() + "</PstCd>" +
                            "<TwnNm>" + City + "</TwnNm>" +
                            "<Ctry>" + Country + "</Ctry>" +
                            "<AdrLine>" + sAdrLine1 + "</AdrLine>" +
                            "</PstlAdr>";
                    }


                    // The debtor account adds a fixed EUR currency after the IBAN.
                    tmpstr += "</Dbtr>" +
                              "<DbtrAcct>" +
                                "<Id>" +
                                     "<IBAN>" + oCompanyBank["iban"].ToString().Replace(" ", "") + "</IBAN>" +
                                "</Id>" +

                                "<Ccy>EUR</Ccy>" +


                              "</DbtrAcct>" +
                              "<DbtrAgt>" +
                                "<FinInstnId>" +
                                      "<BIC>" + oCompanyBank["swift"].ToString() + "</BIC>" +
                                       "<Nm>" + CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(oCompanyBank["bankname"].ToString()).PadRight(maxlen70, ' ').Substring(0, maxlen70).Trim(), "", false) + "</Nm>" +



                                "</FinInstnId>" +
                              "</DbtrAgt>";


                    // Transactions follow the debtor agent inside the group.
                    tmpstr += xmldoctxs;

                    tmpstr += "</PmtInf>";

                    xmldocpmtinf += tmpstr;

                }
               
                // All groups are parsed together.
                DocPmtInf.InnerXml = xmldocpmtinf;

                // modify xml tag 'Document/CstmrCdtTrfInitn'
                tmpstr = "<CstmrCdtTrfInitn>";
                tmpstr += GrpHdr.InnerXml;
                tmpstr += DocPmtInf.InnerXml;
                tmpstr += "</CstmrCdtTrfInitn>";
                CstmrCdtTrfInitn.InnerXml = tmpstr;

                // The assembled message replaces the empty Document content.
                root.InnerXml = CstmrCdtTrfInitn.InnerXml;

                // The file is written in UTF-8 with indentation.
                xmlWriter = new XmlTextWriter(callaza_a_sOutputFile, Encoding.UTF8);
                xmlWriter.Formatting = Formatting.Indented;
                xmlDoc.WriteContentTo(xmlWriter);
                xmlWriter.Flush();
                xmlWriter.Close();

                // The finished file is marked read-only and archive.
                File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);

                ret = true;
            }
            catch (Exception E)
            {
                // error
                if (xmlWriter != null)
                {
                    try
                    {
                        xmlWriter.Close();
                        // The partial file is removed after the writer is closed.
                        File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch { }
                }

                try
                {
                    // delete the BABO records from the temp table
                    if (callaza_a_sSeries != "")
                    {
                        sSQL = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        // The series' temporary records are deleted so the export can be run
                        // again; failures here are ignored.
                        CALLAZA_m_ExecSQLCommand(sSQL);
                    }
                }
                catch { }

                // Shows the exception text; the method then returns false.
                CALLAZA_p_SboApplication.MessageBox(E.Message, 1, "", "", "");

            }
            finally
            {
                // Both tables are released on every exit path.
                CALLAZA_m_ReleaseDataTable(rsPayments2Process);
                CALLAZA_m_ReleaseDataTable(rsPayments);
            }

            return ret;
        }

    }

}
