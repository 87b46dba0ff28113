/*
 * Writes one outgoing payment file with the extension ".IMP" for the payments of a given series.
 * Each payment is a block of numbered tag lines, each followed by its value line or lines, and the
 * block ends with "-1". The payments come from one query, filled with the series and a grouped
 * flag. A result made of a single "ERR" column is shown as a translated message instead of being
 * written. The file name comes from CALLAZA_m_GetNextFileNameDB, and each payment reads partner
 * data from CALLAZA_m_GetBPInfo and CALLAZA_m_GetBPBankInfo. On success the file is closed and
 * marked read-only; on an exception, the partial file and the series' payment run are deleted.
 */
using CALLAZA.Base;
using System;
using System.IO;
using System.Data;
using DataTable = System.Data.DataTable;
using SAPbobsCOM;
using System.Collections;
using SAPbouiCOM;
namespace CALLAZA.BANKA
{
    public partial class CALLAZA_Bussiness
    {
        /// <summary>
        /// Create OUTGOING CITI DIRECT foreign payment file.
        /// </summary>
        /// <param name="callaza_a_sStrOut">format of output file name ; before extension (like yyyyMMddHHmm_)</param>
        /// <param name="callaza_a_sPathOut">path of output file</param>
        /// <param name="callaza_a_sFileName">default output file name without extension and without path</param>
        /// <param name="callaza_a_sExt">file extension</param>
        /// <param name="callaza_a_iLength">number of characters to get from DB (added by PaddingLeft)</param>
        /// <param name="callaza_a_sOutputFile">generated output file</param>
        /// <returns></returns>
        private bool CALLAZA_m_CreateFile_CitiDirect_Z(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, 
                                                     int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, 
                                                     string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            // Stays false on every early return and in the catch path; only the full write of the
            // file turns it true.
            bool callaza_l_bFunctionResult = false;

            // Callers get an empty path when either of the two early returns below is taken,
            // because no file exists yet at that point.
            callaza_a_sOutputFile = "";
            // The writer is declared outside the try so that the catch can close it and delete the
            // partial file.
            StreamWriter callaza_l_swText = null;

            //Subor vstupujuci do banky ma koncovku IMP
            callaza_a_sExt = ".IMP";

            // Every step runs inside this try, so any exception in a row ends the whole file and
            // triggers the deletions in the catch. Examples are a short DueDate, a missing
            // hashtable key, or a null query result.
            try
            {
                int callaza_l_iLineCount = 0;
                // This empty table is replaced by the query result in both branches below.
                DataTable callaza_l_dtCiti_Z = new DataTable();
                //query TP into the callaza_l_dtCiti_Z
                if (callaza_a_bGroupPayments)
                {
                    // The series text goes into the SQL exactly as passed; only the grouped flag
                    // of "1" differs from the branch below.
                    string callaza_l_sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter(Grouped)", "1");
                    // If this returns null, the error check below is skipped. The foreach then
                    // throws once the writer is open, so the catch deletes the file and the run.
                    callaza_l_dtCiti_Z = this.CALLAZA_m_GetDataTable(callaza_l_sSQL);
                }
                else
                {
                    string callaza_l_sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter(Grouped)", "0");
                    callaza_l_dtCiti_Z = this.CALLAZA_m_GetDataTable(callaza_l_sSQL);
                }

                //checking if the return is an error
                if (callaza_l_dtCiti_Z != null && callaza_l_dtCiti_Z.Rows.Count == 1 &&                  
                 	callaza_l_dtCiti_Z.Columns.Count == 1 && callaza_l_dtCiti_Z.Columns[0].ColumnName == "ERR")
                {
                    // The single cell holds the error code. It is looked up together with the
                    // add-on code and the key "CALLAZA_SP".
                    string callaza_l_sErrCode = callaza_l_dtCiti_Z.Rows[0][0].ToString();
                    callaza_i_sErrMsg =
                        CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_sErrCode);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", System.Environment.NewLine);
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
		            // This return bypasses the catch, so no file is created and the series'
		            // payment run is not deleted.
		            return callaza_l_bFunctionResult;
                }

                //picking up next file name
                if (!this.CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName,
                                             callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
                {
                    // As with the error return, false comes back without a file and without
                    // deleting the run.
                    return callaza_l_bFunctionResult;
                }
                // Substring throws if the generated name is shorter than the requested length. The
                // catch is then reached before any writer exists, so only the run deletion
                // happens.
                string callaza_l_sStra = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
                // false overwrites an existing file; ASCII turns non-ASCII characters into
                // question marks.
                callaza_l_swText = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, System.Text.Encoding.ASCII);
                // The out path is assigned only after the writer has opened the file, so a failed
                // open leaves it empty.
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

                //picking up info about our bank
                Hashtable callaza_l_hMyBankInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);

                // Each payment is a sequence of tag and value lines ending with -1; the order of
                // the tags must be kept.
                foreach (DataRow callaza_l_dtRow in callaza_l_dtCiti_Z.Rows)
                {
                    callaza_l_iLineCount = callaza_l_iLineCount + 1;
                    
                    // The Hashtable indexer gives null for a missing key, and the ToString calls
                    // below would then throw. So the partner data must supply BNBU, street, city
                    // and countrycode.
                    Hashtable callaza_l_hBPInfo = CALLAZA_m_GetBPInfo(callaza_l_dtRow["CardCode"].ToString());
                    // The bank data is built from the whole row. It must supply acctname, name,
                    // street, city, countrycode and swift.
                    Hashtable callaza_l_hBPBankInfo = CALLAZA_m_GetBPBankInfo(callaza_l_dtRow);
                    
                    string callaza_l_sToOut;
                    string callaza_l_sTemp;

                    //type of record
                    callaza_l_sToOut = "0";
                    callaza_l_swText.WriteLine(callaza_l_sToOut);
                    // Tag 0 always carries this fixed bank line, whatever the payment method.
                    callaza_l_sToOut = "CITIBANK BRATISLAVA";
                    callaza_l_swText.WriteLine(callaza_l_sToOut);

                    //record type
                    callaza_l_sToOut = "1";
                    callaza_l_swText.WriteLine(callaza_l_sToOut);
                    // Tag 1 is a fixed "TT" for every payment.
                    callaza_l_sToOut = "TT";
                    callaza_l_swText.WriteLine(callaza_l_sToOut);

                    //record type
                    callaza_l_sToOut = "3";
                    callaza_l_swText.WriteLine(callaza_l_sToOut);
                    //applicant reference: BP code, max 16
                    callaza_l_sTemp = callaza_l_dtRow["CardCode"].ToString().PadRight(16, ' ').Substring(0, 16).Trim();
                    // The partner code is cut to 16 characters and trimmed, so "C0001" stays
                    // "C0001" and a longer code loses its tail.
                    callaza_l_sToOut = callaza_l_sTemp;
                    callaza_l_swText.WriteLine(callaza_l_sToOut);

                    //record type
                    callaza_l_sToOut = "4";
                    callaza_l_swText.WriteLine(callaza_l_sToOut);
                    //currency: 3
                    callaza_l_sTemp = callaza_l_dtRow["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3);
                    // There is no Trim here, so a two-letter value such as "EU" is written as "EU
                    // " with a trailing space.
                    callaza_l_sToOut = callaza_l_sTemp;
                    callaza_l_swText.WriteLine(callaza_l_sToOut);

                    //record type
                    callaza_l_sToOut = "5";
                    callaza_l_swText.WriteLine(callaza_l_sToOut);
                    //amount without decimal point
                    callaza_l_sTemp = this.CALLAZA_m_TransformNumberToString(this.CALLAZA_m_ParseDecimal(callaza_l_dtRow["Amount"].ToString()), callaza_l_dtRow["DocCur"].ToString() == "JPY" ? 0 : 2,false);
                    // The decimals depend on the untrimmed full currency text. "JPY" gives 0 and
                    // every other value gives 2, and the comparison is case-sensitive, so "jpy"
                    // also gets 2.
                    callaza_l_sToOut = callaza_l_sTemp;
                    callaza_l_swText.WriteLine(callaza_l_sToOut);

                    //record type
                    callaza_l_sToOut = "6";
                    callaza_l_swText.WriteLine(callaza_l_sToOut);
                    //value DATE:							DueDate
                    string callaza_l_sTemp_01 = callaza_l_dtRow["DueDate"].ToString();
                    // DueDate is read as a compact year-month-day string of at least 8 characters;
                    // for example 20240315 becomes 15/03/24.
                    callaza_l_sTemp = callaza_l_sTemp_01.Substring(6, 2) + "/" + callaza_l_sTemp_01.Substring(4, 2) + "/" + callaza_l_sTemp_01.Substring(2, 2);
                    // A DueDate shorter than 8 characters makes Substring throw, which deletes the
                    // file and the run through the catch.
                    callaza_l_sToOut = callaza_l_sTemp;
                    callaza_l_swText.WriteLine(callaza_l_sToOut);

                    //record type
                    callaza_l_sToOut = "7";
                    callaza_l_swText.WriteLine(callaza_l_sToOut);
                    //applicant account
                    callaza_l_sTemp = this.CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_hMyBankInfo["account"].ToString()).PadLeft(10, '0').Substring(0, 10);
                    // Only the account part of our account is used, padded with zeros on the left
                    // to 10 and cut from the left. For example, "123456" becomes "0000123456".
                    callaza_l_sToOut = callaza_l_sTemp;
                    callaza_l_swText.WriteLine(callaza_l_sToOut);

                    //record type
                    callaza_l_sToOut = "8";
                    callaza_l_swText.WriteLine(callaza_l_sToOut);
                    //IBAN
                    callaza_l_sTemp = callaza_l_dtRow["IBAN"].ToString().Replace(" ", "").PadRight(34, ' ').Substring(0, 34).Trim();
                    // Spaces are removed before the 34-character cut, so a grouped IBAN is written
                    // as one unbroken string.
                    callaza_l_sToOut = callaza_l_sTemp;
                    callaza_l_swText.WriteLine(callaza_l_sToOut);

                    //record type
                    callaza_l_sToOut = "9";
                    callaza_l_swText.WriteLine(callaza_l_sToOut);
                    //name and address of the beneficiary
                    callaza_l_sTemp = callaza_l_hBPInfo["BNBU"].ToString().ToUpper() == "Y"
                        ? callaza_l_hBPBankInfo["acctname"].ToString().PadRight(35, ' ').Substring(0, 35).Trim()
                        : callaza_l_dtRow["CardName"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    // Recoding runs on the already cut and trimmed name. The BNBU test accepts "y"
                    // or "Y", because the flag is uppercased first.
                    callaza_l_sTemp = this.CALLAZA_m_PrekodujRetazec(callaza_l_sTemp, "", false);
                    callaza_l_sToOut = callaza_l_sTemp;
                    callaza_l_swText.WriteLine(callaza_l_sToOut);

                    // The beneficiary block is always 4 lines: the name line plus street, city and
                    // country when present, with empty lines filling the rest. The counter starts
                    // at 1 because the name line is always written.
                    Int32 callaza_l_sCntAddresent = 1;

                    // The beneficiary address comes from the partner data, not the bank data. An
                    // empty part writes no line, so the later parts move up and the padding below
                    // makes up the count.
                    callaza_l_sTemp = callaza_l_hBPInfo["street"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    if (callaza_l_sTemp != "")
                    {
                        callaza_l_sTemp = this.CALLAZA_m_PrekodujRetazec(callaza_l_sTemp, "", false);
                        callaza_l_swText.WriteLine(callaza_l_sTemp);
                        callaza_l_sCntAddresent += 1;
                    }

                    callaza_l_sTemp = callaza_l_hBPInfo["city"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    if (callaza_l_sTemp != "")
                    {
                        callaza_l_sTemp = this.CALLAZA_m_PrekodujRetazec(callaza_l_sTemp, "", false);
                        callaza_l_swText.WriteLine(callaza_l_sTemp);
                        callaza_l_sCntAddresent += 1;
                    }

                    callaza_l_sTemp = callaza_l_hBPInfo["countrycode"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    if (callaza_l_sTemp != "")
                    {
                        callaza_l_sTemp = this.CALLAZA_m_PrekodujRetazec(callaza_l_sTemp, "", false);
                        callaza_l_swText.WriteLine(callaza_l_sTemp);
                        callaza_l_sCntAddresent += 1;
                    }

                    // The padding writes 4 minus the count lines; for example name plus street
                    // gives a count of 2, so two empty lines follow.
                    if (callaza_l_sCntAddresent < 4)
                    {
                        // The counter never goes above 4 here, because at most three address lines
                        // follow the name line.
                        for (int i = callaza_l_sCntAddresent + 1; i <= 4; i++)
                        {
                            callaza_l_swText.WriteLine("");
                        }
                    }

                    //record type
                    callaza_l_sToOut = "10";
                    // Tag 10 holds the beneficiary bank's block. Its counter starts at 0 because,
                    // unlike the name line above, none of its four lines is written
                    // unconditionally.
                    callaza_l_swText.WriteLine(callaza_l_sToOut);
                    //Name and adress of the bank
                    //name of the bank
                    callaza_l_sCntAddresent = 0;
                    // Each bank line comes from the bank data, is cut to 35 characters and
                    // trimmed, and is skipped when empty.
                    callaza_l_sTemp = callaza_l_hBPBankInfo["name"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    if (callaza_l_sTemp != "")
                    {
                        callaza_l_sTemp = this.CALLAZA_m_PrekodujRetazec(callaza_l_sTemp, "", false);
                        callaza_l_sToOut = callaza_l_sTemp;
                        callaza_l_swText.WriteLine(callaza_l_sToOut);
                        callaza_l_sCntAddresent += 1;
                    }

                    //street can be shown
                    callaza_l_sTemp = callaza_l_hBPBankInfo["street"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    if (callaza_l_sTemp != "")
                    {
                        callaza_l_sTemp = this.CALLAZA_m_PrekodujRetazec(callaza_l_sTemp, "", false);
                        callaza_l_sToOut = callaza_l_sTemp;
                        callaza_l_swText.WriteLine(callaza_l_sToOut);
                        callaza_l_sCntAddresent += 1;
                    }

                    callaza_l_sTemp = callaza_l_hBPBankInfo["city"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    if (callaza_l_sTemp != "")
                    {
                        callaza_l_sTemp = this.CALLAZA_m_PrekodujRetazec(callaza_l_sTemp, "", false);
                        callaza_l_sToOut = callaza_l_sTemp;
                        callaza_l_swText.WriteLine(callaza_l_sToOut);
                        callaza_l_sCntAddresent += 1;
                    }

                    // As in the beneficiary block, the country code fills a whole 35-character
                    // line rather than a two-letter field.
                    callaza_l_sTemp = callaza_l_hBPBankInfo["countrycode"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    if (callaza_l_sTemp != "")
                    {
                        callaza_l_sTemp = this.CALLAZA_m_PrekodujRetazec(callaza_l_sTemp, "", false);
                        callaza_l_sToOut = callaza_l_sTemp;
                        callaza_l_swText.WriteLine(callaza_l_sToOut);
                        callaza_l_sCntAddresent += 1;
                    }

                    // With a count of 0 the loop starts at 1 and writes 4 empty lines.
                    if (callaza_l_sCntAddresent < 4)
                    {
                        for (int i = callaza_l_sCntAddresent + 1; i <= 4; i++)
                        {
                            callaza_l_swText.WriteLine("");
                        }
                    }

                    //record type
                    callaza_l_sToOut = "11";
                    callaza_l_swText.WriteLine(callaza_l_sToOut);
                    // Tag 11 always carries "N".
                    callaza_l_sTemp = "N";
                    callaza_l_sToOut = callaza_l_sTemp;
                    callaza_l_swText.WriteLine(callaza_l_sToOut);

                    //record type
                    callaza_l_sToOut = "13";
                    callaza_l_swText.WriteLine(callaza_l_sToOut);
                    //fee being
                    callaza_l_sTemp = callaza_l_dtRow["Charges"].ToString().PadRight(3, ' ').Substring(0, 3);
                    // Charges is written as stored and cut to 3 characters, with no mapping. For
                    // example, "SHA" stays "SHA" and an empty value becomes three spaces. ABO-Z
                    // instead maps it to "S" or "O".
                    callaza_l_sToOut = callaza_l_sTemp;
                    callaza_l_swText.WriteLine(callaza_l_sToOut);

                    //record type
                    callaza_l_sToOut = "15";
                    callaza_l_swText.WriteLine(callaza_l_sToOut);
                    // Tag 15 always carries "4".
                    callaza_l_sTemp = "4";
                    callaza_l_sToOut = callaza_l_sTemp;
                    callaza_l_swText.WriteLine(callaza_l_sToOut);

                    //record type
                    callaza_l_sToOut = "16";
                    callaza_l_swText.WriteLine(callaza_l_sToOut);
                    //DOC NUM
                    callaza_l_sTemp = callaza_l_dtRow["DocNum"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    // The document number is cut to 35 characters and trimmed.
                    callaza_l_sToOut = callaza_l_sTemp;
                    callaza_l_swText.WriteLine(callaza_l_sToOut);

                    //record type
                    callaza_l_sToOut = "17";
                    callaza_l_swText.WriteLine(callaza_l_sToOut);
                    //avizo ? avizo : varsym
                    if (callaza_l_dtRow["Avizo"].ToString() != "")
                    {
                        // The test compares against an exact empty string. An Avizo of only spaces
                        // therefore wins over VarSym and is written as an empty line after Trim.
                        callaza_l_sTemp = callaza_l_dtRow["Avizo"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    }
                    else
                    {
                        callaza_l_sTemp = callaza_l_dtRow["VarSym"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    }
                    callaza_l_sToOut = callaza_l_sTemp;
                    callaza_l_swText.WriteLine(callaza_l_sToOut);

                    //purpose
                    callaza_l_sToOut = "18";
                    callaza_l_swText.WriteLine(callaza_l_sToOut);
                    // Tag 18 is always written, even when Pozn is empty. In that case its value
                    // line is blank, unlike CitiDirect_T, which leaves out its purpose tag.
                    callaza_l_sTemp = callaza_l_dtRow["Pozn"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
                    callaza_l_sTemp = this.CALLAZA_m_PrekodujRetazec(callaza_l_sTemp, "", false);
                    callaza_l_sToOut = callaza_l_sTemp;
                    callaza_l_swText.WriteLine(callaza_l_sToOut);

                    //record type
                    callaza_l_sToOut = "19";
                    callaza_l_swText.WriteLine(callaza_l_sToOut);
                    callaza_l_sTemp = "";
                    callaza_l_sToOut = callaza_l_sTemp;
                    // Tag 19 always has an empty value line.
                    callaza_l_swText.WriteLine(callaza_l_sToOut);

                    //record type
                    callaza_l_sToOut = "20";
                    callaza_l_swText.WriteLine(callaza_l_sToOut);
                    //constant symbol: 3
                    if (callaza_l_dtRow["ConsSym"].ToString() != "")
                    {
                        // The symbol is padded to 4 digits, and then the 3 characters after the
                        // first are taken. "308" becomes "0308" and then "308", and "1234" gives
                        // "234".
                        callaza_l_sTemp = callaza_l_dtRow["ConsSym"].ToString().PadLeft(4, '0').Substring(1, 3);
                    }
                    else
                    {
                        // The default "120" is ABO-Z's default "0120" without its leading zero.
                        callaza_l_sTemp = "120";
                    }
                    callaza_l_sToOut = callaza_l_sTemp;
                    callaza_l_swText.WriteLine(callaza_l_sToOut);

                    //record type
                    callaza_l_sToOut = "21";
                    callaza_l_swText.WriteLine(callaza_l_sToOut);
                    // Tag 21 always carries "IS".
                    callaza_l_sTemp = "IS";
                    callaza_l_sToOut = callaza_l_sTemp;
                    callaza_l_swText.WriteLine(callaza_l_sToOut);

                    //record type
                    callaza_l_sToOut = "22";
                    callaza_l_swText.WriteLine(callaza_l_sToOut);
                    //receiver bank code: 11
                    callaza_l_sTemp = callaza_l_hBPBankInfo["swift"].ToString().PadRight(11, ' ').Substring(0, 11).Trim();
                    // The SWIFT code is cut to 11 characters and trimmed.
                    callaza_l_sToOut = callaza_l_sTemp;
                    callaza_l_swText.WriteLine(callaza_l_sToOut);

                    // This line closes the payment's block, and the next row starts again at tag
                    // 0.
                    callaza_l_swText.WriteLine("-1");

                }

                // With no rows the file stays empty, yet it is still kept, marked read-only, and
                // reported as success.
                callaza_l_swText.Flush();
                callaza_l_swText.Close();
                // This is reached only after every row has been written. A file that exists and is
                // read-only therefore marks a completed write.
                File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);

                callaza_l_bFunctionResult = true;

            }
            catch (Exception callaza_l_excError)
            {
                // Closing releases the handle so that the partial file can be deleted; failures
                // are swallowed so that the cleanup of the run still runs.
                if (callaza_l_swText != null)
                {
                    try
                    {
                        callaza_l_swText.Close();
                        // The path is rebuilt from the generated name and the forced ".IMP"
                        // extension, matching the file the writer opened.
                        callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
                        // Any failure of Close or Delete is swallowed here, so the run deletion
                        // below is still attempted.
                        File.Delete(callaza_a_sOutputFile);

                    }
                    catch
                    {

                    }
                }

                try
                {
                    // On any failure the payment run of this series is deleted as well, so that no
                    // run remains without a file.
                    if (callaza_a_sSeries != "")
                    {
                        // The series goes into the delete statement as passed. This also runs when
                        // the failure came before any file was opened, for example at the name
                        // Substring.
                        string callaza_l_sSql = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        this.CALLAZA_m_ExecSQLCommand(callaza_l_sSql);
                    }
                }
                catch
                {
                }

                // The raw exception text is shown, and the method then falls through to return
                // false.
                CALLAZA_p_SboApplication.MessageBox(callaza_l_excError.Message, 1, "", "", "");
            }

            return callaza_l_bFunctionResult;
        }
    }
}
