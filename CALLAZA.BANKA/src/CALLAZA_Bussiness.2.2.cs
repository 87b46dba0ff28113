using System;
using System.Collections;
using System.Data;
using System.IO;
using CALLAZA.Base;
using SAPbouiCOM;

namespace CALLAZA.BANKA
{
	public class CALLAZA_Bussiness : Base.Bussiness.CALLAZA_Bussiness
	{
		private bool CALLAZA_m_CreateFile_Derby_Z(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
		{
			bool Result = false;
			callaza_a_sOutputFile = "";
			StreamWriter streamWriter = null;
			try
			{
				int num = 0;
				DataTable dataTable = new DataTable();
				string text = "\r\n";
				DataTable dataTable2 = new DataTable();
				string query;
				if (callaza_a_bGroupPayments)
				{
					// Quotes in the series are doubled before it is put into the SQL text; the
					// Grouped flag picks grouped or single payments.
					query = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries?.Replace("'", "''"));
					query = query.Replace("callaza_parameter(Grouped)", "1");
					dataTable2 = CALLAZA_m_GetDataTable(query);
				}
				else
				{
					query = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries?.Replace("'", "''"));
					query = query.Replace("callaza_parameter(Grouped)", "0");
					dataTable2 = CALLAZA_m_GetDataTable(query);
				}
				// A single-cell result in a column named ERR is an error code from the stored
				// procedure, not payment data; it is shown and nothing is written.
				if (dataTable2 != null && dataTable2.Rows.Count == 1 && dataTable2.Columns.Count == 1 && dataTable2.Columns[0].ColumnName == "ERR")
				{
					string callaza_a_sErrMsgCode = dataTable2.Rows[0][0].ToString();
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_a_sErrMsgCode);
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", text);
					CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
					return Result;
				}
				// Only after the data is read is the next file name reserved; a false return
				// leaves no file to remove.
				if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
				{
					return Result;
				}
				_ = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
				// The file is ASCII, so characters outside ASCII are written as question marks.
				streamWriter = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, append: false, System.Text.Encoding.ASCII);
				callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
				Hashtable hashtable = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);
				foreach (DataRow row in dataTable2.Rows)
				{
					num++;
					Hashtable hashtable2 = CALLAZA_m_GetBPInfo(row["CardCode"].ToString());
					Hashtable hashtable3 = CALLAZA_m_GetBPBankInfo(row);
					// Each payment is one block opened by ### and closed by $$$, holding fields 01
					// to 47 in fixed order, one per line.
					string text2 = "###";
					streamWriter.WriteLine(text2);
					text2 = "01:" + "356";
					streamWriter.WriteLine(text2);
					text2 = "02:" + "www";
					streamWriter.WriteLine(text2);
					string text3 = "03:";
					// Reference is today's SQL-form date minus its first two characters plus the
					// 1-based row counter padded to four digits; rows past 9999 give five digits,
					// since PadLeft never truncates.
					string str = CALLAZA_m_GetCurrentDateForSQL(false).Substring(2) + num.ToString().PadLeft(4, '0');
					text2 = text3 + str;
					streamWriter.WriteLine(text2);
					string text4 = "04:";
					// Account prefix is padded to six digits and cut to six; account number below
					// is padded and cut to ten, so a longer value loses its right end.
					str = CALLAZA_m_GetPrefixOnlyFromAccount(hashtable["account"].ToString()).PadLeft(6, '0').Substring(0, 6);
					text2 = text4 + str;
					streamWriter.WriteLine(text2);
					string text5 = "05:";
					str = CALLAZA_m_GetAccountOnlyFromAccount(hashtable["account"].ToString()).PadLeft(10, '0').Substring(0, 10);
					text2 = text5 + str;
					streamWriter.WriteLine(text2);
					string text6 = "06:";
					// Amount goes out in minor units with no separator: 1234.5 times 100 is
					// 123450, rounded to zero decimals, then parsed back to an integer so no
					// fraction or separator survives.
					str = CALLAZA_m_ParseInt(CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(row["Amount"].ToString()) * 100m, 0)).ToString();
					text2 = text6 + str;
					streamWriter.WriteLine(text2);
					string text7 = "07:";
					str = row["DocCur"].ToString();
					text2 = text7 + str;
					streamWriter.WriteLine(text2);
					string text8 = "08:";
					str = row["Charges"].ToString();
					text2 = text8 + str;
					streamWriter.WriteLine(text2);
					string text9 = "09:";
					str = "";
					text2 = text9 + str;
					streamWriter.WriteLine(text2);
					text2 = "10:" + "1";
					streamWriter.WriteLine(text2);
					string text10 = "11:";
					// Text fields are padded to 35 before Substring so short values cannot throw,
					// then trimmed, so the field is at most 35 characters with no trailing spaces.
					str = hashtable3["name"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					text2 = text10 + str;
					streamWriter.WriteLine(text2);
					string text11 = "12:";
					str = hashtable3["swift"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					text2 = text11 + str;
					streamWriter.WriteLine(text2);
					string text12 = "13:";
					str = hashtable3["countrycode"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					text2 = text12 + str;
					streamWriter.WriteLine(text2);
					string text13 = "14:";
					str = hashtable3["city"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					text2 = text13 + str;
					streamWriter.WriteLine(text2);
					string text14 = "15:";
					// Country code here is exactly two characters: padded with spaces when shorter
					// and cut when longer, and not trimmed.
					str = hashtable3["countrycode"].ToString().PadRight(2, ' ').Substring(0, 2);
					text2 = text14 + str;
					streamWriter.WriteLine(text2);
					text2 = "16:";
					streamWriter.WriteLine(text2);
					string text15 = "17:";
					str = row["CardName"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					text2 = text15 + str;
					streamWriter.WriteLine(text2);
					string text16 = "18:";
					str = hashtable2["street"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					text2 = text16 + str;
					streamWriter.WriteLine(text2);
					string text17 = "19:";
					str = hashtable2["city"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					text2 = text17 + str;
					streamWriter.WriteLine(text2);
					string text18 = "20:";
					str = hashtable2["countrycode"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					text2 = text18 + str;
					streamWriter.WriteLine(text2);
					string text19 = "21:";
					// Spaces are removed from the IBAN before it is limited to 34 characters.
					str = row["IBAN"].ToString().Replace(" ", "")
						.PadRight(34, ' ')
						.Substring(0, 34)
						.Trim();
					text2 = text19 + str;
					streamWriter.WriteLine(text2);
					string text20 = "22:";
					if (row["ConsSym"].ToString() != "")
					{
						// The symbol is left-padded to four digits and the last three kept: "8"
						// becomes "0008" and then "008". A symbol longer than four characters
						// keeps characters two to four, not the last three.
						str = row["ConsSym"].ToString().PadLeft(4, '0').Substring(1, 3);
					}
					else
					{
						// An empty symbol falls back to the fixed code 120.
						str = "120";
					}
					text2 = text20 + str;
					streamWriter.WriteLine(text2);
					string text21 = "23:";
					// The phone number is read into str, which still holds the previous field's
					// value, so that value is what is written if the lookup leaves it unchanged.
					CALLAZA_m_GetAdminInfo("PhoneNumber1", ref str);
					str = str.PadRight(30, ' ').Substring(0, 30).Trim();
					text2 = text21 + str;
					streamWriter.WriteLine(text2);
					text2 = "24:";
					streamWriter.WriteLine(text2);
					string text22 = "25:";
					str = ("ID/" + hashtable2["id"]).PadRight(35, ' ').Substring(0, 35)
						.Trim();
					text2 = text22 + str;
					streamWriter.WriteLine(text2);
					string text23 = "26:";
					// A non-empty Avizo takes the place of VarSym in the variable symbol field.
					if (row["Avizo"].ToString() != "")
					{
						str = ("VS/" + row["Avizo"]).PadRight(35, ' ').Substring(0, 35)
							.Trim();
					}
					else
					{
						str = ("VS/" + row["VarSym"]).PadRight(35, ' ').Substring(0, 35)
							.Trim();
					}
					text2 = text23 + str;
					streamWriter.WriteLine(text2);
					string text24 = "27:";
					str = ("SS/" + row["SpecSym"]).PadRight(35, ' ').Substring(0, 35)
						.Trim();
					text2 = text24 + str;
					streamWriter.WriteLine(text2);
					string text25 = "28:";
					str = row["Pozn"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					text2 = text25 + str;
					streamWriter.WriteLine(text2);
					string text26 = "29:";
					str = CALLAZA_m_Date1To2(row["DueDate"].ToString(), ".", false);
					text2 = text26 + str;
					streamWriter.WriteLine(text2);
					string text27 = "30:";
					str = "0";
					text2 = text27 + str;
					streamWriter.WriteLine(text2);
					string text28 = "31:";
					str = "0";
					text2 = text28 + str;
					streamWriter.WriteLine(text2);
					text2 = "32:";
					streamWriter.WriteLine(text2);
					text2 = "33:" + "0";
					streamWriter.WriteLine(text2);
					text2 = "34:";
					streamWriter.WriteLine(text2);
					text2 = "35:";
					streamWriter.WriteLine(text2);
					text2 = "36:";
					streamWriter.WriteLine(text2);
					text2 = "37:";
					streamWriter.WriteLine(text2);
					text2 = "38:" + "0";
					streamWriter.WriteLine(text2);
					text2 = "39:" + "4";
					streamWriter.WriteLine(text2);
					text2 = "40:" + "0";
					streamWriter.WriteLine(text2);
					string text29 = "41:";
					str = row["CardName"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					text2 = text29 + str;
					streamWriter.WriteLine(text2);
					string text30 = "42:";
					str = hashtable2["street"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					text2 = text30 + str;
					streamWriter.WriteLine(text2);
					string text31 = "43:";
					str = hashtable2["city"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					text2 = text31 + str;
					streamWriter.WriteLine(text2);
					string text32 = "44:";
					str = hashtable2["countrycode"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					text2 = text32 + str;
					streamWriter.WriteLine(text2);
					text2 = "45:" + "1";
					streamWriter.WriteLine(text2);
					string text33 = "46:";
					str = "0";
					text2 = text33 + str;
					streamWriter.WriteLine(text2);
					string text34 = "47:";
					str = "0";
					text2 = text34 + str;
					streamWriter.WriteLine(text2);
					text2 = "$$$";
					streamWriter.WriteLine(text2);
				}
				streamWriter.Flush();
				streamWriter.Close();
				// Read-only is set only after a full write and close.
				File.SetAttributes(callaza_a_sOutputFile, FileAttributes.Archive | FileAttributes.ReadOnly);
				Result = true;
			}
			catch (Exception ex)
			{
				// On any failure the partial file is closed and deleted and the series record
				// removed, each in its own try so one failing does not stop the other or hide the
				// first message.
				if (streamWriter != null)
				{
					try
					{
						streamWriter.Close();
						File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
					}
					catch
					{
					}
				}
				try
				{
					// A null series still runs the delete with the placeholder replaced by
					// nothing.
					if (callaza_a_sSeries != "")
					{
						string query = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries?.Replace("'", "''"));
						CALLAZA_m_ExecSQLCommand(query);
					}
				}
				catch
				{
				}
				CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
			return Result;
		}

		/// <summary>
		/// Writes one comma-separated line per payment. Text fields are quoted; the symbol,
		/// country, charge code, fixed 1 and due date are not. Parts of a multi-part field are
		/// joined by the ESC character, code 1B.
		/// </summary>
		private bool CALLAZA_m_CreateFile_CDF_Z(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
		{
			bool Result = false;
			callaza_a_sOutputFile = "";
			StreamWriter streamWriter = null;
			try
			{
				int num = 0;
				string text = "\"";
				string text2 = ",";
				string text3 = "";
				new DataTable();
				DataTable dataTable = new DataTable();
				string text4 = "\r\n";
				string query;
				if (callaza_a_bGroupPayments)
				{
					query = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries?.Replace("'", "''"));
					query = query.Replace("callaza_parameter(Grouped)", "1");
					dataTable = CALLAZA_m_GetDataTable(query);
				}
				else
				{
					query = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries?.Replace("'", "''"));
					query = query.Replace("callaza_parameter(Grouped)", "0");
					dataTable = CALLAZA_m_GetDataTable(query);
				}
				if (dataTable != null && dataTable.Rows.Count == 1 && dataTable.Columns.Count == 1 && dataTable.Columns[0].ColumnName == "ERR")
				{
					string callaza_a_sErrMsgCode = dataTable.Rows[0][0].ToString();
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_a_sErrMsgCode);
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", text4);
					CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
					return Result;
				}
				if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
				{
					return Result;
				}
				_ = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
				streamWriter = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, append: false, System.Text.Encoding.ASCII);
				callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
				Hashtable hashtable = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);
				foreach (DataRow row in dataTable.Rows)
				{
					num++;
					Hashtable hashtable2 = CALLAZA_m_GetBPInfo(row["CardCode"].ToString());
					Hashtable hashtable3 = CALLAZA_m_GetBPBankInfo(row);
					string text5 = text3;
					// Payee name is limited to 20 characters in this format.
					text5 = text5 + text + row["CardName"].ToString().PadRight(20, ' ').Substring(0, 20).Trim() + text + text2;
					string str = hashtable2["name"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim() + "\u001b";
					str = str + hashtable2["street"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim() + "\u001b";
					str = str + hashtable2["city"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim() + "\u001b";
					str += hashtable2["countrycode"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					text5 = text5 + text + str + text + text2;
					str = row["IBAN"].ToString().Replace(" ", "")
						.PadRight(34, ' ')
						.Substring(0, 34)
						.Trim();
					text5 = text5 + text + str + text + text2;
					str = hashtable3["name"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim() + "\u001b";
					str = str + hashtable3["street"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim() + "\u001b";
					str = str + hashtable3["city"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim() + "\u001b";
					str += hashtable3["countrycode"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					text5 = text5 + text + str + text + text2;
					str = hashtable3["swift"].ToString().PadRight(11, ' ').Substring(0, 11)
						.Trim();
					text5 = text5 + text + str + text + text2;
					str = row["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3);
					text5 = text5 + text + str + text + text2;
					// Amount keeps two decimals with a comma as decimal mark, so it is quoted to
					// keep that comma out of the field separators.
					str = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(row["Amount"].ToString()), 2).Replace(".", ",");
					text5 = text5 + text + str + text + text2;
					if (row["ConsSym"].ToString() != "")
					{
						str = row["ConsSym"].ToString().PadLeft(4, '0').Substring(1, 3);
					}
					else
					{
						str = "120";
					}
					text5 = text5 + str + text2;
					str = hashtable3["countrycode"].ToString().PadRight(35, ' ').Substring(0, 35)
						.Trim();
					text5 = text5 + str + text2;
					// OUR, BEN and SHA map to 1, 2 and 3. Any other value leaves the charge code
					// empty.
					str = "";
					switch (row["Charges"].ToString())
					{
					case "OUR":
						str = "1";
						break;
					case "BEN":
						str = "2";
						break;
					case "SHA":
						str = "3";
						break;
					}
					text5 += str + text2;
					str = "1";
					text5 = text5 + str + text2;
					str = hashtable["account"].ToString();
					text5 = text5 + text + str + text + text2;
					str = ("ID: " + hashtable2["id"]).PadRight(35, ' ').Substring(0, 35)
						.Trim() + "\u001b";
					if (row["Avizo"].ToString() != "")
					{
						str = str + ("VS: " + row["Avizo"]).PadRight(35, ' ').Substring(0, 35)
							.Trim() + "\u001b";
					}
					else
					{
						str = str + ("VS: " + row["VarSym"]).PadRight(35, ' ').Substring(0, 35)
							.Trim() + "\u001b";
					}
					str = str + ("SS: " + row["SpecSym"]).PadRight(35, ' ').Substring(0, 35)
						.Trim() + "\u001b";
					// str is never null here, so this does nothing to the value.
					str = (str ?? "");
					text5 = text5 + text + str + text + text2;
					str = CALLAZA_m_Date1To2(row["DueDate"].ToString(), ".", false);
					text5 = text5 + str + text2;
					str = "";
					text5 = text5 + text + str + text + text2;
					str = "";
					text5 = text5 + text + str + text + text2;
					str = "";
					text5 = text5 + text + str + text + text2;
					str = "";
					text5 = text5 + text + str + text + text2;
					// Remark is written without length limit, unlike the block format.
					str = row["Pozn"].ToString();
					text5 = text5 + text + str + text + text2;
					str = "";
					text5 = text5 + text + str + text;
					streamWriter.WriteLine(text5);
				}
				streamWriter.Flush();
				streamWriter.Close();
				File.SetAttributes(callaza_a_sOutputFile, FileAttributes.Archive | FileAttributes.ReadOnly);
				Result = true;
			}
			catch (Exception ex)
			{
				if (streamWriter != null)
				{
					try
					{
						streamWriter.Close();
						string str2;
						// The deleted path is also put back into the output parameter, so the
						// caller sees the name even though the file is gone.
						callaza_a_sOutputFile = (str2 = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
						File.Delete(str2);
					}
					catch
					{
					}
				}
				try
				{
					if (callaza_a_sSeries != "")
					{
						string query = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries?.Replace("'", "''"));
						CALLAZA_m_ExecSQLCommand(query);
					}
				}
				catch
				{
				}
				CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
			return Result;
		}
	}
}
