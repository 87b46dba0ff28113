/*
 * Builds a SEPA credit-transfer file in the ISO 20022 pain.001.001.03 XML layout for one payment
 * series and writes it to disk, with two layout variants. Each method runs three queries with the
 * series put into them: one for the payment rows, one for the due-date groups and one for the
 * overall total. It stops early with a message if the payment query reports an error, and
 * otherwise reserves the next file name. It then builds the group header and one PmtInf block per
 * due-date group as XML text, loads that into an XmlDocument and writes it as indented UTF-8
 * before marking the file read-only. Any exception after the queries deletes the partly written
 * file, runs the series delete command and shows the exception text.
 */
using callazaBase = CALLAZA.Base;
using callazaEnums = CALLAZA.Base.Enums;

using System;
using System.Data;
using System.ComponentModel;
using System.IO;
using System.Collections;
using System.Xml;

namespace CALLAZA.BANKA
{
	/// <summary>
	/// Obchodná logika doplnku
	/// </summary>
	public class CALLAZA_Bussiness : callazaBase.Bussiness.CALLAZA_Bussiness
	{
        #region variables

        #endregion

        #region methods

        /// <summary>
        /// Returns true only once the file has been written and its attributes set. It returns
        /// false on a reported error, on a failed file-name reservation, or after any exception. On
        /// the two early returns callaza_a_sOutputFile stays empty. After an exception it holds the
        /// target path only if the file name had already been resolved.
        /// </summary>
        public bool CALLAZA_m_CreateFile_SEPA01(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            bool _vr_Result = false;

            callaza_a_sOutputFile = "";
            XmlTextWriter _vl_xw = null;
            string _vl_sSelect;
            DataTable _vl_bs_dt = null;
            DataTable _vl_pl_dt = null;
            // Doubles single quotes so the series can sit inside SQL string literals in the query
            // templates, and turns null into an empty string. For example, A'1 becomes A''1.
            string _vl_sSeries = (callaza_a_sSeries ?? "").Replace("'", "''");
            try
            {
                int _vl_iCounter = 0;

                string _vl_sText, _vl_sMsg;
                decimal _vl_dSum;
                Hashtable _vl_ht_BP, _vl_ht_Bank;
                string _vl_sCurCod;
                int _vl_iLen70, _vl_iLen140;
                string _vl_sCompanyName, _vl_sCompanyAddress1, _vl_sCompanyAddress2, _vl_sCompanyAddress3;
                string _vl_sCompanyCountry;
                string _vl_sUnique;

                XmlDocument _vl_xd = null;
                XmlElement _vl_xe = null;
                XmlDocumentFragment _vl_xdfPAIN008003002, _vl_xdfGrpHdr, _vl_xdfPmtInf;

                string _vl_sPmtInf;
                string _vl_sAllPmtInf;
                string _vl_sText2;
                string _vl_sDueDate;
                int _vl_iNoOfPayments;

                _vl_sText = "";

                //vyberiem udaje potrebne pre zostavenie Bankoveho suboru
                _vl_sSelect = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", _vl_sSeries);
                // The payment query gets both the series and a 1 or 0 grouping flag. The two Sepa
                // queries get only the series. The payment table is loaded before the error check
                // because that same query is how errors are reported.
                _vl_sSelect = _vl_sSelect.Replace("callaza_parameter(Grouped)", callaza_a_bGroupPayments ? "1" : "0");
                _vl_pl_dt = this.CALLAZA_m_GetDataTable(_vl_sSelect);
                _vl_sSelect = callaza_i_sSelectSepa_01.Replace("callaza_parameter(Series)", _vl_sSeries);
                _vl_bs_dt = this.CALLAZA_m_GetDataTable(_vl_sSelect);
                _vl_sSelect = callaza_i_sSelectSepa_02.Replace("callaza_parameter(Series)", _vl_sSeries);
                // The grand total comes from the first value of the third query rather than from
                // adding up the payment rows. It is used only as the header CtrlSum.
                _vl_dSum = this.CALLAZA_m_ParseDecimal(this.CALLAZA_m_GetFirstValueFromRecord(_vl_sSelect));

                //skontrolujem, ci nenasiel chyby vo faktutach
                if (_vl_pl_dt != null && _vl_pl_dt.Rows.Count == 1
                    && _vl_pl_dt.Columns.Count == 1
                    && _vl_pl_dt.Columns[0].ColumnName == "ERR")
                {
                    // The payment query signals a problem by returning exactly one row with a
                    // single column named ERR. That cell is an id, which GetErrMsgBusiness turns
                    // into message text under the "CALLAZA_SP" key.
                    string _vl_sID = _vl_pl_dt.Rows[0][0].ToString();

                    callaza_i_sErrMsg = callaza_i_clsAddOn.CALLAZA_p_AddOnCode.CALLAZA_m_GetErrMsgBusiness("CALLAZA_SP", _vl_sID);
                    // %par1% markers become line breaks before the box is shown. This exit comes
                    // before any file name is reserved, so nothing has to be rolled back.
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return _vr_Result;
                }

                // This overwrites callaza_a_sFileName with the next free name for this series. On
                // false nothing has been written yet, so there is nothing to roll back.
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
                    return _vr_Result;

                // The last callaza_a_iLength characters of the generated name act as the running
                // number. For example, the name SEPA000123 with a length of 6 gives 000123. A
                // length greater than the name length throws here, and the catch block then rolls
                // the series back.
                _vl_sUnique = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

                // Own-bank data for the given payment method. Its iban, swift and bankname entries
                // fill the debtor account and debtor agent of every group. If an entry is missing,
                // calling ToString on the null value throws, and the catch path runs.
                _vl_ht_Bank = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);

                // A double quote used to wrap the Ccy attribute value of InstdAmt.
                string _vl_Q = "\"";

                // Length limits: 70 for names, and 140 / 4 = 35 for address lines. Each value is
                // padded on the right before Substring, so short values don't throw. Trim then
                // removes the padding again. For example, "ABC" becomes 70 characters, is cut to
                // 70 and ends up as "ABC", while an 80-character name keeps its first 70.
                _vl_iLen140 = 140;
                _vl_iLen70 = _vl_iLen140 / 2;
                //beriem len cast stringu s max. dlžkou
                CALLAZA_m_GetAdminInfo("CompanyName", ref _vl_sText);
                // For the company name, both helper calls run before the cut to 70 characters. For
                // the address lines below, the cut happens between OcistiRetazecPreXML and
                // PrekodujRetazec, so the limit counts different text in the two cases.
                _vl_sCompanyName = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(_vl_sText));
                _vl_sCompanyName = _vl_sCompanyName.PadRight(_vl_iLen70, ' ').Substring(0, _vl_iLen70).Trim();

                // The third address line is fetched but never shortened or written as an AdrLine.
                // It only counts toward deciding whether the PstlAdr block appears at all.
                CALLAZA_m_GetCompanyAddresses(out _vl_sCompanyAddress1, out _vl_sCompanyAddress2, out _vl_sCompanyAddress3, true);
                _vl_sCompanyAddress1 = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(_vl_sCompanyAddress1).PadRight(_vl_iLen140 / 4, ' ').Substring(0, _vl_iLen140 / 4).Trim());
                _vl_sCompanyAddress2 = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(_vl_sCompanyAddress2).PadRight(_vl_iLen140 / 4, ' ').Substring(0, _vl_iLen140 / 4).Trim());

                // The country value goes into Ctry exactly as returned, with no length or
                // character handling.
                CALLAZA_m_GetAdminInfo("Country", ref _vl_sText);
                _vl_sCompanyCountry = _vl_sText;

                // CreDtTm uses local time with no zone offset, matching the ISO date-time format
                // without a suffix.
                _vl_sText2 = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
                // The unique part becomes a local timestamp plus the running number from the file
                // name, for example yyyyMMdd-HHmmss-000123. MsgId, PmtInfId and InstrId are all
                // built on it with the prefixes MS-, PM- and IN-.
                _vl_sUnique = DateTime.Now.ToString("yyyyMMdd-HHmmss") + "-" + _vl_sUnique;
                _vl_xd = new XmlDocument();

                // An empty Document root that already carries the pain.001.001.03 default
                // namespace. Loading it first keeps the XML declaration node, which WriteContentTo
                // later writes out. The content is assigned to this root at the end, so it is
                // parsed within the root's namespace scope.
                _vl_sPmtInf = "<?xml version='1.0' encoding='UTF-8'?>";
                _vl_sPmtInf += "<Document xmlns='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xsi:schemaLocation='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03 pain.001.001.03.xsd'>";
                _vl_sPmtInf += "</Document>";
                _vl_xd.LoadXml(_vl_sPmtInf);
                _vl_xe = _vl_xd.DocumentElement;
                // Holds the assembled CstmrCdtTrfInitn element. Assigning its InnerXml checks that
                // the text is well-formed before the text is copied into the root.
                _vl_xdfPAIN008003002 = _vl_xd.CreateDocumentFragment();

                _vl_xdfGrpHdr = _vl_xd.CreateDocumentFragment();

                _vl_sPmtInf = "<GrpHdr>";
                _vl_sText = "MS-" + _vl_sUnique;
                // MsgId has the form MS-<unique>-<_sAddonVersionNum>N.
                _vl_sPmtInf = _vl_sPmtInf + "<MsgId>" + _vl_sText + "-" + _sAddonVersionNum + "N" + "</MsgId>";
                _vl_sPmtInf = _vl_sPmtInf + "<CreDtTm>" + _vl_sText2 + "</CreDtTm>";
                // NbOfTxs counts the rows of the payment table exactly as loaded.
                _vl_iNoOfPayments = _vl_pl_dt.Rows.Count;
                _vl_sText = _vl_iNoOfPayments.ToString();
                _vl_sPmtInf = _vl_sPmtInf + "<NbOfTxs>" + _vl_sText + "</NbOfTxs>"; //v banke

                // The total is written with two decimals by TransformNumberToString.
                _vl_sText = this.CALLAZA_m_TransformNumberToString(_vl_dSum, 2);
                _vl_sPmtInf = _vl_sPmtInf + "<CtrlSum>" + _vl_sText + "</CtrlSum>"; //v banke

                _vl_sPmtInf = _vl_sPmtInf + "<InitgPty>";
                _vl_sPmtInf = _vl_sPmtInf + "<Nm>" + _vl_sCompanyName + "</Nm>";
                // The address block appears if any of the three lines is non-empty. Empty lines
                // among the first two are skipped individually.
                if ((_vl_sCompanyAddress1 + _vl_sCompanyAddress2 + _vl_sCompanyAddress3) != "") //ak aspom jedna adresa je nastavena, tak nastavim cely Adresovy blok
                {
                    _vl_sPmtInf = _vl_sPmtInf + "<PstlAdr>";
                    _vl_sPmtInf = _vl_sPmtInf + "<Ctry>" + _vl_sCompanyCountry + "</Ctry>";
                    if (_vl_sCompanyAddress1 != "")
                        _vl_sPmtInf = _vl_sPmtInf + "<AdrLine>" + _vl_sCompanyAddress1 + "</AdrLine>";
                    if (_vl_sCompanyAddress2 != "")
                        _vl_sPmtInf = _vl_sPmtInf + "<AdrLine>" + _vl_sCompanyAddress2 + "</AdrLine>";
                    _vl_sPmtInf = _vl_sPmtInf + "</PstlAdr>";
                }
                _vl_sPmtInf = _vl_sPmtInf + "<Id>";
                _vl_sPmtInf = _vl_sPmtInf + "<OrgId>";
                _vl_sPmtInf = _vl_sPmtInf + "<Othr>";
                // Spaces are removed, then the value is padded on the left with zeros to 10
                // characters and the first 10 are kept. For example, "12 345" becomes
                // "0000012345", and a 12-character value keeps its first 10. The value is read
                // into the reused _vl_sText through ref.
                CALLAZA_m_GetAdminInfo("AdditionalIdNumber", ref _vl_sText); //v banke
                _vl_sText = _vl_sText.Replace(" ", "").PadLeft(10, '0').Substring(0, 10);
                _vl_sPmtInf = _vl_sPmtInf + "<Id>" + _vl_sText + "</Id>";
                _vl_sPmtInf = _vl_sPmtInf + "</Othr>";
                _vl_sPmtInf = _vl_sPmtInf + "</OrgId>";
                _vl_sPmtInf = _vl_sPmtInf + "</Id>";
                _vl_sPmtInf = _vl_sPmtInf + "</InitgPty>";
                _vl_sPmtInf = _vl_sPmtInf + "</GrpHdr>";
                // The header text is parsed here. Any value that makes it malformed XML throws,
                // and the catch path then deletes and rolls back.
                _vl_xdfGrpHdr.InnerXml = _vl_sPmtInf;

                _vl_xdfPmtInf = _vl_xd.CreateDocumentFragment();

                _vl_sAllPmtInf = "";

                // One pass per due-date group row. _vl_iCounter numbers the groups from 1 and
                // appears in both PmtInfId and InstrId.
                foreach (DataRow _vl_bs_row in _vl_bs_dt.Rows)
                {
                    _vl_iCounter += 1;
                    _vl_sMsg = "";
                    _vl_sDueDate = _vl_bs_row["DueDate"].ToString();

                    int _vl_iThis_iCounter = 0;
                    // Payment rows are matched to the group by comparing the DueDate text of the
                    // group row with the DueDate column in a DataTable filter. They match only
                    // when both tables render the date the same way.
                    foreach (DataRow _vl_pl_row in _vl_pl_dt.Select("DueDate='" + _vl_sDueDate + "'"))
                    {
                        _vl_iThis_iCounter += 1;
                        this.CALLAZA_m_GetBPInfo(_vl_pl_row["CardCode"].ToString());
                        // The partner bank data for this payment row. Its swift entry becomes the
                        // creditor agent BIC.
                        _vl_ht_BP = this.CALLAZA_m_GetBPBankInfo(_vl_pl_row);

                        //vypisem jednotlive platby
                        _vl_sPmtInf = "<CdtTrfTxInf>";
                        _vl_sPmtInf += "<PmtId>";
                        // For example, the third payment of the second group gets IN-<unique>-2-3,
                        // so InstrId values stay distinct within the file.
                        _vl_sText = "IN-" + _vl_sUnique + "-" + _vl_iCounter.ToString() + "-" + _vl_iThis_iCounter.ToString();
                        _vl_sPmtInf = _vl_sPmtInf + "<InstrId>" + _vl_sText + "</InstrId>";
                        _vl_sText = "";

                        //VariableSymbol a ostatne
                        if (_vl_pl_row["Avizo"].ToString() != "")
                        {
                            // EndToEndId has the form /VS…/SS…/KS…. A non-empty Avizo takes
                            // precedence over VarSym, and Avizo is tested without trimming. Each
                            // part is padded on the left with zeros, then cut to its first N
                            // characters. For example, VarSym "123" with no SS and no KS gives
                            // "/VS0000000123/SS/KS".
                            _vl_sText += "/VS" + _vl_pl_row["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        else
                        {
                            _vl_sText += "/VS" + _vl_pl_row["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        if (_vl_pl_row["SpecSym"].ToString().Trim() != "")
                        {
                            _vl_sText += "/SS" + _vl_pl_row["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        else
                        {
                            _vl_sText += "/SS";
                        }
                        if (_vl_pl_row["ConsSym"].ToString().Trim() != "")
                        {
                            // The constant symbol is limited to 4 characters. "8" becomes "0008",
                            // and "12345" becomes "1234".
                            _vl_sText += "/KS" + _vl_pl_row["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
                        }
                        else
                        {
                            _vl_sText += "/KS";
                        }

                        _vl_sPmtInf = _vl_sPmtInf + "<EndToEndId>" + _vl_sText + "</EndToEndId>";
                        _vl_sPmtInf = _vl_sPmtInf + "</PmtId>";

                        _vl_sPmtInf = _vl_sPmtInf + "<Amt>";
                        // The currency comes from each payment row's DocCur, so transactions in
                        // one group can carry different currencies.
                        _vl_sCurCod = _vl_pl_row["DocCur"].ToString();
                        _vl_sPmtInf = _vl_sPmtInf + "<InstdAmt Ccy=" + _vl_Q + _vl_sCurCod + _vl_Q + ">";
                        // The row amount is parsed and rewritten with two decimals. For example,
                        // 1500 becomes "1500.00" if TransformNumberToString formats it that way.
                        _vl_sText = this.CALLAZA_m_TransformNumberToString(this.CALLAZA_m_ParseDecimal(_vl_pl_row["Amount"].ToString()), 2);
                        _vl_sPmtInf = _vl_sPmtInf + _vl_sText + "</InstdAmt>";
                        _vl_sPmtInf = _vl_sPmtInf + "</Amt>";
                        // In this layout the charge bearer is set per transaction, straight from
                        // the row's Charges column.
                        _vl_sText = _vl_pl_row["Charges"].ToString();
                        _vl_sPmtInf = _vl_sPmtInf + "<ChrgBr>" + _vl_sText + "</ChrgBr>";
                        _vl_sPmtInf = _vl_sPmtInf + "<CdtrAgt>";
                        _vl_sPmtInf = _vl_sPmtInf + "<FinInstnId>";
                        _vl_sText = (_vl_ht_BP["swift"]).ToString();
                        _vl_sPmtInf = _vl_sPmtInf + "<BIC>" + _vl_sText + "</BIC>";
                        _vl_sPmtInf = _vl_sPmtInf + "</FinInstnId>";
                        _vl_sPmtInf = _vl_sPmtInf + "</CdtrAgt>";

                        _vl_sPmtInf = _vl_sPmtInf + "<Cdtr>";
                        // The creditor name is limited to 70 characters in the same way as the
                        // address lines: cut after OcistiRetazecPreXML and before PrekodujRetazec.
                        _vl_sText = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(_vl_pl_row["CardName"].ToString()).PadRight(_vl_iLen70, ' ').Substring(0, _vl_iLen70).Trim());
                        _vl_sPmtInf = _vl_sPmtInf + "<Nm>" + _vl_sText + "</Nm>";
                        _vl_sPmtInf = _vl_sPmtInf + "</Cdtr>";

                        _vl_sPmtInf = _vl_sPmtInf + "<CdtrAcct>";
                        _vl_sPmtInf = _vl_sPmtInf + "<Id>";
                        // Spaces are removed from the creditor IBAN. No other formatting or check
                        // is applied.
                        _vl_sText = (_vl_pl_row["IBAN"]).ToString().Replace(" ", "");
                        _vl_sPmtInf = _vl_sPmtInf + "<IBAN>" + _vl_sText + "</IBAN>";
                        _vl_sPmtInf = _vl_sPmtInf + "</Id>";
                        _vl_sPmtInf = _vl_sPmtInf + "</CdtrAcct>";

                        // RmtInf/Ustrd is written only when the note is still non-empty after both
                        // helper calls.
                        _vl_sText = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(_vl_pl_row["Pozn"].ToString()));
                        if (_vl_sText != "")
                        {
                            _vl_sPmtInf = _vl_sPmtInf + "<RmtInf>";
                            _vl_sPmtInf = _vl_sPmtInf + "<Ustrd>" + _vl_sText + "</Ustrd>";
                            _vl_sPmtInf = _vl_sPmtInf + "</RmtInf>";
                        }

                        _vl_sPmtInf = _vl_sPmtInf + "</CdtTrfTxInf>";

                        // Collects this group's CdtTrfTxInf elements so they can be placed after
                        // the debtor agent in the PmtInf block.
                        _vl_sMsg += _vl_sPmtInf;
                    }

                    //vypisem jednotlive platby za danu splatnost
                    _vl_sPmtInf = "<PmtInf>";
                    // One PmtInf block is written for every group row, even when no payment row
                    // matched its due date. Such a block then contains no transactions.
                    _vl_sText = "PM-" + _vl_sUnique + "-" + _vl_iCounter.ToString();
                    _vl_sPmtInf = _vl_sPmtInf + "<PmtInfId>" + _vl_sText + "</PmtInfId>";
                    // Fixed values: transfer method TRF, no batch booking, NORM priority and the
                    // SEPA service level.
                    _vl_sPmtInf = _vl_sPmtInf + "<PmtMtd>TRF</PmtMtd>";
                    _vl_sPmtInf = _vl_sPmtInf + "<BtchBookg>false</BtchBookg>";
                    _vl_sPmtInf = _vl_sPmtInf + "<PmtTpInf>";
                    _vl_sPmtInf = _vl_sPmtInf + "<InstrPrty>NORM</InstrPrty>";
                    _vl_sPmtInf = _vl_sPmtInf + "<SvcLvl>";
                    _vl_sPmtInf = _vl_sPmtInf + "<Cd>SEPA</Cd>";
                    _vl_sPmtInf = _vl_sPmtInf + "</SvcLvl>";
                    _vl_sPmtInf = _vl_sPmtInf + "</PmtTpInf>";

                    // The group's due date is reformatted by DateToSep with "-" as the separator
                    // to give ReqdExctnDt.
                    _vl_sText = CALLAZA_m_DateToSep(_vl_sDueDate, "-");
                    _vl_sPmtInf = _vl_sPmtInf + "<ReqdExctnDt>" + _vl_sText + "</ReqdExctnDt>";

                    _vl_sPmtInf = _vl_sPmtInf + "<Dbtr>";
                    _vl_sPmtInf = _vl_sPmtInf + "<Nm>" + _vl_sCompanyName + "</Nm>";
                    // The debtor repeats the initiating party's name and address, using the same
                    // rule for when the address block appears.
                    if ((_vl_sCompanyAddress1 + _vl_sCompanyAddress2 + _vl_sCompanyAddress3) != "") //ak aspom jedna adresa je nastavena, tak nastavim cely Adresovy blok
                    {
                        _vl_sPmtInf = _vl_sPmtInf + "<PstlAdr>";
                        _vl_sPmtInf = _vl_sPmtInf + "<Ctry>" + _vl_sCompanyCountry + "</Ctry>";
                        if (_vl_sCompanyAddress1 != "")
                            _vl_sPmtInf = _vl_sPmtInf + "<AdrLine>" + _vl_sCompanyAddress1 + "</AdrLine>";
                        if (_vl_sCompanyAddress2 != "")
                            _vl_sPmtInf = _vl_sPmtInf + "<AdrLine>" + _vl_sCompanyAddress2 + "</AdrLine>";
                        _vl_sPmtInf = _vl_sPmtInf + "</PstlAdr>";
                    }

                    _vl_sPmtInf = _vl_sPmtInf + "</Dbtr>";
                    _vl_sPmtInf = _vl_sPmtInf + "<DbtrAcct>";
                    _vl_sPmtInf = _vl_sPmtInf + "<Id>";
                    // The debtor IBAN (spaces removed) and the BIC come from the own-bank data
                    // looked up once before the loop.
                    _vl_sText = (_vl_ht_Bank["iban"]).ToString().Replace(" ", "");
                    _vl_sPmtInf = _vl_sPmtInf + "<IBAN>" + _vl_sText + "</IBAN>";
                    _vl_sPmtInf = _vl_sPmtInf + "</Id>";
                    _vl_sPmtInf = _vl_sPmtInf + "</DbtrAcct>";
                    _vl_sPmtInf = _vl_sPmtInf + "<DbtrAgt>";
                    _vl_sPmtInf = _vl_sPmtInf + "<FinInstnId>";
                    _vl_sText = (_vl_ht_Bank["swift"]).ToString();
                    _vl_sPmtInf = _vl_sPmtInf + "<BIC>" + _vl_sText + "</BIC>";
                    // The bank name is limited to 70 characters by the same pad, cut and trim
                    // steps used for the creditor name.
                    _vl_sText = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(_vl_ht_Bank["bankname"].ToString()).PadRight(_vl_iLen70, ' ').Substring(0, _vl_iLen70).Trim());
                    _vl_sPmtInf = _vl_sPmtInf + "<Nm>" + _vl_sText + "</Nm>";
                    _vl_sPmtInf = _vl_sPmtInf + "</FinInstnId>";
                    _vl_sPmtInf = _vl_sPmtInf + "</DbtrAgt>";

                    // The transactions go last in PmtInf, after Dbtr, DbtrAcct and DbtrAgt, which
                    // is the element order the schema's sequence expects.
                    _vl_sPmtInf = _vl_sPmtInf + _vl_sMsg;
                    _vl_sPmtInf = _vl_sPmtInf + "</PmtInf>";

                    _vl_sAllPmtInf += _vl_sPmtInf;
                }

                // All group blocks are parsed at once. Malformed text from any group throws here.
                _vl_xdfPmtInf.InnerXml = _vl_sAllPmtInf;

                // The header comes before the payment blocks inside CstmrCdtTrfInitn. The schema
                // sequence requires GrpHdr first.
                _vl_sPmtInf = "<CstmrCdtTrfInitn>";
                _vl_sPmtInf = _vl_sPmtInf + _vl_xdfGrpHdr.InnerXml;
                _vl_sPmtInf = _vl_sPmtInf + _vl_xdfPmtInf.InnerXml;

                _vl_sPmtInf = _vl_sPmtInf + "</CstmrCdtTrfInitn>";

                _vl_xdfPAIN008003002.InnerXml = _vl_sPmtInf;
                // Copies the assembled content under the Document root, so it takes on the root's
                // default namespace.
                _vl_xe.InnerXml = _vl_xdfPAIN008003002.InnerXml;




                // The writer creates the file or overwrites it. If a read-only file of the same
                // name already exists, opening it throws and the catch path runs.
                _vl_xw = new XmlTextWriter(callaza_a_sOutputFile, System.Text.Encoding.UTF8);
                _vl_xw.Formatting = Formatting.Indented;
                _vl_xd.WriteContentTo(_vl_xw);
                _vl_xw.Flush();
                // The writer is closed before the attributes are changed, so the file handle is
                // released.
                _vl_xw.Close();

                // Sets read-only and archive as the file's only attributes, replacing any others.
                File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);

                _vr_Result = true;

            }
            catch (Exception _vl_exc)
            {
                // A non-null writer means the file may exist, so the writer is closed and the file
                // deleted. callaza_a_sOutputFile is set again to the same path, and failures in
                // this cleanup are ignored.
                if (_vl_xw != null)
                    try
                    {
                        _vl_xw.Close();
                        File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch { }
                try
                {
                    // The series delete command runs after any exception, whatever stage failed,
                    // as long as a series was passed. Its template uses the bare callaza_parameter
                    // placeholder. Errors from this command are ignored, so the original exception
                    // text is the one shown.
                    if (callaza_a_sSeries != "")
                    {
                        _vl_sSelect = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", _vl_sSeries);
                        this.CALLAZA_m_ExecSQLCommand(_vl_sSelect);
                    }
                }
                catch { }
                // The exception text is shown and the method then returns false.
                this.CALLAZA_p_SboApplication.MessageBox(_vl_exc.Message, 1, "", "", "");

            }
            finally
            {
                // Both tables are released on every exit, including the early returns from inside
                // try. The total was read as a single value, so there is nothing to release for
                // it.
                this.CALLAZA_m_ReleaseDataTable(_vl_pl_dt);
                this.CALLAZA_m_ReleaseDataTable(_vl_bs_dt);
            }

            return _vr_Result;
        }

        /// <summary>
        /// Same flow as CALLAZA_m_CreateFile_SEPA01 with a different layout. NbOfTxs and CtrlSum
        /// are also written per group, and charges are fixed to SLEV at group level. The debtor
        /// account declares EUR, InitgPty has no Id, and DbtrAgt has no bank name.
        /// </summary>
        public bool CALLAZA_m_CreateFile_SEPACB(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            bool _vr_Result = false;

            callaza_a_sOutputFile = "";
            XmlTextWriter _vl_xw = null;
            string _vl_sSelect;
            DataTable _vl_bs_dt = null;
            DataTable _vl_pl_dt = null;
            // The series is escaped as in CALLAZA_m_CreateFile_SEPA01, so it can be placed in the
            // quoted placeholders of the queries.
            string _vl_sSeries = (callaza_a_sSeries ?? "").Replace("'", "''");
            try
            {
                int _vl_iCounter = 0;

                string _vl_sText, _vl_sMsg;
                decimal _vl_dSum;
                Hashtable _vl_ht_BP, _vl_ht_Bank;
                string _vl_sCurCod;
                int _vl_iLen70, _vl_iLen140;
                string _vl_sCompanyName, _vl_sCompanyAddress1, _vl_sCompanyAddress2, _vl_sCompanyAddress3;
                string _vl_sCompanyCountry;
                string _vl_sUnique;

                XmlDocument _vl_xd = null;
                XmlElement _vl_xe = null;
                XmlDocumentFragment _vl_xdfPAIN008003002, _vl_xdfGrpHdr, _vl_xdfPmtInf;

                string _vl_sPmtInf;
                string _vl_sAllPmtInf;
                string _vl_sText2;
                string _vl_sDueDate;
                decimal _vl_dTotalAmount;
                int _vl_iNoOfPayments;

                _vl_sText = "";

                //vyberiem udaje potrebne pre zostavenie Bankoveho suboru
                _vl_sSelect = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", _vl_sSeries);
                // Same three queries as CALLAZA_m_CreateFile_SEPA01: payment rows, due-date groups
                // and the grand total.
                _vl_sSelect = _vl_sSelect.Replace("callaza_parameter(Grouped)", callaza_a_bGroupPayments ? "1" : "0");
                _vl_pl_dt = this.CALLAZA_m_GetDataTable(_vl_sSelect);
                _vl_sSelect = callaza_i_sSelectSepa_01.Replace("callaza_parameter(Series)", _vl_sSeries);
                _vl_bs_dt = this.CALLAZA_m_GetDataTable(_vl_sSelect);
                _vl_sSelect = callaza_i_sSelectSepa_02.Replace("callaza_parameter(Series)", _vl_sSeries);
                _vl_dSum = this.CALLAZA_m_ParseDecimal(this.CALLAZA_m_GetFirstValueFromRecord(_vl_sSelect));

                //skontrolujem, ci nenasiel chyby vo faktutach
                if (_vl_pl_dt != null && _vl_pl_dt.Rows.Count == 1
                    && _vl_pl_dt.Columns.Count == 1
                    && _vl_pl_dt.Columns[0].ColumnName == "ERR")
                {
                    // The single ERR cell is an error id. It is turned into text and shown, and
                    // the method returns before any file name is reserved.
                    string _vl_sID = _vl_pl_dt.Rows[0][0].ToString();

                    callaza_i_sErrMsg = callaza_i_clsAddOn.CALLAZA_p_AddOnCode.CALLAZA_m_GetErrMsgBusiness("CALLAZA_SP", _vl_sID);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return _vr_Result;
                }

                // Replaces callaza_a_sFileName with the reserved name. A false result ends the
                // method, leaving the out path empty.
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
                    return _vr_Result;

                // The last callaza_a_iLength characters of the generated name form the running
                // number. A length greater than the name length throws, and the series is rolled
                // back.
                _vl_sUnique = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

                // The own-bank iban and swift entries are read for every group. This layout
                // doesn't read bankname.
                _vl_ht_Bank = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);

                string _vl_Q = "\"";

                _vl_iLen140 = 140;
                _vl_iLen70 = _vl_iLen140 / 2;
                //beriem len cast stringu s max. dlžkou
                CALLAZA_m_GetAdminInfo("CompanyName", ref _vl_sText);
                // Same 70-character limit as the other method, applied after both helper calls.
                _vl_sCompanyName = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(_vl_sText));
                _vl_sCompanyName = _vl_sCompanyName.PadRight(_vl_iLen70, ' ').Substring(0, _vl_iLen70).Trim();

                // The first two address lines are cut to 35 characters. The third only takes part
                // in the test for whether PstlAdr appears.
                CALLAZA_m_GetCompanyAddresses(out _vl_sCompanyAddress1, out _vl_sCompanyAddress2, out _vl_sCompanyAddress3, true);
                _vl_sCompanyAddress1 = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(_vl_sCompanyAddress1).PadRight(_vl_iLen140 / 4, ' ').Substring(0, _vl_iLen140 / 4).Trim());
                _vl_sCompanyAddress2 = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(_vl_sCompanyAddress2).PadRight(_vl_iLen140 / 4, ' ').Substring(0, _vl_iLen140 / 4).Trim());

                CALLAZA_m_GetAdminInfo("Country", ref _vl_sText);
                _vl_sCompanyCountry = _vl_sText;

                _vl_sText2 = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
                // The timestamp plus the running number again serve as the base for every
                // identifier in the file.
                _vl_sUnique = DateTime.Now.ToString("yyyyMMdd-HHmmss") + "-" + _vl_sUnique;
                _vl_xd = new XmlDocument();

                _vl_sPmtInf = "<?xml version='1.0' encoding='UTF-8'?>";
                _vl_sPmtInf += "<Document xmlns='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xsi:schemaLocation='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03 pain.001.001.03.xsd'>";
                _vl_sPmtInf += "</Document>";
                // The same empty pain.001.001.03 root is loaded first, and its namespace scope
                // later applies to the content.
                _vl_xd.LoadXml(_vl_sPmtInf);
                _vl_xe = _vl_xd.DocumentElement;
                _vl_xdfPAIN008003002 = _vl_xd.CreateDocumentFragment();

                _vl_xdfGrpHdr = _vl_xd.CreateDocumentFragment();

                _vl_sPmtInf = "<GrpHdr>";
                _vl_sText = "MS-" + _vl_sUnique;
                _vl_sPmtInf = _vl_sPmtInf + "<MsgId>" + _vl_sText + "-" + _sAddonVersionNum + "N" + "</MsgId>";
                _vl_sPmtInf = _vl_sPmtInf + "<CreDtTm>" + _vl_sText2 + "</CreDtTm>";
                // The header NbOfTxs counts every loaded payment row, while each group below also
                // states its own count.
                _vl_iNoOfPayments = _vl_pl_dt.Rows.Count;
                _vl_sText = _vl_iNoOfPayments.ToString();
                _vl_sPmtInf = _vl_sPmtInf + "<NbOfTxs>" + _vl_sText + "</NbOfTxs>"; //v banke

                _vl_sText = this.CALLAZA_m_TransformNumberToString(_vl_dSum, 2);
                _vl_sPmtInf = _vl_sPmtInf + "<CtrlSum>" + _vl_sText + "</CtrlSum>"; //v banke

                _vl_sPmtInf = _vl_sPmtInf + "<InitgPty>";
                _vl_sPmtInf = _vl_sPmtInf + "<Nm>" + _vl_sCompanyName + "</Nm>";
                if ((_vl_sCompanyAddress1 + _vl_sCompanyAddress2 + _vl_sCompanyAddress3) != "") //ak aspom jedna adresa je nastavena, tak nastavim cely Adresovy blok
                {
                    _vl_sPmtInf = _vl_sPmtInf + "<PstlAdr>";
                    _vl_sPmtInf = _vl_sPmtInf + "<Ctry>" + _vl_sCompanyCountry + "</Ctry>";
                    if (_vl_sCompanyAddress1 != "")
                        _vl_sPmtInf = _vl_sPmtInf + "<AdrLine>" + _vl_sCompanyAddress1 + "</AdrLine>";
                    if (_vl_sCompanyAddress2 != "")
                        _vl_sPmtInf = _vl_sPmtInf + "<AdrLine>" + _vl_sCompanyAddress2 + "</AdrLine>";
                    _vl_sPmtInf = _vl_sPmtInf + "</PstlAdr>";
                }
                // In this layout the header's InitgPty ends after the optional address, with no
                // organisation Id.
                _vl_sPmtInf = _vl_sPmtInf + "</InitgPty>";
                _vl_sPmtInf = _vl_sPmtInf + "</GrpHdr>";
                _vl_xdfGrpHdr.InnerXml = _vl_sPmtInf;

                _vl_xdfPmtInf = _vl_xd.CreateDocumentFragment();

                _vl_sAllPmtInf = "";

                // One PmtInf per group row, numbered from 1 by _vl_iCounter.
                foreach (DataRow _vl_bs_row in _vl_bs_dt.Rows)
                {
                    _vl_iCounter += 1;
                    _vl_sMsg = "";
                    _vl_sDueDate = _vl_bs_row["DueDate"].ToString();
                    // The group's CtrlSum is taken from the group row's Amount column, not added
                    // up from the matched payments.
                    _vl_dTotalAmount = this.CALLAZA_m_ParseDecimal(_vl_bs_row["Amount"].ToString());

                    int _vl_iThis_iCounter = 0;

                    // The matched rows are kept in an array so their count can become the group's
                    // NbOfTxs after the loop.
                    DataRow[] _vl_pl_rows = _vl_pl_dt.Select("DueDate='" + _vl_sDueDate + "'");

                    foreach (DataRow _vl_pl_row in _vl_pl_rows)
                    {
                        _vl_iThis_iCounter += 1;
                        this.CALLAZA_m_GetBPInfo(_vl_pl_row["CardCode"].ToString());
                        _vl_ht_BP = this.CALLAZA_m_GetBPBankInfo(_vl_pl_row);

                        //vypisem jednotlive platby
                        _vl_sPmtInf = "<CdtTrfTxInf>";
                        _vl_sPmtInf += "<PmtId>";
                        // InstrId is IN-<unique>-<group>-<position within group>, as in the other
                        // layout.
                        _vl_sText = "IN-" + _vl_sUnique + "-" + _vl_iCounter.ToString() + "-" + _vl_iThis_iCounter.ToString();
                        _vl_sPmtInf = _vl_sPmtInf + "<InstrId>" + _vl_sText + "</InstrId>";
                        _vl_sText = "";

                        //VariableSymbol a ostatne
                        if (_vl_pl_row["Avizo"].ToString() != "")
                        {
                            // EndToEndId uses the same /VS/SS/KS rules: Avizo before VarSym,
                            // zero-padding on the left, and 10, 10 and 4 character limits.
                            _vl_sText += "/VS" + _vl_pl_row["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        else
                        {
                            _vl_sText += "/VS" + _vl_pl_row["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        if (_vl_pl_row["SpecSym"].ToString().Trim() != "")
                        {
                            _vl_sText += "/SS" + _vl_pl_row["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                        }
                        else
                        {
                            _vl_sText += "/SS";
                        }
                        if (_vl_pl_row["ConsSym"].ToString().Trim() != "")
                        {
                            _vl_sText += "/KS" + _vl_pl_row["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
                        }
                        else
                        {
                            _vl_sText += "/KS";
                        }

                        _vl_sPmtInf = _vl_sPmtInf + "<EndToEndId>" + _vl_sText + "</EndToEndId>";
                        _vl_sPmtInf = _vl_sPmtInf + "</PmtId>";

                        _vl_sPmtInf = _vl_sPmtInf + "<Amt>";
                        // The currency attribute still comes from each row's DocCur, even though
                        // the debtor account declares EUR below.
                        _vl_sCurCod = _vl_pl_row["DocCur"].ToString();
                        _vl_sPmtInf = _vl_sPmtInf + "<InstdAmt Ccy=" + _vl_Q + _vl_sCurCod + _vl_Q + ">";
                        _vl_sText = this.CALLAZA_m_TransformNumberToString(this.CALLAZA_m_ParseDecimal(_vl_pl_row["Amount"].ToString()), 2);
                        _vl_sPmtInf = _vl_sPmtInf + _vl_sText + "</InstdAmt>";
                        _vl_sPmtInf = _vl_sPmtInf + "</Amt>";
                        // There is no per-transaction ChrgBr in this layout, because the charge
                        // bearer is set once per group.
                        _vl_sPmtInf = _vl_sPmtInf + "<CdtrAgt>";
                        _vl_sPmtInf = _vl_sPmtInf + "<FinInstnId>";
                        _vl_sText = (_vl_ht_BP["swift"]).ToString();
                        _vl_sPmtInf = _vl_sPmtInf + "<BIC>" + _vl_sText + "</BIC>";
                        _vl_sPmtInf = _vl_sPmtInf + "</FinInstnId>";
                        _vl_sPmtInf = _vl_sPmtInf + "</CdtrAgt>";

                        _vl_sPmtInf = _vl_sPmtInf + "<Cdtr>";
                        _vl_sText = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(_vl_pl_row["CardName"].ToString()).PadRight(_vl_iLen70, ' ').Substring(0, _vl_iLen70).Trim());
                        _vl_sPmtInf = _vl_sPmtInf + "<Nm>" + _vl_sText + "</Nm>";
                        _vl_sPmtInf = _vl_sPmtInf + "</Cdtr>";

                        _vl_sPmtInf = _vl_sPmtInf + "<CdtrAcct>";
                        _vl_sPmtInf = _vl_sPmtInf + "<Id>";
                        _vl_sText = (_vl_pl_row["IBAN"]).ToString().Replace(" ", "");
                        _vl_sPmtInf = _vl_sPmtInf + "<IBAN>" + _vl_sText + "</IBAN>";
                        _vl_sPmtInf = _vl_sPmtInf + "</Id>";
                        _vl_sPmtInf = _vl_sPmtInf + "</CdtrAcct>";

                        // The note is written as unstructured remittance text only when it is
                        // non-empty after both helper calls.
                        _vl_sText = CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(_vl_pl_row["Pozn"].ToString()));
                        if (_vl_sText != "")
                        {
                            _vl_sPmtInf = _vl_sPmtInf + "<RmtInf>";
                            _vl_sPmtInf = _vl_sPmtInf + "<Ustrd>" + _vl_sText + "</Ustrd>";
                            _vl_sPmtInf = _vl_sPmtInf + "</RmtInf>";
                        }

                        _vl_sPmtInf = _vl_sPmtInf + "</CdtTrfTxInf>";

                        _vl_sMsg += _vl_sPmtInf;
                    }

                    //vypisem jednotlive platby za danu splatnost
                    _vl_sPmtInf = "<PmtInf>";
                    // PmtInfId is PM-<unique>-<group>. PmtMtd and BtchBookg are fixed as in the
                    // other layout.
                    _vl_sText = "PM-" + _vl_sUnique + "-" + _vl_iCounter.ToString();
                    _vl_sPmtInf = _vl_sPmtInf + "<PmtInfId>" + _vl_sText + "</PmtInfId>";
                    _vl_sPmtInf = _vl_sPmtInf + "<PmtMtd>TRF</PmtMtd>";
                    _vl_sPmtInf = _vl_sPmtInf + "<BtchBookg>false</BtchBookg>";
                    // The count of matched rows. A group with no matching payments states 0.
                    _vl_iNoOfPayments = _vl_pl_rows.Length;
                    _vl_sText = _vl_iNoOfPayments.ToString();
                    _vl_sPmtInf = _vl_sPmtInf + "<NbOfTxs>" + _vl_sText + "</NbOfTxs>"; //v banke

                    // The group row's Amount, written with two decimals.
                    _vl_sText = this.CALLAZA_m_TransformNumberToString(_vl_dTotalAmount, 2);
                    _vl_sPmtInf = _vl_sPmtInf + "<CtrlSum>" + _vl_sText + "</CtrlSum>"; //v banke

                    // The payment type carries only the SEPA service level, with no InstrPrty.
                    _vl_sPmtInf = _vl_sPmtInf + "<PmtTpInf>";
                    _vl_sPmtInf = _vl_sPmtInf + "<SvcLvl>";
                    _vl_sPmtInf = _vl_sPmtInf + "<Cd>SEPA</Cd>";
                    _vl_sPmtInf = _vl_sPmtInf + "</SvcLvl>";
                    _vl_sPmtInf = _vl_sPmtInf + "</PmtTpInf>";

                    _vl_sText = CALLAZA_m_DateToSep(_vl_sDueDate, "-");
                    _vl_sPmtInf = _vl_sPmtInf + "<ReqdExctnDt>" + _vl_sText + "</ReqdExctnDt>";

                    _vl_sPmtInf = _vl_sPmtInf + "<Dbtr>";
                    _vl_sPmtInf = _vl_sPmtInf + "<Nm>" + _vl_sCompanyName + "</Nm>";
                    if ((_vl_sCompanyAddress1 + _vl_sCompanyAddress2 + _vl_sCompanyAddress3) != "") //ak aspom jedna adresa je nastavena, tak nastavim cely Adresovy blok
                    {
                        _vl_sPmtInf = _vl_sPmtInf + "<PstlAdr>";
                        _vl_sPmtInf = _vl_sPmtInf + "<Ctry>" + _vl_sCompanyCountry + "</Ctry>";
                        if (_vl_sCompanyAddress1 != "")
                            _vl_sPmtInf = _vl_sPmtInf + "<AdrLine>" + _vl_sCompanyAddress1 + "</AdrLine>";
                        if (_vl_sCompanyAddress2 != "")
                            _vl_sPmtInf = _vl_sPmtInf + "<AdrLine>" + _vl_sCompanyAddress2 + "</AdrLine>";
                        _vl_sPmtInf = _vl_sPmtInf + "</PstlAdr>";
                    }
                    _vl_sPmtInf = _vl_sPmtInf + "</Dbtr>";
                    _vl_sPmtInf = _vl_sPmtInf + "<DbtrAcct>";
                    _vl_sPmtInf = _vl_sPmtInf + "<Id>";
                    _vl_sText = (_vl_ht_Bank["iban"]).ToString().Replace(" ", "");
                    _vl_sPmtInf = _vl_sPmtInf + "<IBAN>" + _vl_sText + "</IBAN>";
                    _vl_sPmtInf = _vl_sPmtInf + "</Id>";
                    // The debtor account currency is always EUR, whatever the DocCur values of the
                    // payments.
                    _vl_sText = "EUR";
                    _vl_sPmtInf = _vl_sPmtInf + "<Ccy>" + _vl_sText + "</Ccy>";
                    _vl_sPmtInf = _vl_sPmtInf + "</DbtrAcct>";
                    _vl_sPmtInf = _vl_sPmtInf + "<DbtrAgt>";
                    _vl_sPmtInf = _vl_sPmtInf + "<FinInstnId>";
                    _vl_sText = (_vl_ht_Bank["swift"]).ToString();
                    _vl_sPmtInf = _vl_sPmtInf + "<BIC>" + _vl_sText + "</BIC>";
                    _vl_sPmtInf = _vl_sPmtInf + "</FinInstnId>";
                    _vl_sPmtInf = _vl_sPmtInf + "</DbtrAgt>";
                    // SLEV is set once per group, placed after DbtrAgt and before the
                    // transactions.
                    _vl_sText = "SLEV";
                    _vl_sPmtInf = _vl_sPmtInf + "<ChrgBr>" + _vl_sText + "</ChrgBr>";

                    // The transactions are added last so they follow every group-level element.
                    _vl_sPmtInf = _vl_sPmtInf + _vl_sMsg;
                    _vl_sPmtInf = _vl_sPmtInf + "</PmtInf>";

                    _vl_sAllPmtInf += _vl_sPmtInf;
                }

                // All PmtInf blocks are parsed together. Malformed text from any group throws and
                // triggers the rollback below.
                _vl_xdfPmtInf.InnerXml = _vl_sAllPmtInf;

                _vl_sPmtInf = "<CstmrCdtTrfInitn>";
                _vl_sPmtInf = _vl_sPmtInf + _vl_xdfGrpHdr.InnerXml;
                _vl_sPmtInf = _vl_sPmtInf + _vl_xdfPmtInf.InnerXml;

                _vl_sPmtInf = _vl_sPmtInf + "</CstmrCdtTrfInitn>";

                _vl_xdfPAIN008003002.InnerXml = _vl_sPmtInf;
                // Places the assembled content under the namespaced Document root.
                _vl_xe.InnerXml = _vl_xdfPAIN008003002.InnerXml;




                // Written as indented UTF-8 together with the declaration node kept from LoadXml.
                _vl_xw = new XmlTextWriter(callaza_a_sOutputFile, System.Text.Encoding.UTF8);
                _vl_xw.Formatting = Formatting.Indented;
                _vl_xd.WriteContentTo(_vl_xw);
                _vl_xw.Flush();
                _vl_xw.Close();

                // The file is marked read-only and archive only after it has been written and
                // closed.
                File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);

                _vr_Result = true;

            }
            catch (Exception _vl_exc)
            {
                // On failure, any partly written file is closed and deleted. The out path is set
                // to that file's name, and cleanup errors are ignored.
                if (_vl_xw != null)
                    try
                    {
                        _vl_xw.Close();
                        File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch { }
                try
                {
                    // If a series was given, its delete command is run after any exception, and
                    // errors from that command are ignored.
                    if (callaza_a_sSeries != "")
                    {
                        _vl_sSelect = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", _vl_sSeries);
                        this.CALLAZA_m_ExecSQLCommand(_vl_sSelect);
                    }
                }
                catch { }
                // The exception text is shown and false is returned.
                this.CALLAZA_p_SboApplication.MessageBox(_vl_exc.Message, 1, "", "", "");

            }
            finally
            {
                // Both tables are released on every exit path, including the early error and
                // file-name returns.
                this.CALLAZA_m_ReleaseDataTable(_vl_pl_dt);
                this.CALLAZA_m_ReleaseDataTable(_vl_bs_dt);
            }

            return _vr_Result;
        }

        #endregion

    }
}
