/*
 * Exports batches of bank payments to files, saves payment drafts, fills matrices on SAP Business
 * One forms from data sources and data tables, reads options and duplicate counts by query, and
 * splits or joins strings that hold an amount with a currency. CALLAZA_m_CreateFileToBank picks a
 * file writer and a file name from the output structure code, then records the finished export
 * through CALLAZA_m_SaveFinished and reports the outcome in one message box. The matrix helpers
 * all follow the same row cycle: position a record, fill user data sources, then push the values
 * into the matrix line with SetLineData. Messages pass through the shared instance field
 * callaza_i_sErrMsg, and the export method also rewrites the shared query field
 * callaza_i_sSelectPLPR_01. CALLAZA_m_SplitValues2 and CALLAZA_m_JoinValues2 are inverse for the
 * zero case: a zero amount is rendered as an empty string, and an empty string parses back to
 * zero.
 */
using System;
using System.Collections;
using System.Data;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.Form;

namespace CALLAZA.BANKA
{
	/// <summary>
	/// Class containing all functions oriented on applicational business logic.
	/// </summary>
	public class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
	{
		// **************************************************************************************************

		/// <summary>
		/// Function to save file with payments which lectors can recognize
		/// </summary>
		/// <param name="callaza_a_sPayMethCod">Payments Method</param>
		/// <param name="callaza_a_bGroupPayments">Indicator if file shou be grouped</param>
		/// <param name="a_sTypPlatby">Type of payment</param>
		/// <param name="callaza_a_sStrOut">Structure of output file</param>
		/// <param name="callaza_a_sSeries">Series</param>
		/// <param name="a_bErrSoft">Indicator if error is SOAP Exception</param>
		/// <returns>Indicator if batxh payment were correctly exported</returns>
		public bool CALLAZA_m_CreateFileToBank(string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string a_sTypPlatby, string callaza_a_sStrOut, string callaza_a_sSeries, string a_sSpecific, out bool a_bErrSoft)
		{
			// Stays false unless the file is written and CALLAZA_m_SaveFinished succeeds. Every
			// other path, including exceptions, returns false.
			bool callaza_loc_bReturn = false;
			// Out parameters must be assigned before any return. Only the C04O and C05O writers
			// can change this value later.
			a_bErrSoft = false;

			try
			{
				string callaza_loc_sPath;
				string callaza_loc_sFileName;
				string callaza_loc_sExtension;
				string callaza_loc_sShortFileName = "";
				bool callaza_loc_bRun = true;
				
				// Reads the output directory and file extension configured for the payment method.
				// Both are validated before they are used.
				CALLAZA_m_GetOutputDir(callaza_a_sPayMethCod, out callaza_loc_sPath, out callaza_loc_sExtension);

				// An empty path or extension, or an extension that is only ".", stops the export
				// with a message. This check also guards the Substring call below, which would
				// throw on an empty path.
				if (callaza_loc_sPath == "" || callaza_loc_sExtension == "" || callaza_loc_sExtension == ".")
				{
					callaza_loc_bRun = false;
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateFileToBank_05");
					CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
				}
				
				if (callaza_loc_bRun)
				{
					// Appends a trailing backslash when it is missing, so "C:\Out" becomes
					// "C:\Out\". Each writer can then append the file name directly.
					if (callaza_loc_sPath.Substring(callaza_loc_sPath.Length-1, 1) != @"\")
					{
						callaza_loc_sPath = callaza_loc_sPath + @"\";
					}
					
					// Adds a leading dot when it is missing, so a configured "txt" becomes ".txt".
					if (callaza_loc_sExtension.Substring(0, 1) != ".")
					{
						callaza_loc_sExtension = "." + callaza_loc_sExtension;
					}

					//****************************************************************************************
					// Nastavenie SQL stringu na selektovanie po platbach a riadkoch PP vzhladom k parametru Ext01
					if (_drNastavenia["U_WELRILIO_ZPPD"].ToString() == "Y") { callaza_i_sSelectPLPR_01 = callaza_i_sSelectPLPR_01X; }						 
					// The preceding line can swap in the alternative query when the setting
					// U_WELRILIO_ZPPD is "Y". The placeholder is then filled with "N". Both writes
					// change the instance field itself, so after the first call the placeholder is
					// gone and the swap persists for later calls on the same object.
					callaza_i_sSelectPLPR_01 = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Ext01)", "N");

					// Each output structure code selects one writer and one base file name. An
					// unrecognised code ends in the default branch with no file written.
					switch (callaza_a_sStrOut)
					{
						//****** K O M E R C I A L B A N K A **********
						case "K01O" : //KM Banka, MOM a SEPO formát Template výstupu 
							// The base name is six characters taken from index 2 of the date
							// string, followed by "001". The integer 3 passed to the writer equals
							// the length of that trailing counter. Cases ending in "01" pass 2
							// instead.
							callaza_loc_sFileName = this.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "001";
							callaza_loc_bRun = CALLAZA_m_CreateFile_KM_T(callaza_a_sStrOut, callaza_loc_sPath, callaza_loc_sFileName, callaza_loc_sExtension, 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sShortFileName);
						break;

						//****** G E M I N I **********
						case "G01O" : //Gemini Template výstupu
							callaza_loc_sFileName = this.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "001";
							callaza_loc_bRun = CALLAZA_m_CreateFile_Gemini_T(callaza_a_sStrOut, callaza_loc_sPath, callaza_loc_sFileName, callaza_loc_sExtension, 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sShortFileName);
						break;

						case "G02O" : //Gemini Template collective výstupu
						case "G03O" : //Gemini Template individual výstupu
						case "G04O" : //Gemini Template Internet Banking výstupu
							callaza_loc_sFileName = this.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "001";
							callaza_loc_bRun = CALLAZA_m_CreateFile_Gemini_Z(callaza_a_sStrOut, callaza_loc_sPath, callaza_loc_sFileName, callaza_loc_sExtension, 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sShortFileName);
						break;

						//****** V Ú B **********
						case "V01O" : //VÚB SDF Template výstupu
							callaza_loc_sFileName = this.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "001";
							callaza_loc_bRun = CALLAZA_m_CreateFile_VB_SDF_T(callaza_a_sStrOut, callaza_loc_sPath, callaza_loc_sFileName, callaza_loc_sExtension, 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sShortFileName);
						break;
						case "V02O" : //VÚB SDF Template collective výstupu
							callaza_loc_sFileName = this.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "001";
							callaza_loc_bRun = CALLAZA_m_CreateFile_VB_SDF_Z(callaza_a_sStrOut, callaza_loc_sPath, callaza_loc_sFileName, callaza_loc_sExtension, 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sShortFileName);
						break;

						//****** M O N E T A **********
						case "M01O" : //Monet Template výstupu
							callaza_loc_sFileName = this.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";
							callaza_loc_bRun = CALLAZA_m_CreateFile_MC3_2CZ_T(callaza_a_sStrOut, callaza_loc_sPath, callaza_loc_sFileName, callaza_loc_sExtension, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sShortFileName);
						break;

						case "M03O" : //Monet 2 SK Template výstupu
							callaza_loc_sFileName = this.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";
							callaza_loc_bRun = CALLAZA_m_CreateFile_MC3_2SK_T(callaza_a_sStrOut, callaza_loc_sPath, callaza_loc_sFileName, callaza_loc_sExtension, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sShortFileName);
						break;

						case "M02O" : //Monet Template collective výstupu 
							callaza_loc_sFileName = this.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";
							callaza_loc_bRun = CALLAZA_m_CreateFile_MC3_2CZ_Z(callaza_a_sStrOut, callaza_loc_sPath, callaza_loc_sFileName, callaza_loc_sExtension, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sShortFileName);
						break;

						case "M04O" : //Monet 2 SK Template collective výstupu
							callaza_loc_sFileName = this.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";
							callaza_loc_bRun = CALLAZA_m_CreateFile_MC3_2SK_Z(callaza_a_sStrOut, callaza_loc_sPath, callaza_loc_sFileName, callaza_loc_sExtension, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sShortFileName);
						break;

						//****** A B O  **********
						case "A01O" : //ABO Template výstupu
							callaza_loc_sFileName = this.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "001";
							callaza_loc_bRun = CALLAZA_m_CreateFile_ABO_T(callaza_a_sStrOut, callaza_loc_sPath, callaza_loc_sFileName, callaza_loc_sExtension, 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sShortFileName);
						break;

						case "A02O" : //ABO Template individual výstupu
							callaza_loc_sFileName = this.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "001";
							callaza_loc_bRun = CALLAZA_m_CreateFile_ABO_Z(callaza_a_sStrOut, callaza_loc_sPath, callaza_loc_sFileName, callaza_loc_sExtension, 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sShortFileName);
						break;

						//****** C I T I B A N K **********
						case "C01O" : //The Citibank, n.a. Template výstupu
							callaza_loc_sFileName = this.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";
							callaza_loc_bRun = CALLAZA_m_CreateFile_CitiDirect_T(callaza_a_sStrOut, callaza_loc_sPath, callaza_loc_sFileName, callaza_loc_sExtension, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sShortFileName);
						break;

						case "C02O" : //The Citibank, n.a. Template collective výstupu
							callaza_loc_sFileName = this.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";
							callaza_loc_bRun = CALLAZA_m_CreateFile_CitiDirect_Z(callaza_a_sStrOut, callaza_loc_sPath, callaza_loc_sFileName, callaza_loc_sExtension, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sShortFileName);
						break;

						//****** D E R B Y **********
						case "D01O" : //Derby Template výstupu
							callaza_loc_sFileName = this.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";
							callaza_loc_bRun = CALLAZA_m_CreateFile_Derby_T(callaza_a_sStrOut, callaza_loc_sPath, callaza_loc_sFileName, callaza_loc_sExtension, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sShortFileName);
						break;

						case "D02O" : //Derby Template individual výstupu
							callaza_loc_sFileName = this.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";
							callaza_loc_bRun = CALLAZA_m_CreateFile_Derby_Z(callaza_a_sStrOut, callaza_loc_sPath, callaza_loc_sFileName, callaza_loc_sExtension, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sShortFileName);
						break;

						//****** C a n D o **********
						case "C03O" : //C - can do Template individual - výstupu
							callaza_loc_sFileName = this.CALLAZA_m_GetCurrentDateForSQL(false).Substring(2, 6) + "01";
							callaza_loc_bRun = CALLAZA_m_CreateFile_CDF_Z(callaza_a_sStrOut, callaza_loc_sPath, callaza_loc_sFileName, callaza_loc_sExtension, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sShortFileName);
						break;

						//****** G E R M A N Y **********
						case "S01O" : //SEPA
							// The XML cases append a fixed suffix to the full date string instead
							// of a substring. They also pass ".xml" instead of the configured
							// extension, so for these codes the configured extension only has to
							// pass the validation above.
							callaza_loc_sFileName = this.CALLAZA_m_GetCurrentDateForSQL(false) + "PAIN001001";
							callaza_loc_bRun = CALLAZA_m_CreateFile_SEPA01(callaza_a_sStrOut, callaza_loc_sPath, callaza_loc_sFileName, ".xml", 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sShortFileName);
						break;
						case "S02O" : //SEPA
							callaza_loc_sFileName = this.CALLAZA_m_GetCurrentDateForSQL(false) + "PAIN001001";
							callaza_loc_bRun = CALLAZA_m_CreateFile_SEPACB(callaza_a_sStrOut, callaza_loc_sPath, callaza_loc_sFileName, ".xml", 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sShortFileName);
						break;

						//***** CITIBANK Česká Republika
						case "C04O" : //CB LCY
							// Only these two cases use a_sSpecific, which becomes part of the name
							// between the prefix and the date. They are also the only writers that
							// receive a_bErrSoft, so they can report a failure through it even
							// when the method returns false.
							callaza_loc_sFileName = "LCY-" + a_sSpecific + "-" + this.CALLAZA_m_GetCurrentDateForSQL(false) + "-01";
							callaza_loc_bRun = CALLAZA_m_CreateFile_CitiBank_T(callaza_a_sStrOut, callaza_loc_sPath, callaza_loc_sFileName, callaza_loc_sExtension, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sShortFileName, out a_bErrSoft);
						break;
						case "C05O" : //CB FCY
							callaza_loc_sFileName = "FCY-" + a_sSpecific + "-" + this.CALLAZA_m_GetCurrentDateForSQL(false) + "-01";
							callaza_loc_bRun = CALLAZA_m_CreateFile_CitiBank_Z(callaza_a_sStrOut, callaza_loc_sPath, callaza_loc_sFileName, callaza_loc_sExtension, 2, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sShortFileName, out a_bErrSoft);
						break;
						case "C06O" : //CB SEPA DOM
							callaza_loc_sFileName = this.CALLAZA_m_GetCurrentDateForSQL(false) + "CBDOM001";
							callaza_loc_bRun = CALLAZA_m_CreateFile_CitiBank_TX(callaza_a_sStrOut, callaza_loc_sPath, callaza_loc_sFileName, ".xml", 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sShortFileName);
						break;
						case "C07O" : //CB SEPA FOR
							callaza_loc_sFileName = this.CALLAZA_m_GetCurrentDateForSQL(false) + "CBFOR001";
							callaza_loc_bRun = CALLAZA_m_CreateFile_CitiBank_ZX(callaza_a_sStrOut, callaza_loc_sPath, callaza_loc_sFileName, ".xml", 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sShortFileName);
						break;
						case "S03O" : //CB SEPA
							callaza_loc_sFileName = this.CALLAZA_m_GetCurrentDateForSQL(false) + "PAIN001001";
							callaza_loc_bRun = CALLAZA_m_CreateFile_CitiBank_SX(callaza_a_sStrOut, callaza_loc_sPath, callaza_loc_sFileName, ".xml", 3, callaza_a_sPayMethCod, callaza_a_bGroupPayments, callaza_a_sSeries, out callaza_loc_sShortFileName);
						break;

						// Shows the message for an unsupported output structure and leaves
						// callaza_loc_bRun false, which skips the save step below.
						default :
							callaza_loc_bRun = false;
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateFileToBank_01");
							CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
						break;
					}
				}

				// Reached only when validation passed and the writer returned true. When the
				// writer fails, this method itself shows no further message.
				if (callaza_loc_bRun)
				{
					string callaza_loc_sMsg2 = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateFileToBank_02");				
					// Fills %par1% with the file name returned by the writer and %par2% with the
					// series. A newline separates this text from the status message added at the
					// end.
					callaza_loc_sMsg2 = callaza_loc_sMsg2.Replace("%par1%", callaza_loc_sShortFileName) + "\n";
					callaza_loc_sMsg2 = callaza_loc_sMsg2.Replace("%par2%", callaza_a_sSeries);

					// If the returned name contains the output directory, that prefix is stripped,
					// so "C:\Out\A.txt" becomes "A.txt" before it is recorded.
					string callaza_loc_sFilePath = callaza_loc_sShortFileName.Replace(callaza_loc_sPath, "");

					// The export counts as successful only after CALLAZA_m_SaveFinished accepts
					// the payment type, series and file name. A file written to disk whose record
					// fails still returns false.
					if (CALLAZA_m_SaveFinished(a_sTypPlatby, callaza_a_sSeries, callaza_loc_sFilePath))
					{
						callaza_loc_bReturn = true;
						
						// The payment types PLN and PPL each get their own success text. Any other
						// type appends nothing to the file message.
						if (a_sTypPlatby == "PLN")
						{
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateFileToBank_03");
						}
						else if (a_sTypPlatby == "PPL")
						{
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateFileToBank_06");
						}
						else
						{
                            callaza_i_sErrMsg = "";
						}
					}
					else
					{
						// Mirrors the success branch with the failure texts for PLN and PPL. Other
						// types again append nothing.
						if (a_sTypPlatby == "PLN")
						{
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateFileToBank_04");
						}
						else if (a_sTypPlatby == "PPL")
						{
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateFileToBank_07");
						}
						else
						{
							callaza_i_sErrMsg = "";
						}
					}
					
					// Shows one combined message: the file line first, then the status text for
					// the payment type.
					CALLAZA_p_SboApplication.MessageBox(callaza_loc_sMsg2 + callaza_i_sErrMsg, 1, "OK", "", "");
				}
			}
			catch (System.Exception ex)
			{
				// Any exception, including one thrown inside a writer, is shown as a message box
				// and the method returns false.
				CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}

			// True means the file was written and its record saved. False covers invalid
			// configuration, an unknown structure, a writer failure, a save failure or an
			// exception.
			return callaza_loc_bReturn;
		}



		// **************************************************************************************************

		/// <summary>
		/// Function to save file with draft of payments which lectors can recognize
		/// </summary>
		/// <param name="callaza_a_sSeries">Series</param>
		/// <returns>Indicator if batxh payment were correctly exported</returns>
		public bool CALLAZA_m_CreateDraft(string callaza_a_sSeries)
		{
			// Becomes true only when CALLAZA_m_SaveDraft succeeds. On failure without an
			// exception, no message is shown here.
			bool callaza_loc_bReturn = false;

			try
			{
				// Saves the draft of the given series. The confirmation message is built and shown
				// only after the save succeeds.
				if (CALLAZA_m_SaveDraft(callaza_a_sSeries))
				{
					callaza_loc_bReturn = true;
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateDraft_01");
					// Fills the %par1% placeholder of the confirmation text with the series.
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sSeries);
					CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");						
				}
			}

			catch (System.Exception ex)
			{
				// Exceptions are reported to the user rather than rethrown, so the caller only
				// sees false.
				CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}

			return callaza_loc_bReturn;
		}




		// **************************************************************************************************

		/// <summary>
        /// Funcion to add new item to the form - for preview payments
        /// </summary>
        /// <param name="callaza_a_sboForm">Form</param>
        /// <param name="callaza_a_sName">Item UID</param>
        /// <param name="callaza_a_sboBoFormItemTypes">Item type</param>
        /// <param name="callaza_a_iTop">Top</param>
        /// <param name="callaza_a_iLeft">Left</param>
        /// <param name="callaza_a_iWidth">Width</param>
        /// <param name="callaza_a_iHeight">Height</param>
        /// <param name="callaza_a_sLinkTo">LinkTo</param>
        /// <param name="callaza_a_bEnabled">Enabled</param>
        /// <param name="callaza_a_bVisible">Visible</param>
        /// <param name="callaza_a_iFromPane">FromPane</param>
        /// <param name="callaza_a_iToPane">ToPane</param>
        /// <returns></returns>
        public SAPbouiCOM.Item CALLAZA_m_FormItemAdd(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sName, SAPbouiCOM.BoFormItemTypes callaza_a_sboBoFormItemTypes, int callaza_a_iTop, int callaza_a_iLeft, int callaza_a_iWidth, int callaza_a_iHeight, string callaza_a_sLinkTo, bool callaza_a_bEnabled, bool callaza_a_bVisible, int callaza_a_iFromPane, int callaza_a_iToPane)
		{
			// Remains null only when Items.Add throws, and in that case the exception is rethrown,
			// so callers never receive null from a normal return.
			SAPbouiCOM.Item callaza_loc_sboItem = null;

			try
			{
				// Items.Add creates the item under the given UID. A UID that already exists on the
				// form makes the call throw, and that exception reaches the caller.
				callaza_loc_sboItem = callaza_a_sboForm.Items.Add(callaza_a_sName,callaza_a_sboBoFormItemTypes); 
				callaza_loc_sboItem.Top = callaza_a_iTop;
				callaza_loc_sboItem.Left = callaza_a_iLeft;
				callaza_loc_sboItem.Width = callaza_a_iWidth;
				callaza_loc_sboItem.Height  = callaza_a_iHeight;
				callaza_loc_sboItem.Enabled = callaza_a_bEnabled;
				callaza_loc_sboItem.Visible = callaza_a_bVisible;
				callaza_loc_sboItem.LinkTo = callaza_a_sLinkTo;
				callaza_loc_sboItem.FromPane = callaza_a_iFromPane;
				callaza_loc_sboItem.ToPane = callaza_a_iToPane;
				// With AffectsFormMode set to false, changing this item does not switch the form
				// into update mode. This suits items that only display a preview.
				callaza_loc_sboItem.AffectsFormMode = false;

			}
			catch (System.Exception callaza_loc_Ex)
			{
				throw callaza_loc_Ex;
			}

			return callaza_loc_sboItem;
		}




		// *********************************************************************************
		// Function to obtain specified option value
		// *********************************************************************************
		public string CALLAZA_m_GetOption(string callaza_a_sModul, string callaza_a_sVariable)
		{
			string callaza_loc_sValue = "";
				
			try
			{
				// Single quotes are doubled so each value stays one SQL string literal; for
				// example "A'B" becomes "A''B". The module name keeps its case, but the variable
				// name is uppercased first.
				string callaza_loc_sSelect = callaza_i_sSelectOption.Replace("callaza_parameter1", callaza_a_sModul.Replace("'", "''"));
				callaza_loc_sSelect = callaza_loc_sSelect.Replace("callaza_parameter2", callaza_a_sVariable.ToUpper().Replace("'", "''"));

				// Returns the first value of the first record the option query yields. What an
				// empty result returns depends on CALLAZA_m_GetFirstValueFromRecord.
				callaza_loc_sValue = this.CALLAZA_m_GetFirstValueFromRecord(callaza_loc_sSelect);
			}
			catch (System.Exception callaza_loc_Ex)
			{
				throw callaza_loc_Ex;
			}

			return callaza_loc_sValue;
		}





		// **************************************************************************************************
		/// <summary>
		/// Function to set in UserDataSources values from matrix
		/// </summary>
		/// <param name="callaza_a_sboForm">Form</param>
		/// <param name="callaza_a_sboMatrix">Matrix</param>
		/// <param name="callaza_a_sMtxRowID">UID of matrix row in DBDataSource</param>
		/// <param name="callaza_a_dtValuesUDS">Table with values for UseraDataSource from matrix</param>
		public void CALLAZA_m_SetMatrixUserDataSources(SAPbouiCOM.Form callaza_a_sboForm, SAPbouiCOM.Matrix callaza_a_sboMatrix, string callaza_a_sMtxRowID, DataTable callaza_a_dtValuesUDS)
		{
			try
			{
				// With an empty matrix, nothing is touched. Matrix rows are 1-based while
				// DataTable rows are 0-based, so matrix row 1 pairs with DataTable row 0.
				int callaza_loc_iCount = callaza_a_sboMatrix.RowCount;
				
				if (callaza_loc_iCount > 0)
				{
					UserDataSources callaza_loc_sboUserDS = callaza_a_sboForm.DataSources.UserDataSources;
					SAPbouiCOM.UserDataSource callaza_loc_sboUserDSMtxRowID = callaza_loc_sboUserDS.Item(callaza_a_sMtxRowID);
					
					for (int callaza_loc_iMI = 0; callaza_loc_iMI < callaza_loc_iCount; callaza_loc_iMI++)
					{
						// GetLineData loads the current values of this matrix line into its bound
						// data sources. Without it, SetLineData below would write back stale
						// values from another line.
						callaza_a_sboMatrix.GetLineData(callaza_loc_iMI + 1);
						
						// Stores the 1-based row number in the row-ID user data source, so the
						// matrix line keeps its own number.
						callaza_loc_sboUserDSMtxRowID.ValueEx = (callaza_loc_iMI+1).ToString();

						if (callaza_a_dtValuesUDS != null)
						{
							foreach (DataColumn callaza_loc_dcCol in callaza_a_dtValuesUDS.Columns)
							{
								// Every column name in the table must match a user data source on
								// the form, and the table needs at least as many rows as the
								// matrix. Otherwise Item or Rows throws and the exception is
								// rethrown.
								callaza_loc_sboUserDS.Item(callaza_loc_dcCol.ColumnName).ValueEx = callaza_a_dtValuesUDS.Rows[callaza_loc_iMI][callaza_loc_dcCol.ColumnName].ToString();
							}
						}
						
						// Writes the updated data-source values back into the same matrix line.
						callaza_a_sboMatrix.SetLineData(callaza_loc_iMI + 1);
					}
				}
			}
			catch (System.Exception callaza_loc_Ex)
			{
				throw callaza_loc_Ex;
			}
		}


		// **************************************************************************************************

		/// <summary>
		/// Function to set values in matrix and UserDataSources based on User DataSources
		/// </summary>
		/// <param name="callaza_a_sboForm">Form</param>
		/// <param name="callaza_a_sboMatrix">Matrix</param>
		/// <param name="callaza_a_sboDBDataSource">DBDataSource</param>
		/// <param name="callaza_a_sConditionAlias">Condition alias</param>
		/// <param name="callaza_a_sboConditionOperation">Type of condition operation</param>
		/// <param name="callaza_a_sConditionValue">Condition value</param>
		/// <param name="callaza_a_sMtxRowID">UID of matrix row in DBDataSource</param>
		/// <param name="callaza_a_dtValuesUDS">Table with values for UseraDataSource from matrix</param>
		public void CALLAZA_m_SetMatrixFromDataSources(SAPbouiCOM.Form callaza_a_sboForm, SAPbouiCOM.Matrix callaza_a_sboMatrix, SAPbouiCOM.DBDataSource callaza_a_sboDBDataSource, string callaza_a_sConditionAlias, SAPbouiCOM.BoConditionOperation callaza_a_sboConditionOperation, string callaza_a_sConditionValue, string callaza_a_sMtxRowID, DataTable callaza_a_dtValuesUDS)
		{
			try
			{
				//First clear values in matrix
				callaza_a_sboMatrix.Clear();
				//Prepare query to return selected data to datasource
				SAPbouiCOM.Conditions callaza_loc_Coll = new SAPbouiCOM.Conditions();
				// Builds a single-condition filter on one alias. Query then replaces the data
				// source contents with the matching records.
				SAPbouiCOM.Condition callaza_loc_Cond;
				callaza_loc_Cond  = callaza_loc_Coll.Add();
				callaza_loc_Cond.Alias = callaza_a_sConditionAlias;
				callaza_loc_Cond.Operation = callaza_a_sboConditionOperation;
				// The co_NOT_NULL operation takes no comparison value, so CondVal is set only for
				// the other operations.
				if (callaza_a_sboConditionOperation != BoConditionOperation.co_NOT_NULL)
				{
					callaza_loc_Cond.CondVal = callaza_a_sConditionValue;
				}			
				// After the query, the data source holds only the matching records. Any earlier
				// contents are gone.
				callaza_a_sboDBDataSource.Query(callaza_loc_Coll);

				// When no record matches, the matrix stays empty because it was cleared above.
				if (callaza_a_sboDBDataSource.Size > 0)
				{
					// LoadFromDataSource fills the matrix with one line per queried record, so
					// RowCount below equals the number of records found.
					callaza_a_sboMatrix.LoadFromDataSource();

					UserDataSources callaza_loc_sboUserDS = callaza_a_sboForm.DataSources.UserDataSources;
					SAPbouiCOM.UserDataSource callaza_loc_sboUserDSMtxRowID = callaza_loc_sboUserDS.Item(callaza_a_sMtxRowID);

					int callaza_loc_iCount = callaza_a_sboMatrix.RowCount;
					
					for (int callaza_loc_iMI = 0; callaza_loc_iMI < callaza_loc_iCount; callaza_loc_iMI++)
					{
						// Uses the same row cycle as CALLAZA_m_SetMatrixUserDataSources: load the
						// line, set its number, copy DataTable row i-1, then write the line back.
						callaza_a_sboMatrix.GetLineData(callaza_loc_iMI + 1);
						
						callaza_loc_sboUserDSMtxRowID.ValueEx = (callaza_loc_iMI+1).ToString();

						if (callaza_a_dtValuesUDS != null)
						{
							foreach (DataColumn callaza_loc_dcCol in callaza_a_dtValuesUDS.Columns)
							{
								callaza_loc_sboUserDS.Item(callaza_loc_dcCol.ColumnName).ValueEx = callaza_a_dtValuesUDS.Rows[callaza_loc_iMI][callaza_loc_dcCol.ColumnName].ToString();
							}
						}
						
						callaza_a_sboMatrix.SetLineData(callaza_loc_iMI + 1);
					}
				}
			}

            catch (System.Exception callaza_loc_Ex)
			{
				throw callaza_loc_Ex;
			}
		}


		// **************************************************************************************************

		/// <summary>
		/// Function to set values in matrix and UserDataSources based on User DataSources
		/// </summary>
		/// <param name="callaza_a_sboForm">Form</param>
		/// <param name="callaza_a_sboMatrix">Matrix</param>
		/// <param name="callaza_a_sboDBDataSource">DBDataSource</param>
		/// <param name="callaza_a_iRow">Row in Matrix</param>
		/// <param name="callaza_a_sMtxRowID">UID of matrix row in DBDataSource</param>
		/// <param name="callaza_a_htNamesAndValuesDBDS">Hashtable with values for UseraDBDataSources in form Name - Value</param>
		/// <param name="callaza_a_htNamesAndValuesUDS">Hashtable with values for UseraDataSources in form Name - Value</param>
		public void CALLAZA_m_SetMatrixRowFromDataSources(SAPbouiCOM.Form callaza_a_sboForm, SAPbouiCOM.Matrix callaza_a_sboMatrix, SAPbouiCOM.DBDataSource callaza_a_sboDBDataSource, int callaza_a_iRow, string callaza_a_sMtxRowID, Hashtable callaza_a_htNamesAndValuesDBDS, Hashtable callaza_a_htNamesAndValuesUDS)
		{
			try
			{
				// Values go into data source record callaza_a_iRow - 1, because the record index
				// is 0-based while the matrix row is 1-based. Matrix row 3 therefore writes record
				// 2.
				if (callaza_a_htNamesAndValuesDBDS != null)
				{
					foreach (DictionaryEntry callaza_loc_DictionaryEntry in callaza_a_htNamesAndValuesDBDS)
					{
						// Keys must be field names of the data source. The Hashtable gives no
						// fixed order, so the order of the SetValue calls is not defined.
						callaza_a_sboDBDataSource.SetValue(callaza_loc_DictionaryEntry.Key.ToString(), callaza_a_iRow - 1, callaza_loc_DictionaryEntry.Value.ToString());
					}
				}

				// Points the data source at the same record, so SetLineData below takes its values
				// from that record and not from the previous position.
				callaza_a_sboDBDataSource.Offset = callaza_a_iRow - 1;
				
				UserDataSources callaza_loc_sboUserDS = callaza_a_sboForm.DataSources.UserDataSources;
				// Stores the 1-based matrix row number in the row-ID user data source before the
				// line is written.
				callaza_loc_sboUserDS.Item(callaza_a_sMtxRowID).ValueEx = callaza_a_iRow.ToString();

				if (callaza_a_htNamesAndValuesUDS != null)
				{
					foreach (DictionaryEntry callaza_loc_DictionaryEntry in callaza_a_htNamesAndValuesUDS)
					{
						callaza_loc_sboUserDS.Item(callaza_loc_DictionaryEntry.Key.ToString()).ValueEx = callaza_loc_DictionaryEntry.Value.ToString();
					}
				}
					
				// Pushes the record at the current Offset and the user data source values into the
				// chosen matrix line.
				callaza_a_sboMatrix.SetLineData(callaza_a_iRow);				
			}
			catch (System.Exception callaza_loc_Ex)
			{
				throw callaza_loc_Ex;
			}
		}




		// **************************************************************************************************

        /// <summary>
        /// Function to setup values based on UserDataTables in DBDataSources
        /// </summary>
        /// <param name="callaza_a_sboForm">Form</param>
        /// <param name="callaza_a_sboMatrix">Matrix</param>
        /// <param name="callaza_a_sboDBDataSource">DBDataSources</param>
        /// <param name="callaza_a_sMtxRowID">UID of matrix row in DBDataSource</param>
        /// <param name="callaza_a_dtValues">Values for data sources</param>
        public void CALLAZA_m_SetMatrixDataSources(SAPbouiCOM.Form callaza_a_sboForm, SAPbouiCOM.Matrix callaza_a_sboMatrix, SAPbouiCOM.DBDataSource callaza_a_sboDBDataSource, string callaza_a_sMtxRowID, DataTable callaza_a_dtValues)
		{
			try
			{
				// Both the data source and the matrix are emptied first, so the result holds
				// exactly the table rows. An empty table leaves both empty, and a null table
				// throws and the exception is rethrown.
				callaza_a_sboDBDataSource.Clear();
				callaza_a_sboMatrix.Clear();
					
				int callaza_loc_iCount = callaza_a_dtValues.Rows.Count;
				if (callaza_loc_iCount > 0)
				{
					//ArrayList with the UserDataSources UIDs for check if column in DataTable is in UserDataSources
					ArrayList callaza_loc_alUDS = new ArrayList();
					UserDataSources callaza_loc_sboUserDS = callaza_a_sboForm.DataSources.UserDataSources;
					// Collects every user data source UID except the row-ID one. A table column
					// with that name can then never overwrite the row number set in the loop.
					foreach (SAPbouiCOM.UserDataSource callaza_loc_sboUDSMtxRowID in callaza_loc_sboUserDS)
					{
						if (callaza_loc_sboUDSMtxRowID.UID != callaza_a_sMtxRowID)
						{
							callaza_loc_alUDS.Add(callaza_loc_sboUDSMtxRowID.UID);
						}
					}

					// Collects the data source field names, so each table column can be matched to
					// a field by name.
					ArrayList callaza_loc_alFields = new ArrayList();
					foreach (SAPbouiCOM.Field callaza_loc_sboDBDSField in callaza_a_sboDBDataSource.Fields)
					{
						callaza_loc_alFields.Add(callaza_loc_sboDBDSField.Name);
					}

					//UserDataSource for Row Number
					SAPbouiCOM.UserDataSource callaza_loc_sboUserDSMtxRowID = callaza_loc_sboUserDS.Item(callaza_a_sMtxRowID);

					// For each table row, this inserts record i, points Offset at it and adds one
					// matrix line. Table row i then ends up as matrix line i + 1.
					for (int callaza_loc_iMI = 0; callaza_loc_iMI < callaza_loc_iCount; callaza_loc_iMI++)
					{
						// InsertRecord must come before SetValue below, because SetValue writes
						// into record i, which has to exist already.
						callaza_a_sboDBDataSource.InsertRecord(callaza_loc_iMI);
						callaza_a_sboDBDataSource.Offset = callaza_loc_iMI;
						// AddRow(1) appends one empty line that SetLineData fills at the end of
						// the iteration.
						callaza_a_sboMatrix.AddRow(1);
						callaza_loc_sboUserDSMtxRowID.ValueEx = (callaza_loc_iMI+1).ToString();

						DataRow callaza_loc_drRow = callaza_a_dtValues.Rows[callaza_loc_iMI];
						foreach (DataColumn callaza_loc_dcCol in callaza_a_dtValues.Columns)
						{
							string callaza_loc_sColumn = callaza_loc_dcCol.ColumnName;
							// A user data source takes priority when a column name exists both
							// there and among the fields. Columns matching neither are ignored.
							if (callaza_loc_alUDS.Contains(callaza_loc_sColumn))
							{
								callaza_loc_sboUserDS.Item(callaza_loc_sColumn).ValueEx = callaza_loc_drRow[callaza_loc_sColumn].ToString();
							}
							else if (callaza_loc_alFields.Contains(callaza_loc_sColumn))
							{
								callaza_a_sboDBDataSource.SetValue(callaza_loc_sColumn, callaza_loc_iMI, callaza_loc_drRow[callaza_loc_sColumn].ToString());
							}
						}

						// Transfers record i and the user data source values into line i + 1.
						callaza_a_sboMatrix.SetLineData(callaza_loc_iMI + 1);
					}
				}
			}
			catch (System.Exception callaza_loc_Ex)
			{
				throw callaza_loc_Ex;
			}
		}




		// **************************************************************************************************

        /// <summary>
        /// Function to obtain number of duplicated codes
        /// </summary>
        /// <param name="callaza_loc_sCode"></param>
        /// <returns></returns>
		public int CALLAZA_m_GetBarCodeDupl(string callaza_loc_sCode)
		{
			int callaza_loc_iValue = 0;
				
			try
			{
				// Doubles single quotes in the code before it is placed into the duplicate-count
				// query.
				string callaza_loc_sSelect = callaza_i_sSelectDuplOSCN.Replace("callaza_parameter", callaza_loc_sCode.Replace("'", "''"));
				// Reads the first value of the result and converts it with CALLAZA_m_ParseInt. How
				// a non-numeric or empty result converts depends on that method.
				callaza_loc_iValue = this.CALLAZA_m_ParseInt(CALLAZA_m_GetFirstValueFromRecord(callaza_loc_sSelect));
				  
			}
			catch (System.Exception callaza_loc_Ex)
			{
				throw callaza_loc_Ex;
			}

			return callaza_loc_iValue;
		}



		// ***************************************************************************************************
		// Function to set manadtory columns
		// ***************************************************************************************************
		public void CALLAZA_m_SetMandatoryColumns(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrix, ArrayList callaza_a_alColumns)
		{
			try
			{
				// Converts the form into the add-on's own form object, which holds per-matrix and
				// per-column settings.
				CALLAZA_Form callaza_loc_oCallazaForm = CALLAZA_m_ConvertSboFormCallazaForm(callaza_a_sboForm);
				
				SAPbouiCOM.Matrix callaza_loc_sboMatrix = (SAPbouiCOM.Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific;
				foreach (string  callaza_loc_sMColumn in callaza_a_alColumns)
				{
					SAPbouiCOM.Column callaza_loc_sboColumn = callaza_loc_sboMatrix.Columns.Item(callaza_loc_sMColumn);
					// Sets the column's mandatory error text to its visible title with a colon, so
					// a title "Amount" gives "Amount:". The matrix and each column ID must already
					// exist in the add-on form's collections, otherwise the indexer throws.
					callaza_loc_oCallazaForm.CALLAZA_p_Matrixes[callaza_a_sMatrix].CALLAZA_p_ColumnsMtx[callaza_loc_sMColumn].CALLAZA_p_MandatoryErrMsg = callaza_loc_sboColumn.TitleObject.Caption + ":";
				}
			}
			catch (System.Exception callaza_loc_Ex)
			{
				throw callaza_loc_Ex;
			}
		}



		// *******************************************************************************************
		// Funkcia na rozdelenie hodnôt z jedného poľa na číslo a menu
		// *******************************************************************************************
		public bool CALLAZA_m_SplitValues2(string callaza_a_sValues2, out decimal callaza_a_dNumber, out string callaza_a_sCurrency, out string callaza_a_sErrMsg)
		{
			bool callaza_loc_bReturn = false;
			// All outputs start at zero or empty, and every early return keeps these values.
			callaza_a_dNumber = 0;
			callaza_a_sCurrency = "";
			callaza_a_sErrMsg = "";

			try
			{
				// Trims and uppercases the input, so " 12 eur " is processed as "12 EUR".
				string callaza_loc_sValues2 = callaza_a_sValues2.Trim().ToUpper();
					
				// An empty or blank input counts as valid and returns true with amount 0 and an
				// empty currency.
				if (string.IsNullOrEmpty(callaza_loc_sValues2))
				{
					return true;
				}

				//Doplnim vsetky cisla
				ArrayList callaza_loc_alNumbers = new ArrayList();
				// The digits 0 to 9 plus the configured decimal and thousand separators make up
				// the characters that count as part of a number.
				for (int callaza_loc_i = 0; callaza_loc_i < 10; callaza_loc_i++)
				{
					callaza_loc_alNumbers.Add(callaza_loc_i.ToString());
				}
					
				callaza_loc_alNumbers.Add(CALLAZA_p_AddOn.CALLAZA_p_DecimalSeparator);
				callaza_loc_alNumbers.Add(CALLAZA_p_AddOn.CALLAZA_p_ThousandSeparator);

				int callaza_loc_iLoop = 0;
				int callaza_loc_iFirst = -1;
				int callaza_loc_iLast = -1;

				string callaza_loc_sNumber = "";
				string callaza_loc_sCurrency = "";
				
				//True iba ak je znak z callaza_loc_sValues2 aj v callaza_loc_alNumbers
				bool callaza_loc_bContainsArray = false;

				// Only the first unbroken run of number characters becomes the amount. Every other
				// character goes to the currency. With "." as decimal separator and "," as
				// thousand separator, "EUR 12.5" gives the number "12.5" and the currency "EUR "
				// before trimming.
				foreach (char callaza_loc_cChar in callaza_loc_sValues2.ToCharArray())
				{
					callaza_loc_iLoop += 1;

					callaza_loc_bContainsArray = callaza_loc_alNumbers.Contains(callaza_loc_cChar.ToString());

					// The first number character starts the run. callaza_loc_iLoop is 1-based, so
					// iFirst and iLast hold 1-based positions.
					if (callaza_loc_bContainsArray && callaza_loc_iFirst < 0)
					{
						callaza_loc_iFirst = callaza_loc_iLoop;
						callaza_loc_iLast = callaza_loc_iLoop;
						callaza_loc_sNumber = callaza_loc_sNumber + callaza_loc_cChar.ToString();
					}
					else if (callaza_loc_bContainsArray && callaza_loc_iLast == callaza_loc_iLoop - 1)
					{
						callaza_loc_iLast = callaza_loc_iLoop;
						callaza_loc_sNumber = callaza_loc_sNumber + callaza_loc_cChar.ToString();
					}
					else if (callaza_loc_bContainsArray)
					{
						// A number character after the run has been broken goes to the currency
						// text. For example, "12 A3" gives the number "12" and the currency "A3"
						// after trimming.
						callaza_loc_sCurrency = callaza_loc_sCurrency + callaza_loc_cChar.ToString();
					}
					else
					{
						callaza_loc_sCurrency = callaza_loc_sCurrency + callaza_loc_cChar.ToString();
					}
				}

				// Converts the extracted text to the format the following TryParse expects. A text
				// with no digits, such as the one left by "EUR", fails to parse and leads to the
				// error message.
				callaza_loc_sNumber = this.CALLAZA_m_ConvertNumberSapToSql(callaza_loc_sNumber.Trim());
				callaza_loc_sCurrency = callaza_loc_sCurrency.Trim();
				decimal callaza_loc_dNumber = 0;

				// Parses the amount with invariant culture and NumberStyles.Number, which allows a
				// leading sign, a dot as decimal point and commas for grouping.
				bool callaza_loc_bInternal_01 = decimal.TryParse(callaza_loc_sNumber, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out callaza_loc_dNumber);
				string callaza_loc_sSelect_01 = callaza_i_sSelectExistOCRN.Replace("callaza_parameter", callaza_loc_sCurrency.Replace("'", "''"));
				// The currency counts as valid only when the existence query returns exactly "1".
				// The query runs even when the currency is empty.
				bool callaza_loc_bInternal_02 = this.CALLAZA_m_GetFirstValueFromRecord(callaza_loc_sSelect_01) == "1";
				
				//Na err msg aj ked prazdna mena, ale je to 0
				if (callaza_loc_sCurrency == "")
				{
					// A missing currency is treated as the local currency and counted as valid, so
					// "100" gives 100 in the local currency.
					callaza_loc_sCurrency = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;
					callaza_loc_bInternal_02 = true;
				}

				// A zero amount with a valid currency returns true but keeps the default outputs,
				// so the currency stays empty even when one was typed. This matches
				// CALLAZA_m_JoinValues2, which renders zero as an empty string.
				if (callaza_loc_bInternal_01 && callaza_loc_bInternal_02 && callaza_loc_dNumber == 0)
				{
					return true;
				}
				else if (callaza_loc_bInternal_01 && callaza_loc_bInternal_02)
				{
					callaza_a_dNumber = callaza_loc_dNumber;
					callaza_a_sCurrency = callaza_loc_sCurrency;
					callaza_loc_bReturn = true;
				}
				else
				{
					// Reached when the amount fails to parse or the currency does not exist. The
					// method then returns false together with this message.
					callaza_a_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SplitValues2_01");
				}
			}
			catch (System.Exception callaza_loc_Ex)
			{
				// Exceptions are not rethrown. Their text goes to the error output and the method
				// returns false.
				callaza_a_sErrMsg = callaza_loc_Ex.Message;
			}

			return callaza_loc_bReturn;
		}




		// *******************************************************************************************
		// Funkcia na zlepenie 2 informácií (cena a mena) do jednej stringovej hodnoty.
		// *******************************************************************************************
		public string CALLAZA_m_JoinValues2(decimal callaza_a_dNumber, string callaza_a_sCurrency, int callaza_a_iAccuracy, bool callaza_a_bDisplayCurrencyontheRight)
		{
			string callaza_loc_sReturn = "";
			
			try
			{
				// A zero amount always gives an empty string, whatever the currency and side. This
				// is the inverse of the empty-input case in CALLAZA_m_SplitValues2.
				if (callaza_a_dNumber == 0)
				{
					callaza_loc_sReturn = "";
				}
				else if (callaza_a_bDisplayCurrencyontheRight)
				{
					// The amount is formatted by CALLAZA_m_TransformNumberToString with the
					// requested accuracy, and a single space separates it from the currency. The
					// currency comes after the amount here and before it in the else branch.
					callaza_loc_sReturn = this.CALLAZA_m_TransformNumberToString(callaza_a_dNumber, callaza_a_iAccuracy, true) + " " + callaza_a_sCurrency;
				}
				else
				{
					callaza_loc_sReturn = callaza_a_sCurrency + " " + this.CALLAZA_m_TransformNumberToString(callaza_a_dNumber, callaza_a_iAccuracy, true);
				}
			}
			catch (System.Exception callaza_loc_Ex)
			{
				throw callaza_loc_Ex;
			}
			
			return callaza_loc_sReturn;
		}
	}
}
