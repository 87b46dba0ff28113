/*
 * Writes the payment rows of one series to a bank export file in one of two text layouts: a
 * SWIFT-style block file with extension .CFA in code page 852, or an ABO-T file in the platform's
 * default encoding. Both methods fill placeholders in stored SQL texts to read the series' payment
 * rows. They stop with a translated message when the query returns a single ERR cell, take the
 * next file name from CALLAZA_m_GetNextFileNameDB, and then write a header followed by records
 * built from each row. A finished file is made read-only. On an exception, any partly written file
 * is deleted, a delete statement bound to the series is run, and the exception text is shown.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections;
using System.Data;
using System.IO;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        /// <summary>
        /// Returns true only after the whole file has been written, closed and marked read-only;
        /// every early exit and every caught exception returns false. The caller's extension
        /// argument is replaced by .CFA. The file name argument only seeds
        /// CALLAZA_m_GetNextFileNameDB, whose result replaces it. callaza_a_sOutputFile receives
        /// the full path once the writer is open.
        /// </summary>
        private bool CALLAZA_m_CreateFile_MC_CSOBCZ(string callaza_a_sStrOut, string callaza_a_sPathOut,
            string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod,
            bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            bool callaza_m_Return = false;
            // Empty until the writer is opened, so a caller that gets false from an early return
            // also gets an empty path.
            callaza_a_sOutputFile = "";
            StreamWriter swFile = null;
            // Overrides whatever extension the caller passed; the file path, the :07: line and the
            // catch-block delete all use .CFA.
            callaza_a_sExt = ".CFA";
            try
            {
                string callaza_lt_sSQLCommand;
                int iRowsNo = 0;
                DataTable callaza_lt_DataTable;
                callaza_lt_DataTable = new DataTable();
                DataTable callaza_lt_DataTableDetail = new DataTable();
                // The two branches differ only in the Grouped value, 1 or 0, given to the same
                // detail query. The same flag later decides how the :70: field is filled.
                if (callaza_a_bGroupPayments)
                {
                    callaza_lt_sSQLCommand = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_lt_sSQLCommand = callaza_lt_sSQLCommand.Replace("callaza_parameter(Grouped)", "1");
                    callaza_lt_DataTableDetail = CALLAZA_m_GetDataTable(callaza_lt_sSQLCommand);

                }
                else
                {
                    callaza_lt_sSQLCommand = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_lt_sSQLCommand = callaza_lt_sSQLCommand.Replace("callaza_parameter(Grouped)", "0");
                    callaza_lt_DataTableDetail = CALLAZA_m_GetDataTable(callaza_lt_sSQLCommand);

                }
                // A result of exactly one row and one column named ERR is treated as a failure
                // code instead of payment rows. It is checked before any file name is taken or
                // file created, so there is nothing to clean up.
                if (callaza_lt_DataTableDetail != null && callaza_lt_DataTableDetail.Rows.Count == 1 &&
                   callaza_lt_DataTableDetail.Columns.Count == 1 && callaza_lt_DataTableDetail.Columns[0].ColumnName == "ERR")
                {
                    string callaza_lt_sErrorCode;
                    callaza_lt_sErrorCode = callaza_lt_DataTableDetail.Rows[0][0].ToString();
                    // The code is turned into message text, and each %par1% marker in that text
                    // becomes a line break before the message box shows it.
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_lt_sErrorCode);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    callaza_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    // Returns from inside the try, so neither the file clean-up nor the series
                    // delete statement in the catch block runs.
                    return callaza_m_Return;
                }
                // On success the out argument overwrites callaza_a_sFileName with the generated
                // name, which the path, the :07: line and the catch-block delete use from here on.
                // On failure the method returns false before any file exists.
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
                {
                    return callaza_m_Return;
                }
                string sNo = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
                // The file is written in code page 852, and every line goes through
                // CALLAZA_m_PrekodujRetazec before it is written.
                swFile = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, System.Text.Encoding.GetEncoding(852));
                // If the StreamWriter constructor throws, swFile is still null, the catch block
                // skips the delete, and this path stays empty.
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
                // Own bank data for the payment method. The keys swift, bankcode and account are
                // read below, each through ToString, so a key that is absent raises a
                // NullReferenceException that ends in the catch block.
                Hashtable callaza_lt_hMyInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);
                string callaza_lt_sCompanyAddress1, callaza_lt_sCompanyAddress2, callaza_lt_sCompanyAddress3;
                // The three address lines are read once and reused for the file header and for the
                // :50: field of every block.
                CALLAZA_m_GetCompanyAddresses(out callaza_lt_sCompanyAddress1, out callaza_lt_sCompanyAddress2, out callaza_lt_sCompanyAddress3, false);
                // Each address line is uppercased, cut to at most 35 characters by padding and
                // then taking the first 35, and trimmed. A blank line therefore becomes empty and
                // is skipped wherever the addresses are written.
                callaza_lt_sCompanyAddress1 = callaza_lt_sCompanyAddress1.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();
                callaza_lt_sCompanyAddress2 = callaza_lt_sCompanyAddress2.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();
                callaza_lt_sCompanyAddress3 = callaza_lt_sCompanyAddress3.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();
                // The series total comes from the first value of a separate query and feeds only
                // the :02: line.
                callaza_lt_sSQLCommand = callaza_i_sSelectMC3_2_03.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                string callaza_lt_sTotalAmount = CALLAZA_m_GetFirstValueFromRecord(callaza_lt_sSQLCommand);
                string callaza_lt_sBankCode = "";
                // Banka
                string callaza_lt_sLine;
                // The file opens with an empty line before :01:.
                swFile.WriteLine("");
                callaza_lt_sLine = ":01:";
                swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                callaza_lt_sLine = ":02:";
                // The total gets two decimals, any dot replaced by a comma, and right padding with
                // spaces to 17 characters. A longer value is kept whole, since PadRight never
                // shortens.
                string callaza_lt_sTemp = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_lt_sTotalAmount), 2, false).Replace(".", ",").PadRight(17, ' ');
                callaza_lt_sLine += callaza_lt_sTemp;
                swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                callaza_lt_sLine = ":03:";
                // Count of detail rows, zero-padded to five digits: 7 rows give 00007. With no
                // rows the header still reads 00000 and no payment block follows.
                callaza_lt_sTemp = callaza_lt_DataTableDetail.Rows.Count.ToString().PadLeft(5, '0');
                callaza_lt_sLine += callaza_lt_sTemp;
                swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                callaza_lt_sLine = ":04:";
                // Own SWIFT code in upper case. Only an empty code is padded, giving 11 spaces; a
                // non-empty code of any length is written as it is.
                callaza_lt_sTemp = callaza_lt_hMyInfo["swift"].ToString().ToUpper();
                if (callaza_lt_sTemp.Length == 0)
                {
                    callaza_lt_sTemp = callaza_lt_sTemp.PadRight(11, ' ');
                }
                callaza_lt_sLine += callaza_lt_sTemp;
                swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                callaza_lt_sLine = ":05:";
                // callaza_lt_sTemp is passed by ref and reused. The company name replaces its
                // content and is cut to 35 characters like the address lines.
                CALLAZA_m_GetAdminInfo("CompanyName", ref callaza_lt_sTemp);
                callaza_lt_sTemp = callaza_lt_sTemp.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();
                callaza_lt_sLine += callaza_lt_sTemp;
                swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                // Address lines follow :05: without a tag of their own and only when non-empty, so
                // the header holds zero to three of them.
                if (callaza_lt_sCompanyAddress1 != "")
                {
                    callaza_lt_sLine = callaza_lt_sCompanyAddress1;
                    swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                }
                if (callaza_lt_sCompanyAddress2 != "")
                {
                    callaza_lt_sLine = callaza_lt_sCompanyAddress2;
                    swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                }
                if (callaza_lt_sCompanyAddress3 != "")
                {
                    callaza_lt_sLine = callaza_lt_sCompanyAddress3;
                    swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                }
                // :07: carries the generated file name with its extension, not the full path.
                callaza_lt_sLine = ":07:" + callaza_a_sFileName + callaza_a_sExt;
                swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                // One block per detail row. Each block has one line with the {1:, {2: and {4:
                // headers, followed by its field lines. The last row's block is closed with -}.
                foreach (DataRow callaza_lt_DetailRow in callaza_lt_DataTableDetail.Rows)
                {
                    iRowsNo++;
                    // Partner master data by CardCode, and the partner's bank data taken from the
                    // row. The first is read for countrycode, name, street, zipcode, city and
                    // BNBU. The second is read for swift, countrycode, name, street, zipcode, city
                    // and acctname.
                    Hashtable callaza_lt_hTheirInfo = CALLAZA_m_GetBPInfo(callaza_lt_DetailRow["CardCode"].ToString());
                    Hashtable callaza_lt_hPartner = CALLAZA_m_GetBPBankInfo(callaza_lt_DetailRow);
                    // EndOfBlock character MUST be added for every block except the first one
                    if (iRowsNo == 1)
                    {
                        callaza_lt_sLine = "";
                    }
                    else
                    {
                        // -} ends the previous block and $ separates it from the next. With three
                        // rows the header lines start {1:, -}${1: and -}${1:, and the last row
                        // then adds its own -} after its fields.
                        callaza_lt_sLine = "-}$";
                    }
                    callaza_lt_sLine += "{1:F01";
                    // Own bank code, zero-padded on the left and cut to four characters: 300 gives
                    // 0300, 12345 gives 1234.
                    callaza_lt_sTemp = callaza_lt_hMyInfo["bankcode"].ToString().PadLeft(4, '0').Substring(0, 4);
                    callaza_lt_sLine += callaza_lt_sTemp;
                    // Fixed parts complete the {1: header, so it is the same in every block of a
                    // file.
                    callaza_lt_sLine += "XXXXAXXX";
                    callaza_lt_sLine += "0001";
                    callaza_lt_sLine += "000001}";
                    // {2: may have two possible formats
                    // Format {1:O generally used for banks
                    // Format {1:I generally used for non-banks
                    //
                    // For Format {1:O
                    // {2: field position 1 must be O              O========
                    // {2: field positions 2-5 Message type        O1000000
                    // {2: field positions 6-7 Output date         O100000000
                    // {2: field positions 8-11 SWIFT address      O10000000008
                    // {2: field position 12 LT address            O100000000081
                    // {2: field positions 13-15 branch address    O10000000081888
                    // {2: field positions 16-17 session number    O********64290000
                    // {2: field positions 18-20 Message priority  O**************3
                    // {2: field positions 21-25 filler
                    //
                    // For Format {1:I
                    // {2: field position 1 must be I              I========
                    // {2: field positions 2-5 Message type        I1000000
                    // {2: field positions 6-7 Receiving BIC       I178000000
                    // {2: field positions 8-11 SWIFT address      I17800000008
                    // {2: field position 12 LT Identifier address I178000000081
                    // {2: field positions 13-15 branch type       I178000000081888
                    // {2: field positions 16-17 message priority  I1780000000818883
                    // {2: field positions 21-25 filler
                    callaza_lt_sLine += "{2:I100";
                    // The partner's SWIFT code is shaped to 12 characters with an A in the ninth
                    // position. ABCDCZPP becomes ABCDCZPPAXXX. A six-character ABCDCZ is first
                    // padded with X to ABCDCZXX and then gets AXXX. ABCDCZPPXYZ becomes
                    // ABCDCZPPAXYZ. Characters past the eleventh are dropped.
                    callaza_lt_sTemp = callaza_lt_hPartner["swift"].ToString().ToUpper();
                    if (callaza_lt_sTemp.Length <= 8)
                    {
                        callaza_lt_sTemp = callaza_lt_sTemp.PadRight(8, 'X') + "AXXX";
                    }
                    else
                    {
                        callaza_lt_sTemp = callaza_lt_sTemp.PadRight(11, 'X');
                        callaza_lt_sTemp = callaza_lt_sTemp.Substring(0, 8) + "A" + callaza_lt_sTemp.Substring(8, 3);
                    }
                    callaza_lt_sLine += callaza_lt_sTemp;
                    // N and 1} close the {2: header, and {4: opens the text block whose fields
                    // follow on their own lines.
                    callaza_lt_sLine += "N";
                    callaza_lt_sLine += "1}";
                    callaza_lt_sLine += "{4:";
                    swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                    // Transkční reference [16c] M 20
                    callaza_lt_sLine = ":20:";
                    // Avizo is space-padded or cut to exactly 16 characters, and the trailing
                    // spaces are kept.
                    callaza_lt_sTemp = callaza_lt_DetailRow["Avizo"].ToString().PadRight(16, ' ').Substring(0, 16);
                    callaza_lt_sLine += callaza_lt_sTemp;
                    swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                    // Datum, měna, částka pro tuto operaci [6n3a15d] M 32A
                    callaza_lt_sLine = ":32A:";
                    callaza_lt_sTemp = callaza_lt_DetailRow["DueDate"].ToString();
                    // Keeps the first eight characters of DueDate in their original order with no
                    // reformatting. A shorter value throws ArgumentOutOfRangeException, which ends
                    // in the catch block.
                    callaza_lt_sTemp = callaza_lt_sTemp.Substring(0, 4) + callaza_lt_sTemp.Substring(4, 2) + callaza_lt_sTemp.Substring(6, 2);
                    callaza_lt_sLine += callaza_lt_sTemp;
                    // Currency is cut or space-padded to three upper-case characters. The amount
                    // follows with no separator, with any dot turned into a comma and, unlike the
                    // :02: total, no padding.
                    callaza_lt_sTemp = callaza_lt_DetailRow["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3).ToUpper();
                    callaza_lt_sLine += callaza_lt_sTemp;
                    callaza_lt_sTemp = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_lt_DetailRow["Amount"].ToString()), 2, false).Replace(".", ",");
                    callaza_lt_sLine += callaza_lt_sTemp;
                    swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                    // Objednatel [4*35x] M 50     NAME//SUBJECT, ADDRESS, POST CODE, CITY
                    callaza_lt_sLine = ":50:";
                    // The ordering party's name, cut to 35 characters, and the same address lines
                    // as in the file header repeat in every block.
                    CALLAZA_m_GetAdminInfo("CompanyName", ref callaza_lt_sTemp);
                    callaza_lt_sTemp = callaza_lt_sTemp.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();
                    callaza_lt_sLine += callaza_lt_sTemp;
                    swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                    if (callaza_lt_sCompanyAddress1 != "")
                    {
                        callaza_lt_sLine = callaza_lt_sCompanyAddress1;
                        swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                    }
                    if (callaza_lt_sCompanyAddress2 != "")
                    {
                        callaza_lt_sLine = callaza_lt_sCompanyAddress2;
                        swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                    }
                    if (callaza_lt_sCompanyAddress3 != "")
                    {
                        callaza_lt_sLine = callaza_lt_sCompanyAddress3;
                        swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                    }
                    // Odkazující instituce [4!a] O 52B
                    callaza_lt_sLine = ":52D:";
                    // Own account split into prefix and number, zero-padded to 6 and 10 digits and
                    // cut to those widths: prefix 19 and number 123456789 give 0000190123456789,
                    // 16 digits in all.
                    callaza_lt_sTemp = CALLAZA_m_GetPrefixOnlyFromAccount(callaza_lt_hMyInfo["account"].ToString()).PadLeft(6, '0').Substring(0, 6);
                    callaza_lt_sLine += callaza_lt_sTemp;
                    callaza_lt_sTemp = CALLAZA_m_GetAccountOnlyFromAccount(callaza_lt_hMyInfo["account"].ToString()).PadLeft(10, '0').Substring(0, 10);
                    callaza_lt_sLine += callaza_lt_sTemp;
                    swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                    // Banka zahraničního partnera [4!a] O 57
                    if (callaza_lt_DetailRow["Charges"].ToString() == "BEN")
                    {
                        callaza_lt_sLine = "0000000000000000"; // neposielame - na banke je nastavenie, že nezadávame vlastný účet pre poplatky
                    }
                    else
                    {
                        // For any charges value other than BEN, this untagged line repeats the
                        // 16-digit own account from :52D:.
                        callaza_lt_sTemp = CALLAZA_m_GetPrefixOnlyFromAccount(callaza_lt_hMyInfo["account"].ToString()).PadLeft(6, '0').Substring(0, 6);
                        callaza_lt_sLine = callaza_lt_sTemp;
                        callaza_lt_sTemp = CALLAZA_m_GetAccountOnlyFromAccount(callaza_lt_hMyInfo["account"].ToString()).PadLeft(10, '0').Substring(0, 10);
                        callaza_lt_sLine += callaza_lt_sTemp;

                    }
                    swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                    // Poplatky [5!a[2!a]] O 71A
                    callaza_lt_sTemp = callaza_lt_DetailRow["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3).ToUpper();
                    // Untagged line with the row currency twice, separated by a space, for example
                    // EUR EUR.
                    callaza_lt_sLine = callaza_lt_sTemp + " ";
                    callaza_lt_sTemp = callaza_lt_DetailRow["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3).ToUpper();
                    callaza_lt_sLine += callaza_lt_sTemp;
                    swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                    // Druh platby[3n] M sloupec 1, symb. banky příjemce [4!a] M sloupec 2, zem. banky příjemce [2!a] M 57
                    if (callaza_lt_DetailRow["ConsSym"].ToString() != "")
                    {
                        // A non-empty ConsSym is zero-padded to four characters, and characters
                        // two to four are kept: 5 gives 005, 120 gives 120, and 12345 gives 234.
                        callaza_lt_sLine = callaza_lt_DetailRow["ConsSym"].ToString().PadLeft(4, '0').Substring(1, 3) + " ";
                    }
                    else
                    {
                        // An empty ConsSym falls back to 120 as the payment type.
                        callaza_lt_sLine = "120 ";
                    }

                    // The partner's country and then the partner bank's country, each cut or
                    // space-padded to two upper-case characters, complete a line of three
                    // space-separated parts.
                    callaza_lt_sTemp = callaza_lt_hTheirInfo["countrycode"].ToString().PadRight(2, ' ').Substring(0, 2).ToUpper();
                    callaza_lt_sLine += callaza_lt_sTemp + " ";
                    callaza_lt_sTemp = callaza_lt_hPartner["countrycode"].ToString().PadRight(2, ' ').Substring(0, 2).ToUpper();
                    callaza_lt_sLine += callaza_lt_sTemp;
                    swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                    // Banka zahraničního partnera [4!a] O 57A
                    callaza_lt_sLine = ":57A:";
                    // Here the SWIFT code is only space-padded to 8 or 11 characters, without the
                    // A insertion used in {2:. A code longer than 11 characters is written whole.
                    callaza_lt_sTemp = callaza_lt_hPartner["swift"].ToString().ToUpper();
                    if (callaza_lt_sTemp.Length <= 8)
                    {
                        callaza_lt_sTemp = callaza_lt_sTemp.PadRight(8, ' ');
                    }
                    else
                    {
                        callaza_lt_sTemp = callaza_lt_sTemp.PadRight(11, ' ');
                    }
                    callaza_lt_sLine += callaza_lt_sTemp;
                    swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                    // Banka zahraničního partnera [4!a] O 57D
                    callaza_lt_sLine = ":57D:";

                    // Bank name uppercased, cut to at most 140 characters and trimmed, written on
                    // the :57D: line itself.
                    callaza_lt_sTemp = callaza_lt_hPartner["name"].ToString().ToUpper().PadRight(140, ' ').Substring(0, 140).Trim();
                    callaza_lt_sLine += callaza_lt_sTemp;
                    swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                    callaza_lt_sTemp = callaza_lt_hPartner["street"].ToString().PadRight(35, ' ').Substring(0, 35).Trim().ToUpper();
                    // Bank address lines are written only when the street is non-empty. Without a
                    // street, neither the street nor the postal code and city appear.
                    if (callaza_lt_sTemp.Length > 0)
                    {
                        callaza_lt_sLine = callaza_lt_sTemp;
                        swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                        // Postal code and city are joined by a space. The first 35 characters go
                        // on one line and characters 36 to 70 on a second; anything past 70 is
                        // dropped. A 50-character value gives lines of 35 and 15 characters before
                        // trimming.
                        callaza_lt_sTemp = callaza_lt_hPartner["zipcode"].ToString() + " " + callaza_lt_hPartner["city"].ToString();
                        if (callaza_lt_sTemp.Length > 0)
                        {
                            callaza_lt_sLine = callaza_lt_sTemp.PadRight(35, ' ').Substring(0, 35).Trim().ToUpper();
                            swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                        }
                        if (callaza_lt_sTemp.Length > 35)
                        {
                            callaza_lt_sLine = callaza_lt_sTemp.PadRight(70, ' ').Substring(35).Trim().ToUpper();
                            swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                        }
                    }
                    callaza_lt_sLine = ":59:";
                    callaza_lt_sLine += "/";
                    // IBAN with every space removed, uppercased and placed after a slash: AB12
                    // 3456 becomes /AB123456.
                    callaza_lt_sTemp = callaza_lt_DetailRow["IBAN"].ToString().Replace(" ", "").ToUpper();
                    callaza_lt_sLine += callaza_lt_sTemp;
                    swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                    // BNBU equal to Y, in either case, selects the account holder name from the
                    // bank data; any other value uses the partner name. Either name is cut to 140
                    // characters and written on its own line below the account line.
                    if (callaza_lt_hTheirInfo["BNBU"].ToString().ToUpper() == "Y")
                    {
                        callaza_lt_sTemp = callaza_lt_hPartner["acctname"].ToString().ToUpper().PadRight(140, ' ').Substring(0, 140).Trim();
                    }
                    else
                    {
                        callaza_lt_sTemp = callaza_lt_hTheirInfo["name"].ToString().ToUpper().PadRight(140, ' ').Substring(0, 140).Trim();
                    }
                    callaza_lt_sLine = callaza_lt_sTemp;
                    swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));

                    // Slovní označení příjemce [4*35x] M 59
                    // Poznámka:   At constraints of Czmessenger-maker is the Written name of recepient (co. or natural person)
                    //             in format 4*35 characters. Therefore we do not use format 59A
                    callaza_lt_sTemp = callaza_lt_hTheirInfo["street"].ToString().PadRight(35, ' ').Substring(0, 35).Trim().ToUpper();
                    // Partner address lines follow the rule used under :57D:. Nothing is written
                    // without a street; with one, up to two 35-character lines of postal code and
                    // city follow it.
                    if (callaza_lt_sTemp.Length > 0)
                    {
                        callaza_lt_sLine = callaza_lt_sTemp;
                        swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                        callaza_lt_sTemp = callaza_lt_hTheirInfo["zipcode"].ToString() + " " + callaza_lt_hTheirInfo["city"].ToString();
                        if (callaza_lt_sTemp.Length > 0)
                        {
                            callaza_lt_sLine = callaza_lt_sTemp.PadRight(35, ' ').Substring(0, 35).Trim().ToUpper();
                            swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                        }
                        if (callaza_lt_sTemp.Length > 35)
                        {
                            callaza_lt_sLine = callaza_lt_sTemp.PadRight(70, ' ').Substring(35).Trim().ToUpper();
                            swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                        }
                    }
                    // Podrobnosti platby [4*35x] M 70                                     VARSYM
                    callaza_lt_sLine = ":70:";
                    // A grouped row fetches its variable symbols again and packs them into :70:.
                    // An ungrouped row writes only its own VarSym.
                    if (callaza_a_bGroupPayments)
                    {
                        Int32 callaza_lt_iRowsNo = 0;
                        callaza_lt_sTemp = "";
                        callaza_lt_sSQLCommand = callaza_i_sSelectMC3_2_04.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                        // Each row value is substituted into the query text with single quotes
                        // doubled, as needed inside a SQL string literal.
                        callaza_lt_sSQLCommand = callaza_lt_sSQLCommand.Replace("callaza_parameter(DueDate)", callaza_lt_DetailRow["DueDate"].ToString().Replace("'", "''"));
                        callaza_lt_sSQLCommand = callaza_lt_sSQLCommand.Replace("callaza_parameter(IBAN)", callaza_lt_DetailRow["IBAN"].ToString().Replace("'", "''"));
                        callaza_lt_sSQLCommand = callaza_lt_sSQLCommand.Replace("callaza_parameter(Account)", callaza_lt_DetailRow["Account"].ToString().Replace("'", "''"));
                        callaza_lt_sSQLCommand = callaza_lt_sSQLCommand.Replace("callaza_parameter(BankCode)", callaza_lt_DetailRow["BankCode"].ToString().Replace("'", "''"));
                        callaza_lt_sSQLCommand = callaza_lt_sSQLCommand.Replace("callaza_parameter(CardName)", callaza_lt_DetailRow["CardName"].ToString().Replace("'", "''"));
                        callaza_lt_sSQLCommand = callaza_lt_sSQLCommand.Replace("callaza_parameter(CardCode)", callaza_lt_DetailRow["CardCode"].ToString().Replace("'", "''"));
                        callaza_lt_sSQLCommand = callaza_lt_sSQLCommand.Replace("callaza_parameter(DocCur)", callaza_lt_DetailRow["DocCur"].ToString().Replace("'", "''"));
                        callaza_lt_sSQLCommand = callaza_lt_sSQLCommand.Replace("callaza_parameter(Charges)", callaza_lt_DetailRow["Charges"].ToString().Replace("'", "''"));
                        callaza_lt_DataTable = CALLAZA_m_GetDataTable(callaza_lt_sSQLCommand); // varsym group
                        // More than one returned symbol is packed into lines. One symbol or none
                        // falls back to the detail row's own VarSym.
                        if (callaza_lt_DataTable.Rows.Count > 1)
                        {
                            foreach (DataRow callaza_lt_row in callaza_lt_DataTable.Rows)
                            {
                                // :70: gets at most four lines. Once four are out, the remaining
                                // symbols, including the one already buffered, are dropped.
                                if (callaza_lt_iRowsNo >= 4)
                                {
                                    break;
                                }
                                string callaza_lt_sVarSym = callaza_lt_row["VarSym"].ToString().Trim();
                                // A symbol that fits with room to spare is appended with a
                                // trailing space. Take ten-character symbols: buffer lengths 0, 11
                                // and 22 pass this test, leaving 33 characters after three
                                // symbols, so the fourth neither fits nor fills exactly.
                                if ((callaza_lt_sTemp.Length < 35 - callaza_lt_sVarSym.Length))
                                {
                                    callaza_lt_sTemp = callaza_lt_sTemp + callaza_lt_sVarSym + " ";
                                    continue;
                                }
                                // A symbol that brings the buffer to exactly 35 characters is
                                // appended without the trailing space.
                                if ((callaza_lt_sTemp.Length == 35 - callaza_lt_sVarSym.Length))
                                {
                                    callaza_lt_sTemp += callaza_lt_sVarSym;
                                    continue;
                                }
                                // Writes the full buffer as a line, only the first carrying the
                                // :70: tag. A new buffer starts with the symbol that did not fit
                                // plus a semicolon. In the example above the first line is :70:
                                // with three symbols, and the next buffer begins with the fourth
                                // symbol and a semicolon.
                                callaza_lt_sLine += callaza_lt_sTemp;
                                swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                                callaza_lt_iRowsNo++;
                                callaza_lt_sLine = "";
                                callaza_lt_sTemp = callaza_lt_sVarSym + ";";
                            }
                            // Writes the buffer still open after the loop, unless four lines were
                            // already written.
                            if ((callaza_lt_iRowsNo < 4) && callaza_lt_sTemp != "")
                            {
                                callaza_lt_sLine += callaza_lt_sTemp;
                                swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                            }
                        }
                        else
                        {
                            // With one symbol or none from the query, the row's own VarSym is
                            // used, as in the ungrouped case.
                            callaza_lt_sTemp = callaza_lt_DetailRow["VarSym"].ToString().Trim();
                            callaza_lt_sLine += callaza_lt_sTemp;
                            swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                        }
                    }
                    else
                    {
                        callaza_lt_sTemp = callaza_lt_DetailRow["VarSym"].ToString().Trim();
                        callaza_lt_sLine += callaza_lt_sTemp;
                        swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                    }
                    // Platba poplatků [3!a] M 71A
                    callaza_lt_sLine = ":71A:";
                    // Charges code cut or space-padded to three upper-case characters. The value
                    // BEN also selected the zero account line earlier in the block.
                    callaza_lt_sTemp = callaza_lt_DetailRow["Charges"].ToString().PadRight(3, ' ').Substring(0, 3).ToUpper();
                    callaza_lt_sLine += callaza_lt_sTemp;
                    swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                    // Informace k zahraniční bance [6*35x] O 72
                    callaza_lt_sLine = ":72:";

                    // :72: carries fixed zero groups, followed by an empty line and then the row's
                    // VarSym on its own line.
                    callaza_lt_sTemp = "00 00 00 00";
                    callaza_lt_sLine += callaza_lt_sTemp;
                    swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                    callaza_lt_sTemp = "";
                    callaza_lt_sLine = callaza_lt_sTemp;
                    swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                    callaza_lt_sTemp = callaza_lt_DetailRow["VarSym"].ToString().Trim();
                    callaza_lt_sLine = callaza_lt_sTemp;
                    swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                    // Only the last row closes its block here; every earlier block is closed by
                    // the -}$ prefix on the next row's header line.
                    if (iRowsNo == callaza_lt_DataTableDetail.Rows.Count)
                    {
                        callaza_lt_sLine = "-}";
                        swFile.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_lt_sLine));
                    }
                }
                // The writer is closed before the attributes change. The file is made read-only
                // and marked for archiving only after the last line has been written.
                swFile.Flush();
                swFile.Close();
                File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);
                callaza_m_Return = true;
            }
            catch (Exception ex)
            {
                // Reached on any exception inside the try, including query and lookup failures
                // before the file exists. When the writer exists, the partial file is closed and
                // deleted, and the out path is set to that file's path as part of the Delete call.
                // Errors from this clean-up are swallowed.
                if (swFile != null)
                {
                    try
                    {
                        swFile.Close();
                        File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch
                    {
                    }
                }
                try
                {
                    // Independently of the file clean-up, a non-empty series runs the delete
                    // statement with its placeholder replaced by the series value. Failures there
                    // are swallowed, so the message shown is always the original exception's.
                    if (callaza_a_sSeries != "")
                    {
                        string callaza_lt_sSQLCommand = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        CALLAZA_m_ExecSQLCommand(callaza_lt_sSQLCommand);
                    }
                }
                catch
                {
                }
                // Shows the exception text with an empty button caption, unlike the OK caption
                // used for the ERR case.
                callaza_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            return callaza_m_Return;

        }



        // Formát ABO-T
        private bool CALLAZA_m_CreateFile_ABO_T(string callaza_a_sStrOut, string callaza_a_sPathOut,
            string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod,
            bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            // Writes the series as an ABO-T file: a UHL1 header and an account line, then for each
            // due-date group a 2 line, its matching payment lines and a 3 + line, and finally a 5
            // + line. Lines are written unconverted, the caller's extension is used as given, and
            // the return value, out path and clean-up follow the same rules as the .CFA export.
            bool callaza_m_Return = false;
            callaza_a_sOutputFile = "";
            StreamWriter swFile = null;
            try
            {
                string callaza_lt_sSQLCommand;
                int iRowsNo = 0;
                DataTable callaza_lt_DataTableSum = new DataTable();
                DataTable callaza_lt_DataTableDetail = new DataTable();
                // Both branches run the same queries apart from the Grouped value in the detail
                // query. The summary query takes only the series, and its rows define the due-date
                // groups written below.
                if (callaza_a_bGroupPayments)
                {
                    callaza_lt_sSQLCommand = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_lt_sSQLCommand = callaza_lt_sSQLCommand.Replace("callaza_parameter(Grouped)", "1");
                    callaza_lt_DataTableDetail = CALLAZA_m_GetDataTable(callaza_lt_sSQLCommand);
                    callaza_lt_sSQLCommand = callaza_i_sSelectABO_03.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_lt_DataTableSum = CALLAZA_m_GetDataTable(callaza_lt_sSQLCommand);
                }
                else
                {
                    callaza_lt_sSQLCommand = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_lt_sSQLCommand = callaza_lt_sSQLCommand.Replace("callaza_parameter(Grouped)", "0");
                    callaza_lt_DataTableDetail = CALLAZA_m_GetDataTable(callaza_lt_sSQLCommand);
                    callaza_lt_sSQLCommand = callaza_i_sSelectABO_03.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_lt_DataTableSum = CALLAZA_m_GetDataTable(callaza_lt_sSQLCommand);
                }
                // Only the detail result is checked for the ERR marker; the summary result is used
                // as returned.
                if (callaza_lt_DataTableDetail != null && callaza_lt_DataTableDetail.Rows.Count == 1 &&
                   callaza_lt_DataTableDetail.Columns.Count == 1 && callaza_lt_DataTableDetail.Columns[0].ColumnName == "ERR")
                {
                    string callaza_lt_sErrorCode;
                    callaza_lt_sErrorCode = callaza_lt_DataTableDetail.Rows[0][0].ToString();
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_lt_sErrorCode);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    callaza_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return callaza_m_Return;
                }
                // Replaces callaza_a_sFileName with the generated name; on failure the method
                // returns false before any file exists.
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
                {
                    return callaza_m_Return;
                }
                // The last callaza_a_iLength characters of the generated name become the file
                // number for the 1 line: with a length of 3, ABO012 gives 012. A shorter name
                // throws and ends in the catch block.
                string sNo = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
                // Uses the platform's default encoding and writes lines as they are, without the
                // CALLAZA_m_PrekodujRetazec conversion applied to the .CFA file.
                swFile = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, System.Text.Encoding.Default);
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
                Hashtable callaza_lt_hMyInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);
                string callaza_lt_sLine, callaza_lt_sTemp;
                // UHL1 header made of the date, company name, identification number and fixed
                // fields, with no separators between them.
                callaza_lt_sLine = "UHL1";
                callaza_lt_sTemp = CALLAZA_m_GetCurrentDateForSQL(false);
                // Takes characters 7 to 8, 5 to 6 and 3 to 4 of the returned string, turning an
                // eight-digit year-month-day value into day, month and two-digit year. Each
                // group's DueDate is reordered the same way.
                callaza_lt_sTemp = callaza_lt_sTemp.Substring(6, 2) + callaza_lt_sTemp.Substring(4, 2) + callaza_lt_sTemp.Substring(2, 2);
                callaza_lt_sLine += callaza_lt_sTemp;
                CALLAZA_m_GetAdminInfo("CompanyName", ref callaza_lt_sTemp);
                // The name is padded or cut to 20 characters and uppercased before every @ is
                // removed, so a name containing @ leaves the field shorter than 20.
                callaza_lt_sTemp = callaza_lt_sTemp.PadRight(20, ' ').Substring(0, 20).ToUpper().Replace("@", "");
                callaza_lt_sLine += callaza_lt_sTemp;
                CALLAZA_m_GetAdminInfo("AdditionalIdNumber", ref callaza_lt_sTemp);
                // Identification number trimmed, zero-padded to ten digits and cut to the first
                // ten: 12345678 gives 0012345678.
                callaza_lt_sTemp = callaza_lt_sTemp.Trim().PadLeft(10, '0').Substring(0, 10);
                callaza_lt_sLine += callaza_lt_sTemp;
                // Fixed numeric fields close the header, directly after the ten-digit number.
                callaza_lt_sLine += "001";
                callaza_lt_sLine += "999";
                callaza_lt_sLine += "000000";
                callaza_lt_sLine += "000000";
                callaza_lt_sLine = callaza_lt_sLine ?? "";
                swFile.WriteLine(callaza_lt_sLine);
                iRowsNo++;
                // Account line of 1, 1501, the file number followed by 000, and the own bank code,
                // separated by single spaces. File number 012 and bank code 300 give 1 1501 012000
                // 0300.
                callaza_lt_sLine = "1";
                callaza_lt_sLine += " ";
                callaza_lt_sLine += "1501";
                callaza_lt_sLine += " ";
                callaza_lt_sLine = callaza_lt_sLine + sNo + "000";
                callaza_lt_sLine += " ";
                callaza_lt_sTemp = callaza_lt_hMyInfo["bankcode"].ToString().PadLeft(4, '0').Substring(0, 4);
                callaza_lt_sLine += callaza_lt_sTemp;
                callaza_lt_sLine = callaza_lt_sLine ?? "";
                swFile.WriteLine(callaza_lt_sLine);
                iRowsNo++;
                // One group per summary row. Detail rows whose DueDate text matches no summary row
                // are not written.
                foreach (DataRow callaza_lt_DateRow in callaza_lt_DataTableSum.Rows)
                {
                    string callaza_lt_sSettlementDate;
                    string callaza_lt_sSettlementAmount;
                    callaza_lt_sTemp = callaza_lt_DateRow["DueDate"].ToString();
                    callaza_lt_sSettlementDate = callaza_lt_sTemp.Substring(6, 2) + callaza_lt_sTemp.Substring(4, 2) + callaza_lt_sTemp.Substring(2, 2);
                    // The group amount gets two decimals and the dot removed, so a value formatted
                    // as 1234.50 is written as 123450.
                    callaza_lt_sSettlementAmount = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_lt_DateRow["Amount"].ToString()), 2, false).Replace(".", "");
                    callaza_lt_sLine = "2";
                    callaza_lt_sLine += " ";
                    // The own account is written as stored, unlike the padded account fields of
                    // the .CFA file.
                    callaza_lt_sTemp = callaza_lt_hMyInfo["account"].ToString();
                    callaza_lt_sLine += callaza_lt_sTemp;
                    callaza_lt_sLine += " ";
                    callaza_lt_sLine += callaza_lt_sSettlementAmount;
                    callaza_lt_sLine += " ";
                    callaza_lt_sLine += callaza_lt_sSettlementDate;
                    callaza_lt_sLine = callaza_lt_sLine ?? "";
                    swFile.WriteLine(callaza_lt_sLine);
                    iRowsNo++;
                    // Every detail row is scanned for every group, so the work grows with the
                    // number of groups times the number of rows.
                    foreach (DataRow callaza_lt_DetailRow in callaza_lt_DataTableDetail.Rows)
                    {
                        bool callaza_lt_bRowQualifies;
                        // Both branches compute the same test. Grouping changes only which detail
                        // rows the query returned, not how they are matched to a group.
                        if (callaza_a_bGroupPayments)
                        {
                            callaza_lt_bRowQualifies = (callaza_lt_DetailRow["DueDate"].ToString() == callaza_lt_DateRow["DueDate"].ToString());
                        }
                        else
                        {
                            callaza_lt_bRowQualifies = (callaza_lt_DetailRow["DueDate"].ToString() == callaza_lt_DateRow["DueDate"].ToString());
                        }
                        if (callaza_lt_bRowQualifies)
                        {
                            callaza_lt_sLine = "";
                            // Payment line fields, separated by single spaces: the counter-account
                            // as stored, the amount without its dot, a ten-character reference, a
                            // ten-character bank and constant symbol group, the specific symbol,
                            // and a text.
                            callaza_lt_sTemp = callaza_lt_DetailRow["Account"].ToString();
                            callaza_lt_sLine += callaza_lt_sTemp;
                            callaza_lt_sLine += " ";
                            callaza_lt_sTemp = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_lt_DetailRow["Amount"].ToString()), 2, false).Replace(".", "");
                            callaza_lt_sLine += callaza_lt_sTemp;
                            callaza_lt_sLine += " ";
                            // A non-empty Avizo is used in preference to VarSym. The chosen value
                            // is zero-padded to ten and cut to its first ten characters, so 4711
                            // gives 0000004711.
                            if (callaza_lt_DetailRow["Avizo"].ToString() != "")
                            {
                                callaza_lt_sTemp = callaza_lt_DetailRow["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                            }
                            else
                            {
                                callaza_lt_sTemp = callaza_lt_DetailRow["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                            }
                            callaza_lt_sLine += callaza_lt_sTemp;
                            callaza_lt_sLine += " ";
                            callaza_lt_sTemp = "00";
                            // 00, the bank code from CALLAZA_m_GetPureBankCode padded to four, and
                            // ConsSym padded to four make ten characters. Bank code 300 and
                            // ConsSym 308 give 0003000308.
                            callaza_lt_sTemp += CALLAZA_m_GetPureBankCode(callaza_lt_DetailRow["BankCode"].ToString()).PadLeft(4, '0').Substring(0, 4);
                            callaza_lt_sTemp += callaza_lt_DetailRow["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
                            callaza_lt_sLine += callaza_lt_sTemp;
                            callaza_lt_sLine += " ";
                            // Specific symbol zero-padded to ten and cut to its first ten
                            // characters.
                            callaza_lt_sTemp = callaza_lt_DetailRow["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                            callaza_lt_sLine += callaza_lt_sTemp;
                            callaza_lt_sLine += " ";

                            // A non-empty Pozn is used in preference to CardName. Either is cut to
                            // 35 characters and trimmed, and ends the line.
                            if (callaza_lt_DetailRow["Pozn"].ToString() != "")
                            {
                                callaza_lt_sTemp = callaza_lt_DetailRow["Pozn"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                            }
                            else
                            {
                                callaza_lt_sTemp = callaza_lt_DetailRow["CardName"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                            }
                            callaza_lt_sLine += callaza_lt_sTemp;

                            callaza_lt_sLine = callaza_lt_sLine ?? "";
                            swFile.WriteLine(callaza_lt_sLine);
                            iRowsNo++;
                        }
                    }
                    // 3 + closes the current due-date group.
                    callaza_lt_sLine = "3";
                    callaza_lt_sLine += " ";
                    callaza_lt_sLine += "+";
                    callaza_lt_sLine = callaza_lt_sLine ?? "";
                    swFile.WriteLine(callaza_lt_sLine);
                    iRowsNo++;
                }
                // 5 + ends the file. With no summary rows, the file holds only the header, the 1
                // line and this line.
                callaza_lt_sLine = "5";
                callaza_lt_sLine += " ";
                callaza_lt_sLine += "+";
                callaza_lt_sLine = callaza_lt_sLine ?? "";
                swFile.WriteLine(callaza_lt_sLine);
                iRowsNo++;
                swFile.Flush();
                swFile.Close();
                // Made read-only and marked for archiving only after a successful close.
                File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);
                callaza_m_Return = true;
            }
            catch (Exception ex)
            {
                // Same clean-up as the .CFA export. When the writer exists, the partial file is
                // deleted and the out path is set to it. A non-empty series runs the delete
                // statement. Failures in both steps are swallowed, and the original exception text
                // is shown.
                if (swFile != null)
                {
                    try
                    {
                        swFile.Close();
                        File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch
                    {
                    }
                }
                try
                {
                    if (callaza_a_sSeries != "")
                    {
                        string callaza_lt_sSQLCommand = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        CALLAZA_m_ExecSQLCommand(callaza_lt_sSQLCommand);
                    }
                }
                catch
                {
                }
                callaza_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            return callaza_m_Return;
        }
    }
}
