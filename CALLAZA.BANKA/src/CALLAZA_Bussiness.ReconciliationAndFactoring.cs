/*
 * Parses and rebuilds amount-with-currency text, runs a batch of entries one at a time through a
 * progress form and worker threads while a record's block flag is set, and loads published IBAN
 * and special-account lists from XML into the database before reporting the verification result.
 * CALLAZA_m_SplitValues2 and CALLAZA_m_JoinValues2 work on the same text form, with a zero amount
 * shown as empty text. CALLAZA_m_BulkInternalReconciliations sets the block flag through
 * CALLAZA_m_BlokujFaktor, starts each worker only after the previous one has ended, and clears the
 * flag again in its finally block. CALLAZA_m_LoadBankAccountsThread picks a rotating report name
 * with CALLAZA_m_SetPath and calls m_VerifyBankSK8180 before it fills special accounts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using DataTable = System.Data.DataTable;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Threading;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using CALLAZA.BANKA;
using SAPbobsCOM;
using SAPbouiCOM;
namespace CALLAZA.BANKA {
		public partial class CALLAZA_Bussiness : global::CALLAZA.Base.Bussiness.CALLAZA_Bussiness {
		/// <summary>
		/// Splits one text into an amount and a currency code. With ',' as the decimal separator
		/// and '.' as the thousand separator, "eur 1.234,56" gives the digit run "1.234,56" and the
		/// currency "EUR". Empty text, or a valid zero amount, returns true with 0 and an empty
		/// currency. An unparsable number or an unknown currency returns false with a message.
		/// </summary>
		public bool CALLAZA_m_SplitValues2(string callaza_a_sValues2, out decimal callaza_a_dNumber, out string callaza_a_sCurrency, out string callaza_a_sErrMsg) {
			bool bReturn = false;
			callaza_a_dNumber = 0;
			callaza_a_sCurrency = "";
			callaza_a_sErrMsg = "";
			try {
				// A null input throws here and ends as false with the exception message. The
				// currency text reaches the lookup in upper case.
				string sValue = callaza_a_sValues2.Trim().ToUpper();
				if (string.IsNullOrEmpty(sValue))
					return true;

				// The accepted characters are the ten digits and the configured separators. They
				// are compared as one-character strings, so a separator only matches if it is a
				// single character.
				ArrayList arrDigits = new ArrayList();
				for (int i = 0; i < 10; i++)
					arrDigits.Add(i.ToString());
				arrDigits.Add(CALLAZA_p_AddOn.CALLAZA_p_DecimalSeparator);
				arrDigits.Add(CALLAZA_p_AddOn.CALLAZA_p_ThousandSeparator);

				int iPosition = 0;
				int iStartNumber = -1;
				int iEndNumber = -1;
				string sNumber = "";
				string sCurrency = "";
				bool bIsDigit = false;

				// iPosition is 1-based, and iEndNumber marks the last character of the first digit
				// run. Only a digit directly after it extends the number. A digit after a gap
				// joins the currency text, so "12 EUR 5" gives the number "12" and the currency
				// "EUR 5", which must then pass the currency lookup.
				foreach (char cDigit in sValue.ToCharArray()) {
					iPosition++;
					bIsDigit = arrDigits.Contains(cDigit.ToString());

					if (bIsDigit && iStartNumber < 0) {
						iStartNumber = iPosition;
						iEndNumber = iPosition;
						sNumber += cDigit.ToString();
					} else if (bIsDigit && iEndNumber == iPosition - 1) {
						iEndNumber = iPosition;
						sNumber += cDigit.ToString();
					} else if (bIsDigit) {
						sCurrency += cDigit.ToString();
					} else {
						sCurrency += cDigit.ToString();
					}
				}
				// After CALLAZA_m_ConvertNumberSapToSql, the text is parsed with the invariant
				// culture, so the converted form must use '.' as its decimal point.
				sNumber = CALLAZA_m_ConvertNumberSapToSql(sNumber.Trim());
				sCurrency = sCurrency.Trim();

				decimal dNumber;
				bool bNumberIsOK = decimal.TryParse(sNumber, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out dNumber);
				// Quotes are doubled before the code goes into the SQL template, and a result of
				// "1" means the currency exists. The lookup also runs for an empty code, but its
				// result is then replaced below by the local currency.
				bool bCurrencyIsOK = (CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectExistOCRN.Replace("callaza_parameter", sCurrency.Replace("'", "''"))) == "1");
				if (sCurrency == "") {
					sCurrency = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;
					bCurrencyIsOK = true;
				}

				// A zero amount counts as success but leaves the outputs at 0 and "", so the
				// local-currency default is not returned in this case.
				if (bNumberIsOK && bCurrencyIsOK && dNumber == 0) {
					return true;
				}

				if (bNumberIsOK && bCurrencyIsOK) {
					callaza_a_dNumber = dNumber;
					callaza_a_sCurrency = sCurrency;
					bReturn = true;
				} else {
					// On failure the outputs keep their zero and empty starting values.
					callaza_a_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SplitValues2_01");
				}
			} catch (Exception ex) {
				callaza_a_sErrMsg = ex.Message;
			}
			return bReturn;


		}
		/// <summary>
		/// Inverse of CALLAZA_m_SplitValues2. A zero amount gives an empty string, which matches
		/// the split side treating empty input as zero.
		/// </summary>
		public string CALLAZA_m_JoinValues2(decimal callaza_a_dNumber, string callaza_a_sCurrency, int callaza_a_iAccuracy, bool callaza_a_bDisplayCurrencyontheRight) {
			string sReturn = "";
			try {
				if (callaza_a_dNumber == 0) {
					sReturn = "";
				} else if (callaza_a_bDisplayCurrencyontheRight) {
					// The single space between the amount and the code lets CALLAZA_m_SplitValues2
					// separate them again, since it trims the non-digit text.
					sReturn = CALLAZA_m_TransformNumberToString(callaza_a_dNumber, callaza_a_iAccuracy, true) + " " + callaza_a_sCurrency;
				} else {
					sReturn = callaza_a_sCurrency + " " + CALLAZA_m_TransformNumberToString(callaza_a_dNumber, callaza_a_iAccuracy, true);
				}
			} catch (Exception ErrorMy) {
				throw ErrorMy;
			}
			return sReturn;
		}
		/// <summary>
		/// After a Yes, sets the block flag for DocEntry, closes the caller form, opens the
		/// progress form and starts one worker per dictionary entry, passing the key as LineId.
		/// When CALLAZA_m_Keyboard reports true, the user is asked whether to stop. The run ends
		/// with a message that names DocNum. A No to the first question only shows message 03.
		/// </summary>
		public void CALLAZA_m_BulkInternalReconciliations(string callaza_a_sDocEntry, string callaza_a_sDocNum, Dictionary<string, CALLAZA_s_FHIV> callaza_a_dctHIV, SAPbouiCOM.Form callaza_a_sboForm) {
			// The wait loop below relies on callaza_i_clsFDBGND starting as null, so state left
			// over from a previous run is cleared first.
			callaza_i_iFHIVCount = 0;
			callaza_i_clsFDBGND = null;
			callaza_i_bFHIVCanceled = false;
			try {
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkInternalReconciliations_01");
				if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo) == 1) {
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkInternalReconciliations_02");
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);
					// The flag is written while the form is still open, so its CALLAZA_EBLK item
					// also shows "Y".
					CALLAZA_m_BlokujFaktor(callaza_a_sboForm, callaza_a_sDocEntry, true);
					callaza_a_sboForm.Close();
					// From here on, the null form means the later CALLAZA_m_BlokujFaktor calls
					// only run the SQL update.
					callaza_a_sboForm = null;
					// This count is the total shown in the worker's progress label.
					callaza_i_iFHIVCount = callaza_a_dctHIV.Count;
					CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDBGND", this, true);
					// The progress form sets callaza_i_clsFDBGND itself once it is created. This
					// loop waits with no time limit, so a form that fails to open hangs the call
					// here.
					while (callaza_i_clsFDBGND == null)
						System.Threading.Thread.Sleep(10);
					callaza_i_clsFDBGND.CALLAZA_p_Items["CALLAZA_EDN"].CALLAZA_p_ValueConverted = callaza_a_sDocNum;
					CALLAZA_Computer clsCALLAZA_Computer = new CALLAZA_Computer();
					callaza_i_iFHIVCounter = 0;
					foreach (KeyValuePair<string, CALLAZA_s_FHIV> kvpHIV in callaza_a_dctHIV) {
						// Entries run one at a time. The previous worker must end before the
						// shared counter and parameters are changed for the next one.
						if (callaza_i_tFHIVThread != null) {
							while (callaza_i_tFHIVThread.IsAlive)
								System.Threading.Thread.Sleep(100);
							callaza_i_tFHIVThread = null;
						}
						// The flag is reassigned for every entry, so a No answer continues with
						// the current entry.
						callaza_i_bFHIVCanceled = clsCALLAZA_Computer.CALLAZA_m_Keyboard();
						if (callaza_i_bFHIVCanceled) {
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkInternalReconciliations_06");
							// Yes leaves the loop, so the remaining entries are skipped and the
							// final message uses text 05.
							if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo) == 1) {
								break;
							}
						}
						callaza_i_clsFDBGND.CALLAZA_p_SboForm.Select();
						// The counter is raised before the worker starts, so the third of ten
						// entries shows "3/10".
						callaza_i_iFHIVCounter++;
						CALLAZA_s_FHIV Faktura = kvpHIV.Value;
						// callaza_i_htFHIVParams is shared with the worker thread, which is why it
						// is refilled only after the previous worker has ended.
						callaza_i_htFHIVParams.Clear();
						callaza_i_htFHIVParams.Add("OdberCC", Faktura.OdberCC);
						callaza_i_htFHIVParams.Add("BaseType", Faktura.BaseType);
						callaza_i_htFHIVParams.Add("Typ", Faktura.Typ);
						callaza_i_htFHIVParams.Add("BaseRef", Faktura.BaseRef);
						callaza_i_htFHIVParams.Add("BaseEntr", Faktura.BaseEntr);
						callaza_i_htFHIVParams.Add("Celkom", Faktura.Celkom);
						callaza_i_htFHIVParams.Add("Mena", Faktura.Mena);
						callaza_i_htFHIVParams.Add("TransId", Faktura.TransId);
						callaza_i_htFHIVParams.Add("Date", Faktura.Date);
						callaza_i_htFHIVParams.Add("ReconNum", "");
						callaza_i_htFHIVParams.Add("DocEntry", callaza_a_sDocEntry);
						callaza_i_htFHIVParams.Add("LineId", kvpHIV.Key);
						callaza_i_tFHIVThread = new Thread(CALLAZA_m_Thread_BulkInternalReconciliations);
						callaza_i_tFHIVThread.Start();
					}
					// The last worker ends before the progress form that it writes to is closed.
					if (callaza_i_tFHIVThread != null) {
						while (callaza_i_tFHIVThread.IsAlive)
							System.Threading.Thread.Sleep(100);
					}
					// The progress form closes before the flag is cleared, and the caller form is
					// already gone at this point.
					callaza_i_clsFDBGND.CALLAZA_p_SboForm.Close();
					CALLAZA_m_BlokujFaktor(callaza_a_sboForm, callaza_a_sDocEntry, false);
					if (callaza_i_bFHIVCanceled) {
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkInternalReconciliations_05");
					} else {
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkInternalReconciliations_04");
					}
					// %par1% becomes a line break, and the document number goes at the end.
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n") + callaza_a_sDocNum;
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);
				} else {
					// Even on this path, the finally block still writes "N" to the block flag.
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BulkInternalReconciliations_03");
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);
				}
			} catch (Exception ex) {
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1);
			} finally {
				// This block runs on every path. A worker can still be alive here only when an
				// exception broke out of the loop, and it is aborted before the flag is cleared
				// again.
				callaza_i_iFHIVCount = 0;
				callaza_i_clsFDBGND = null;
				callaza_i_bFHIVCanceled = false;
				if (callaza_i_tFHIVThread != null) {
					if (callaza_i_tFHIVThread.IsAlive) {
						callaza_i_tFHIVThread.Abort();
					}
					callaza_i_tFHIVThread = null;
				}
				CALLAZA_m_BlokujFaktor(callaza_a_sboForm, callaza_a_sDocEntry, false);
				System.GC.Collect();
			}
		}
		/// <summary>
		/// Runs on its own thread for one entry. It sets the progress form's activation and
		/// selection flags, makes that form its own caller, updates the "counter/total" label and
		/// activates menu item 9459. It reads the counters set by the loop, which stay unchanged
		/// while it runs.
		/// </summary>
		private void CALLAZA_m_Thread_BulkInternalReconciliations() {
			try {
				callaza_i_clsFDBGND.CALLAZA_p_F120060803Activated = true;
				callaza_i_clsFDBGND.CALLAZA_p_F120060803Selected = false;
				callaza_i_clsFDBGND.CALLAZA_p_F120060805Activated = false;
				callaza_i_clsFDBGND.CALLAZA_p_F120060805Selected = false;
				callaza_i_clsFDBGND.CALLAZA_p_CallerForm = callaza_i_clsFDBGND;
				callaza_i_clsFDBGND.CALLAZA_p_Items["CALLAZA_EPB"].CALLAZA_p_ValueConverted = callaza_i_iFHIVCounter.ToString() + "/" + callaza_i_iFHIVCount.ToString();
				CALLAZA_p_SboApplication.ActivateMenuItem("9459");
			} catch (Exception ErrorMy) {
				throw ErrorMy;
			}
		}
		/// <summary>
		/// Fills the update template with the key and "Y" or "N" and runs it. The form item is set
		/// only when the SQL succeeds, and a failed update raises nothing here. The key is inserted
		/// without quotes, so callers pass the numeric DocEntry.
		/// </summary>
		public void CALLAZA_m_BlokujFaktor(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sKey, bool callaza_a_sBlokuj) {
			try {
				string sSQL = callaza_i_sSelectUpdateBLK.Replace("callaza_parameter1", callaza_a_sKey);
				sSQL = sSQL.Replace("callaza_parameter2", callaza_a_sBlokuj ? "Y" : "N");
				if (CALLAZA_m_ExecSQLCommand(sSQL, ref callaza_i_sErrMsg)) {
					if (callaza_a_sboForm != null) {
						CALLAZA_m_SetItemValue(callaza_a_sboForm, "CALLAZA_EBLK", callaza_a_sBlokuj ? "Y" : "N");
					}
				}

			} catch (Exception ex) {
				throw ex;
			}

		}
		/// <summary>
		/// Returns true, after showing message 01, only for exactly "Y". Any other value, such as
		/// "y" or "N", returns false with no message.
		/// </summary>
		public bool CALLAZA_m_BlokovanyFaktor(string callaza_a_sValue) {
			bool bReturn = true;
			if (callaza_a_sValue != "Y") {
				bReturn = false;
			} else {
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_BlokovanyFaktoring_01");
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);
			}
			return bReturn;
		}
		/// <summary>
		/// Any first value other than the text "0" counts as blocked.
		/// </summary>
		public bool CALLAZA_m_IsBlokovanyFaktor() {
			bool bReturn = false;
			try {
				bReturn = (this.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectBLK) != "0");
			} catch (Exception ErrorMy) {
				throw ErrorMy;
			}
			return bReturn;
		}

		/// <summary>
		/// Asks for confirmation, shows a warning on the status bar, then starts the work on a new
		/// thread and returns without waiting. Only errors raised while starting reach this catch.
		/// </summary>
		public void CALLAZA_m_LoadBankAccounts() {
			try {
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadBankAccounts_01");
				if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo) == 1) {
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadBankAccounts_06");
					CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
					Thread tWaitMessage = new Thread(CALLAZA_m_LoadBankAccountsFilesThread);
					tWaitMessage.Start();
				}
			} catch (Exception ErrorMy) {
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sFormName + ".CALLAZA_m_LoadBankAccounts :: " + ErrorMy.Message, 1);
			}

		}
		/// <summary>
		/// Loads the IBAN list and the special-account list from XML, refreshes the stored rows for
		/// known vendors, runs the verification procedure and counts its rows. It then offers to
		/// write a report and open it in Notepad. Any exception ends the run with a message box.
		/// </summary>
		public void CALLAZA_m_LoadBankAccountsThread() {
			StreamWriter sw = null;
			try {
				string RgPath = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
				string IBAN = "ds_dph_iban"; 
				string OUD = "ds_dph_oud"; 
				DataSet dsR65IN = null;
				string sDTA = "";
				string sCC = "";
				string sICO = "";
				string sIBAN = "";
				string sNAZOV = "";
				string sMsg = "";
				DataTable dtVendors = null;

				// Both lists are matched against these vendors. With no vendors, neither list is
				// loaded.
				dtVendors = CALLAZA_m_GetDataTable(callaza_i_sSelectDodavatelia);
				int iOverenych = 0; // pocet overenych dodavatelov
				int iExistujeOud = 0;
				int iNeExistujuOUD = 0;
				ArrayList alDSO = new ArrayList();
				ArrayList alDS = new ArrayList();
				// The name is chosen on every run, but the file is only created if the user agrees
				// to write the report.
				string RgFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + "HOBU_";
				// Chooses a numbered file name such as HOBU_007.txt; see CALLAZA_m_SetPath.
				RgFile = CALLAZA_m_SetPath(RgFile, "txt");
				//Nacitanie zoznamu zverejnenych IBAN
				dsR65IN = new DataSet();
				// The schema is read before the data so the tables have their defined columns.
				// Turning off constraints lets rows load even if they break the schema's keys.
				dsR65IN.ReadXmlSchema(RgPath + IBAN + ".xsd");
				dsR65IN.EnforceConstraints = false;
				dsR65IN.ReadXml(RgPath + IBAN + ".xml");
				// Rows are deleted and inserted only when the header, item and vendor tables all
				// have rows, so an empty list keeps the rows stored before.
				if (dsR65IN.Tables["ZoznamPlatitDPHIBAN"].Rows.Count > 0 && dsR65IN.Tables["ITEM"].Rows.Count > 0 && dtVendors.Rows.Count > 0) {
					sDTA = dsR65IN.Tables["ZoznamPlatitDPHIBAN"].Rows[0]["DatumAktualizacieZoznamu"].ToString();
					// Takes characters 5-8, then 3-4, then 1-2, turning an eight-character
					// day-month-year text into year-month-day. A shorter text throws and ends the
					// whole load.
					sDTA = sDTA.Substring(4, 4) + sDTA.Substring(2, 2) + sDTA.Substring(0, 2);
					// A copy takes the date, so the template keeps its placeholder for later runs.
					string sInsertIBAN = callaza_i_sInsertIBAN.Replace("@CALLAZA_DTA", sDTA);
					// Old rows are cleared just before the refill.
					CALLAZA_m_GetDataSupply(callaza_i_sDeleteIBAN);
					foreach (DataRow drR65IN in dsR65IN.Tables["ITEM"].Rows) {
						sICO = drR65IN["IC_DPH"].ToString();
						// Only items whose IC_DPH equals a vendor's LicTradNum are stored. Quotes
						// in the values are doubled for the SQL literals.
						if (sICO != "" && dtVendors.Select("LicTradNum='" + sICO + "'").GetLength(0) > 0) {
							sCC = sInsertIBAN.Replace("@CALLAZA_ICDPH", sICO.Replace("'", "''"));
							sCC = sCC.Replace("@CALLAZA_ICO", drR65IN["ICO"].ToString().Replace("'", "''"));
							sCC = sCC.Replace("@CALLAZA_IBAN", drR65IN["IBAN"].ToString().Replace("'", "''"));
							sCC = sCC.Replace("@CALLAZA_NAZS", drR65IN["NAZOV_SUBJEKTU"].ToString().Replace("'", "''"));
							CALLAZA_m_GetDataSupply(sCC);
						}
					}
				}

				//Nacitanie zoznamu osobitneho uctu
				dsR65IN = null;
				// The special-account list goes through the same steps with its own header table
				// and templates.
				dsR65IN = new DataSet();
				dsR65IN.ReadXmlSchema(RgPath + OUD + ".xsd");
				dsR65IN.EnforceConstraints = false;
				dsR65IN.ReadXml(RgPath + OUD + ".xml");
				if (dsR65IN.Tables["ZoznamPlatitDPHsOUD"].Rows.Count > 0 && dsR65IN.Tables["ITEM"].Rows.Count > 0 && dtVendors.Rows.Count > 0) {
					sDTA = dsR65IN.Tables["ZoznamPlatitDPHsOUD"].Rows[0]["DatumAktualizacieZoznamu"].ToString();
					sDTA = sDTA.Substring(4, 4) + sDTA.Substring(2, 2) + sDTA.Substring(0, 2);
					string sInsertOUD = callaza_i_sInsertOUD.Replace("@CALLAZA_DTA", sDTA);
					CALLAZA_m_GetDataSupply(callaza_i_sDeleteOUD);
					foreach (DataRow drR65IN in dsR65IN.Tables["ITEM"].Rows) {
						sICO = drR65IN["IC_DPH"].ToString();
						if (sICO != "" && dtVendors.Select("LicTradNum='" + sICO + "'").GetLength(0) > 0) {
							sCC = sInsertOUD.Replace("@CALLAZA_ICDPH", sICO.Replace("'", "''"));
							sCC = sCC.Replace("@CALLAZA_ICO", drR65IN["ICO"].ToString().Replace("'", "''"));
							sCC = sCC.Replace("@CALLAZA_IBAN", drR65IN["IBAN"].ToString().Replace("'", "''"));
							sCC = sCC.Replace("@CALLAZA_NAZS", drR65IN["NAZOV_SUBJEKTU"].ToString().Replace("'", "''"));
							CALLAZA_m_GetDataSupply(sCC);
						}
					}
				}
				dsR65IN.Dispose();
				ArrayList alCommandParams = new ArrayList();
				// The procedure takes no parameters. Each result row supplies CardCode,
				// LicTradNum, IBAN, CardName, CALLAZA_OVER and OUD.
				CALLAZA_ResultSP oResultSP = CALLAZA_m_RunStoredProcedure("sp_CALLAZA_AB_BulkVerifyBankAccounts", alCommandParams, false);
				if (!oResultSP.CALLAZA_p_IsError) {
					if (oResultSP.CALLAZA_p_ResultTable.Rows.Count > 0) {
						string sCardCode = "";
						string sIc = "";
						string sCisloUctu = "";
						string sNaz = "";
						foreach (DataRow dr in oResultSP.CALLAZA_p_ResultTable.Rows) {
							sCardCode = dr["CardCode"].ToString();
							sIc = dr["LicTradNum"].ToString();
							sCisloUctu = dr["IBAN"].ToString();
							sNaz = dr["CardName"].ToString();
							// Rows marked "Y" are counted as verified and go to the first report
							// section. All others are counted in iNeExistujuOUD and go to the
							// second. Columns are padded to 15, 32 and 34 characters and separated
							// by tabs.
							if (dr["CALLAZA_OVER"].ToString() == "Y") {
								iOverenych++;
								alDSO.Add(sCardCode.PadRight(15, ' ') + "\t" + sIc.PadRight(32, ' ') + "\t" + sCisloUctu.PadRight(34, ' ') + "\t" + sNaz);
							} else {
								iNeExistujuOUD++;
								alDS.Add(sCardCode.PadRight(15, ' ') + "\t" + sIc.PadRight(32, ' ') + "\t" + sCisloUctu.PadRight(34, ' ') + "\t" + dr["OUD"].ToString());
								alDS.Add(sCardCode.PadRight(15, ' ') + "\t" + sIc.PadRight(32, ' ') + "\t" + sCisloUctu.PadRight(34, ' ') + "\t" + dr["OUD"].ToString().PadRight(34, ' ') + "\t" + sNaz);
							}
						}
						DataRow[] drsRow;
						// Special accounts are added only after bank 8180 is known to exist. If it
						// cannot be created, a message is shown and none are added.
						drsRow = oResultSP.CALLAZA_p_ResultTable.Select("OUD<>''");
						if (drsRow.Length > 0) {
							if (m_VerifyBankSK8180(out callaza_i_sErrMsg)) {
								// m_DoplnOUD runs once per distinct partner, using that partner's
								// first result row. Reassigning drsRow inside the loop does not
								// change the sequence, which was built from the earlier array.
								foreach (object cardCode in drsRow.AsEnumerable().Select(row => row["CardCode"]).Distinct()) {
									drsRow = oResultSP.CALLAZA_p_ResultTable.Select("CardCode='" + cardCode + "'");
									m_DoplnOUD(drsRow[0]["CardCode"].ToString(), drsRow[0]["OUD"].ToString(), ref iExistujeOud, out callaza_i_sErrMsg);
								}
							} else {
								CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);
							}
						}
					}
				} else {
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(oResultSP.CALLAZA_p_ErrorDescription, 1);
				}
				// %par4% in text 02 becomes a line break before text 03 is appended. The %par4%
				// left in text 03 then becomes the report path, so this order matters.
				sMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadBankAccounts_02");
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadBankAccounts_03");
				sMsg = sMsg.Replace("%par1%", oResultSP.CALLAZA_p_ResultTable.Rows.Count.ToString());
				sMsg = sMsg.Replace("%par2%", iOverenych.ToString());
				sMsg = sMsg.Replace("%par3%", iNeExistujuOUD.ToString());
				sMsg = sMsg.Replace("%par4%", "\r\n");
				sMsg = sMsg.Replace("%par5%", iExistujeOud.ToString());
				sMsg += "\r\n";
				callaza_i_sErrMsg = sMsg + callaza_i_sErrMsg;
				callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", RgFile);

				// Yes writes the summary, header 07, the verified section and the other section,
				// each with its heading only if it has lines, then opens Notepad. A failure to
				// start Notepad is ignored.
				if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo) == 1) {
					sw = new StreamWriter(RgFile);
					sw.WriteLine(sMsg);
					sw.WriteLine(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadBankAccounts_07"));
					sw.WriteLine();
					if (alDSO.Count > 0) {
						sw.WriteLine(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadBankAccounts_04"));
					}
					for (int k = 0; k < alDSO.Count; k++) {
						sw.WriteLine(alDSO[k].ToString());
					}
					if (alDS.Count > 0) {
						if (alDSO.Count > 0)
							sw.WriteLine();
						sw.WriteLine(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadBankAccounts_05"));
					}
					for (int k = 0; k < alDS.Count; k++) {
						sw.WriteLine(alDS[k].ToString());
					}
					try {
						System.Diagnostics.Process.Start("notepad.exe", "\"" + RgFile + "\"");
					} catch {
					}
				}
			} catch (Exception ErrorMy) {
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sFormName + ".CALLAZA_m_LoadBankAccounts :: " + ErrorMy.Message, 1);
			} finally {
				// The writer is closed on every path, including an exception while writing.
				if (sw != null) {
					sw.Close();
					sw.Dispose();
				}
			}
		}
		/// <summary>
		/// Returns the first missing name from base+"000" to base+"100", padded to three digits.
		/// The old files are pruned in two halves so the numbers rotate.
		/// </summary>
		private string CALLAZA_m_SetPath(string callaza_a_sFile, string callaza_a_sFTOutput) {
			string sPath;
			try {
				string sSeparator = "." + callaza_a_sFTOutput.ToString();
				sPath = "";
				int i = 0;
				for (i = 0; i <= 100; i++) {
					if (i < 100) {
						if (i < 10) {
							sPath = callaza_a_sFile + "00" + i.ToString() + sSeparator;
						} else {
							sPath = callaza_a_sFile + "0" + i.ToString() + sSeparator;
						}
					} else {
						sPath = callaza_a_sFile + i.ToString() + sSeparator;
					}
					if (!System.IO.File.Exists(sPath)) {
						// When 050 is the free slot, files 091-100 from the previous cycle are
						// deleted.
						if (i == 50) {
							string sPath2 = "";
							for (int j = 91; j <= 100; j++) {
								if (j < 100) {
									sPath2 = callaza_a_sFile + "0" + j.ToString() + sSeparator;
								} else {
									sPath2 = callaza_a_sFile + j.ToString() + sSeparator;
								}
								if (System.IO.File.Exists(sPath2)) {
									System.IO.File.Delete(sPath2);
								}
							}
						}
						break;
					}
				}
				// Reaching 100 means 000-099 all exist. Files 000-090 are then deleted and
				// base+"000" is returned. If even 100 exists, i ends at 101 and the existing name
				// ending in 100 is returned, to be overwritten.
				if (i == 100) {
					i = 0;
					for (i = 0; i <= 90; i++) {
						if (i < 10) {
							sPath = callaza_a_sFile + "00" + i.ToString() + sSeparator;
						} else {
							sPath = callaza_a_sFile + "0" + i.ToString() + sSeparator;
						}
						if (System.IO.File.Exists(sPath)) {
							System.IO.File.Delete(sPath);
						}
					}
					sPath = callaza_a_sFile + "000" + sSeparator;
				}
			} catch (Exception ErrorMy) {
				throw ErrorMy;
			}
			return sPath;
		}

		/// <summary>
		/// Returns true when an SK bank with code 8180 already exists, or was just added through
		/// the DI API. Returns false with a message when adding it fails. An exception thrown by
		/// the lookup leaves the result true and puts the message in a_sErrMsg.
		/// </summary>
		public bool m_VerifyBankSK8180(out string a_sErrMsg) {
			bool bReturn = true;
			a_sErrMsg = "";
			try {
				string sSQL = "SELECT COUNT (1) FROM ODSC WHERE \"CountryCod\"='SK' AND \"BankCode\"='8180'";
				string sID = CALLAZA_m_GetFirstValueFromRecord(sSQL);
				// Only an exact "0" count triggers creation. Add returns 0 on success, and any
				// other value is followed by GetLastError for the message.
				if (sID == "0") {
					bReturn = false;
					Banks oBank = (Banks)CALLAZA_p_SboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oBanks);
					oBank.BankCode = "8180";
					oBank.BankName = "Štátna pokladnica SR";
					oBank.SwiftNo = "SPSRSKBAXXX";
					oBank.CountryCode = "SK";
					int iReturn = oBank.Add();
					if (iReturn == 0) {
						bReturn = true;
					} else {
						CALLAZA_p_SboCompany.GetLastError(out iReturn, out callaza_i_sErrMsg);
						a_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_VerifyBankSK8180_01") + "\r\n" + callaza_i_sErrMsg;
					}
				}
			} catch (Exception ErrorMy) {
				a_sErrMsg = ErrorMy.Message;
			}
			return bReturn;
		}
	}
}
