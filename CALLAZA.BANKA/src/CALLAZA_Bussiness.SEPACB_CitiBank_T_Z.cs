/*
 * Turns the payment rows of one series into a bank file in one of three layouts: an ISO 20022
 * pain.001.001.03 XML credit-transfer file, or a CitiBank comma-separated text file with type 1 or
 * type 3 payment records. Each method follows the same path. It fills SQL templates with the
 * quote-escaped series and stops with a message if the payment query returns a single ERR column.
 * It then gets the next file name from CALLAZA_m_GetNextFileNameDB, writes the records, and marks
 * the file read-only and archived. All three layouts read the payment rows from the template
 * callaza_i_sSelectPLPR_01 and use its Amount, DueDate, VarSym, Avizo, SpecSym, ConsSym and Pozn
 * columns. On an exception each method deletes the file if its writer was already opened, runs the
 * series delete command callaza_i_sSelectDeleteBABO1, shows the exception text and returns false.
 */
namespace CALLAZA.BANKA
{
    using System;
    using System.IO;
    using System.Data;
    using System.Text;
    using System.Collections;
    using System.Windows.Forms;
    using SAPbouiCOM;
    using SAPbobsCOM;
    using CALLAZA.Base;
    using System.Xml;
    using System.Linq;
    using System.Data.OleDb;
    using CrystalDecisions.CrystalReports.Engine;



    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {

        /// <summary>
        /// vyplna vystupny subor SEPA
        /// </summary>
        /// <param name="callaza_a_sStrOut"></param>
        /// <param name="callaza_a_sPathOut"></param>
        /// <param name="callaza_a_sFileName"></param>
        /// <param name="callaza_a_sExt"></param>
        /// <param name="callaza_a_iLength"></param>
        /// <param name="callaza_a_sPayMethCod"></param>
        /// <param name="callaza_a_bGroupPayments"></param>
        /// <param name="callaza_a_sSeries"></param>
        /// <param name="callaza_a_sOutputFile"></param>
        /// <returns></returns>
        public bool CALLAZA_m_CreateFile_SEPACB(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            // The result stays false until the file has been written and marked read-only, so
            // every early return and the catch path leave it false. callaza_a_sOutputFile is "" on
            // the early returns, holds the full path once the file name is known, and is rebuilt
            // in the catch block when the writer had been opened.
            bool callaza_l_bRetVal = false;
            callaza_a_sOutputFile = "";

            // This is only assigned just before the document is saved. The catch block therefore
            // deletes a file only when the failure happens while writing or finishing it.
            System.Xml.XmlTextWriter callaza_l_objXmlTextWriter = null;


            string callaza_r_sSqlCommand;
            // Single quotes are doubled so the series can sit inside a quoted SQL literal when it
            // replaces the placeholders, e.g. O'1 becomes O''1. A null series becomes an empty
            // string.
            string callaza_l_sSeries = (callaza_a_sSeries ?? "").Replace("'", "''");
            System.Data.DataTable callaza_l_objDataTableDoc = null;
            System.Data.DataTable callaza_l_objDataTablePLPR = null;



            // Counts the rows of the due-date table, starting at 1 for the first row. It numbers
            // each PmtInfId and forms the middle part of each InstrId.
            int callaza_l_iCurrentDoc = 0;
            decimal callaza_l_ControlSumPLPR;
            Hashtable callaza_l_htMyBank, callaza_l_htBPInfo, callaza_l_htBPBankInfo;
            string callaza_l_sControlSMgsg;
            string callaza_l_Name, callaza_l_Street, callaza_l_Block, callaza_l_Country, callaza_l_CountryCode;
            string callaza_l_sXml;
            string callaza_l_DateTime, callaza_l_Number;


            try
            {



                callaza_l_iCurrentDoc = 0;



                // ucet z platieb
                callaza_r_sSqlCommand = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_l_sSeries);
                // The grouped flag goes into the query as 1 or 0. Every row the query returns
                // becomes exactly one CdtTrfTxInf, and the row count is the file-level NbOfTxs.
                callaza_r_sSqlCommand = callaza_r_sSqlCommand.Replace("callaza_parameter(Grouped)", ((callaza_a_bGroupPayments == true) ? "1" : "0"));
                callaza_l_objDataTablePLPR = CALLAZA_m_GetDataTable(callaza_r_sSqlCommand);


                // doklady
                callaza_r_sSqlCommand = callaza_i_sSelectSepa_01.Replace("callaza_parameter(Series)", callaza_l_sSeries);
                // Each row of this table becomes one PmtInf block and must supply DueDate, Amount
                // and InstP. Its DueDate must match the DueDate text of the payment rows, because
                // the two are joined by a string filter below.
                callaza_l_objDataTableDoc = CALLAZA_m_GetDataTable(callaza_r_sSqlCommand);



                // kontrolny sucet z platieb
                callaza_r_sSqlCommand = callaza_i_sSelectSepa_02.Replace("callaza_parameter(Series)", callaza_l_sSeries);
                // The file-level CtrlSum comes from this query rather than from summing the
                // transactions written below. The GrpHdr total therefore agrees with the body only
                // as far as the queries agree.
                callaza_l_ControlSumPLPR = CALLAZA_m_ParseDecimal(CALLAZA_m_GetFirstValueFromRecord(callaza_r_sSqlCommand));





                // test spravnosti a, ak je chyba, potom koniec
                if (callaza_l_objDataTablePLPR != null && callaza_l_objDataTablePLPR.Rows.Count == 1 && callaza_l_objDataTablePLPR.Columns.Count == 1 && callaza_l_objDataTablePLPR.Columns[0].ColumnName == "ERR")
                {
                    // A single row with a single column named ERR is how the query reports a
                    // problem. Its value is a message key, resolved under CALLAZA_SP for the
                    // add-on, and any %par1% in the text becomes a line break. No file name is
                    // taken and nothing is written.
                    callaza_l_sControlSMgsg = callaza_l_objDataTablePLPR.Rows[0][0].ToString();
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_sControlSMgsg);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    // Returning here still runs the finally block, which releases both tables.
                    return false;
                }




                // Next File Name
                if (CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName) == false)
                {
                    // CALLAZA_m_GetNextFileNameDB overwrites the file name parameter with the name
                    // it returns. If that call fails, the method stops without a message of its
                    // own and without the series cleanup from the catch block.
                    return false;
                }
                // The sequence part is the last callaza_a_iLength characters of the new file name;
                // it becomes part of every MsgId, PmtInfId and InstrId, making them distinct
                // between files.
                callaza_l_Number = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
                // The Substring above throws when callaza_a_iLength exceeds the name's length,
                // which lands in the catch block. The parts are joined as plain strings, e.g.
                // C:\out\ + PAY0007 + .xml gives C:\out\PAY0007.xml, so the path must already end
                // with a separator.
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;




                // platobny prikaz
                callaza_l_htMyBank = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);




                // Wraps the Ccy attribute value of InstdAmt in double quotes.
                string callaza_l_sQuote = "\"";
                // Length limits are 35 for each postal address line and 70 for debtor and creditor
                // names. Text is padded with spaces, cut with Substring and trimmed. Padding first
                // keeps Substring from throwing on shorter text, and the final Trim removes the
                // padding again.
                int callaza_l_StreetNameLen = 35; int callaza_l_AccountNameLen = 70;

                string callaza_l_sAdminValue = "";
                CALLAZA_m_GetAdminInfo("CompanyName", ref callaza_l_sAdminValue);
                // The company name is cleaned for XML and recoded before it is cut to 70
                // characters. The two address lines below are cut to 35 first and recoded
                // afterwards.
                callaza_l_Name = CALLAZA_m_OcistiRetazecPreXML(callaza_l_sAdminValue);
                callaza_l_Name = CALLAZA_m_PrekodujRetazec(callaza_l_Name, "", false);
                callaza_l_Name = callaza_l_Name.PadRight(callaza_l_AccountNameLen, ' ').Substring(0, callaza_l_AccountNameLen).Trim();

                // The third address part goes into callaza_l_Country, which only decides whether a
                // PstlAdr block is written. The Ctry element itself takes the country from the
                // administration data read below.
                CALLAZA_m_GetCompanyAddresses(out callaza_l_Street, out callaza_l_Block, out callaza_l_Country, true);
                callaza_l_Street = CALLAZA_m_OcistiRetazecPreXML(callaza_l_Street);
                callaza_l_Street = callaza_l_Street.PadRight(callaza_l_StreetNameLen, ' ').Substring(0, callaza_l_StreetNameLen).Trim();
                callaza_l_Street = CALLAZA_m_PrekodujRetazec(callaza_l_Street, "", false);

                callaza_l_Block = CALLAZA_m_OcistiRetazecPreXML(callaza_l_Block);
                callaza_l_Block = callaza_l_Block.PadRight(callaza_l_StreetNameLen, ' ').Substring(0, callaza_l_StreetNameLen).Trim();
                callaza_l_Block = CALLAZA_m_PrekodujRetazec(callaza_l_Block, "", false);

                // callaza_l_sAdminValue is reused here and still holds the company name going into
                // this call.
                CALLAZA_m_GetAdminInfo("Country", ref callaza_l_sAdminValue);
                callaza_l_CountryCode = callaza_l_sAdminValue;






                // Local time in ISO 8601 form without fractions or offset, used for CreDtTm in the
                // group header.
                callaza_l_DateTime = System.DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
                // The identifier base becomes a timestamp of pattern yyyyMMdd-HHmmss, a hyphen and
                // the file sequence part. It feeds MsgId, every PmtInfId and every InstrId.
                callaza_l_Number = System.DateTime.Now.ToString("yyyyMMdd-HHmmss") + "-" + callaza_l_Number;






                // hlavicka suboru .xml
                System.Xml.XmlDocument callaza_l_pXmlDocument = new System.Xml.XmlDocument();
                // The document starts as an empty Document element that carries the
                // pain.001.001.03 namespace and schema location. Its whole content is set later in
                // one step through root.InnerXml.
                callaza_l_sXml = "<?xml version='1.0' encoding='UTF-8'?>";
                callaza_l_sXml += "<Document xmlns='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xsi:schemaLocation='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03 pain.001.001.03.xsd'>";
                callaza_l_sXml += "</Document>";
                callaza_l_pXmlDocument.LoadXml(callaza_l_sXml);
                XmlElement root = callaza_l_pXmlDocument.DocumentElement;


                // zakladne casti
                XmlDocumentFragment callaza_l_xFileDf = callaza_l_pXmlDocument.CreateDocumentFragment();
                XmlDocumentFragment callaza_l_xHeaderDf = callaza_l_pXmlDocument.CreateDocumentFragment();




                //Hlavicka suboru pevlane z podkladu PLPR
                callaza_l_sXml = "<GrpHdr>";
                // MsgId joins MS-, the identifier base, the add-on version number from
                // _sAddonVersionNum and a trailing N.
                callaza_l_sXml += "<MsgId>MS-" + callaza_l_Number + "-" + _sAddonVersionNum + "N" + "</MsgId>";
                callaza_l_sXml += "<CreDtTm>" + callaza_l_DateTime + "</CreDtTm>";
                // NbOfTxs here counts every payment row the query returned, while each PmtInf
                // counts only the rows matching its due date. The header equals the sum of the
                // groups only when every payment matches exactly one due-date row.
                callaza_l_sXml += "<NbOfTxs>" + callaza_l_objDataTablePLPR.Rows.Count.ToString() + "</NbOfTxs>";
                callaza_l_sXml += "<CtrlSum>" + CALLAZA_m_TransformNumberToString(callaza_l_ControlSumPLPR, 2) + "</CtrlSum>";
                callaza_l_sXml += "<InitgPty>";
                callaza_l_sXml += "<Nm>" + callaza_l_Name + "</Nm>";
                // The postal address is written only when at least one company address part is
                // non-empty, and each AdrLine appears only when its own text is non-empty. The
                // same block is repeated for the debtor in each PmtInf.
                if (callaza_l_Country + callaza_l_Street + callaza_l_Block != "")
                {
                    callaza_l_sXml += "<PstlAdr>";
                    callaza_l_sXml += "<Ctry>" + callaza_l_CountryCode + "</Ctry>";
                    if (callaza_l_Street != "") { callaza_l_sXml += "<AdrLine>" + callaza_l_Street + "</AdrLine>"; }
                    if (callaza_l_Block != "") { callaza_l_sXml += "<AdrLine>" + callaza_l_Block + "</AdrLine>"; }
                    callaza_l_sXml += "</PstlAdr>";
                }
                callaza_l_sXml += "</InitgPty>";
                callaza_l_sXml += "</GrpHdr>";
                callaza_l_xHeaderDf.InnerXml = callaza_l_sXml;






                // detaily suboru
                XmlDocumentFragment callaza_l_xInnerDf = callaza_l_pXmlDocument.CreateDocumentFragment();

                // Markup for all PmtInf blocks is collected here as one string and parsed once
                // after the loop.
                string callaza_l_xInnerDfString = "";
                foreach (DataRow callaza_l_objDataRowDoc in callaza_l_objDataTableDoc.Rows)
                {
                    // Incremented before use, so the first due-date group is numbered 1.
                    callaza_l_iCurrentDoc++;
                    string callaza_l_IndividualPayments = "";


                    // DueDate is used as text, both in the row filter below and, through
                    // CALLAZA_m_DateToSep, for ReqdExctnDt.
                    string callaza_l_DueDate = callaza_l_objDataRowDoc["DueDate"].ToString();
                    // The group CtrlSum comes from the due-date row's Amount, not from the payment
                    // amounts written inside this group.
                    decimal callaza_l_ControlSumOfDuaDate = CALLAZA_m_ParseDecimal(callaza_l_objDataRowDoc["Amount"].ToString());
                    // Numbers the transactions within this due-date group from 1, restarting for
                    // every group. It forms the last part of InstrId.
                    int callaza_l_ijj = 0;

                    // The DataTable.Select filter picks the payments whose DueDate equals this
                    // group's DueDate text. A group with no matching payment still produces a
                    // PmtInf, with NbOfTxs 0.
                    DataRow[] callaza_l_objDataRowPLPR_select = callaza_l_objDataTablePLPR.Select("DueDate='" + callaza_l_DueDate + "'");
                    foreach (DataRow callaza_l_objDataRowPLPR in callaza_l_objDataRowPLPR_select)
                    {
                        callaza_l_ijj++;






                        // BP a jeho bankove informacie z platby
                        callaza_l_htBPInfo = CALLAZA_m_GetBPInfo(callaza_l_objDataRowPLPR["CardCode"].ToString());
                        // The payee's bank data comes from the whole payment row. Its swift value
                        // becomes the creditor BIC, and when the partner's BNBU flag is Y its
                        // acctname becomes the creditor name.
                        callaza_l_htBPBankInfo = CALLAZA_m_GetBPBankInfo(callaza_l_objDataRowPLPR);







                        callaza_l_sXml = "<CdtTrfTxInf>";
                        callaza_l_sXml += "<PmtId>";
                        // Example: the third payment in the second due-date group gets IN-, the
                        // identifier base, then -2-3.
                        callaza_l_sXml += "<InstrId>" + "IN-" + callaza_l_Number + "-" + callaza_l_iCurrentDoc.ToString() + "-" + callaza_l_ijj.ToString() + "</InstrId>";

                        // symboly platby
                        string callaza_l_IndividualSymbols = "";


                        // Avizo wins over VarSym when it is not empty; this test does not trim, so
                        // an Avizo of spaces is still chosen. The value is zero-padded to 10
                        // characters and a longer value keeps its first 10. For example, 12345
                        // becomes /VS0000012345 and 123456789012 becomes /VS1234567890.
                        if (callaza_l_objDataRowPLPR["Avizo"].ToString() != "")
                            callaza_l_IndividualSymbols += "/VS" + callaza_l_objDataRowPLPR["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                        else
                            callaza_l_IndividualSymbols += "/VS" + callaza_l_objDataRowPLPR["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);



                        // SS and KS are tested after trimming but padded untrimmed, and an empty
                        // value leaves just the tag. With VarSym 12345, an empty SS and KS 308 the
                        // EndToEndId is /VS0000012345/SS/KS0308.
                        if (callaza_l_objDataRowPLPR["SpecSym"].ToString().Trim() != "")
                            callaza_l_IndividualSymbols += "/SS" + callaza_l_objDataRowPLPR["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        else
                            callaza_l_IndividualSymbols += "/SS";


                        // KS follows the same pad-and-cut rule as VS, but with 4 characters.
                        if (callaza_l_objDataRowPLPR["ConsSym"].ToString().Trim() != "")
                            callaza_l_IndividualSymbols += "/KS" + callaza_l_objDataRowPLPR["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
                        else
                            callaza_l_IndividualSymbols += "/KS";


                        callaza_l_sXml += "<EndToEndId>" + callaza_l_IndividualSymbols + "</EndToEndId>";

                        callaza_l_sXml += "</PmtId>";
                        callaza_l_sXml += "<Amt>";
                        {
                            string callaza_l_sCurrCode = callaza_l_objDataRowPLPR["DocCur"].ToString();
                            // The amount is parsed from text again and written with two decimals
                            // by CALLAZA_m_TransformNumberToString. The currency code comes
                            // straight from DocCur without checks.
                            string callaza_l_sAmt = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_objDataRowPLPR["Amount"].ToString()), 2);
                            callaza_l_sXml += "<InstdAmt Ccy=" + callaza_l_sQuote + callaza_l_sCurrCode + callaza_l_sQuote + ">" + callaza_l_sAmt + "</InstdAmt>";
                        }
                        callaza_l_sXml += "</Amt>";

                        callaza_l_sXml += "<CdtrAgt>";
                        callaza_l_sXml += "<FinInstnId>";
                        {
                            callaza_l_sXml += "<BIC>" + callaza_l_htBPBankInfo["swift"].ToString() + "</BIC>";
                        }
                        callaza_l_sXml += "</FinInstnId>";
                        callaza_l_sXml += "</CdtrAgt>";

                        callaza_l_sXml += "<Cdtr>";

                        string callaza_l_sName;
                        // A BNBU flag of Y, in any case, takes the name from the partner's bank
                        // account data; otherwise the name is the payment's CardName. Either name
                        // is cleaned by CALLAZA_m_OcistiRetazecPreXML2, cut to 70 characters and
                        // then recoded.
                        if (callaza_l_htBPInfo["BNBU"].ToString().ToUpper() == "Y")
                        {
                            callaza_l_sName = CALLAZA_m_OcistiRetazecPreXML2(callaza_l_htBPBankInfo["acctname"].ToString());
                        }
                        else
                        {
                            callaza_l_sName = CALLAZA_m_OcistiRetazecPreXML2(callaza_l_objDataRowPLPR["CardName"].ToString());
                        }



                        callaza_l_sName = callaza_l_sName.PadRight(callaza_l_AccountNameLen, ' ').Substring(0, callaza_l_AccountNameLen).Trim();
                        callaza_l_sName = CALLAZA_m_PrekodujRetazec(callaza_l_sName, "", false);
                        callaza_l_sXml += "<Nm>" + callaza_l_sName + "</Nm>";
                        callaza_l_sXml += "</Cdtr>";


                        callaza_l_sXml += "<CdtrAcct>";
                        callaza_l_sXml += "<Id>";
                        // Spaces are removed so a grouped IBAN is written as one token. No other
                        // formatting or check is applied.
                        callaza_l_sXml += "<IBAN>" + callaza_l_objDataRowPLPR["IBAN"].ToString().Replace(" ", "") + "</IBAN>";
                        callaza_l_sXml += "</Id>";
                        callaza_l_sXml += "</CdtrAcct>";


                        // poznamka pre prijemcu
                        callaza_l_sName = CALLAZA_m_OcistiRetazecPreXML(callaza_l_objDataRowPLPR["Pozn"].ToString());
                        callaza_l_sName = CALLAZA_m_PrekodujRetazec(callaza_l_sName, "", false);
                        if (callaza_l_sName != "")
                        {
                            callaza_l_sXml += "<RmtInf>";
                            callaza_l_sXml += "<Ustrd>" + callaza_l_sName + "</Ustrd>";
                            callaza_l_sXml += "</RmtInf>";
                        }





                        callaza_l_sXml += "</CdtTrfTxInf>";
                        // Transactions are collected here and placed after ChrgBr when the PmtInf
                        // for this due date is assembled.
                        callaza_l_IndividualPayments += callaza_l_sXml;

                    } // foreach (DataRow callaza_l_objDataRowPLPR in callaza_l_objDataRow.Select("DueDate='" + callaza_l_DueDate + "'"))






                    callaza_l_sXml = "<PmtInf>";
                    // Example: the second due-date group gets PM-, the identifier base, then -2.
                    callaza_l_sXml += "<PmtInfId>" + "PM-" + callaza_l_Number + "-" + callaza_l_iCurrentDoc.ToString() + "</PmtInfId>";
                    callaza_l_sXml += "<PmtMtd>TRF</PmtMtd>";
                    // BtchBookg false, service level SEPA and ChrgBr SLEV are fixed for every
                    // group.
                    callaza_l_sXml += "<BtchBookg>false</BtchBookg>";
                    callaza_l_sXml += "<NbOfTxs>" + callaza_l_objDataRowPLPR_select.Length.ToString() + "</NbOfTxs>";
                    callaza_l_sXml += "<CtrlSum>" + CALLAZA_m_TransformNumberToString(callaza_l_ControlSumOfDuaDate, 2) + "</CtrlSum>";
                    callaza_l_sXml += "<PmtTpInf>";
                    callaza_l_sXml += "<SvcLvl>";
                    callaza_l_sXml += "<Cd>SEPA</Cd>";
                    callaza_l_sXml += "</SvcLvl>";
                    // Only the exact text 1 in InstP adds the local instrument code INST. Any
                    // other value, including an empty one, leaves just the SEPA service level.
                    if (callaza_l_objDataRowDoc["InstP"].ToString() == "1")
                    {
                        callaza_l_sXml += "<LclInstrm>";
                        callaza_l_sXml += "<Cd>INST</Cd>";
                        callaza_l_sXml += "</LclInstrm>";
                    }
                    callaza_l_sXml += "</PmtTpInf>";
                    // The due date is converted by CALLAZA_m_DateToSep with a hyphen separator for
                    // ReqdExctnDt.
                    callaza_l_sXml += "<ReqdExctnDt>" + CALLAZA_m_DateToSep(callaza_l_DueDate, "-") + "</ReqdExctnDt>";
                    callaza_l_sXml += "<Dbtr>";



                    callaza_l_sXml += "<Nm>" + callaza_l_Name + "</Nm>";
                    if (callaza_l_Country + callaza_l_Street + callaza_l_Block != "")
                    {
                        callaza_l_sXml += "<PstlAdr>";
                        callaza_l_sXml += "<Ctry>" + callaza_l_CountryCode + "</Ctry>";
                        if (callaza_l_Street != "") { callaza_l_sXml += "<AdrLine>" + callaza_l_Street + "</AdrLine>"; }
                        if (callaza_l_Block != "") { callaza_l_sXml += "<AdrLine>" + callaza_l_Block + "</AdrLine>"; }
                        callaza_l_sXml += "</PstlAdr>";
                    }
                    callaza_l_sXml += "</Dbtr>";
                    callaza_l_sXml += "<DbtrAcct>";
                    callaza_l_sXml += "<Id>";
                    // Debtor IBAN, BIC and the EUR account currency are the same for every group.
                    // They come from the house bank data looked up for the payment method code,
                    // while each InstdAmt keeps its own DocCur.
                    callaza_l_sXml += "<IBAN>" + callaza_l_htMyBank["iban"].ToString().Replace(" ", "") + "</IBAN>";
                    callaza_l_sXml += "</Id>";
                    callaza_l_sXml += "<Ccy>" + "EUR" + "</Ccy>";
                    callaza_l_sXml += "</DbtrAcct>";
                    callaza_l_sXml += "<DbtrAgt>";
                    callaza_l_sXml += "<FinInstnId>";
                    {
                        callaza_l_sXml += "<BIC>" + callaza_l_htMyBank["swift"].ToString() + "</BIC>";
                    }
                    callaza_l_sXml += "</FinInstnId>";
                    callaza_l_sXml += "</DbtrAgt>";
                    callaza_l_sXml += "<ChrgBr>" + "SLEV" + "</ChrgBr>";



                    callaza_l_sXml += callaza_l_IndividualPayments;
                    callaza_l_sXml += "</PmtInf>";


                    callaza_l_xInnerDfString += callaza_l_sXml;


                } // callaza_l_objDataTableDoc.Rows






                // Parsing the whole body here rejects malformed markup from any group before the
                // file is opened.
                callaza_l_xInnerDf.InnerXml = callaza_l_xInnerDfString;




                // CstmrCdtTrfInitn holds the group header followed by all PmtInf blocks. The
                // fragments' InnerXml turns them back into strings for this join.
                callaza_l_sXml = "<CstmrCdtTrfInitn>";
                callaza_l_sXml += callaza_l_xHeaderDf.InnerXml;
                callaza_l_sXml += callaza_l_xInnerDf.InnerXml;
                callaza_l_sXml += "</CstmrCdtTrfInitn>";
                callaza_l_xFileDf.InnerXml = callaza_l_sXml;






                // Replacing the root's content places everything under the namespaced Document
                // element in one step.
                root.InnerXml = callaza_l_xFileDf.InnerXml;

                // From here on the catch block deletes the file on failure, because the writer is
                // no longer null.
                callaza_l_objXmlTextWriter = new XmlTextWriter(callaza_a_sOutputFile, Encoding.UTF8);
                callaza_l_objXmlTextWriter.Formatting = System.Xml.Formatting.Indented;
                // Indented formatting only affects layout. WriteContentTo writes the declaration
                // and the Document element.
                callaza_l_pXmlDocument.WriteContentTo(callaza_l_objXmlTextWriter);
                callaza_l_objXmlTextWriter.Flush();
                callaza_l_objXmlTextWriter.Close();
                // This runs only after Close, so it is the last step before success. A read-only
                // file makes later plain writes to the same file fail.
                File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);

                callaza_l_bRetVal = true;


            }
            catch (Exception ex)
            {
                // Cleanup swallows its own errors so that the original exception message is still
                // shown.
                if (callaza_l_objXmlTextWriter != null)
                {
                    try
                    {
                        callaza_l_objXmlTextWriter.Close();
                        // The output path is rebuilt here because callaza_a_sOutputFile may not
                        // have been assigned yet when the failure happened.
                        File.Delete((callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt));
                    }
                    catch { }
                }

                try
                {
                    // The series delete command runs whenever the series is not the empty string,
                    // even if the failure happened before a file name was taken, and its errors
                    // are ignored. The template token replaced here is the bare callaza_parameter,
                    // not the (Series) form used by the select templates.
                    if (callaza_a_sSeries != "")
                    {
                        callaza_r_sSqlCommand = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_l_sSeries);
                        CALLAZA_m_ExecSQLCommand(callaza_r_sSqlCommand);
                    }
                }
                catch { }


                // Shows the raw exception text; the method then returns false.
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                // Runs on every exit, including the early returns inside the try block.
                CALLAZA_m_ReleaseDataTable(callaza_l_objDataTablePLPR);
                CALLAZA_m_ReleaseDataTable(callaza_l_objDataTableDoc);

            }





            return callaza_l_bRetVal;
        }




        /// <summary>
        /// vyplna citibank, SK
        /// </summary>
        /// <param name="callaza_a_sStrOut"></param>
        /// <param name="callaza_a_sPathOut"></param>
        /// <param name="callaza_a_sFileName"></param>
        /// <param name="callaza_a_sExt"></param>
        /// <param name="callaza_a_iLength"></param>
        /// <param name="callaza_a_sPayMethCod"></param>
        /// <param name="callaza_a_bGroupPayments"></param>
        /// <param name="callaza_a_sSeries"></param>
        /// <param name="callaza_a_sOutputFile"></param>
        /// <param name="a_bErrSoft"></param>
        /// <returns></returns>
        private bool CALLAZA_m_CreateFile_CitiBank_T(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile, out bool a_bErrSoft)
        {
            // Writes one comma-separated ASCII line per payment as record type 1, then a closing
            // type 9 line with the line number and the summed amount. The result is false on an
            // ERR row, a failed file name, more than 99 payments or an exception; only the
            // 99-payment case sets a_bErrSoft.
            bool callaza_l_bRetVal = false;
            callaza_a_sOutputFile = "";
            a_bErrSoft = false;






            StreamWriter callaza_l_objStreamWriter = null;
            // The extension argument is replaced, so both the file name lookup and the written
            // file use .txt.
            callaza_a_sExt = ".txt";

            string callaza_r_sSqlCommand;
            string callaza_l_sSeries = (callaza_a_sSeries ?? "").Replace("'", "''");

            try
            {
                int callaza_l_ijj = 0;

                string callaza_l_sValue;
                // Text fields are wrapped in double quotes and every field but the last is
                // followed by a comma. Amounts are written without quotes.
                string callaza_l_sFixChar = "\"";
                string callaza_l_sTermChar = ",";



                System.Data.DataTable callaza_l_objDataTable = new System.Data.DataTable();
                // Both branches run the same template and differ only in the Grouped value, 1 or
                // 0.
                if (callaza_a_bGroupPayments == true)
                {
                    callaza_r_sSqlCommand = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_l_sSeries);
                    callaza_r_sSqlCommand = callaza_r_sSqlCommand.Replace("callaza_parameter(Grouped)", "1");
                    callaza_l_objDataTable = CALLAZA_m_GetDataTable(callaza_r_sSqlCommand);
                }
                else
                {
                    callaza_r_sSqlCommand = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_l_sSeries);
                    callaza_r_sSqlCommand = callaza_r_sSqlCommand.Replace("callaza_parameter(Grouped)", "0");
                    callaza_l_objDataTable = CALLAZA_m_GetDataTable(callaza_r_sSqlCommand);
                }




                // An ERR row is handled as in the XML layout: message shown, nothing written, no
                // series cleanup.
                if (callaza_l_objDataTable != null && callaza_l_objDataTable.Rows.Count == 1 && callaza_l_objDataTable.Columns.Count == 1 && callaza_l_objDataTable.Columns[0].ColumnName == "ERR")
                {
                    string callaza_l_sValueEncoded = callaza_l_objDataTable.Rows[0][0].ToString();
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_sValueEncoded);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return false;
                }



                // Next File Name
                if (CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName) == false)
                {
                    return false;
                }

                // Throws when callaza_a_iLength is larger than the name's length, and so reaches
                // the catch block.
                string callaza_l_sNumber = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);

                // The record number is written as three digits and the closing record takes the
                // next number. At most 99 payments therefore fit: 99 payments put 100 on the
                // closing line. More rows end with a message and a_bErrSoft set, before any file
                // is opened and without the series cleanup in the catch block.
                if (callaza_l_objDataTable.Rows.Count > 99)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateFile_CitiBank_T_01");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    a_bErrSoft = true;
                    return false;
                }







                // Encoding.ASCII writes any character still outside ASCII after
                // CALLAZA_m_PrekodujRetazec as '?'. The false argument overwrites an existing file
                // of that name.
                callaza_l_objStreamWriter = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, Encoding.ASCII);
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;





                Hashtable callaza_l_htMyBank = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);



                // Each payment Amount is added as its line is written, and the closing record
                // reports this sum. The XML layout instead takes its total from a query.
                decimal callaza_l_decControlSum = 0;

                foreach (System.Data.DataRow callaza_l_objDataRowPLPR in callaza_l_objDataTable.Rows)
                {


                    callaza_l_ijj++;
                    callaza_l_decControlSum += CALLAZA_m_ParseDecimal(callaza_l_objDataRowPLPR["Amount"].ToString());

                    callaza_l_sValue = "";
                    // Field order of a type 1 record: record type, sequence, own account number,
                    // VarSym only when Avizo is set, due date, amount, recipient account prefix
                    // and number, bank code, KS, Avizo or VarSym, SS, then the note.
                    callaza_l_sValue = callaza_l_sValue + "1" + callaza_l_sTermChar;
                    // The sequence starts at 001 and counts payment lines.
                    callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + callaza_l_ijj.ToString().PadLeft(3, '0') + callaza_l_sFixChar + callaza_l_sTermChar;
                    // Only the number part of the own account is used, via
                    // CALLAZA_m_GetAccountOnlyFromAccount. It is zero-padded to 10 and cut to its
                    // first 10 characters.
                    callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_htMyBank["account"].ToString()).PadLeft(10, '0').Substring(0, 10) + callaza_l_sFixChar + callaza_l_sTermChar;

                    // When Avizo is set, this field carries VarSym and the later reference field
                    // carries Avizo. Without Avizo, this field is an empty pair of quotes and
                    // VarSym goes into the later field.
                    if (callaza_l_objDataRowPLPR["Avizo"].ToString() != "")
                        callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + callaza_l_objDataRowPLPR["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10) + callaza_l_sFixChar + callaza_l_sTermChar;
                    else
                        callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + "" + callaza_l_sFixChar + callaza_l_sTermChar;


                    // The due date is converted by CALLAZA_m_Date1To2 with an empty separator.
                    callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + CALLAZA_m_Date1To2(callaza_l_objDataRowPLPR["DueDate"].ToString(), "", true) + callaza_l_sFixChar + callaza_l_sTermChar;
                    callaza_l_sValue = callaza_l_sValue + CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_objDataRowPLPR["Amount"].ToString()), 2) + callaza_l_sTermChar;
                    // The recipient account is split into a 6-digit prefix and a 10-digit number,
                    // both zero-padded; for example, prefix 19 becomes 000019. The bank code is
                    // reduced by CALLAZA_m_GetPureBankCode and padded to 4.
                    callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + CALLAZA_m_GetPrefixOnlyFromAccount(callaza_l_objDataRowPLPR["Account"].ToString()).PadLeft(6, '0').Substring(0, 6) + callaza_l_sFixChar + callaza_l_sTermChar;
                    callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_objDataRowPLPR["Account"].ToString()).PadLeft(10, '0').Substring(0, 10) + callaza_l_sFixChar + callaza_l_sTermChar;
                    callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + CALLAZA_m_GetPureBankCode(callaza_l_objDataRowPLPR["BankCode"].ToString()).PadLeft(4, '0').Substring(0, 4) + callaza_l_sFixChar + callaza_l_sTermChar;
                    // Unlike the XML layout, an empty KS or SS is not left blank: padding turns
                    // them into 0000 and 0000000000.
                    callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + callaza_l_objDataRowPLPR["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4) + callaza_l_sFixChar + callaza_l_sTermChar;
                    if (callaza_l_objDataRowPLPR["Avizo"].ToString() != "")
                        callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + callaza_l_objDataRowPLPR["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10) + callaza_l_sFixChar + callaza_l_sTermChar;
                    else
                        callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + callaza_l_objDataRowPLPR["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10) + callaza_l_sFixChar + callaza_l_sTermChar;


                    callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + callaza_l_objDataRowPLPR["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10) + callaza_l_sFixChar + callaza_l_sTermChar;




                    // The note is the last field: quoted, upper-cased, not shortened, and with no
                    // trailing comma.
                    callaza_l_sValue += callaza_l_sFixChar;

                    string callaza_l_sPozn = callaza_l_objDataRowPLPR["Pozn"].ToString().ToUpper();
                    callaza_l_sValue = callaza_l_sValue + callaza_l_sPozn;

                    callaza_l_sValue += callaza_l_sFixChar;



                    // Recoding is applied to the whole assembled line, quotes and commas included.
                    callaza_l_sValue = CALLAZA_m_PrekodujRetazec(callaza_l_sValue, "", false);
                    callaza_l_objStreamWriter.WriteLine(callaza_l_sValue);



                } // foreach (System.Data.DataRow callaza_l_objDataRowPLPR in callaza_l_objDataTable.Rows)




                // koniec suboru
                callaza_l_ijj++;
                // The counter was incremented once more, so the closing record's number is the
                // payment count plus one; 5 payments give 006. Next comes the summed amount with
                // two decimals, e.g. 100.50 and 20 give a sum of 120.5 written as two-decimal
                // text.
                callaza_l_sValue = "";
                callaza_l_sValue = callaza_l_sValue + "9" + callaza_l_sTermChar;
                callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + callaza_l_ijj.ToString().PadLeft(3, '0') + callaza_l_sFixChar + callaza_l_sTermChar;
                callaza_l_sValue = callaza_l_sValue + CALLAZA_m_TransformNumberToString(callaza_l_decControlSum, 2);

                callaza_l_objStreamWriter.WriteLine(callaza_l_sValue);




                callaza_l_objStreamWriter.Flush();
                callaza_l_objStreamWriter.Close();
                // Marks the finished file read-only and archived only after the writer has been
                // closed.
                File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);

                callaza_l_bRetVal = true;


            }
            catch (Exception ex)
            {
                // The writer exists once the file is opened, so a failure inside the loop closes
                // and deletes the partly written file. The path is rebuilt because
                // callaza_a_sOutputFile may still be empty.
                if (callaza_l_objStreamWriter != null)
                {
                    try
                    {
                        callaza_l_objStreamWriter.Close();
                        File.Delete((callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt));
                    }
                    catch { }
                }

                try
                {
                    // Same series cleanup as in the XML layout; its errors are ignored.
                    if (callaza_a_sSeries != "")
                    {
                        callaza_r_sSqlCommand = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_l_sSeries);
                        CALLAZA_m_ExecSQLCommand(callaza_r_sSqlCommand);
                    }
                }
                catch { }


                // Shows the raw exception text; the method then returns false.
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }



            return callaza_l_bRetVal;
        }




        /// <summary>
        /// vyplna citibank, CZ
        /// </summary>
        /// <param name="callaza_a_sStrOut"></param>
        /// <param name="callaza_a_sPathOut"></param>
        /// <param name="callaza_a_sFileName"></param>
        /// <param name="callaza_a_sExt"></param>
        /// <param name="callaza_a_iLength"></param>
        /// <param name="callaza_a_sPayMethCod"></param>
        /// <param name="callaza_a_bGroupPayments"></param>
        /// <param name="callaza_a_sSeries"></param>
        /// <param name="callaza_a_sOutputFile"></param>
        /// <param name="a_bErrSoft"></param>
        /// <returns></returns>
        private bool CALLAZA_m_CreateFile_CitiBank_Z(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile, out bool a_bErrSoft)
        {
            // Writes one comma-separated ASCII line per payment as record type 3, then a type 9
            // closing line. The type 3 line carries currency, IBAN, and names and addresses of the
            // payee and the payee's bank. ERR handling, the 99-payment limit, a_bErrSoft and
            // cleanup match the type 1 layout.
            bool callaza_l_bRetVal = false;
            callaza_a_sOutputFile = "";
            a_bErrSoft = false;





            StreamWriter callaza_l_objStreamWriter = null;
            // The extension argument is replaced, so both the file name lookup and the written
            // file use .txt.
            callaza_a_sExt = ".txt";

            string callaza_r_sSqlCommand;
            string callaza_l_sSeries = (callaza_a_sSeries ?? "").Replace("'", "''");

            try
            {
                int callaza_l_ijj = 0;

                string callaza_l_sValue;
                string callaza_l_sFixChar = "\"";
                string callaza_l_sTermChar = ",";
                // Holds only the closing line before it is written.
                string callaza_l_sFullValue;



                System.Data.DataTable callaza_l_objDataTable = new System.Data.DataTable();
                if (callaza_a_bGroupPayments == true)
                {
                    callaza_r_sSqlCommand = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_l_sSeries);
                    callaza_r_sSqlCommand = callaza_r_sSqlCommand.Replace("callaza_parameter(Grouped)", "1");
                    callaza_l_objDataTable = CALLAZA_m_GetDataTable(callaza_r_sSqlCommand);
                }
                else
                {
                    callaza_r_sSqlCommand = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_l_sSeries);
                    callaza_r_sSqlCommand = callaza_r_sSqlCommand.Replace("callaza_parameter(Grouped)", "0");
                    callaza_l_objDataTable = CALLAZA_m_GetDataTable(callaza_r_sSqlCommand);
                }




                // An ERR row is handled as in the other layouts: message shown, nothing written,
                // no series cleanup.
                if (callaza_l_objDataTable != null && callaza_l_objDataTable.Rows.Count == 1 && callaza_l_objDataTable.Columns.Count == 1 && callaza_l_objDataTable.Columns[0].ColumnName == "ERR")
                {
                    string callaza_l_sValueEncoded = callaza_l_objDataTable.Rows[0][0].ToString();
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_sValueEncoded);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return false;
                }



                // Next File Name
                if (CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName) == false)
                {
                    return false;
                }

                string callaza_l_sNumber = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);

                // Same limit as the type 1 layout, because record numbers have three digits and
                // the closing line takes the next one.
                if (callaza_l_objDataTable.Rows.Count > 99)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateFile_CitiBank_Z_01");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    a_bErrSoft = true;
                    return false;
                }







                // ASCII output: characters left outside ASCII after recoding are written as '?'.
                callaza_l_objStreamWriter = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, Encoding.ASCII);
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;




                // platobny prikaz
                Hashtable callaza_l_htMyBank = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);



                // Summed while writing, and reported in the closing line.
                decimal callaza_l_decControlSum = 0;

                foreach (System.Data.DataRow callaza_l_objDataRowPLPR in callaza_l_objDataTable.Rows)
                {


                    callaza_l_ijj++;
                    callaza_l_decControlSum += CALLAZA_m_ParseDecimal(callaza_l_objDataRowPLPR["Amount"].ToString());

                    // Partner data supplies BNBU, street, city, country and countrycode. Bank data
                    // from the payment row supplies acctname, name, street, city, branch and
                    // country.
                    Hashtable callaza_l_htBPInfo = CALLAZA_m_GetBPInfo(callaza_l_objDataRowPLPR["CardCode"].ToString());
                    Hashtable callaza_l_htBPBankInfo = CALLAZA_m_GetBPBankInfo(callaza_l_objDataRowPLPR);




                    // Zacni novu hodnotu zaznamu
                    callaza_l_sValue = "";




                    // kod tranzakcie
                    callaza_l_sValue = callaza_l_sValue + "3" + callaza_l_sTermChar;


                    // poradie tranzakcie v poradi
                    callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + callaza_l_ijj.ToString().PadLeft(3, '0') + callaza_l_sFixChar + callaza_l_sTermChar;


                    // ucet odosielatela
                    callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_htMyBank["account"].ToString()).PadLeft(10, '0').Substring(0, 10) + callaza_l_sFixChar + callaza_l_sTermChar;


                    // variabilny symbol
                    if (callaza_l_objDataRowPLPR["Avizo"].ToString() != "")
                        callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + callaza_l_objDataRowPLPR["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10) + callaza_l_sFixChar + callaza_l_sTermChar;
                    else
                        callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + "" + callaza_l_sFixChar + callaza_l_sTermChar;


                    // termin splatnosti
                    callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + CALLAZA_m_Date1To2(callaza_l_objDataRowPLPR["DueDate"].ToString(), "", true) + callaza_l_sFixChar + callaza_l_sTermChar;


                    // vyska platby
                    callaza_l_sValue = callaza_l_sValue + CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_objDataRowPLPR["Amount"].ToString()), 2) + callaza_l_sTermChar;


                    // mena
                    callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + callaza_l_objDataRowPLPR["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3) + callaza_l_sFixChar + callaza_l_sTermChar;



                    // ucet prijemcu
                    callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + callaza_l_objDataRowPLPR["IBAN"].ToString().Replace(" ", "") + callaza_l_sFixChar + callaza_l_sTermChar;



                    // nazov prijemcu
                    if (callaza_l_htBPInfo["BNBU"].ToString().ToUpper() == "Y")
                    {
                        // Every name and address field in this record is padded, cut to 35
                        // characters, trimmed and upper-cased. Padding first keeps Substring from
                        // throwing on short text.
                        callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + callaza_l_htBPBankInfo["acctname"].ToString().PadRight(35, ' ').Substring(0, 35).Trim().ToUpper() + callaza_l_sFixChar + callaza_l_sTermChar;
                    }
                    else
                    {
                        callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + callaza_l_objDataRowPLPR["CardName"].ToString().PadRight(35, ' ').Substring(0, 35).Trim().ToUpper() + callaza_l_sFixChar + callaza_l_sTermChar;
                    }


                    // The payee street, city and country come from the business partner record,
                    // not from the payment row.
                    callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + callaza_l_htBPInfo["street"].ToString().PadRight(35, ' ').Substring(0, 35).Trim().ToUpper() + callaza_l_sFixChar + callaza_l_sTermChar;
                    callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + callaza_l_htBPInfo["city"].ToString().PadRight(35, ' ').Substring(0, 35).Trim().ToUpper() + callaza_l_sFixChar + callaza_l_sTermChar;
                    callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + callaza_l_htBPInfo["country"].ToString().PadRight(35, ' ').Substring(0, 35).Trim().ToUpper() + callaza_l_sFixChar + callaza_l_sTermChar;




                    // nazov banky
                    callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + callaza_l_htBPBankInfo["name"].ToString().PadRight(35, ' ').Substring(0, 35).Trim().ToUpper() + callaza_l_sFixChar + callaza_l_sTermChar;

                    // adresa banky
                    callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + callaza_l_htBPBankInfo["street"].ToString().PadRight(35, ' ').Substring(0, 35).Trim().ToUpper() + callaza_l_sFixChar + callaza_l_sTermChar;

                    // kod banky
                    {
                        // The bank location field uses the bank's city; when that is blank after
                        // trimming, the branch value is used instead.
                        string callaza_l_sBranch = callaza_l_htBPBankInfo["city"].ToString().Trim();
                        if (callaza_l_sBranch == "") { callaza_l_sBranch = callaza_l_htBPBankInfo["branch"].ToString(); }
                        callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + callaza_l_sBranch.PadRight(35, ' ').Substring(0, 35).Trim().ToUpper() + callaza_l_sFixChar + callaza_l_sTermChar;
                    }

                    // krajina banky
                    callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + callaza_l_htBPBankInfo["country"].ToString().PadRight(35, ' ').Substring(0, 35).Trim().ToUpper() + callaza_l_sFixChar + callaza_l_sTermChar;


                    // informacie pre prijemcu variabilny symbol
                    if (callaza_l_objDataRowPLPR["Avizo"].ToString() != "")
                        callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + "VS:" + callaza_l_objDataRowPLPR["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10) + callaza_l_sFixChar + callaza_l_sTermChar;
                    else
                        callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + "VS:" + callaza_l_objDataRowPLPR["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10) + callaza_l_sFixChar + callaza_l_sTermChar;
                    // SS and KS are always padded here, so empty values become SS:0000000000 and
                    // KS:0000, while VS again prefers Avizo over VarSym.
                    callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + "SS:" + callaza_l_objDataRowPLPR["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10) + callaza_l_sFixChar + callaza_l_sTermChar;
                    callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + "KS:" + callaza_l_objDataRowPLPR["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4) + callaza_l_sFixChar + callaza_l_sTermChar;



                    // informacie pre prijemcu male pole
                    string callaza_l_sPozn = callaza_l_objDataRowPLPR["Pozn"].ToString().ToUpper();
                    // The note is quoted and upper-cased but not shortened.
                    callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + callaza_l_sPozn + callaza_l_sFixChar + callaza_l_sTermChar;



                    // UPV code
                    callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + callaza_l_objDataRowPLPR["Charges"].ToString().PadRight(3, ' ').Substring(0, 3) + callaza_l_sFixChar + callaza_l_sTermChar;


                    // payments method
                    callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + "1" + callaza_l_sFixChar + callaza_l_sTermChar;


                    // country code payment transaction type
                    {
                        // The partner's country code is appended to the transaction type below.
                        string callaza_l_sCountryCode = callaza_l_htBPInfo["countrycode"].ToString();

                        string callaza_l_sTypeTransaction;
                        // The transaction type is KS padded to 4 digits with its first character
                        // dropped, or 120 when KS is empty, followed by N, the country code and 1.
                        // For example, KS 308 becomes 0308, then 308, and with country code SK the
                        // field is 308NSK1; KS 1120 gives 120NSK1.
                        if (callaza_l_objDataRowPLPR["ConsSym"].ToString() != "")
                            callaza_l_sTypeTransaction = callaza_l_objDataRowPLPR["ConsSym"].ToString().PadLeft(4, '0').Substring(1, 3);
                        else
                            callaza_l_sTypeTransaction = "120";
                        callaza_l_sTypeTransaction += "N";
                        callaza_l_sTypeTransaction += callaza_l_sCountryCode;
                        callaza_l_sTypeTransaction += "1";
                        // This is the last field of the record, so no comma follows.
                        callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + callaza_l_sTypeTransaction + callaza_l_sFixChar;
                    }




                    // Recoding is applied to the whole line before it is written.
                    callaza_l_sValue = CALLAZA_m_PrekodujRetazec(callaza_l_sValue, "", false);
                    callaza_l_objStreamWriter.WriteLine(callaza_l_sValue);



                } // foreach (System.Data.DataRow callaza_l_objDataRowPLPR in callaza_l_objDataTable.Rows)




                // koniec suboru
                callaza_l_ijj++;


                // The closing line has the same form as in the type 1 layout: record 9, the
                // payment count plus one, and the summed amount.
                callaza_l_sValue = "";
                callaza_l_sValue = callaza_l_sValue + "9" + callaza_l_sTermChar;
                callaza_l_sValue = callaza_l_sValue + callaza_l_sFixChar + callaza_l_ijj.ToString().PadLeft(3, '0') + callaza_l_sFixChar + callaza_l_sTermChar;
                callaza_l_sValue = callaza_l_sValue + CALLAZA_m_TransformNumberToString(callaza_l_decControlSum, 2);

                callaza_l_sFullValue = callaza_l_sValue;
                callaza_l_objStreamWriter.WriteLine(callaza_l_sFullValue);




                callaza_l_objStreamWriter.Flush();
                callaza_l_objStreamWriter.Close();
                // Marks the finished file read-only and archived only after the writer has been
                // closed.
                File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);

                callaza_l_bRetVal = true;


            }
            catch (Exception ex)
            {
                // The writer exists once the file is opened, so a failure inside the loop closes
                // and deletes the partly written file.
                if (callaza_l_objStreamWriter != null)
                {
                    try
                    {
                        callaza_l_objStreamWriter.Close();
                        File.Delete((callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt));
                    }
                    catch { }
                }

                try
                {
                    // Same series cleanup as in the other layouts; its errors are ignored.
                    if (callaza_a_sSeries != "")
                    {
                        callaza_r_sSqlCommand = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_l_sSeries);
                        CALLAZA_m_ExecSQLCommand(callaza_r_sSqlCommand);
                    }
                }
                catch { }


                // Shows the raw exception text; the method then returns false.
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }



            return callaza_l_bRetVal;

        }

    }
}
