/*
 * Writes the outgoing payments of one series into a bank import file, in one of three layouts:
 * fixed-width records with a header and a summary line, tagged blocks of numbered lines, or one
 * quoted, comma-separated line per payment. Each writer takes the same steps in the same order. It
 * fills the series and the grouping flag into the shared payment query and stops with a translated
 * message if the query answers with a single ERR cell. It then takes the next numbered file name
 * and writes ASCII lines built from the payment rows and the company's own bank account; the last
 * two layouts also use the partner's master data and bank data. Finally it closes the file and
 * marks it read-only. If an exception is thrown, any file already opened is closed and deleted,
 * the series delete query runs when a series was given, and the exception text is shown.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using System.IO;
using System.IO.Compression;
using CALLAZA.Base;
using SAPbobsCOM;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        

        /// <summary>
        /// Writes the fixed-width layout: one header record 00, one record 11 for each payment row,
        /// and one summary record 51 with the row count and the total of all amounts in hundredths.
        /// It returns true only after the file is complete, closed and marked read-only. Every
        /// other path returns false, and the out path stays empty unless the file had already been
        /// opened.
        /// </summary>
        private bool CALLAZA_m_CreateFile_Derby_T(string callaza_a_sStrOut
            , string callaza_a_sPathOut, string callaza_a_sFileName
            , string callaza_a_sExt, int callaza_a_iLength
            , string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments
            , string callaza_a_sSeries
            , out string callaza_a_sOutputFile)
        {
            // Stays false until the last statement of the try block, so every early return and the
            // catch path report failure to the caller.
            bool callaza_f_bRet = false;

            // An out parameter must be assigned before any return, so it is cleared first. Callers
            // see an empty path when no file was opened.
            callaza_a_sOutputFile = "";

            // Declared outside the try block so the catch block can close the writer and delete
            // the file it created. A null value there means no file exists yet.
            StreamWriter callaza_f_swOutput = null;

            string callaza_f_sSQuery;

            try
            {
                int callaza_f_iCounter = 0;
                // Running total of the amounts in hundredths, kept as an int. It is written only
                // into the summary record 51.
                int callaza_f_iTotalSum = 0;

                DataTable callaza_f_dtData = new DataTable();

                // Both branches build the same query. The only difference is the value put in for
                // the Grouped placeholder: 1 when payments are grouped, 0 otherwise. The series
                // text is placed into the query as it is.
                if (callaza_a_bGroupPayments)
                {
                    callaza_f_sSQuery = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_f_sSQuery = callaza_f_sSQuery.Replace("callaza_parameter(Grouped)", "1");
                    callaza_f_dtData = CALLAZA_m_GetDataTable(callaza_f_sSQuery);
                }
                else
                {
                    callaza_f_sSQuery = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_f_sSQuery = callaza_f_sSQuery.Replace("callaza_parameter(Grouped)", "0");

                    callaza_f_dtData = CALLAZA_m_GetDataTable(callaza_f_sSQuery);
                }

                // The query reports an error by returning exactly one row with one column named
                // ERR, whose value is a code that is looked up as a localized message. A null
                // table passes this check. The later foreach then throws into the catch block
                // after the header has been written, so that file is deleted again.
                if (callaza_f_dtData != null && callaza_f_dtData.Rows.Count == 1 && callaza_f_dtData.Columns.Count == 1 && callaza_f_dtData.Columns[0].ColumnName == "ERR")
                {
                    string callaza_f_sTempValue = callaza_f_dtData.Rows[0][0].ToString();

                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                        "CALLAZA_SP", callaza_f_sTempValue);

                    // The localized text may contain the %par1% placeholder, which becomes a line
                    // break in the message box.
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    // This return and the one after the file-name lookup happen outside the catch
                    // block, so the series delete query does not run on these paths.
                    return callaza_f_bRet;
                }

                // The next numbered name comes back in callaza_a_sFileName, overwriting the base
                // name passed in. On false nothing has been written, so the method just returns.
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut
                    , callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries,
                out callaza_a_sFileName))
                {
                    return callaza_f_bRet;
                }

                // The file name must be at least callaza_a_iLength characters long, or Substring
                // throws and the catch path runs.
                string callaza_f_sCounter = callaza_a_sFileName.Substring
                    (callaza_a_sFileName.Length - callaza_a_iLength);
                
                // Opens the file with append set to false, so an existing file of that name is
                // overwritten. .NET's ASCII encoding writes '?' for every character outside 7-bit
                // ASCII, so accented letters in the company name or in notes come out as '?'.
                callaza_f_swOutput = new StreamWriter(callaza_a_sPathOut +
                    callaza_a_sFileName + callaza_a_sExt, false,
                    System.Text.Encoding.ASCII);

                // Assigned only after the writer exists, so a non-empty out path always refers to
                // a file that was created.
                callaza_a_sOutputFile = callaza_a_sPathOut +
                    callaza_a_sFileName + callaza_a_sExt;

                Hashtable callaza_f_htBankInfo;
                // The company's own bank data for this payment method. Its account entry is split
                // into prefix and number in every record 11. If a key is missing, the Hashtable
                // gives null, ToString throws, and control goes to the catch block.
                callaza_f_htBankInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);

                //first record - info
                string callaza_f_sOutputLine = "00";
                callaza_f_sOutputLine += "000001";

                // The header date is today's date converted by CALLAZA_m_Date1To2 with an empty
                // separator. The same call is used later for each due date.
                callaza_f_sOutputLine += CALLAZA_m_Date1To2(CALLAZA_m_GetCurrentDateForSQL(false), "", false);

                // PadRight before Substring guarantees at least 20 characters, so Substring(0, 20)
                // never throws. A 12-character company name gets 8 trailing spaces, and a
                // 25-character name loses its last 5.
                callaza_f_sOutputLine += CALLAZA_p_SboCompany.CompanyName.PadRight(20, ' ').Substring(0, 20);
                callaza_f_swOutput.WriteLine(callaza_f_sOutputLine);
                //end of first record - header

                foreach (DataRow callaza_f_dtwRow in callaza_f_dtData.Rows)
                {
                    // Numbers the records from 1. The same counter is written into each record 11
                    // and, at the end, into record 51 as the record count.
                    callaza_f_iCounter++;

                    // Converts the amount to whole hundredths. For example, 1234.56 times 100
                    // gives 123456, which is formatted with no decimals and parsed back to an int.
                    // The same integer goes into the record and into the running total, so the
                    // summary always equals the sum of the written amounts.
                    int callaza_f_iAmount = CALLAZA_m_ParseInt(
                        CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_f_dtwRow["Amount"].ToString()) * 100, 0));

                    callaza_f_iTotalSum += callaza_f_iAmount;
                

                    //start of rec 11

                    callaza_f_sOutputLine = "11";
                    // Record 11 begins with type 11 and the row's due date in the same
                    // separator-less form as the header date. Next comes the counter zero-filled
                    // to 8 digits, so row 7 gives 00000007.
                    callaza_f_sOutputLine += CALLAZA_m_Date1To2(callaza_f_dtwRow["DueDate"].ToString(), "", false);

                    callaza_f_sOutputLine += callaza_f_iCounter.ToString().PadLeft(8, '0');

                    // Payer account: the prefix as 6 digits and the number as 10 digits, both
                    // zero-filled on the left. A part that is too long keeps its first characters,
                    // so 12345678901 becomes 1234567890.
                    string callaza_f_sTemp = CALLAZA_m_GetPrefixOnlyFromAccount(
                        callaza_f_htBankInfo["account"].ToString()).PadLeft(6, '0').Substring(0, 6);

                    callaza_f_sTemp += CALLAZA_m_GetAccountOnlyFromAccount(
                        callaza_f_htBankInfo["account"].ToString()).PadLeft(10, '0').Substring(0, 10);

                    callaza_f_sOutputLine += callaza_f_sTemp;
                    
                    // Counterparty account from the row, built into the same 16-character block as
                    // the payer's: 6 prefix digits followed by 10 account digits.
                    callaza_f_sTemp = CALLAZA_m_GetPrefixOnlyFromAccount(callaza_f_dtwRow["Account"].ToString()).PadLeft(6, '0').Substring(0, 6);

                    callaza_f_sTemp += CALLAZA_m_GetAccountOnlyFromAccount(callaza_f_dtwRow["Account"].ToString()).PadLeft(10, '0').Substring(0, 10);

                    callaza_f_sOutputLine += callaza_f_sTemp;
                    // Bank code field of 7 characters: three literal zeros, then the pure bank
                    // code zero-filled or cut to 4 digits. A code of 800 therefore gives 0000800.
                    callaza_f_sOutputLine += "000" + CALLAZA_m_GetPureBankCode(callaza_f_dtwRow["BankCode"].ToString()).PadLeft(4, '0').Substring(0, 4);

                    // Amount in hundredths as 15 zero-filled digits, so 123456 becomes
                    // 000000000123456.
                    callaza_f_sOutputLine += callaza_f_iAmount.ToString().PadLeft(15, '0');
                    // Currency code cut or space-padded to exactly 3 characters, so an empty
                    // currency gives three spaces.
                    callaza_f_sOutputLine += callaza_f_dtwRow["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3);
                    // The specific symbol fills two consecutive 10-character fields, each
                    // zero-filled on the left.
                    callaza_f_sOutputLine += ((callaza_f_dtwRow["SpecSym"].ToString().PadLeft(10, '0')).Substring(0, 10));
                    callaza_f_sOutputLine += ((callaza_f_dtwRow["SpecSym"].ToString().PadLeft(10, '0')).Substring(0, 10));
                    // A non-empty Avizo takes the place of the variable symbol. A database NULL
                    // turns into an empty string through ToString, so it also falls back to
                    // VarSym.
                    if (callaza_f_dtwRow["Avizo"].ToString() != "")
                    {
                        callaza_f_sOutputLine += ((callaza_f_dtwRow["Avizo"].ToString().PadLeft(10, '0')).Substring(0, 10));

                    }
                    else
                    {
                        callaza_f_sOutputLine += ((callaza_f_dtwRow["VarSym"].ToString().PadLeft(10, '0')).Substring(0, 10));
                    }
                    // Constant symbol as 10 zero-filled characters. A longer value keeps its first
                    // 10 characters.
                    callaza_f_sOutputLine += ((callaza_f_dtwRow["ConsSym"].ToString().PadLeft(10,'0')).Substring(0,10));
                    // The last 20-character field holds the note when there is one, and the
                    // document number otherwise. The value is left-aligned and space-padded.
                    if (callaza_f_dtwRow["Pozn"].ToString() != "")
                    {
                        callaza_f_sOutputLine += callaza_f_dtwRow["Pozn"].ToString().PadRight(20, ' ').Substring(0, 20);
                    }
                    else
                    {
                        callaza_f_sOutputLine += callaza_f_dtwRow["DocNum"].ToString().PadRight(20, ' ').Substring(0, 20);
                    }

                    callaza_f_swOutput.WriteLine(callaza_f_sOutputLine);
                    //end of rec 11
                }

                //start record 51 - summary            
                callaza_f_sOutputLine = "51";
                // Summary record: type 51, the number of records 11 as 5 digits, and the total as
                // 20 digits. With no payment rows the file still has the header and a line of 51
                // followed by 25 zeros.
                callaza_f_sOutputLine += callaza_f_iCounter.ToString().PadLeft(5, '0');
                callaza_f_sOutputLine += callaza_f_iTotalSum.ToString().PadLeft(20, '0');

                callaza_f_swOutput.WriteLine(callaza_f_sOutputLine);
                //end of record 51
                
                callaza_f_swOutput.Flush();
                // Closed before the attributes change, so all buffered lines are on disk before
                // the file becomes read-only.
                callaza_f_swOutput.Close();

              
                // Marks the finished file read-only. A new StreamWriter opened on the same path
                // would then throw instead of overwriting the file.
                File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);

                callaza_f_bRet = true;
            }
            catch (Exception Exc)
            {
                // Runs only when the writer was opened. Closing first releases the file handle so
                // the delete can succeed, and errors from closing or deleting are swallowed so the
                // message below is still shown.
                if (callaza_f_swOutput != null)
                {
                    try
                    {
                        callaza_f_swOutput.Close();
                        callaza_a_sOutputFile = callaza_a_sPathOut +
                        callaza_a_sFileName + callaza_a_sExt;
                        File.Delete(callaza_a_sOutputFile);
                    }
                    catch
                    {
                    }
                }

                try
                {
                    // When a series was given, the series delete query runs with the series put in
                    // for its placeholder. Its own errors are ignored as well.
                    if (callaza_a_sSeries != "")
                    {
                        callaza_f_sSQuery = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        CALLAZA_m_ExecSQLCommand(callaza_f_sSQuery);
                    }
                }
                catch
                {
                }

                // Shows the text of the exception that ended the try block, after which the method
                // returns false.
                CALLAZA_p_SboApplication.MessageBox(Exc.Message, 1, "", "", "");
            }

            return callaza_f_bRet;
        }

        /// <summary>
        /// Writes the tagged layout. Each payment row becomes a block that opens with ###, holds
        /// lines tagged 01: to 47:, and closes with $$$. There is no header or summary, so an empty
        /// result gives an empty file, which is still marked read-only. Partner master data and
        /// partner bank data are read once per row and feed most of the name, address and bank
        /// tags.
        /// </summary>
        private bool CALLAZA_m_CreateFile_Derby_Z(string callaza_a_sStrOut
            , string callaza_a_sPathOut, string callaza_a_sFileName
            , string callaza_a_sExt, int callaza_a_iLength
            , string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments
            , string callaza_a_sSeries
            , out string callaza_a_sOutputFile)
        {
            bool callaza_f_bRet = false;

            callaza_a_sOutputFile = "";

            // As in the T writer, a null value here tells the catch block that no file exists to
            // close or delete.
            StreamWriter callaza_f_swOutput = null;

            string callaza_f_sSQuery;

            try
            {
                // Counts rows from 1. Here it feeds only the reference in tag 03.
                int callaza_f_iCounter = 0;

                DataTable callaza_f_dtData = new DataTable();
                string callaza_f_sTemp;
                string callaza_f_sValue;


                DataTable callaza_f_dtData2 = new DataTable();

                // The same query and grouping flag as the T writer: 1 when payments are grouped, 0
                // otherwise.
                if (callaza_a_bGroupPayments)
                {
                    callaza_f_sSQuery = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_f_sSQuery = callaza_f_sSQuery.Replace("callaza_parameter(Grouped)", "1");
                    callaza_f_dtData = CALLAZA_m_GetDataTable(callaza_f_sSQuery);
                }
                else
                {
                    callaza_f_sSQuery = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_f_sSQuery = callaza_f_sSQuery.Replace("callaza_parameter(Grouped)", "0");

                    callaza_f_dtData = CALLAZA_m_GetDataTable(callaza_f_sSQuery);
                }

                // The same single-cell ERR check as the T writer. The cell's value is looked up as
                // a localized business message, and the method returns false without creating a
                // file.
                if (callaza_f_dtData != null && callaza_f_dtData.Rows.Count == 1 && callaza_f_dtData.Columns.Count == 1 && callaza_f_dtData.Columns[0].ColumnName == "ERR")
                {
                    string callaza_f_sTempValue = callaza_f_dtData.Rows[0][0].ToString();

                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                        "CALLAZA_SP", callaza_f_sTempValue);

                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return callaza_f_bRet;
                }

                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut
                    , callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
                {
                    return callaza_f_bRet;
                }

                string callaza_f_sCounter = callaza_a_sFileName.Substring
                    (callaza_a_sFileName.Length - callaza_a_iLength);

                // ASCII output, so non-ASCII letters in partner names, addresses and notes are
                // written as '?'.
                callaza_f_swOutput = new StreamWriter(callaza_a_sPathOut +
                    callaza_a_sFileName + callaza_a_sExt, false,
                    System.Text.Encoding.ASCII);

                callaza_a_sOutputFile = callaza_a_sPathOut +
                        callaza_a_sFileName + callaza_a_sExt;
                
                Hashtable callaza_f_htBankInfo;
                // The company's bank data. Only its account entry is used, in tags 04 and 05.
                callaza_f_htBankInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);

                Hashtable callaza_f_htBPInfo2;
                Hashtable callaza_f_htBPBankInfo2;
                foreach (DataRow callaza_f_dtwRow in callaza_f_dtData.Rows)
                {
                    callaza_f_iCounter++;

                    // If an entry read below is missing from these tables, the Hashtable gives
                    // null, ToString throws, and control goes to the catch block, which deletes
                    // the partial file.
                    callaza_f_htBPInfo2 = CALLAZA_m_GetBPInfo(callaza_f_dtwRow["CardCode"].ToString());
                    // Partner bank data is looked up from the whole row, not only from the partner
                    // code.
                    callaza_f_htBPBankInfo2 = CALLAZA_m_GetBPBankInfo(callaza_f_dtwRow);

                    #region start

                    //start
                    callaza_f_sTemp = "###";
                    // Block opener. Every row writes exactly one ### and one $$$, so the number of
                    // blocks always equals the number of rows.
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    #endregion
                    #region první resource file

                    callaza_f_sTemp = "01:" + "356"; //kod banky
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "02:" + "www"; //https adresa banky
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    // Tag 03 is a reference: the current date string without its first two
                    // characters, followed by the row counter as 4 digits, so row 12 adds 0012.
                    // From row 10000 on, the counter part grows beyond 4 digits because PadLeft
                    // never shortens a value.
                    callaza_f_sTemp = "03:" + (CALLAZA_m_GetCurrentDateForSQL(false).Substring(2) +
                        callaza_f_iCounter.ToString().PadLeft(4, '0'));
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    // Tags 04 and 05 carry the company's account prefix as 6 digits and its number
                    // as 10 digits, zero-filled as in record 11 of the T writer.
                    callaza_f_sTemp = "04:" + (CALLAZA_m_GetPrefixOnlyFromAccount(
                        callaza_f_htBankInfo["account"].ToString()).PadLeft(6, '0').Substring(0, 6));

                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "05:" + (CALLAZA_m_GetAccountOnlyFromAccount(
                        callaza_f_htBankInfo["account"].ToString()).PadLeft(10, '0').Substring(0, 10));
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);
                    
                    // Tag 06 is the amount in hundredths with no padding, so 99.90 gives 9990.
                    callaza_f_sTemp = "06:" + (CALLAZA_m_ParseInt(CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_f_dtwRow["Amount"].ToString()) * 100, 0))).ToString();
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "07:" + callaza_f_dtwRow["DocCur"].ToString();
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    // Tag 08 copies the row's Charges value as it is. The CDF writer maps the same
                    // value to a digit instead.
                    callaza_f_sTemp = "08:" + callaza_f_dtwRow["Charges"].ToString();
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "09:" + ""; // Bankovni Reference; - neni
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "10:" + "1"; // Pobocka platby.. - 1 vychozi
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    // Tags 11 to 14 describe the partner's bank. Each value is cut to 35
                    // characters and then trimmed, so padding and any leading or trailing spaces
                    // are dropped, and an empty value leaves the tag with nothing after the colon.
                    callaza_f_sTemp = "11:" + callaza_f_htBPBankInfo2["name"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "12:" + callaza_f_htBPBankInfo2["swift"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "13:" + callaza_f_htBPBankInfo2["countrycode"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "14:" + callaza_f_htBPBankInfo2["city"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    // Tag 15 repeats the bank's country code, cut or padded to exactly 2
                    // characters and not trimmed, so an empty code gives two spaces.
                    callaza_f_sTemp = "15:" + callaza_f_htBPBankInfo2["countrycode"].ToString().PadRight(2, ' ').Substring(0, 2);
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "16:" + "";
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "17:";

                    // When the partner's BNBU flag is Y in any letter case, the beneficiary name
                    // comes from the bank account name. Otherwise it is the partner name from the
                    // row.
                    if (callaza_f_htBPInfo2["BNBU"].ToString().ToUpper() == "Y")
                    {
                        callaza_f_sTemp += callaza_f_htBPBankInfo2["acctname"].ToString().PadRight(35, ' ').Substring(0, 35).Trim(); // nazev ucitu jiny
                    }
                    else
                    {
                        callaza_f_sTemp += callaza_f_dtwRow["CardName"].ToString().PadRight(35, ' ').Substring(0, 35).Trim(); // nazev ucitu
                    }
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    // Tags 18 to 20 give the partner's street, city and country from its master
                    // data, each limited to 35 characters and trimmed.
                    callaza_f_sTemp = "18:" + callaza_f_htBPInfo2["street"].ToString().PadRight(35, ' ').Substring(0, 35).Trim(); // ulice - nepovinne
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "19:" + callaza_f_htBPInfo2["city"].ToString().PadRight(35, ' ').Substring(0, 35).Trim(); // mesto- nepovinne
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "20:" + callaza_f_htBPInfo2["countrycode"].ToString().PadRight(35, ' ').Substring(0, 35).Trim(); // status - nepovinne
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    // Tag 21 is the IBAN with every space removed and then limited to 34
                    // characters, so AB12 3456 becomes AB123456.
                    callaza_f_sTemp = "21:" + callaza_f_dtwRow["IBAN"].ToString().Replace(" ", "").PadRight(34, ' ').Substring(0, 34).Trim(); // cislo uctu - povinne
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    // Constant symbol as 3 digits. The value is zero-filled to 4 characters and
                    // characters 2 to 4 are kept, so 8 gives 008, 308 stays 308 and 1234 gives
                    // 234. An empty symbol becomes 120.
                    callaza_f_sValue = (callaza_f_dtwRow["ConsSym"].ToString() != "")
                        ? (callaza_f_dtwRow["ConsSym"].ToString().PadLeft(4, '0').Substring(1, 3)) : "120";
                    callaza_f_sTemp = "22:" + callaza_f_sValue;

                    //constant symbol - must be numbered with 3 digits(StandardPrigentym cislem)
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "23:";

                    // callaza_f_sValue still holds the constant symbol here. It is passed by ref
                    // so the administrator's phone number can replace it before it is used.
                    CALLAZA_m_GetAdminInfo("PhoneNumber1", ref callaza_f_sValue);

                    // Whatever the admin lookup leaves in callaza_f_sValue is cut to 30 characters
                    // and trimmed for tag 23.
                    callaza_f_sTemp += callaza_f_sValue.PadRight(30, ' ').Substring(0, 30).Trim();
                    // telefonní číslo do centrály banky, kam se dotazovat na platbu, 
                    // zadává se ve formátu 123456789, nemusí se zadávat

                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "24:"; // ke kontaktu se zadávají jen cifry (vše ostatní se nahradí 0).zastykani klienta - nepovinne
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    // Tag 25 is ID/ followed by the partner id. The prefix counts toward the
                    // 35-character limit, so at most 32 characters of the id remain.
                    callaza_f_sTemp = "25:" + ("ID/" + callaza_f_htBPInfo2["id"].ToString()).PadRight(35, ' ').Substring(0, 35).Trim();
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "26:";

                    // A non-empty Avizo replaces the variable symbol after the VS/ prefix, the
                    // same choice as in the T writer.
                    if (callaza_f_dtwRow["Avizo"].ToString() != "")
                    {
                        callaza_f_sTemp += ("VS/" + callaza_f_dtwRow["Avizo"].ToString()).PadRight(35, ' ').Substring(0, 35).Trim();
                    }
                    else
                    {
                        callaza_f_sTemp += ("VS/" + callaza_f_dtwRow["VarSym"].ToString()).PadRight(35, ' ').Substring(0, 35).Trim();
                    }
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    // Tag 27 is SS/ followed by the specific symbol, 35 characters in all
                    // including the prefix.
                    callaza_f_sTemp = "27:" + ("SS/" + callaza_f_dtwRow["SpecSym"].ToString()).PadRight(35, ' ').Substring(0, 35).Trim();
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    // The note is cut to 35 characters and trimmed. An empty note leaves tag 28
                    // bare.
                    callaza_f_sTemp = "28:" + callaza_f_dtwRow["Pozn"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    // popisne pole pro platbu
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "29:" + (CALLAZA_m_Date1To2(callaza_f_dtwRow["DueDate"].ToString(), ".", false));
                    //datum splatnosti platby - povinne na formatu RR.MM.DD
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    // Tags 30 to 40 hold fixed values or stay empty, identical in every block.
                    callaza_f_sTemp = "30:" + "0";
                    //ROP - reference of payer, nemusis se zadavat
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "31:" + "0";
                    //number of clients, nemusis se zadavat(KIDS se nezadava)
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "32:"; //kredit clienta, nemusis se zadavat
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "33:" + "0"; // pokus o preplatek, nepovinne
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "34:"; // identifikace produktu
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "35:"; // identifikace cely dokument, pokud se pokusime tento atribut 
                    //                    dokumentu preplatit produktem definovanym tagem ##12:
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "36:";
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "37:";
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "38:" + "0";
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "39:" + "4";
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "40:" + "0";
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    #endregion

                    #region 2 ResourceFile

                    // Tags 41 to 44 repeat the partner name from the row and the master-data
                    // street, city and country, again limited to 35 characters and trimmed.
                    callaza_f_sTemp = "41:" + callaza_f_dtwRow["CardName"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    //Nazev pracoviste pro konverze
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "42:" + callaza_f_htBPInfo2["street"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    //Pracoviste ulice
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "43:" + callaza_f_htBPInfo2["city"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    //Pracoviste mesto
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "44:" + callaza_f_htBPInfo2["countrycode"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    //Pracoviste Stat
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    // Tags 45 to 47 are constants: 1, 0 and 0.
                    callaza_f_sTemp = "45:" + "1";
                    //0-vracejici se, 1-ukladajici se do Banky, 2-vydavany na 3->4
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "46:" + "0";
                    //mena platby,cislovy kod.dato na pobocku platby(Pokladnu). 
                    //Aktivuje se pri zakazce "dato celkem" nebo OP=2
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    callaza_f_sTemp = "47:" + "0";
                    //mena platby,cislovy kod.dato na Ucet Banky Equi. 
                    //Aktivuje se pri zakazce "dato celkem" nebo OP=2
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);

                    #endregion

                    //end
                    callaza_f_sTemp = "$$$";
                    callaza_f_swOutput.WriteLine(callaza_f_sTemp);
                }

                callaza_f_swOutput.Flush();
                // Closed before the file is marked read-only, in the same order as the T writer.
                callaza_f_swOutput.Close();

                File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);

                callaza_f_bRet = true;
            }
            catch (Exception Exc)
            {
                // The same cleanup as the T writer. The partial file is closed and deleted if it
                // was opened, the series delete query runs when a series is set, errors from both
                // steps are swallowed, and the exception text is shown.
                if (callaza_f_swOutput != null)
                {
                    try
                    {
                        callaza_f_swOutput.Close();
                        callaza_a_sOutputFile = callaza_a_sPathOut +
                        callaza_a_sFileName + callaza_a_sExt;
                        File.Delete(callaza_a_sOutputFile);
                    }
                    catch
                    {
                    }
                }

                try
                {
                    if (callaza_a_sSeries != "")
                    {
                        callaza_f_sSQuery = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        CALLAZA_m_ExecSQLCommand(callaza_f_sSQuery);
                    }
                }
                catch
                {
                }

                CALLAZA_p_SboApplication.MessageBox(Exc.Message, 1, "", "", "");
            }

            return callaza_f_bRet;
        }

        /// <summary>
        /// Writes one line per payment row in a delimited layout. Each field except the last is
        /// followed by a comma. Text fields are wrapped in double quotes, and a field made of
        /// several parts joins them with the ESC character U+001B. The constant symbol, country,
        /// charges digit, fixed 1 and due date are written without quotes. As in the Z writer, an
        /// empty result gives an empty, read-only file.
        /// </summary>
        private bool CALLAZA_m_CreateFile_CDF_Z(string callaza_a_sStrOut
            , string callaza_a_sPathOut, string callaza_a_sFileName
            , string callaza_a_sExt, int callaza_a_iLength
            , string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments
            , string callaza_a_sSeries
            , out string callaza_a_sOutputFile)
        {
            bool callaza_f_bRet = false;

            callaza_a_sOutputFile = "";

            StreamWriter callaza_f_swOutput = null;

            string callaza_f_sSQuery;

            try
            {
                int callaza_f_iCounter = 0;

                // A double quote wraps text fields, a comma separates fields, and ESC separates
                // the parts inside one quoted field.
                string callaza_f_sApostrophe = "\"";
                string callaza_f_sDelimiter1 = ",";
                string callaza_f_sDelimiter2 = "\u001b";

                string callaza_f_sOutputLine, callaza_f_sStrTemp;

                DataTable callaza_f_dtData2 = new DataTable();

                DataTable callaza_f_dtData = new DataTable();

                if (callaza_a_bGroupPayments)
                {
                    callaza_f_sSQuery = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_f_sSQuery = callaza_f_sSQuery.Replace("callaza_parameter(Grouped)", "1");
                    callaza_f_dtData = CALLAZA_m_GetDataTable(callaza_f_sSQuery);
                }
                else
                {
                    callaza_f_sSQuery = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_f_sSQuery = callaza_f_sSQuery.Replace("callaza_parameter(Grouped)", "0");

                    callaza_f_dtData = CALLAZA_m_GetDataTable(callaza_f_sSQuery);
                }

                if (callaza_f_dtData != null && callaza_f_dtData.Rows.Count == 1
                    && callaza_f_dtData.Columns.Count == 1
                    && callaza_f_dtData.Columns[0].ColumnName == "ERR")
                {
                    string callaza_f_sTempValue = callaza_f_dtData.Rows[0][0].ToString();

                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                        "CALLAZA_SP", callaza_f_sTempValue);

                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return callaza_f_bRet;
                }

                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut
                    , callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
                {
                    return callaza_f_bRet;
                }

                string callaza_f_sCounter = callaza_a_sFileName.Substring
                    (callaza_a_sFileName.Length - callaza_a_iLength);

                // ASCII output, so non-ASCII letters in names and addresses are written as '?'.
                callaza_f_swOutput = new StreamWriter(callaza_a_sPathOut +
                    callaza_a_sFileName + callaza_a_sExt, false,
                    System.Text.Encoding.ASCII);

                callaza_a_sOutputFile = callaza_a_sPathOut +
                    callaza_a_sFileName + callaza_a_sExt;

                Hashtable callaza_f_htBankInfo;
                callaza_f_htBankInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);

                Hashtable callaza_f_htBPBankInfo, callaza_f_htBPInfo;
                foreach (DataRow callaza_f_dtwRow in callaza_f_dtData.Rows)
                {
                    callaza_f_iCounter++;

                    // Partner master data and bank data are read again for every row. A missing
                    // entry makes ToString throw and sends control to the catch block.
                    callaza_f_htBPInfo = CALLAZA_m_GetBPInfo(callaza_f_dtwRow["CardCode"].ToString());
                    callaza_f_htBPBankInfo = CALLAZA_m_GetBPBankInfo(callaza_f_dtwRow);

                    callaza_f_sOutputLine = "";

                    ///jmeno příjemce
                    callaza_f_sStrTemp = callaza_f_dtwRow["CardName"].ToString().PadRight(20, ' ').Substring(0, 20).Trim();

                    // First field: the partner name from the row, cut to 20 characters and
                    // trimmed.
                    callaza_f_sOutputLine += callaza_f_sApostrophe + callaza_f_sStrTemp + callaza_f_sApostrophe + callaza_f_sDelimiter1;

                    ///adresa příjemce
                    if (callaza_f_htBPInfo["BNBU"].ToString().ToUpper() == "Y")
                    {
                        // Address block: the account name when BNBU is Y, otherwise the
                        // master-data name rather than the row's CardName. Street, city and
                        // country follow, each up to 35 characters, with ESC after every part
                        // except the last.
                        callaza_f_sStrTemp = callaza_f_htBPBankInfo["acctname"].ToString().PadRight(35, ' ').Substring(0, 35).Trim() + callaza_f_sDelimiter2; // nazev ucitu jiny
                    }
                    else
                    {
                        callaza_f_sStrTemp = callaza_f_htBPInfo["name"].ToString().PadRight(35, ' ').Substring(0, 35).Trim() + callaza_f_sDelimiter2;
                    }

                    callaza_f_sStrTemp += callaza_f_htBPInfo["street"].ToString().PadRight(35, ' ').Substring(0, 35).Trim() + callaza_f_sDelimiter2; // ulice - nepovinne
                    callaza_f_sStrTemp += callaza_f_htBPInfo["city"].ToString().PadRight(35, ' ').Substring(0, 35).Trim() + callaza_f_sDelimiter2; // mesto- nepovinne
                    callaza_f_sStrTemp += callaza_f_htBPInfo["countrycode"].ToString().PadRight(35, ' ').Substring(0, 35).Trim(); // stat - nepovinne

                    // The whole ESC-joined address goes into one quoted field.
                    callaza_f_sOutputLine += callaza_f_sApostrophe + callaza_f_sStrTemp + callaza_f_sApostrophe + callaza_f_sDelimiter1;

                    ///číslo účtu příjemce
                    callaza_f_sStrTemp = callaza_f_dtwRow["IBAN"].ToString().Replace(" ", "").PadRight(34, ' ').Substring(0, 34).Trim(); // cislo uctu - povinne

                    // IBAN with spaces removed, at most 34 characters, in quotes.
                    callaza_f_sOutputLine += callaza_f_sApostrophe + callaza_f_sStrTemp + callaza_f_sApostrophe + callaza_f_sDelimiter1;

                    ///banka příjemce
                    callaza_f_sStrTemp = callaza_f_htBPBankInfo["name"].ToString().PadRight(35, ' ').Substring(0, 35).Trim() + callaza_f_sDelimiter2;
                    // The bank block follows the address block's pattern with the bank's own name,
                    // street, city and country, joined by ESC without a trailing ESC.
                    callaza_f_sStrTemp += callaza_f_htBPBankInfo["street"].ToString().PadRight(35, ' ').Substring(0, 35).Trim() + callaza_f_sDelimiter2; // ulice - nepovinne
                    callaza_f_sStrTemp += callaza_f_htBPBankInfo["city"].ToString().PadRight(35, ' ').Substring(0, 35).Trim() + callaza_f_sDelimiter2; // mesto- nepovinne
                    callaza_f_sStrTemp += callaza_f_htBPBankInfo["countrycode"].ToString().PadRight(35, ' ').Substring(0, 35).Trim(); // stat - nepovinne

                    callaza_f_sOutputLine += callaza_f_sApostrophe + callaza_f_sStrTemp + callaza_f_sApostrophe + callaza_f_sDelimiter1;

                    //SWIFT 
                    callaza_f_sStrTemp = callaza_f_htBPBankInfo["swift"].ToString().PadRight(11, ' ').Substring(0, 11).Trim();

                    // SWIFT code limited to 11 characters and trimmed.
                    callaza_f_sOutputLine += callaza_f_sApostrophe + callaza_f_sStrTemp + callaza_f_sApostrophe + callaza_f_sDelimiter1;

                    //měna
                    callaza_f_sStrTemp = callaza_f_dtwRow["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3);

                    // Currency padded to 3 characters and not trimmed, so an empty currency gives
                    // three spaces between the quotes.
                    callaza_f_sOutputLine += callaza_f_sApostrophe + callaza_f_sStrTemp + callaza_f_sApostrophe + callaza_f_sDelimiter1;

                    //částka
                    callaza_f_sStrTemp = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_f_dtwRow["Amount"].ToString()), 2).Replace(".", ",");

                    // Amount with two decimals and its point turned into a comma: 1234.5 becomes
                    // 1234,50 if the formatter writes a point. The surrounding quotes keep that
                    // comma from being read as a field delimiter.
                    callaza_f_sOutputLine += callaza_f_sApostrophe + callaza_f_sStrTemp + callaza_f_sApostrophe + callaza_f_sDelimiter1;

                    //konstantní symbol
                    callaza_f_sOutputLine += ((callaza_f_dtwRow["ConsSym"].ToString() != "")
                        ? (callaza_f_dtwRow["ConsSym"].ToString().PadLeft(4, '0').Substring(1, 3)) : "120") + callaza_f_sDelimiter1;

                    //země příjemce
                    callaza_f_sStrTemp = callaza_f_htBPBankInfo["countrycode"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();

                    // Country of the recipient's bank, trimmed and unquoted. The constant symbol
                    // before it uses the same 3-digit rule and 120 default as tag 22 of the Z
                    // writer.
                    callaza_f_sOutputLine += callaza_f_sStrTemp + callaza_f_sDelimiter1;

                    //poplatky
                    switch (callaza_f_dtwRow["Charges"].ToString())
                    {
                        // Charges code to digit: OUR gives 1, BEN gives 2, SHA gives 3. Any other
                        // value, including an empty one, leaves the field empty. The comparison is
                        // case-sensitive, so a lower-case code also gives an empty field.
                        case "OUR":
                            callaza_f_sStrTemp = "1";
                            break;
                        case "BEN":
                            callaza_f_sStrTemp = "2";
                            break;
                        case "SHA":
                            callaza_f_sStrTemp = "3";
                            break;
                        default:
                            callaza_f_sStrTemp = "";
                            break;
                    }

                    callaza_f_sOutputLine += callaza_f_sStrTemp + callaza_f_sDelimiter1;

                    //pro
                    callaza_f_sStrTemp = "1";

                    // A constant 1 for every payment, unquoted.
                    callaza_f_sOutputLine += callaza_f_sStrTemp + callaza_f_sDelimiter1;

                    //číslo účtu platce
                    callaza_f_sStrTemp = callaza_f_htBankInfo["account"].ToString();

                    // The company account is copied whole, without being split into prefix and
                    // number as the other two writers do.
                    callaza_f_sOutputLine += callaza_f_sApostrophe + callaza_f_sStrTemp + callaza_f_sApostrophe + callaza_f_sDelimiter1;

                    //variabilní symboly, popis a další info
                    callaza_f_sStrTemp = ("ID: " + callaza_f_htBPInfo["id"].ToString()).PadRight(35, ' ').Substring(0, 35).Trim() + callaza_f_sDelimiter2;

                    // Info block: ID:, then VS: with the Avizo or the variable symbol, then SS:.
                    // Each part is up to 35 characters including its prefix and is followed by
                    // ESC, so unlike the address blocks this field ends with ESC.
                    if (callaza_f_dtwRow["Avizo"].ToString() != "")
                    {
                        callaza_f_sStrTemp += ("VS: " + callaza_f_dtwRow["Avizo"].ToString()).PadRight(35, ' ').Substring(0, 35).Trim() + callaza_f_sDelimiter2;
                    }
                    else
                    {
                        callaza_f_sStrTemp += ("VS: " + callaza_f_dtwRow["VarSym"].ToString()).PadRight(35, ' ').Substring(0, 35).Trim() + callaza_f_sDelimiter2;
                    }

                    callaza_f_sStrTemp += ("SS: " + callaza_f_dtwRow["SpecSym"].ToString()).PadRight(35, ' ').Substring(0, 35).Trim() + callaza_f_sDelimiter2;

                    callaza_f_sStrTemp = callaza_f_sStrTemp == null ? "" : callaza_f_sStrTemp;

                    callaza_f_sOutputLine += callaza_f_sApostrophe + callaza_f_sStrTemp + callaza_f_sApostrophe + callaza_f_sDelimiter1;

                    //datum splatnosti
                    callaza_f_sStrTemp = CALLAZA_m_Date1To2(callaza_f_dtwRow["DueDate"].ToString(), ".", false);

                    // Due date with dot separators, unquoted.
                    callaza_f_sOutputLine += callaza_f_sStrTemp + callaza_f_sDelimiter1;

                    //identifikace plátce
                    callaza_f_sOutputLine += callaza_f_sApostrophe + "" + callaza_f_sApostrophe + callaza_f_sDelimiter1;

                    //modul šablony DOPO(požadavek platby ve dnech)
                    callaza_f_sOutputLine += callaza_f_sApostrophe + "" + callaza_f_sApostrophe + callaza_f_sDelimiter1;

                    //sídlo pracoviště
                    callaza_f_sOutputLine += callaza_f_sApostrophe + "" + callaza_f_sApostrophe + callaza_f_sDelimiter1;

                    // Together with the three fields before it, this makes four quoted empty
                    // fields, which stay blank for every payment.
                    callaza_f_sOutputLine += callaza_f_sApostrophe + "" + callaza_f_sApostrophe + callaza_f_sDelimiter1;

                    //text poznámky
                    callaza_f_sStrTemp = callaza_f_dtwRow["Pozn"].ToString();

                    // The note is written in full with no length limit, unlike the 35-character
                    // limit used for the same column in the Z writer.
                    callaza_f_sOutputLine += callaza_f_sApostrophe + callaza_f_sStrTemp + callaza_f_sApostrophe + callaza_f_sDelimiter1;

                    //predkontace nakladove polozky
                    callaza_f_sStrTemp = "";

                    // The last field is always an empty quoted string with no comma after it.
                    callaza_f_sOutputLine += callaza_f_sApostrophe + callaza_f_sStrTemp + callaza_f_sApostrophe;


                    callaza_f_swOutput.WriteLine(callaza_f_sOutputLine);
                }

                callaza_f_swOutput.Flush();
                callaza_f_swOutput.Close();

                // The file is marked read-only only after it has been closed, as in the other
                // writers.
                File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);

                callaza_f_bRet = true;
            }
            catch (Exception Exc)
            {
                // Runs only when the writer was opened. Errors from closing or deleting are
                // swallowed so the series cleanup and the message still run.
                if (callaza_f_swOutput != null)
                {
                    try
                    {
                        callaza_f_swOutput.Close();
                        // The deleted path is also returned through callaza_a_sOutputFile, so the
                        // caller receives a path that no longer exists.
                        string callaza_f_sFileLoc = callaza_a_sOutputFile =
                        callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
                        File.Delete(callaza_f_sFileLoc);
                    }
                    catch
                    {
                    }
                }

                try
                {
                    // When a series is set, the series delete query runs with the series put in
                    // for its placeholder, and any error from it is ignored.
                    if (callaza_a_sSeries != "")
                    {
                        callaza_f_sSQuery = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        CALLAZA_m_ExecSQLCommand(callaza_f_sSQuery);
                    }
                }
                catch
                {
                }

                // Shows the exception text, after which the method returns false.
                CALLAZA_p_SboApplication.MessageBox(Exc.Message, 1, "", "", "");
            }

            return callaza_f_bRet;
        }
    }
}
