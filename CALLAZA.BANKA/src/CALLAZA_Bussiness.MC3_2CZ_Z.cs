/*
 * Writes one bank payment-order file for a payment series and reports whether it succeeded. The
 * method first loads the series' payment rows, either grouped or ungrouped, and stops if the query
 * returns an error row. It then reserves the next file name in the database and opens the file in
 * code page 852. It writes a header block (tags :01: to :07:), then one block per row that opens
 * with SWIFT-style {1:…}{2:…}{4: headers and carries the payer, the banks, the beneficiary, the
 * details and the charges. On success the file is closed and marked read-only. On any exception
 * the partial file is deleted, a delete command runs for the series, and the error message is
 * shown.
 */
using System;
using SAPbouiCOM;
using CALLAZA.Base;
using System.Data;
using DataTable = System.Data.DataTable;
using System.IO;
using System.Collections;
using System.Text;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        /// <summary>
        /// Returns true only after every row is written, the file is closed and its attributes are
        /// set; every earlier exit returns false. The extension passed by the caller is replaced by
        /// ".CFA" before it is used, so the file always ends in ".CFA". The file name argument is
        /// reassigned to the name that CALLAZA_m_GetNextFileNameDB reserves.
        /// </summary>
        private bool CALLAZA_m_CreateFile_MC3_2CZ_Z(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength,
   string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {

            // Stays false until the last statement of the try block, so every early return and the
            // catch path report failure.
            bool callaza_l_bRetVal = false;

            //premenne
            StreamWriter callaza_l_objStreamWriter = null;
            // The out parameter must be assigned before any return; it stays empty when the method
            // stops at the ERR check or the file-name step, since no file exists yet.
            callaza_a_sOutputFile = "";
            callaza_a_sExt = ".CFA";
            string callaza_l_sBuffer;
            int callaza_l_iCount;

            string callaza_l_sValue, callaza_l_sValue2;
            DataTable callaza_l_objDataTable, callaza_l_objDataTable2;
            Hashtable callaza_l_objHashtable1;
            Hashtable callaza_l_objHashtable4, callaza_l_objHashtable5;
            string callaza_l_sErrOut;


            try
            {
                // The row counter tells the first block (written without a "-}$" prefix) and the
                // last block (followed by "-}") apart from the rest.
                callaza_l_iCount = 0;

                callaza_l_objDataTable = new DataTable();
                // The second table is filled only in grouped mode, by the per-row detail query in
                // the :70: section.
                callaza_l_objDataTable2 = new DataTable();
                // The two branches differ only in the value substituted for the Grouped
                // placeholder, "1" or "0"; the series is substituted the same way in both.
                if (callaza_a_bGroupPayments)
                {
                    callaza_l_sBuffer = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_l_sBuffer = callaza_l_sBuffer.Replace("callaza_parameter(Grouped)", "1");
                    callaza_l_objDataTable = CALLAZA_m_GetDataTable(callaza_l_sBuffer);
                }
                else
                {
                    callaza_l_sBuffer = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_l_sBuffer = callaza_l_sBuffer.Replace("callaza_parameter(Grouped)", "0");
                    callaza_l_objDataTable = CALLAZA_m_GetDataTable(callaza_l_sBuffer);
                }

                //kontrola chybu
                if (callaza_l_objDataTable != null && callaza_l_objDataTable.Rows.Count == 1 && callaza_l_objDataTable.Columns.Count == 1 && callaza_l_objDataTable.Columns[0].ColumnName == "ERR")
                {
                    callaza_l_sErrOut = callaza_l_objDataTable.Rows[0][0].ToString();
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_sErrOut);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return callaza_l_bRetVal;
                }

                // The next free file name comes from the database for this series and extension;
                // if none can be reserved, nothing is written and false is returned.
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
                {
                    return callaza_l_bRetVal;
                }
                callaza_l_sBuffer = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
                // The second argument, false, makes StreamWriter overwrite rather than append.
                // Code page 852 fixes the byte encoding of every line written below.
                callaza_l_objStreamWriter = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, Encoding.GetEncoding(852));
                // The full path is recorded only after the writer opened successfully, so callers
                // receive a path only when a file was actually created.
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

                // This hashtable of our own bank data supplies the "swift", "bankcode" and
                // "account" values used in the header and in every row block.
                callaza_l_objHashtable1 = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);

                string callaza_l_sCompAddress, callaza_l_sCompAddress2, callaza_l_sCompAddress3;

                CALLAZA_m_GetCompanyAddresses(out callaza_l_sCompAddress, out callaza_l_sCompAddress2, out callaza_l_sCompAddress3, false);

                // Padding to 35, cutting to 35 and trimming caps each address line at 35
                // characters without adding trailing spaces. A 40-character line keeps its first
                // 35 characters, a 10-character line stays at 10, and an empty line stays empty,
                // so the checks below skip it.
                callaza_l_sCompAddress = callaza_l_sCompAddress.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();
                callaza_l_sCompAddress2 = callaza_l_sCompAddress2.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();
                callaza_l_sCompAddress3 = callaza_l_sCompAddress3.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();

                // The first value of this series query becomes the control sum written in :02:.
                callaza_l_sBuffer = callaza_i_sSelectMC3_2_03.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                callaza_l_sValue = CALLAZA_m_GetFirstValueFromRecord(callaza_l_sBuffer);

                callaza_l_sValue2 = "";

             

                //DATA

                callaza_l_objStreamWriter.WriteLine("");

                ////:01: Zaciatok
                callaza_l_sBuffer = (":01:");
                callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));

                ////:02: Kontrolny suvet
                callaza_l_sBuffer = (":02:");
                // The control sum is formatted to two decimals, any dot becomes a comma, and the
                // result is padded on the right with spaces to at least 17 characters; longer
                // values are not cut.
                callaza_l_sValue = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_sValue), 2).Replace(".", ",").PadRight(17, ' ');
                callaza_l_sBuffer += callaza_l_sValue;
                callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));

                ////:03: Pocet prikazov
                callaza_l_sBuffer = (":03:");
                // The row count is zero-padded to five digits, so 7 rows give "00007"; counts
                // above 99999 are written at their full length.
                callaza_l_sValue = callaza_l_objDataTable.Rows.Count.ToString().PadLeft(5, '0');
                callaza_l_sBuffer += callaza_l_sValue;
                callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));

                ////:04: Swift banka strany prikazce
                callaza_l_sBuffer = (":04:");
                // Our bank's code is written as 8 characters when it has 8 or fewer, otherwise as
                // 11, padded with spaces. A 6-character code becomes 8 characters and a
                // 9-character code becomes 11; anything longer than 11 is kept whole.
                callaza_l_sValue = callaza_l_objHashtable1["swift"].ToString().ToUpper();
                if (callaza_l_sValue.Length <= 8)
                {
                    callaza_l_sValue = callaza_l_sValue.PadRight(8, ' ');
                }
                else
                {
                    callaza_l_sValue = callaza_l_sValue.PadRight(11, ' ');
                }
                callaza_l_sBuffer += callaza_l_sValue;
                callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));

                ////:05: Nazov strany prikazcu
                callaza_l_sBuffer = (":05:"); ;
                // The company name is read from the admin data into the shared value variable and
                // limited to 35 characters with the same pad, cut and trim rule as the addresses.
                CALLAZA_m_GetAdminInfo("CompanyName", ref callaza_l_sValue);
                callaza_l_sValue = callaza_l_sValue.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();
                callaza_l_sBuffer += callaza_l_sValue;
                callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));
                // Each address line is written on its own line after the name, and only when it is
                // not empty.
                if (callaza_l_sCompAddress != "")
                {
                    callaza_l_sBuffer = callaza_l_sCompAddress;
                    callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));
                }
                if (callaza_l_sCompAddress2 != "")
                {
                    callaza_l_sBuffer = callaza_l_sCompAddress2;
                    callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));
                }
                if (callaza_l_sCompAddress3 != "")
                {
                    callaza_l_sBuffer = callaza_l_sCompAddress3;
                    callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));
                }
              

                ////:07: Nazov suboru
                callaza_l_sBuffer = (":07:");
                // :07: holds the reserved file name plus ".CFA", the same name as on disk without
                // the directory.
                callaza_l_sValue = callaza_a_sFileName + callaza_a_sExt;
                callaza_l_sBuffer += callaza_l_sValue;
                callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));

                
             
                // Each payment row produces one block. The business partner data and the partner's
                // bank data are looked up once per row and used by the sections below.
                foreach (DataRow callaza_l_objRow in callaza_l_objDataTable.Rows)
                {
                    callaza_l_iCount++;

                    // The partner hashtable supplies "countrycode", "BNBU", "name", "street" and
                    // "city". The partner bank hashtable supplies "swift", "countrycode", "name",
                    // "street", "city" and "acctname".
                    callaza_l_objHashtable5 = CALLAZA_m_GetBPInfo(callaza_l_objRow["CardCode"].ToString());
                    callaza_l_objHashtable4 = CALLAZA_m_GetBPBankInfo(callaza_l_objRow);

                    #region Hlavicky SWIF

                    // Every block after the first starts with "-}$", which closes the previous
                    // block's {4: section on the same line as the new headers. The last block is
                    // closed by the "-}" written after it.
                    if (callaza_l_iCount == 1)
                    {
                        callaza_l_sBuffer = "";
                    }
                    else
                    {
                        callaza_l_sBuffer = "-}$";
                    }
                    ////:01:
                    callaza_l_sBuffer += ("{1:F01");
                    // The bank code is zero-padded on the left and cut to four characters, so "75"
                    // becomes "0075" and "12345" becomes "1234".
                    callaza_l_sValue = callaza_l_objHashtable1["bankcode"].ToString().PadLeft(4, '0').Substring(0, 4);
                    callaza_l_sBuffer += callaza_l_sValue;
                    callaza_l_sBuffer += ("XXXXAXXX");
                    callaza_l_sBuffer += ("0001");
                    callaza_l_sBuffer += ("000001}");

                    ////:2:
                    callaza_l_sBuffer += ("{2:I100");
                    // The beneficiary bank code in block 2 is always 12 characters. A code of up
                    // to 8 characters is padded with 'X' and followed by "AXXX", so "ABCDEF"
                    // becomes "ABCDEFXXAXXX". A longer code is padded with 'X' to 11 characters
                    // and gets "A" inserted after the eighth, so "ABCDEFGH123" becomes
                    // "ABCDEFGHA123". Characters beyond the eleventh are dropped.
                    callaza_l_sValue = callaza_l_objHashtable4["swift"].ToString().ToUpper();
                    if (callaza_l_sValue.Length <= 8)
                    {
                        callaza_l_sValue = callaza_l_sValue.PadRight(8, 'X') + "AXXX";
                    }
                    else
                    {
                        callaza_l_sValue = callaza_l_sValue.PadRight(11, 'X');
                        callaza_l_sValue = callaza_l_sValue.Substring(0, 8) + "A" + callaza_l_sValue.Substring(8, 3);
                    }
                    callaza_l_sBuffer += callaza_l_sValue;
                    callaza_l_sBuffer += ("N");
                    callaza_l_sBuffer += ("1}");

                    ////:4:
                    callaza_l_sBuffer += "{4:";
                    // The header line ends with "{4:"; the tags of the block body follow on
                    // separate lines.
                    callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));
                    #endregion

         
                    #region TAG 20 - AV
                    ////:20: CISLO FAK.
                    callaza_l_sBuffer = (":20:");
                    callaza_l_sValue = callaza_l_objRow["Avizo"].ToString();
                    // The advice reference is padded with spaces or cut to exactly 16 characters.
                    callaza_l_sValue = callaza_l_sValue.PadRight(16,' ').Substring(0, 16);
                    callaza_l_sBuffer += callaza_l_sValue;
                    callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));
                    ////:32A: DATUM
                    callaza_l_sBuffer = (":32A:");
                    callaza_l_sValue = callaza_l_objRow["DueDate"].ToString();
                    // Characters 2 to 7 of the due-date string are taken, so an eight-digit
                    // yyyyMMdd value becomes yyMMdd. A shorter string throws, which sends control
                    // to the catch block and removes the file.
                    callaza_l_sValue = callaza_l_sValue.Substring(2,2) + callaza_l_sValue.Substring(4, 2) + callaza_l_sValue.Substring(6, 2);

                    callaza_l_sBuffer += callaza_l_sValue;
                    // The currency is padded or cut to three characters and upper-cased; the
                    // amount follows it directly, with no separator.
                    callaza_l_sValue = callaza_l_objRow["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3).ToUpper();
                    callaza_l_sBuffer += callaza_l_sValue;
                    // The amount is formatted to two decimals and any dot is replaced by a comma,
                    // matching the :02: control sum format but without padding.
                    callaza_l_sValue = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_objRow["Amount"].ToString()), 2).Replace(".", ",");
                    callaza_l_sBuffer += callaza_l_sValue;
                    callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));
                    #endregion

                    #region Meno a Adresa platitela


                    ////:50: Skutocny partner
                    callaza_l_sBuffer = (":50:");

                    // The :50: payer section repeats the company name and the non-empty address
                    // lines from the header in every block.
                    CALLAZA_m_GetAdminInfo("CompanyName", ref callaza_l_sValue);
                    callaza_l_sValue = callaza_l_sValue.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();
                    callaza_l_sBuffer += callaza_l_sValue;
                    callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));
                    if (callaza_l_sCompAddress != "")
                    {
                        callaza_l_sBuffer = callaza_l_sCompAddress;
                        callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));
                    }
                    if (callaza_l_sCompAddress2 != "")
                    {
                        callaza_l_sBuffer = callaza_l_sCompAddress2;
                        callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));
                    }
                    if (callaza_l_sCompAddress3 != "")
                    {
                        callaza_l_sBuffer = callaza_l_sCompAddress3;
                        callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));
                    }

                    #endregion

                    #region BANKA PLATITELA

                    ////:52D: BANKA PLATITELA
                    callaza_l_sBuffer = (":52D:");
                    // Our own account is split into a prefix zero-padded and cut to 6 digits and a
                    // number zero-padded and cut to 10 digits, giving 16 digits in total.
                    callaza_l_sValue = CALLAZA_m_GetPrefixOnlyFromAccount(callaza_l_objHashtable1["account"].ToString()).PadLeft(6, '0').Substring(0, 6);
                    callaza_l_sBuffer += callaza_l_sValue;
                    callaza_l_sValue = CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_objHashtable1["account"].ToString()).PadLeft(10, '0').Substring(0, 10);
                    callaza_l_sBuffer += callaza_l_sValue; 
                    callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));
                    #endregion

                    #region Poplatky

                    // When the row's charges code is "BN2", the charges account line is 16 zeros;
                    // for any other code it repeats the 16-digit account from :52D:.
                    if (callaza_l_objRow["Charges"].ToString() == "BN2")
                    {
                        callaza_l_sBuffer = "0000000000000000";
                    }
                    else
                    {
                        callaza_l_sValue = CALLAZA_m_GetPrefixOnlyFromAccount(callaza_l_objHashtable1["account"].ToString()).PadLeft(6, '0').Substring(0, 6);
                        callaza_l_sBuffer = callaza_l_sValue;
                        callaza_l_sValue = CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_objHashtable1["account"].ToString()).PadLeft(10, '0').Substring(0, 10);
                        callaza_l_sBuffer += callaza_l_sValue;
                    }
                    callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));

                    #endregion

                    #region Pocet popust. a pocet uver poskytnutych korespondentov
                    // The row currency is written twice on one line, separated by a space, for
                    // example "EUR EUR".
                    callaza_l_sValue = callaza_l_objRow["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3).ToUpper();
                    callaza_l_sBuffer = callaza_l_sValue + " ";

                    callaza_l_sValue = callaza_l_objRow["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3).ToUpper();
                    callaza_l_sBuffer += callaza_l_sValue;
                    callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));

                    #endregion

                    #region MENA transakcie

             
                    // A non-empty constant symbol is zero-padded to four characters and characters
                    // 1 to 3 are kept. "8" becomes "008", "0308" becomes "308" and "12345" becomes
                    // "234". An empty symbol writes "120".
                    if (callaza_l_objRow["ConsSym"].ToString() != "")
                    {
                        callaza_l_sBuffer = callaza_l_objRow["ConsSym"].ToString().PadLeft(4, '0').Substring(1, 3) + " ";
                    }
                    else
                    {
                        callaza_l_sBuffer = "120" + " "; ;
                    }
                    // The partner's country code and then the partner bank's country code follow,
                    // each padded or cut to two upper-case characters.
                    callaza_l_sValue = callaza_l_objHashtable5["countrycode"].ToString().PadRight(2, ' ').Substring(0, 2).ToUpper();
                    callaza_l_sBuffer += callaza_l_sValue+ " ";

                    callaza_l_sValue = callaza_l_objHashtable4["countrycode"].ToString().PadRight(2, ' ').Substring(0, 2).ToUpper();
                    callaza_l_sBuffer += callaza_l_sValue;
                    callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));


                    ////:57A: BIC Banky prijemcu
                    callaza_l_sBuffer = (":57A:");
                    // Unlike block 2, :57A: pads the partner bank code with spaces to 8 or 11
                    // characters and does not add "A".
                    callaza_l_sValue = callaza_l_objHashtable4["swift"].ToString().ToUpper();
                    if (callaza_l_sValue.Length <= 8)
                    {
                        callaza_l_sValue = callaza_l_sValue.PadRight(8, ' ');
                    }
                    else
                    {
                        callaza_l_sValue = callaza_l_sValue.PadRight(11, ' ');
                    }
                    callaza_l_sBuffer += callaza_l_sValue;
                    callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));

                    // A bank name longer than 35 characters is split: the first 35 characters go
                    // on the :57D: line and the rest, not cut further, goes on the next line. A
                    // shorter name is written whole on the :57D: line.
                    callaza_l_sBuffer = (":57D:");
                    callaza_l_sValue = callaza_l_objHashtable4["name"].ToString().ToUpper();

                    if (callaza_l_sValue.Length>35)
                    {
                        callaza_l_sBuffer += callaza_l_sValue.Substring(0, 35);
                        callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));
                        callaza_l_sBuffer = callaza_l_sValue.Substring(35);
                    }
                    else
                    {
                        callaza_l_sBuffer += callaza_l_sValue;
                    }



                    callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));

                    // The bank's street and city are each capped at 35 characters and written only
                    // when they are not empty after trimming.
                    callaza_l_sValue = callaza_l_objHashtable4["street"].ToString().PadRight(35, ' ').Substring(0, 35).Trim().ToUpper();
                    if (callaza_l_sValue.Length > 0)
                    {
                        callaza_l_sBuffer = callaza_l_sValue;
                        callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));
                    }
                    callaza_l_sValue = callaza_l_objHashtable4["city"].ToString().PadRight(35, ' ').Substring(0, 35).Trim().ToUpper();
                    if (callaza_l_sValue.Length > 0)
                    {
                        callaza_l_sBuffer = callaza_l_sValue;
                        callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));
                    }
                    ////:59: IBAN prijemcu
                    callaza_l_sBuffer = (":59:");
                    // The IBAN has all spaces removed, is upper-cased, and is written after a
                    // slash.
                    callaza_l_sBuffer += "/";
                    callaza_l_sValue = callaza_l_objRow["IBAN"].ToString().Replace(" ", "").ToUpper();
                    callaza_l_sBuffer += callaza_l_sValue;
                    callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));

                    // When the partner's BNBU flag is "Y", the beneficiary name comes from the
                    // bank account holder name; otherwise the partner name is used. Either way it
                    // is split at 35 characters like the bank name.
                    if (callaza_l_objHashtable5["BNBU"].ToString().ToUpper() == "Y")
                    {
                        callaza_l_sValue = callaza_l_objHashtable4["acctname"].ToString().ToUpper();
                    }
                    else
                    {
                        callaza_l_sValue = callaza_l_objHashtable5["name"].ToString().ToUpper();
                    }

                    if (callaza_l_sValue.Length>35)
                    {
                        callaza_l_sBuffer = callaza_l_sValue.Substring(0, 35);
                        callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));
                        callaza_l_sBuffer = callaza_l_sValue.Substring(35);
                    }
                    else
                    {
                        callaza_l_sBuffer = callaza_l_sValue;
                    }
                    callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));
                  
                    callaza_l_sValue = callaza_l_objHashtable5["street"].ToString().PadRight(35, ' ').Substring(0, 35).Trim().ToUpper();
                    if (callaza_l_sValue.Length > 0)
                    {
                        callaza_l_sBuffer = callaza_l_sValue;
                        callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));
                    }
                    callaza_l_sValue = callaza_l_objHashtable5["city"].ToString().PadRight(35, ' ').Substring(0, 35).Trim().ToUpper();
                    if (callaza_l_sValue.Length > 0)
                    {
                        callaza_l_sBuffer = callaza_l_sValue;
                        callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));
                    }

                    #endregion

                    #region Detaily
                    ////:70: Detaily
                    callaza_l_sBuffer = (":70:");
                    // In grouped mode the documents that make up this payment are queried by the
                    // row's group values. Apostrophes are doubled because each value is placed
                    // into the SQL text.
                    if (callaza_a_bGroupPayments)
                    {
                        int callaza_l_iCount2 = 0;
                        callaza_l_sValue = "";
                        string callaza_l_sQuery = callaza_i_sSelectMC3_2_04.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                        callaza_l_sQuery = callaza_l_sQuery.Replace("callaza_parameter(DueDate)", callaza_l_objRow["DueDate"].ToString().Replace("'", "''"));
                        callaza_l_sQuery = callaza_l_sQuery.Replace("callaza_parameter(IBAN)", callaza_l_objRow["IBAN"].ToString().Replace("'", "''"));
                        callaza_l_sQuery = callaza_l_sQuery.Replace("callaza_parameter(Account)", callaza_l_objRow["Account"].ToString().Replace("'", "''"));
                        callaza_l_sQuery = callaza_l_sQuery.Replace("callaza_parameter(BankCode)", callaza_l_objRow["BankCode"].ToString().Replace("'", "''"));
                        callaza_l_sQuery = callaza_l_sQuery.Replace("callaza_parameter(CardName)", callaza_l_objRow["CardName"].ToString().Replace("'", "''"));
                        callaza_l_sQuery = callaza_l_sQuery.Replace("callaza_parameter(CardCode)", callaza_l_objRow["CardCode"].ToString().Replace("'", "''"));
                        callaza_l_sQuery = callaza_l_sQuery.Replace("callaza_parameter(DocCur)", callaza_l_objRow["DocCur"].ToString().Replace("'", "''"));
                        callaza_l_sQuery = callaza_l_sQuery.Replace("callaza_parameter(Charges)", callaza_l_objRow["Charges"].ToString().Replace("'", "''"));
                        callaza_l_objDataTable2 = CALLAZA_m_GetDataTable(callaza_l_sQuery);
                        // With more than one document, their variable symbols are packed into
                        // lines. With one or none, the row's own symbol is written, as in
                        // ungrouped mode.
                        if (callaza_l_objDataTable2.Rows.Count > 1)
                        {
                            foreach (DataRow callaza_l_objRow2 in callaza_l_objDataTable2.Rows)
                            {
                                // No more than four lines are flushed inside the loop; once four
                                // have been written, the remaining symbols are dropped.
                                if (callaza_l_iCount2 >= 4)
                                {
                                    break;
                                }
                                callaza_l_sValue2 = callaza_l_objRow2["VarSym"].ToString().Trim();
                                // A symbol is appended with ";" while the line stays within 35
                                // characters. Trace with 8-character symbols: 0, 9, 18 and 27
                                // characters after three appends; the fourth gives exactly 27 ==
                                // 35 - 8, so it is added without ";" and the line reaches 35. The
                                // fifth no longer fits, so the full line is written and a new one
                                // starts with that symbol and ";". Only the first line carries
                                // ":70:", because the buffer is cleared after each write.
                                if (callaza_l_sValue.Length < (35 - callaza_l_sValue2.Length))
                                {
                                    callaza_l_sValue += callaza_l_sValue2 + ";";
                                }
                                else if (callaza_l_sValue.Length == (35 - callaza_l_sValue2.Length))
                                {
                                    callaza_l_sValue += callaza_l_sValue2 + "";
                                }
                                else
                                {

                                    callaza_l_sBuffer += callaza_l_sValue;
                                    callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));
                                    callaza_l_iCount2 += 1;
                                    callaza_l_sBuffer = "";
                                    callaza_l_sValue = callaza_l_sValue2 + ";";

                                }
                            }
                            // The partly filled last line is written only if fewer than four lines
                            // came out of the loop, so this section never writes more than four
                            // packed lines; it may end with ";".
                            if (callaza_l_iCount2 < 4)
                            {
                                if (callaza_l_sValue != "")
                                {
                                    callaza_l_sBuffer += callaza_l_sValue;
                                    callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));
                                }
                            }
                        }
                        else
                        {
                            callaza_l_sValue = callaza_l_objRow["VarSym"].ToString().Trim();
                            callaza_l_sBuffer += callaza_l_sValue;
                            callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));
                        }
                    }
                    else
                    {
                        callaza_l_sValue = callaza_l_objRow["VarSym"].ToString().Trim();
                        callaza_l_sBuffer += callaza_l_sValue;
                        callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));
                    }
                    #endregion

                    #region Budem riesit/Spolocne oznacenie

                    callaza_l_sBuffer = (":71A:");
                    // The charges code is padded or cut to three upper-case characters.
                    callaza_l_sValue = callaza_l_objRow["Charges"].ToString().PadRight(3, ' ').Substring(0, 3).ToUpper();
                    callaza_l_sBuffer += callaza_l_sValue;

                    callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));

                    #endregion

          
                    #region 72 TAG
                    callaza_l_sBuffer = ":72:";
                    // Line :72: carries this fixed text and is followed by a line of 35 spaces.
                    callaza_l_sValue = "01 00 00 00";
                    callaza_l_sBuffer += callaza_l_sValue;
                    callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));


                    callaza_l_sValue = "".PadRight(35, ' ').Substring(0, 35).ToUpper();
                    callaza_l_sBuffer = callaza_l_sValue;
                    callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));


                    // The note, or the variable symbol when the note is empty, is padded to 35
                    // characters but not cut, so longer values keep their full length.
                    if (callaza_l_objRow["Pozn"].ToString() != "")
                        callaza_l_sValue = callaza_l_objRow["Pozn"].ToString().PadRight(35, ' ');
                    else
                        callaza_l_sValue = callaza_l_objRow["VarSym"].ToString().PadRight(35, ' ');
                    callaza_l_sBuffer = callaza_l_sValue;
                    callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));
	                #endregion  

                    #region End Payment

                    // Only the block for the last row is closed with "-}". With no rows no block
                    // is written, and the file holds just the header with a count of 00000.
                    if (callaza_l_iCount == callaza_l_objDataTable.Rows.Count)
                    {
                        ////:End of file
                        callaza_l_sBuffer = ("-}");
                        callaza_l_objStreamWriter.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sBuffer, "", false));
                    }

                    #endregion
                }

                
                // The writer is flushed and closed before the attributes change, because setting
                // read-only and archive requires the file to be fully written.
                callaza_l_objStreamWriter.Flush();
                callaza_l_objStreamWriter.Close();
                File.SetAttributes(callaza_a_sOutputFile, System.IO.FileAttributes.ReadOnly | System.IO.FileAttributes.Archive);
                callaza_l_bRetVal = true;
            }
            catch (Exception callaza_l_objErr)
            {
                // On any failure after the writer opened, it is closed and the partial file is
                // deleted. Errors in this cleanup are ignored, and the out path is set to the
                // deleted file's path even though the method returns false.
                if (callaza_l_objStreamWriter != null)
                {
                    try
                    {
                        callaza_l_objStreamWriter.Close();
                        File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch
                    {

                    }
                }

                try
                {
                    // For a non-empty series, a delete command built by substituting the series
                    // into the placeholder is executed; any error it raises is ignored.
                    if (callaza_a_sSeries != "")
                    {
                        callaza_l_sBuffer = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        CALLAZA_m_ExecSQLCommand(callaza_l_sBuffer);
                    }
                }
                catch
                {
                }

                // The exception message is shown to the user, and the method then returns false.
                CALLAZA_p_SboApplication.MessageBox(callaza_l_objErr.Message, 1, "", "", "");
            }

            return callaza_l_bRetVal;
        }
    }
}
