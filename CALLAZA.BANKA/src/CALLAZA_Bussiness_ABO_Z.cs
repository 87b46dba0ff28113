/*
 * Builds a fixed-width ABO-Z payment order file with one text line per payment row. Rows come from
 * the callaza_i_sSelectPLPR_01 query with the series and grouping filled in, and a single-cell ERR
 * result stops the run with a localized message. A unique name is reserved through
 * CALLAZA_m_GetNextFileNameDB before the file is opened. Each line joins padded and truncated
 * fields from our bank, the printing header, the business partner, its bank data and the contact
 * row, then is recoded and written. On an exception the partial file is deleted, a cleanup command
 * runs for the series and the message is shown; true is returned only after the file is closed and
 * marked read-only.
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
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        /// <summary>
        /// Create OUTGOING ABO-Z file.
        /// </summary>
        /// <param name="callaza_a_sStrOut">format of output file name; before extension (like yyyyMMddHHmm_)</param>
        /// <param name="callaza_a_sPathOut">path of output file</param>
        /// <param name="callaza_a_sFileName">default output file name without extension and without path</param>
        /// <param name="callaza_a_sExt">file extension</param>
        /// <param name="callaza_a_iLength">number of characters to get from DB (added by PaddingLeft)</param>
        /// <param name="callaza_a_sOutputFile">generated output file</param>
        /// <returns></returns>
        private bool CALLAZA_m_CreateFile_ABO_Z(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, 
                                          string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments,
                                          string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            // Stays false on every early return and in the catch; it is set to true only after the
            // loop and the close have finished.
            bool callaza_l_bFunctionResult = false;
            
            callaza_a_sOutputFile = "";
            // Declared outside the try so the catch can close the writer and delete the
            // half-written file.
            StreamWriter callaza_l_swText = null;

            try
            {
                string callaza_l_sSQL;
                int callaza_l_iLineCount;

                callaza_l_iLineCount = 0;
                DataTable callaza_l_dtABO_Z = new DataTable();

                //query TP into the callaza_l_dtABO_Z
                if (callaza_a_bGroupPayments)
                {
                    // The two branches differ only in the value put into the Grouped placeholder:
                    // 1 when payments are grouped, 0 otherwise. The series is inserted as raw text
                    // in both.
                    callaza_l_sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter(Grouped)", "1");
                    callaza_l_dtABO_Z = this.CALLAZA_m_GetDataTable(callaza_l_sSQL);
                }
                else
                {
                    callaza_l_sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter(Grouped)", "0");
                    callaza_l_dtABO_Z = this.CALLAZA_m_GetDataTable(callaza_l_sSQL);                                        
                }

                //checking if the return is an error
                if (callaza_l_dtABO_Z != null && callaza_l_dtABO_Z.Rows.Count == 1
                    && callaza_l_dtABO_Z.Columns.Count == 1 && callaza_l_dtABO_Z.Columns[0].ColumnName == "ERR")
                {
                    // A result of exactly one row and one column named ERR holds an error code
                    // from the stored procedure, not payment data. The code is looked up under
                    // "CALLAZA_SP", each %par1% becomes a line break, and false is returned before
                    // any file name is reserved or any file is created.
                    string callaza_l_sErrCode = callaza_l_dtABO_Z.Rows[0][0].ToString();
                    callaza_i_sErrMsg =
                        CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_sErrCode);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", System.Environment.NewLine);
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return callaza_l_bFunctionResult;
                }

                // The current company user name selects the contact row; null is taken as empty
                // and single quotes are doubled for the SQL literal.
                callaza_l_sSQL = callaza_i_sSelectABO2.Replace("callaza_parameter1", (CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName ?? "").Replace("'", "''"));
                DataTable callaza_l_dtContactPerson = CALLAZA_m_GetDataTable(callaza_l_sSQL);

                //picking up next file name
                if (!this.CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName,
                                             callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
                {
                    // When no name can be reserved, the method returns false and no file is
                    // opened. On success, callaza_a_sFileName holds the reserved name in place of
                    // the default that was passed in.
                    return callaza_l_bFunctionResult;
                }               
                string callaza_l_sStra = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
                // Append is false, so an existing file with this name is overwritten. The ASCII
                // encoder writes any character outside ASCII as '?'.
                callaza_l_swText = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, System.Text.Encoding.ASCII);
                // The output path is set only after the writer opens, so if the open fails the
                // caller gets an empty path.
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;           

                //picking up info about our bank
                Hashtable callaza_l_hMyBankInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);
                // Starts empty and is filled by reference from the admin setting PrintingHeader;
                // this one value is the sender name on every line.
                string callaza_l_sPrintingHeader = "";
                CALLAZA_m_GetAdminInfo("PrintingHeader", ref callaza_l_sPrintingHeader);

                //create for each payment row
                foreach (DataRow callaza_l_dtRow in callaza_l_dtABO_Z.Rows)
                {
                    callaza_l_iLineCount = callaza_l_iLineCount + 1;
                    // Partner and partner bank data are looked up again for each row, even when
                    // several rows share a partner.
                    Hashtable callaza_l_hBPInfo = CALLAZA_m_GetBPInfo(callaza_l_dtRow["CardCode"].ToString());
                    Hashtable callaza_l_hBPBankInfo = CALLAZA_m_GetBPBankInfo(callaza_l_dtRow);

                    string callaza_l_sToOut;
                    string callaza_l_sTemp;

                    //our account
                    callaza_l_sTemp = CALLAZA_m_GetPrefixOnlyFromAccount(callaza_l_hMyBankInfo["account"].ToString()).PadLeft(6, '0').Substring(0, 6);
                    // The prefix part of our account is left-padded with zeros to 6 digits, so
                    // prefix 19 gives 000019. Padding first keeps Substring from throwing, and a
                    // longer value keeps only its leftmost 6 characters.
                    callaza_l_sToOut = callaza_l_sTemp;

                    // The account part is handled the same way at 10 digits, so every line opens
                    // with 16 characters of our account.
                    callaza_l_sTemp = CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_hMyBankInfo["account"].ToString()).PadLeft(10, '0').Substring(0, 10);
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    //sender name
                    callaza_l_sTemp = callaza_l_sPrintingHeader.PadRight(35, ' ').Substring(0, 35);
                    // Like every text field below that uses PadRight and then Substring, the
                    // sender name is padded or cut to exactly 35 characters.
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    //filler: 35
                    callaza_l_sTemp = "".PadRight(35, ' ');
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    // callaza_l_sTemp still holds 35 spaces, so this append and the next one make
                    // the filler 105 spaces in all.
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    //supplier name
                    if (callaza_l_hBPInfo["BNBU"].ToString().ToUpper() == "Y")
                    {
                        // When the partner's BNBU flag is Y (in either case), the bank account
                        // name is used instead of CardName.
                        callaza_l_sTemp = callaza_l_hBPBankInfo["acctname"].ToString().PadRight(35, ' ').Substring(0, 35);
                    }
                    else
                    {
                        callaza_l_sTemp = callaza_l_dtRow["CardName"].ToString().PadRight(35, ' ').Substring(0, 35);
                    }
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    //filler: 35
                    callaza_l_sTemp = "".PadRight(35, ' ');
                    // These are again three blocks of 35 spaces, 105 in total.
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    //COUNTRY CODE
                    callaza_l_sTemp = callaza_l_hBPBankInfo["countrycode"].ToString().PadRight(2, ' ').Substring(0, 2);
                    // Only the first two characters of the partner bank country code go here. The
                    // same value appears again at 35 characters in the owner block.
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    //person Name
                    callaza_l_sTemp = callaza_l_dtContactPerson.Rows[0]["KontOsobaMeno"].ToString().PadRight(20, ' ').Substring(0, 20);
                    // Rows[0] of the contact table is read for every payment line, so all lines
                    // carry the same person and telephone.
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    //Telefon
                    callaza_l_sTemp = callaza_l_dtContactPerson.Rows[0]["KontOsobaTel"].ToString().PadRight(20, ' ').Substring(0, 20);
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    //currency: 3
                    callaza_l_sTemp = callaza_l_dtRow["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3);
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    //amount: 20, DecimalDigits=2
                    callaza_l_sTemp = this.CALLAZA_m_TransformNumberToString(this.CALLAZA_m_ParseDecimal(callaza_l_dtRow["Amount"].ToString()), 2);
                    // The decimal point becomes a comma, and the result is zero-filled on the left
                    // to 20 characters: a value rendered as 1234.50 becomes 0000000000001234,50.
                    callaza_l_sTemp = callaza_l_sTemp.Replace(".", ",").PadLeft(20, '0').Substring(0, 20);
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    //fee being
                    switch (callaza_l_dtRow["Charges"].ToString())
                    {
                        // Only the exact codes SHA and OUR map to S and O. Any other value,
                        // including an empty one, writes a single space.
                        case "SHA":
                            callaza_l_sTemp = "S";
                            break;
                        case "OUR":
                            callaza_l_sTemp = "O";
                            break;
                        default:
                            callaza_l_sTemp = "".PadRight(1, ' ');
                            break;
                    }
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    //receiver's accouht: 34
                    callaza_l_sTemp = callaza_l_dtRow["IBAN"].ToString().Replace(" ", "").PadRight(34, ' ').Substring(0, 34);
                    // Spaces inside the IBAN are removed before padding to 34, so an IBAN written
                    // in groups goes out as one unbroken run.
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    //account owner
                    callaza_l_sTemp = callaza_l_hBPBankInfo["name"].ToString().PadRight(35, ' ').Substring(0, 35);
                    callaza_l_sTemp += callaza_l_hBPBankInfo["street"].ToString().PadRight(35, ' ').Substring(0, 35);
                    callaza_l_sTemp += callaza_l_hBPBankInfo["city"].ToString().PadRight(35, ' ').Substring(0, 35);
                    callaza_l_sTemp += callaza_l_hBPBankInfo["countrycode"].ToString().PadRight(35, ' ').Substring(0, 35);
                    // The owner block is four 35-character fields (name, street, city and country
                    // code), 140 characters in all.
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    //ID
                    callaza_l_sTemp = ("ID/" + callaza_l_hBPInfo["id"].ToString()).PadRight(35, ' ').Substring(0, 35);
                    callaza_l_sToOut += callaza_l_sTemp;

                    //VS: avizo ? avizo : varsym
                    if (callaza_l_dtRow["Avizo"].ToString() != "")
                    {
                        // Avizo is used over VarSym whenever it is non-empty. The VS/ prefix
                        // counts toward the 35 characters, leaving 32 for the value.
                        callaza_l_sTemp = ("VS/" + callaza_l_dtRow["Avizo"].ToString()).PadRight(35, ' ').Substring(0, 35);
                    }
                    else
                    {
                        callaza_l_sTemp = ("VS/" + callaza_l_dtRow["VarSym"].ToString()).PadRight(35, ' ').Substring(0, 35);
                    }
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    //SS
                    callaza_l_sTemp = ("SS/" + callaza_l_dtRow["SpecSym"].ToString()).PadRight(35, ' ').Substring(0, 35);
                    // As with ID/ and VS/, the SS/ prefix is written even when SpecSym is empty,
                    // and it leaves 32 characters for the value.
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    //purpose
                    callaza_l_sTemp = (callaza_l_dtRow["Pozn"].ToString()).PadRight(35, ' ').Substring(0, 35);
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    //KS
                    if (callaza_l_dtRow["ConsSym"].ToString() != "")
                    {
                        // A non-empty constant symbol is zero-filled to 4 digits, so 8 becomes
                        // 0008. An empty one is replaced by the fixed value 0120.
                        callaza_l_sTemp = callaza_l_dtRow["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
                    }
                    else
                    {
                        callaza_l_sTemp = "0120";
                    }
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    //commision being
                    callaza_l_sTemp = "S";
                    // These three one-character flags are the same on every line: S, N and 0.
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    //avizo SMS
                    callaza_l_sTemp = "N";
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    //cis. avíza SMS
                    callaza_l_sTemp = "0";
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    //filler:50
                    callaza_l_sTemp = "".PadRight(50, ' ');
                    // Up to this point every line has 733 characters before recoding.
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    //DUE DATE
                    callaza_l_sTemp = this.CALLAZA_m_Date1To2(callaza_l_dtRow["DueDate"].ToString(), ".", true);
                    // The date text comes from CALLAZA_m_Date1To2 with "." and true, and its width
                    // is not padded here.
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    //insolvency
                    callaza_l_sTemp = "0";
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    //code of the receiver's bank: 11
                    callaza_l_sTemp = callaza_l_hBPBankInfo["swift"].ToString().PadRight(11, ' ').Substring(0, 11);
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    //LL filler
                    callaza_l_sTemp = "".PadRight(33, ' ');
                    // The trailing filler is 33 spaces plus four blocks of 35, 173 spaces in all.
                    // With the insolvency flag and the SWIFT code, the part after the due date is
                    // 185 characters.
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    callaza_l_sTemp = "".PadRight(35, ' ');
                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    callaza_l_sToOut = callaza_l_sToOut + callaza_l_sTemp;

                    //prekodovanie pre diakritiku (a pod.)
                    callaza_l_sToOut = this.CALLAZA_m_PrekodujRetazec(callaza_l_sToOut, "", false);

                    //write 'to output' string
                    callaza_l_swText.WriteLine(callaza_l_sToOut);
                }

                callaza_l_swText.Flush();
                callaza_l_swText.Close();
                // The file is marked read-only and archive only after it has been flushed and
                // closed.
                File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);

                callaza_l_bFunctionResult = true;

            }
            catch (Exception callaza_l_excError)
            {
                // On any failure the writer is closed and the partial file is deleted. Errors from
                // this cleanup are swallowed so the message below is still shown.
                if (callaza_l_swText != null)
                {
                    try 
	                {
                    callaza_l_swText.Close();
                    callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
                    File.Delete(callaza_a_sOutputFile);

	                }
	                catch 
	                {
		
	                }
                }

                try
	            {
                    // With a non-empty series, the callaza_i_sSelectDeleteBABO1 command runs with
                    // that series in place of its parameter; a failure there is ignored as well.
                    if (callaza_a_sSeries != "")
                    {
                        string callaza_l_sSql = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        this.CALLAZA_m_ExecSQLCommand(callaza_l_sSql);
                    }
	            }
	            catch 
	            {	
	            }

                // The exception text is shown, and the method then falls through to return false.
                CALLAZA_p_SboApplication.MessageBox(callaza_l_excError.Message, 1, "", "", "");
            }

            return callaza_l_bFunctionResult;
        }
    }
}
