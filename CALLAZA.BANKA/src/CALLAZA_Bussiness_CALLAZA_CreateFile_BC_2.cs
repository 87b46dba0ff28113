/*
 * Writes a batch of payment orders to a text file in code page 852 using one of two record
 * layouts, one with extension .CFD and one with extension .SKI. Both methods fill a query template
 * for the given series and, if the query answers with a single ERR column, show a translated
 * message and stop. Otherwise they get a file name from CALLAZA_m_GetNextFileNameDB. Each result
 * row becomes a block of tagged records (HD, KC, UD, DI and others) built from the row, the
 * company's own bank data and the business partner data, and the file ends with S1 and S3 summary
 * records. On success the file is marked read-only. On any exception the partial file is deleted,
 * the series delete command runs and the exception message is shown.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.Data;
using DataTable = System.Data.DataTable;
using System.Windows.Forms;
using System.IO;
using SAPbouiCOM;
using SAPbobsCOM;
using CALLAZA.Base;
using CALLAZA.Base.Bussiness;

namespace CALLAZA.BANKA
{
  public partial class CALLAZA_Bussiness : global::CALLAZA.Base.Bussiness.CALLAZA_Bussiness
  {
    /// <summary>
    /// Builds the .CFD layout and returns true only when the whole file was written and marked
    /// read-only, with callaza_a_sOutputFile holding the full path. On the ERR result, or when no
    /// file name can be obtained, it returns false and callaza_a_sOutputFile stays empty. Most text
    /// fields here are trimmed to their content, so record lengths vary with the data.
    /// </summary>
    private bool CALLAZA_m_CreateFile_MC3_2CZ_T(String callaza_a_sStrOut, String callaza_a_sPathOut, String callaza_a_sFileName, String callaza_a_sExt, int callaza_a_iLength, String callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, String callaza_a_sSeries, out String callaza_a_sOutputFile)
    {
      bool callaza_l_bReturnCode = false;

      // Cleared first so that no early return can hand a path back to the caller.
      callaza_a_sOutputFile = "";
      // Declared outside the try block so that the catch block can close the writer if the failure
      // came after the file was opened.
      StreamWriter callaza_l_sw = null;

      // The caller's extension is replaced, so this layout always writes .CFD. The same value is
      // used for the file name lookup and for the delete in the catch block.
      callaza_a_sExt = ".CFD";

      String callaza_l_sSQLCommand;

      try
      {
        int callaza_l_iNum = 0;
        String callaza_l_sLine, callaza_l_sData;

        DataTable callaza_l_dtResults = new DataTable();

        // The two branches differ only in the Grouped flag, "1" or "0". The series text is
        // inserted into the query as it stands.
        if (callaza_a_bGroupPayments)
        {
          callaza_l_sSQLCommand = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
          callaza_l_sSQLCommand = callaza_l_sSQLCommand.Replace("callaza_parameter(Grouped)", "1");
          callaza_l_dtResults = CALLAZA_m_GetDataTable(callaza_l_sSQLCommand);
        }
        else
        {
          callaza_l_sSQLCommand = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
          callaza_l_sSQLCommand = callaza_l_sSQLCommand.Replace("callaza_parameter(Grouped)", "0");
          callaza_l_dtResults = CALLAZA_m_GetDataTable(callaza_l_sSQLCommand);
        }

        // The query reports failure as exactly one row with one column named ERR. Any other shape,
        // including zero rows, is treated as payment data.
        if (callaza_l_dtResults != null && callaza_l_dtResults.Rows.Count == 1 && callaza_l_dtResults.Columns.Count == 1 && callaza_l_dtResults.Columns[0].ColumnName == "ERR")
        {
          String callaza_l_sErrMsgLong = callaza_l_dtResults.Rows[0][0].ToString();
          // The raw error text is used as a key for a language lookup, and each %par1% in the
          // result becomes a line break before the message box shows it.
          callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_sErrMsgLong);
          callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

          // This path returns before any file is created, and the series delete command in the
          // catch block does not run.
          CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");

          return callaza_l_bReturnCode;
        }

        // The generated name replaces callaza_a_sFileName through the out parameter, so every
        // later path, including the one rebuilt in the catch block, uses the new name.
        if (!CALLAZA_m_GetNextFileNameDB(
        callaza_a_sStrOut,
        callaza_a_sPathOut,
        callaza_a_sFileName,
        callaza_a_sExt,
        callaza_a_iLength,
        callaza_a_sSeries,
        out callaza_a_sFileName
        ))
        {
          return callaza_l_bReturnCode;
        }

        // Takes the last callaza_a_iLength characters of the generated name. If the name is
        // shorter than that, Substring throws and control goes to the catch block while the writer
        // is still null.
        String callaza_l_sSuffix = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);

        // Code page 852 is used, and false truncates any existing file of the same name. Each
        // record also passes through CALLAZA_m_PrekodujRetazec before it is written.
        callaza_l_sw = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, System.Text.Encoding.GetEncoding(852));
        // Set only after the writer has opened the file, so a failure to open leaves the output
        // path empty.
        callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

        //cislo banky
        Hashtable callaza_l_htBankInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);

        // Running total of all row amounts, written in the S1 trailer.
        decimal callaza_m_CelkemCastka = 0;
        string callaza_l_sCompAddrLine1, callaza_l_sCompAddrLine2, callaza_l_sCompAddrLine3;

        CALLAZA_m_GetCompanyAddresses(out callaza_l_sCompAddrLine1, out callaza_l_sCompAddrLine2, out callaza_l_sCompAddrLine3, false);
        // Each address line is uppercased, forced to 35 characters and trimmed, so it holds at
        // most 35 characters with no trailing blanks. For example, "Main street 1" becomes "MAIN
        // STREET 1". An empty line stays empty and is skipped below.
        callaza_l_sCompAddrLine1 = callaza_l_sCompAddrLine1.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();
        callaza_l_sCompAddrLine2 = callaza_l_sCompAddrLine2.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();
        callaza_l_sCompAddrLine3 = callaza_l_sCompAddrLine3.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();


        // Each result row becomes one payment block. With zero rows the file still gets the S1 and
        // S3 trailer, with a count and total of zero.
        foreach (DataRow callaza_l_dr in callaza_l_dtResults.Rows)
        {
          // Incremented before use, so HD order numbers start at 1 and the final value equals the
          // row count written in S1.
          callaza_l_iNum++;

          callaza_m_CelkemCastka += CALLAZA_m_ParseDecimal(callaza_l_dr["Amount"].ToString());
          // Hashtable lookups return null for a missing key. A missing BNBU or acctname entry
          // therefore makes ToString throw below, which aborts the whole file through the catch
          // block.
          Hashtable callaza_l_htBPInfo = CALLAZA_m_GetBPInfo(callaza_l_dr["CardCode"].ToString());
          Hashtable callaza_l_htBPBankInfo = CALLAZA_m_GetBPBankInfo(callaza_l_dr);


          callaza_l_sLine = "HD:";
          //Record type
          callaza_l_sData = "11 ";
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData;
          //Payment date (YY MM DD)
          callaza_l_sData = callaza_l_dr["DueDate"].ToString().Substring(2);
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData + " ";
          //Own bank identification number (max.4 digits) - official designation of the bank, with which we make payments through the bank and where we have an account contract.
          //Bank identification number from our bank account in the company data.
          callaza_l_sData = callaza_l_htBankInfo["bankcode"].ToString().PadLeft(4, '0').Substring(0, 4);
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData + " ";
          //Payment order number
          callaza_l_sData = callaza_l_iNum.ToString();
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData + " ";
          //Recipients;s bank identification number (max.4 digits) 
          callaza_l_sData = CALLAZA_m_GetPureBankCode(callaza_l_dr["BankCode"].ToString()).PadLeft(4, '0').Substring(0, 4);
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData;

          callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

          callaza_l_sLine = "KC:";
          //Record type
          callaza_l_sData = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_dr["Amount"].ToString()), 2, false).Replace(".", "");
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData + " ";
          callaza_l_sData = "000000";
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData + " ";
          // Padding to three before cutting keeps Substring from throwing on short codes, so "eu"
          // becomes "EU ".
          callaza_l_sData = callaza_l_dr["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3).ToUpper();
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData;

          callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

          callaza_l_sLine = "UD:";
          //Record type

          callaza_l_sData = CALLAZA_m_GetPrefixOnlyFromAccount(callaza_l_htBankInfo["account"].ToString());
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData + " ";
          callaza_l_sData = CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_htBankInfo["account"].ToString());
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData + " ";

          callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));


          callaza_l_sLine = "DI:";
          // The company name is fetched into the shared callaza_l_sData buffer through ref, so the
          // order of this call matters. In the second format the same pattern overwrites the
          // buffer after UD's account part has already been added to the line.
          CALLAZA_m_GetAdminInfo("CompanyName", ref callaza_l_sData);
          // The company name is uppercased, cut to 35 characters and trimmed.
          callaza_l_sData = callaza_l_sData.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData;

          callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

          // Continuation lines under DI carry no tag, only three leading spaces, and are written
          // only for non-empty address lines.
          if (callaza_l_sCompAddrLine1 != "")
          {
            callaza_l_sLine = "   " + callaza_l_sCompAddrLine1;
            callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));
          }
          if (callaza_l_sCompAddrLine2 != "")
          {
            callaza_l_sLine = "   " + callaza_l_sCompAddrLine2;
            callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));
          }
          if (callaza_l_sCompAddrLine3 != "")
          {
            callaza_l_sLine = "   " + callaza_l_sCompAddrLine3;
            callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));
          }

          callaza_l_sLine = "UK:";
          // Same split as in UD, applied here to the recipient account from the row.
          callaza_l_sData = CALLAZA_m_GetPrefixOnlyFromAccount(callaza_l_dr["Account"].ToString());
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData + " ";
          callaza_l_sData = CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_dr["Account"].ToString());
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData + " ";

          callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

          callaza_l_sLine = "AK:";
          //Record type
          callaza_l_sData = callaza_l_dr["SpecSym"].ToString();
          // An all-zero ten-digit specific symbol is shortened to "0". Any other value, including
          // an empty one, is written unchanged.
          callaza_l_sData = (callaza_l_sData == "0000000000" ? "0" : callaza_l_sData);
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData;

          callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

          callaza_l_sLine = "KI:";
          //Record type

          if (callaza_l_htBPInfo["BNBU"].ToString().ToUpper() == "Y")
          {
            callaza_l_sData = callaza_l_htBPBankInfo["acctname"].ToString().ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();
          }
          else
          {
            callaza_l_sData = callaza_l_dr["CardName"].ToString().ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();
          }
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData;

          callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));


          callaza_l_sLine = "EC:";
          //Record type
          callaza_l_sData = callaza_l_dr["ConsSym"].ToString();
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData;

          callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));


          callaza_l_sLine = "ZK:";
          //Record type

          if (callaza_l_dr["Avizo"].ToString() != "")
          {
            callaza_l_sData = callaza_l_dr["Avizo"].ToString();
          }
          else
          {
            callaza_l_sData = callaza_l_dr["VarSym"].ToString();
          }
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData;

          callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

          callaza_l_sLine = "AV:";
          //Record type
          callaza_l_sData = callaza_l_dr["Pozn"].ToString();
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData;

          callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));
        }

        callaza_l_sLine = "S1:";
        //Record type
        callaza_l_sData = callaza_l_iNum.ToString().PadLeft(9, '0').Substring(0, 9);
        callaza_l_sLine = callaza_l_sLine + callaza_l_sData + " ";
        callaza_l_sData = CALLAZA_m_TransformNumberToString(callaza_m_CelkemCastka, 2, false).Replace(".", "");
        callaza_l_sLine = callaza_l_sLine + callaza_l_sData;

        callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

        callaza_l_sLine = "S3:";
        //Record type
        callaza_l_sData = "0".PadLeft(9, '0').Substring(0, 9);
        callaza_l_sLine = callaza_l_sLine + callaza_l_sData + " ";
        callaza_l_sData = "000";
        callaza_l_sLine = callaza_l_sLine + callaza_l_sData;

        callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));


        // The writer is flushed and closed before the attributes change, so the read-only flag is
        // applied to the finished file.
        callaza_l_sw.Flush();
        callaza_l_sw.Close();

        // SetAttributes replaces the file's attributes with exactly ReadOnly and Archive.
        File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);

        // Reached only after every record was written. Any exception above skips this line and
        // leaves the result false.
        callaza_l_bReturnCode = true;

      }

      catch (Exception e)
      {
        // Cleanup problems are swallowed so that the original exception message is the one shown.
        // The path is rebuilt here because callaza_a_sOutputFile may not have been set yet.
        if (callaza_l_sw != null)
        {
          try
          {
            callaza_l_sw.Close();

            callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
            File.Delete(callaza_a_sOutputFile);
          }
          catch { }
        }
        try
        {
          // The series delete command runs only for a non-empty series. Its own failure is ignored
          // so that the message box still appears.
          if (callaza_a_sSeries != "")
          {
            callaza_l_sSQLCommand = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
            CALLAZA_m_ExecSQLCommand(callaza_l_sSQLCommand);
          }
        }
        catch { }
        // After the message, the method falls through and returns false.
        CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");

      }

      return callaza_l_bReturnCode;
    }

    /// <summary>
    /// Builds the .SKI layout with the same query, error convention, naming, read-only marking and
    /// cleanup as the .CFD method. Here more fields have fixed widths: account numbers, symbols,
    /// names and the note are padded or cut to set lengths. UD also carries the company name, and
    /// extra AD and ZD records are written. It returns true, with the full path in
    /// callaza_a_sOutputFile, only when the file was completely written.
    /// </summary>
    private bool CALLAZA_m_CreateFile_MC3_2SK_T(String callaza_a_sStrOut, String callaza_a_sPathOut, String callaza_a_sFileName, String callaza_a_sExt, int callaza_a_iLength, String callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, String callaza_a_sSeries, out String callaza_a_sOutputFile)
    {
      bool callaza_l_bReturnCode = false;

      callaza_a_sOutputFile = "";
      StreamWriter callaza_l_sw = null;

      // Always .SKI, regardless of the extension the caller passed.
      callaza_a_sExt = ".SKI";

      String callaza_l_sSQLCommand;

      try
      {
        int callaza_l_iNum = 0;
        String callaza_l_sLine, callaza_l_sData;

        DataTable callaza_l_dtResults = new DataTable();

        if (callaza_a_bGroupPayments)
        {
          callaza_l_sSQLCommand = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
          callaza_l_sSQLCommand = callaza_l_sSQLCommand.Replace("callaza_parameter(Grouped)", "1");
          callaza_l_dtResults = CALLAZA_m_GetDataTable(callaza_l_sSQLCommand);
        }
        else
        {
          callaza_l_sSQLCommand = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
          callaza_l_sSQLCommand = callaza_l_sSQLCommand.Replace("callaza_parameter(Grouped)", "0");
          callaza_l_dtResults = CALLAZA_m_GetDataTable(callaza_l_sSQLCommand);

        }

        if (callaza_l_dtResults != null && callaza_l_dtResults.Rows.Count == 1 && callaza_l_dtResults.Columns.Count == 1 && callaza_l_dtResults.Columns[0].ColumnName == "ERR")
        {
          String callaza_l_sErrMsgLong = callaza_l_dtResults.Rows[0][0].ToString();
          callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_sErrMsgLong);
          callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

          CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");

          return callaza_l_bReturnCode;
        }

        if (!CALLAZA_m_GetNextFileNameDB(
        callaza_a_sStrOut,
        callaza_a_sPathOut,
        callaza_a_sFileName,
        callaza_a_sExt,
        callaza_a_iLength,
        callaza_a_sSeries,
        out callaza_a_sFileName
        ))
        {
          return callaza_l_bReturnCode;
        }

        String callaza_l_sSuffix = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);

        callaza_l_sw = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, System.Text.Encoding.GetEncoding(852));
        callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

        //cislo banky
        Hashtable callaza_l_htBankInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);

        decimal callaza_m_CelkemCastka = 0;
        string callaza_l_sCompAddrLine1, callaza_l_sCompAddrLine2, callaza_l_sCompAddrLine3;

        CALLAZA_m_GetCompanyAddresses(out callaza_l_sCompAddrLine1, out callaza_l_sCompAddrLine2, out callaza_l_sCompAddrLine3, false);
        // Unlike in the .CFD layout these lines are not trimmed, so each is uppercased and exactly
        // 35 characters long, padded with blanks.
        callaza_l_sCompAddrLine1 = callaza_l_sCompAddrLine1.ToUpper().PadRight(35, ' ').Substring(0, 35);
        callaza_l_sCompAddrLine2 = callaza_l_sCompAddrLine2.ToUpper().PadRight(35, ' ').Substring(0, 35);
        callaza_l_sCompAddrLine3 = callaza_l_sCompAddrLine3.ToUpper().PadRight(35, ' ').Substring(0, 35);

        // Each row yields HD, KC, UD, AD, DI with its address lines, then UK, AK, KI, EC, ZD, ZK
        // and AV, in that order.
        foreach (DataRow callaza_l_dr in callaza_l_dtResults.Rows)
        {
          callaza_l_iNum++;

          callaza_m_CelkemCastka += CALLAZA_m_ParseDecimal(callaza_l_dr["Amount"].ToString());
          Hashtable callaza_l_htBPInfo = CALLAZA_m_GetBPInfo(callaza_l_dr["CardCode"].ToString());
          Hashtable callaza_l_htBPBankInfo = CALLAZA_m_GetBPBankInfo(callaza_l_dr);


          callaza_l_sLine = "HD:";
          //Record type
          callaza_l_sData = "11 ";
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData;
          //Payment date (YY MM DD)
          callaza_l_sData = callaza_l_dr["DueDate"].ToString().Substring(2);
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData + " ";
          //Own bank identification number (max.4 digits) - official designation of the bank, with which we make payments through the bank and where we have an account contract.
          //Bank identification number from our bank account in the company data.
          callaza_l_sData = callaza_l_htBankInfo["bankcode"].ToString().PadLeft(4, '0').Substring(0, 4);
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData + " ";
          //Payment order number
          callaza_l_sData = callaza_l_iNum.ToString();
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData + " ";
          //Recipients;s bank identification number (max.4 digits) 
          callaza_l_sData = CALLAZA_m_GetPureBankCode(callaza_l_dr["BankCode"].ToString()).PadLeft(4, '0').Substring(0, 4);
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData;

          callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

          callaza_l_sLine = "KC:";
          //Record type
          callaza_l_sData = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_dr["Amount"].ToString()), 2, false).Replace(".", "");
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData + " ";
          callaza_l_sData = "000000";
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData + " ";
          callaza_l_sData = callaza_l_dr["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3).ToUpper();
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData;

          callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

          callaza_l_sLine = "UD:";

          callaza_l_sData = CALLAZA_m_GetPrefixOnlyFromAccount(callaza_l_htBankInfo["account"].ToString());
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData + " ";
          // The own account number is zero-padded or cut to ten characters, so "123456" becomes
          // "0000123456".
          callaza_l_sData = CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_htBankInfo["account"].ToString()).PadLeft(10, '0').Substring(0, 10);
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData + " ";
          // The company name is read into the shared buffer after the account part was already
          // appended. It is then fixed at 20 characters without uppercasing, so longer names are
          // cut.
          CALLAZA_m_GetAdminInfo("CompanyName", ref callaza_l_sData);
          callaza_l_sData = callaza_l_sData.PadRight(20, ' ').Substring(0, 20);
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData;

          callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));


          // AD applies the same specific symbol rule as AK, so both records carry the same value.
          callaza_l_sLine = "AD:";
          //Record type
          callaza_l_sData = callaza_l_dr["SpecSym"].ToString();
          callaza_l_sData = (callaza_l_sData == "0000000000" ? "0" : callaza_l_sData);
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData;

          callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

          callaza_l_sLine = "DI:";
          //Record type
          CALLAZA_m_GetAdminInfo("CompanyName", ref callaza_l_sData);
          // Fixed at 35 characters and not trimmed, so trailing blanks are written.
          callaza_l_sData = callaza_l_sData.ToUpper().PadRight(35, ' ').Substring(0, 35);
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData;

          callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

          if (callaza_l_sCompAddrLine1 != "")
          {
            callaza_l_sLine = "   " + callaza_l_sCompAddrLine1;
            callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));
          }
          if (callaza_l_sCompAddrLine2 != "")
          {
            callaza_l_sLine = "   " + callaza_l_sCompAddrLine2;
            callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));
          }
          if (callaza_l_sCompAddrLine3 != "")
          {
            callaza_l_sLine = "   " + callaza_l_sCompAddrLine3;
            callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));
          }
          callaza_l_sLine = "UK:";
          callaza_l_sData = CALLAZA_m_GetPrefixOnlyFromAccount(callaza_l_dr["Account"].ToString());
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData + " ";
          //acctnumber
          callaza_l_sData = CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_dr["Account"].ToString());
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData + " ";
          //acctholdername
          if (callaza_l_htBPInfo["BNBU"].ToString().ToUpper() == "Y")
          {
            callaza_l_sData = callaza_l_htBPBankInfo["acctname"].ToString().PadRight(20, ' ');
          }
          else
          {
            callaza_l_sData = "".PadRight(20, ' ');
          }
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData;

          callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

          callaza_l_sLine = "AK:";
          //Record type
          callaza_l_sData = callaza_l_dr["SpecSym"].ToString();
          callaza_l_sData = (callaza_l_sData == "0000000000" ? "0" : callaza_l_sData);
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData;

          callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));



          callaza_l_sLine = "KI:";
          //Record type

          if (callaza_l_htBPInfo["BNBU"].ToString().ToUpper() == "Y")
          {
            // Same choice as in the .CFD layout, but the 35-character field keeps its trailing
            // blanks.
            callaza_l_sData = callaza_l_htBPBankInfo["acctname"].ToString().ToUpper().PadRight(35, ' ').Substring(0, 35);
          }
          else
          {
            callaza_l_sData = callaza_l_dr["CardName"].ToString().ToUpper().PadRight(35, ' ').Substring(0, 35);
          }
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData;

          callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));


          callaza_l_sLine = "EC:";
          //Record type
          callaza_l_sData = callaza_l_dr["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData;

          callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));



          callaza_l_sLine = "ZD:";
          //Record type

          if (callaza_l_dr["Avizo"].ToString() != "")
          {
            callaza_l_sData = callaza_l_dr["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
          }
          else
          {
            callaza_l_sData = callaza_l_dr["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
          }
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData;

          callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

          callaza_l_sLine = "ZK:";
          //Record type
          if (callaza_l_dr["Avizo"].ToString() != "")
          {
            callaza_l_sData = callaza_l_dr["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
          }
          else
          {
            callaza_l_sData = callaza_l_dr["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
          }
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData;

          callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

          callaza_l_sLine = "AV:";
          //Record type
          callaza_l_sData = callaza_l_dr["Pozn"].ToString().PadRight(35, ' ').Substring(0, 35);
          callaza_l_sLine = callaza_l_sLine + callaza_l_sData;

          callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));



        }


        // The trailer is built the same way as in the .CFD layout: a nine-digit count followed by
        // the total in hundredths.
        callaza_l_sLine = "S1:";
        //Record type
        callaza_l_sData = callaza_l_iNum.ToString().PadLeft(9, '0').Substring(0, 9);
        callaza_l_sLine = callaza_l_sLine + callaza_l_sData + " ";
        callaza_l_sData = CALLAZA_m_TransformNumberToString(callaza_m_CelkemCastka, 2, false).Replace(".", "");
        callaza_l_sLine = callaza_l_sLine + callaza_l_sData;

        callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));

        callaza_l_sLine = "S3:";
        //Record type
        callaza_l_sData = "0".PadLeft(9, '0').Substring(0, 9);
        callaza_l_sLine = callaza_l_sLine + callaza_l_sData + " ";
        callaza_l_sData = "000";
        callaza_l_sLine = callaza_l_sLine + callaza_l_sData;

        callaza_l_sw.WriteLine(CALLAZA_m_PrekodujRetazec(callaza_l_sLine, "", false));


        callaza_l_sw.Flush();
        callaza_l_sw.Close();

        File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);

        callaza_l_bReturnCode = true;

      }

      catch (Exception e)
      {
        // As in the .CFD method, the writer exists only if the failure came after the file was
        // opened, and only then is the partial file deleted.
        if (callaza_l_sw != null)
        {
          try
          {
            callaza_l_sw.Close();

            callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
            File.Delete(callaza_a_sOutputFile);
          }
          catch { }
        }
        try
        {
          if (callaza_a_sSeries != "")
          {
            callaza_l_sSQLCommand = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
            CALLAZA_m_ExecSQLCommand(callaza_l_sSQLCommand);
          }
        }
        catch { }
        CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");

      }

      return callaza_l_bReturnCode;
    }
  }
}
