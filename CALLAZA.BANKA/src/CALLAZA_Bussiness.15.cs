/*
 * Writes bank payment-order export files in three layouts from the rows of one query, with one
 * writer method per layout. Each writer fills the same query template with the series and a
 * grouped flag, and stops with a translated message if the result is a single ERR cell. It then
 * reserves a file name through CALLAZA_m_GetNextFileNameDB, writes one record or block of records
 * per row, and marks the file read-only. The VB_SDF_Z layout writes one fixed-width line per
 * payment; the two MC3 layouts write tagged lines per payment, then S1 and S3 trailer lines with
 * the count and total. On an exception each writer closes and deletes the partial file, releases
 * the reserved number for the series, shows the exception text and returns false.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using System.Data;

using SAPbouiCOM;
using SAPbobsCOM;
using CALLAZA.Base;

namespace CALLAZA.BANKA
{
	/// <summary>
	/// Businessova vrstva aplikacie. Metody na prácu s dátami a business logikou.
	/// </summary>
	public class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
	{
        // CreateFile_VB_SDF_Z

        private bool CALLAZA_m_CreateFile_VB_SDF_Z(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            // Stays false on every early return and in the catch block. It becomes true only after
            // the file is closed and marked read-only. The out path is set to empty first, so
            // callers get a defined value when the method returns before a file exists.
            bool callaza_l_bRetVal = false;
            callaza_a_sOutputFile = "";

            // Declared outside the try so the catch block can tell whether a file was opened and
            // must be closed and deleted.
            StreamWriter fWriter = null;

            string callaza_l_sSQL;

            try
            {
            	int callaza_l_iCounter = 0;
            	string callaza_l_sLine;
            	string callaza_l_sLineCont;

                DataTable table = new DataTable();

                // Both branches fill the same template with the series. They differ only in what
                // replaces the grouped placeholder: 1 when payments are grouped, 0 otherwise.
                if (callaza_a_bGroupPayments)
                {
                	callaza_l_sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)" , callaza_a_sSeries);
                	callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter(Grouped)" , "1");
                    table = CALLAZA_m_GetDataTable(callaza_l_sSQL);
                }
                else
                {
                	callaza_l_sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)" , callaza_a_sSeries);
                	callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter(Grouped)" , "0");
                    table = CALLAZA_m_GetDataTable(callaza_l_sSQL);
                }

                // A result of exactly one row and one column named ERR is read as an error code
                // from the query, not as payment data. The code is turned into a message, %par1%
                // becomes a line break, and the method returns false before a file name is
                // reserved, so nothing has to be released.
                if(table != null && table.Rows.Count == 1 && table.Columns.Count == 1 && table.Columns[0].ColumnName == "ERR")
                {
                	string callaza_l_sErrCode = table.Rows[0][0].ToString();
                	callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_sErrCode);
                	callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                	return callaza_l_bRetVal;
                }

				// vygeneruj cislo pokynu do nazvu suboru
            	if(!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries,  out callaza_a_sFileName))
				{
					// The generated name comes back through the same parameter that carried the
					// base name, so every later use of callaza_a_sFileName refers to the reserved
					// name. A false result ends the method before any file is opened.
					return callaza_l_bRetVal;
				}

				callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);


                // vytvor subor s danymi iba pre posielatela
                fWriter = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName  + callaza_a_sExt, false, Encoding.Default);
                // The out path is the same concatenation used to open the writer, so the caller
                // and the cleanup in the catch block refer to the same file. The writer replaces
                // any existing file of that name (append is false) and uses Encoding.Default.
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;


                // The own bank data is read once for the payment method and reused on every row.
                // Only its account part goes into the record.
                Hashtable callaza_l_htMyBankInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);
                Hashtable callaza_l_htBPInfo;
                Hashtable callaza_l_htBPBankInfo;
                // An empty result writes an empty file and still returns true. A null table makes
                // this loop throw, which ends in the catch block.
                foreach (System.Data.DataRow callaza_l_row in table.Rows)
                {
                    callaza_l_iCounter++;

                    // Business partner details are looked up by CardCode for each row. The bank
                    // lookup below receives the whole row rather than a key.
                    callaza_l_htBPInfo = CALLAZA_m_GetBPInfo(callaza_l_row["CardCode"].ToString());

                    callaza_l_htBPBankInfo = CALLAZA_m_GetBPBankInfo(callaza_l_row);

                    // mena 3 A3  1-3
                    callaza_l_sLineCont = callaza_l_row["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3);
                    // The currency is padded or cut to exactly three characters, so a two-letter
                    // value gets a trailing space. Most fields below are forced to a fixed width
                    // the same way, which keeps the column positions in the comments valid. The
                    // due date and charges fields are the exceptions, so they must already have
                    // the expected length.
                    callaza_l_sLine = callaza_l_sLineCont;

                    // suma 12  4-15
                    callaza_l_sLineCont = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_row["Amount"].ToString()), 2, false);
                    // The amount is left-padded with zeros to twelve characters but is never cut,
                    // so a longer string shifts every later field to the right. If the formatter
                    // returns 1500.00, the field is 0000001500.00.
                    callaza_l_sLineCont = callaza_l_sLineCont.PadLeft(12, '0');
                    callaza_l_sLine += callaza_l_sLineCont;

                    //ucet 10	16-25
                    callaza_l_sLineCont = CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_htMyBankInfo["account"].ToString()).PadLeft(10, '0').Substring(0, 10);
                    // Only the account part of the own account is used. It is left-padded with
                    // zeros to ten characters, and a longer value keeps its first ten.
                    callaza_l_sLine += callaza_l_sLineCont;

                    // datum splatnosti 6        26-31
                    callaza_l_sLineCont = callaza_l_row["DueDate"].ToString();
                    // The due date is appended exactly as the query returns it, with no width
                    // check. The six-character slot relies on the query supplying that format.
                    callaza_l_sLine += callaza_l_sLineCont;

                    // cislo faktury - DocNum    32-66
                    callaza_l_sLineCont = callaza_l_row["DocNum"].ToString().PadRight(35, ' ').Substring(0, 35);
                    callaza_l_sLine += callaza_l_sLineCont;

                    // cislo avizo - Avizo       67-101
                    if (callaza_l_row["Avizo"].ToString() != "")
                    {
                        // A non-empty Avizo value fills the 35-character reference slot; otherwise
                        // the variable symbol does. Either value is space-padded on the right and
                        // cut at 35.
                        callaza_l_sLineCont = callaza_l_row["Avizo"].ToString().PadRight(35, ' ').Substring(0, 35);
                    }
                    else
                    {
                        callaza_l_sLineCont = callaza_l_row["VarSym"].ToString().PadRight(35, ' ').Substring(0, 35);
                    }
                    callaza_l_sLine += callaza_l_sLineCont;

                    // popis / poznamka (aj IBAN) 102-136
                    callaza_l_sLineCont = callaza_l_row["Pozn"].ToString().PadRight(35, ' ').Substring(0, 35);
                    callaza_l_sLine += callaza_l_sLineCont;

                    // zostatok - nepouziva sa 137-171
                    callaza_l_sLineCont = "".PadRight(35, ' ').Substring(0, 35);
                    // Unused slots are written as runs of spaces so that the following fields stay
                    // at their positions.
                    callaza_l_sLine += callaza_l_sLineCont;

                    // uhrada poplatkov 172-173
                    callaza_l_sLineCont = callaza_l_row["Charges"].ToString().Substring(0, 1);
                    // Charges are split into their first and second characters, so the value needs
                    // at least two characters. A shorter value throws ArgumentOutOfRangeException,
                    // and the whole file is dropped through the catch block.
                    callaza_l_sLine += callaza_l_sLineCont;
                    callaza_l_sLineCont = callaza_l_row["Charges"].ToString().Substring(1, 1);
                    callaza_l_sLine += callaza_l_sLineCont;

                    // typ platbu 174
                    callaza_l_sLine += "1";

                    // konstantny symbol
                    if (callaza_l_row["ConsSym"].ToString() != "")
                    {
                        // The constant symbol is left-padded with zeros to four characters, and
                        // the three characters after the first are kept. 308 becomes 0308 and
                        // yields 308; 1308 also yields 308; 12345 yields 234. An empty value
                        // writes the fixed 120 instead.
                        callaza_l_sLine += callaza_l_row["ConsSym"].ToString().PadLeft(4, '0').Substring(1, 3);
                    }
                    else
                    {
                        callaza_l_sLine += "120";
                    }

                    // nazov_odosielatela 2 x 35
                    callaza_l_sLineCont = callaza_l_row["CardName"].ToString().PadRight(35, ' ').Substring(0, 35);
                    callaza_l_sLine += callaza_l_sLineCont;
                    // Names longer than 35 characters continue in a second 35-character slot: the
                    // name is padded to 70 and characters 35 to 69 are taken. A 40-character name
                    // gives its first 35 characters, then its last 5 followed by 30 spaces.
                    // Anything beyond 70 characters is dropped.
                    callaza_l_sLineCont = callaza_l_row["CardName"].ToString().PadRight(70, ' ').Substring(35, 35);
                    callaza_l_sLine += callaza_l_sLineCont;

                    // Adresa_odosielatela 1 	35
                    callaza_l_sLineCont = callaza_l_htBPInfo["street"].ToString().PadRight(35, ' ').Substring(0, 35);
                    // The partner's street, city and country each get one 35-character slot, taken
                    // from the partner lookup rather than from the row.
                    callaza_l_sLine += callaza_l_sLineCont;

                    // Adresa_odosielatela 2 	35
                    callaza_l_sLineCont = callaza_l_htBPInfo["city"].ToString().PadRight(35, ' ').Substring(0, 35);
                    callaza_l_sLine += callaza_l_sLineCont;

                    // Adresa_odosielatela 3 	35
                    callaza_l_sLineCont = callaza_l_htBPInfo["country"].ToString().PadRight(35, ' ').Substring(0, 35);
                    callaza_l_sLine += callaza_l_sLineCont;

                    // Cislo uctu opytania	35
                    callaza_l_sLineCont = "".PadRight(35, ' ').Substring(0, 35);
                    callaza_l_sLine += callaza_l_sLineCont;

                    // SWIFT 11
                    callaza_l_sLineCont = callaza_l_htBPBankInfo["swift"].ToString().PadRight(11, ' ').Substring(0, 11);
                    // The SWIFT code is padded or cut to 11 characters and is followed by a
                    // 12-space filler.
                    callaza_l_sLine += callaza_l_sLineCont;

                    // -	12
                    callaza_l_sLineCont = "".PadRight(12, ' ').Substring(0, 12);
                    callaza_l_sLine += callaza_l_sLineCont;

                    // nazov_prijemcu 2 x 35
                    callaza_l_sLineCont = callaza_l_htBPBankInfo["name"].ToString().PadRight(35, ' ').Substring(0, 35);
                    callaza_l_sLine += callaza_l_sLineCont;
                    // The bank name uses the same two-slot split as the card name above, so names
                    // up to 70 characters are kept whole.
                    callaza_l_sLineCont = callaza_l_htBPBankInfo["name"].ToString().PadRight(70, ' ').Substring(35, 35);
                    callaza_l_sLine += callaza_l_sLineCont;

                    // Adresa_banky_prijemcu_1 	35
                    callaza_l_sLineCont = callaza_l_htBPBankInfo["street"].ToString().PadRight(35, ' ').Substring(0, 35);
                    callaza_l_sLine += callaza_l_sLineCont;

                    // Adresa_banky_prijemcu_2 35
                    callaza_l_sLineCont = callaza_l_htBPBankInfo["city"].ToString().Trim();
                    // If the bank's city is blank after trimming, the branch value is used
                    // instead. The result is then forced to 35 characters like the other slots.
                    callaza_l_sLineCont = callaza_l_sLineCont == "" ? callaza_l_htBPBankInfo["branch"].ToString() : callaza_l_sLineCont;
                    callaza_l_sLineCont = callaza_l_sLineCont.PadRight(35, ' ').Substring(0, 35);
                    callaza_l_sLine += callaza_l_sLineCont;

                    // Adresa_banky_prijemcu_3 35
                    callaza_l_sLineCont = "".PadRight(35, ' ').Substring(0, 35);
                    callaza_l_sLine += callaza_l_sLineCont;

                    // Adresa_banky_prijemcu_4 35
                    callaza_l_sLineCont = "".PadRight(35, ' ').Substring(0, 35);
                    callaza_l_sLine += callaza_l_sLineCont;

                    // Adresa_banky_prijemcu_5 35
                    callaza_l_sLineCont = "".PadRight(35, ' ').Substring(0, 35);
                    callaza_l_sLine += callaza_l_sLineCont;

                    // nepouziva sa 35
                    callaza_l_sLineCont = "".PadRight(35, ' ').Substring(0, 35);
                    callaza_l_sLine += callaza_l_sLineCont;

                    // KOD_KRAJINY_B 3
                    callaza_l_sLineCont = callaza_l_htBPBankInfo["countrycode"].ToString().PadRight(3, ' ').Substring(0, 3);
                    callaza_l_sLine += callaza_l_sLineCont;

                    // IBAN 34
                    callaza_l_sLineCont = callaza_l_row["IBAN"].ToString().Replace(" ", "").PadRight(34, ' ').Substring(0, 34);
                    // Spaces inside the IBAN are removed before padding, so an IBAN written in
                    // groups still fits the 34-character slot.
                    callaza_l_sLine += callaza_l_sLineCont;

                    // The full record is built first, then passed through
                    // CALLAZA_m_PrekodujRetazec once and written as one line.
                    callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);

                    fWriter.WriteLine(callaza_l_sLine);
                } // za kazdou spravou

                // The writer is flushed and closed before the attributes change, so the file is
                // complete and released before it is set to ReadOnly and Archive.
                fWriter.Flush();
                fWriter.Close();

                // Nastavim read-only
                File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);

                callaza_l_bRetVal = true;
            }
            catch (Exception callaza_e_ex)
            {
                // The writer is non-null only once the file was opened, so deletion is tried only
                // in that case. A failure while closing or deleting is swallowed so that the
                // remaining cleanup still runs.
                if (fWriter != null)
                {
                    try
                    {
                        fWriter.Close();
                        File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch { }
                }

                // uvolnim cislo poslednej pouzitej faktury
                try
                {
                    // The release depends only on a non-empty series, not on how far the method
                    // got before the exception.
                    if (callaza_a_sSeries != "")
                    {
                        // This releases the batch number reserved by CALLAZA_m_GetNextFileNameDB,
                        // so a failed run does not use up a number. Each cleanup step has its own
                        // empty catch, so a failure here cannot hide the original error shown
                        // below.
                        callaza_l_sSQL = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);
                    }
                }
                catch { }

                // The exception text is shown after all cleanup, and the method then falls through
                // to return false.
                CALLAZA_p_SboApplication.MessageBox(callaza_e_ex.Message, 1, "", "", "");
            }

            return callaza_l_bRetVal;
		}


        // CreateFile_MC3_2CZ_T

        private bool CALLAZA_m_CreateFile_MC3_2CZ_T(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            // Follows the same flow as the fixed-width writer: false on every early exit, true
            // only after the file is closed and marked read-only.
            bool callaza_l_bRetVal = false;
            callaza_a_sOutputFile = "";

            StreamWriter fWriter = null;
            // The extension argument is replaced with .CFD before the name is reserved. Both the
            // reserved name and the written file therefore use .CFD, whatever the caller passed.
            callaza_a_sExt = ".CFD";

            string callaza_l_sSQL;


            try
            {
                int callaza_l_iCounter = 0;

                string callaza_l_sLine;
                string callaza_l_sLineCont;

                DataTable table = new DataTable();

                // Only the grouped placeholder differs between the branches: 1 for grouped
                // payments, 0 otherwise.
                if (callaza_a_bGroupPayments)
                {
                    callaza_l_sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter(Grouped)", "1");
                    table = CALLAZA_m_GetDataTable(callaza_l_sSQL);
                }
                else
                {
                    callaza_l_sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter(Grouped)", "0");
                    table = CALLAZA_m_GetDataTable(callaza_l_sSQL);
                }

                // A single ERR cell is an error code from the query. The method shows its
                // translated message and returns before a file name is reserved.
                if (table != null && table.Rows.Count == 1 && table.Columns.Count == 1 && table.Columns[0].ColumnName == "ERR")
                {
                    string callaza_l_sErrCode = table.Rows[0][0].ToString();
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_sErrCode);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return callaza_l_bRetVal;
                }

				// vygeneruj cislo pokynu do nazvu suboru
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
				{
					// A false result from the name reservation ends the method before any file is
					// opened.
					return callaza_l_bRetVal;
				}

				callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);


                // vytvor subor s danymi
                fWriter = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, Encoding.GetEncoding(852));
                // The file is written in code page 852 and replaces any existing file of the same
                // name.
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;


                // The own bank data is read once and supplies the bank code in HD and the account
                // in UD for every block.
                Hashtable callaza_l_htMyBankInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);

                // sucty
                decimal callaza_l_dKontrolSuma = 0;

                // sender's name, adress, city
                string callaza_l_sCompanyName, callaza_l_sCompanyAddress1, callaza_l_sCompanyAddress2;
                // The company name and two address lines are read once. Each is upper-cased, cut
                // to 35 characters and trimmed, so a blank value ends up empty and its indented
                // line is skipped in every block.
                CALLAZA_m_GetCompanyAddresses(out callaza_l_sCompanyName, out callaza_l_sCompanyAddress1, out callaza_l_sCompanyAddress2, false);
                callaza_l_sCompanyName = callaza_l_sCompanyName.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();
                callaza_l_sCompanyAddress1 = callaza_l_sCompanyAddress1.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();
                callaza_l_sCompanyAddress2 = callaza_l_sCompanyAddress2.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();

                // Each row produces one block of tagged lines: HD, KC, UD, DI with up to three
                // indented company lines, UK, AK, KI, EC, ZK and AV. With no rows, only the S1 and
                // S3 trailer lines are written.
                foreach (System.Data.DataRow callaza_l_row in table.Rows)
                {
                    // The counter numbers the blocks from 1 in each HD line. After the loop it
                    // becomes the record count in S1.
                    callaza_l_iCounter++;

                    // Each row's amount is added to the control sum that S1 reports after the
                    // loop.
                    callaza_l_dKontrolSuma += CALLAZA_m_ParseDecimal(callaza_l_row["Amount"].ToString());


                    // zacina novym zaznamom

                    // typ transakcie + spac
                    callaza_l_sLine = "HD" + ":";
                    callaza_l_sLine += "11" + " ";
                    // The due date loses its first two characters, so an eight-character value
                    // leaves six. The header then holds the own bank code, the block number and
                    // the row's bank code after CALLAZA_m_GetPureBankCode. Both bank codes are
                    // left-padded with zeros and cut to four characters.
                    callaza_l_sLineCont = callaza_l_row["DueDate"].ToString().Substring(2);
                    callaza_l_sLine += callaza_l_sLineCont + " ";
                    callaza_l_sLineCont = callaza_l_htMyBankInfo["bankcode"].ToString().PadLeft(4, '0').Substring(0, 4);
                    callaza_l_sLine += callaza_l_sLineCont + " ";
                    callaza_l_sLineCont = callaza_l_iCounter.ToString();
                    callaza_l_sLine += callaza_l_sLineCont + " ";

                    callaza_l_sLineCont = CALLAZA_m_GetPureBankCode(callaza_l_row["BankCode"].ToString()).PadLeft(4, '0').Substring(0, 4);
                    callaza_l_sLine += callaza_l_sLineCont;

                    callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
                    fWriter.WriteLine(callaza_l_sLine);

                    callaza_l_sLine = "KC" + ":";
                    // The amount is formatted with two decimals and the point removed, with no
                    // padding. A value formatted as 1500.00 is written as 150000.
                    callaza_l_sLineCont = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_row["Amount"].ToString()), 2, false).Replace(".", "");
                    callaza_l_sLine += callaza_l_sLineCont + " ";
                    // A fixed field of six zeros follows the amount, then the currency padded or
                    // cut to three characters and upper-cased.
                    callaza_l_sLine += "000000" + " ";

                    callaza_l_sLineCont = callaza_l_row["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3).ToUpper();
                    callaza_l_sLine += callaza_l_sLineCont;

                    callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
                    fWriter.WriteLine(callaza_l_sLine);


                    ////////////// USER'S BANK   ////////////////////
                    callaza_l_sLine = "UD" + ":";
                    // The own account is split into prefix and account number, and each part is
                    // written as a field followed by a space.
                    callaza_l_sLineCont = CALLAZA_m_GetPrefixOnlyFromAccount(callaza_l_htMyBankInfo["account"].ToString());
                    callaza_l_sLine += callaza_l_sLineCont + " ";

                    callaza_l_sLineCont = CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_htMyBankInfo["account"].ToString());
                    callaza_l_sLine += callaza_l_sLineCont + " ";

                    callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
                    fWriter.WriteLine(callaza_l_sLine);

                    callaza_l_sLine = "DI" + ":";

                    // The sender name is read from the company administration data. It reuses
                    // callaza_l_sLineCont, which is overwritten by the ref call.
                    CALLAZA_m_GetAdminInfo("CompanyName", ref callaza_l_sLineCont);
                    // The admin company name is upper-cased, cut to 35 characters and trimmed
                    // before it follows the DI tag.
                    callaza_l_sLineCont = callaza_l_sLineCont.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();
                    callaza_l_sLine += callaza_l_sLineCont;

                    callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
                    fWriter.WriteLine(callaza_l_sLine);

                    // sender's name, adress, city
                    if (callaza_l_sCompanyName != "")
                    {
                        // Each company line is indented by three spaces and written only when it
                        // is non-empty after trimming.
                        callaza_l_sLine = "   " + callaza_l_sCompanyName;
                        callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
                        fWriter.WriteLine(callaza_l_sLine);
                    }
                    if (callaza_l_sCompanyAddress1 != "")
                    {
                        callaza_l_sLine = "   " + callaza_l_sCompanyAddress1;
                        callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
                        fWriter.WriteLine(callaza_l_sLine);
                    }
                    if (callaza_l_sCompanyAddress2 != "")
                    {
                        callaza_l_sLine = "   " + callaza_l_sCompanyAddress2;
                        callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
                        fWriter.WriteLine(callaza_l_sLine);
                    }
                    //////////////////////////////



                    ////////////// PAYER'S BANK   ////////////////////
                    callaza_l_sLine = "UK" + ":";
                    // The account from the row is split into prefix and number the same way as the
                    // own account in UD.
                    callaza_l_sLineCont = CALLAZA_m_GetPrefixOnlyFromAccount(callaza_l_row["Account"].ToString());
                    callaza_l_sLine += callaza_l_sLineCont + " ";
                    callaza_l_sLineCont = CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_row["Account"].ToString());
                    callaza_l_sLine += callaza_l_sLineCont + " ";

                    callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
                    fWriter.WriteLine(callaza_l_sLine);


                    // specificky symbol
                    callaza_l_sLine = "AK" + ":";
                    callaza_l_sLineCont = callaza_l_row["SpecSym"].ToString();
                    // A specific symbol of ten zeros is shortened to a single 0; any other value
                    // is written unchanged.
                    callaza_l_sLineCont = callaza_l_sLineCont == "0000000000" ? "0" : callaza_l_sLineCont;
                    callaza_l_sLine += callaza_l_sLineCont;

                    callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
                    fWriter.WriteLine(callaza_l_sLine);


                    callaza_l_sLine = "KI" + ":";
                    // The card name is upper-cased, cut to 35 characters and trimmed.
                    callaza_l_sLineCont = callaza_l_row["CardName"].ToString().ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();
                    callaza_l_sLine += callaza_l_sLineCont;
                    callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
                    fWriter.WriteLine(callaza_l_sLine);


                    callaza_l_sLine = "EC" + ":";

                    // The constant symbol is written exactly as the query returns it, with no
                    // padding or cutting.
                    callaza_l_sLineCont = callaza_l_row["ConsSym"].ToString();
                    callaza_l_sLine += callaza_l_sLineCont;

                    callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
                    fWriter.WriteLine(callaza_l_sLine);


                    callaza_l_sLine = "ZK" + ":";
                    // ZK carries the Avizo value when there is one, otherwise the variable symbol,
                    // unpadded in both cases.
                    if (callaza_l_row["Avizo"].ToString() != "")
                    {
                        callaza_l_sLineCont = callaza_l_row["Avizo"].ToString();
                    }
                    else
                    {
                        callaza_l_sLineCont = callaza_l_row["VarSym"].ToString();
                    }
                    callaza_l_sLine += callaza_l_sLineCont;

                    callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
                    fWriter.WriteLine(callaza_l_sLine);

                    callaza_l_sLine = "AV" + ":";
                    // AV carries the Pozn column exactly as returned.
                    callaza_l_sLineCont = callaza_l_row["Pozn"].ToString();
                    callaza_l_sLine += callaza_l_sLineCont;

                    callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
                    fWriter.WriteLine(callaza_l_sLine);

                    //////////////////////////////
                    // za kazdou spravou
                }


                // suma
                callaza_l_sLine = "S1" + ":";
                // S1 holds the block count left-padded with zeros to nine digits, so 3 becomes
                // 000000003. It is followed by the control sum, formatted like the KC amounts with
                // the decimal point removed.
                callaza_l_sLineCont = callaza_l_iCounter.ToString().PadLeft(9, '0').Substring(0, 9);
                callaza_l_sLine += callaza_l_sLineCont + " ";

                callaza_l_sLineCont = CALLAZA_m_TransformNumberToString(callaza_l_dKontrolSuma, 2, false).Replace(".", "");
                callaza_l_sLine += callaza_l_sLineCont;

                callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
                fWriter.WriteLine(callaza_l_sLine);


                // pocet transackii
                callaza_l_sLine = "S3" + ":";
                // S3 is written with fixed zero values: nine zeros, a space and 000.
                callaza_l_sLineCont = "0".PadLeft(9, '0').Substring(0, 9);
                callaza_l_sLine += callaza_l_sLineCont + " ";

                callaza_l_sLineCont = "000";
                callaza_l_sLine += callaza_l_sLineCont;
                callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
                fWriter.WriteLine(callaza_l_sLine);


                // The file is closed before ReadOnly and Archive are set, and true is returned
                // only after this point.
                fWriter.Flush();
                fWriter.Close();

                // Nastavim read-only
                File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);

                callaza_l_bRetVal = true;
            } // ak nenastala chyba
            catch (Exception callaza_e_ex)
            {
                // The partial file is closed and deleted only if it was opened; errors in this
                // step are swallowed.
                if (fWriter != null)
                {
                    try
                    {
                        fWriter.Close();
                        File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch { }
                }

                // uvolnim cislo poslednej pouzitej faktury
                try
                {
                    // Releases the reserved number for the series, as the fixed-width writer does,
                    // before the message is shown.
                    if (callaza_a_sSeries != "")
                    {
                        callaza_l_sSQL = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);
                    }
                }
                catch { }

                // The exception text is shown, and the method returns false.
                CALLAZA_p_SboApplication.MessageBox(callaza_e_ex.Message, 1, "", "", "");
            }

            return callaza_l_bRetVal;
        }



        // CreateFile_MC3_2SK_T

        private bool CALLAZA_m_CreateFile_MC3_2SK_T(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            // Follows the same steps as the CZ writer. The differences are in field padding,
            // trimming and the extra AD and ZD lines in each block.
            bool callaza_l_bRetVal = false;
            callaza_a_sOutputFile = "";

            StreamWriter fWriter = null;
            // The extension argument is replaced with .SKI before the name is reserved, whatever
            // the caller passed.
            callaza_a_sExt = ".SKI";
            
            string callaza_l_sSQL;


			try
			{
				int callaza_l_iCounter = 0;

                string callaza_l_sLine;
                string callaza_l_sLineCont;

				DataTable table = new DataTable();

                // Only the grouped placeholder differs between the branches: 1 for grouped
                // payments, 0 otherwise.
                if (callaza_a_bGroupPayments)
                {
                    callaza_l_sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter(Grouped)", "1");
                    table = CALLAZA_m_GetDataTable(callaza_l_sSQL);
                }
                else
                {
                    callaza_l_sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter(Grouped)", "0");
                    table = CALLAZA_m_GetDataTable(callaza_l_sSQL);
                }

				// A single ERR cell is an error code from the query. Its message is shown, and the
				// method returns before a file name is reserved.
				if(table != null && table.Rows.Count == 1 && table.Columns.Count == 1 && table.Columns[0].ColumnName == "ERR")
				{
					string callaza_l_sErrCode = table.Rows[0][0].ToString();
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_sErrCode);
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
					return callaza_l_bRetVal;
				}

				// vygeneruj cislo pokynu do nazvu suboru
				if(!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries,  out callaza_a_sFileName))
				{
					// A false result from the name reservation ends the method before any file is
					// opened.
					return callaza_l_bRetVal;
				}

				callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);


				// vytvor subor s danymi
				fWriter = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName  + callaza_a_sExt, false, Encoding.GetEncoding(852));
				// The file is written in code page 852 and replaces any existing file of the same
				// name.
				callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;


				Hashtable callaza_l_htMyBankInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);

				// sucty
				decimal callaza_l_dKontrolSuma = 0;

                // sender's name, adress, city
                string callaza_l_sCompanyName, callaza_l_sCompanyAddress1, callaza_l_sCompanyAddress2;
                // Unlike the CZ writer, the company values are upper-cased and padded or cut to 35
                // characters but not trimmed.
                CALLAZA_m_GetCompanyAddresses(out callaza_l_sCompanyName, out callaza_l_sCompanyAddress1, out callaza_l_sCompanyAddress2, false);
                callaza_l_sCompanyName = callaza_l_sCompanyName.ToUpper().PadRight(35, ' ').Substring(0, 35);
                callaza_l_sCompanyAddress1 = callaza_l_sCompanyAddress1.ToUpper().PadRight(35, ' ').Substring(0, 35);
                callaza_l_sCompanyAddress2 = callaza_l_sCompanyAddress2.ToUpper().PadRight(35, ' ').Substring(0, 35);

				// Each row produces one block: HD, KC, UD, AD, DI with the indented company lines,
				// UK, AK, KI, EC, ZD, ZK and AV. The counter and control sum feed the S1 trailer.
				foreach(System.Data.DataRow callaza_l_row in table.Rows)
				{
					callaza_l_iCounter++;

					callaza_l_dKontrolSuma += CALLAZA_m_ParseDecimal(callaza_l_row["Amount"].ToString());


					// zacina novym zaznamom

					// typ transakcie + spac
					callaza_l_sLine = "HD" +":";
					callaza_l_sLine += "11" + " ";
					// The header is built as in the CZ layout: the due date without its first two
					// characters, then the two four-character bank codes around the block number.
					callaza_l_sLineCont = callaza_l_row["DueDate"].ToString().Substring(2);
					callaza_l_sLine += callaza_l_sLineCont + " ";
					callaza_l_sLineCont = callaza_l_htMyBankInfo["bankcode"].ToString().PadLeft(4, '0').Substring(0, 4);
					callaza_l_sLine += callaza_l_sLineCont + " ";
					callaza_l_sLineCont = callaza_l_iCounter.ToString();	
					callaza_l_sLine += callaza_l_sLineCont + " ";	

					callaza_l_sLineCont = CALLAZA_m_GetPureBankCode(callaza_l_row["BankCode"].ToString()).PadLeft(4, '0').Substring(0, 4);
					callaza_l_sLine += callaza_l_sLineCont;

					callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
					fWriter.WriteLine(callaza_l_sLine);

					callaza_l_sLine = "KC" +":";
					// The amount is formatted with two decimals and the point removed, followed by
					// six zeros and the currency padded or cut to three characters and
					// upper-cased.
					callaza_l_sLineCont = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_row["Amount"].ToString()), 2, false).Replace(".", "");		
					callaza_l_sLine += callaza_l_sLineCont + " ";	
					callaza_l_sLine += "000000" + " ";
					
					callaza_l_sLineCont = callaza_l_row["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3).ToUpper();
					callaza_l_sLine += callaza_l_sLineCont;

					callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
					fWriter.WriteLine(callaza_l_sLine);



                    ////////////// USER'S BANK   ////////////////////
					callaza_l_sLine = "UD" +":";
                    callaza_l_sLineCont = CALLAZA_m_GetPrefixOnlyFromAccount(callaza_l_htMyBankInfo["account"].ToString());
					callaza_l_sLine += callaza_l_sLineCont + " ";	

					// Here the account number is left-padded with zeros and cut to ten characters,
					// so 12345 becomes 0000012345.
					callaza_l_sLineCont = CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_htMyBankInfo["account"].ToString()).PadLeft(10, '0').Substring(0, 10);
					callaza_l_sLine += callaza_l_sLineCont + " ";

                    // The ref call overwrites callaza_l_sLineCont with the admin company name. The
                    // name is then padded or cut to 20 characters and ends the UD line.
                    CALLAZA_m_GetAdminInfo("CompanyName", ref callaza_l_sLineCont);
                    callaza_l_sLineCont = callaza_l_sLineCont.PadRight(20, ' ').Substring(0, 20);
					callaza_l_sLine += callaza_l_sLineCont;

					callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
					fWriter.WriteLine(callaza_l_sLine);


					callaza_l_sLine = "AD" +":";
					callaza_l_sLineCont = callaza_l_row["SpecSym"].ToString();
                    // AD and AK both carry the specific symbol, each with ten zeros shortened to
                    // 0.
                    callaza_l_sLineCont = callaza_l_sLineCont == "0000000000" ? "0" : callaza_l_sLineCont;
					callaza_l_sLine += callaza_l_sLineCont;

					callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
					fWriter.WriteLine(callaza_l_sLine);


					callaza_l_sLine = "DI" +":";
                    CALLAZA_m_GetAdminInfo("CompanyName", ref callaza_l_sLineCont);
					// The company name in DI is upper-cased and padded or cut to 35 characters
					// without trimming, unlike the CZ layout.
					callaza_l_sLineCont = callaza_l_sLineCont.ToUpper().PadRight(35, ' ').Substring(0, 35);
					callaza_l_sLine += callaza_l_sLineCont;

					callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
					fWriter.WriteLine(callaza_l_sLine);

					// sender's name, adress, city
                    if (callaza_l_sCompanyName != "")
                    {
                        callaza_l_sLine = "   " + callaza_l_sCompanyName;
                        callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
                        fWriter.WriteLine(callaza_l_sLine);
                    }
                    if (callaza_l_sCompanyAddress1 != "")
                    {
                        callaza_l_sLine = "   " + callaza_l_sCompanyAddress1;
                        callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
                        fWriter.WriteLine(callaza_l_sLine);
                    }
                    if (callaza_l_sCompanyAddress2 != "")
                    {
                        callaza_l_sLine = "   " + callaza_l_sCompanyAddress2;
                        callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
                        fWriter.WriteLine(callaza_l_sLine);
                    }

					callaza_l_sLine = "UK" +":";
					callaza_l_sLineCont = CALLAZA_m_GetPrefixOnlyFromAccount(callaza_l_row["Account"].ToString());
					callaza_l_sLine += callaza_l_sLineCont + " ";	
					callaza_l_sLineCont = CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_row["Account"].ToString());
					callaza_l_sLine += callaza_l_sLineCont + " ";
                    // UK ends with a 20-space filler, the same width as the name slot at the end
                    // of UD.
                    callaza_l_sLineCont = "".PadRight(20, ' ');
					callaza_l_sLine += callaza_l_sLineCont;

					callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
					fWriter.WriteLine(callaza_l_sLine);

					
					// specificky symbol
					callaza_l_sLine = "AK" +":";
					callaza_l_sLineCont = callaza_l_row["SpecSym"].ToString();
                    callaza_l_sLineCont = callaza_l_sLineCont == "0000000000" ? "0" : callaza_l_sLineCont;
					callaza_l_sLine += callaza_l_sLineCont;

					callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
					fWriter.WriteLine(callaza_l_sLine);


					callaza_l_sLine = "KI" +":";
					// The card name is upper-cased and padded or cut to 35 characters without
					// trimming.
					callaza_l_sLineCont = callaza_l_row["CardName"].ToString().ToUpper().PadRight(35, ' ').Substring(0, 35);
					callaza_l_sLine += callaza_l_sLineCont;
					callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
					fWriter.WriteLine(callaza_l_sLine);


					callaza_l_sLine = "EC" +":";
					
					// The constant symbol is left-padded with zeros to four characters and cut to
					// its first four: 308 gives 0308, and 12345 gives 1234.
					callaza_l_sLineCont = callaza_l_row["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
					callaza_l_sLine += callaza_l_sLineCont;

					callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
					fWriter.WriteLine(callaza_l_sLine);

					callaza_l_sLine = "ZD" + ":";
					// ZD and the following ZK carry the same value: Avizo if present, otherwise
					// the variable symbol. The value is left-padded with zeros and cut to its
					// first ten characters, so 123 becomes 0000000123.
					if (callaza_l_row["Avizo"].ToString() != "")
					{
                        callaza_l_sLineCont = callaza_l_row["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
					}
					else
					{
                        callaza_l_sLineCont = callaza_l_row["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
					}
					callaza_l_sLine += callaza_l_sLineCont;

					callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
					fWriter.WriteLine(callaza_l_sLine);

					callaza_l_sLine = "ZK" +":";
					if (callaza_l_row["Avizo"].ToString() != "")
					{
						callaza_l_sLineCont = callaza_l_row["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
					}
					else
					{
                        callaza_l_sLineCont = callaza_l_row["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
					}
					callaza_l_sLine += callaza_l_sLineCont;

					callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
					fWriter.WriteLine(callaza_l_sLine);

					callaza_l_sLine = "AV" +":";
					// The Pozn column is padded or cut to 35 characters here, while the CZ layout
					// writes it unchanged.
					callaza_l_sLineCont = callaza_l_row["Pozn"].ToString().PadRight(35, ' ').Substring(0, 35);
					callaza_l_sLine += callaza_l_sLineCont;

					callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
					fWriter.WriteLine(callaza_l_sLine);
					//////////////////////////////
				}
				// za kazdou spravou

				// suma
				callaza_l_sLine = "S1" +":";
				// S1 holds the block count padded to nine digits and the control sum with its
				// decimal point removed.
				callaza_l_sLineCont = callaza_l_iCounter.ToString().PadLeft(9, '0').Substring(0, 9);
				callaza_l_sLine += callaza_l_sLineCont + " ";	
				
				callaza_l_sLineCont = CALLAZA_m_TransformNumberToString(callaza_l_dKontrolSuma, 2, false).Replace(".", "");
				callaza_l_sLine += callaza_l_sLineCont;

				callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
				fWriter.WriteLine(callaza_l_sLine);


				// pocet transackii
				callaza_l_sLine = "S3" +":";
				// S3 is written with fixed zero values: nine zeros, a space and 000.
				callaza_l_sLineCont = "0".PadLeft(9, '0').Substring(0, 9);
				callaza_l_sLine += callaza_l_sLineCont + " ";	
				
				callaza_l_sLineCont = "000";					
				callaza_l_sLine += callaza_l_sLineCont;
				callaza_l_sLine = CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false);
				fWriter.WriteLine(callaza_l_sLine);


				// The file is closed before ReadOnly and Archive are set, and true is returned
				// only after this point.
				fWriter.Flush();
				fWriter.Close();

				// Nastavim read-only
				File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);

				callaza_l_bRetVal = true;
			} // ak nenastala chyba
			catch(Exception callaza_e_ex)
			{
				// The partial file is closed and deleted only if it was opened; errors in this
				// step are swallowed.
				if(fWriter != null)
				{
					try
					{
						fWriter.Close();
						File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
					}
					catch{}
				}

				// uvolnim cislo poslednej pouzitej faktury
				try
				{
                    // Releases the reserved number for the series, as the other writers do,
                    // whenever a series was given.
                    if (callaza_a_sSeries != "")
                    {
                        callaza_l_sSQL = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);
                    }
				}
				catch{}

                // The exception text is shown after cleanup, and the method returns false.
                CALLAZA_p_SboApplication.MessageBox(callaza_e_ex.Message, 1, "", "", "");
			}

			return callaza_l_bRetVal;
		}
	}
}
