/*
 * Builds bank payment export files for one payment series: one method writes an ISO 20022
 * pain.001.001.03 credit-transfer XML file, and another writes a semicolon-delimited text file
 * with one line per payment. Both methods fill SQL templates by plain text replacement of the
 * series, stop if the query returns a single ERR column, reserve a numbered file name through
 * CALLAZA_m_GetNextFileNameDB, write the file and then mark it read-only. If an exception is
 * thrown, each method deletes a partly written file, runs a delete statement for the series, and
 * shows the exception message. Date and bank-code string helpers and a helper that binds a Choose
 * From List to a form field complete the class part.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base;
using CALLAZA.Base.Bussiness;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        #region Setting Layout (and other initialization stuff happening before new form is initialized )



        /// <summary>
        /// Creates file BofA v1
        /// </summary>
        public bool CALLAZA_m_CreateFile_BofA_01(string callaza_a_sStrOut,
                                             string callaza_a_sPathOut,
                                             string callaza_a_sFileName,
                                             string callaza_a_sExt,
                                             int callaza_a_iLength,
                                             string callaza_a_sPayMethCod,
                                             bool callaza_a_bGroupPayments,
                                             string callaza_a_sSeries,
                                             out string callaza_a_sOutputFile)
        {
            // ret becomes true only after the file has been written and its attributes set, so
            // every early return and the catch path report false to the caller.
            bool ret = false;

            // The out parameter is set before anything else so it has a value on the early error
            // returns as well.
            callaza_a_sOutputFile = "";
            // The writer is declared outside the try block so the catch block can close it before
            // deleting the unfinished file.
            XmlTextWriter XMLWriter = null;
            string sSQL;
            // Both tables are declared outside the try block so the finally block can release them
            // on every exit path, early returns included.
            System.Data.DataTable dt_UsedPayments = null;
            System.Data.DataTable dt = null;

            try
            {
                // PaymentIndex_A numbers the PmtInf blocks from 1, one per row of dt_UsedPayments,
                // and appears in both PmtInfId and InstrId.
                int PaymentIndex_A = 0;
                string sText = "";

                //========================================
                // Nacitame do temp tabulky vstupne platby
                //========================================
                sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                // The grouping flag goes into the query text as the literal 1 or 0.
                sSQL = sSQL.Replace("callaza_parameter(Grouped)", callaza_a_bGroupPayments ? "1" : "0");
                // dt holds the individual payment rows; each row becomes one CdtTrfTxInf element,
                // and its row count becomes NbOfTxs.
                dt = CALLAZA_m_GetDataTable(sSQL);

                //Nacitame si vsetky platby
                sSQL = callaza_i_sSelectSepa_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                // dt_UsedPayments drives the outer loop: each of its rows yields one PmtInf block,
                // keyed by the row's DueDate.
                dt_UsedPayments = CALLAZA_m_GetDataTable(sSQL);

                //Celkova suma
                sSQL = callaza_i_sSelectSepa_02.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                // CtrlSum comes from this separate query rather than from adding up the Amount
                // values of dt.
                decimal TotalSum_D = CALLAZA_m_ParseDecimal(CALLAZA_m_GetFirstValueFromRecord(sSQL));

                //Check error
                if (dt != null && dt.Rows.Count == 1 && dt.Columns.Count == 1 && dt.Columns[0].ColumnName == "ERR")
                {
                    string s_Par = dt.Rows[0][0].ToString();
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", s_Par);
                    // Each %par1% placeholder in the message text becomes a line break.
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return ret;
                }

                // On success callaza_a_sFileName is replaced by the reserved name, e.g. prefix PP,
                // number 42 and iLength 4 give PP0042; on failure the called method has already
                // shown its own message.
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
                {
                    return ret;
                }

                // The last iLength characters are the zero-padded sequence number, e.g. 0042 from
                // PP0042, so every generated id can be matched to the file number.
                string s_BankBranchNumFile = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);

                // Path, name and extension are joined with no separator added, so
                // callaza_a_sPathOut must already end with a directory separator.
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

                // MyBank supplies the debtor data read from the keys iban, bankcurrcod, swift and
                // bankname, which are repeated in every PmtInf block.
                Hashtable MyBank = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);

                //=============================W=SEPA==============
                string quot = "\"";
                // Address and city values are cut to 35 characters and names to 70. PadRight
                // followed by Substring(0, n) truncates without throwing on shorter input, and
                // Trim removes the padding again, e.g. a 40-character street keeps its first 35
                // characters.
                int length = 35;
                int lengthEx = 70;

                //Admin
                CALLAZA_m_GetAdminInfo("CompanyName", ref sText);
                // The company name passes through both text helpers before it is used, because it
                // is concatenated straight into XML markup.
                string sCompany = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(sText), "", false);

                sCompany = sCompany.PadRight(lengthEx, ' ').Substring(0, lengthEx).Trim();

                string sAddrLine1, sAddrLine2, sZipCode, sCountry;

                // sZipCode is only used to decide whether the group header gets a postal address.
                CALLAZA_m_GetCompanyAddresses(out sAddrLine1, out sAddrLine2, out sZipCode, true);

                sAddrLine1 = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(sAddrLine1).PadRight(length, ' ').Substring(0, length).Trim(), "", false);
                sAddrLine2 = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(sAddrLine2).PadRight(length, ' ').Substring(0, length).Trim(), "", false);

                CALLAZA_m_GetAdminInfo("Country", ref sText);
                // The country code is used exactly as stored, without cleaning or truncation.
                sCountry = sText;

                // Only the city and zipcode keys of this table are used, and only in the debtor
                // address of each PmtInf.
                Hashtable htCompanyAddresse = CALLAZA_m_CompanyAddresseADM1();

                // The city is cleaned, recoded and cut to 35 characters, like the address lines.
                string sCity = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(htCompanyAddresse["city"].ToString()).PadRight(length, ' ').Substring(0, length).Trim(), "", false);

                // Local time is written without a time zone offset.
                string sCreationTime = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
                // mynum combines a timestamp to the second with the file number, and it is the
                // common part of MsgId, PmtInfId and InstrId.
                string mynum = DateTime.Now.ToString("yyyyMMdd-HHmmss") + "-" + s_BankBranchNumFile;

                XmlDocument xmlDoc = new XmlDocument();
                // The declaration and the empty Document element with its namespaces come from
                // this literal, and the whole payload is later set as the root's InnerXml.
                string root = @"<?xml version='1.0' encoding='UTF-8'?>";
                root = root + @"<Document xmlns='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xsi:schemaLocation='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03 pain.001.001.03.xsd'>";
                root = root + "</Document>";
                xmlDoc.LoadXml(root);
                XmlElement documentRoot = xmlDoc.DocumentElement;

                // Every element is built as a string and parsed through InnerXml. Malformed markup
                // in a value makes the parse throw, which leads to the catch block.
                string xmlstring = "";
                XmlDocumentFragment blocRoot = xmlDoc.CreateDocumentFragment();
                XmlDocumentFragment groupRoot = xmlDoc.CreateDocumentFragment();

                //=== GROUP ===
                xmlstring = "<GrpHdr>";

                // MsgId has the form MS-<mynum>-<add-on version>N.
                sText = "MS-" + mynum;
                xmlstring += @"<MsgId>" + sText + "-" + _sAddonVersionNum + @"N</MsgId>";
                xmlstring += @"<CreDtTm>" + sCreationTime + "</CreDtTm>";

                // NbOfTxs counts every row of dt, i.e. all transactions across all PmtInf blocks.
                sText = dt.Rows.Count.ToString();
                xmlstring += @"<NbOfTxs>" + sText + "</NbOfTxs>";
                // CtrlSum is formatted with two decimals, the same way as each InstdAmt.
                sText = CALLAZA_m_TransformNumberToString(TotalSum_D, 2);
                xmlstring += @"<CtrlSum>" + sText + "</CtrlSum>";
                xmlstring += "<InitgPty>";
                xmlstring += @"<Nm>" + sCompany + "</Nm>";

                //Tu mozu byt len dve addresy, dve su povinne
                if ((sAddrLine1 + sAddrLine2 + sZipCode) != "")
                {
                    xmlstring += @"<PstlAdr>";
                    xmlstring += @"<Ctry>" + sCountry + "</Ctry>";

                    if (sAddrLine1 != "")
                    {
                        xmlstring += @"<AdrLine>" + sAddrLine1 + "</AdrLine>";
                    }
                    if (sAddrLine2 != "")
                    {
                        xmlstring += @"<AdrLine>" + sAddrLine2 + "</AdrLine>";
                    }

                    xmlstring += @"</PstlAdr>";
                }

                xmlstring += @"<Id>";
                xmlstring += @"<OrgId>";
                xmlstring += @"<Othr>";
                // A fixed literal is written as the initiating party's organisation Id in every
                // file.
                sText = "ZEBRAEFDXML";
                xmlstring += @"<Id>" + sText + "</Id>";
                xmlstring += @"</Othr>";
                xmlstring += @"</OrgId>";
                xmlstring += @"</Id>";
                xmlstring += "</InitgPty>";
                xmlstring += "</GrpHdr>";

                // The header is parsed now, and its InnerXml is read back when the final document
                // body is assembled.
                groupRoot.InnerXml = xmlstring;

                //=== PAYMENTS ===

                XmlDocumentFragment pmtRoot = xmlDoc.CreateDocumentFragment();

                // sPayments collects the text of all PmtInf blocks, which are parsed together
                // after the loop.
                string sPayments = "";

                foreach (DataRow drMain in dt_UsedPayments.Rows)
                {
                    PaymentIndex_A++;
                    string sTransactions = "";
                    // datum is used both to filter dt and, through CALLAZA_m_DateToSep, for
                    // ReqdExctnDt, so it must have at least eight characters.
                    string datum = drMain["DueDate"].ToString();
                    // The transaction counter restarts at zero for each PmtInf block.
                    int TransIndex_A = 0;

                    // The filter compares DueDate as text, so both tables must format the date the
                    // same way (yyyyMMdd, as CALLAZA_m_DateToSep later expects). A date with no
                    // matching rows yields a PmtInf with no transactions.
                    foreach (DataRow dr in dt.Select("DueDate='" + datum + "'"))
                    {
                        TransIndex_A++;

                        // Creditor address data is looked up by CardCode, while bank data is read
                        // from the payment row itself.
                        Hashtable ACT_BPAddressInfo = CALLAZA_m_GetBPInfo(dr["CardCode"].ToString());

                        Hashtable ACT_BPBankInfo = CALLAZA_m_GetBPBankInfo(dr);

                        xmlstring = "<CdtTrfTxInf>";
                        xmlstring += "<PmtId>";

                        // InstrId is unique within the file, e.g. IN-<mynum>-2-3 for the third
                        // transaction of the second payment block.
                        sText = "IN-" + mynum + "-" + PaymentIndex_A.ToString()
                                + "-" + TransIndex_A.ToString();

                        xmlstring += "<InstrId>" + sText + "</InstrId>";

                        sText = "";
                        // EndToEndId uses Avizo when it is present, otherwise VarSym, left-padded
                        // with zeros to 10 characters and cut to the first 10, so 123 gives
                        // /VS0000000123. ConsSym is padded and cut to 4 characters, so 308 gives
                        // /KS0308, and an empty ConsSym leaves a bare /KS.
                        if (dr["Avizo"].ToString() != "")
                        {
                            sText += "/VS" + dr["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        else
                        {
                            sText += "/VS" + dr["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }

                        if (dr["ConsSym"].ToString().Trim() != "")
                        {
                            sText += "/KS" + dr["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
                        }
                        else
                        {
                            sText += "/KS";
                        }
                        xmlstring += "<EndToEndId>" + sText + "</EndToEndId>";

                        xmlstring += "</PmtId>";

                        xmlstring += "<Amt>";

                        sText = dr["DocCur"].ToString();
                        // The currency code from DocCur becomes the Ccy attribute, wrapped in the
                        // double quotes held by quot.
                        xmlstring += "<InstdAmt Ccy=" + quot + sText + quot + ">";

                        // Amounts are formatted with 2 decimals through
                        // CALLAZA_m_TransformNumberToString; CtrlSum is formatted the same way, so
                        // the two stay comparable.
                        sText = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(dr["Amount"].ToString()), 2);
                        xmlstring += sText + "</InstdAmt>";
                        xmlstring += "</Amt>";

                        //Provize
                        sText = dr["Charges"].ToString();
                        xmlstring += "<ChrgBr>" + sText + "</ChrgBr>";

                        xmlstring += "<CdtrAgt>";

                        xmlstring += "<FinInstnId>";

                        // The swift value is written either as a clearing system member id or as a
                        // BIC, depending on the case below.
                        sText = ACT_BPBankInfo["swift"].ToString();

                        // For a USD payment to a bank with country code US, the swift value goes
                        // into ClrSysMmbId/MmbId and the bank name and country are added; in every
                        // other case only a BIC element is written.
                        if (dr["DocCur"].ToString() == "USD" &&
                            ACT_BPBankInfo["countrycode"].ToString() == "US")
                        {
                            xmlstring += "<ClrSysMmbId>";
                            xmlstring += "<MmbId>" + sText + "</MmbId>";
                            xmlstring += "</ClrSysMmbId>";

                            sText = CALLAZA_m_OcistiRetazecPreXML(ACT_BPBankInfo["name"].ToString());
                            xmlstring += "<Nm>" + sText + "</Nm>";

                            xmlstring += "<PstlAdr>";
                            sText = ACT_BPBankInfo["countrycode"].ToString();
                            xmlstring += "<Ctry>" + sText + "</Ctry>";
                            xmlstring += "</PstlAdr>";
                        }
                        else
                        {
                            xmlstring += "<BIC>" + sText + "</BIC>";
                        }

                        xmlstring += "</FinInstnId>";

                        xmlstring += "</CdtrAgt>";

                        xmlstring += "<Cdtr>";

                        // When the partner's BNBU flag is Y (in any case), the bank account holder
                        // name is used as the creditor name; otherwise the row's CardName is used.
                        // Either value is cut to 70 characters.
                        if (ACT_BPAddressInfo["BNBU"].ToString().ToUpper() == "Y")
                            sText = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML2(ACT_BPBankInfo["acctname"].ToString()).PadRight(lengthEx, ' ').Substring(0, lengthEx).Trim(), "", false);
                        else
                            sText = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML2(dr["CardName"].ToString()).PadRight(lengthEx, ' ').Substring(0, lengthEx).Trim(), "", false);

                        xmlstring += "<Nm>" + sText + "</Nm>";

                        xmlstring += "<PstlAdr>";

                        // The zip and country codes are inserted as stored; only the city and
                        // street go through the cleaning helpers and the 35-character cut.
                        sText = ACT_BPAddressInfo["zipcode"].ToString();
                        xmlstring += "<PstCd>" + sText + "</PstCd>";

                        sText = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(ACT_BPAddressInfo["city"].ToString()).PadRight(length, ' ').Substring(0, length).Trim(), "", false);
                        xmlstring += "<TwnNm>" + sText + "</TwnNm>";

                        sText = ACT_BPAddressInfo["countrycode"].ToString();
                        xmlstring += "<Ctry>" + sText + "</Ctry>";

                        sText = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(ACT_BPAddressInfo["street"].ToString()).PadRight(length, ' ').Substring(0, length).Trim(), "", false);
                        xmlstring += "<AdrLine>" + sText + "</AdrLine>";

                        xmlstring += "</PstlAdr>";

                        xmlstring += "</Cdtr>";

                        xmlstring += "<CdtrAcct>";
                        xmlstring += "<Id>";

                        //If IBAN exist then new format, otherwise OLD format
                        string i_BankAcc = dr["IBAN"].ToString().Replace(" ", "");
                        if (i_BankAcc.Length >= 15 && (Char.IsLetter(i_BankAcc, 0) && Char.IsLetter(i_BankAcc, 1)))
                        {
                            xmlstring += "<IBAN>" + i_BankAcc + "</IBAN>";
                        }
                        else
                        {
                            xmlstring += "<Othr>";
                            xmlstring += "<Id>" + i_BankAcc + "</Id>";
                            xmlstring += "</Othr>";
                        }

                        xmlstring += "</Id>";
                        xmlstring += "</CdtrAcct>";

                        // The remark is cleaned and recoded, and the whole RmtInf element is left
                        // out when the result is empty.
                        sText = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(dr["Pozn"].ToString()), "", false);

                        if (sText != "")
                        {
                            xmlstring += "<RmtInf>";
                            xmlstring += "<Ustrd>" + sText + "</Ustrd>";
                            xmlstring += "</RmtInf>";
                        }

                        xmlstring += "</CdtTrfTxInf>";

                        sTransactions += xmlstring;
                    }

                    // The PmtInf header is built after its transactions because the transaction
                    // text must come last in the block, after DbtrAgt.
                    xmlstring = "<PmtInf>";

                    sText = "PM-" + mynum + "-" + PaymentIndex_A.ToString();
                    xmlstring += "<PmtInfId>" + sText + "</PmtInfId>";

                    // The payment method TRF, BtchBookg false and service level URGP are fixed for
                    // every block.
                    xmlstring += "<PmtMtd>TRF</PmtMtd>";
                    xmlstring += "<BtchBookg>false</BtchBookg>";

                    xmlstring += "<PmtTpInf>";
                    xmlstring += "<SvcLvl>";
                    xmlstring += "<Cd>URGP</Cd>";
                    xmlstring += "</SvcLvl>";
                    xmlstring += "</PmtTpInf>";

                    // With the separator "-", CALLAZA_m_DateToSep turns a yyyyMMdd due date into
                    // yyyy-MM-dd.
                    sText = CALLAZA_m_DateToSep(datum, "-");
                    xmlstring += "<ReqdExctnDt>" + sText + "</ReqdExctnDt>";

                    xmlstring += "<Dbtr>";

                    xmlstring += "<Nm>" + sCompany + "</Nm>";

                    // The debtor address is written only when the first address line is non-empty,
                    // and its zip code comes from htCompanyAddresse rather than sZipCode.
                    if (sAddrLine1 != "")
                    {
                        xmlstring += "<PstlAdr>";
                        xmlstring += "<PstCd>" + htCompanyAddresse["zipcode"].ToString() + "</PstCd>";
                        xmlstring += "<TwnNm>" + sCity + "</TwnNm>";
                        xmlstring += "<Ctry>" + sCountry + "</Ctry>";
                        xmlstring += "<AdrLine>" + sAddrLine1 + "</AdrLine>";
                        xmlstring += "</PstlAdr>";
                    }

                    xmlstring += "</Dbtr>";

                    xmlstring += "<DbtrAcct>";
                    xmlstring += "<Id>";

                    // Spaces are stripped from the debtor IBAN and currency.
                    sText = MyBank["iban"].ToString().Replace(" ", "");
                    xmlstring += "<IBAN>" + sText + "</IBAN>";

                    xmlstring += "</Id>";

                    sText = MyBank["bankcurrcod"].ToString().Replace(" ", "");
                    xmlstring += "<Ccy>" + sText + "</Ccy>";

                    xmlstring += "</DbtrAcct>";

                    xmlstring += "<DbtrAgt>";
                    xmlstring += "<FinInstnId>";

                    sText = MyBank["swift"].ToString();
                    xmlstring += "<BIC>" + sText + "</BIC>";

                    // The debtor bank name is cleaned, recoded and cut to 70 characters.
                    sText = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(MyBank["bankname"].ToString()).PadRight(lengthEx, ' ').Substring(0, lengthEx).Trim(), "", false);
                    xmlstring += "<Nm>" + sText + "</Nm>";

                    xmlstring += "</FinInstnId>";
                    xmlstring += "</DbtrAgt>";

                    // The transactions collected for this due date close the block.
                    xmlstring += sTransactions;
                    xmlstring += "</PmtInf>";

                    sPayments += xmlstring;
                }

                // All payment blocks are parsed in one step, so one malformed value fails the
                // whole file.
                pmtRoot.InnerXml = sPayments;

                // The header and payment blocks are wrapped in CstmrCdtTrfInitn, passed through a
                // fragment and then set as the content of the Document element.
                xmlstring = "<CstmrCdtTrfInitn>";
                xmlstring += groupRoot.InnerXml;
                xmlstring += pmtRoot.InnerXml;
                xmlstring += "</CstmrCdtTrfInitn>";
                blocRoot.InnerXml = xmlstring;

                documentRoot.InnerXml = blocRoot.InnerXml;

                // The file is written in UTF-8 and overwrites any existing file at that path.
                XMLWriter = new XmlTextWriter(callaza_a_sOutputFile, System.Text.Encoding.UTF8);
                XMLWriter.Formatting = Formatting.Indented;
                // WriteContentTo writes both the XML declaration and the Document element, because
                // the declaration was part of the loaded string.
                xmlDoc.WriteContentTo(XMLWriter);
                XMLWriter.Flush();
                XMLWriter.Close();

                // The finished file is marked Archive and ReadOnly; because
                // CALLAZA_m_GetNextFileNameDB skips names that already exist, this name is not
                // reserved again.
                File.SetAttributes(callaza_a_sOutputFile, FileAttributes.Archive | FileAttributes.ReadOnly);
                ret = true;

            }
            catch (Exception ex)
            {
                // The file is deleted only if the writer was created. The assignment inside
                // File.Delete also sets the out parameter to the full path.
                if (XMLWriter != null)
                {
                    try
                    {
                        XMLWriter.Close();
                        File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch { }
                }

                try
                {
                    // For a non-empty series a delete statement is run, with the series replacing
                    // the plain callaza_parameter placeholder. Its errors are swallowed so that
                    // the original exception message is the one shown.
                    if (callaza_a_sSeries != "")
                    {
                        sSQL = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        CALLAZA_m_ExecSQLCommand(sSQL);
                    }
                }
                catch
                {
                    // ignored
                }

                // After the message the method falls through and returns false.
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                // Both tables are released on every exit path, including the returns inside the
                // try block.
                CALLAZA_m_ReleaseDataTable(dt);
                CALLAZA_m_ReleaseDataTable(dt_UsedPayments);
            }
            return ret;
        }



        /// <summary>
        /// Creates file in PP01-T format
        /// </summary>
        private bool CALLAZA_m_CreateFile_PP01_T(string callaza_a_sStrOut,
                                             string callaza_a_sPathOut,
                                             string callaza_a_sFileName,
                                             string callaza_a_sExt,
                                             int callaza_a_iLength,
                                             string callaza_a_sPayMethCod,
                                             bool callaza_a_bGroupPayments,
                                             string callaza_a_sSeries,
                                             out string callaza_a_sOutputFile,
                                             out bool a_bErrSoft)
        {
            // a_bErrSoft is set to true only when an amount exceeds the limit, so the caller can
            // tell that rejection apart from other failures.
            bool ret = false;
            callaza_a_sOutputFile = "";
            a_bErrSoft = false;

            StreamWriter fileOut = null;
            string sSQL;

            // This initial table is replaced by the query result in both branches below.
            System.Data.DataTable dt = new System.Data.DataTable();

            try
            {
                string strNew;
                //===============================
                // Nacitame do temp tabulky vstupne platby
                //===============================

                if (callaza_a_bGroupPayments)
                {
                    sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    sSQL = sSQL.Replace("callaza_parameter(Grouped)", "1");
                    dt = CALLAZA_m_GetDataTable(sSQL);
                }
                else
                {
                    sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    sSQL = sSQL.Replace("callaza_parameter(Grouped)", "0");
                    dt = CALLAZA_m_GetDataTable(sSQL);
                }

                // Each text field has ";" replaced by a space, so every line keeps the same number
                // of fields.
                string delimiter = ";";

                //Check error
                if (dt != null && dt.Rows.Count == 1 && dt.Columns.Count == 1 && dt.Columns[0].ColumnName == "ERR")
                {
                    string s_Par = dt.Rows[0][0].ToString();

                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", s_Par);

                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");

                    return ret;
                }

                // The name is reserved before the amount check, so a rejected batch still uses up
                // a number.
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries,
                                     out callaza_a_sFileName))
                {
                    return ret;
                }

                string s_BankBranchNumFile = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);

                //Kontrola na 15000
                foreach (DataRow dr in dt.Rows)
                {
                    if (CALLAZA_m_ParseDecimal(dr["Amount"].ToString()) > 15000)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateFile_PP01_T_01");
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                        a_bErrSoft = true;
                        return ret;
                    }
                }

                //=========================
                // Vytvoreni vystupniho souboru
                //=========================
                fileOut = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, System.Text.Encoding.Default);
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

                // Each row becomes one line of 12 fields: amount, IBAN, ConsSym, VarSym or Avizo,
                // SpecSym, two name parts, street, an empty field, zip, city and remark.
                foreach (DataRow dr in dt.Rows)
                {
                    string sOut;

                    Hashtable ACT_BPAddressInfo = CALLAZA_m_GetBPInfo(dr["CardCode"].ToString());

                    Hashtable ACT_BPBankInfo = CALLAZA_m_GetBPBankInfo(dr);

                    sOut = "";

                    // The amount has two decimals, and a decimal point becomes a comma, e.g.
                    // 1234.50 is written as 1234,50.
                    strNew = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(dr["Amount"].ToString()), 2);
                    sOut += strNew.Replace(".", ",") + delimiter;

                    // Spaces are removed from the account and it is upper-cased; no IBAN check is
                    // made here, unlike in the XML method.
                    strNew = dr["IBAN"].ToString().Replace(" ", "").ToUpper();
                    sOut += strNew + delimiter;

                    // Leading zeros are stripped from the symbols, so 0308 becomes 308 and an
                    // all-zero value becomes empty.
                    strNew = dr["ConsSym"].ToString().TrimStart('0');
                    sOut += strNew + delimiter;

                    if (dr["Avizo"].ToString() != "")
                    {
                        strNew = dr["Avizo"].ToString().TrimStart('0');
                    }
                    else
                    {
                        strNew = dr["VarSym"].ToString().TrimStart('0');
                    }
                    sOut += strNew + delimiter;

                    strNew = dr["SpecSym"].ToString().TrimStart('0');
                    sOut += strNew + delimiter;

                    // The same BNBU rule as in the XML file chooses between the account holder
                    // name and CardName.
                    if (ACT_BPAddressInfo["BNBU"].ToString().ToUpper() == "Y")
                        strNew = ACT_BPBankInfo["acctname"].ToString().Replace(delimiter, " ").Trim();
                    else
                        strNew = dr["CardName"].ToString().Replace(delimiter, " ").Trim();

                    // The name is split into two fields of 17 characters. A 20-character name
                    // gives its first 17 characters and then its last 3, and characters past the
                    // 34th are dropped.
                    if (strNew.Length <= 17)
                        sOut += strNew + delimiter;
                    else
                        sOut += strNew.Substring(0, 17) + delimiter;

                    if (strNew.Length > 17)
                        strNew = strNew.PadRight(2 * 17, ' ').Substring(17, 17).TrimEnd();
                    else
                        strNew = "";
                    sOut += strNew + delimiter;

                    // The street fills one field of up to 34 characters, and the field after it is
                    // always empty.
                    strNew = ACT_BPAddressInfo["street"].ToString().Replace(delimiter, " ").PadRight(2 * 17, ' ').Substring(0, 2 * 17).Trim();
                    sOut += strNew + delimiter;

                    strNew = "";
                    sOut += strNew + delimiter;

                    // The zip is left-padded with zeros to 5 characters, e.g. 811 becomes 00811;
                    // longer values are kept whole.
                    strNew = ACT_BPAddressInfo["zipcode"].ToString().PadLeft(5, '0');
                    sOut += strNew + delimiter;

                    // The city is cut to 17 characters.
                    strNew = ACT_BPAddressInfo["city"].ToString().Replace(delimiter, " ").PadRight(17, ' ').Substring(0, 17).Trim();
                    sOut += strNew + delimiter;

                    // The remark is cut to 24 characters and has no delimiter after it; an empty
                    // remark is written as a single space, so a line never ends with a delimiter.
                    strNew = dr["Pozn"].ToString().Replace(delimiter, " ").PadRight(24, ' ').Substring(0, 24).Trim();
                    sOut += (strNew.Length == 0) ? " " : strNew;

                    fileOut.WriteLine(sOut);
                }

                // The writer is flushed and closed before the attributes are set, because the file
                // cannot be marked while it is still open.
                fileOut.Flush();
                fileOut.Close();

                File.SetAttributes(callaza_a_sOutputFile, FileAttributes.Archive | FileAttributes.ReadOnly);
                ret = true;
            }
            catch (Exception ex)
            {
                // The cleanup below matches the XML method's: delete the unfinished file, run the
                // series delete statement, then show the message.
                if (fileOut != null)
                {
                    try
                    {
                        fileOut.Close();
                        File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch { }
                }

                try
                {
                    if (callaza_a_sSeries != "")
                    {
                        sSQL = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        CALLAZA_m_ExecSQLCommand(sSQL);
                    }
                }
                catch
                {
                    // ignored
                }

                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }

            return ret;
        }




        #region Support

        /// <summary>
        /// Reorders a yyyyMMdd string into day, month and year joined by the separator, with a
        /// four-digit year or the last two year digits, e.g. YYYYMMDD with "." gives DD.MM.YYYY or
        /// DD.MM.YY. Input shorter than eight characters throws ArgumentOutOfRangeException.
        /// </summary>
        private string CALLAZA_m_Date1To2(string callaza_a_sYYYYMMDD, string callaza_a_sSeparator, bool a_bYear4)
        {
            string ret = "";

            if (a_bYear4)
            {
                ret = callaza_a_sYYYYMMDD.Substring(6, 2)
                      + callaza_a_sSeparator
                      + callaza_a_sYYYYMMDD.Substring(4, 2)
                      + callaza_a_sSeparator
                      + callaza_a_sYYYYMMDD.Substring(0, 4);
            }
            else
            {
                ret = callaza_a_sYYYYMMDD.Substring(6, 2)
                      + callaza_a_sSeparator
                      + callaza_a_sYYYYMMDD.Substring(4, 2)
                      + callaza_a_sSeparator
                      + callaza_a_sYYYYMMDD.Substring(2, 2);
            }

            return ret;
        }

        /// <summary>
        /// Inserts the separator into a yyyyMMdd string, giving yyyy&lt;sep&gt;MM&lt;sep&gt;dd; it
        /// has the same eight-character minimum as CALLAZA_m_Date1To2.
        /// </summary>
        private string CALLAZA_m_DateToSep(string callaza_a_sYYYYMMDD, string callaza_a_sSeparator)
        {
            return callaza_a_sYYYYMMDD.Substring(0, 4)
                   + callaza_a_sSeparator
                   + callaza_a_sYYYYMMDD.Substring(4, 2)
                   + callaza_a_sSeparator
                   + callaza_a_sYYYYMMDD.Substring(6, 2);
        }



        /// <summary>
        /// Returns the part before the first "|", e.g. 1100|SK gives 1100. A leading "|" gives an
        /// empty string, and a value without "|" is returned unchanged.
        /// </summary>
        private string CALLAZA_m_GetPureBankCode(string a_sBankCodeCC)
        {
            string ret = "";
            string strRozdelovacBank = "|";

            int i_Index = a_sBankCodeCC.IndexOf(strRozdelovacBank);
            if (i_Index > -1)
            {
                if (i_Index > 0)
                {
                    ret = a_sBankCodeCC.Substring(0, i_Index);
                }
                else
                {
                    ret = "";
                }
            }
            else
            {
                ret = a_sBankCodeCC;
            }
            return ret;
        }


        /// <summary>
        /// Asks the stored procedure for the next number for callaza_a_sStrOut and keeps the first
        /// iLength-free prefix of the name, e.g. prefix PP with number 42 and iLength 4 gives
        /// PP0042. A number that already exists as a file is skipped, and the loop calls again for
        /// the next one.
        /// </summary>
        private bool CALLAZA_m_GetNextFileNameDB(string callaza_a_sStrOut,
                                             string callaza_a_sPathOut,
                                             string callaza_a_sFileName,
                                             string callaza_a_sExt,
                                             int callaza_a_iLength,
                                             string callaza_a_sSeries,
                                             out string a_sFileName)
        {
            // The method returns true only when a_sFileName has been set to a name that does not
            // yet exist as a file.
            bool ret = false;
            a_sFileName = "";
            CALLAZA_ResultSP callaza_rResult = null;

            try
            {
                string number = "";
                string fileName;
                // The prefix is the given name without its last iLength characters; a name shorter
                // than iLength throws here and the exception is rethrown to the caller.
                string filePrefix = callaza_a_sFileName.Substring(0, callaza_a_sFileName.Length - callaza_a_iLength);
                ArrayList myAL = new ArrayList();

                // The procedure is called with three arguments: the callaza_a_sStrOut key, "N" and
                // an empty string.
                myAL.Add(callaza_a_sStrOut);
                myAL.Add("N");
                myAL.Add("");

                // The loop ends when a name is found, on an error, when the number no longer fits
                // in iLength digits, or when the result has zero rows.
                while (a_sFileName == "")
                {
                    // The procedure name is built from the add-on's namespace prefix and add-on
                    // code.
                    callaza_rResult = CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + "GetNextFile", myAL);

                    if (callaza_rResult.CALLAZA_p_IsError)
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_rResult.CALLAZA_p_ErrorMsg, 1, "", "", "");
                        break;
                    }
                    else
                    {
                        if (callaza_rResult.CALLAZA_p_ResultTable.Rows.Count > 0)
                        {
                            // A CALLAZA_LogErrCode of "0" means the VAL column holds the next
                            // number; any other code shows an error and ends the loop.
                            if (callaza_rResult.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrCode"].ToString() == "0")
                            {
                                number = callaza_rResult.CALLAZA_p_ResultTable.Rows[0]["VAL"].ToString();
                                // A number that no longer fits the padding ends the search with an
                                // error, e.g. 10000 with iLength 4.
                                if (number.Length > callaza_a_iLength)
                                {
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GetNextFileNameDB_01");
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                    break;
                                }
                                fileName = filePrefix + number.PadLeft(callaza_a_iLength, '0');
                                if (CALLAZA_m_IsFileExisting(callaza_a_sPathOut + fileName, callaza_a_sExt))
                                {
                                    // Each continue calls the procedure again, and there is no
                                    // limit on the number of attempts.
                                    continue;
                                }
                                a_sFileName = fileName;
                                ret = true;
                                break;
                            }
                            else
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GetNextFileNameDB_02");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                break;
                            }
                        }
                        else
                        {
                            // An empty result ends the loop without any message, so the method
                            // returns false silently.
                            break;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are passed on to the caller, where the export method's catch block
                // handles them.
                throw ex;
            }
            finally
            {
                callaza_rResult = null;
            }
            return ret;
        }

        /// <summary>
        /// Finds the Choose From List with the given UID on the form, or creates it for the object
        /// type if it is missing. It then sets the alias and operation of its condition, binds the
        /// edit text item to it and returns the list.
        /// </summary>
        public SAPbouiCOM.ChooseFromList CALLAZA_m_ReSetCFL_Item(SAPbouiCOM.Form callaza_a_sboForm,
                                                                 string callaza_a_sItemUID,
                                                                 string callaza_a_sCFLUID,
                                                                 string callaza_a_sObjectType,
                                                                 string callaza_a_sAlias,
                                                                 SAPbouiCOM.BoConditionOperation callaza_a_sboOperation,
                                                                 string callaza_a_sCondVal)
        {
            SAPbouiCOM.ChooseFromList sboChooseFromList = null;
            SAPbouiCOM.ChooseFromListCreationParams sboCFLCreationParams =
                (SAPbouiCOM.ChooseFromListCreationParams)CALLAZA_p_SboApplication.CreateObject(
                    SAPbouiCOM.BoCreatableObjectType.cot_ChooseFromListCreationParams);
            // The creation parameters are prepared in every case, but they are only used when the
            // list does not exist yet.
            sboCFLCreationParams.MultiSelection = false;

            SAPbouiCOM.ChooseFromListCollection sboChooseFromListCollection = callaza_a_sboForm.ChooseFromLists;
            try
            {

                if (sboChooseFromListCollection.Count > 0)
                {
                    // Every entry is checked, and a later entry with the same UID replaces an
                    // earlier match.
                    foreach (SAPbouiCOM.ChooseFromList sboCFLIndex in sboChooseFromListCollection)
                    {
                        if (sboCFLIndex.UniqueID == callaza_a_sCFLUID)
                        {
                            sboChooseFromList = sboCFLIndex;
                        }
                    }
                }

                SAPbouiCOM.Conditions sboConditions;
                SAPbouiCOM.Condition sboCondition;

                if (sboChooseFromList != null)
                {
                    sboConditions = sboChooseFromList.GetConditions();
                    // An existing list must already have at least one condition, because only the
                    // first one is changed and no new condition is added.
                    sboCondition = sboConditions.Item(0);
                }
                else
                {
                    // The object type is applied only to a newly created list; an existing list
                    // keeps its own type.
                    sboCFLCreationParams.ObjectType = callaza_a_sObjectType;
                    sboCFLCreationParams.UniqueID = callaza_a_sCFLUID;

                    sboChooseFromList = sboChooseFromListCollection.Add(sboCFLCreationParams);
                    sboConditions = sboChooseFromList.GetConditions();
                    sboCondition = sboConditions.Add();
                }

                sboCondition.Alias = callaza_a_sAlias;

                // With co_NOT_NULL no comparison value is set, and callaza_a_sCondVal is ignored.
                if (callaza_a_sboOperation != SAPbouiCOM.BoConditionOperation.co_NOT_NULL)
                {
                    sboCondition.Operation = callaza_a_sboOperation;
                    sboCondition.CondVal = callaza_a_sCondVal;
                }
                else
                {
                    sboCondition.Operation = SAPbouiCOM.BoConditionOperation.co_NOT_NULL;
                }

                // Conditions obtained through GetConditions only take effect once they are passed
                // back through SetConditions.
                sboChooseFromList.SetConditions(sboConditions);

                // The item must be an edit text field, otherwise the cast throws and the exception
                // is rethrown to the caller.
                SAPbouiCOM.EditText oEdit = (SAPbouiCOM.EditText)callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific;
                oEdit.ChooseFromListUID = callaza_a_sCFLUID;
                oEdit.ChooseFromListAlias = callaza_a_sAlias;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return sboChooseFromList;
        }
        #endregion
    }
}
#endregion
