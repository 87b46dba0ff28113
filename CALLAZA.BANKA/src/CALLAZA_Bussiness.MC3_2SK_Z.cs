/*
 * Writes the payment orders of one series into a text file and then marks the file archive and
 * read-only. It runs the series query in grouped or ungrouped mode and stops with a message box if
 * the query returns an ERR table. Otherwise it gets the next free file name, opens a writer and
 * writes a header: total amount, row count, own bank identifier, company name and address, and
 * file name. Each result row then gets a block of tagged lines built from the row, the partner's
 * data and the partner's bank data, and every line goes through CALLAZA_m_PrekodujRetazec before
 * it is written. On any exception it deletes the partial file, runs a delete command for the
 * series and shows the error. The method returns true only when the whole file was written.
 */
using System;
using System.Data;

namespace CALLAZA.BANKA
{
	public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
	{
		private bool CALLAZA_m_CreateFile_MC3_2SK_Z(
// ReSharper disable once IdentifierTypo
            string callaza_a_sStrOut, 
			string callaza_a_sPathOut, 
			string callaza_a_sFileName, 
			string callaza_a_sExt, 
// ReSharper disable once IdentifierTypo
            int    callaza_a_iLength,
// ReSharper disable once IdentifierTypo
            string callaza_a_sPayMethCod,
// ReSharper disable once IdentifierTypo
            bool   callaza_a_bGroupPayments,
// ReSharper disable once IdentifierTypo
            string callaza_a_sSeries, 
// ReSharper disable once IdentifierTypo
            out string callaza_a_sOutputFile)
		{
			// ok stays false on every early return and in the catch block; only the last step of
			// the try block sets it to true.
			bool ok = false;
			// Stays empty when the query or the name lookup fails, so the caller gets "" in those
			// cases.
			callaza_a_sOutputFile = "";

			System.IO.StreamWriter writer = null;

			// The passed extension is always replaced. This one value is used for the name lookup,
			// the file path and the :07: line.
			callaza_a_sExt = ".SKA";
			const char cTagDelimiter = ':';
			// Counts the rows written so far. A value of 1 marks the first block, which has no
			// leading separator, and a value equal to Rows.Count marks the last block, which gets
			// the closing "-}" line.
			int rowNumber = 0;

			string s;
			string line = "", token = "";
			DataTable dt = new DataTable();
			DataTable myBPs = new DataTable();

			try
			{
				// Both branches use the same query template and differ only in the Grouped value,
				// "1" or "0". Each returned row becomes one block of the file.
				if(callaza_a_bGroupPayments)
				{
					s = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
					s = s.Replace("callaza_parameter(Grouped)", "1");

					myBPs = CALLAZA_m_GetDataTable(s);
				}
				else
				{
					s = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
					s = s.Replace("callaza_parameter(Grouped)", "0");

					myBPs = CALLAZA_m_GetDataTable(s);
				}
				
				// The query reports a failure as a one-row, one-column table named ERR. Its text
				// is looked up as a message, %par1% becomes a line break, and the method returns
				// false before any file is created.
				if(myBPs != null && myBPs.Rows.Count == 1 && myBPs.Columns.Count == 1 && myBPs.Columns[0].ColumnName == "ERR")
				{
					string message = myBPs.Rows[0][0].ToString();
					callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", message);
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
					CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return ok;

				}

				// The next free file name replaces the passed name. sFileSN then takes its last
				// callaza_a_iLength characters, so the name must be at least that long or
				// Substring throws.
				if(!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
					return ok;

				string sFileSN = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
				// The false argument overwrites any existing file at this path. The text is
				// written with the code page passed to GetEncoding.
				writer = new System.IO.StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, System.Text.Encoding.GetEncoding(852));

				callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

				System.Collections.Hashtable myBank		= CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, true);
				string mainCurrency		= CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectBankAccountCurr.Replace("callaza_parameter", callaza_a_sPayMethCod));

				string addr1, addr2, addr3;
				CALLAZA_m_GetCompanyAddresses(out addr1, out addr2, out addr3, false);
				// Each address line is upper-cased, cut to 35 characters and trimmed. A
				// 40-character line keeps its first 35, and a blank line becomes "", so it is
				// skipped in the header and in every block.
				addr1 = addr1.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();
				addr2 = addr2.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();
				addr3 = addr3.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();

				s = callaza_i_sSelectMC3_2_03.Replace("callaza_parameter(Series)", callaza_a_sSeries);
				// The total is the first value of a separate series query and is not summed from
				// the myBPs rows.
				string totalAmount = CALLAZA_m_GetFirstValueFromRecord(s);
				string varSymTag = "";

				//HEADER
				writer.WriteLine(""); //1st empty line
				token = cTagDelimiter + "01" + cTagDelimiter;
				line = CALLAZA_m_PrekodujRetazec(token, "", false);
				writer.WriteLine(line);

				token = cTagDelimiter + "02" + cTagDelimiter;
				// The amount gets two decimals, its dot is replaced by a comma and it is
				// right-padded to 17. If the formatter gives "1234.50", the field is "1234,50"
				// followed by ten spaces.
				string tempNum = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(totalAmount), 2, false).Replace(".", ",").PadRight(17, ' ');
				token += tempNum;
				line = CALLAZA_m_PrekodujRetazec(token, "", false);
				writer.WriteLine(line);

				token = cTagDelimiter + "03" + cTagDelimiter;
				int iTotalRows = myBPs.Rows.Count;
				// The row count is zero-padded to five digits, so 3 becomes "00003". PadLeft never
				// truncates, so a larger count keeps all of its digits.
				tempNum = iTotalRows.ToString().PadLeft(5,'0');
				token += tempNum;
				line = CALLAZA_m_PrekodujRetazec(token, "", false);
				writer.WriteLine(line);

				token = cTagDelimiter + "04" + cTagDelimiter;
				tempNum = myBank["swift"].ToString().ToUpper();

				// An identifier of up to 8 characters is padded to 8, otherwise to 11. A value
				// longer than 11 is not cut.
				if (tempNum.Length <= 8)
				{
					tempNum = tempNum.PadRight(8, ' ');
				}
				else
				{
					tempNum = tempNum.PadRight(11, ' ');
				}
				token += tempNum;
				line = CALLAZA_m_PrekodujRetazec(token, "", false);
				writer.WriteLine(line);

				token = cTagDelimiter + "05" + cTagDelimiter;
				// tempNum is passed by ref, and the company name replaces whatever it held.
				CALLAZA_m_GetAdminInfo("CompanyName", ref tempNum);
				tempNum = tempNum.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();
				token += tempNum; // Remitter Name
				line = CALLAZA_m_PrekodujRetazec(token, "", false);
				writer.WriteLine(line);

				// Each non-empty address line is written untagged, straight after the :05: line.
				if(addr1 != "")
				{
					token = addr1; // Remitter Address
					line = CALLAZA_m_PrekodujRetazec(token, "", false);
					writer.WriteLine(line);
				}
				if(addr2 != "")
				{
					token =  addr2; // Remitter Address
					line = CALLAZA_m_PrekodujRetazec(token, "", false);
					writer.WriteLine(line);
				}
				if(addr3 != "")
				{
					token = addr3; // Remitter Address
					line = CALLAZA_m_PrekodujRetazec(token, "", false);
					writer.WriteLine(line);
				}

				token = cTagDelimiter + "07" + cTagDelimiter;
				// Only the file name and extension go here, without the path.
				tempNum = callaza_a_sFileName + callaza_a_sExt;
				token += tempNum;
				line = CALLAZA_m_PrekodujRetazec(token, "", false);
				writer.WriteLine(line);

				//BODY
				foreach(DataRow bp in myBPs.Rows)
				{
					rowNumber++;
					System.Collections.Hashtable BPData = CALLAZA_m_GetBPInfo(bp["CardCode"].ToString());
					System.Collections.Hashtable BPBank = CALLAZA_m_GetBPBankInfo(bp);

					// Every block after the first begins with "-}$", so the previous block is
					// closed on the same line as the next header.
					token = rowNumber == 1 ? "" : "-}$";
					token += "{1:F01";
					// The own bank code is zero-padded and cut to 4 characters: "75" becomes
					// "0075" and "12345" becomes "1234".
					tempNum = myBank["bankcode"].ToString().PadLeft(4, '0').Substring(0, 4);
					token += tempNum;
					token += "XXXX"; //header.senderBic
					token += "A"; // receiverTestLiveCode
					token += "XXX"; // headerusage
					token += "0001";
					token += "000001}";

					token += "{2:I100";
					tempNum = BPBank["swift"].ToString().ToUpper();

					// The partner bank identifier is made 12 characters long with "A" in position
					// 9. "ABCDEFGH" becomes "ABCDEFGHAXXX", a shorter code is padded with X, and
					// "ABCDEFGH123" becomes "ABCDEFGHA123".
					if (tempNum.Length <= 8)
					{
						tempNum = tempNum.PadRight(8, 'X') + "AXXX";
					}
					else
					{
						tempNum = tempNum.PadRight(11, 'X');
						tempNum = tempNum.Substring(0, 8) + "A" + tempNum.Substring(8, 3);
					}
					token += tempNum;
					token += "N";
					token += "1}"; // header.bfdPriority
					// The line ends by opening "{4:", and the tagged lines that follow belong to
					// it.
					token += "{4:";
					line = CALLAZA_m_PrekodujRetazec(token, "", false);
					writer.WriteLine(line);

					token = cTagDelimiter + "20" + cTagDelimiter;
					// Avizo is padded or cut to exactly 16 characters.
					tempNum = bp["Avizo"].ToString().PadRight(16, ' ').Substring(0, 16);
					token += tempNum;
					line = CALLAZA_m_PrekodujRetazec(token, "", false);
					writer.WriteLine(line);

					token = cTagDelimiter + "32A" + cTagDelimiter;
					tempNum = bp["DueDate"].ToString();
					// DueDate must have at least 8 characters. Characters 3 to 8 are kept, so
					// "12345678" becomes "345678".
					tempNum = tempNum.Substring(2, 2) + tempNum.Substring(4, 2) + tempNum.Substring(6, 2);
					token += tempNum; //valueDate
					tempNum = bp["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3).ToUpper();
					token += tempNum; // currency
					// Same format as the :02: total, but without padding.
					tempNum = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(bp["Amount"].ToString()), 2, false).Replace(".", ",");
					token += tempNum; //amount
					line = CALLAZA_m_PrekodujRetazec(token, "", false);
					writer.WriteLine(line);

					token = cTagDelimiter + "50" + cTagDelimiter;
					CALLAZA_m_GetAdminInfo("CompanyName", ref tempNum);
					tempNum = tempNum.ToUpper().PadRight(35, ' ').Substring(0, 35).Trim();
					token += tempNum; // Remitter Name
					line = CALLAZA_m_PrekodujRetazec(token, "", false);
					writer.WriteLine(line);

					if(addr1 != "")
					{
						token = addr1; // Remitter Address
						line = CALLAZA_m_PrekodujRetazec(token, "", false);
						writer.WriteLine(line);
					}
					if(addr2 != "")
					{
						token =  addr2; // Remitter Address
						line = CALLAZA_m_PrekodujRetazec(token, "", false);
						writer.WriteLine(line);
					}
					if(addr3 != "")
					{
						token = addr3; // Remitter Address
						line = CALLAZA_m_PrekodujRetazec(token, "", false);
						writer.WriteLine(line);
					}

					token = cTagDelimiter + "52D" + cTagDelimiter;
					// The own account is split into a prefix, zero-padded and cut to 6, and a
					// number, zero-padded and cut to 10, giving 16 digits. Prefix "19" and number
					// "123456" give "0000190000123456".
					tempNum = CALLAZA_m_GetPrefixOnlyFromAccount(myBank["account"].ToString()).PadLeft(6, '0').Substring(0, 6);
					token += tempNum;
					tempNum = CALLAZA_m_GetAccountOnlyFromAccount(myBank["account"].ToString()).PadLeft(10, '0').Substring(0, 10);
					token += tempNum; // bankBAN
					line = CALLAZA_m_PrekodujRetazec(token, "", false);
					writer.WriteLine(line);

					// For charge code BN2 this untagged line holds sixteen zeros; otherwise it
					// repeats the 16-digit own account from the :52D: line.
					if (bp["Charges"].ToString() == "BN2")
					{
						token = "0000000000000000";
					}
					else
					{
						tempNum = CALLAZA_m_GetPrefixOnlyFromAccount(myBank["account"].ToString()).PadLeft(6, '0').Substring(0, 6);
						token = tempNum;
						tempNum = CALLAZA_m_GetAccountOnlyFromAccount(myBank["account"].ToString()).PadLeft(10, '0').Substring(0, 10);
						token += tempNum; // bankBAN
					}
					line = CALLAZA_m_PrekodujRetazec(token, "", false);
					writer.WriteLine(line);

					// If mainCurrency is "" or "##", the document currency is used instead. The
					// same choice fills the second currency field unless Charges is BN2, in which
					// case that field is three spaces.
					if (mainCurrency != "" && mainCurrency != "##" )
					{
						tempNum = mainCurrency.PadRight(3, ' ').Substring(0, 3).ToUpper();
					}
					else
					{
						tempNum = bp["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3).ToUpper();
					}
					token = tempNum; //instructedCurrency
					token += " ";

					if (bp["Charges"].ToString() == "BN2")
					{
						tempNum = "   ";
					}
					else
					{
						if (mainCurrency != "" && mainCurrency != "##" )
						{
							tempNum = mainCurrency.PadRight(3, ' ').Substring(0, 3).ToUpper();
						}
						else
						{
							tempNum = bp["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3).ToUpper();
						}
					}
					token += tempNum;// instructedCurrency
					line = CALLAZA_m_PrekodujRetazec(token, "", false);
					writer.WriteLine(line);

					if(bp["ConsSym"].ToString() != "")
					{
						// The value is zero-padded to 4 and characters 2 to 4 are kept: "8" gives
						// "008", and both "1234" and "12345" give "234". An empty value writes
						// "120".
						token = bp["ConsSym"].ToString().PadLeft(4, '0').Substring(1, 3) + " "; // specificCodeOK;
					}
					else
					{
						token = "120 ";
					}
					// Two upper-case letters for the partner's country, then two for its bank's
					// country, separated by a space.
					tempNum = BPData["countrycode"].ToString().PadRight(2, ' ').Substring(0, 2).ToUpper();
					token += tempNum + " "; // instructionCountry
					tempNum = BPBank["countrycode"].ToString().PadRight(2, ' ').Substring(0, 2).ToUpper();
					token += tempNum; // instructedCountry
					line = CALLAZA_m_PrekodujRetazec(token, "", false);
					writer.WriteLine(line);

					token = cTagDelimiter + "57A" + cTagDelimiter;
					tempNum = BPBank["swift"].ToString().ToUpper();

					if (tempNum.Length <= 8)
					{
						tempNum = tempNum.PadRight(8, ' ');
					}
					else
					{
						tempNum = tempNum.PadRight(11, ' ');
					}
					token += tempNum;
					line = CALLAZA_m_PrekodujRetazec(token, "", false);
					writer.WriteLine(line);

					token = cTagDelimiter + "57D" + cTagDelimiter;
					tempNum = BPBank["name"].ToString().ToUpper();
					// A bank name longer than 35 characters is split: the first 35 go after the
					// tag, and the rest goes on its own line with no length limit.
					if(tempNum.Length > 35)
					{
						token += tempNum.Substring(0, 35); // httpsInstitutionOrgUnit
						line = CALLAZA_m_PrekodujRetazec(token, "", false);
						writer.WriteLine(line);
						token = tempNum.Substring(35); // httpsInstitutionOrgUnit
					}
					else
					{
						token += tempNum; // httpsInstitutionOrgUnit
					}
					line = CALLAZA_m_PrekodujRetazec(token, "", false);
					writer.WriteLine(line);

					// Street and city are each cut to 35 characters and left out when blank.
					tempNum = BPBank["street"].ToString().PadRight(35,' ').Substring(0, 35).Trim().ToUpper();
					if (tempNum.Length > 0)
					{
						token = tempNum; // httpsInstitutionStrName
						line = CALLAZA_m_PrekodujRetazec(token, "", false);
						writer.WriteLine(line);
					}
					tempNum = BPBank["city"].ToString().PadRight(35,' ').Substring(0, 35).Trim().ToUpper();
					if (tempNum.Length > 0)
					{
						token = tempNum; // httpsInstitutionTownName
						line = CALLAZA_m_PrekodujRetazec(token, "", false);
						writer.WriteLine(line);
					}

					token = cTagDelimiter + "59" + cTagDelimiter;
					token += "/"; //beneficiaryAccountIban
					// Spaces are removed from the IBAN and it is upper-cased after the "/".
					tempNum = bp["IBAN"].ToString().Replace(" ","").ToUpper(); //beneficiaryAccountIban
					token += tempNum;
					line = CALLAZA_m_PrekodujRetazec(token, "", false);
					writer.WriteLine(line);

					// When BNBU is "Y", the bank account holder's name is used, otherwise the
					// partner's name. It is split at 35 characters the same way as the :57D: name.
					if(BPData["BNBU"].ToString().ToUpper() == "Y")
					{
						tempNum = BPBank["acctname"].ToString().ToUpper();
					}
					else
					{
						tempNum = BPData["name"].ToString().ToUpper();
					}
					if(tempNum.Length > 35)
					{
						token = tempNum.Substring(0, 35); //beneficiaryName
						line = CALLAZA_m_PrekodujRetazec(token, "", false);
						writer.WriteLine(line);
						token = tempNum.Substring(35);
					}
					else
					{
						token = tempNum; //beneficiaryName
					}

					line = CALLAZA_m_PrekodujRetazec(token, "", false);
					writer.WriteLine(line);

					tempNum = BPData["street"].ToString().PadRight(35,' ').Substring(0, 35).Trim().ToUpper();
					if (tempNum.Length > 0)
					{
						token = tempNum; //beneficiaryAddressStreetName
						line = CALLAZA_m_PrekodujRetazec(token, "", false);
						writer.WriteLine(line);
					}
					tempNum = BPData["city"].ToString().PadRight(35,' ').Substring(0, 35).Trim().ToUpper();
					if (tempNum.Length > 0)
					{
						token = tempNum; //beneficiaryAddressTownName
						line = CALLAZA_m_PrekodujRetazec(token, "", false);
						writer.WriteLine(line);
					}

					token = cTagDelimiter + "70" + cTagDelimiter;
					string firstVarSym = "";
					// _bDlhyVarSym chooses which queries fill the :70: line. firstVarSym keeps the
					// first value found for the last line of the block.
					if (_bDlhyVarSym)
					{
						string varSym;
						if (callaza_a_bGroupPayments)
						{
							int counter = 0;
							tempNum = "";
							// The query is narrowed to this row's grouping columns. Single quotes
							// in each value are doubled before the value is put in.
							s = callaza_i_sSelectMC3_2_05.Replace("callaza_parameter(Series)", callaza_a_sSeries);
							s = s.Replace("callaza_parameter(DueDate)", bp["DueDate"].ToString().Replace("'", "''"));
							s = s.Replace("callaza_parameter(IBAN)", bp["IBAN"].ToString().Replace("'", "''"));
							s = s.Replace("callaza_parameter(Account)", bp["Account"].ToString().Replace("'", "''"));
							s = s.Replace("callaza_parameter(BankCode)", bp["BankCode"].ToString().Replace("'", "''"));
							s = s.Replace("callaza_parameter(CardName)", bp["CardName"].ToString().Replace("'", "''"));
							s = s.Replace("callaza_parameter(CardCode)", bp["CardCode"].ToString().Replace("'", "''"));
							s = s.Replace("callaza_parameter(DocCur)", bp["DocCur"].ToString().Replace("'", "''"));
							s = s.Replace("callaza_parameter(Charges)", bp["Charges"].ToString().Replace("'", "''"));
							DataTable varSyms = CALLAZA_m_GetDataTable(s);

							// Values are joined with ";" into lines of up to 35 characters. With
							// 10-character values, tempNum grows 11, 22, 33, and the fourth value,
							// which no longer fits, sends the 33 characters as a line and starts a
							// new line. A value that fills a line to exactly 35 is added without
							// ";".
							if (varSyms.Rows.Count > 0)
							{
								foreach (DataRow row in varSyms.Rows)
								{
									// After four lines have been written, the remaining values are
									// dropped; the check at the end of the loop also skips the
									// leftover text in that case.
									if (counter >= 4)
									{
										break;
									}

									varSym = row["VarSym"].ToString().PadRight(35, ' ').Substring(0, 35).Trim();
									if (firstVarSym == "")
									{
										firstVarSym = varSym;
									}

									if (tempNum.Length < 35 - varSym.Length)
									{
										tempNum += varSym + ";";
									}
									else if (tempNum.Length == 35 - varSym.Length)
									{
										tempNum += varSym;
									}
									else
									{
										token += tempNum;
										line = CALLAZA_m_PrekodujRetazec(token, "", false);
										writer.WriteLine(line);
										counter++;
										token = "";
										// A value of 35 characters or more starts the new line
										// without a trailing ";".
										if (varSym.Length < 35)
										{
											tempNum = varSym + ";";
										}
										else
										{
											tempNum = varSym;
										}
									}
								}

								if (counter < 4 && tempNum != "")
								{
									token += tempNum;
									line = CALLAZA_m_PrekodujRetazec(token, "", false);
									writer.WriteLine(line);
								}


							}

						}
						else
						{
							// In ungrouped mode one value is read by the row's id and cut to 35
							// characters.
							s = callaza_i_sSelectMC3_2_06.Replace("callaza_parameter(ABO1)", bp["id"].ToString().Replace("'", "''"));
							varSym = CALLAZA_m_GetFirstValueFromRecord(s).PadRight(35, ' ').Substring(0, 35).Trim();
							firstVarSym = varSym;
							token += varSym; // ABO1 Records
							line = CALLAZA_m_PrekodujRetazec(token, "", false);
							writer.WriteLine(line);
						}
					}
					else
					{
						if (callaza_a_bGroupPayments)
						{
							int counter = 0;
							tempNum = "";
							s = callaza_i_sSelectMC3_2_04.Replace("callaza_parameter(Series)", callaza_a_sSeries);
							s = s.Replace("callaza_parameter(DueDate)", bp["DueDate"].ToString().Replace("'", "''"));
							s = s.Replace("callaza_parameter(IBAN)", bp["IBAN"].ToString().Replace("'", "''"));
							s = s.Replace("callaza_parameter(Account)", bp["Account"].ToString().Replace("'", "''"));
							s = s.Replace("callaza_parameter(BankCode)", bp["BankCode"].ToString().Replace("'", "''"));
							s = s.Replace("callaza_parameter(CardName)", bp["CardName"].ToString().Replace("'", "''"));
							s = s.Replace("callaza_parameter(CardCode)", bp["CardCode"].ToString().Replace("'", "''"));
							s = s.Replace("callaza_parameter(DocCur)", bp["DocCur"].ToString().Replace("'", "''"));
							s = s.Replace("callaza_parameter(Charges)", bp["Charges"].ToString().Replace("'", "''"));
							DataTable varSyms = CALLAZA_m_GetDataTable(s);

							// The grouped query is used only when it returns more than one row.
							// With zero or one row, the row's own VarSym is written, trimmed but
							// not cut.
							if (varSyms.Rows.Count > 1)
							{
								foreach (DataRow row in varSyms.Rows)
								{
									if (counter >= 4)
									{
										break;
									}
									varSymTag = row["VarSym"].ToString().Trim();
									if (firstVarSym == "")
									{
										firstVarSym = varSymTag;
									}
									if (tempNum.Length < 35 - varSymTag.Length)
									{
										tempNum += varSymTag + ";";
									}
									else if (tempNum.Length == 35 - varSymTag.Length)
									{
										tempNum += varSymTag;
									}
									else
									{
										token += tempNum;
										line = CALLAZA_m_PrekodujRetazec(token, "", false);
										writer.WriteLine(line);
										counter++;
										token = "";
										tempNum = varSymTag + ";";
									}
								}

								if (counter < 4 && tempNum != "")
								{
									token += tempNum;
									line = CALLAZA_m_PrekodujRetazec(token, "", false);
									writer.WriteLine(line);
								}
							}
							else
							{
								varSymTag = bp["VarSym"].ToString().Trim();
								firstVarSym = varSymTag;
								token += varSymTag;
								line = CALLAZA_m_PrekodujRetazec(token, "", false);
								writer.WriteLine(line);
							}
						}
						else
						{
							varSymTag = bp["VarSym"].ToString().Trim();
							firstVarSym = varSymTag;
							token += varSymTag;
							line = CALLAZA_m_PrekodujRetazec(token, "", false);
							writer.WriteLine(line);
						}
					}

					token = cTagDelimiter + "71A" + cTagDelimiter;
					// Charges is padded or cut to 3 characters and upper-cased.
					tempNum = bp["Charges"].ToString().PadRight(3, ' ').Substring(0, 3).ToUpper();
					token += tempNum;
					line = CALLAZA_m_PrekodujRetazec(token, "", false);
					writer.WriteLine(line);

					token = cTagDelimiter + "72" + cTagDelimiter;
					tempNum = "01 00 00 00";
					token += tempNum;
					line = CALLAZA_m_PrekodujRetazec(token, "", false);
					writer.WriteLine(line);

					// This line is always 35 spaces.
					tempNum = "".PadRight(35,' ').Substring(0, 35).ToUpper();
					token = tempNum; // beneficiaryMessage
					line = CALLAZA_m_PrekodujRetazec(token, "", false);
					writer.WriteLine(line);

					// The last line of the block holds Pozn if it is set. Otherwise it holds the
					// first variable symbol in _bDlhyVarSym mode, or else the row's VarSym. Each
					// choice is padded to 35 characters but not cut.
					token = bp["Pozn"].ToString() != "" ? bp["Pozn"].ToString().PadRight(35, ' ') : _bDlhyVarSym ? firstVarSym.PadRight(35, ' ') : bp["VarSym"].ToString().PadRight(35, ' ');
					line = CALLAZA_m_PrekodujRetazec(token, "", false);
					writer.WriteLine(line);

					// Only the last block gets the closing "-}" line, so with zero rows no blocks
					// and no closing line are written.
					if (rowNumber == myBPs.Rows.Count)
					{
						token = "-}";
						line = CALLAZA_m_PrekodujRetazec(token, "", false);
						writer.WriteLine(line);
					}
				}

				writer.Flush();
				writer.Close();

				// After this, the file can't be opened for writing until the read-only attribute
				// is cleared.
				System.IO.File.SetAttributes(callaza_a_sOutputFile, System.IO.FileAttributes.Archive | System.IO.FileAttributes.ReadOnly);
				ok = true;
			}
			catch(Exception xcp)
			{
				// A non-null writer means the file was created. It is closed to release the handle
				// before it is deleted, and any error in that step is ignored so the message below
				// is still shown.
				if(writer != null)
				{
					try
					{
						writer.Close();
						// The out value is set again here, so after this failure it holds the path
						// of the file that was deleted.
						System.IO.File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
					}
					catch{}
				}
				try
				{
					// The series delete command runs whether or not a file was created, and its
					// errors are ignored.
					if(callaza_a_sSeries != "")
					{
						s = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
						CALLAZA_m_ExecSQLCommand(s);
					}
				}
				catch{}
				// The exception text is shown, and the method returns false because ok was never
				// set.
				CALLAZA_p_SboApplication.MessageBox(xcp.Message, 1, "", "", "");
			}

			return ok;
		}
	}
}
