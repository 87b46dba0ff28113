/*
 * Builds ISO 20022 pain.001.001.03 credit-transfer XML files for one payment series, in two
 * layouts (SEPA01 and SEPA04). Each method returns true once the file is written. Each runs three
 * queries keyed by the series: the payment rows, the rows that each open one payment block, and a
 * control sum. It stops with a message box if the payment query returns an ERR column, then
 * reserves a file name through CALLAZA_m_GetNextFileNameDB. It builds the group header and one
 * PmtInf block per sequence row as concatenated text, parses that text into fragments under a
 * Document root, writes the file as indented UTF-8 and marks it read-only. On any exception it
 * deletes the partly written file, runs callaza_i_sSelectDeleteBABO1 for the series and shows the
 * error.
 */
using System;
using System.Collections;
using System.Data;
using System.Xml;
using SAPbouiCOM;
using CALLAZA.Base;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        /// <summary>
        /// Returns false in three cases: the payment query reports ERR, no file name can be
        /// reserved, or any exception. The out path is assigned as soon as the file name is known,
        /// so it can be non-empty even when false is returned. For example, a path "C:\out\", a
        /// reserved name "PAY0007", an extension ".xml" and a length of 4 give the file id "0007"
        /// and the output "C:\out\PAY0007.xml".
        /// </summary>
        public bool CALLAZA_m_CreateFile_SEPA01( string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName,
                                                 string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments,
                                                 string callaza_a_sSeries, out string callaza_a_sOutputFile )
        {
            // Becomes true only after the file has been written and its attributes set; every
            // other exit keeps false.
            bool retval = false;
            string sSQLCommand;
            DataTable rsPayment = null;
            DataTable rsBanakSequence = null;
            int PaymentCount;
            string outputFileid;
            decimal suma;
            Hashtable HTMyBankInfo;
            string sMyCompanyName;
            int iColumnLen;
            int iMember;
            string cMyOrig;
            string cMyOrigAdd1;
            string cMyOrigAdd2;
            string cMyOrigAdd3;
            string XMLDocument;
            string sCountry;
            string timeStamp;
            string messageId;
            XmlDocument xmldoc;
            XmlElement xmlroot;
            XmlDocumentFragment BaseNode;
            XmlDocumentFragment GroupXMLNode;
            XmlDocumentFragment TransactionNodes;
            string TransactionsXML;
            string DueDate;
            string TransactionXML;
            int InnerPaymentCount;
            Hashtable HTRecBankInfo;

            // The out parameter must be set before any return, so it starts empty and stays empty
            // on the ERR and file-name exits.
            callaza_a_sOutputFile = "";
            // Declared outside the try so the catch can tell whether writing began: it closes the
            // writer and deletes the file only when the writer exists.
            XmlTextWriter w = null;

            try
            {
                sMyCompanyName = "";
                // Numbers the PmtInf blocks from 1. The number goes into each block's PmtInfId and
                // into every InstrId inside that block.
                PaymentCount = 0;

                #region Check input parameters and DB data

                // The placeholders are replaced as plain text, so the series value is inserted
                // into the SQL exactly as passed. The grouping flag becomes the literal 1 or 0.
                sSQLCommand = callaza_i_sSelectPLPR_01.Replace( "callaza_parameter(Series)", callaza_a_sSeries );
                sSQLCommand = sSQLCommand.Replace( "callaza_parameter(Grouped)", callaza_a_bGroupPayments ? "1" : "0" );
                // Each row of rsPayment becomes one CdtTrfTxInf. The loop below reads its DueDate,
                // CardCode, Avizo, VarSym, SpecSym, ConsSym, DocCur, Amount, Charges, CardName,
                // IBAN and Pozn columns.
                rsPayment = CALLAZA_m_GetDataTable( sSQLCommand );

                sSQLCommand = callaza_i_sSelectSepa_01.Replace( "callaza_parameter(Series)", callaza_a_sSeries );
                // Each row of this table opens one PmtInf block, and its DueDate value selects
                // which payment rows go into that block.
                rsBanakSequence = CALLAZA_m_GetDataTable( sSQLCommand );

                sSQLCommand = callaza_i_sSelectSepa_02.Replace( "callaza_parameter(Series)", callaza_a_sSeries );
                // The control sum comes straight from this query and is not recomputed from
                // rsPayment. CtrlSum therefore shows whatever this query returns.
                suma = CALLAZA_m_ParseDecimal( CALLAZA_m_GetFirstValueFromRecord( sSQLCommand ) );

                #region Check output of procedure I02
                // The payment query signals an error by returning exactly one row with one column
                // named ERR. Any other shape, including zero rows, goes on to file creation.
                if( rsPayment != null && rsPayment.Rows.Count == 1 && rsPayment.Columns.Count == 1 &&
                        rsPayment.Columns[ 0 ].ColumnName == "ERR" )
                {
                    // sSQLCommand is reused here to hold the error code, which is looked up as a
                    // localized business message for the add-on.
                    sSQLCommand = rsPayment.Rows[ 0 ][ 0 ].ToString();
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness( callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", sSQLCommand );
                    // %par1% in the localized text becomes a line break before the message is
                    // shown.
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace( "%par1%", "\r\n" );
                    CALLAZA_p_SboApplication.MessageBox( callaza_i_sErrMsg, 1, "OK", "", "" );
                    // Returns false before any file name is reserved or file created. The finally
                    // block still releases both tables.
                    return retval;
                }
                #endregion

                #endregion Check input parameters

                #region Get file name

                // On failure the method returns false with the out path still empty. On success
                // callaza_a_sFileName is overwritten with the reserved name, and the later path
                // and file id use that name.
                if( !CALLAZA_m_GetNextFileNameDB( callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, 
                                                callaza_a_sSeries, out callaza_a_sFileName ) )
                    return retval;

                // The last callaza_a_iLength characters of the file name become the file id used
                // in every message, payment and instruction id. A file name shorter than that
                // length makes Substring throw.
                outputFileid = callaza_a_sFileName.Substring( callaza_a_sFileName.Length - callaza_a_iLength );
                // Plain concatenation with no separator added, so callaza_a_sPathOut must already
                // end with a path separator.
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

                #endregion

                #region Organisation data
                //Get Bank info
                HTMyBankInfo = CALLAZA_m_GetMyBankInfo( callaza_a_sPayMethCod, false );

                // A double quote, used to wrap the Ccy attribute value of InstdAmt.
                string cCustomProp1 = "\"";
                // Names are cut to iMember (70) characters and address lines to iColumnLen (35).
                iColumnLen = 35;
                iMember = 70;

                // My company info
                CALLAZA_m_GetAdminInfo( "CompanyName", ref sMyCompanyName );

                // The company name is cleaned, then recoded, then cut to length. The address lines
                // below are instead cut before they are recoded.
                cMyOrig = CALLAZA_m_PrekodujRetazec( CALLAZA_m_OcistiRetazecPreXML( sMyCompanyName ), "", false );
                // PadRight followed by Substring always yields exactly 70 characters, so a longer
                // name keeps its first 70 and a short name such as "ACME" is padded and then
                // trimmed back to "ACME".
                cMyOrig = cMyOrig.PadRight( iMember, ' ' ).Substring( 0, iMember ).Trim();
                // The trailing true argument is passed unchanged to CALLAZA_m_GetCompanyAddresses.
                // Only the first two lines are cleaned, cut and recoded here.
                CALLAZA_m_GetCompanyAddresses( out cMyOrigAdd1, out cMyOrigAdd2, out cMyOrigAdd3, true );

                cMyOrigAdd1 = CALLAZA_m_PrekodujRetazec( CALLAZA_m_OcistiRetazecPreXML( cMyOrigAdd1 ).PadRight( iColumnLen, ' ' ).Substring( 0, iColumnLen ).Trim(), "", false );
                cMyOrigAdd2 = CALLAZA_m_PrekodujRetazec( CALLAZA_m_OcistiRetazecPreXML( cMyOrigAdd2 ).PadRight( iColumnLen, ' ' ).Substring( 0, iColumnLen ).Trim(), "", false );

                // sMyCompanyName serves as a scratch buffer throughout. Here it receives the
                // country, which is copied to sCountry as it is.
                CALLAZA_m_GetAdminInfo( "Country", ref sMyCompanyName );
                sCountry = sMyCompanyName;

                // CreDtTm format with a literal T between date and time. The message id below uses
                // a separate DateTime.Now call with a compact yyyyMMdd-HHmmss format followed by
                // the file id.
                timeStamp = DateTime.Now.ToString( "yyyy-MM-ddTHH:mm:ss" );
                messageId = DateTime.Now.ToString( "yyyyMMdd-HHmmss" ) + "-" + outputFileid;
                #endregion

                #region Create XML

                // The skeleton Document element, with the pain.001.001.03 namespace and schema
                // location, is parsed first. All content is later placed under it.
                xmldoc = new XmlDocument();

                // Document root
                XMLDocument = "<?xml version='1.0' encoding='UTF-8'?>";
                XMLDocument += "<Document xmlns='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03' " +
                              "xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' " +
                              "xsi:schemaLocation='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03 pain.001.001.03.xsd'>";
                XMLDocument += "</Document>";

                xmldoc.LoadXml( XMLDocument );

                xmlroot = xmldoc.DocumentElement;

                BaseNode = xmldoc.CreateDocumentFragment();
                GroupXMLNode = xmldoc.CreateDocumentFragment();

                XMLDocument = "<GrpHdr>";
                // Message Id
                sMyCompanyName = "MS-" + messageId;
                // MsgId is "MS-", the message id, "-", _sAddonVersionNum and a final "N". With
                // file id 0007 it reads MS-<yyyyMMdd-HHmmss>-0007-<version>N.
                XMLDocument += "<MsgId>" + sMyCompanyName + "-" + _sAddonVersionNum + "N</MsgId>";
                // Message timestamp
                XMLDocument += "<CreDtTm>" + timeStamp + "</CreDtTm>";
                // Transaction count
                int transactionCount = rsPayment.Rows.Count;
                // NbOfTxs counts every row of rsPayment, whether or not its DueDate matches any
                // sequence row.
                sMyCompanyName = transactionCount.ToString();
                XMLDocument += "<NbOfTxs>" + sMyCompanyName + "</NbOfTxs>";
                // Sum
                sMyCompanyName = CALLAZA_m_TransformNumberToString( suma, 2 );
                XMLDocument += "<CtrlSum>" + sMyCompanyName + "</CtrlSum>";
                // My Company ID
                XMLDocument += "<InitgPty>";
                XMLDocument += "<Nm>" + cMyOrig + "</Nm>";
                if( cMyOrigAdd1 + cMyOrigAdd2 + cMyOrigAdd3 != "" )
                {
                    XMLDocument += "<PstlAdr>";
                    XMLDocument += "<Ctry>" + sCountry + "</Ctry>";
                    if( cMyOrigAdd1 != "" )
                        XMLDocument += "<AdrLine>" + cMyOrigAdd1 + "</AdrLine>";
                    if( cMyOrigAdd2 != "" )
                        XMLDocument += "<AdrLine>" + cMyOrigAdd2 + "</AdrLine>";
                    XMLDocument += "</PstlAdr>";
                }
                XMLDocument += "<Id>";
                XMLDocument += "<OrgId>";
                XMLDocument += "<Othr>";
                CALLAZA_m_GetAdminInfo( "AdditionalIdNumber", ref sMyCompanyName );
                // Spaces are removed, the value is left-padded with zeros to 10 and cut to its
                // first 10 characters. "12 345 678" becomes "0012345678"; "123456789012" becomes
                // "1234567890".
                sMyCompanyName = sMyCompanyName.Replace( " ", "" ).PadLeft( 10, '0' ).Substring( 0, 10 );
                XMLDocument += "<Id>" + sMyCompanyName + "</Id>";
                XMLDocument += "</Othr>";
                XMLDocument += "</OrgId>";
                XMLDocument += "</Id>";
                XMLDocument += "</InitgPty>";
                XMLDocument += "</GrpHdr>";
                // Assigning InnerXml parses the text, so malformed markup throws here and ends in
                // the catch.
                GroupXMLNode.InnerXml = XMLDocument;

                TransactionNodes = xmldoc.CreateDocumentFragment();
                TransactionsXML = "";
                // For each sequence row, the transactions of its date are first collected in
                // XMLDocument. The PmtInf header is then built and the transactions are appended
                // after it, so the header elements precede the CdtTrfTxInf elements.
                foreach( DataRow rsw in rsBanakSequence.Rows )
                {
                    PaymentCount = PaymentCount + 1;
                    XMLDocument = "";
                    DueDate = rsw[ "DueDate" ].ToString();
                    InnerPaymentCount = 0;
                    // The row filter is built from the DueDate value's ToString text. A payment
                    // whose DueDate matches no sequence row never appears in any PmtInf.
                    foreach( DataRow rsl in rsPayment.Select( "DueDate='" + DueDate + "'" ) )
                    {
                        // Restarts at 1 for each block. The third transaction of the second block
                        // gets InstrId IN-<messageId>-2-3.
                        InnerPaymentCount = InnerPaymentCount + 1;
                        // Counterparty data
                        CALLAZA_m_GetBPInfo( rsl[ "CardCode" ].ToString() );

                        //Get Bank info
                        HTRecBankInfo = CALLAZA_m_GetBPBankInfo( rsl );

                        TransactionXML = "<CdtTrfTxInf>";
                        TransactionXML += "<PmtId>";
                        // InstrId + EndToEndId are mandatory to be unique!
                        sMyCompanyName = "IN-" + messageId + "-" + PaymentCount.ToString() + "-" + InnerPaymentCount.ToString();
                        TransactionXML += "<InstrId>" + sMyCompanyName + "</InstrId>";
                        sMyCompanyName = "";
                        // Avizo is tested without Trim, so a whitespace-only Avizo is used instead
                        // of VarSym. Either value is left-padded with zeros to 10 and cut to its
                        // first 10 characters.
                        if( rsl[ "Avizo" ].ToString() != "" )
                            sMyCompanyName = sMyCompanyName + "/VS" + rsl[ "Avizo" ].ToString().PadLeft( 10, '0' ).Substring( 0, 10 );
                        else
                            sMyCompanyName = sMyCompanyName + "/VS" + rsl[ "VarSym" ].ToString().PadLeft( 10, '0' ).Substring( 0, 10 );
                        // Gives /SS followed by 10 characters, or a bare /SS when SpecSym is
                        // blank. A blank Avizo with VarSym "12345", a blank SpecSym and ConsSym
                        // "308" give /VS0000012345/SS/KS0308.
                        if( rsl[ "SpecSym" ].ToString().Trim() != "" )
                            sMyCompanyName = sMyCompanyName + "/SS" + rsl[ "SpecSym" ].ToString().PadLeft( 10, '0' ).Substring( 0, 10 );
                        else
                            sMyCompanyName = sMyCompanyName + "/SS";
                        // ConsSym is padded and cut to 4 characters; when ConsSym is blank only
                        // /KS is added.
                        if( rsl[ "ConsSym" ].ToString().Trim() != "" )
                            sMyCompanyName = sMyCompanyName + "/KS" + rsl[ "ConsSym" ].ToString().PadLeft( 4, '0' ).Substring( 0, 4 );
                        else
                            sMyCompanyName = sMyCompanyName + "/KS";
                        TransactionXML += "<EndToEndId>" + sMyCompanyName + "</EndToEndId>";
                        TransactionXML += "</PmtId>";
                        TransactionXML += "<Amt>";
                        sMyCompanyName = rsl[ "DocCur" ].ToString();
                        // The currency code from DocCur goes into the Ccy attribute, quoted with
                        // cCustomProp1.
                        TransactionXML += "<InstdAmt Ccy=" + cCustomProp1 + sMyCompanyName + cCustomProp1 + ">";
                        // Amount is parsed to decimal and written with 2 decimals, matching the
                        // CtrlSum formatting.
                        sMyCompanyName = CALLAZA_m_TransformNumberToString( CALLAZA_m_ParseDecimal( rsl[ "Amount" ].ToString() ), 2 );
                        TransactionXML += sMyCompanyName + "</InstdAmt>";
                        TransactionXML += "</Amt>";
                        // The Charges column is copied into ChrgBr unchanged.
                        sMyCompanyName = rsl[ "Charges" ].ToString();
                        TransactionXML += "<ChrgBr>" + sMyCompanyName + "</ChrgBr>";
                        TransactionXML += "<CdtrAgt>";
                        TransactionXML += "<FinInstnId>";
                        // Hashtable returns null for a missing key, so a missing swift entry
                        // throws on ToString and the file is not produced.
                        sMyCompanyName = HTRecBankInfo[ "swift" ].ToString();
                        TransactionXML += "<BIC>" + sMyCompanyName + "</BIC>";
                        TransactionXML += "</FinInstnId>";
                        TransactionXML += "</CdtrAgt>";
                        TransactionXML += "<Cdtr>";
                        // The creditor name goes through CALLAZA_m_OcistiRetazecPreXML2, is cut to
                        // 70 characters and is then recoded.
                        sMyCompanyName = CALLAZA_m_PrekodujRetazec( CALLAZA_m_OcistiRetazecPreXML2( rsl[ "CardName" ].ToString() ).PadRight( iMember, ' ' ).Substring( 0, iMember ).Trim(), "", false );
                        TransactionXML += "<Nm>" + sMyCompanyName + "</Nm>";
                        TransactionXML += "</Cdtr>";
                        TransactionXML += "<CdtrAcct>";
                        TransactionXML += "<Id>";
                        // Spaces are removed from the creditor IBAN; no other check is made here.
                        sMyCompanyName = rsl[ "IBAN" ].ToString().Replace( " ", "" );
                        TransactionXML += "<IBAN>" + sMyCompanyName + "</IBAN>";
                        TransactionXML += "</Id>";
                        TransactionXML += "</CdtrAcct>";
                        // RmtInf/Ustrd is emitted only when Pozn is non-empty after cleaning and
                        // recoding. Its length is not cut.
                        sMyCompanyName = CALLAZA_m_PrekodujRetazec( CALLAZA_m_OcistiRetazecPreXML( rsl[ "Pozn" ].ToString() ), "", false );
                        if( sMyCompanyName != "" )
                        {
                            TransactionXML += "<RmtInf>";
                            TransactionXML += "<Ustrd>" + sMyCompanyName + "</Ustrd>";
                            TransactionXML += "</RmtInf>";
                        }
                        TransactionXML += "</CdtTrfTxInf>";
                        XMLDocument += TransactionXML;
                    }
                    // PmtInfId is PM-<messageId>-<block number>, so block 2 of file 0007 ends in
                    // -0007-2.
                    TransactionXML = "<PmtInf>";
                    sMyCompanyName = "PM-" + messageId + "-" + PaymentCount.ToString();
                    TransactionXML += "<PmtInfId>" + sMyCompanyName + "</PmtInfId>";
                    TransactionXML += "<PmtMtd>TRF</PmtMtd>";
                    // BtchBookg false asks for each transaction to be booked individually rather
                    // than as one batch entry. Priority NORM and service level SEPA are fixed for
                    // every block.
                    TransactionXML += "<BtchBookg>false</BtchBookg>";
                    TransactionXML += "<PmtTpInf>";
                    TransactionXML += "<InstrPrty>NORM</InstrPrty>";
                    TransactionXML += "<SvcLvl>";
                    TransactionXML += "<Cd>SEPA</Cd>";
                    TransactionXML += "</SvcLvl>";
                    TransactionXML += "</PmtTpInf>";
                    // The sequence row's DueDate is converted by CALLAZA_m_DateToSep with "-" as
                    // the separator and becomes the requested execution date.
                    sMyCompanyName = CALLAZA_m_DateToSep( DueDate, "-" );
                    TransactionXML += "<ReqdExctnDt>" + sMyCompanyName + "</ReqdExctnDt>";
                    TransactionXML += "<Dbtr>";
                    TransactionXML += "<Nm>" + cMyOrig + "</Nm>";
                    // The debtor block repeats the name and address rules used for InitgPty in the
                    // group header.
                    if( cMyOrigAdd1 + cMyOrigAdd2 + cMyOrigAdd3 != "" )
                    {
                        TransactionXML += "<PstlAdr>";
                        TransactionXML += "<Ctry>" + sCountry + "</Ctry>";
                        if( cMyOrigAdd1 != "" )
                            TransactionXML += "<AdrLine>" + cMyOrigAdd1 + "</AdrLine>";
                        if( cMyOrigAdd2 != "" )
                            TransactionXML += "<AdrLine>" + cMyOrigAdd2 + "</AdrLine>";
                        TransactionXML += "</PstlAdr>";
                    }
                    TransactionXML += "</Dbtr>";
                    TransactionXML += "<DbtrAcct>";
                    TransactionXML += "<Id>";
                    // The debtor IBAN and BIC come from the bank chosen by callaza_a_sPayMethCod;
                    // spaces are removed from the IBAN.
                    sMyCompanyName = HTMyBankInfo[ "iban" ].ToString().Replace( " ", "" );
                    TransactionXML += "<IBAN>" + sMyCompanyName + "</IBAN>";
                    TransactionXML += "</Id>";
                    TransactionXML += "</DbtrAcct>";
                    TransactionXML += "<DbtrAgt>";
                    TransactionXML += "<FinInstnId>";
                    sMyCompanyName = HTMyBankInfo[ "swift" ].ToString();
                    TransactionXML += "<BIC>" + sMyCompanyName + "</BIC>";
                    // The bank name is cleaned, cut to 70 characters and recoded.
                    sMyCompanyName = CALLAZA_m_PrekodujRetazec( CALLAZA_m_OcistiRetazecPreXML( HTMyBankInfo[ "bankname" ].ToString() ).PadRight( iMember, ' ' ).Substring( 0, iMember ).Trim(), "", false );
                    TransactionXML += "<Nm>" + sMyCompanyName + "</Nm>";
                    TransactionXML += "</FinInstnId>";
                    TransactionXML += "</DbtrAgt>";
                    // The transactions collected for this date come last. A date with no matching
                    // payments still yields a PmtInf with no CdtTrfTxInf.
                    TransactionXML += XMLDocument;
                    TransactionXML += "</PmtInf>";
                    TransactionsXML += TransactionXML;
                }
                // Parses all PmtInf blocks at once, so a markup error in any transaction stops the
                // whole file.
                TransactionNodes.InnerXml = TransactionsXML;

                // CstmrCdtTrfInitn
                XMLDocument = "<CstmrCdtTrfInitn>";
                // The fragments are read back as text and joined as GrpHdr followed by the PmtInf
                // blocks.
                XMLDocument += GroupXMLNode.InnerXml;
                XMLDocument += TransactionNodes.InnerXml;
                XMLDocument += "</CstmrCdtTrfInitn>";
                // The joined text is parsed and then placed under the Document element. Parsing it
                // there lets the child elements take the root's default pain.001 namespace.
                BaseNode.InnerXml = XMLDocument;

                // Put it together
                xmlroot.InnerXml = BaseNode.InnerXml;

                // Write file
                w = new XmlTextWriter( callaza_a_sOutputFile, System.Text.Encoding.UTF8 );
                // WriteContentTo writes the XML declaration and the Document element through the
                // indenting writer.
                w.Formatting = System.Xml.Formatting.Indented;
                xmldoc.WriteContentTo( w );
                w.Flush();
                // Closing the writer flushes the file and releases its handle before the file
                // attributes are changed.
                w.Close();

                // Force read-only file
                System.IO.File.SetAttributes( callaza_a_sOutputFile, System.IO.FileAttributes.ReadOnly | System.IO.FileAttributes.Archive );

                // Reached only when parsing, writing and the attribute change have all succeeded.
                retval = true;

                #endregion
            }
            catch( Exception ep )
            {
                // The writer exists only once writing has begun, so a failure before that point
                // deletes no file. Errors while closing or deleting are swallowed.
                if( w != null )
                {
                    try
                    {
                        w.Close();
                        // Rebuilds the path from the reserved name, so the out value still names
                        // the file after it is deleted and false is returned.
                        callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
                        System.IO.File.Delete( callaza_a_sOutputFile );
                    }
                    catch
                    {
                    }
                }

                try
                {
                    // Runs callaza_i_sSelectDeleteBABO1 for the series only when a series was
                    // given. Its errors are swallowed so the original exception message is still
                    // shown.
                    if( callaza_a_sSeries != "" )
                    {
                        sSQLCommand = callaza_i_sSelectDeleteBABO1.Replace( "callaza_parameter", callaza_a_sSeries );
                        CALLAZA_m_ExecSQLCommand( sSQLCommand );
                    }
                }
                catch
                { }

                // Only the exception message is shown; the method then returns false.
                CALLAZA_p_SboApplication.MessageBox( ep.Message, 1, "", "", "" );
            }
            finally
            {
                // Runs on every exit, including the early returns after the ERR check and a failed
                // file-name reservation.
                CALLAZA_m_ReleaseDataTable( rsPayment );
                CALLAZA_m_ReleaseDataTable( rsBanakSequence );
            }

            return retval;
        }

        /// <summary>
        /// Same flow as CALLAZA_m_CreateFile_SEPA01, but the creditor gets a postal address (post
        /// code, town, country, street), the debtor address uses post code and town instead of up
        /// to two address lines, the debtor account carries Ccy EUR, the initiating party Id is a
        /// fixed text, and the EndToEndId has no /SS part.
        /// </summary>
        public bool CALLAZA_m_CreateFile_SEPA04( string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName,
                                                 string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments,
                                                 string callaza_a_sSeries, out string callaza_a_sOutputFile )
        {
            bool retval = false;
            string sSQLCommand;
            DataTable rsPayment = null;
            DataTable rsBanakSequence = null;
            int PaymentCount;
            string outputFileid;
            decimal suma;
            Hashtable HTMyBankInfo;
            string sMyCompanyName;
            int iColumnLen;
            int iMember;
            string cMyOrig;
            string cMyOrigAdd1;
            string cMyOrigAdd2;
            string cMyOrigAdd3;
            string XMLDocument;
            string sCountry;
            Hashtable HTAdmin;
            string cMyOrigCity;
            string timeStamp;
            string messageId;
            XmlDocument xmldoc;
            XmlElement xmlroot;
            XmlDocumentFragment BaseNode;
            XmlDocumentFragment GroupXMLNode;
            XmlDocumentFragment TransactionNodes;
            string TransactionsXML;
            string DueDate;
            string TransactionXML;
            int InnerPaymentCount;
            Hashtable HTRecBInfo;
            Hashtable HTRecBankInfo;

            // Starts empty so the ERR and file-name exits return false with no path.
            callaza_a_sOutputFile = "";
            XmlTextWriter w = null;

            try
            {
                sMyCompanyName = "";
                // Block counter starting at 1, used in PmtInfId and InstrId exactly as in SEPA01.
                PaymentCount = 0;

                #region Check input parameters and DB data

                // The same three series-keyed queries as in SEPA01 supply the payment rows, the
                // rows that open blocks, and the control sum.
                sSQLCommand = callaza_i_sSelectPLPR_01.Replace( "callaza_parameter(Series)", callaza_a_sSeries );
                sSQLCommand = sSQLCommand.Replace( "callaza_parameter(Grouped)", callaza_a_bGroupPayments ? "1" : "0" );
                rsPayment = CALLAZA_m_GetDataTable( sSQLCommand );

                sSQLCommand = callaza_i_sSelectSepa_01.Replace( "callaza_parameter(Series)", callaza_a_sSeries );
                rsBanakSequence = CALLAZA_m_GetDataTable( sSQLCommand );

                sSQLCommand = callaza_i_sSelectSepa_02.Replace( "callaza_parameter(Series)", callaza_a_sSeries );
                suma = CALLAZA_m_ParseDecimal( CALLAZA_m_GetFirstValueFromRecord( sSQLCommand ) );

                #region Check output of procedure I02
                // A single-row, single-column ERR result reports a database error and ends the
                // method with false.
                if( rsPayment != null && rsPayment.Rows.Count == 1 && rsPayment.Columns.Count == 1 &&
                        rsPayment.Columns[ 0 ].ColumnName == "ERR" )
                {
                    sSQLCommand = rsPayment.Rows[ 0 ][ 0 ].ToString();
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness( callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", sSQLCommand );
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace( "%par1%", "\r\n" );
                    CALLAZA_p_SboApplication.MessageBox( callaza_i_sErrMsg, 1, "OK", "", "" );
                    return retval;
                }
                #endregion

                #endregion Check input parameters

                #region Get file name

                // A failed reservation returns false. On success the reserved name replaces
                // callaza_a_sFileName and its last callaza_a_iLength characters become the file
                // id.
                if( !CALLAZA_m_GetNextFileNameDB( callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, 
                                                callaza_a_sSeries, out callaza_a_sFileName ) )
                    return retval;
                // The last callaza_a_iLength characters of the file name become the file id used
                // in every message, payment and instruction id. A file name shorter than that
                // length makes Substring throw.
                outputFileid = callaza_a_sFileName.Substring( callaza_a_sFileName.Length - callaza_a_iLength );
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

                #endregion

                #region Organisation data
                //Get Bank info
                HTMyBankInfo = CALLAZA_m_GetMyBankInfo( callaza_a_sPayMethCod, false );

                string cCustomProp1 = "\"";
                iColumnLen = 35;
                iMember = 70;

                // My company info
                CALLAZA_m_GetAdminInfo( "CompanyName", ref sMyCompanyName );
                cMyOrig = CALLAZA_m_PrekodujRetazec( CALLAZA_m_OcistiRetazecPreXML( sMyCompanyName ), "", false );
                // The company name is cut to 70 characters after cleaning and recoding.
                cMyOrig = cMyOrig.PadRight( iMember, ' ' ).Substring( 0, iMember ).Trim();
                CALLAZA_m_GetCompanyAddresses( out cMyOrigAdd1, out cMyOrigAdd2, out cMyOrigAdd3, true );
                cMyOrigAdd1 = CALLAZA_m_PrekodujRetazec( CALLAZA_m_OcistiRetazecPreXML( cMyOrigAdd1 ).PadRight( iColumnLen, ' ' ).Substring( 0, iColumnLen ).Trim(), "", false );
                cMyOrigAdd2 = CALLAZA_m_PrekodujRetazec( CALLAZA_m_OcistiRetazecPreXML( cMyOrigAdd2 ).PadRight( iColumnLen, ' ' ).Substring( 0, iColumnLen ).Trim(), "", false );

                CALLAZA_m_GetAdminInfo( "Country", ref sMyCompanyName );
                // Unlike SEPA01, the country also passes through CALLAZA_m_PrekodujRetazec.
                sCountry = CALLAZA_m_PrekodujRetazec( sMyCompanyName, "", false );

                // HTAdmin supplies the city and post code for the debtor address. The city is
                // cleaned, cut to 35 characters and recoded, while the post code is used as it is.
                HTAdmin = CALLAZA_m_CompanyAddresseADM1();
                cMyOrigCity = CALLAZA_m_PrekodujRetazec( CALLAZA_m_OcistiRetazecPreXML( HTAdmin[ "city" ].ToString() ).PadRight( iColumnLen, ' ' ).Substring( 0, iColumnLen ).Trim(), "", false );

                timeStamp = DateTime.Now.ToString( "yyyy-MM-ddTHH:mm:ss" );
                messageId = DateTime.Now.ToString( "yyyyMMdd-HHmmss" ) + "-" + outputFileid;
                #endregion

                #region Create XML

                xmldoc = new XmlDocument();

                // Document root
                XMLDocument = "<?xml version='1.0' encoding='UTF-8'?>";
                XMLDocument += "<Document xmlns='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03' " +
                              "xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' " +
                              "xsi:schemaLocation='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03 pain.001.001.03.xsd'>";
                XMLDocument += "</Document>";

                xmldoc.LoadXml( XMLDocument );

                xmlroot = xmldoc.DocumentElement;

                BaseNode = xmldoc.CreateDocumentFragment();
                GroupXMLNode = xmldoc.CreateDocumentFragment();

                XMLDocument = "<GrpHdr>";
                // Message Id
                sMyCompanyName = "MS-" + messageId;
                // MsgId is built as in SEPA01: MS-, the message id, the add-on version and a
                // trailing N.
                XMLDocument += "<MsgId>" + sMyCompanyName + "-" + _sAddonVersionNum + "N</MsgId>";
                // Message timestamp
                XMLDocument += "<CreDtTm>" + timeStamp + "</CreDtTm>";
                // Transaction count
                int transactionCount = rsPayment.Rows.Count;
                sMyCompanyName = transactionCount.ToString();
                XMLDocument += "<NbOfTxs>" + sMyCompanyName + "</NbOfTxs>";
                // Sum
                sMyCompanyName = CALLAZA_m_TransformNumberToString( suma, 2 );
                XMLDocument += "<CtrlSum>" + sMyCompanyName + "</CtrlSum>";
                // My Company ID
                XMLDocument += "<InitgPty>";
                XMLDocument += "<Nm>" + cMyOrig + "</Nm>";
                // InitgPty keeps the SEPA01 address rule: PstlAdr appears when any of the three
                // lines is filled, and holds Ctry plus up to two AdrLine elements.
                if( cMyOrigAdd1 + cMyOrigAdd2 + cMyOrigAdd3 != "" )
                {
                    XMLDocument += "<PstlAdr>";
                    XMLDocument += "<Ctry>" + sCountry + "</Ctry>";
                    if( cMyOrigAdd1 != "" )
                        XMLDocument += "<AdrLine>" + cMyOrigAdd1 + "</AdrLine>";
                    if( cMyOrigAdd2 != "" )
                        XMLDocument += "<AdrLine>" + cMyOrigAdd2 + "</AdrLine>";
                    XMLDocument += "</PstlAdr>";
                }
                XMLDocument += "<Id>";
                XMLDocument += "<OrgId>";
                XMLDocument += "<Othr>";
                // A fixed literal is written as the OrgId value, so the header does not depend on
                // company settings.
                sMyCompanyName = "ZEBRAEFDXML";
                XMLDocument += "<Id>" + sMyCompanyName + "</Id>";
                XMLDocument += "</Othr>";
                XMLDocument += "</OrgId>";
                XMLDocument += "</Id>";
                XMLDocument += "</InitgPty>";
                XMLDocument += "</GrpHdr>";
                GroupXMLNode.InnerXml = XMLDocument;

                TransactionNodes = xmldoc.CreateDocumentFragment();
                TransactionsXML = "";
                foreach( DataRow rsw in rsBanakSequence.Rows )
                {
                    PaymentCount++;
                    XMLDocument = "";
                    DueDate = rsw[ "DueDate" ].ToString();
                    InnerPaymentCount = 0;
                    foreach( DataRow rsl in rsPayment.Select( "DueDate='" + DueDate + "'" ) )
                    {
                        InnerPaymentCount++;
                        // Counterparty data
                        HTRecBInfo = CALLAZA_m_GetBPInfo( rsl[ "CardCode" ].ToString() );
                        HTRecBankInfo = CALLAZA_m_GetBPBankInfo( rsl );

                        TransactionXML = "<CdtTrfTxInf>";
                        TransactionXML += "<PmtId>";
                        // InstrId + EndToEndId are mandatory to be unique!
                        sMyCompanyName = "IN-" + messageId + "-" + PaymentCount.ToString() + "-" + InnerPaymentCount.ToString();
                        TransactionXML += "<InstrId>" + sMyCompanyName + "</InstrId>";
                        sMyCompanyName = "";
                        if( rsl[ "Avizo" ].ToString() != "" )
                            sMyCompanyName = sMyCompanyName + "/VS" + rsl[ "Avizo" ].ToString().PadLeft( 10, '0' ).Substring( 0, 10 );
                        else
                            sMyCompanyName = sMyCompanyName + "/VS" + rsl[ "VarSym" ].ToString().PadLeft( 10, '0' ).Substring( 0, 10 );

                        // Without the /SS part, a blank ConsSym and Avizo "77" give
                        // /VS0000000077/KS.
                        if( rsl[ "ConsSym" ].ToString().Trim() != "" )
                            sMyCompanyName = sMyCompanyName + "/KS" + rsl[ "ConsSym" ].ToString().PadLeft( 4, '0' ).Substring( 0, 4 );
                        else
                            sMyCompanyName = sMyCompanyName + "/KS";
                        TransactionXML += "<EndToEndId>" + sMyCompanyName + "</EndToEndId>";
                        TransactionXML += "</PmtId>";
                        TransactionXML += "<Amt>";
                        sMyCompanyName = rsl[ "DocCur" ].ToString();
                        TransactionXML += "<InstdAmt Ccy=" + cCustomProp1 + sMyCompanyName + cCustomProp1 + ">";
                        sMyCompanyName = CALLAZA_m_TransformNumberToString( CALLAZA_m_ParseDecimal( rsl[ "Amount" ].ToString() ), 2 );
                        TransactionXML += sMyCompanyName + "</InstdAmt>";
                        TransactionXML += "</Amt>";
                        sMyCompanyName = rsl[ "Charges" ].ToString();
                        TransactionXML += "<ChrgBr>" + sMyCompanyName + "</ChrgBr>";
                        TransactionXML += "<CdtrAgt>";
                        TransactionXML += "<FinInstnId>";
                        sMyCompanyName = HTRecBankInfo[ "swift" ].ToString();
                        TransactionXML += "<BIC>" + sMyCompanyName + "</BIC>";
                        TransactionXML += "</FinInstnId>";
                        TransactionXML += "</CdtrAgt>";
                        TransactionXML += "<Cdtr>";
                        sMyCompanyName = CALLAZA_m_PrekodujRetazec( CALLAZA_m_OcistiRetazecPreXML2( rsl[ "CardName" ].ToString() ).PadRight( iMember, ' ' ).Substring( 0, iMember ).Trim(), "", false );
                        TransactionXML += "<Nm>" + sMyCompanyName + "</Nm>";
                        // The creditor PstlAdr is always written, even when every part is empty,
                        // which gives empty elements such as <PstCd></PstCd>. The order PstCd,
                        // TwnNm, Ctry, AdrLine follows the pain.001 postal address sequence.
                        TransactionXML += "<PstlAdr>";
                        // The post code and country code are copied unchanged. The city and street
                        // are cleaned, cut to 35 characters and recoded.
                        sMyCompanyName = HTRecBInfo[ "zipcode" ].ToString();
                        TransactionXML += "<PstCd>" + sMyCompanyName + "</PstCd>";
                        sMyCompanyName = CALLAZA_m_PrekodujRetazec( CALLAZA_m_OcistiRetazecPreXML( HTRecBInfo[ "city" ].ToString() ).PadRight( iColumnLen, ' ' ).Substring( 0, iColumnLen ).Trim(), "", false );
                        TransactionXML += "<TwnNm>" + sMyCompanyName + "</TwnNm>";
                        sMyCompanyName = HTRecBInfo[ "countrycode" ].ToString();
                        TransactionXML += "<Ctry>" + sMyCompanyName + "</Ctry>";
                        sMyCompanyName = CALLAZA_m_PrekodujRetazec( CALLAZA_m_OcistiRetazecPreXML( HTRecBInfo[ "street" ].ToString() ).PadRight( iColumnLen, ' ' ).Substring( 0, iColumnLen ).Trim(), "", false );
                        TransactionXML += "<AdrLine>" + sMyCompanyName + "</AdrLine>";
                        TransactionXML += "</PstlAdr>";
                        TransactionXML += "</Cdtr>";
                        TransactionXML += "<CdtrAcct>";
                        TransactionXML += "<Id>";
                        sMyCompanyName = rsl[ "IBAN" ].ToString().Replace( " ", "" );
                        TransactionXML += "<IBAN>" + sMyCompanyName + "</IBAN>";
                        TransactionXML += "</Id>";
                        TransactionXML += "</CdtrAcct>";
                        sMyCompanyName = CALLAZA_m_PrekodujRetazec( CALLAZA_m_OcistiRetazecPreXML( rsl[ "Pozn" ].ToString() ), "", false );
                        if( sMyCompanyName != "" )
                        {
                            TransactionXML += "<RmtInf>";
                            TransactionXML += "<Ustrd>" + sMyCompanyName + "</Ustrd>";
                            TransactionXML += "</RmtInf>";
                        }
                        TransactionXML += "</CdtTrfTxInf>";
                        XMLDocument += TransactionXML;
                    }
                    // The header is built after its transactions so they can be appended at the
                    // end, as in SEPA01.
                    TransactionXML = "<PmtInf>";
                    sMyCompanyName = "PM-" + messageId + "-" + PaymentCount.ToString();
                    TransactionXML += "<PmtInfId>" + sMyCompanyName + "</PmtInfId>";
                    TransactionXML += "<PmtMtd>TRF</PmtMtd>";
                    TransactionXML += "<BtchBookg>false</BtchBookg>";
                    TransactionXML += "<PmtTpInf>";
                    TransactionXML += "<InstrPrty>NORM</InstrPrty>";
                    TransactionXML += "<SvcLvl>";
                    TransactionXML += "<Cd>SEPA</Cd>";
                    TransactionXML += "</SvcLvl>";
                    TransactionXML += "</PmtTpInf>";
                    sMyCompanyName = CALLAZA_m_DateToSep( DueDate, "-" );
                    TransactionXML += "<ReqdExctnDt>" + sMyCompanyName + "</ReqdExctnDt>";
                    TransactionXML += "<Dbtr>";
                    TransactionXML += "<Nm>" + cMyOrig + "</Nm>";
                    // Unlike InitgPty, the debtor address depends only on the first address line.
                    // A company with only a second line gets an address in the header but none in
                    // Dbtr.
                    if( cMyOrigAdd1 != "" )
                    {
                        TransactionXML += "<PstlAdr>";
                        // The post code from HTAdmin is inserted without cleaning or recoding.
                        TransactionXML += "<PstCd>" + HTAdmin[ "zipcode" ].ToString() + "</PstCd>";
                        TransactionXML += "<TwnNm>" + cMyOrigCity + "</TwnNm>";
                        TransactionXML += "<Ctry>" + sCountry + "</Ctry>";
                        TransactionXML += "<AdrLine>" + cMyOrigAdd1 + "</AdrLine>";
                        TransactionXML += "</PstlAdr>";
                    }
                    TransactionXML += "</Dbtr>";
                    TransactionXML += "<DbtrAcct>";
                    TransactionXML += "<Id>";
                    sMyCompanyName = HTMyBankInfo[ "iban" ].ToString().Replace( " ", "" );
                    TransactionXML += "<IBAN>" + sMyCompanyName + "</IBAN>";
                    TransactionXML += "</Id>";
                    // The debtor account currency is always EUR, whatever DocCur the transactions
                    // carry.
                    sMyCompanyName = "EUR";
                    TransactionXML += "<Ccy>" + sMyCompanyName + "</Ccy>";
                    TransactionXML += "</DbtrAcct>";
                    TransactionXML += "<DbtrAgt>";
                    TransactionXML += "<FinInstnId>";
                    sMyCompanyName = HTMyBankInfo[ "swift" ].ToString();
                    TransactionXML += "<BIC>" + sMyCompanyName + "</BIC>";
                    sMyCompanyName = CALLAZA_m_PrekodujRetazec( CALLAZA_m_OcistiRetazecPreXML( HTMyBankInfo[ "bankname" ].ToString() ).PadRight( iMember, ' ' ).Substring( 0, iMember ).Trim(), "", false );
                    TransactionXML += "<Nm>" + sMyCompanyName + "</Nm>";
                    TransactionXML += "</FinInstnId>";
                    TransactionXML += "</DbtrAgt>";
                    TransactionXML += XMLDocument;
                    TransactionXML += "</PmtInf>";
                    TransactionsXML += TransactionXML;
                }
                // Parses the concatenated PmtInf text; a markup error in any block throws and
                // leads to cleanup.
                TransactionNodes.InnerXml = TransactionsXML;

                // CstmrCdtTrfInitn
                XMLDocument = "<CstmrCdtTrfInitn>";
                XMLDocument += GroupXMLNode.InnerXml;
                XMLDocument += TransactionNodes.InnerXml;
                XMLDocument += "</CstmrCdtTrfInitn>";
                // The parsed GrpHdr and PmtInf text is wrapped in CstmrCdtTrfInitn and placed
                // under the namespaced Document root.
                BaseNode.InnerXml = XMLDocument;

                // Put it together
                xmlroot.InnerXml = BaseNode.InnerXml;

                // Write file
                w = new XmlTextWriter( callaza_a_sOutputFile, System.Text.Encoding.UTF8 );
                // The document is written indented, closed, and then marked read-only and archive.
                w.Formatting = System.Xml.Formatting.Indented;
                xmldoc.WriteContentTo( w );
                w.Flush();
                w.Close();

                // Force read-only file
                System.IO.File.SetAttributes( callaza_a_sOutputFile, System.IO.FileAttributes.ReadOnly | System.IO.FileAttributes.Archive );

                retval = true;

                #endregion
            }
            catch( Exception ep )
            {
                // Cleanup matches SEPA01: the file is deleted only if writing began, and errors in
                // that step are swallowed.
                if( w != null )
                {
                    try
                    {
                        w.Close();
                        callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
                        System.IO.File.Delete( callaza_a_sOutputFile );
                    }
                    catch
                    {
                    }
                }

                try
                {
                    // Runs callaza_i_sSelectDeleteBABO1 only for a non-empty series; any error
                    // there is ignored.
                    if( callaza_a_sSeries != "" )
                    {
                        sSQLCommand = callaza_i_sSelectDeleteBABO1.Replace( "callaza_parameter", callaza_a_sSeries );
                        CALLAZA_m_ExecSQLCommand( sSQLCommand );
                    }
                }
                catch
                { }

                CALLAZA_p_SboApplication.MessageBox( ep.Message, 1, "", "", "" );
            }
            finally
            {
                // Releases both tables on every exit path, including the early returns.
                CALLAZA_m_ReleaseDataTable( rsPayment );
                CALLAZA_m_ReleaseDataTable( rsBanakSequence );
            }

            return retval;
        }
    }
}
