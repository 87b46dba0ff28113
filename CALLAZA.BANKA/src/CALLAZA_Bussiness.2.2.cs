/*
 * Writes bank payment export files for one payment series, in two layouts: a tagged block per
 * payment and a comma-separated line per payment. Both methods run the same series query with a
 * grouped flag and stop with a message if the query returns an ERR row. They then take a file name
 * from the database, write one record per returned row using the company bank data and each
 * partner's data, and set the finished file to Archive and ReadOnly. If anything throws, they
 * delete the partial file, run a delete query for the series and show the exception text.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using CALLAZA.Base;
using SAPbouiCOM;

namespace CALLAZA.BANKA
{
	/// <summary>
	/// Derives from the CALLAZA.Base class of the same name; the query strings, data helpers,
	/// callaza_i_sErrMsg and CALLAZA_p_SboApplication used below are not declared in this body.
	/// </summary>
	public class CALLAZA_Bussiness : Base.Bussiness.CALLAZA_Bussiness
	{
		/// <summary>
		/// Writes the series as tagged text: each payment is a block opened by "###" and closed by
		/// "$$$", with tags 01 to 47 in fixed order, one "NN:value" per line. Returns true only
		/// when the file was written and closed; on false, callaza_a_sOutputFile is "" after an
		/// early return, or the path of the deleted partial file after an exception.
		/// </summary>
		private bool CALLAZA_m_CreateFile_Derby_Z(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
		{
			bool callaza_f_bRet = false;
			// The out value is set first so the early returns for an ERR row or a failed file-name
			// lookup hand back "" rather than a path.
			callaza_a_sOutputFile = "";
			StreamWriter callaza_f_swOutput = null;
			try
			{
				int callaza_f_iCounter = 0;
				DataTable callaza_f_dtData2 = new DataTable();
				string callaza_f_sNewLine = "\r\n";
				DataTable callaza_f_dtData = new DataTable();
				string callaza_f_sSQuery;
				if (callaza_a_bGroupPayments)
				{
					// Single quotes in the series are doubled before it is placed in the SQL text.
					// The two branches differ only in the "1" or "0" put in place of the grouped
					// placeholder.
					callaza_f_sSQuery = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries?.Replace("'", "''"));
					callaza_f_sSQuery = callaza_f_sSQuery.Replace("callaza_parameter(Grouped)", "1");
					callaza_f_dtData = CALLAZA_m_GetDataTable(callaza_f_sSQuery);
				}
				else
				{
					callaza_f_sSQuery = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries?.Replace("'", "''"));
					callaza_f_sSQuery = callaza_f_sSQuery.Replace("callaza_parameter(Grouped)", "0");
					callaza_f_dtData = CALLAZA_m_GetDataTable(callaza_f_sSQuery);
				}
				// The query reports a failure as exactly one row and one column named ERR. That
				// cell is passed with the add-on code and "CALLAZA_SP" to get the message text,
				// and "%par1%" in it becomes a line break. This return skips the catch cleanup, so
				// no file exists yet and the series delete query is not run.
				if (callaza_f_dtData != null && callaza_f_dtData.Rows.Count == 1 && callaza_f_dtData.Columns.Count == 1 && callaza_f_dtData.Columns[0].ColumnName == "ERR")
				{
					string callaza_f_sTempValue = callaza_f_dtData.Rows[0][0].ToString();
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_f_sTempValue);
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_f_sNewLine);
					CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
					return callaza_f_bRet;
				}
				// The generated name replaces callaza_a_sFileName, so every later path, including
				// the one deleted in the catch, uses the new name. On false the method returns
				// without a message of its own.
				if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
				{
					return callaza_f_bRet;
				}
				_ = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
				// append: false overwrites any existing file at the path. With ASCII encoding, any
				// character outside ASCII, such as an accented letter in a name, is written as
				// "?".
				callaza_f_swOutput = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, append: false, System.Text.Encoding.ASCII);
				callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
				// The company bank data is read once for the payment method and shared by every
				// record. Its "account" entry feeds tags 04 and 05.
				Hashtable callaza_f_htBankInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);
				foreach (DataRow callaza_f_dtwRow in callaza_f_dtData.Rows)
				{
					callaza_f_iCounter++;
					// Partner master data is looked up by CardCode, and the partner bank data is
					// built from the whole row. A key missing from either Hashtable yields null,
					// and calling ToString on it throws into the catch cleanup.
					Hashtable callaza_f_htBPInfo2 = CALLAZA_m_GetBPInfo(callaza_f_dtwRow["CardCode"].ToString());
					Hashtable callaza_f_htBPBankInfo2 = CALLAZA_m_GetBPBankInfo(callaza_f_dtwRow);
					string callaza_f_sTemp = "###";
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					callaza_f_sTemp = "01:" + "356";
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					callaza_f_sTemp = "02:" + "www";
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag03 = "03:";
					// The record reference is the current date string without its first two
					// characters, followed by the 1-based row counter padded to four digits, so
					// the 7th row ends in "0007". Counters above 9999 add a fifth digit, because
					// PadLeft never shortens.
					string callaza_f_sValue = CALLAZA_m_GetCurrentDateForSQL(false).Substring(2) + callaza_f_iCounter.ToString().PadLeft(4, '0');
					callaza_f_sTemp = callaza_f_sTag03 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag04 = "04:";
					// PadLeft then Substring fixes the width at exactly 6 characters: "1234"
					// becomes "001234", and a longer prefix keeps its first 6. Tag 05 does the
					// same with 10 characters for the account part.
					callaza_f_sValue = CALLAZA_m_GetPrefixOnlyFromAccount(callaza_f_htBankInfo["account"].ToString()).PadLeft(6, '0').Substring(0, 6);
					callaza_f_sTemp = callaza_f_sTag04 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag05 = "05:";
					callaza_f_sValue = CALLAZA_m_GetAccountOnlyFromAccount(callaza_f_htBankInfo["account"].ToString()).PadLeft(10, '0').Substring(0, 10);
					callaza_f_sTemp = callaza_f_sTag05 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag06 = "06:";
					// The amount is multiplied by 100m, so a parsed 12.34 becomes 1234.00. It is
					// then formatted with 0 decimals and read back as an integer, so the tag holds
					// a whole number of hundredths with no separator.
					callaza_f_sValue = CALLAZA_m_ParseInt(CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_f_dtwRow["Amount"].ToString()) * 100m, 0)).ToString();
					callaza_f_sTemp = callaza_f_sTag06 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag07 = "07:";
					callaza_f_sValue = callaza_f_dtwRow["DocCur"].ToString();
					callaza_f_sTemp = callaza_f_sTag07 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag08 = "08:";
					callaza_f_sValue = callaza_f_dtwRow["Charges"].ToString();
					callaza_f_sTemp = callaza_f_sTag08 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag09 = "09:";
					callaza_f_sValue = "";
					callaza_f_sTemp = callaza_f_sTag09 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					callaza_f_sTemp = "10:" + "1";
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag11 = "11:";
					// This PadRight, Substring and Trim pattern caps a value at 35 characters and
					// strips surrounding spaces: "Acme" stays "Acme", a 40-character name keeps
					// its first 35, and an empty value writes only the tag.
					callaza_f_sValue = callaza_f_htBPBankInfo2["name"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					callaza_f_sTemp = callaza_f_sTag11 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag12 = "12:";
					callaza_f_sValue = callaza_f_htBPBankInfo2["swift"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					callaza_f_sTemp = callaza_f_sTag12 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag13 = "13:";
					callaza_f_sValue = callaza_f_htBPBankInfo2["countrycode"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					callaza_f_sTemp = callaza_f_sTag13 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag14 = "14:";
					callaza_f_sValue = callaza_f_htBPBankInfo2["city"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					callaza_f_sTemp = callaza_f_sTag14 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag15 = "15:";
					// Unlike tag 13, the country code here is exactly two characters and not
					// trimmed, so a one-character value is written with a trailing space.
					callaza_f_sValue = callaza_f_htBPBankInfo2["countrycode"].ToString().PadRight(2, ' ').Substring(0, 2);
					callaza_f_sTemp = callaza_f_sTag15 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					callaza_f_sTemp = "16:";
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag17 = "17:";
					callaza_f_sValue = callaza_f_dtwRow["CardName"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					callaza_f_sTemp = callaza_f_sTag17 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag18 = "18:";
					callaza_f_sValue = callaza_f_htBPInfo2["street"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					callaza_f_sTemp = callaza_f_sTag18 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag19 = "19:";
					callaza_f_sValue = callaza_f_htBPInfo2["city"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					callaza_f_sTemp = callaza_f_sTag19 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag20 = "20:";
					callaza_f_sValue = callaza_f_htBPInfo2["countrycode"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					callaza_f_sTemp = callaza_f_sTag20 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag21 = "21:";
					// Spaces are removed before the 34-character cap, so an IBAN typed in groups
					// of four counts only its real characters toward the limit.
					callaza_f_sValue = callaza_f_dtwRow["IBAN"].ToString().Replace(" ", "")
						.PadRight(34, ' ')
						.Substring(0, 34)
						.Trim();
					callaza_f_sTemp = callaza_f_sTag21 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag22 = "22:";
					// A non-empty value is left-padded to four digits and characters 2 to 4 are
					// kept: "8" becomes "008", "308" stays "308", and "1234" becomes "234". DBNull
					// gives an empty string and takes the "120" branch.
					if (callaza_f_dtwRow["ConsSym"].ToString() != "")
					{
						callaza_f_sValue = callaza_f_dtwRow["ConsSym"].ToString().PadLeft(4, '0').Substring(1, 3);
					}
					else
					{
						callaza_f_sValue = "120";
					}
					callaza_f_sTemp = callaza_f_sTag22 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag23 = "23:";
					// The phone number is read into callaza_f_sValue, which still holds the previous field's
					// value, so that value is what is written if the lookup leaves it unchanged.
					CALLAZA_m_GetAdminInfo("PhoneNumber1", ref callaza_f_sValue);
					// Whatever the admin lookup leaves in the value is capped at 30 characters and
					// trimmed.
					callaza_f_sValue = callaza_f_sValue.PadRight(30, ' ').Substring(0, 30).Trim();
					callaza_f_sTemp = callaza_f_sTag23 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					callaza_f_sTemp = "24:";
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag25 = "25:";
					// Concatenating a null "id" entry gives just "ID/", so a missing id still
					// writes the prefix.
					callaza_f_sValue = ("ID/" + callaza_f_htBPInfo2["id"]).PadRight(35, ' ').Substring(0, 35)
						.Trim();
					callaza_f_sTemp = callaza_f_sTag25 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag26 = "26:";
					// Avizo takes priority over VarSym, and both are written with the "VS/"
					// prefix. VarSym is used whenever Avizo is empty or DBNull.
					if (callaza_f_dtwRow["Avizo"].ToString() != "")
					{
						callaza_f_sValue = ("VS/" + callaza_f_dtwRow["Avizo"]).PadRight(35, ' ').Substring(0, 35)
							.Trim();
					}
					else
					{
						callaza_f_sValue = ("VS/" + callaza_f_dtwRow["VarSym"]).PadRight(35, ' ').Substring(0, 35)
							.Trim();
					}
					callaza_f_sTemp = callaza_f_sTag26 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag27 = "27:";
					callaza_f_sValue = ("SS/" + callaza_f_dtwRow["SpecSym"]).PadRight(35, ' ').Substring(0, 35)
						.Trim();
					callaza_f_sTemp = callaza_f_sTag27 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag28 = "28:";
					callaza_f_sValue = callaza_f_dtwRow["Pozn"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					callaza_f_sTemp = callaza_f_sTag28 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag29 = "29:";
					// The due date is converted with "." as the separator argument; tag 03 uses a
					// different date source.
					callaza_f_sValue = CALLAZA_m_Date1To2(callaza_f_dtwRow["DueDate"].ToString(), ".", false);
					callaza_f_sTemp = callaza_f_sTag29 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag30 = "30:";
					callaza_f_sValue = "0";
					callaza_f_sTemp = callaza_f_sTag30 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag31 = "31:";
					callaza_f_sValue = "0";
					callaza_f_sTemp = callaza_f_sTag31 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					callaza_f_sTemp = "32:";
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					callaza_f_sTemp = "33:" + "0";
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					callaza_f_sTemp = "34:";
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					callaza_f_sTemp = "35:";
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
					string callaza_f_sTag41 = "41:";
					// Tags 41 to 44 repeat the values of tags 17 to 20, from the same row and
					// partner data.
					callaza_f_sValue = callaza_f_dtwRow["CardName"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					callaza_f_sTemp = callaza_f_sTag41 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag42 = "42:";
					callaza_f_sValue = callaza_f_htBPInfo2["street"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					callaza_f_sTemp = callaza_f_sTag42 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag43 = "43:";
					callaza_f_sValue = callaza_f_htBPInfo2["city"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					callaza_f_sTemp = callaza_f_sTag43 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag44 = "44:";
					callaza_f_sValue = callaza_f_htBPInfo2["countrycode"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					callaza_f_sTemp = callaza_f_sTag44 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					callaza_f_sTemp = "45:" + "1";
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag46 = "46:";
					callaza_f_sValue = "0";
					callaza_f_sTemp = callaza_f_sTag46 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					string callaza_f_sTag47 = "47:";
					callaza_f_sValue = "0";
					callaza_f_sTemp = callaza_f_sTag47 + callaza_f_sValue;
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
					// Each record ends with "$$$". No header or trailer lines surround the
					// records, so a query with no rows produces an empty file that is still marked
					// as written.
					callaza_f_sTemp = "$$$";
					callaza_f_swOutput.WriteLine(callaza_f_sTemp);
				}
				callaza_f_swOutput.Flush();
				callaza_f_swOutput.Close();
				// The writer is closed before the attributes change. SetAttributes replaces the
				// file's attributes with exactly Archive and ReadOnly.
				File.SetAttributes(callaza_a_sOutputFile, FileAttributes.Archive | FileAttributes.ReadOnly);
				callaza_f_bRet = true;
			}
			catch (Exception ex)
			{
				// Cleanup runs only if the writer was opened. Close and delete errors are
				// swallowed so the series cleanup and the message still happen.
				if (callaza_f_swOutput != null)
				{
					try
					{
						callaza_f_swOutput.Close();
						// The out value is set to the deleted file's path as part of this call, so
						// the caller gets that path together with false.
						File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
					}
					catch
					{
					}
				}
				try
				{
					// The series delete query runs for any failure inside the try block, including
					// ones thrown before the file was created, but is skipped for an empty series.
					if (callaza_a_sSeries != "")
					{
						string callaza_f_sSQuery = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries?.Replace("'", "''"));
						CALLAZA_m_ExecSQLCommand(callaza_f_sSQuery);
					}
				}
				catch
				{
				}
				// The user sees the raw exception message, and the method returns false.
				CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
			return callaza_f_bRet;
		}

		/// <summary>
		/// Writes the same series as one comma-separated line per payment, each field wrapped in
		/// double quotes except the symbol, country, charge, fixed "1" and due-date fields. It
		/// shares the query, error handling, file naming and cleanup of the tagged export above,
		/// and returns true only when the file is written and marked.
		/// </summary>
		private bool CALLAZA_m_CreateFile_CDF_Z(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
		{
			bool callaza_f_bRet = false;
			callaza_a_sOutputFile = "";
			StreamWriter callaza_f_swOutput = null;
			try
			{
				int callaza_f_iCounter = 0;
				string callaza_f_sApostrophe = "\"";
				string callaza_f_sDelimiter1 = ",";
				string callaza_f_sEmpty = "";
				new DataTable();
				DataTable callaza_f_dtData = new DataTable();
				string callaza_f_sNewLine = "\r\n";
				string callaza_f_sSQuery;
				if (callaza_a_bGroupPayments)
				{
					callaza_f_sSQuery = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries?.Replace("'", "''"));
					callaza_f_sSQuery = callaza_f_sSQuery.Replace("callaza_parameter(Grouped)", "1");
					callaza_f_dtData = CALLAZA_m_GetDataTable(callaza_f_sSQuery);
				}
				else
				{
					callaza_f_sSQuery = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries?.Replace("'", "''"));
					callaza_f_sSQuery = callaza_f_sSQuery.Replace("callaza_parameter(Grouped)", "0");
					callaza_f_dtData = CALLAZA_m_GetDataTable(callaza_f_sSQuery);
				}
				if (callaza_f_dtData != null && callaza_f_dtData.Rows.Count == 1 && callaza_f_dtData.Columns.Count == 1 && callaza_f_dtData.Columns[0].ColumnName == "ERR")
				{
					string callaza_f_sTempValue = callaza_f_dtData.Rows[0][0].ToString();
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_f_sTempValue);
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_f_sNewLine);
					CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
					return callaza_f_bRet;
				}
				if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
				{
					return callaza_f_bRet;
				}
				_ = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
				callaza_f_swOutput = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, append: false, System.Text.Encoding.ASCII);
				callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
				Hashtable callaza_f_htBankInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);
				foreach (DataRow callaza_f_dtwRow in callaza_f_dtData.Rows)
				{
					callaza_f_iCounter++;
					Hashtable callaza_f_htBPInfo = CALLAZA_m_GetBPInfo(callaza_f_dtwRow["CardCode"].ToString());
					Hashtable callaza_f_htBPBankInfo = CALLAZA_m_GetBPBankInfo(callaza_f_dtwRow);
					string callaza_f_sOutputLine = callaza_f_sEmpty;
					// The first field is the row's CardName, capped at 20 characters rather than
					// the 35 used elsewhere.
					callaza_f_sOutputLine = callaza_f_sOutputLine + callaza_f_sApostrophe + callaza_f_dtwRow["CardName"].ToString().PadRight(20, ' ').Substring(0, 20).Trim() + callaza_f_sApostrophe + callaza_f_sDelimiter1;
					// The partner name, street, city and country are joined by the escape
					// character U+001B into one quoted field, for example "Acme" U+001B "Main 1"
					// U+001B "Brno" U+001B "CZ". The last part has no separator after it.
					string callaza_f_sStrTemp = callaza_f_htBPInfo["name"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim() + "\u001b";
					callaza_f_sStrTemp = callaza_f_sStrTemp + callaza_f_htBPInfo["street"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim() + "\u001b";
					callaza_f_sStrTemp = callaza_f_sStrTemp + callaza_f_htBPInfo["city"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim() + "\u001b";
					callaza_f_sStrTemp += callaza_f_htBPInfo["countrycode"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					callaza_f_sOutputLine = callaza_f_sOutputLine + callaza_f_sApostrophe + callaza_f_sStrTemp + callaza_f_sApostrophe + callaza_f_sDelimiter1;
					callaza_f_sStrTemp = callaza_f_dtwRow["IBAN"].ToString().Replace(" ", "")
						.PadRight(34, ' ')
						.Substring(0, 34)
						.Trim();
					callaza_f_sOutputLine = callaza_f_sOutputLine + callaza_f_sApostrophe + callaza_f_sStrTemp + callaza_f_sApostrophe + callaza_f_sDelimiter1;
					// The partner bank address uses the same four-part U+001B layout, read from
					// the bank Hashtable instead of the partner master data.
					callaza_f_sStrTemp = callaza_f_htBPBankInfo["name"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim() + "\u001b";
					callaza_f_sStrTemp = callaza_f_sStrTemp + callaza_f_htBPBankInfo["street"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim() + "\u001b";
					callaza_f_sStrTemp = callaza_f_sStrTemp + callaza_f_htBPBankInfo["city"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim() + "\u001b";
					callaza_f_sStrTemp += callaza_f_htBPBankInfo["countrycode"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					callaza_f_sOutputLine = callaza_f_sOutputLine + callaza_f_sApostrophe + callaza_f_sStrTemp + callaza_f_sApostrophe + callaza_f_sDelimiter1;
					// The SWIFT code is capped at 11 characters, and the currency below is exactly
					// 3 characters, space-padded and not trimmed.
					callaza_f_sStrTemp = callaza_f_htBPBankInfo["swift"].ToString().PadRight(11, ' ').Substring(0, 11)
						.Trim();
					callaza_f_sOutputLine = callaza_f_sOutputLine + callaza_f_sApostrophe + callaza_f_sStrTemp + callaza_f_sApostrophe + callaza_f_sDelimiter1;
					callaza_f_sStrTemp = callaza_f_dtwRow["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3);
					callaza_f_sOutputLine = callaza_f_sOutputLine + callaza_f_sApostrophe + callaza_f_sStrTemp + callaza_f_sApostrophe + callaza_f_sDelimiter1;
					// The amount is formatted with 2 decimals and its point replaced by a comma.
					// The surrounding quotes keep that comma from being read as a field delimiter.
					callaza_f_sStrTemp = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_f_dtwRow["Amount"].ToString()), 2).Replace(".", ",");
					callaza_f_sOutputLine = callaza_f_sOutputLine + callaza_f_sApostrophe + callaza_f_sStrTemp + callaza_f_sApostrophe + callaza_f_sDelimiter1;
					// The symbol uses the same rule as tag 22 of the tagged export: characters 2
					// to 4 of the zero-padded value, or "120" when empty. Here it is written
					// without quotes.
					if (callaza_f_dtwRow["ConsSym"].ToString() != "")
					{
						callaza_f_sStrTemp = callaza_f_dtwRow["ConsSym"].ToString().PadLeft(4, '0').Substring(1, 3);
					}
					else
					{
						callaza_f_sStrTemp = "120";
					}
					callaza_f_sOutputLine = callaza_f_sOutputLine + callaza_f_sStrTemp + callaza_f_sDelimiter1;
					// The unquoted country field comes from the partner bank data, capped at 35
					// characters and trimmed.
					callaza_f_sStrTemp = callaza_f_htBPBankInfo["countrycode"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					callaza_f_sOutputLine = callaza_f_sOutputLine + callaza_f_sStrTemp + callaza_f_sDelimiter1;
					// OUR, BEN and SHA map to 1, 2 and 3. Any other value leaves the charge code
					// empty.
					callaza_f_sStrTemp = "";
					switch (callaza_f_dtwRow["Charges"].ToString())
					{
					case "OUR":
						callaza_f_sStrTemp = "1";
						break;
					case "BEN":
						callaza_f_sStrTemp = "2";
						break;
					case "SHA":
						callaza_f_sStrTemp = "3";
						break;
					}
					callaza_f_sOutputLine += callaza_f_sStrTemp + callaza_f_sDelimiter1;
					callaza_f_sStrTemp = "1";
					callaza_f_sOutputLine = callaza_f_sOutputLine + callaza_f_sStrTemp + callaza_f_sDelimiter1;
					// The company account is written in full, without the prefix and account split
					// or the width limits of tags 04 and 05.
					callaza_f_sStrTemp = callaza_f_htBankInfo["account"].ToString();
					callaza_f_sOutputLine = callaza_f_sOutputLine + callaza_f_sApostrophe + callaza_f_sStrTemp + callaza_f_sApostrophe + callaza_f_sDelimiter1;
					// The ID, VS and SS parts are each capped at 35 characters and each followed
					// by U+001B, so this field, unlike the address fields, ends with a separator.
					// Avizo takes priority over VarSym as in the tagged export.
					callaza_f_sStrTemp = ("ID: " + callaza_f_htBPInfo["id"]).PadRight(35, ' ').Substring(0, 35)
						.Trim() + "\u001b";
					if (callaza_f_dtwRow["Avizo"].ToString() != "")
					{
						callaza_f_sStrTemp = callaza_f_sStrTemp + ("VS: " + callaza_f_dtwRow["Avizo"]).PadRight(35, ' ').Substring(0, 35)
							.Trim() + "\u001b";
					}
					else
					{
						callaza_f_sStrTemp = callaza_f_sStrTemp + ("VS: " + callaza_f_dtwRow["VarSym"]).PadRight(35, ' ').Substring(0, 35)
							.Trim() + "\u001b";
					}
					callaza_f_sStrTemp = callaza_f_sStrTemp + ("SS: " + callaza_f_dtwRow["SpecSym"]).PadRight(35, ' ').Substring(0, 35)
						.Trim() + "\u001b";
					// callaza_f_sStrTemp is never null here, so this does nothing to the value.
					callaza_f_sStrTemp = (callaza_f_sStrTemp ?? "");
					callaza_f_sOutputLine = callaza_f_sOutputLine + callaza_f_sApostrophe + callaza_f_sStrTemp + callaza_f_sApostrophe + callaza_f_sDelimiter1;
					// The due date is written unquoted, followed by four empty quoted fields.
					callaza_f_sStrTemp = CALLAZA_m_Date1To2(callaza_f_dtwRow["DueDate"].ToString(), ".", false);
					callaza_f_sOutputLine = callaza_f_sOutputLine + callaza_f_sStrTemp + callaza_f_sDelimiter1;
					callaza_f_sStrTemp = "";
					callaza_f_sOutputLine = callaza_f_sOutputLine + callaza_f_sApostrophe + callaza_f_sStrTemp + callaza_f_sApostrophe + callaza_f_sDelimiter1;
					callaza_f_sStrTemp = "";
					callaza_f_sOutputLine = callaza_f_sOutputLine + callaza_f_sApostrophe + callaza_f_sStrTemp + callaza_f_sApostrophe + callaza_f_sDelimiter1;
					callaza_f_sStrTemp = "";
					callaza_f_sOutputLine = callaza_f_sOutputLine + callaza_f_sApostrophe + callaza_f_sStrTemp + callaza_f_sApostrophe + callaza_f_sDelimiter1;
					callaza_f_sStrTemp = "";
					callaza_f_sOutputLine = callaza_f_sOutputLine + callaza_f_sApostrophe + callaza_f_sStrTemp + callaza_f_sApostrophe + callaza_f_sDelimiter1;
					// The Pozn value is written untruncated here, while tag 28 of the tagged
					// export caps it at 35 characters.
					callaza_f_sStrTemp = callaza_f_dtwRow["Pozn"].ToString();
					callaza_f_sOutputLine = callaza_f_sOutputLine + callaza_f_sApostrophe + callaza_f_sStrTemp + callaza_f_sApostrophe + callaza_f_sDelimiter1;
					callaza_f_sStrTemp = "";
					// The last field is an empty quoted value with no trailing comma, so every
					// line ends in a closing quote.
					callaza_f_sOutputLine = callaza_f_sOutputLine + callaza_f_sApostrophe + callaza_f_sStrTemp + callaza_f_sApostrophe;
					callaza_f_swOutput.WriteLine(callaza_f_sOutputLine);
				}
				callaza_f_swOutput.Flush();
				callaza_f_swOutput.Close();
				// As in the tagged export, the attributes are set only after the writer is closed.
				File.SetAttributes(callaza_a_sOutputFile, FileAttributes.Archive | FileAttributes.ReadOnly);
				callaza_f_bRet = true;
			}
			catch (Exception ex)
			{
				if (callaza_f_swOutput != null)
				{
					try
					{
						callaza_f_swOutput.Close();
						string callaza_f_sFileLoc;
						// The deleted file's path is also stored in the out value, so the caller
						// receives it with a false result.
						callaza_a_sOutputFile = (callaza_f_sFileLoc = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
						File.Delete(callaza_f_sFileLoc);
					}
					catch
					{
					}
				}
				try
				{
					// As in the tagged export, the series delete query runs after any failure
					// inside the try block unless the series is empty.
					if (callaza_a_sSeries != "")
					{
						string callaza_f_sSQuery = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries?.Replace("'", "''"));
						CALLAZA_m_ExecSQLCommand(callaza_f_sSQuery);
					}
				}
				catch
				{
				}
				// The exception text is shown and false is returned.
				CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
			return callaza_f_bRet;
		}
	}
}
