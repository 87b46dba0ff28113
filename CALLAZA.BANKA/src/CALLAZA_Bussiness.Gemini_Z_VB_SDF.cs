/*
 * Builds fixed-width payment order files from a selection of payments, in three layouts: the
 * Gemini_Z method also branches on the output codes G02O, G03O and G04O, and the two VB_SDF
 * methods each have their own field order. Each method fills callaza_i_sSelectPLPR_01 with the
 * series and a grouped flag and runs it through CALLAZA_m_GetDataTable. If the result is a single
 * ERR cell, it stops with a message; otherwise it asks CALLAZA_m_GetNextFileNameDB for the file
 * name and opens the writer. For each row it fetches partner data and partner bank data, joins
 * padded segments into one line and writes it, using the own bank account read once per file. On
 * success the file is closed and marked read-only; on an exception the partial file is deleted,
 * callaza_i_sSelectDeleteBABO1 runs for the series and the exception text is shown.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {

        /// <summary>
        /// Writes the Gemini-style file and returns true only after every row is written and the
        /// file is closed and marked read-only. callaza_a_sOutputFile is set once the writer is
        /// open. After a failure in which the writer had been opened, it still holds that path,
        /// although the file there was deleted. The callaza_a_sFileName passed in is only the input
        /// to CALLAZA_m_GetNextFileNameDB, whose result replaces it.
        /// </summary>
        private bool CALLAZA_m_CreateFile_Gemini_Z(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            bool l_bReturnCode = false;
            callaza_a_sOutputFile = "";
            StreamWriter sw = null;

            string l_sSelect;

            try
            {
                int i = 0;
                DataTable dt = new DataTable();
                string l_sLine;
                string l_sSegment;
                DataTable dt_PLPR;

                 dt_PLPR = new DataTable();
                if (callaza_a_bGroupPayments)
                {
                    // The two branches differ only in the grouped flag, 1 or 0, put in place of
                    // callaza_parameter(Grouped); the series is pasted into the query text as it
                    // is.
                    l_sSelect = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    l_sSelect = l_sSelect.Replace("callaza_parameter(Grouped)", "1");
                dt_PLPR = CALLAZA_m_GetDataTable(l_sSelect);
                }
                else
                {
                    l_sSelect = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    l_sSelect = l_sSelect.Replace("callaza_parameter(Grouped)", "0");
                    dt_PLPR = CALLAZA_m_GetDataTable(l_sSelect);
                }
                Hashtable htMyBank;
                string l_sHeadCommand;
                Hashtable htBP;
                Hashtable htBPB;
                
                        // A result of exactly one row and one column named ERR is read as an error
                        // code, not as payment data. The code is looked up through CALLAZA_Lang
                        // for this add-on, %par1% becomes a line break, and the method returns
                        // false before any file name is taken. This return and the one below
                        // bypass the catch block, so callaza_i_sSelectDeleteBABO1 does not run for
                        // them.
                        if (dt_PLPR != null && dt_PLPR.Rows.Count == 1 && dt_PLPR.Columns.Count == 1 && dt_PLPR.Columns[0].ColumnName == "ERR")
                        {
                            string l_sCode;

                            l_sCode = dt_PLPR.Rows[0][0].ToString();
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", l_sCode);
                            callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                            callaza_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");

                            return l_bReturnCode;
                        }

                // Runs only after the data check has passed; on false the method returns false
                // with no file opened.
                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
                {
                    return l_bReturnCode;
                }

                

                // Samotny export

                callaza_a_sFileName.Substring((callaza_a_sFileName.Length) - callaza_a_iLength);

                // ASCII output means any character outside 7-bit ASCII is written as '?'; the line
                // is passed through CALLAZA_m_PrekodujRetazec first so accented letters are
                // recoded before that happens.
                sw = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, System.Text.Encoding.ASCII);
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

                // Read once for the whole file; its account value feeds the account field of every
                // line and, for G04O, the prefix field near the end.
                htMyBank = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod);

                l_sHeadCommand = "";
                // The header text comes back through the ref argument, which starts empty. It
                // stays empty unless the call assigns it, and only non-G04O lines use it, padded
                // or cut to 20 characters.
                CALLAZA_m_GetAdminInfo("PrintingHeader", ref l_sHeadCommand);

                foreach (DataRow dr in dt_PLPR.Rows)
                {
                    i++;
                    // Fetched again for every row: htBP supplies the partner's address, country
                    // code and BNBU flag, and htBPB supplies the partner bank's name, address,
                    // account name, SWIFT and country code as used below.
                    htBP = CALLAZA_m_GetBPInfo(dr["CardCode"].ToString());
                    htBPB = CALLAZA_m_GetBPBankInfo(dr);

                    // Each record starts with the literal INT and a running record number; i
                    // counts from 1 and CALLAZA_m_DoplnNaPocetZnakov gives it 6 characters, e.g.
                    // record 7 takes up 6 characters.
                    l_sLine = "INT";
                    l_sSegment = CALLAZA_m_DoplnNaPocetZnakov(i, 6);
                    l_sLine += l_sSegment;
                    // G04O dates every record with the current date from
                    // CALLAZA_m_GetCurrentDateForSQL, the other variants with the row's DueDate
                    // text. No width is enforced here, so either value must already have the
                    // length the layout expects.
                    if (callaza_a_sStrOut == "G04O")
                    {
                        l_sSegment = CALLAZA_m_GetCurrentDateForSQL();
                    }
                    else
                    {
                        l_sSegment = dr["DueDate"].ToString();
                    }
                    l_sLine += l_sSegment;

                    if (callaza_a_sStrOut == "G04O")
                    {
                        // G04O leaves the bank-address block blank: its 140 spaces take the place
                        // of the four 35-character fields the other variants write (4 × 35 = 140),
                        // so the block has the same width in every variant.
                        l_sSegment = "".PadRight(140, ' ');
                        l_sLine += l_sSegment;
                    }
                    else
                    {
                        // Each text field is padded and then cut to its width. For example, a
                        // 40-character bank name keeps its first 35 characters, and a 10-character
                        // name gets 25 trailing spaces.
                        l_sSegment = htBPB["name"].ToString().PadRight(35, ' ').Substring(0, 35);
                        l_sLine += l_sSegment;
                        l_sSegment = htBPB["street"].ToString().PadRight(35, ' ').Substring(0, 35);
                        l_sLine += l_sSegment;
                        // A city that is empty after trimming is replaced by the branch value; a
                        // non-empty city is written trimmed.
                        l_sSegment = htBPB["city"].ToString().Trim();
                        l_sSegment = (l_sSegment == "" ? htBPB["branch"].ToString() : l_sSegment);
                        l_sSegment = l_sSegment.PadRight(35, ' ').Substring(0, 35);
                        l_sLine += l_sSegment;
                        l_sSegment = htBPB["country"].ToString().PadRight(35, ' ').Substring(0, 35);
                        l_sLine += l_sSegment;
                    }
                    if (callaza_a_sStrOut == "G04O")
                    {
                        // For G04O, a partner whose BNBU is Y (in any letter case) is named by the
                        // bank account name, other partners by the row's CardName. A value that is
                        // blank after trimming becomes a single dot padded to 35, so G04O never
                        // writes an all-blank name field.
                        if (htBP["BNBU"].ToString().ToUpper() == "Y")
                        {
                            if (htBPB["acctname"].ToString().Trim() != "")
                            {
                                l_sSegment = htBPB["acctname"].ToString().PadRight(35, ' ').Substring(0, 35);
                            }
                            else
                            {
                                l_sSegment = ".".PadRight(35, ' ');
                            }
                        }
                        else
                        {
                            if (dr["CardName"].ToString().Trim() != "")
                            {
                                l_sSegment = dr["CardName"].ToString().PadRight(35, ' ').Substring(0, 35);
                            }
                            else
                            {
                                l_sSegment = ".".PadRight(35, ' ');
                            }
                        }
                        l_sLine += l_sSegment;
                        // The same dot rule applies to the partner's street, city and country in
                        // G04O.
                        if (htBP["street"].ToString().Trim() != "")
                        {
                            l_sSegment = htBP["street"].ToString().PadRight(35, ' ').Substring(0, 35);
                        }
                        else
                        {
                            l_sSegment = ".".PadRight(35, ' ');
                        }
                        l_sLine += l_sSegment;
                        if (htBP["city"].ToString().Trim() != "")
                        {
                            l_sSegment = htBP["city"].ToString().PadRight(35, ' ').Substring(0, 35);
                        }
                        else
                        {
                            l_sSegment = ".".PadRight(35, ' ');
                        }
                        l_sLine += l_sSegment;
                        if (htBP["country"].ToString().Trim() != "")
                        {
                            l_sSegment = htBP["country"].ToString().PadRight(35, ' ').Substring(0, 35);
                        }
                        else
                        {
                            l_sSegment = ".".PadRight(35, ' ');
                        }
                        l_sLine += l_sSegment;
                    }
                    else
                    {
                        // The non-G04O variants take the same sources but write them as they
                        // stand, so an empty value gives 35 spaces instead of a dot.
                        if (htBP["BNBU"].ToString().ToUpper() == "Y")
                        {
                            l_sSegment = htBPB["acctname"].ToString().PadRight(35, ' ').Substring(0, 35);
                        }
                        else
                        {
                            l_sSegment = dr["CardName"].ToString().PadRight(35, ' ').Substring(0, 35);
                        }
                        l_sLine += l_sSegment;
                        l_sSegment = htBP["street"].ToString().PadRight(35, ' ').Substring(0, 35);
                        l_sLine += l_sSegment;
                        l_sSegment = htBP["city"].ToString().PadRight(35, ' ').Substring(0, 35);
                        l_sLine += l_sSegment;
                        l_sSegment = htBP["country"].ToString().PadRight(35, ' ').Substring(0, 35);
                        l_sLine += l_sSegment;
                    }

                    // The Amount text is first parsed into a number by CALLAZA_m_ParseDecimal, so
                    // the field is built from the parsed value and not from the stored text.
                    l_sSegment = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(dr["Amount"].ToString()), 2);
                    // The amount comes from CALLAZA_m_TransformNumberToString with 2 decimals and
                    // is left-padded with zeros to 16; a longer result is not cut, so it would
                    // shift every later field.
                    l_sSegment = l_sSegment.PadLeft(16, '0');
                    l_sLine += l_sSegment;
                    // The currency is held to exactly 3 characters: a longer value is cut and a
                    // shorter one gets trailing spaces.
                    l_sSegment = dr["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3);
                    l_sLine += l_sSegment;
                    // Only the account part of the own bank account is written, zero-padded to 10;
                    // CALLAZA_m_GetPrefixOnlyFromAccount supplies the prefix, which only G04O
                    // writes near the end of the line.
                    l_sSegment = (CALLAZA_m_GetAccountOnlyFromAccount(htMyBank["account"].ToString())).PadLeft(10, '0').Substring(0, 10);
                    l_sLine += l_sSegment;

                    // Spaces are removed before sizing, so an IBAN stored in blocks of four still
                    // fits the 34-character field as one run.
                    l_sSegment = dr["IBAN"].ToString().Replace(" ", "").PadRight(34, ' ').Substring(0, 34);
                    l_sLine += l_sSegment;

                    // Charges is padded or cut to 3 characters in every variant.
                    l_sSegment = dr["Charges"].ToString().PadRight(3, ' ').Substring(0, 3);
                    l_sLine += l_sSegment;

                    // G04O writes 3 spaces where the other variants write a 3-digit ConsSym.
                    if (callaza_a_sStrOut == "G04O")
                    {
                        l_sSegment = "".PadRight(3, ' ');
                        l_sLine += l_sSegment;
                    }
                    else
                    {
                        // A non-empty ConsSym is zero-padded to 4 characters and the last three
                        // are kept. For example, 308 becomes 0308 and then 308, and 0308 also
                        // gives 308. An empty value is written as 120.
                        if (dr["ConsSym"].ToString() != "")
                        {
                            l_sLine += dr["ConsSym"].ToString().PadLeft(4, '0').Substring(1, 3);
                        }
                        else
                        {
                            l_sLine += "120";
                        }
                    }
                    // G03O and G04O take the country code from the partner bank data, the other
                    // variants from the partner data; the field is always 2 characters.
                    if (callaza_a_sStrOut == "G03O" || callaza_a_sStrOut == "G04O")
                    {
                        l_sSegment = htBPB["countrycode"].ToString().PadRight(2, ' ').Substring(0, 2);
                    }
                    else
                    {
                        l_sSegment = htBP["countrycode"].ToString().PadRight(2, ' ').Substring(0, 2);
                    }

                    l_sLine += l_sSegment;

                    // G04O splits the message into four 35-character fields: Avizo (or VarSym when
                    // Avizo is empty), then Pozn (or a dot when Pozn is blank), then two dot
                    // fields. The other variants write a single field of the same 140-character
                    // total width.
                    if (callaza_a_sStrOut == "G04O")
                    {
                        if (dr["Avizo"].ToString() != "")
                        {
                            l_sSegment = dr["Avizo"].ToString().PadRight(35, ' ').Substring(0, 35);
                        }
                        else
                        {
                            l_sSegment = dr["VarSym"].ToString().PadRight(35, ' ').Substring(0, 35);
                        }
                        l_sLine += l_sSegment;

                        if (dr["Pozn"].ToString().Trim() == "")
                        {
                            l_sSegment = ".".PadRight(35, ' ');
                        }
                        else
                        {
                            l_sSegment = dr["Pozn"].ToString().PadRight(35, ' ').Substring(0, 35);
                        }
                        l_sLine += l_sSegment;


                        l_sSegment = ".".PadRight(35, ' ');
                        l_sLine += l_sSegment;

                        l_sSegment = ".".PadRight(35, ' ');
                        l_sLine += l_sSegment;
                    }
                    else
                    {
                        if (dr["Avizo"].ToString() != "")
                        {
                            // The first part and Pozn are joined by one space. For example, Avizo
                            // ABC with Pozn X gives ABC X followed by 135 spaces.
                            l_sSegment = (dr["Avizo"].ToString() + " " + dr["Pozn"].ToString()).PadRight(140, ' ').Substring(0, 140);
                        }
                        else
                        {
                            l_sSegment = (dr["VarSym"].ToString() + " " + dr["Pozn"].ToString()).PadRight(140, ' ').Substring(0, 140);
                        }
                        l_sLine += l_sSegment;

                    }
                    if (callaza_a_sStrOut == "G04O")
                    {
                        // G04O writes 22 spaces, the width of the 20-character header plus the
                        // 2-character code that the other variants write.
                        l_sSegment = "".PadRight(22, ' ');
                        l_sLine += l_sSegment;
                    }
                    else
                    {
                        l_sSegment = l_sHeadCommand.PadRight(20, ' ').Substring(0, 20);
                        l_sLine += l_sSegment;
                        // G02O ends this block with 02; G03O and any other non-G04O code end it
                        // with 00.
                        if (callaza_a_sStrOut == "G02O")
                        {
                            l_sLine += "02";
                        }
                        else
                        {
                            l_sLine += "00";
                        }
                    }

                    if (callaza_a_sStrOut == "G04O")
                    {
                        // G04O fills 30 + 33 + 33 + 33 + 11 = 140 characters, each dotted field
                        // starting with a dot, matching the 140 spaces the other variants write
                        // here.
                        l_sSegment = ".".PadRight(30, ' ');
                        l_sLine += l_sSegment;

                        l_sSegment = ".".PadRight(33, ' ');
                        l_sLine += l_sSegment;

                        l_sSegment = ".".PadRight(33, ' ');
                        l_sLine += l_sSegment;

                        l_sSegment = ".".PadRight(33, ' ');
                        l_sLine += l_sSegment;

                        l_sSegment = "".PadRight(11, ' ');
                        l_sLine += l_sSegment;

                    }
                    else
                    {
                        l_sSegment = "".PadRight(140, ' ').Substring(0, 140);
                        l_sLine += l_sSegment;
                    }

                    // The SWIFT field is 11 characters in every variant.
                    l_sSegment = htBPB["swift"].ToString().PadRight(11, ' ').Substring(0, 11);
                    l_sLine += l_sSegment;

                    if (callaza_a_sStrOut == "G04O")
                    {
                        // Only G04O appends these two fields: the own account's prefix,
                        // zero-padded to 6, and six characters of DueDate starting at the third.
                        // An 8-character date text thus loses its first two characters. DueDate
                        // needs at least 8 characters here, or Substring throws and the whole
                        // export fails.
                        l_sSegment = (CALLAZA_m_GetPrefixOnlyFromAccount(htMyBank["account"].ToString())).PadLeft(6, '0').Substring(0, 6);
                        l_sLine += l_sSegment;
                        l_sSegment = dr["DueDate"].ToString().Substring(2,6);
                        l_sLine += l_sSegment;
                    }

                    // The recoding runs on the finished line, once per record, just before the
                    // line is written.
                    l_sLine = CALLAZA_m_PrekodujRetazec(l_sLine);

                    sw.WriteLine(l_sLine);
                }
                // Flush and Close come before File.SetAttributes, so the read-only flag is set on
                // the complete file.
                sw.Flush();
                sw.Close();
                // Marked read-only (plus Archive) only after the writer is closed; a second run on
                // the same name would fail to open this file, so each export depends on
                // CALLAZA_m_GetNextFileNameDB handing out a fresh name.
                File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);

                l_bReturnCode = true;
            }
            catch (Exception ex)
            {
                // Runs only if the writer was opened: it is closed and the partial file deleted,
                // and any error in that is swallowed so the message below still appears. If the
                // exception came earlier, no file is deleted and callaza_a_sOutputFile stays
                // empty.
                if (sw != null)
                {
                    try
                    {
                        sw.Close();
                        File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch
                    {
                        // tu uz nic nebudeme riesit
                    }
                }

                // pri chybe zmazeme blok v BABO1
                try
                {
                    // Runs for every exception caught here, including those raised before the file
                    // existed, whenever a series was given. The series replaces callaza_parameter
                    // in callaza_i_sSelectDeleteBABO1, and any error from that statement is
                    // swallowed.
                    if (callaza_a_sSeries != "")
                    {
                        // zmazeme blok v BABO1
                        l_sSelect = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        CALLAZA_m_ExecSQLCommand(l_sSelect);
                    }
                }
                catch
                {

                }

                // The caller gets only this message and the false result.
                callaza_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }

            return l_bReturnCode;
        }


        /// <summary>
        /// Writes the VB_SDF_T layout with the same flow as the Gemini method: ERR check, file
        /// name, writer, one line per row, read-only file and the same cleanup on error. It differs
        /// in field order, uses no per-line recoding and writes with Encoding.Default instead of
        /// ASCII.
        /// </summary>
        private bool CALLAZA_m_CreateFile_VB_SDF_T(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            bool l_bReturnCode = false;
            callaza_a_sOutputFile = "";
            StreamWriter sw = null;

            string l_sSelect;

            try
            {
                int i = 0;
                string l_sLine;
                string l_sSegment;
                DataTable dt_PLPR;

                dt_PLPR = new DataTable();
                if (callaza_a_bGroupPayments)
                {
                    l_sSelect = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    l_sSelect = l_sSelect.Replace("callaza_parameter(Grouped)", "1");
                    dt_PLPR = CALLAZA_m_GetDataTable(l_sSelect);
                }
                else
                {
                    l_sSelect = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    l_sSelect = l_sSelect.Replace("callaza_parameter(Grouped)", "0");
                    dt_PLPR = CALLAZA_m_GetDataTable(l_sSelect);
                }
                Hashtable htMyBank;
                Hashtable htBP;
                Hashtable htBPB;

                if (dt_PLPR != null && dt_PLPR.Rows.Count == 1 && dt_PLPR.Columns.Count == 1 && dt_PLPR.Columns[0].ColumnName == "ERR")
                {
                    string l_sCode;

                    l_sCode = dt_PLPR.Rows[0][0].ToString();
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", l_sCode);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    callaza_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");

                    return l_bReturnCode;
                }

                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
                {
                    return l_bReturnCode;
                }

                // Samotny export

                callaza_a_sFileName.Substring((callaza_a_sFileName.Length) - callaza_a_iLength);

                // With Encoding.Default and no call to CALLAZA_m_PrekodujRetazec, characters are
                // written in that encoding as they are.
                sw = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, System.Text.Encoding.Default);
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

                htMyBank = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod);

                foreach (DataRow dr in dt_PLPR.Rows)
                {
                    i++;
                    htBP = CALLAZA_m_GetBPInfo(dr["CardCode"].ToString());
                    htBPB = CALLAZA_m_GetBPBankInfo(dr);

                    // In this layout the line begins with the 3-character currency.
                    l_sSegment = dr["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3);
                    l_sLine = l_sSegment;

                    l_sSegment = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(dr["Amount"].ToString()),2);
                    // The amount is zero-padded to 12 characters here, not 16. A longer formatted
                    // amount is not cut and moves every later field.
                    l_sSegment = l_sSegment.PadLeft(12, '0');
                    l_sLine += l_sSegment;

                    l_sSegment = (CALLAZA_m_GetAccountOnlyFromAccount(htMyBank["account"].ToString())).PadLeft(10, '0').Substring(0, 10);
                    l_sLine += l_sSegment;

                    // Two dates follow each other, the current date and then the row's DueDate,
                    // and neither is resized.
                    l_sSegment = CALLAZA_m_GetCurrentDateForSQL();
                    l_sLine += l_sSegment;

                    l_sSegment = dr["DueDate"].ToString();
                    l_sLine += l_sSegment;

                    // The partner account from the row is split like the own account: a
                    // 10-character account part and then a 6-character prefix, both zero-padded on
                    // the left and cut to width.
                    l_sSegment = (CALLAZA_m_GetAccountOnlyFromAccount(dr["Account"].ToString())).PadLeft(10, '0').Substring(0, 10);
                    l_sLine += l_sSegment;

                    l_sSegment = (CALLAZA_m_GetPrefixOnlyFromAccount(dr["Account"].ToString())).PadLeft(6, '0').Substring(0, 6);
                    l_sLine += l_sSegment;

                    // The bank code is reduced by CALLAZA_m_GetPureBankCode and then padded with
                    // spaces on the right to 4 characters.
                    l_sSegment = (CALLAZA_m_GetPureBankCode(dr["BankCode"].ToString())).PadRight(4,' ').Substring(0, 4);
                   l_sLine += l_sSegment;

                    // The name field is 20 characters here. BNBU Y picks the bank account name;
                    // otherwise CardName is used.
                    if (htBP["BNBU"].ToString().ToUpper() == "Y")
                    {
                     l_sSegment = htBPB["acctname"].ToString().PadRight(20, ' ').Substring(0, 20);
                    }
                    else
                    {
                        l_sSegment = dr["CardName"].ToString().PadRight(20, ' ').Substring(0, 20);
                    }
                    l_sLine += l_sSegment;

                    // Unlike the Z layout, ConsSym keeps all 4 zero-padded characters, and an
                    // empty value gives 0000 instead of 120.
                    l_sSegment = dr["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
                    l_sLine += l_sSegment;

                    // Avizo, or VarSym when Avizo is empty, is zero-padded on the left to 10
                    // characters; for example, 1234 gives 0000001234. SpecSym below follows the
                    // same rule.
                    if (dr["Avizo"].ToString()!="")
                    { 
                        l_sSegment = dr["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
                    }
                    else
                    {
                        l_sSegment = dr["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                    }
                    l_sLine += l_sSegment;

                    l_sSegment = dr["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
                    l_sLine += l_sSegment;

                    // A fixed 1 sits between the symbol fields and the text fields.
                    l_sLine += "1";

                    // Four 35-character text fields close the line: DocNum, Pozn and two blank
                    // fields.
                    l_sSegment = dr["DocNum"].ToString().PadRight(35, ' ').Substring(0, 35);
                    l_sLine += l_sSegment;

                    l_sSegment = dr["Pozn"].ToString().PadRight(35, ' ').Substring(0, 35);
                    l_sLine += l_sSegment;

                    l_sSegment = "".PadRight(35, ' ').Substring(0, 35);
                    l_sLine += l_sSegment;

                    l_sSegment = "".PadRight(35, ' ').Substring(0, 35);
                    l_sLine += l_sSegment;

                    sw.WriteLine(l_sLine);
                }
                sw.Flush();
                sw.Close();
                // As in the Gemini method, the file is marked read-only only after it has been
                // flushed and closed.
                File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);

                l_bReturnCode = true;
            }
            catch (Exception ex)
            {
                // Same cleanup as in the Gemini method: the partial file is deleted, the statement
                // for the series runs, and the message is shown.
                if (sw != null)
                {
                    try
                    {
                        sw.Close();
                        File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch
                    {
                        // tu uz nic nebudeme riesit
                    }
                }

                // pri chybe zmazeme blok v BABO1
                try
                {
                    if (callaza_a_sSeries != "")
                    {
                        // zmazeme blok v BABO1
                        l_sSelect = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        CALLAZA_m_ExecSQLCommand(l_sSelect);
                    }
                }
                catch
                {

                }

                callaza_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }

            return l_bReturnCode;
        }

        /// <summary>
        /// Writes the VB_SDF_Z layout with the same flow and error cleanup as the other two
        /// methods. Like VB_SDF_T it writes with Encoding.Default, but like the Gemini method it
        /// recodes each line with CALLAZA_m_PrekodujRetazec. Its lines carry no current date.
        /// </summary>
        private bool CALLAZA_m_CreateFile_VB_SDF_Z(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
        {
            bool l_bReturnCode = false;
            callaza_a_sOutputFile = "";
            StreamWriter sw = null;

            string l_sSelect;

            try
            {
                int i = 0;
                DataTable dt = new DataTable();
                string l_sLine;
                string l_sSegment;
                DataTable dt_PLPR;

                dt_PLPR = new DataTable();
                if (callaza_a_bGroupPayments)
                {
                    l_sSelect = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    l_sSelect = l_sSelect.Replace("callaza_parameter(Grouped)", "1");
                    dt_PLPR = CALLAZA_m_GetDataTable(l_sSelect);
                }
                else
                {
                    l_sSelect = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    l_sSelect = l_sSelect.Replace("callaza_parameter(Grouped)", "0");
                    dt_PLPR = CALLAZA_m_GetDataTable(l_sSelect);
                }
                Hashtable htMyBank;
                Hashtable htBP;
                Hashtable htBPB;

                if (dt_PLPR != null && dt_PLPR.Rows.Count == 1 && dt_PLPR.Columns.Count == 1 && dt_PLPR.Columns[0].ColumnName == "ERR")
                {
                    string l_sCode;

                    l_sCode = dt_PLPR.Rows[0][0].ToString();
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", l_sCode);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    callaza_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");

                    return l_bReturnCode;
                }

                if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
                {
                    return l_bReturnCode;
                }

                // Samotny export

                callaza_a_sFileName.Substring((callaza_a_sFileName.Length) - callaza_a_iLength);

                sw = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, System.Text.Encoding.Default);
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

                htMyBank = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod);

                foreach (DataRow dr in dt_PLPR.Rows)
                {
                    i++;
                    htBP = CALLAZA_m_GetBPInfo(dr["CardCode"].ToString());
                    htBPB = CALLAZA_m_GetBPBankInfo(dr);

                    l_sSegment = dr["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3);
                    l_sLine = l_sSegment;

                    l_sSegment = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(dr["Amount"].ToString()), 2);
                    // The amount is zero-padded to 12 characters, as in VB_SDF_T.
                    l_sSegment = l_sSegment.PadLeft(12, '0');
                    l_sLine += l_sSegment;

                    l_sSegment = (CALLAZA_m_GetAccountOnlyFromAccount(htMyBank["account"].ToString())).PadLeft(10, '0').Substring(0, 10);
                    l_sLine += l_sSegment;

                    // Only DueDate follows the own account, written as text without resizing.
                    l_sSegment = dr["DueDate"].ToString();
                    l_sLine += l_sSegment;

                    // Next come DocNum, the Avizo or VarSym message, Pozn and one blank field,
                    // each 35 characters.
                    l_sSegment = dr["DocNum"].ToString().PadRight(35, ' ').Substring(0, 35);
                    l_sLine += l_sSegment;

                    if (dr["Avizo"].ToString() != "")
                    {
                        l_sSegment = dr["Avizo"].ToString().PadRight(35, ' ').Substring(0, 35);
                    }
                    else
                    {
                        l_sSegment = dr["VarSym"].ToString().PadRight(35, ' ').Substring(0, 35);
                    }
                    l_sLine += l_sSegment;

                    l_sSegment = dr["Pozn"].ToString().PadRight(35, ' ').Substring(0, 35);
                    l_sLine += l_sSegment;

                    l_sSegment = "".PadRight(35, ' ').Substring(0, 35);
                    l_sLine += l_sSegment;

                    // Charges is split into two one-character fields, its first and second
                    // characters. It needs at least 2 characters, or Substring throws, the whole
                    // export goes to the catch block, and the file is deleted.
                    l_sSegment = dr["Charges"].ToString().Substring(0, 1);
                    l_sLine += l_sSegment;

                    l_sSegment = dr["Charges"].ToString().Substring(1, 1);
                    l_sLine += l_sSegment;

                    // After the fixed 1, ConsSym follows the 3-character rule of the non-G04O
                    // Gemini lines: 0308 and 308 both give 308, and an empty value gives 120.
                    l_sLine += "1";

                    if (dr["ConsSym"].ToString() != "")
                    {
                        l_sLine += dr["ConsSym"].ToString().PadLeft(4, '0').Substring(1, 3);
                    }
                    else
                    {
                        l_sLine += "120";
                    }

                    // The partner name fills two 35-character fields. PadRight(70) followed by
                    // Substring(35, 35) yields characters 36 to 70. For example, a 50-character
                    // name gives its first 35 characters, then its last 15 plus 20 spaces;
                    // anything past 70 characters is dropped. BNBU Y takes the bank account name,
                    // otherwise CardName.
                    if (htBP["BNBU"].ToString().ToUpper() == "Y")
                    {
                        l_sSegment = htBPB["acctname"].ToString().PadRight(35, ' ').Substring(0, 35);
                        l_sLine += l_sSegment;

                        l_sSegment = htBPB["acctname"].ToString().PadRight(70, ' ').Substring(35, 35);
                    }
                    else
                    {
                        l_sSegment = dr["CardName"].ToString().PadRight(35, ' ').Substring(0, 35);
                        l_sLine += l_sSegment;

                        l_sSegment = dr["CardName"].ToString().PadRight(70, ' ').Substring(35, 35);
                    }
                    l_sLine += l_sSegment;

                     // The partner's street, city and country follow, then one blank 35-character
                     // field.
                     l_sSegment = htBP["street"].ToString().PadRight(35, ' ').Substring(0, 35);
                        l_sLine += l_sSegment;

                    l_sSegment = htBP["city"].ToString().PadRight(35, ' ').Substring(0, 35);
                    l_sLine += l_sSegment;

                    l_sSegment = htBP["country"].ToString().PadRight(35, ' ').Substring(0, 35);
                    l_sLine += l_sSegment;

                    l_sSegment = "".PadRight(35, ' ').Substring(0, 35);
                    l_sLine += l_sSegment;

                    // SWIFT takes 11 characters, followed by 12 blank characters.
                    l_sSegment = htBPB["swift"].ToString().PadRight(11, ' ').Substring(0, 11);
                    l_sLine += l_sSegment;

                    l_sSegment = "".PadRight(12, ' ').Substring(0, 12);
                    l_sLine += l_sSegment;

                    // The bank name is split into two 35-character fields in the same way as the
                    // partner name.
                    l_sSegment = htBPB["name"].ToString().PadRight(35, ' ').Substring(0, 35);
                    l_sLine += l_sSegment;

                    l_sSegment = htBPB["name"].ToString().PadRight(70, ' ').Substring(35, 35);
                    l_sLine += l_sSegment;

                    l_sSegment = htBPB["street"].ToString().PadRight(35, ' ').Substring(0, 35);
                    l_sLine += l_sSegment;

                    // As in the Gemini layout, an empty city falls back to the branch value.
                    l_sSegment = htBPB["city"].ToString().Trim();
                    l_sSegment = (l_sSegment == "" ? htBPB["branch"].ToString() : l_sSegment);
                    l_sSegment = l_sSegment.PadRight(35, ' ').Substring(0, 35);
                    l_sLine += l_sSegment;

                    // Four blank 35-character fields, 140 characters in all, come before the
                    // country code.
                    l_sSegment = "".PadRight(35, ' ').Substring(0, 35);
                    l_sLine += l_sSegment;

                    l_sSegment = "".PadRight(35, ' ').Substring(0, 35);
                    l_sLine += l_sSegment;

                    l_sSegment = "".PadRight(35, ' ').Substring(0, 35);
                    l_sLine += l_sSegment;

                    l_sSegment = "".PadRight(35, ' ').Substring(0, 35);
                    l_sLine += l_sSegment;

                    // The country code is 3 characters wide here, compared with 2 in the Gemini
                    // layout.
                    l_sSegment = htBPB["countrycode"].ToString().PadRight(3, ' ').Substring(0, 3);
                    l_sLine += l_sSegment;

                    // The IBAN, without spaces and sized to 34 characters, is the last field of
                    // the line.
                    l_sSegment = dr["IBAN"].ToString().Replace(" ", "").PadRight(34, ' ').Substring(0, 34);
                    l_sLine += l_sSegment;

                    // Each line is recoded before it is written, even though this method writes
                    // with Encoding.Default.
                    l_sLine = CALLAZA_m_PrekodujRetazec(l_sLine);

                    sw.WriteLine(l_sLine);
                }
                // The writer is closed before the read-only flag is set on the finished file.
                sw.Flush();
                sw.Close();
                File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);

                l_bReturnCode = true;
            }
            catch (Exception ex)
            {
                // Same cleanup as the other two methods; errors while closing or deleting are
                // swallowed.
                if (sw != null)
                {
                    try
                    {
                        sw.Close();
                        File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch
                    {
                        // tu uz nic nebudeme riesit
                    }
                }

                // pri chybe zmazeme blok v BABO1
                try
                {
                    if (callaza_a_sSeries != "")
                    {
                        // zmazeme blok v BABO1
                        l_sSelect = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                        CALLAZA_m_ExecSQLCommand(l_sSelect);
                    }
                }
                catch
                {

                }

                callaza_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }

            return l_bReturnCode;
        }
    }
}
