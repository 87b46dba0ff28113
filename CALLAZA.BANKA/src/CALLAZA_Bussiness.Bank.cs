/*
 * Builds ISO 20022 pain.001.001.03 credit-transfer XML files from the payment data that stored
 * queries return for a payment series, in two variants that follow the same flow. Each generator
 * loads the payment lines (oDT), one row per due date (oDT2) and a control sum. If the line query
 * reports an ERR code it shows a message and stops; otherwise it reserves the next file name
 * through CALLAZA_m_GetNextFileNameDB. It then builds a group header and, for each due date, a
 * PmtInf block holding one CdtTrfTxInf per matching line, writes the document as indented UTF-8
 * and marks the file read-only. On an exception it deletes a partly written file, runs the series
 * rollback command and shows the error.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using CALLAZA.Base;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.DataBase;

namespace CALLAZA.BANKA
{
	/// <summary>
	/// Bankove operacie
	/// </summary>
	public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
	{
		#region GeneraciaSubora

		/// <summary>
		/// Vytvorenie citibank suboru
		/// </summary>
		/// <param name="callaza_a_sStrOut"></param>
		/// <param name="callaza_a_sPathOut"></param>
		/// <param name="callaza_a_sFileName"></param>
		/// <param name="callaza_a_sExt"></param>
		/// <param name="callaza_a_iLength"></param>
		/// <param name="callaza_a_sPayMethCod"></param>
		/// <param name="callaza_a_bGroupPayments"></param>
		/// <param name="callaza_a_sSeries"></param>
		/// <param name="callaza_a_sOutputFile">
		/// Vraciame cestu k vystupnemu suboru
		/// </param>
		/// <returns></returns>
		public bool CALLAZA_m_CreateFile_CitiBank_SX(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
		{
			#region Deklaracie
			 
			// success stays false until the file has been written and marked read-only, so every
			// early return and the catch path report failure.
			bool success = false;
			
			// The out parameter is set to empty first because C# requires it to be assigned on
			// every path, including the early returns that come before a name is reserved.
			callaza_a_sOutputFile = "";
			
			// writer is declared outside the try so the catch block can tell whether the output
			// file was already opened and must be closed and deleted.
			XmlTextWriter writer = null;

			string sSQLSelect;

			// oDT holds one row per payment line; oDT2 holds one row per due date with its DueDate
			// and Amount, and it drives the PmtInf loop below.
			DataTable oDT = null;  // PLPR
			DataTable oDT2 = null;  // SEPA

			int iPayID = 0;
			decimal rSumaPrevodov;

			string sFileID;

			ArrayList zlozenky = new ArrayList();

			Hashtable myBankData;
			Hashtable BPBankData;
			Hashtable rowBPInfo;

			// Addresses are padded to max_len and names to max_name before Substring cuts them, so
			// short inputs never make Substring throw; Trim then removes the padding again.
			int max_len = 35;
			int max_name = 70;
			string quote = "\"";

			string sMyName;

			// sChargeBearer takes the Charges value of the first payment line processed, and that
			// single value is written into every PmtInf block built after it; SHAR stays in place
			// until a line has been processed.
			bool oneChargeBearer = true;
			// The instructed amounts and the debtor account currency are fixed to EUR in this
			// generator, whatever currency the lines carry.
			string sMyBankCurr = "EUR";
			string sChargeBearer = "SHAR";
			
			#endregion

			try
			{
				#region Nacitajme data

            // The stored query text carries placeholders; the series and a 1 or 0 grouping flag
            // are substituted into it as plain text before it runs.
            sSQLSelect = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
            sSQLSelect = sSQLSelect.Replace("callaza_parameter(Grouped)", (callaza_a_bGroupPayments ? "1" : "0"));
            oDT = base.CALLAZA_m_GetDataTable(sSQLSelect);

            sSQLSelect = callaza_i_sSelectSepa_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
            oDT2 = base.CALLAZA_m_GetDataTable(sSQLSelect);

            
            // The third query returns the transfer total for the series as a single value, which
            // becomes the group header CtrlSum.
            sSQLSelect = callaza_i_sSelectSepa_02.Replace("callaza_parameter(Series)", callaza_a_sSeries);
            rSumaPrevodov = base.CALLAZA_m_ParseDecimal(base.CALLAZA_m_GetFirstValueFromRecord(sSQLSelect));

            // A result of exactly one row with one column named ERR is how the line query reports
            // an error; its value is a code that is turned into a localized message. This check
            // runs before a file name is reserved, so nothing needs rolling back.
            if (oDT != null && oDT.Rows.Count == 1 && oDT.Columns.Count == 1 && oDT.Columns[0].ColumnName == "ERR") {
               
               #region Vypisanie_chyby
               
               string sErrCode = oDT.Rows[0][0].ToString();
               callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", sErrCode);
               // %par1% in the message text becomes a line break.
               callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
               CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
               return success;
               
               #endregion
            }
				
				
            // This reserves the next file name for the series and returns it in
            // callaza_a_sFileName. Any failure after this point must go through the catch block,
            // which undoes the numbering.
            if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
            { 
               return success;
            }
				
            // The file ID is the last callaza_a_iLength characters of the reserved name. For
            // example, a name of "PAY000123" with a length of 6 gives "000123". The name must be
            // at least that long or Substring throws.
            sFileID = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - (callaza_a_iLength));
            // The output path is built by plain concatenation, so callaza_a_sPathOut must already
            // end with a directory separator.
            callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

            // Remittance text from the four CALLAZA_BZPP user fields is used only when payments
            // are not grouped and the column check on JDT1 returns 4 for those four names.
            bool bPouzivajUDF = ((!callaza_a_bGroupPayments &&
                m_ExistsUserColumns("JDT1", "'CALLAZA_BZPP1','CALLAZA_BZPP2','CALLAZA_BZPP3','CALLAZA_BZPP4'") == 4));

            bool bZloz = false;

            // myBankData supplies the debtor IBAN and swift values for every PmtInf block.
            myBankData = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);

				#endregion

				#region Vystavenie_pain
            
				
				#region Vygenerovanie_dokumentu

				
				#region Udaje_o_mojej_firme
            string sBankaKontoMoje = "";
            // sBankaKontoMoje is reused: it first receives the company name and later the country,
            // which sMyName then holds for the Ctry elements.
            CALLAZA_m_GetAdminInfo("CompanyName", ref sBankaKontoMoje);

            // The name is cleaned for XML and recoded before it is cut to max_name, so the limit
            // applies to the converted text.
            string sMyCompanyName = base.CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(sBankaKontoMoje), "", false);
            sMyCompanyName = sMyCompanyName.PadRight(max_name, Convert.ToChar(" ")).Substring(0, max_name).Trim();

            string sMyStreet, sMyZipCode, sMyCity;
            // sMyCity is not cleaned, cut or written as an address line; it only takes part in the
            // test that decides whether a debtor address is written.
            CALLAZA_m_GetCompanyAddresses(out sMyStreet, out sMyZipCode, out sMyCity, true);
            sMyStreet = base.CALLAZA_m_PrekodujRetazec((CALLAZA_m_OcistiRetazecPreXML(sMyStreet)).PadRight(max_len, Convert.ToChar(" ")).Substring(0, max_len).Trim(), "", false);
            sMyZipCode = base.CALLAZA_m_PrekodujRetazec((CALLAZA_m_OcistiRetazecPreXML(sMyZipCode)).PadRight(max_len, Convert.ToChar(" ")).Substring(0, max_len).Trim(), "", false);

            CALLAZA_m_GetAdminInfo("Country", ref sBankaKontoMoje);
            sMyName = sBankaKontoMoje;

				#endregion

				// The two timestamps come from separate DateTime.Now calls. sMsgId is
				// yyyyMMdd-HHmmss followed by a dash and the file ID, and it is embedded in the
				// message, block and instruction IDs.
				string sNow = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
				string sMsgId = DateTime.Now.ToString("yyyyMMdd-HHmmss") + "-" + sFileID;

				// vystupny xml na spracovanie
				XmlDocument xmlDoc = new XmlDocument();

				// Only an empty Document root in the pain.001.001.03 namespace is parsed here. The
				// body is built as a string and is set as root.InnerXml at the end, where it is
				// parsed inside the root and so takes the root's default namespace.
				string xml = "<?xml version='1.0' encoding='UTF-8'?>";
				xml += "<Document xmlns='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'>";
				xml += "</Document>";			
				xmlDoc.LoadXml(xml);

				XmlElement root = xmlDoc.DocumentElement;
				
				// The fragments only parse the string pieces and give them back as text through
				// InnerXml, so a malformed piece throws at the assignment and ends in the catch
				// block.
				XmlDocumentFragment NoodlesA = xmlDoc.CreateDocumentFragment();
				XmlDocumentFragment NoodlesB = xmlDoc.CreateDocumentFragment();

				xml = "<GrpHdr>";
				string sFileName = "MS-" + sMsgId;
				// The MsgId adds the add-on version number and a trailing N to the MS- prefixed
				// message ID.
				xml += "<MsgId>" + sFileName + "-" + _sAddonVersionNum + "N" + "</MsgId>";
				xml += "<CreDtTm>" + sNow + "</CreDtTm>";
				int iTransactions;
				// The header NbOfTxs counts every row in oDT, while CtrlSum comes from the
				// separate total query, so the two queries have to cover the same lines for the
				// header to agree.
				iTransactions = oDT.Rows.Count;
				xml += "<NbOfTxs>" + iTransactions.ToString() + "</NbOfTxs>";
				xml += "<CtrlSum>" + base.CALLAZA_m_TransformNumberToString(rSumaPrevodov, 2) + "</CtrlSum>";
				xml += "<InitgPty>";
				xml += "<Nm>" + sMyCompanyName + "</Nm>";
				xml += "</InitgPty>";
				xml += "</GrpHdr>";
				NoodlesB.InnerXml = xml;

				XmlDocumentFragment transactionBatch = xmlDoc.CreateDocumentFragment();

				string groups = "";

				// Each oDT2 row is one due date and becomes one PmtInf block. iPayID numbers the
				// blocks from 1, and counter restarts at 1 for the lines inside each block.
				foreach (DataRow rowTransaction in oDT2.Rows)
				{
					iPayID++;

					string node = "";
					string sDatum = rowTransaction["DueDate"].ToString();
					// rSumaDatum, the date's amount from oDT2, becomes the block CtrlSum instead
					// of a sum of the lines actually written.
					decimal rSumaDatum = base.CALLAZA_m_ParseDecimal(rowTransaction["Amount"].ToString());

					int counter = 0;

					// Lines are matched to the block by comparing DueDate as text in a
					// DataTable.Select filter, so both queries must return the date in the same
					// string form.
					DataRow[] paygroupRows = oDT.Select("DueDate='" + sDatum + "'");
					foreach (DataRow paygroupRow in paygroupRows)
					{
						counter++;

						rowBPInfo = CALLAZA_m_GetBPInfo(paygroupRow["CardCode"].ToString());
						BPBankData = CALLAZA_m_GetBPBankInfo(paygroupRow);

						xml = "<CdtTrfTxInf>";
						xml += "<PmtId>";
						// For example, the third line of block 2 gets the ID IN-, then sMsgId,
						// then -2-3.
						string transactionID = "IN-" + sMsgId + "-" + iPayID + "-" + counter;
						xml += "<InstrId>" + transactionID + "</InstrId>";
						string sEndToEndId = "";

						// The end-to-end ID joins /VS, /SS and /KS parts. Avizo is preferred over
						// VarSym, and each value is left-padded with zeros to 10 characters (4 for
						// KS) and cut to that length, so 12345 becomes /VS0000012345. An empty SS
						// or KS leaves only the tag.
						if (paygroupRow["Avizo"].ToString() != "")
						{
							sEndToEndId += "/VS" + paygroupRow["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
						}
						else
						{
							sEndToEndId += "/VS" + paygroupRow["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
						}

						if (paygroupRow["SpecSym"].ToString().Trim() != "")
						{
							sEndToEndId += "/SS" + paygroupRow["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
						}
						else
						{
							sEndToEndId += "/SS";
						}

						if (paygroupRow["ConsSym"].ToString().Trim() != "")
						{
							sEndToEndId += "/KS" + paygroupRow["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
						}
						else
						{
							sEndToEndId += "/KS";
						}

						xml += "<EndToEndId>" + sEndToEndId + "</EndToEndId>";
						xml += "</PmtId>";
						xml += "<Amt>";

						if (oneChargeBearer)
						{
							sChargeBearer = paygroupRow["Charges"].ToString();
							oneChargeBearer = false;
						}

						xml += "<InstdAmt Ccy=" + quote + sMyBankCurr + quote + ">";
						// Each line's Amount is parsed and reformatted with two decimals.
						string sSuma = base.CALLAZA_m_TransformNumberToString(base.CALLAZA_m_ParseDecimal(paygroupRow["Amount"].ToString()), 2);
						xml += sSuma;
						xml += "</InstdAmt>";
						xml += "</Amt>";

						xml += "<CdtrAgt>";
						xml += "<FinInstnId>";
						// BPBankData is looked up from the payment row and rowBPInfo from the
						// partner code; a Hashtable returns null for a missing key, and ToString
						// on that throws into the catch block.
						string sBIC = BPBankData["swift"].ToString();
						xml += "<BIC>" + sBIC + "</BIC>";
						xml += "</FinInstnId>";
						xml += "</CdtrAgt>";

						// Creditor
						xml += "<Cdtr>";
						// The creditor name is cleaned, cut to max_name and recoded, in that
						// order.
						string sName = base.CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(paygroupRow["CardName"].ToString()).PadRight(max_name, Convert.ToChar(" ")).Substring(0, max_name).Trim(), "", false);
						xml += "<Nm>" + sName + "</Nm>";

						xml += "<PstlAdr>";

						string sPostalData;

						// The creditor country is always written; street and city become AdrLine
						// elements only when they are non-empty after cleaning, and they are
						// neither recoded nor cut here.
						sPostalData = rowBPInfo["countrycode"].ToString();
						xml += "<Ctry>" + sPostalData + "</Ctry>";

						sPostalData = CALLAZA_m_OcistiRetazecPreXML(rowBPInfo["street"].ToString());
						if (sPostalData != "")
						{
							xml += "<AdrLine>" + sPostalData + "</AdrLine>";
						}

						sPostalData = CALLAZA_m_OcistiRetazecPreXML(rowBPInfo["city"].ToString());
						if (sPostalData != "")
						{
							xml += "<AdrLine>" + sPostalData + "</AdrLine>";
						}

						xml += "</PstlAdr>";
						xml += "</Cdtr>";

						xml += "<CdtrAcct>";
						xml += "<Id>";
						// Spaces are removed from the IBAN; this generator makes no other check of
						// its format.
						string sIBAN = paygroupRow["IBAN"].ToString().Replace(" ", "");
						xml += "<IBAN>" + sIBAN + "</IBAN>";
						xml += "</Id>";
						xml += "</CdtrAcct>";

						// bZloz is reset for each line, so one line's user-field text does not
						// switch on remittance lines for the next.
						bZloz = false;
						if (bPouzivajUDF)
						{
							zlozenky = m_GetZlozenka(paygroupRow);
							// Only entries 1 to 3 decide whether the user fields are used, so
							// entry 0 alone does not switch them on; once on, entries 0 to 3 are
							// all written when non-empty. The list needs at least four items or
							// the ArrayList indexer throws.
							for (int i = 1; i < 4; i++)
							{
								if (zlozenky[i].ToString() != "")
								{
									bZloz = true;
									break;
								}
							}
						}

						if (bZloz)
						{
							xml += "<RmtInf>";
							for (int i = 0; i < 4; i++)
							{
								if (zlozenky[i].ToString() != "")
								{
									string sUstrd = base.CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(zlozenky[i].ToString()), "", false);
									xml += "<Ustrd>" + sUstrd + "</Ustrd>";
								}
							}
							xml += "</RmtInf>";
						}
						else
						{
							// Without user-field text the remittance holds the Pozn note when
							// present, then /EMCV/ with the same Avizo-or-VarSym value as the VS
							// part, then /EMCS/ with the specific symbol or nothing after the tag.
							xml += "<RmtInf>";
							string sPoradoveCislo = base.CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(paygroupRow["Pozn"].ToString()), "", false);
							if (sPoradoveCislo != "")
							{
								xml += "<Ustrd>" + sPoradoveCislo + "</Ustrd>";
							}

							string sSymbol;
							if (paygroupRow["Avizo"].ToString() != "")
							{
								sSymbol = "/EMCV/" + paygroupRow["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
							}
							else
							{
								sSymbol = "/EMCV/" + paygroupRow["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
							}
							xml += "<Ustrd>" + sSymbol + "</Ustrd>";

							if (paygroupRow["SpecSym"].ToString().Trim() != "")
							{
								sSymbol = "/EMCS/" + paygroupRow["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
							}
							else
							{
								sSymbol = "/EMCS/";
							}
							xml += "<Ustrd>" + sSymbol + "</Ustrd>";
							xml += "</RmtInf>";
						}
						xml += "</CdtTrfTxInf>";
						node += xml;
					}

					xml = "<PmtInf>";
					// The block ID is PM-, then sMsgId, then the block number, which matches the
					// middle part of its instruction IDs.
					string transactionGroupID = "PM-" + sMsgId + "-" + iPayID;
					xml += "<PmtInfId>" + transactionGroupID + "</PmtInfId>";
					xml += "<PmtMtd>TRF</PmtMtd>";
					// The block NbOfTxs is the number of matched lines, so a due date with no
					// matching lines gives a block with zero transactions and no CdtTrfTxInf.
					iTransactions = paygroupRows.Length;
					xml += "<NbOfTxs>" + iTransactions.ToString() + "</NbOfTxs>";
					xml += "<CtrlSum>" + base.CALLAZA_m_TransformNumberToString(rSumaDatum, 2) + "</CtrlSum>";

					xml += "<PmtTpInf>";
					xml += "<SvcLvl>";
					xml += "<Cd>SEPA</Cd>";
					xml += "</SvcLvl>";
					xml += "</PmtTpInf>";
					// CALLAZA_m_DateToSep turns DueDate text that starts with yyyyMMdd into
					// yyyy-MM-dd.
					xml += "<ReqdExctnDt>" + CALLAZA_m_DateToSep(sDatum, "-") + "</ReqdExctnDt>";

					xml += "<Dbtr>";
					xml += "<Nm>" + sMyCompanyName + "</Nm>";
					// A debtor address is written if any of street, zip or city is non-empty;
					// sMyName, which holds the country, fills Ctry.
					if ((sMyStreet + sMyZipCode + sMyCity) != "")
					{
						xml += "<PstlAdr>";
						xml += "<Ctry>" + sMyName + "</Ctry>";
						if (sMyStreet != "")
						{
							xml += "<AdrLine>" + sMyStreet + "</AdrLine>";
						}
						if (sMyZipCode != "")
						{
							xml += "<AdrLine>" + sMyZipCode + "</AdrLine>";
						}
						xml += "</PstlAdr>";
					}
					xml += "</Dbtr>";

					xml += "<DbtrAcct>";
					xml += "<Id>";
					string sMyIBAN = myBankData["iban"].ToString().Replace(" ", "");
					xml += "<IBAN>" + sMyIBAN + "</IBAN>";
					xml += "</Id>";
					xml += "<Ccy>" + sMyBankCurr + "</Ccy>";
					xml += "</DbtrAcct>";

					xml += "<DbtrAgt>";
					xml += "<FinInstnId>";
					string sMyBic = myBankData["swift"].ToString();
					xml += "<BIC>" + sMyBic + "</BIC>";
					xml += "</FinInstnId>";
					xml += "</DbtrAgt>";

					// sChargeBearer is the value taken from the first line processed, not from
					// this block's own lines.
					xml += "<ChrgBr>" + sChargeBearer + "</ChrgBr>";

					// The collected transactions are appended after the block header, debtor,
					// agent and charge data, which must come first in PmtInf.
					xml += node;

					xml += "</PmtInf>";
					groups += xml;
				}
				transactionBatch.InnerXml = groups;

				// The header and the blocks are wrapped in CstmrCdtTrfInitn and placed inside
				// Document, replacing its empty content.
				xml = "<CstmrCdtTrfInitn>";
				xml += NoodlesB.InnerXml;
				xml += transactionBatch.InnerXml;
				xml += "</CstmrCdtTrfInitn>";			
				NoodlesA.InnerXml = xml;
				
				root.InnerXml = NoodlesA.InnerXml;

				
				// XmlTextWriter creates or overwrites the file at callaza_a_sOutputFile.
				writer = new XmlTextWriter(callaza_a_sOutputFile, System.Text.Encoding.UTF8);
				writer.Formatting = Formatting.Indented;

				xmlDoc.WriteContentTo(writer);
            
				writer.Flush();
				writer.Close();

            // ReadOnly is set only after the writer has closed; once it is set, a later attempt to
            // open the same path for writing throws.
            System.IO.File.SetAttributes((callaza_a_sOutputFile), System.IO.FileAttributes.ReadOnly |System.IO.FileAttributes.Archive );
				
				success = true;
				
				#endregion


			 #endregion

			}
			catch (Exception exc)
			{
				// The file is deleted only if the writer was created. callaza_a_sOutputFile is
				// rebuilt from the reserved name before deletion, and errors here are swallowed so
				// the rollback still runs.
				if (writer != null)
				{
               try { 
                  writer.Close();
                  System.IO.File.Delete((callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt));
               }catch{}
					
				}

				
				// rollback cislovania
            try
            {
               // The rollback runs the stored command with the series substituted, only for a
               // non-empty series, and its errors are ignored. Exceptions thrown before a name was
               // reserved, such as from the queries, also reach this step.
               if (callaza_a_sSeries != "") {
                  sSQLSelect = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                  base.CALLAZA_m_ExecSQLCommand(sSQLSelect);
               }
            }
            catch
            {
            }

				// The exception message is shown to the user, and the method then returns false.
				CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
			}
			finally
			{
				// The tables are released on every path, including the early returns inside the
				// try.
				base.CALLAZA_m_ReleaseDataTable(oDT);
				base.CALLAZA_m_ReleaseDataTable(oDT2);
			}
			return success;
		}

		/// <summary>
		/// Produces the same pain.001.001.03 structure as the generator above, with the same
		/// loading, naming, writing and rollback steps, but for lines that carry their own
		/// currency. Each line uses its own DocCur and Charges. USD payments to US banks get a
		/// clearing member ID instead of a BIC, and account numbers that don't look like IBANs go
		/// under Othr. Blocks use service level URGP with batch booking off.
		/// </summary>
		public bool CALLAZA_m_CreateFile_BofA_01(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
		{
			#region Deklaracie

			bool success = false;
			
			callaza_a_sOutputFile = "";
			
			XmlTextWriter writer = null;

			string sSQLSelect;
			DataTable oDT = null;  // PLPR
			DataTable oDT2 = null;  // SEPA

         
			int iPayID = 0;

			decimal rSumaPrevodov;

			string sFileID;


			Hashtable myBankData;
			Hashtable BPBankData;
			Hashtable rowBPInfo;

			int max_len = 35;
			int max_name = 70;
			string quote = "\"";

			// sMyName first receives the company name and is then overwritten with the country,
			// which the Ctry elements use.
			string sMyName = "";
			string sMyCompanyName;
			string sMyStreet;
			string sMyZipCode;
			string sMyCity;
			string sMyPostalCity;

			#endregion

			try
			{
				#region Nacitajme data
            sSQLSelect = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
            sSQLSelect = sSQLSelect.Replace("callaza_parameter(Grouped)", (callaza_a_bGroupPayments ? "1" : "0"));
            oDT = base.CALLAZA_m_GetDataTable(sSQLSelect);

            sSQLSelect = callaza_i_sSelectSepa_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
            oDT2 = base.CALLAZA_m_GetDataTable(sSQLSelect);
            
            sSQLSelect = callaza_i_sSelectSepa_02.Replace("callaza_parameter(Series)", callaza_a_sSeries);
            rSumaPrevodov = base.CALLAZA_m_ParseDecimal(base.CALLAZA_m_GetFirstValueFromRecord(sSQLSelect));
            
            if (oDT != null && oDT.Rows.Count == 1 && oDT.Columns.Count == 1 && oDT.Columns[0].ColumnName == "ERR") {
					
               #region Vypisanie_chyby
               string sErrCode = oDT.Rows[0][0].ToString();
               callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", sErrCode);
               callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
               CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
               return success;
               #endregion
               
            }

            // As above, the reserved name replaces callaza_a_sFileName and is then used for the
            // file ID, the output path and the cleanup in the catch block.
            if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
            { 
               return success;
            }
				
            // The file ID is the last callaza_a_iLength characters of the reserved file name.
            sFileID = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - (callaza_a_iLength));

            callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

            myBankData = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);

				#endregion

				#region Vystavenie_pain

				#region Vygenerovanie_dokumentu

				#region Udaje_o_mojej_firme
            CALLAZA_m_GetAdminInfo("CompanyName", ref sMyName);
            sMyCompanyName = base.CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(sMyName), "", false);
            sMyCompanyName = sMyCompanyName.PadRight(max_name, Convert.ToChar(" ")).Substring(0, max_name).Trim();

            CALLAZA_m_GetCompanyAddresses(out sMyStreet, out sMyZipCode, out sMyCity, true);
            sMyStreet = base.CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(sMyStreet).PadRight(max_len, Convert.ToChar(" ")).Substring(0, max_len).Trim(), "", false);
            sMyZipCode = base.CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(sMyZipCode).PadRight(max_len, Convert.ToChar(" ")).Substring(0, max_len).Trim(), "", false);

            CALLAZA_m_GetAdminInfo("Country", ref sMyName);

            // The debtor town and the structured zip come from this separate address lookup, while
            // the street comes from CALLAZA_m_GetCompanyAddresses.
            Hashtable oAdress = CALLAZA_m_CompanyAddresseADM1();
            sMyPostalCity = base.CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(oAdress["city"].ToString()).PadRight(max_len, Convert.ToChar(" ")).Substring(0, max_len).Trim(), "", false);
           
				#endregion

				string sNow = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
				string sMsgId = DateTime.Now.ToString("yyyyMMdd-HHmmss") + "-" + sFileID;

				// vystupny xml na spracovanie
				XmlDocument xmlDoc = new XmlDocument();

				string xml;
            
				
				xml = "<?xml version='1.0' encoding='UTF-8'?>";
				// Unlike the first generator, this root also declares xsi:schemaLocation.
				xml += "<Document xmlns='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xsi:schemaLocation='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03 pain.001.001.03.xsd'>";
				xml += "</Document>";
				xmlDoc.LoadXml(xml);
				XmlElement root = xmlDoc.DocumentElement;

				XmlDocumentFragment leftPart = xmlDoc.CreateDocumentFragment();
				XmlDocumentFragment connectPart = xmlDoc.CreateDocumentFragment();
				
				xml = "<GrpHdr>";
				string sFileName = "MS-" + sMsgId;
				xml += "<MsgId>" + sFileName + "-" + _sAddonVersionNum + "N" + "</MsgId>";
				xml += "<CreDtTm>" + sNow + "</CreDtTm>";
				int iTransactions = oDT.Rows.Count;
				xml += "<NbOfTxs>" + iTransactions.ToString() + "</NbOfTxs>";
				xml += "<CtrlSum>" + base.CALLAZA_m_TransformNumberToString(rSumaPrevodov, 2) + "</CtrlSum>";
				xml += "<InitgPty>";
				xml += "<Nm>" + sMyCompanyName + "</Nm>";
				// Here the initiating party carries the company address lines and a fixed Othr Id
				// text; the debtor block repeats the address in structured form.
				if ((sMyStreet + sMyZipCode + sMyCity) != "")
				{
					xml += "<PstlAdr>";
					xml += "<Ctry>" + sMyName + "</Ctry>";
					if (sMyStreet != "")
					{
						xml += "<AdrLine>" + sMyStreet + "</AdrLine>";
					}
					if (sMyZipCode != "")
					{
						xml += "<AdrLine>" + sMyZipCode + "</AdrLine>";
					}
					xml += "</PstlAdr>";
				}
				xml += "<Id>";
				xml += "<OrgId>";
				xml += "<Othr>";
				xml += "<Id>" + "INITIATING_PARTY_ID" + "</Id>";
				xml += "</Othr>";
				xml += "</OrgId>";
				xml += "</Id>";
				xml += "</InitgPty>";
				xml += "</GrpHdr>";
				connectPart.InnerXml = xml;

				XmlDocumentFragment rightPart = xmlDoc.CreateDocumentFragment();

				string groups = "";
				
				foreach (DataRow rowTransaction in oDT2.Rows)
				{
					// - batch 
						
					iPayID++;
					
					string node = "";
					string sDatum = rowTransaction["DueDate"].ToString();

					int counter = 0;

						
					// Lines are matched by DueDate text as in the first generator; no per-block
					// NbOfTxs or CtrlSum is written, so the matched count is not kept.
					foreach (DataRow paygroupRow in oDT.Select("DueDate='" + sDatum + "'"))   
					{
						counter++;

						rowBPInfo = CALLAZA_m_GetBPInfo(paygroupRow["CardCode"].ToString());
						BPBankData = CALLAZA_m_GetBPBankInfo(paygroupRow);

						xml = "<CdtTrfTxInf>";
						xml += "<PmtId>";
						string transactionID = "IN-" + sMsgId + "-" + iPayID + "-" + counter;
						xml += "<InstrId>" + transactionID + "</InstrId>";
						// The end-to-end ID has only /VS and /KS parts here; no /SS part is added.
						string sEndToEndId = "";
				
						if (paygroupRow["Avizo"].ToString() != "")
						{
							sEndToEndId += "/VS" + paygroupRow["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
						}
						else
						{
							sEndToEndId += "/VS" + paygroupRow["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
						}
					
						if (paygroupRow["ConsSym"].ToString().Trim() != "")
						{
							sEndToEndId += "/KS" + paygroupRow["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
						}
						else
						{
							sEndToEndId += "/KS";
						}
				
						xml += "<EndToEndId>" + sEndToEndId + "</EndToEndId>";
						xml += "</PmtId>";
						xml += "<Amt>";
						
						// The currency comes from each line's DocCur, so one block can mix
						// currencies, while the debtor account currency comes from the bank data.
						string curr = paygroupRow["DocCur"].ToString();
						xml += "<InstdAmt Ccy=" + quote + curr + quote + ">";
						string sSuma = base.CALLAZA_m_TransformNumberToString(base.CALLAZA_m_ParseDecimal(paygroupRow["Amount"].ToString()), 2);
						xml += sSuma;
						xml += "</InstdAmt>";
						xml += "</Amt>";


						
						// ChrgBr is written for each transaction here rather than once per block.
						string sCharges = paygroupRow["Charges"].ToString();
						xml += "<ChrgBr>" + sCharges + "</ChrgBr>";

						
						xml += "<CdtrAgt>";
						xml += "<FinInstnId>";
						string sBIC = BPBankData["swift"].ToString();
						// A USD payment to a bank whose country code is exactly US puts the
						// partner bank's swift value in ClrSysMmbId/MmbId and adds the bank name
						// and country; in every other case it is written as BIC. Both comparisons
						// are exact and case-sensitive.
						if (paygroupRow["DocCur"].ToString() == "USD" && BPBankData["countrycode"].ToString() == "US")
						{	// pre overseas payments USD treba pouzit <ClrSysMmbId> a <Nm>, ale to mozu byt iba USABA & USNAA hodnoty
							xml += "<ClrSysMmbId>";
							xml += "<MmbId>" + sBIC + "</MmbId>";
							xml += "</ClrSysMmbId>";

							string sBankPostalData;

							sBankPostalData = CALLAZA_m_OcistiRetazecPreXML(BPBankData["name"].ToString());
							xml += "<Nm>" + sBankPostalData + "</Nm>";

							xml += "<PstlAdr>";
							sBankPostalData = BPBankData["countrycode"].ToString();
							xml += "<Ctry>" + sBankPostalData + "</Ctry>";
							xml += "</PstlAdr>";
						}
						else
						{
							xml += "<BIC>" + sBIC + "</BIC>";
						}
						xml += "</FinInstnId>";
						xml += "</CdtrAgt>";

						// Creditor
						xml += "<Cdtr>";
						string sName = base.CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(paygroupRow["CardName"].ToString()).PadRight(max_name, Convert.ToChar(" ")).Substring(0, max_name).Trim(), "", false);
						xml += "<Nm>" + sName + "</Nm>";   
										

						xml += "<PstlAdr>";
						
						string sPostalData;


						// Zip, town, country and street are always written, even when empty. City
						// and street are cleaned, cut to max_len and recoded; zip and country are
						// written as stored.
						sPostalData = rowBPInfo["zipcode"].ToString();
						xml += "<PstCd>" + sPostalData + "</PstCd>";

						sPostalData = base.CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(rowBPInfo["city"].ToString()).PadRight(max_len, Convert.ToChar(" ")).Substring(0, max_len).Trim(), "", false);
						xml += "<TwnNm>" + sPostalData + "</TwnNm>";

						sPostalData = rowBPInfo["countrycode"].ToString();
						xml += "<Ctry>" + sPostalData + "</Ctry>";

						sPostalData = base.CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(rowBPInfo["street"].ToString()).PadRight(max_len, Convert.ToChar(" ")).Substring(0, max_len).Trim(), "", false);
						xml += "<AdrLine>" + sPostalData + "</AdrLine>";

						xml += "</PstlAdr>";
						xml += "</Cdtr>";

						xml += "<CdtrAcct>";
						xml += "<Id>";
						string sIBAN = paygroupRow["IBAN"].ToString().Replace(" ","");
						// A value counts as an IBAN when, without spaces, it has at least 15
						// characters and starts with two letters, so DE89 followed by digits
						// passes and a 10-digit account goes to Othr/Id. The length test comes
						// first, so Char.IsLetter never indexes past a short string.
						if (sIBAN.Length >= 15 && Char.IsLetter(sIBAN,0) && Char.IsLetter(sIBAN,1))
						{
							xml += "<IBAN>" + sIBAN + "</IBAN>";
						}
						else
						{
							xml += "<Othr>";
							xml += "<Id>" + sIBAN + "</Id>";
							xml += "</Othr>";
						}
						xml += "</Id>";
						xml += "</CdtrAcct>";

						// The remittance holds only the Pozn note, and when that is empty no
						// RmtInf element is written at all.
						string sPoradoveCislo = base.CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(paygroupRow["Pozn"].ToString()), "", false);
						if (sPoradoveCislo != "")
						{
							xml += "<RmtInf>";
							xml += "<Ustrd>" + sPoradoveCislo + "</Ustrd>";
							xml += "</RmtInf>";
						}
						xml += "</CdtTrfTxInf>";
						node += xml;
					}

					xml = "<PmtInf>";
					string transactionGroupID = "PM-" + sMsgId + "-" + iPayID;
					xml += "<PmtInfId>" + transactionGroupID + "</PmtInfId>";
					xml += "<PmtMtd>TRF</PmtMtd>";
					// BtchBookg false asks the bank to book each transfer in the block separately
					// instead of as one debit.
					xml += "<BtchBookg>false</BtchBookg>";
					
					xml += "<PmtTpInf>";
					xml += "<SvcLvl>";
					xml += "<Cd>URGP</Cd>";
					xml += "</SvcLvl>";		
					xml += "</PmtTpInf>";		
					xml += "<ReqdExctnDt>" + CALLAZA_m_DateToSep(sDatum, "-") + "</ReqdExctnDt>";   

					xml += "<Dbtr>";
					xml += "<Nm>" + sMyCompanyName + "</Nm>";
					// The debtor PstlAdr is written only when a street exists, and it then always
					// includes the zip and town from the separate lookup.
					if (sMyStreet != "")
					{
						xml += "<PstlAdr>";
						xml += "<PstCd>" + oAdress["zipcode"].ToString() + "</PstCd>";
						xml += "<TwnNm>" + sMyPostalCity + "</TwnNm>";
						xml += "<Ctry>" + sMyName + "</Ctry>";
						xml += "<AdrLine>" + sMyStreet + "</AdrLine>";
						xml += "</PstlAdr>";
					}
					xml += "</Dbtr>";

					xml += "<DbtrAcct>";
					xml += "<Id>";
					string sMyIBAN = myBankData["iban"].ToString().Replace(" ","");
					xml += "<IBAN>" + sMyIBAN + "</IBAN>";
					xml += "</Id>";
					string sMyCurr = myBankData["bankcurrcod"].ToString().Replace(" ","");
					xml += "<Ccy>" + sMyCurr + "</Ccy>";
					xml += "</DbtrAcct>";

					xml += "<DbtrAgt>";
					xml += "<FinInstnId>";
					string sMyBic = myBankData["swift"].ToString();
					xml += "<BIC>" + sMyBic + "</BIC>";
					// The debtor bank name is cleaned, cut to max_name and recoded like the
					// company name.
					string sMyBankName = base.CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(myBankData["bankname"].ToString()).PadRight(max_name, Convert.ToChar(" ")).Substring(0, max_name).Trim(), "", false);
					xml += "<Nm>" + sMyBankName + "</Nm>";
					xml += "</FinInstnId>";
					xml += "</DbtrAgt>";

					xml += node;


					xml += "</PmtInf>";
					groups += xml;
				}
				rightPart.InnerXml = groups;
					
				xml = "<CstmrCdtTrfInitn>";
				xml += connectPart.InnerXml;
				xml += rightPart.InnerXml;
				xml += "</CstmrCdtTrfInitn>";			
				leftPart.InnerXml = xml;
				
				root.InnerXml = leftPart.InnerXml;

				
				// The writer creates or overwrites the file at the reserved path, and the content
				// is flushed and closed before the attributes are set.
				writer = new XmlTextWriter(callaza_a_sOutputFile, System.Text.Encoding.UTF8);
				writer.Formatting = Formatting.Indented;

				xmlDoc.WriteContentTo(writer);
            
				writer.Flush();
				writer.Close();

            System.IO.File.SetAttributes((callaza_a_sOutputFile), System.IO.FileAttributes.ReadOnly |System.IO.FileAttributes.Archive );

				success = true;
				
				#endregion
            

			#endregion
            
			}
			catch (Exception exc)
			{
				// The cleanup matches the first generator: delete a partly written file, roll back
				// the series numbering, then show the message.
				if (writer != null)
				{
                try { 
                  writer.Close();
                  System.IO.File.Delete((callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt));
                }catch{}
				}

				
				// rollback cislovania
            try
            {
               if (callaza_a_sSeries != "") {
                  sSQLSelect = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
                  base.CALLAZA_m_ExecSQLCommand(sSQLSelect);
               }
            }
            catch
            {
            }

				CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
			}
			finally
			{
				base.CALLAZA_m_ReleaseDataTable(oDT);
				base.CALLAZA_m_ReleaseDataTable(oDT2);
			}
			return success;
		}

		#endregion




		#region Utility
		/// <summary>
		/// Reorders a yyyyMMdd string into day, month and year with the given separator; a_bYear4
		/// chooses the four-digit year or its last two digits, so DDMMYYYY parts come out as
		/// DD.MM.YYYY or DD.MM.YY with a dot separator. Input shorter than 8 characters makes
		/// Substring throw.
		/// </summary>
		private string CALLAZA_m_Date1To2(string callaza_a_sYYYYMMDD, string callaza_a_sSeparator, bool a_bYear4)
		{
			string out_Str = "";
			if(a_bYear4)
				out_Str = callaza_a_sYYYYMMDD.Substring(6,2)+callaza_a_sSeparator+callaza_a_sYYYYMMDD.Substring(4,2)+callaza_a_sSeparator+callaza_a_sYYYYMMDD.Substring(0,4);
			else
				out_Str = callaza_a_sYYYYMMDD.Substring(6,2)+callaza_a_sSeparator+callaza_a_sYYYYMMDD.Substring(4,2)+callaza_a_sSeparator+callaza_a_sYYYYMMDD.Substring(2,2);
			return out_Str;

		}
		/// <summary>
		/// Inserts the separator into yyyyMMdd text to give yyyy-MM-dd style output. Characters
		/// after the eighth are ignored, and a shorter string throws.
		/// </summary>
		private string CALLAZA_m_DateToSep(string callaza_a_sYYYYMMDD, string callaza_a_sSeparator)
		{
			string out_Str = "";
			
			out_Str = callaza_a_sYYYYMMDD.Substring(0, 4) + callaza_a_sSeparator + callaza_a_sYYYYMMDD.Substring(4, 2) + callaza_a_sSeparator + callaza_a_sYYYYMMDD.Substring(6, 2);

			return out_Str;
		}
		/// <summary>
		/// Returns the text before the first '|', an empty string when '|' is the first character,
		/// and the whole input when there is no '|'; for example ABC|XY gives ABC.
		/// </summary>
		private string CALLAZA_m_GetPureBankCode(string a_sBankCodeCC)
		{
			string out_Str = "";
			string sWord = "|";
			int pos = a_sBankCodeCC.IndexOf(sWord);
			if(pos > -1)
			{
				if(pos > 0)
				{
					out_Str = a_sBankCodeCC.Substring(0, pos);
				}
				else
					out_Str = "";
			}
			else
				out_Str = a_sBankCodeCC;
			return out_Str;
		}

      #endregion
      
	}
}
