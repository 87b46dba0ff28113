/*
 * Downloads the published VAT-payer IBAN and OUD account lists, loads them into the company
 * database and matches them against suppliers. It also offers shared helpers for SAP Business One
 * add-on forms: company and period lookups, output paths, file naming, date parsing, help display
 * and a direct Microsoft SQL Server channel. The constructor reads twenty SQL templates by index
 * from one XML file and then opens the SQL connection that the CALLAZA_m_SQL_* methods share. The
 * bank-account import runs as a chain: CALLAZA_m_LoadBankAccounts confirms with the user and
 * starts a thread on CALLAZA_m_LoadBankAccountsFilesThread. That thread downloads and unpacks the
 * archives, then calls CALLAZA_m_LoadBankAccountsThread, which fills the tables, runs the
 * bulk-verify procedure, adds OUD accounts and writes a text report. Localized texts come from
 * CALLAZA_Lang by method-named keys, and %parN% markers are substituted with Replace.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Xml;
using SAPbouiCOM;
using SAPbobsCOM;
using System.Collections;
using CALLAZA.Base;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.StoredProcs;
using DataTable = System.Data.DataTable;

namespace CALLAZA.LEGVYKAZY
{
	/// <summary>
	/// Summary description for CALLAZA_Bussiness.
	/// </summary>
	public partial class CALLAZA_Bussiness: CALLAZA.Base.Bussiness.CALLAZA_Bussiness
	{	
		/// <summary>
		/// Add-on instance passed to the constructor; every UI call, company object and path in
		/// this class is reached through it.
		/// </summary>
		private  CALLAZA_AddOn callaza_i_clsAddOn;

	    /// <summary>
	    /// Stays null when the settings row has no usable credentials or when opening fails,
	    /// because CALLAZA_m_SQL_Connection swallows the error; every CALLAZA_m_SQL_* call then
	    /// executes a command with no connection and throws.
	    /// </summary>
	    private SqlConnection callaza_i_sqlConnection;

        // Meno formularu/triedy
        private	string callaza_i_sFormName = "CALLAZA_Bussiness";		

        /// <summary>
        /// Shared scratch buffer for localized messages. It is overwritten by many methods,
        /// including those running on the background import thread, so read it straight after the
        /// call that set it.
        /// </summary>
        private string callaza_i_sErrMsg = String.Empty;

        // Lokalizovane standardne hlasenia trapenia chyby
        private string callaza_i_sMessageBOF = "";		// "No more records"
	    /// <summary>
	    /// These message fields stay empty until CALLAZA_m_ReadStandardMessages runs; the Yes/No
	    /// pair is used as button captions in the import dialogs, so that method must run first or
	    /// the buttons get empty captions.
	    /// </summary>
	    private string callaza_i_sMessageEOF = "";		// "No less records"
	    private string callaza_i_sMessageYes = "";		        
	    private string callaza_i_sMessageNo = "";		         
	    private string callaza_i_sMessageOK = "";		         
	    private string callaza_i_sMessageCancel = "";		    
	    private string callaza_i_sMessageContinue = "";		

        // SQL prikazy
        private string callaza_i_sSelectModulActivated = "";
        private string callaza_i_sSelectModulParameter = "";
        private string callaza_i_sSelectNastaveniaAddOnu = "";
        private string callaza_i_sSelectExistsColumn = "";
        private string callaza_i_sSelectOADM = "";
        private string callaza_i_sSelectOUSR = "";
        private string callaza_i_sSelectOutputDir = "";
        private string callaza_i_sSelectXXNastavenia = "";
        private string callaza_i_sSelectZistiCasovuZnacku = "";
        private string callaza_i_sSelectVerifySP = "";
        private string callaza_i_sSelectDodavatelia = "";
        private string callaza_i_sUpdateOVBU = "";
        private string callaza_i_sDeleteIBAN = "";
        private string callaza_i_sDeleteOUD = "";
        private string callaza_i_sInsertIBAN = "";
        private string callaza_i_sInsertOUD = "";
        private string callaza_i_sSelectOCRB = "";
        private string callaza_i_sUpdateOCRB = "";
        private string callaza_i_sSelectDodavateliaBUNeoverene = "";
        private string callaza_i_sSelectXXFSOUD = "";

        #region Konstruktory
        /// <summary>
        /// Loads the SQL templates by position 1 to 20 from the file named after this class, so
        /// each index is tied to one field. The connection is opened last because
        /// CALLAZA_m_SQL_Connection needs the settings select at index 8 to be loaded already.
        /// </summary>
        public CALLAZA_Bussiness(CALLAZA_AddOn callaza_a_clsAddOn): base(callaza_a_clsAddOn)
		{
            // Parametre konstruktora
            callaza_i_clsAddOn = callaza_a_clsAddOn;
        
            // Inicializacia premennych z XML suboru :
            callaza_i_sSelectModulActivated = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 
                1);
            callaza_i_sSelectModulParameter = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,
                2);
            callaza_i_sSelectNastaveniaAddOnu = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,
                3);
            callaza_i_sSelectExistsColumn = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,
                4);
            callaza_i_sSelectOADM = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,
                5);
            callaza_i_sSelectOUSR = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 6);
            callaza_i_sSelectOutputDir = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,
                7);
            callaza_i_sSelectXXNastavenia = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,
                8);
            callaza_i_sSelectZistiCasovuZnacku = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,
                9);
            callaza_i_sSelectVerifySP = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,
                10);
            callaza_i_sSelectDodavatelia = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,
                11);
            callaza_i_sUpdateOVBU = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,
                12);
            callaza_i_sDeleteIBAN = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,
                13);
            callaza_i_sDeleteOUD = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,
                14);
            callaza_i_sInsertIBAN = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,
                15);
            callaza_i_sInsertOUD = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,
                16);            
            callaza_i_sSelectOCRB = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,
                17);            
            callaza_i_sUpdateOCRB = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,
                18);            
            callaza_i_sSelectDodavateliaBUNeoverene = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,
                19);
            callaza_i_sSelectXXFSOUD = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,
                20);
            // Any failure while opening is swallowed inside, so construction still succeeds
            // without a usable SQL connection.
            CALLAZA_m_SQL_Connection();
        }
		#endregion
		
		#region Premenne	
		/// <summary>
		/// Exposes the same add-on instance the constructor stored, so base-class and local code
		/// reach one shared add-on.
		/// </summary>
		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get { return callaza_i_clsAddOn; }
		}

		public string CALLAZA_p_MessageBOF
		{
			get { return callaza_i_sMessageBOF; }
		}

		public string CALLAZA_p_MessageEOF
		{
			get { return callaza_i_sMessageEOF; }
		}

		public string CALLAZA_p_MessageYes
		{
			get { return callaza_i_sMessageYes; }
		}

		public string CALLAZA_p_MessageNo
		{
			get { return callaza_i_sMessageNo; }
		}

		public string CALLAZA_p_MessageOK
		{
			get { return callaza_i_sMessageOK; }
		}

		public string CALLAZA_p_MessageCancel
		{
			get { return callaza_i_sMessageCancel; }
		}

		public string CALLAZA_p_MessageContinue
		{
			get { return callaza_i_sMessageContinue; }
		}

        #endregion

        #region Public
        /// <summary>
        /// Nacita zo siablonoveho databazoveho viewu lokalizovane retazce hlaseni  
        /// a nastavi hodnoty do premennych callaza_i_... 
        /// </summary>
        public override void CALLAZA_m_ReadStandardMessages()
		{			
			// Keys _01 to _07 map in order to BOF, EOF, Yes, No, OK, Cancel and Continue; a key
			// missing from the language source leaves whatever CALLAZA_Lang returns for it.
			callaza_i_sMessageBOF = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_01");
			callaza_i_sMessageEOF = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_02");
			callaza_i_sMessageYes = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_03");
			callaza_i_sMessageNo = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_04");
			callaza_i_sMessageOK = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_05");
			callaza_i_sMessageCancel = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_06");
			callaza_i_sMessageContinue = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_07");
		}

        /// <summary>
        /// Vrati udaje o firme :
        /// z databazy vrati udaj, ak pojde o standardny udaj, t.j. nejaky v tabulke OADM
        /// z COM vrati udaj, ak pojde o metodu v DI API : GetAdminInfo
        /// </summary>
        /// <param name="callaza_a_sCode"> kod udaja </param>
        /// <param name="callaza_a_sValue"> hodnota ktora sa bude vracat </param>        
        /// <returns> true - prebehlo vsetko v poriadku </returns>
        public override bool CALLAZA_m_GetAdminInfo(string callaza_a_sCode, ref string callaza_a_sValue)
		{	
			// The result starts true and is set false only for an unknown code; when the base
			// class already answered, the value it wrote is returned untouched.
			bool callaza_t_bReturn = true;		
			AdminInfo callaza_t_clsAdminInfo;

			// The base implementation is tried first, and the DI API is consulted only when it
			// reports the code as not handled.
			if (! base.CALLAZA_m_GetAdminInfo(callaza_a_sCode, ref callaza_a_sValue))
			{
				try
				{
					// The admin info is fetched once per call through the company service; numeric
					// accuracy fields and GLMethod are turned into strings with ToString.
					callaza_t_clsAdminInfo = CALLAZA_p_SboCompany.GetCompanyService().GetAdminInfo();

					switch (callaza_a_sCode)
					{
						case "CompanyName":
							callaza_a_sValue = callaza_t_clsAdminInfo.CompanyName;
							break;
						case "Address":
							callaza_a_sValue = callaza_t_clsAdminInfo.Address;
							break;
						case "LocalCurrency":
							callaza_a_sValue = callaza_t_clsAdminInfo.LocalCurrency;
							break;
						case "SystemCurrency":
							callaza_a_sValue = callaza_t_clsAdminInfo.SystemCurrency;
							break;
						case "AccuracyofQuantities":
							callaza_a_sValue = callaza_t_clsAdminInfo.AccuracyofQuantities.ToString();
							break;
						case "MeasuringAccuracy":
							callaza_a_sValue = callaza_t_clsAdminInfo.MeasuringAccuracy.ToString();
							break;
						case "PercentageAccuracy":
							callaza_a_sValue = callaza_t_clsAdminInfo.PercentageAccuracy.ToString();
							break;
						case "PriceAccuracy":
							callaza_a_sValue = callaza_t_clsAdminInfo.PriceAccuracy.ToString();
							break;
						case "RateAccuracy":
							callaza_a_sValue = callaza_t_clsAdminInfo.RateAccuracy.ToString();
							break;
						case "TotalsAccuracy":
							callaza_a_sValue = callaza_t_clsAdminInfo.TotalsAccuracy.ToString();
							break;
						case "FederalTaxID":
							callaza_a_sValue = callaza_t_clsAdminInfo.FederalTaxID;
							break;
						case "PhoneNumber1":
							callaza_a_sValue = callaza_t_clsAdminInfo.PhoneNumber1;
							break;
						case "FaxNumber":
							callaza_a_sValue = callaza_t_clsAdminInfo.FaxNumber;
							break;
						case "ManagingDirector":
							callaza_a_sValue = callaza_t_clsAdminInfo.ManagingDirector;
							break;
						case "FederalTaxID2":
							callaza_a_sValue = callaza_t_clsAdminInfo.FederalTaxID2;
							break;
						case "AdditionalIdNumber":
							callaza_a_sValue = callaza_t_clsAdminInfo.AdditionalIdNumber;
							break;
						case "TaxOffice":
							callaza_a_sValue = callaza_t_clsAdminInfo.TaxOffice;
							break;
						case "TaxDefinitionforVatitem":
							callaza_a_sValue = callaza_t_clsAdminInfo.TaxDefinitionforVatitem;
							break;
						case "GLMethod":
							callaza_a_sValue = callaza_t_clsAdminInfo.GLMethod.ToString();
							break;
						// An unrecognised code clears the value and returns false without
						// throwing, so callers can tell "unknown code" from a lookup error.
						default:
							callaza_a_sValue = "";							
							callaza_t_bReturn = false;							
							break;
					}	
				}
				catch(Exception callaza_t_e)
				{						
					// The value is cleared and the error shown on the status bar before
					// rethrowing, so the caller gets the exception and never sees the false
					// result.
					callaza_a_sValue = "";
					callaza_t_bReturn = false;
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(callaza_t_e.Message, BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Error);
					throw callaza_t_e;
				}
			}
			return callaza_t_bReturn;
		}

        /// <summary>
        /// Vrati udaje o obdobi :
        /// z COM vrati udaj, ak pojde o metodu v DI API : GetPeriods
        /// </summary>
        /// <param name="callaza_a_sCode"> kod udaja </param>
        /// <param name="callaza_a_iYear"> rok v ktorom sa bude hladat period </param>
        /// <param name="callaza_a_sValue"> hodnota ktora sa bude vracat </param>        
        /// <returns> true - prebehlo vsetko v poriadku </returns>
        public override bool CALLAZA_m_GetPeriodCategoryInfo(string callaza_a_sCode, int callaza_a_iYear, ref string callaza_a_sValue)
		{	
			// Works like CALLAZA_m_GetAdminInfo, but the value is read from the period category
			// whose financial year equals the given year.
			bool callaza_t_bReturn = true;		
			
			PeriodCategory callaza_t_clsPeriodCategory = null;

			if (! base.CALLAZA_m_GetPeriodCategoryInfo(callaza_a_sCode, callaza_a_iYear, ref callaza_a_sValue))
			{
				try
				{
					CompanyService callaza_t_clsService = CALLAZA_p_SboCompany.GetCompanyService();
					// Each entry only holds the key of a period category, so every entry has to be
					// fetched with GetPeriod before its year can be compared.
					PeriodCategoryParamsCollection callaza_t_clsPeriodCategoryParamsColl = callaza_t_clsService.GetPeriods();
                    if (callaza_t_clsPeriodCategoryParamsColl.Count > 0)
                    {
                        foreach (PeriodCategoryParams PeriodCategoryParam in callaza_t_clsPeriodCategoryParamsColl)
                        {
                            // The loop stops at the first category with a matching financial year.
                            // A non-matching one is reset to null, so after the loop a null
                            // variable means no year matched, including the case of an empty
                            // collection.
                            callaza_t_clsPeriodCategory = callaza_t_clsService.GetPeriod(PeriodCategoryParam);
                            if (callaza_t_clsPeriodCategory.FinancialYear == callaza_a_iYear)
                            {                                
                                break;
                            }
                            callaza_t_clsPeriodCategory = null;
                        }
                    }

                    // With no matching year the method returns false and an empty value whatever
                    // code was asked for.
                    if (callaza_t_clsPeriodCategory != null)
					{
						switch (callaza_a_sCode)
						{
							case "InvoicePaymentBP":
								callaza_a_sValue = callaza_t_clsPeriodCategory.InvoicePaymentBP;
								break;
							case "AccountforCashReceipt":
								callaza_a_sValue = callaza_t_clsPeriodCategory.AccountforCashReceipt;
								break;
							case "RoundingAccount":
								callaza_a_sValue = callaza_t_clsPeriodCategory.RoundingAccount;
								break;
							default:
								callaza_a_sValue = "";							
								callaza_t_bReturn = false;							
								break;
						}
					}
					else
					{
						callaza_a_sValue = "";							
						callaza_t_bReturn = false;							
					}
				}
				catch(Exception callaza_t_e)
				{						
					callaza_a_sValue = "";
					callaza_t_bReturn = false;
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(callaza_t_e.Message, BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Error);					
					throw callaza_t_e;
				}
			}
			return callaza_t_bReturn;
		}
    
        /// <summary>
        /// Vrati identifikator pre danu aplikaciu
        /// </summary>
        /// <param name="callaza_a_alInputParameters"> Vstupne parametre z ktorych sa bude identifikator tvorit </param>
        /// <param name="callaza_a_bDemo"> bude to demo verzia alebo verzia s neobmedzenym pouzitim </param>
        /// <returns> identifikator </returns>
        public string CALLAZA_m_GetIdentifikator(ArrayList callaza_a_alInputParameters, bool callaza_a_bDemo)
		{
			// Builds a digit string from three length-prefixed numbers: a checksum block, a first
			// random block and a second random block. Each number's digit count is written in
			// front of it; a number below 999999999 has at most nine digits, so the prefix is one
			// digit.
			string callaza_t_sReturn = String.Empty;
			Random callaza_t_clsRandom = new Random();

			int callaza_t_iSumLength = 0;
			int callaza_t_iSum = 0;
			string callaza_t_sParameter = String.Empty;
			int callaza_t_iRandom = 0;
			int callaza_t_iRandomX = 0;
			int callaza_t_iRandomY = 0;
	
			// The first random number is kept as Y; in full mode X equals Y, while in demo mode X
			// is a separate random number that is never written into the result.
			callaza_t_iRandom = callaza_t_clsRandom.Next(999999999);
			callaza_t_iRandomY = callaza_t_iRandom;
			if (callaza_a_bDemo)
			{
				callaza_t_iRandomX = callaza_t_clsRandom.Next(999999999);
			}
			else
			{
				callaza_t_iRandomX = callaza_t_iRandomY;
			}
			callaza_t_sReturn = callaza_t_sReturn + callaza_t_iRandom.ToString().Length + callaza_t_iRandom.ToString();

			// Each parameter adds its length to the length sum and its character codes to the code
			// sum; an empty parameter is counted as the single character 0.
			foreach (object callaza_t_obj in callaza_a_alInputParameters)
			{
				if (callaza_t_obj.ToString().Length > 0) 
				{
					callaza_t_sParameter = callaza_t_obj.ToString();
				}
				else
				{
					callaza_t_sParameter = "0";
				}

				callaza_t_iSumLength = callaza_t_iSumLength + callaza_t_sParameter.Length;

				foreach (char callaza_t_c in callaza_t_sParameter.ToCharArray())
				{
					callaza_t_iSum = callaza_t_iSum + callaza_t_c;
				}
			}

			// Example, full mode, parameters "AB" and "": the code sum is 65+66+48=179 and the
			// length sum is 3, so the checksum term is 537. With first random 12345 and second
			// random 700, the checksum block is |700-12345-537| = 12182.
			callaza_t_iRandom = callaza_t_clsRandom.Next(999999999);
			callaza_t_sReturn = callaza_t_sReturn + callaza_t_iRandom.ToString().Length + callaza_t_iRandom.ToString();

			callaza_t_iSum = callaza_t_iSum * callaza_t_iSumLength;

			callaza_t_iRandom = callaza_t_iRandom - callaza_t_iRandomX - callaza_t_iSum;
			callaza_t_iRandom = Math.Abs(callaza_t_iRandom);

			// Continuing the example, the checksum block is placed in front: "512182" + "512345" +
			// "3700" gives "5121825123453700".
			callaza_t_sReturn = callaza_t_iRandom.ToString().Length + callaza_t_iRandom.ToString() + callaza_t_sReturn;
			
			return callaza_t_sReturn;
		}

        /// <summary>
        /// Vrati cestu, kde nastroj uklada vystupne xml subory
        /// </summary>
        /// <returns> cesta, kde nastroj uklada vystupne xml subory</returns>
        public string CALLAZA_m_GetOutputDir()
        {
            // Returns the configured output folder with a trailing backslash, or an empty string
            // when no row or an empty value comes back; unlike CALLAZA_m_GetVerifyOutputDir it has
            // no fallback and does not check the folder.
            string callaza_t_sReturn = String.Empty;
            CALLAZA_DataSupply callaza_t_DataSupply = null;

            // The select runs through the add-on's business object rather than base, but it uses
            // the same output-directory template.
            callaza_t_DataSupply = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectOutputDir);
            if (callaza_t_DataSupply.CALLAZA_p_Rows.Count > 0)
            {
                if (callaza_t_DataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value != "")
                {
                    callaza_t_sReturn = callaza_t_DataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value + "\\";
                }
            }
            return callaza_t_sReturn;
        }

        /// <summary>
        /// Vrati cestu, kde nastroj uklada vystupne xml subory a overi ci adresar existuje
        /// </summary>
        /// <returns> cesta, kde nastroj uklada vystupne xml subory</returns>
        /// <returns> callaza_a_sOutputPath -  cesta, kde nastroj uklada vystupne xml subory</returns>
        public bool CALLAZA_m_GetVerifyOutputDir(out string callaza_a_sOutputPath)
        {
            // Resolves the output folder like CALLAZA_m_GetOutputDir, falls back to the add-on
            // reports folder when none is configured, and returns false after a message box when
            // the folder does not exist.
            bool callaza_t_bReturn = false;
            CALLAZA_DataSupply callaza_t_DataSupply = null;
            callaza_a_sOutputPath = String.Empty;

            callaza_t_DataSupply = base.CALLAZA_m_GetDataSupply(callaza_i_sSelectOutputDir);
            if (callaza_t_DataSupply.CALLAZA_p_Rows.Count > 0)
            {
                if (callaza_t_DataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value != "")
                {
                    callaza_a_sOutputPath = callaza_t_DataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value + "\\";
                }
            }

            // The fallback path is used as it stands, without adding a backslash, so its trailing
            // separator depends on CALLAZA_p_ReportsDirectoryPath.
            if (callaza_a_sOutputPath == "")
            {
                callaza_a_sOutputPath = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
            }

            if (! CALLAZA_m_DirectoryExists(callaza_a_sOutputPath))
            {           
                // The message template takes the path through %par1%, so the user sees which
                // folder is missing.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GetVerifyOutputDir_01");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sOutputPath);
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");                
            }
            else
            {
                callaza_t_bReturn = true;
            }
            return callaza_t_bReturn;
        }

        /// <summary>
        /// Overi ci adresar existuje
        /// </summary>
        /// <returns> adresar existuje </returns>
        public bool CALLAZA_m_DirectoryExists(string callaza_a_sPath)
        {
            return Directory.Exists(callaza_a_sPath);
        }

        /// <summary>
        /// Otvori dialog na ulozenie suboru 
        /// </summary>
        /// <param name="callaza_a_sInitialDirectory"> Adresar, kde sa bude ukladat vystup</param>
        /// <param name="callaza_a_sFileName"> Zakladny nazov suboru</param>
        /// <param name="callaza_a_sFilterExtension"> Extension suboru </param>
        /// <returns> cesta s nazvom a extensiou suboru</returns>
        public string CALLAZA_m_SetFile(string callaza_a_sInitialDirectory, 
                                     string callaza_a_sFileName,  
                                     string callaza_a_sFilterExtension)
        {
            // Builds the dialog filter text from a localized template: %par1% gets the upper-case
            // extension and %par2% the extension as passed.
            string callaza_t_sReturn = "";

            try
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SetFile_01");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sFilterExtension.ToUpper());
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", callaza_a_sFilterExtension);

                callaza_t_sReturn = CALLAZA_p_AddOn.CALLAZA_m_SetFileDialog(callaza_a_sInitialDirectory,
                                                                         callaza_a_sFileName,
                                                                         callaza_i_sErrMsg,
                                                                         callaza_a_sFilterExtension);

                // After the dialog returns, an End keystroke is sent to the client application.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.SendKeys("{END}");
            }
            catch (Exception callaza_t_e)
            {
                throw callaza_t_e;
            }
            return callaza_t_sReturn;
        }

        /// <summary>
        /// Skopiruje vsetky riadky z jednej datovej tabulky do druheho
        /// </summary>
        /// <param name="callaza_a_dtIN"> Vstupna datova tabulka </param>
        /// <param name="callaza_a_dtOUT"> Vystupna datova tabulka </param>
        public void CALLAZA_m_CopyDataTable(ref DataTable callaza_a_dtIN,
                                         ref DataTable callaza_a_dtOUT)
        {
            // When the target is null it becomes a schema-only clone of the source; otherwise rows
            // are appended to the existing target, whose columns must fit the source rows.
            if (callaza_a_dtOUT == null)
            {
                callaza_a_dtOUT = callaza_a_dtIN.Clone();
            }                
            foreach (DataRow callaza_t_dr in callaza_a_dtIN.Rows)
            {
                // ImportRow copies the values and row state into the target table, so the source
                // rows stay in their own table.
                callaza_a_dtOUT.ImportRow(callaza_t_dr);            
            }                
        }

        /// <summary>
        /// Overi ci je modul aktivovany v Hlavne nastavenia CALLAZA-AddOnu 
        /// </summary>
        /// <param name = "callaza_a_sModul"> nazov modulu, ktory sa ma overit</param>
        /// <returns> true - modul je aktivovany </returns>
        public bool CALLAZA_m_ModulActivated(string callaza_a_sModul)
        {
            // Only the exact text 1 as the first value counts as activated; an empty result or any
            // other value gives false.
            bool callaza_t_bReturn = false;

            try
            {
                string callaza_t_sSelect = callaza_i_sSelectModulActivated.Replace("callaza_parameter1", callaza_a_sModul);

                if (base.CALLAZA_m_GetFirstValueFromRecord(callaza_t_sSelect) == "1")
                {
                    callaza_t_bReturn = true;
                }
            }
            catch (Exception callaza_t_e)
            {                
                throw callaza_t_e;
            }                        
            return callaza_t_bReturn;
        }

        /// <summary>
        /// Vrati parametre modulov v Hlavne nastavenia CALLAZA-AddOnu 
        /// </summary>
        /// <param name = "callaza_a_sModul"> nazov modulu, ktory sa ma scitat</param>
        /// <param name = "callaza_a_sPar"> nazov parametra, ktory sa ma scitat</param>
        /// <returns> Ak sa nic nenajde vrati '' inak vrati hodnotu </returns>
        public string CALLAZA_m_ModulParameter(string callaza_a_sModul, string callaza_a_sPar)
        {
            string callaza_t_sReturn = "";

            try
            {
                // callaza_parameter1 is replaced before callaza_parameter2, and neither
                // placeholder text contains the other, so the two substitutions do not interfere.
                string callaza_t_sSelect = callaza_i_sSelectModulParameter.Replace("callaza_parameter1", callaza_a_sModul);
                callaza_t_sSelect = callaza_t_sSelect.Replace("callaza_parameter2", callaza_a_sPar);

                callaza_t_sReturn = base.CALLAZA_m_GetFirstValueFromRecord(callaza_t_sSelect);
            }
            catch (Exception callaza_t_e)
            {
                throw callaza_t_e;
            }
            return callaza_t_sReturn;
        }


        /// <summary>
        /// Zisti casovu znacku XML vstupov (DPHPOD, DPHKH, ...)
        /// </summary>
        /// <param name="callaza_a_sCasovaZnacka"> Casova znacka</param>
        public void CALLAZA_m_ZistiCasovuZnacku(ref string callaza_a_sCasovaZnacka)
        {
            // The ref value is changed only when the select returns exactly one row; with zero or
            // several rows the caller's value stays as it was.
            DataTable callaza_t_dtZnacka = null;
            try
            {
                callaza_t_dtZnacka = CALLAZA_m_GetDataTable(callaza_i_sSelectZistiCasovuZnacku);
                if (callaza_t_dtZnacka.Rows.Count == 1)
                {
                    callaza_a_sCasovaZnacka = callaza_t_dtZnacka.Rows[0]["ZNACKA"].ToString();
                }
            }
            catch (Exception callaza_t_e)
            {
                throw callaza_t_e;
            }
        }

        /// <summary>
        /// Vytvori dataset zo schemy XSD
        /// </summary>
        /// <param name="callaza_a_sPathToXSD"> Cesta ku suboru XSD </param>
        /// <returns> Dataset </returns>
        public System.Data.DataSet CALLAZA_m_CreateDataSetFromXSDSchema(string callaza_a_sPathToXSD)
        {
            // Builds an empty DataSet with the tables and relations described by the XSD file,
            // ready for a later ReadXml.
            DataSet callaza_t_dsReturn = null;
            try
            {       
                callaza_t_dsReturn = new DataSet();
                callaza_t_dsReturn.ReadXmlSchema(callaza_a_sPathToXSD);
                // Constraints are switched off so that data read later which breaks keys or
                // relations from the schema does not throw on load.
                callaza_t_dsReturn.EnforceConstraints = false;
            }
            catch (Exception callaza_t_e)
            {
                throw callaza_t_e;
            }
            return callaza_t_dsReturn;
        }

        /// <summary>
        /// Vrati String s nazvom suboru do ktoreje sa bude vytvaraz xml
        /// </summary>
        /// <param name="callaza_a_sFile"> Cesta so zakladnym nazvom suboru</param>
        /// <param name="callaza_a_sFTOutput"> Extension suboru / txt</param>
        /// <returns> Nazov s cestou </returns>
        public string CALLAZA_m_SetPath(string callaza_a_sFile, string callaza_a_sFTOutput)
        {
            // Picks a free numbered file name from a set of 101 names, base+000 to base+100, and
            // clears old files so the numbers can be used again.
            string callaza_t_sFullFileName = null;
            try
            {
                string callaza_t_sExtension = "." + callaza_a_sFTOutput.ToString();
                callaza_t_sFullFileName = "";
                int callaza_t_IPom = 0;
                // Numbers below 10 get two leading zeros and numbers below 100 one, so names run
                // base000, base001 ... base099, base100.
                for (callaza_t_IPom = 0; callaza_t_IPom <= 100; callaza_t_IPom++)
                {
                    if (callaza_t_IPom < 100)
                    {
                        if (callaza_t_IPom < 10)
                        {
                            callaza_t_sFullFileName = callaza_a_sFile + "00" + callaza_t_IPom.ToString() + callaza_t_sExtension;
                        }
                        else
                        {
                            callaza_t_sFullFileName = callaza_a_sFile + "0" + callaza_t_IPom.ToString() + callaza_t_sExtension;
                        }
                    }
                    else
                    {
                        callaza_t_sFullFileName = callaza_a_sFile + callaza_t_IPom.ToString() + callaza_t_sExtension;
                    }
                    if (! File.Exists(callaza_t_sFullFileName))
                    {
                        // When the first free number is 50, files 091 to 100 are deleted, so the
                        // top of the range is empty again before the numbering reaches it.
                        if (callaza_t_IPom == 50)
                        {
                            string callaza_t_sDelFullFileName = "";
                            for (int callaza_t_x = 91; callaza_t_x <= 100; callaza_t_x++)
                            {
                                if (callaza_t_x < 100)
                                {
                                    callaza_t_sDelFullFileName = callaza_a_sFile + "0" + callaza_t_x.ToString() + callaza_t_sExtension;
                                }
                                else
                                {
                                    callaza_t_sDelFullFileName = callaza_a_sFile + callaza_t_x.ToString() + callaza_t_sExtension;
                                }
                                if (File.Exists(callaza_t_sDelFullFileName))
                                {
                                    File.Delete(callaza_t_sDelFullFileName);
                                }
                            }
                        }
                        break;
                    }
                }

                // The counter is 100 here when 000 to 099 all exist and 100 is free; then 000 to
                // 090 are deleted and base000 is returned, which starts the range again.
                if (callaza_t_IPom == 100)
                {
                    for (callaza_t_IPom = 0; callaza_t_IPom <= 90; callaza_t_IPom++)
                    {
                        if (callaza_t_IPom < 10)
                        {
                            callaza_t_sFullFileName = callaza_a_sFile + "00" + callaza_t_IPom.ToString() + callaza_t_sExtension;
                        }
                        else
                        {
                            callaza_t_sFullFileName = callaza_a_sFile + "0" + callaza_t_IPom.ToString() + callaza_t_sExtension;
                        }
                        if (File.Exists(callaza_t_sFullFileName))
                        {
                            File.Delete(callaza_t_sFullFileName);
                        }
                    }
                    callaza_t_sFullFileName = callaza_a_sFile + "000" + callaza_t_sExtension;
                }
            }
            catch (Exception callaza_t_e)
            {
                throw callaza_t_e;
            }
            return callaza_t_sFullFileName;
        }
        
        public void CALLAZA_m_GetHelp(string callaza_a_sFormName, string callaza_a_sItemName)
		{
			// Shows the help text for one control of a form, read from a per-form XML file under
			// the add-on's Help folder.
			string callaza_t_sHelpFile = "";
			string callaza_t_sDescription = "";

			try
			{	
				// The US culture is set before the XML is read, so parsing does not depend on the
				// user's regional settings.
				CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
				callaza_t_sHelpFile = CALLAZA_p_AddOn.CALLAZA_p_AddOnStartUpPath + @"Help\" + callaza_a_sFormName + "_HLP.xml";

				DataSet callaza_t_dsHelp = new DataSet();

				try
				{
					// A missing or unreadable help file is reported to the user with a message box
					// and the method returns; no exception reaches the caller.
					callaza_t_dsHelp.ReadXml(callaza_t_sHelpFile);
				}
				catch
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GetHelp_01");
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
					return;
				}

				// The item table is searched by its uid column; only the first matching row is
				// used.
				DataRow[] dr = callaza_t_dsHelp.Tables["item"].Select("uid='" + callaza_a_sItemName + "'");

				if (dr.Length > 0)
				{
					callaza_t_sDescription =  dr[0]["description"].ToString();
					string callaza_t_sHelp = dr[0]["help"].ToString();

					// The help form takes its texts from these global variables, so they must be
					// set before the form is created.
					CALLAZA_GlobalVars.callaza_glo_FDHLPDescription = callaza_t_sDescription;
					CALLAZA_GlobalVars.callaza_glo_FDHLPHelp = callaza_t_sHelp;

					CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDHLP", this);
				}
				else
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GetHelp_02");
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
				}
			}
			catch(Exception exception)
			{
				throw exception;
			}
		}

		/// <summary>
		/// Vrati DATE datovy typ ktory bude mozne vlozit do SQL select-u cez string
		/// Prevtedie string na datovy typ DateTime
		/// </summary>
		/// <param name="callaza_a_sValue"> Vstupna hodnota </param>
		/// <param name="callaza_a_sFormat"> Format datumu (napr. yyyyMMdd)  
        /// Ak je format prazdny, tak sa zisti podla datumu </param> 
        /// <returns> Hodnota DATE </returns>
        public object CALLAZA_m_ParseDateTime(string callaza_a_sValue, string callaza_a_sFormat)
		{
            // Returns null for an empty input and otherwise a boxed DateTime. Strings with a dot
            // or slash and no format are handed straight to DateTime.Parse under US culture.
            object callaza_t_oReturn = null;
            IFormatProvider callaza_t_IFormat = null;
            string callaza_t_sValue = string.Empty;

			try
			{			
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                callaza_t_IFormat = System.Threading.Thread.CurrentThread.CurrentCulture;
                if (callaza_a_sValue != string.Empty)
                {
                    callaza_t_sValue = callaza_a_sValue.ToString(callaza_t_IFormat);
                    int callaza_t_iDay = 0;
                    int callaza_t_iMonth = 0;
                    int callaza_t_iYear = 0;
                    // Compact input is taken apart by position. With no format it is read as
                    // yyyyMMdd from indexes 0, 4 and 6; with a format such as ddMMyyyy, the year
                    // is taken from index 4, the month from 2 and the day from 0.
                    if ((callaza_a_sFormat != "") | ((callaza_a_sValue.IndexOf(".") == -1) && (callaza_a_sValue.IndexOf("/") == -1)))
                    {
                        if (callaza_a_sFormat == "")
                        {
                            callaza_t_iYear = int.Parse(callaza_a_sValue.Substring(0, 4));
                            callaza_t_iMonth = int.Parse(callaza_a_sValue.Substring(4, 2));
                            callaza_t_iDay = int.Parse(callaza_a_sValue.Substring(6, 2));
                        }
                        else if (callaza_a_sFormat != "")
                        {
                            callaza_t_iYear = int.Parse(callaza_a_sValue.Substring(callaza_a_sFormat.IndexOf("yyyy"), 4));
                            callaza_t_iMonth = int.Parse(callaza_a_sValue.Substring(callaza_a_sFormat.IndexOf("MM"), 2));
                            callaza_t_iDay = int.Parse(callaza_a_sValue.Substring(callaza_a_sFormat.IndexOf("dd"), 2));
                        }

                        // The parts are rebuilt into a DateTime and printed again under US
                        // culture, so the final Parse sees one form; an impossible month or day
                        // throws here and is wrapped with the method name.
                        DateTime callaza_t_dt = new DateTime(callaza_t_iYear, callaza_t_iMonth, callaza_t_iDay);
                        callaza_t_sValue = callaza_t_dt.ToString();
                    }
                    callaza_t_oReturn = DateTime.Parse(callaza_t_sValue, callaza_t_IFormat);
                }				
			}
			catch(Exception callaza_t_e)
			{
				throw new Exception("CALLAZA_Bussiness :: ParseDateTime :: " + callaza_t_e.Message);
			}	
			return callaza_t_oReturn;
		}

        public void CALLAZA_m_SQL_Connection()
        {
            // Opens the shared direct SQL connection from the add-on settings row: a user name
            // with a stored password, or integrated security when its flag is Y.
            DataTable callaza_t_dtXX = null;

            try
            {
                callaza_t_dtXX = base.CALLAZA_m_GetDataTable(callaza_i_sSelectXXNastavenia);
                if ((callaza_t_dtXX != null) && (callaza_t_dtXX.Rows.Count > 0))
                {
                    string callaza_t_sUsername = callaza_t_dtXX.Rows[0]["U_CALLAZA_RPTN"].ToString();
                    string callaza_t_sPassword = callaza_t_dtXX.Rows[0]["U_CALLAZA_RPTP"].ToString();
                    bool callaza_t_bIntegratedSecurity = callaza_t_dtXX.Rows[0]["U_CALLAZA_RPTIS"].ToString().Equals("Y");

                    // A connection is built only when both the user name and the password are
                    // filled or integrated security is on; otherwise the field keeps its previous
                    // value.
                    if (((callaza_t_sUsername != "") && (callaza_t_sPassword != "")) || (callaza_t_bIntegratedSecurity))
                    {
                        SqlConnectionStringBuilder callaza_t_builder = new SqlConnectionStringBuilder();
                        // Server and database come from the DI API company object, so the direct
                        // connection points at the same company database the add-on is logged
                        // into.
                        callaza_t_builder.DataSource = CALLAZA_p_AddOn.CALLAZA_p_SboCompany.Server;
                        callaza_t_builder.InitialCatalog = CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB;
                        callaza_t_builder.IntegratedSecurity = callaza_t_bIntegratedSecurity;

                        if (!callaza_t_bIntegratedSecurity)
                        {
                            callaza_t_builder.UserID = callaza_t_sUsername;
                            // The stored password is passed through the add-on's global decryption
                            // before it goes into the connection string.
                            callaza_t_builder.Password = CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("G", callaza_t_sPassword);
                        }
                        this.callaza_i_sqlConnection = new SqlConnection(callaza_t_builder.ConnectionString);
                        //ONLY FOR Microsoft SQL Server (This object is not supported by HANA)                
                        this.callaza_i_sqlConnection.Open();
                    }

                }
            }
            catch (Exception)
            {
                // Any failure, including a wrong password, leaves the field null and is not
                // reported, so the constructor always completes.
                if (this.callaza_i_sqlConnection != null)
                {
                    this.callaza_i_sqlConnection.Dispose();
                    this.callaza_i_sqlConnection = null;
                }
            }
            finally
            {
                // The settings table is released whether or not the connection opened.
                CALLAZA_m_ReleaseDataTable(callaza_t_dtXX);
            }
        }

        /// <summary>
        /// Vykona Query a nevrati nic. (INSERT, UPDATE, etc.)
        /// ONLY FOR Microsoft SQL Server (This object is not supported by HANA)
        /// </summary>		
        /// <param name="callaza_a_sSQLCommand"> SQL Command, ktory bude vykonany </param>
        public void CALLAZA_m_SQL_ExecNonQuery(string callaza_a_sSQLCommand)
		{
			SqlCommand callaza_t_sqlcommand = null;

			try
			{
                // The US culture is set first, so numbers and dates formatted into the command
                // text by callers follow one culture.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                callaza_t_sqlcommand = new SqlCommand(callaza_a_sSQLCommand, callaza_i_sqlConnection);
				callaza_t_sqlcommand.ExecuteNonQuery();
			}
			catch(Exception callaza_t_e)
			{	
				throw callaza_t_e;
			}
			finally
			{
				if (callaza_t_sqlcommand != null)
				{
					callaza_t_sqlcommand.Dispose();
					callaza_t_sqlcommand = null;
				}
			}
		}

        /// <summary>
        /// Vykona Query a nevrati nic. (INSERT, UPDATE, etc.)     
        /// ONLY FOR Microsoft SQL Server (This object is not supported by HANA)
        /// </summary>		
        /// <param name="callaza_a_sSQLCommand"> SQL Command, ktory bude vykonany </param>
        /// <param name="callaza_a_sErrMsg"> Parameter, do ktoreho vrati chybovu hlasku </param>
        /// <returns> True - Prebehlo spravne</returns>
        public bool CALLAZA_m_SQL_ExecNonQuery(string callaza_a_sSQLCommand, out string callaza_a_sErrMsg)
        {
            // Same as the one-argument overload, but instead of rethrowing it returns false and
            // passes the exception message out.
            bool callaza_t_bReturn = false;
            callaza_a_sErrMsg = "";
            SqlCommand callaza_t_sqlcommand = null;

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                callaza_t_sqlcommand = new SqlCommand(callaza_a_sSQLCommand, callaza_i_sqlConnection);
                callaza_t_sqlcommand.ExecuteNonQuery();
                callaza_t_bReturn = true;
            }
            catch (Exception callaza_t_e)
            {
                callaza_a_sErrMsg = callaza_t_e.Message;
            }
            finally
            {
                if (callaza_t_sqlcommand != null)
                {
                    callaza_t_sqlcommand.Dispose();
                    callaza_t_sqlcommand = null;
                }
            }
            return callaza_t_bReturn;
        }

        /// <summary>
        /// Ziska jednu konkretnu hodnotu z databazy
        /// ONLY FOR Microsoft SQL Server (This object is not supported by HANA)
        /// </summary>		
        /// <param name="callaza_a_sSelect"> SQL Command, ktory bude vykonany </param>
        /// <returns> Vrati hodnotu, ktoru vrati SQL select </returns>
        public string CALLAZA_m_SQL_GetValueFromDB(string callaza_a_sSelect)
		{
			//create data reader to read results of SQL query
			string callaza_t_sReturn = "";
			//create necessary sql ado objects
			SqlCommand callaza_t_sqlcommand = null;
			// Returns the first column of the first row as a string; an empty string means no row
			// came back. A database null also prints as empty, because DBNull.ToString returns an
			// empty string.
			SqlDataReader callaza_t_sqlreader = null;

			try
			{
				//create a new SQL Command object to create the new SQL query
				callaza_t_sqlcommand =  new SqlCommand(callaza_a_sSelect, callaza_i_sqlConnection);
				//get the data reader from object by executing the query
				callaza_t_sqlreader =  callaza_t_sqlcommand.ExecuteReader();
				try
				{
					//instantiate an empty boolean used to restrict the loop to only a single execution
					//this method only returns one item in the first column of the first record returned
					bool callaza_t_bstart =  true;

					// The flag stops the loop after the first row, so later rows are never read.
					while (callaza_t_bstart && callaza_t_sqlreader.Read())
					{
						//kill the loop as theoretically any further rows are unnecessary
						callaza_t_bstart = false;
						callaza_t_sReturn = callaza_t_sqlreader.GetValue(0).ToString();
					}
				}
				finally
				{
					// The reader is closed in its own finally, so it is released even when reading
					// the value throws; the outer finally disposes it again.
					callaza_t_sqlreader.Close();
				}
			}
			catch(Exception callaza_t_e)
			{	
				throw callaza_t_e;
			}
			finally
			{
				if (callaza_t_sqlcommand != null)
				{
					callaza_t_sqlcommand.Dispose();
					callaza_t_sqlcommand = null;
				}	
	
				if (callaza_t_sqlreader != null)
				{
					callaza_t_sqlreader.Dispose();
					callaza_t_sqlreader = null;
				}
			}
			return callaza_t_sReturn;
		}

        /// <summary>
        /// Vrati datovu tabulku konkretneho SQL Selectu       
        /// ONLY FOR Microsoft SQL Server (This object is not supported by HANA)
        /// </summary>		
        /// <param name="callaza_a_sSelect"> SQL Command, ktory bude vykonany </param>
        /// <returns> Vrati data tabulku, ktoru vrati SQL select </returns>
        public DataTable CALLAZA_m_SQL_GetTableFromDB(string callaza_a_sSelect)
		{			
			//instantiate a generic datatable and assign it to the variable to be returned
			//create necessary sql ado objects
			DataTable callaza_t_dtReturn = new DataTable();
			// Builds a DataTable from the reader by hand: columns are taken from the first row's
			// field names and types, then every row is copied value by value.
			SqlCommand callaza_t_sqlcommand = null;
			SqlDataReader callaza_t_sqlreader = null;

			try
			{
				//create a new SQL Command object to create the new SQL query
                callaza_t_sqlcommand = new SqlCommand(callaza_a_sSelect, callaza_i_sqlConnection);
                
				//get the data reader from object by executing the query
				callaza_t_sqlreader =  callaza_t_sqlcommand.ExecuteReader();
				try
				{
					// A query that returns no rows yields an empty table with no columns at all,
					// not one with the query's column layout.
					bool callaza_t_bstart =  true;
					int callaza_t_iColumns =  0;

					while (callaza_t_sqlreader.Read())
					{
						//on the first loop run replace the empty datatable created above with a
						//datatable which has the columns that match the query results passed in
						DataRow callaza_t_dr = null;
						if (callaza_t_bstart)
						{
							callaza_t_bstart =  false;
							// The column list is created only on the first row, so all later rows
							// are copied into the layout taken from that first row.
							callaza_t_dtReturn = new DataTable();
							callaza_t_iColumns = callaza_t_sqlreader.FieldCount;

							// Vytvorenie struktury tabulky podla vysledku SQL Selectu
							for (int i = 0; i < callaza_t_iColumns; i++)
							{
								callaza_t_dtReturn.Columns.Add(callaza_t_sqlreader.GetName(i), callaza_t_sqlreader.GetFieldType(i));
							}
						}

						// Vlozenie riadkov so vsetkymi stlpcami na zaklade struktury tabulky podla vysledku SQL Selectu
						if (callaza_t_iColumns > 0)
						{
							callaza_t_dr = callaza_t_dtReturn.NewRow();
							
							for (int i = 0; i < callaza_t_iColumns; i++)
							{
								callaza_t_dr[i] = callaza_t_sqlreader.GetValue(i);
							}
							callaza_t_dtReturn.Rows.Add(callaza_t_dr);
						}
					}
				}
				finally
				{
					callaza_t_sqlreader.Close();
				}
			}
			catch(Exception callaza_t_e)
			{	
				throw callaza_t_e;
			}
			finally
			{
				if (callaza_t_sqlcommand != null)
				{
					callaza_t_sqlcommand.Dispose();
					callaza_t_sqlcommand = null;
				}	
	
				if (callaza_t_sqlreader != null)
				{
					callaza_t_sqlreader.Dispose();
					callaza_t_sqlreader = null;
				}
			}
			return callaza_t_dtReturn;
		}

        /// <summary>
        /// Calls the full overload with transaction handling outside the caller's control, letting
        /// the method open and close its own DI API transaction.
        /// </summary>
        public DataTable CALLAZA_m_SQL_RunSP(string callaza_a_sNameSP, ArrayList callaza_a_alParams, out string callaza_a_sErrMsg)
        {
            return CALLAZA_m_SQL_RunSP(callaza_a_sNameSP, callaza_a_alParams, out callaza_a_sErrMsg, false);
        }

        public DataTable CALLAZA_m_SQL_RunSP(string callaza_a_sNameSP, ArrayList callaza_a_alParams, out string callaza_a_sErrMsg, bool callaza_a_bInTransaction)
        {
            // Returns null and sets the message both when the procedure does not exist and when
            // execution throws; on success the message stays empty.
            DataTable callaza_t_dtReturn = null;
            callaza_a_sErrMsg = "";
            bool callaza_t_bIntransaction = false;
            Type callaza_t_DataType = null;
            string callaza_t_sParams = " ";
            string callaza_t_sNext = "";
            try
            {                
                // When the company already has an open transaction it is left to its owner;
                // otherwise one is started here and committed or rolled back below.
                if (CALLAZA_p_AddOn.CALLAZA_p_SboCompany.InTransaction)
                {
                    callaza_t_bIntransaction = true;
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboCompany.StartTransaction();
                }

                if (CALLAZA_m_SQL_VerifySP(callaza_a_sNameSP))
                {
                    int callaza_t_iCounter = 0;
                    int callaza_t_iMaxCount = callaza_a_alParams.Count;
                    foreach (object obj in callaza_a_alParams)
                    {
                        callaza_t_iCounter++;
                        callaza_t_DataType = obj.GetType();
                        if (callaza_t_iCounter == callaza_t_iMaxCount)
                        {
                            callaza_t_sNext = "";
                        }
                        else
                        {
                            callaza_t_sNext = ", ";
                        }
                        // Only string and Int32 arguments are written into the call. Strings are
                        // wrapped in quotes with inner quotes doubled. Example: "A'B" and 5 give "
                        // 'A''B', 5", so the command becomes EXEC name 'A''B', 5.
                        switch (callaza_t_DataType.Name)
                        {
                            case "String":
                                callaza_t_sParams = callaza_t_sParams + "'" + obj.ToString().Replace("'", "''") + "'" + callaza_t_sNext;
                                break;
                            case "Int32":
                                callaza_t_sParams = callaza_t_sParams + obj.ToString() + callaza_t_sNext;
                                break;
                        }
                    }
                    callaza_i_clsAddOn.CALLAZA_m_SetCultureInfoUS();
                    // The parameter text starts with a space, so the procedure name and the first
                    // argument stay separated; an empty list gives just the name and a space.
                    string callaza_t_sSelect = @"EXEC " + callaza_a_sNameSP + callaza_t_sParams;
                    callaza_t_dtReturn = CALLAZA_m_SQL_GetTableFromDB(callaza_t_sSelect);
                }
                else
                {
                    callaza_a_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SQL_RunSP_01");
                    callaza_a_sErrMsg = callaza_a_sErrMsg.Replace("%par1%", callaza_a_sNameSP);
                }
                if (!callaza_t_bIntransaction)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                }
            }
            catch (Exception callaza_t_e)
            {
                // The rollback runs only for a transaction this call opened, so an enclosing
                // transaction is still ended by whoever started it.
                if (!callaza_t_bIntransaction)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                }
                // The localized prefix is followed by the procedure name in braces and the
                // original exception text on a new line.
                callaza_a_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SQL_RunSP_02");
                callaza_a_sErrMsg = callaza_a_sErrMsg + " {" + callaza_a_sNameSP + "} : \r\n" + callaza_t_e.Message;
            }
            return callaza_t_dtReturn;
        }

        /// <summary>
        /// Overi ci existuje ulozena procedura v konkretnom SQL serveri
        /// </summary>		
        /// <param name="callaza_a_sNameSP"> meno ulozenej procedury </param>
        /// <returns> true - existuje </returns>
        private bool CALLAZA_m_SQL_VerifySP(string callaza_a_sNameSP)
        {
            // Fills the single placeholder of the check template with the procedure name and runs
            // it over the direct SQL connection.
            bool callaza_t_bReturn = false;
            string callaza_t_sSelect = callaza_i_sSelectVerifySP;
            try 
            {
                callaza_t_sSelect = callaza_t_sSelect.Replace("callaza_parameter", callaza_a_sNameSP);
                // Any result other than the text 0 counts as found, including an empty result when
                // the query returns no row.
                if (CALLAZA_m_SQL_GetValueFromDB(callaza_t_sSelect) != "0")
                {
                    callaza_t_bReturn = true;
                }
            }            
            catch (Exception callaza_t_e) 
            {
                throw new Exception("CALLAZA_StroredProc :: VerifySP :: " + callaza_t_e.Message);
            }
            return callaza_t_bReturn;
        }
        /// <summary>
        /// Po otvoreni formulara a vrateni sa spat spravi z neho NULL objekt
        /// </summary>		
        /// <param name="callaza_a_sboForm"> Objekt formulara </param>
        public void CALLAZA_m_FormNull(SAPbouiCOM.Form callaza_a_sboForm)
		{
			try
			{
				callaza_a_sboForm = null;
			}
			catch(Exception callaza_t_e)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sFormName + ".CALLAZA_m_FormNull: " + callaza_t_e.Message, 1, "", "", "");
			}
		}

        /// <summary>
        /// Vrati udaj z konkretneho pola v tabulke Nastavenia CALLAZA-AddOnu (@XX_CALLAZA_AB_GLOBAL)
        /// </summary>
        /// <param name="callaza_a_sCode"> Nazov pola z ktoreho sa bude vraciat udaj </param>        
        /// <returns> udaj v konvertovanom tvare </returns>
        public string CALLAZA_m_GetNastaveniaAddonu(string callaza_a_sCode)
        {
            // Returns a value from the add-on settings row only for VyberCislaUctov or
            // KontrolaOpravneni; any other code returns an empty string, although the settings
            // select still runs.
            string callaza_t_sReturn = "";
            CALLAZA_DataSupply callaza_t_dsSelect = base.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastaveniaAddOnu);

            try
            {
                if (callaza_t_dsSelect.CALLAZA_p_Rows.Count > 0)
                {
                    if ((callaza_a_sCode == "VyberCislaUctov") || (callaza_a_sCode == "KontrolaOpravneni"))
                    {
                        callaza_t_sReturn = callaza_t_dsSelect.CALLAZA_p_Rows[0].CALLAZA_p_Columns[callaza_a_sCode].CALLAZA_p_Value;
                    }
                }
            }
            catch (Exception callaza_t_e)
            {
                throw callaza_t_e;
            }
            finally
            {
                // The data supply is disposed in finally, so the query result is released even
                // when reading a column throws.
                if (callaza_t_dsSelect != null)
                {
                    callaza_t_dsSelect.Dispose();
                    callaza_t_dsSelect = null;
                }
            }
            return callaza_t_sReturn;
        }

        /// <summary>
        /// Vrati udaj z konkretneho pola na zaklade parametra z tabulky Firemne udaje (OADM)
        /// </summary>
        /// <param name="callaza_a_sCode"> Nazov poradia </param>      
        /// <returns> udaj v konvertovanom tvare </returns>
        public string CALLAZA_m_GetOADM(string callaza_a_sCode)
        {
            // The column name is first checked with the exists-column template; only when that
            // returns 1 is the company-details select run. A missing column therefore gives an
            // empty string instead of an SQL error.
            string callaza_t_sReturn = "";
            try
            {
                callaza_t_sReturn = base.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectExistsColumn.Replace("callaza_parameter1", callaza_a_sCode));
                if (callaza_t_sReturn == "1")
                {
                    callaza_t_sReturn = base.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectOADM.Replace("callaza_parameter1", callaza_a_sCode));
                }
                else
                {
                    callaza_t_sReturn = "";
                }
            }
            catch (Exception ex)
            {
                // Errors are rethrown as a new exception carrying the class and method name; the
                // original stack trace is not kept.
                throw new Exception(callaza_i_sFormName + ".CALLAZA_m_GetOADM:: " + ex.Message);
            }
            return callaza_t_sReturn;
        }

        /// <summary>
        /// Vrati udaj z konkretneho pola v tabulke Pouzivatelia (OUSR)
        /// </summary>
        /// <param name="callaza_a_sCode"> Nazov pola </param>        
        /// <returns> udaj v konvertovanom tvare </returns>
        public string CALLAZA_m_GetOUSR(string callaza_a_sCode)
        {
            string callaza_t_sReturn = "";
            try
            {
                // The column name goes straight into the users template; when no row comes back,
                // the result is whatever CALLAZA_m_GetFirstValueFromRecord returns for an empty
                // result.
                callaza_t_sReturn = base.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectOUSR.Replace("callaza_parameter1", callaza_a_sCode));
            }
            catch (Exception ex)
            {
                throw new Exception(callaza_i_sFormName + ".CALLAZA_m_GetOUSR:: " + ex.Message);
            }
            return callaza_t_sReturn;
        }

        public void CALLAZA_m_ExchangeRatesEurofxref(string callaza_a_sCode)
        {
            try
            {
                string _date = "2021-08-27";
                string callaza_t_sRatesXml = "";

                // Reads the published euro reference-rate history into an XmlDocument; the first
                // Cube element holds one child per day.
                XmlDocument callaza_l_xmlDocument = new XmlDocument();
                callaza_l_xmlDocument.Load("https://www.ecb.europa.eu/stats/eurofxref/eurofxref-hist-90d.xml");
                foreach (XmlNode callaza_t_ExchangeRate in callaza_l_xmlDocument.GetElementsByTagName("Cube")[0].ChildNodes)
                {
                    foreach (XmlAttribute callaza_t_atribut in callaza_t_ExchangeRate.Attributes)
                    {
                        string name = callaza_t_atribut.Name;
                        string val = callaza_t_atribut.Value;
                        //datum
                        if (name == "time" && val == _date)
                        {
                            callaza_t_sRatesXml = callaza_t_ExchangeRate.InnerXml;
                            XmlDocument callaza_l_Document = new XmlDocument();
                            // A day's inner XML is a list of sibling elements, so it is wrapped in
                            // a root element to form a single-root document for LoadXml.
                            callaza_l_Document.LoadXml("<root>" + callaza_t_sRatesXml + "</root>");
                            foreach (XmlNode child in callaza_l_Document.GetElementsByTagName("root")[0].ChildNodes)
                            {
                                foreach (XmlAttribute attr in child.Attributes)
                                {
                                    if (attr.Name == "currency")
                                    {
                                        string callaza_t_sCurrency = attr.Value;
                                    }
                                    else if (attr.Name == "rate")
                                    {
                                        string callaza_t_sRate = attr.Value;
                                    }

                                }
                            }
                        }
                    }

                }

            }
            catch (Exception callaza_t_e)
            {
                throw new Exception(callaza_i_sFormName + ".CALLAZA_m_ExchangeRatesEurofxref:: " + callaza_t_e.Message);
            }
        }

        /// <summary>
        /// Nacitanie bankovych uctov z databazy Financneho spravodajcu
        /// </summary>
        public void CALLAZA_m_LoadBankAccounts()
        {
            try
            {
                // Starts the bank-account import only after the user confirms with the first (Yes)
                // button.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadBankAccounts_01");

                if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadBankAccounts_06");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    // The download and import run on a separate thread, so this method returns at
                    // once and the warning in the status bar tells the user the import is in
                    // progress; its errors surface later as message boxes from that thread.
                    System.Threading.Thread callaza_t_th = new System.Threading.Thread(CALLAZA_m_LoadBankAccountsFilesThread);
                    callaza_t_th.Start();
                }
            }
            catch (Exception callaza_t_e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sFormName + ".CALLAZA_m_LoadBankAccounts :: " + callaza_t_e.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Reads the unpacked IBAN and OUD lists into the add-on tables for suppliers only, runs
        /// the bulk-verify procedure, adds missing OUD accounts and offers a text report. It relies
        /// on CALLAZA_m_LoadBankAccountsFilesThread having unpacked the files into the reports
        /// folder first.
        /// </summary>
        public void CALLAZA_m_LoadBankAccountsThread()
        {
            StreamWriter callaza_t_SW = null;
            try
            {
                string callaza_t_sPath = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                string callaza_t_sPathIban = "ds_dph_iban";
                string callaza_t_sPathOud = "ds_dph_oud";
                DataSet callaza_t_dsNacitanie = null;
                string callaza_t_sIDDPH = "";
                string callaza_t_sQuery = "";
                string callaza_t_sICO = "";
                string callaza_t_sIBAN = "";
                string callaza_t_sNazov = "";
                DataTable callaza_t_dtbSuppl = null;
                // The supplier list is loaded once and used as a filter: a list item is stored
                // only when its VAT number matches a supplier's LicTradNum.
                callaza_t_dtbSuppl = CALLAZA_m_GetDataTable(callaza_i_sSelectDodavatelia);
                int callaza_t_iOverene = 0;
                int callaza_t_iNeoverene = 0;
                int callaza_t_iOUD = 0;
                ArrayList callaza_t_alOverene = new ArrayList();
                ArrayList callaza_t_alNeoverene = new ArrayList();
                string callaza_t_sOutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + "HOBU_";
                // The report name is taken now from the numbered HOBU_ set, so the same name is
                // offered in the final message and used if the user agrees to write the report.
                callaza_t_sOutputFile = CALLAZA_m_SetPath(callaza_t_sOutputFile, "txt");

                callaza_t_dsNacitanie = new DataSet();
                // The schema is read before the data and constraints are switched off, so the list
                // loads into typed tables even where rows break schema keys.
                callaza_t_dsNacitanie.ReadXmlSchema(callaza_t_sPath + callaza_t_sPathIban + ".xsd");
                callaza_t_dsNacitanie.EnforceConstraints = false;
                callaza_t_dsNacitanie.ReadXml(callaza_t_sPath + callaza_t_sPathIban + ".xml");
                // Both the header table and the item table must have rows; an empty list leaves
                // the stored IBAN data untouched, because the delete below is skipped.
                if (callaza_t_dsNacitanie.Tables["ZoznamPlatitDPHIBAN"].Rows.Count > 0 && callaza_t_dsNacitanie.Tables["ITEM"].Rows.Count > 0)
                {
                    if (callaza_t_dtbSuppl.Rows.Count > 0)
                    {
                        callaza_t_sIDDPH = callaza_t_dsNacitanie.Tables["ZoznamPlatitDPHIBAN"].Rows[0]["DatumAktualizacieZoznamu"].ToString();
                        // Reorders the eight characters as 4-7, 2-3, 0-1, so a ddMMyyyy list date
                        // becomes yyyyMMdd for the @CALLAZA_DTA placeholder.
                        callaza_t_sIDDPH = callaza_t_sIDDPH.Substring(4, 4) + callaza_t_sIDDPH.Substring(2, 2) + callaza_t_sIDDPH.Substring(0, 2);
                        string callaza_t_sInsertIBAN = callaza_i_sInsertIBAN.Replace("@CALLAZA_DTA", callaza_t_sIDDPH);

                        // Earlier IBAN rows are deleted just before the new ones are inserted, so
                        // the table always reflects the latest list and a repeated run does not
                        // duplicate rows.
                        CALLAZA_m_GetDataSupply(callaza_i_sDeleteIBAN);

                        foreach (DataRow callaza_t_dtSeek in callaza_t_dsNacitanie.Tables["ITEM"].Rows)
                        {
                            callaza_t_sIDDPH = callaza_t_dtSeek["IC_DPH"].ToString();
                            if ((callaza_t_sIDDPH != "") && (callaza_t_dtbSuppl.Select("LicTradNum='" + callaza_t_sIDDPH + "'").GetLength(0) > 0))
                            {
                                // Each value has its single quotes doubled before it is put into
                                // the insert template, so names containing an apostrophe still
                                // give valid SQL.
                                callaza_t_sQuery = callaza_t_sInsertIBAN.Replace("@CALLAZA_ICDPH", callaza_t_sIDDPH.Replace("'", "''"));
                                callaza_t_sQuery = callaza_t_sQuery.Replace("@CALLAZA_ICO", callaza_t_dtSeek["ICO"].ToString().Replace("'", "''"));
                                callaza_t_sQuery = callaza_t_sQuery.Replace("@CALLAZA_IBAN", callaza_t_dtSeek["IBAN"].ToString().Replace("'", "''"));
                                callaza_t_sQuery = callaza_t_sQuery.Replace("@CALLAZA_NAZS", callaza_t_dtSeek["NAZOV_SUBJEKTU"].ToString().Replace("'", "''"));

                                CALLAZA_m_GetDataSupply(callaza_t_sQuery);
                            }
                        }
                    }
                }

                // The OUD list is handled the same way with its own header table name, delete
                // statement and insert template.
                callaza_t_dsNacitanie = null;
                callaza_t_dsNacitanie = new DataSet();
                callaza_t_dsNacitanie.ReadXmlSchema(callaza_t_sPath + callaza_t_sPathOud + ".xsd");
                callaza_t_dsNacitanie.EnforceConstraints = false;
                callaza_t_dsNacitanie.ReadXml(callaza_t_sPath + callaza_t_sPathOud + ".xml");
                if (callaza_t_dsNacitanie.Tables["ZoznamPlatitDPHsOUD"].Rows.Count > 0 && callaza_t_dsNacitanie.Tables["ITEM"].Rows.Count > 0)
                {
                    if (callaza_t_dtbSuppl.Rows.Count > 0)
                    {
                        callaza_t_sIDDPH = callaza_t_dsNacitanie.Tables["ZoznamPlatitDPHsOUD"].Rows[0]["DatumAktualizacieZoznamu"].ToString();
                        callaza_t_sIDDPH = callaza_t_sIDDPH.Substring(4, 4) + callaza_t_sIDDPH.Substring(2, 2) + callaza_t_sIDDPH.Substring(0, 2);
                        string callaza_t_sInsertOUD = callaza_i_sInsertOUD.Replace("@CALLAZA_DTA", callaza_t_sIDDPH);

                        CALLAZA_m_GetDataSupply(callaza_i_sDeleteOUD);

                        foreach (DataRow callaza_t_dtSeek in callaza_t_dsNacitanie.Tables["ITEM"].Rows)
                        {
                            callaza_t_sIDDPH = callaza_t_dtSeek["IC_DPH"].ToString();
                            if ((callaza_t_sIDDPH != "") && (callaza_t_dtbSuppl.Select("LicTradNum='" + callaza_t_sIDDPH + "'").GetLength(0) > 0))
                            {
                                callaza_t_sQuery = callaza_t_sInsertOUD.Replace("@CALLAZA_ICDPH", callaza_t_sIDDPH.Replace("'", "''"));
                                callaza_t_sQuery = callaza_t_sQuery.Replace("@CALLAZA_ICO", callaza_t_dtSeek["ICO"].ToString().Replace("'", "''"));
                                callaza_t_sQuery = callaza_t_sQuery.Replace("@CALLAZA_IBAN", callaza_t_dtSeek["IBAN"].ToString().Replace("'", "''"));
                                callaza_t_sQuery = callaza_t_sQuery.Replace("@CALLAZA_NAZS", callaza_t_dtSeek["NAZOV_SUBJEKTU"].ToString().Replace("'", "''"));

                                CALLAZA_m_GetDataSupply(callaza_t_sQuery);
                            }
                        }
                    }
                }
                callaza_t_dsNacitanie.Dispose();

                // Vyplnenie OVBU prostrednictvom SP
                ArrayList callaza_t_alParams = new ArrayList();
                // The bulk-verify procedure runs with no parameters; each result row holds a
                // supplier, its VAT number, IBAN, verification flag and, where present, an OUD
                // account.
                CALLAZA_ResultSP callaza_t_ResultSP = CALLAZA_m_RunStoredProcedure("sp_CALLAZA_AB_BulkVerifyBankAccounts", callaza_t_alParams, false);
                if (!callaza_t_ResultSP.CALLAZA_p_IsError)
                {
                    if (callaza_t_ResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                    {
                        foreach (DataRow callaza_t_Row in callaza_t_ResultSP.CALLAZA_p_ResultTable.Select())
                        {
                            callaza_t_sQuery = callaza_t_Row["CardCode"].ToString();
                            callaza_t_sICO = callaza_t_Row["LicTradNum"].ToString();
                            callaza_t_sIBAN = callaza_t_Row["IBAN"].ToString();
                            callaza_t_sNazov = callaza_t_Row["CardName"].ToString();
                            // Rows flagged Y are counted as verified; any other flag counts as
                            // unverified, and those lines also carry the OUD column.
                            if ((callaza_t_Row["CALLAZA_OVER"].ToString() == "Y"))
                            {
                                callaza_t_iOverene++;
                                // PadRight fixes the columns of the text report at 15, 32 and 34
                                // characters; longer values are not cut, so they push the
                                // following columns to the right.
                                callaza_t_alOverene.Add(callaza_t_sQuery.PadRight(15, ' ') + "\t" + callaza_t_sICO.PadRight(32, ' ') + "\t" + callaza_t_sIBAN.PadRight(34, ' ') + "\t" + callaza_t_sNazov);
                            }
                            else
                            {
                                callaza_t_iNeoverene++;
                                callaza_t_alNeoverene.Add(callaza_t_sQuery.PadRight(15, ' ') + "\t" + callaza_t_sICO.PadRight(32, ' ') + "\t" + callaza_t_sIBAN.PadRight(34, ' ') 
                                            + "\t" + callaza_t_Row["OUD"].ToString().PadRight(34, ' ') + "\t" + callaza_t_sNazov);
                            }
                        }

                        // Only rows with a non-empty OUD take part in adding accounts, and the
                        // treasury bank must exist in the company before any OUD account can use
                        // it.
                        DataRow[] drCol = callaza_t_ResultSP.CALLAZA_p_ResultTable.Select("OUD<>''");
                        if (drCol.Length > 0)
                        {
                            if (m_VerifyBankSK8180(out callaza_i_sErrMsg))
                            {
                                // Each supplier code is handled once, using its first row with an
                                // OUD, so a supplier with several such rows gets at most one OUD
                                // account per run.
                                foreach (var item in drCol.AsEnumerable().Select(row => row["CardCode"]).Distinct())
                                {
                                    DataRow[] drOUD = callaza_t_ResultSP.CALLAZA_p_ResultTable.Select("CardCode='" + item.ToString() + "' AND OUD<>''");
                                    // The per-supplier result and message are not checked here;
                                    // the shared counter only grows when a new account was really
                                    // added.
                                    m_DoplnOUD(drOUD[0]["CardCode"].ToString(), drOUD[0]["OUD"].ToString(), ref callaza_t_iOUD, out callaza_i_sErrMsg);
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                    }
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_t_ResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }

                // The summary joins two localized texts: total rows, verified, unverified, a line
                // break and the OUD count go into %par1% to %par5% of the first, and the report
                // path goes into %par4% of the second.
                string callaza_t_sOutMess = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadBankAccounts_02");
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadBankAccounts_03");
                callaza_t_sOutMess = callaza_t_sOutMess.Replace("%par1%", callaza_t_ResultSP.CALLAZA_p_ResultTable.Rows.Count.ToString());
                callaza_t_sOutMess = callaza_t_sOutMess.Replace("%par2%", callaza_t_iOverene.ToString());
                callaza_t_sOutMess = callaza_t_sOutMess.Replace("%par3%", callaza_t_iNeoverene.ToString());
                callaza_t_sOutMess = callaza_t_sOutMess.Replace("%par4%", "\r\n");
                callaza_t_sOutMess = callaza_t_sOutMess.Replace("%par5%", callaza_t_iOUD.ToString());
                callaza_t_sOutMess = callaza_t_sOutMess + "\r\n";
                callaza_i_sErrMsg = callaza_t_sOutMess + callaza_i_sErrMsg;
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", callaza_t_sOutputFile);
                // The report is written only when the user picks the first button; the summary and
                // both lists are written under their localized headings.
                if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_MessageYes, CALLAZA_p_MessageNo, "") == 1)
                {
                    callaza_t_SW = new StreamWriter(callaza_t_sOutputFile);
                    callaza_t_SW.WriteLine(callaza_t_sOutMess);
                    callaza_t_SW.WriteLine(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadBankAccounts_07"));
                    callaza_t_SW.WriteLine();
                    if (callaza_t_alOverene.Count > 0)
                    {
                        callaza_t_SW.WriteLine(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadBankAccounts_04"));
                    }
                    for (int i = 0; i < callaza_t_alOverene.Count; i++)
                    {
                        callaza_t_SW.WriteLine(callaza_t_alOverene[i].ToString());
                    }
                    if (callaza_t_alNeoverene.Count > 0)
                    {
                        // A blank line separates the two lists only when both have entries.
                        if (callaza_t_alOverene.Count > 0)
                        {
                            callaza_t_SW.WriteLine();
                        }
                        callaza_t_SW.WriteLine(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadBankAccounts_05"));
                    }
                    for (int i = 0; i < callaza_t_alNeoverene.Count; i++)
                    {
                        callaza_t_SW.WriteLine(callaza_t_alNeoverene[i].ToString());
                    }
                    callaza_t_SW.Close();
                    try
                    {
                        // The report is opened in Notepad; if starting it fails, the error is
                        // ignored because the file is already written.
                        System.Diagnostics.Process.Start("notepad.exe", "\"" + callaza_t_sOutputFile + "\"");
                    }
                    catch (Exception)
                    { }
                }
            }
            catch (Exception callaza_t_e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sFormName + ".CALLAZA_m_LoadBankAccounts :: " + callaza_t_e.Message, 1, "", "", "");
            }
            finally
            {
                // The writer is closed and disposed here too, so an exception while writing does
                // not leave the report file open.
                if (callaza_t_SW != null)
                {
                    callaza_t_SW.Close();
                    callaza_t_SW.Dispose();
                }
            }
        }

        /// <summary>
        /// The OUD accounts are kept at bank 8180 (the state treasury); the bank is added to the
        /// company when it is missing. False, with the message, when the add fails.
        /// </summary>
        public bool m_VerifyBankSK8180(out string a_sErrMsg)
        {
            // Looks for a Slovak bank with code 8180 and adds it through the DI API Banks object
            // when none exists. The result stays true when the bank is already there or the add
            // succeeds, and also when an exception is caught, in which case only the message is
            // set.
            bool callaza_t_bReturn = true;
            a_sErrMsg = "";
            try
            {
                if (base.CALLAZA_m_GetFirstValueFromRecord("SELECT COUNT(1) FROM ODSC WHERE \"CountryCod\"='SK' AND \"BankCode\"='8180'") == "0")
                {
                    Banks callaza_t_Bank = (Banks)CALLAZA_p_AddOn.CALLAZA_p_SboCompany.GetBusinessObject(BoObjectTypes.oBanks);
                    callaza_t_Bank.BankCode = "8180";
                    callaza_t_Bank.BankName = "Štátna pokladnica SR";
                    callaza_t_Bank.SwiftNo = "SPSRSKBAXXX";
                    callaza_t_Bank.CountryCode = "SK";
                    int callaza_t_iRetVal = callaza_t_Bank.Add();
                    if (callaza_t_iRetVal != 0)
                    {
                        callaza_t_bReturn = false;
                        // The DI API error text is read into the shared message field and appended
                        // under a localized heading.
                        CALLAZA_p_AddOn.CALLAZA_p_SboCompany.GetLastError(out callaza_t_iRetVal, out callaza_i_sErrMsg);
                        a_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_VerifyBankSK8180_01") + "\r\n" + callaza_i_sErrMsg;
                    }
                }
            }
            catch (Exception callaza_t_e)
            {
                a_sErrMsg = callaza_t_e.Message;
            }
            return callaza_t_bReturn;
        }

        /// <summary>
        /// Adds one OUD account to a supplier's bank accounts, or, when an identical account
        /// already exists, only marks it verified as OUD. The counter grows only for a newly added
        /// account.
        /// </summary>
        public bool m_DoplnOUD(string a_sCardCode,
                                 string a_sIBAN,
                                 ref int a_iInsert,
                                 out string a_sErrMsg)
        {
            bool callaza_t_bReturn = false;
            a_sErrMsg = "";

            try
            {
                //Overime, ze pre dany IBAN a CardCode este neexistuje OUD
                string callaza_t_sQuery = "SELECT COUNT(1) FROM OCRB WHERE \"CardCode\"=N'callaza_parameter(CardCode)' AND \"Country\"='SK' AND \"BankCode\"='8180' AND IBAN='callaza_parameter(IBAN)'";
                // Both the card code and the IBAN have their quotes doubled before going into the
                // count query, which checks for an existing account with the same supplier, bank
                // and IBAN.
                callaza_t_sQuery = callaza_t_sQuery.Replace("callaza_parameter(CardCode)", a_sCardCode.Replace("'", "''")).Replace("callaza_parameter(IBAN)", a_sIBAN.Replace("'", "''"));
                if (base.CALLAZA_m_GetFirstValueFromRecord(callaza_t_sQuery) == "0")
                {
                    //a doplnime ho do bankovych uctov dodavatela
                    BusinessPartners callaza_t_bpCustomer = (BusinessPartners)CALLAZA_p_AddOn.CALLAZA_p_SboCompany.GetBusinessObject(BoObjectTypes.oBusinessPartners);
                    // A card code the DI API cannot find returns false with an empty message.
                    if (callaza_t_bpCustomer.GetByKey(a_sCardCode))
                    {
                        // The property sets that follow apply to the bank-account line just added.
                        // The IBAN is used as the account number too, and the user fields record
                        // the time, the verified flag and the OUD type.
                        callaza_t_bpCustomer.BPBankAccounts.Add();
                        callaza_t_bpCustomer.BPBankAccounts.BankCode = "8180";
                        callaza_t_bpCustomer.BPBankAccounts.Country = "SK";
                        callaza_t_bpCustomer.BPBankAccounts.BICSwiftCode = "SPSRSKBAXXX";
                        callaza_t_bpCustomer.BPBankAccounts.AccountNo = a_sIBAN;
                        callaza_t_bpCustomer.BPBankAccounts.IBAN = a_sIBAN;
                        callaza_t_bpCustomer.BPBankAccounts.UserFields.Fields.Item("U_CALLAZA_DOV").Value = DateTime.Now;
                        callaza_t_bpCustomer.BPBankAccounts.UserFields.Fields.Item("U_CALLAZA_OVER").Value = "Y";
                        callaza_t_bpCustomer.BPBankAccounts.UserFields.Fields.Item("U_CALLAZA_TYPU").Value = "OUD";

                        int callaza_t_iRetVal = callaza_t_bpCustomer.Update();

                        if (callaza_t_iRetVal == 0)
                        {
                            a_iInsert = a_iInsert + 1;
                            callaza_t_bReturn = true;
                        }
                        else
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboCompany.GetLastError(out callaza_t_iRetVal, out callaza_i_sErrMsg);
                            a_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_DoplnOUD_01") + "\r\n" + callaza_i_sErrMsg;
                        }
                    }
                }
                else
                {   
                    //nacitanie suboru bolo spustene viackrat. V tebulke uz je ale zadanie s rovnakym CardCode aj IBAN zadane. Len ho aktualizujeme
                    callaza_t_sQuery = callaza_i_sUpdateOVBU.Replace("callaza_parameter(CardCode)", a_sCardCode.Replace("'", "''"));                            
                    callaza_t_sQuery = callaza_t_sQuery.Replace("callaza_parameter(IBAN)", "'" + a_sIBAN.Replace("'", "''") + "'");
                    callaza_t_sQuery = callaza_t_sQuery.Replace("callaza_parameter(OVER)", "Y");
                    callaza_t_sQuery = callaza_t_sQuery.Replace("callaza_parameter(TYPU)", "OUD");

                    if (CALLAZA_m_ExecSQLCommand(callaza_t_sQuery, ref callaza_i_sErrMsg))
                    {
                        callaza_t_bReturn = true;
                    }
                    else
                    {
                        a_sErrMsg = callaza_i_sErrMsg;
                    }
                }


            }
            catch (Exception callaza_t_e)
            {   
                a_sErrMsg = callaza_t_e.Message;
            }
            return callaza_t_bReturn;
        }

        public void CALLAZA_m_LoadBankAccountsFilesThread()
        {
            try
            {

                // Downloads both list archives into the reports folder under names carrying
                // today's yyyyMMdd, unpacks them and then runs the import on this same thread.
                string callaza_t_sPath = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                // The server that publishes the lists: the setting CALLAZA_FS_SERVER, by default this machine.
                string callaza_t_sPathServer = Environment.GetEnvironmentVariable("CALLAZA_FS_SERVER") ?? "http://localhost:8180/";
                string callaza_t_sPathIban = "ds_dph_iban";
                string callaza_t_sPathOud = "ds_dph_oud";
                string  callaza_t_sDate = DateTime.Now.ToString("yyyyMMdd");

                ServicePointManager.Expect100Continue = true;
                // TLS 1.2 is forced for the whole process before the download.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                WebClient callaza_t_wc = new WebClient();
                // An archive already downloaded today is reused, so a second run on the same day
                // does not download again; a run on a later day downloads new archives.
                if (!File.Exists(callaza_t_sPath + callaza_t_sPathIban + callaza_t_sDate + ".zip"))
                {
                    callaza_t_wc.DownloadFile(callaza_t_sPathServer + callaza_t_sPathIban + ".zip", callaza_t_sPath + callaza_t_sPathIban + callaza_t_sDate + ".zip");
                }
                if (!File.Exists(callaza_t_sPath + callaza_t_sPathOud + callaza_t_sDate + ".zip"))
                {
                    callaza_t_wc.DownloadFile(callaza_t_sPathServer + callaza_t_sPathOud + ".zip", callaza_t_sPath + callaza_t_sPathOud + callaza_t_sDate + ".zip");
                }
                callaza_t_wc.Dispose();

                // The previously unpacked XML and XSD files are deleted first, because
                // ExtractToDirectory throws when a file it would write already exists.
                if (File.Exists(callaza_t_sPath + callaza_t_sPathIban + ".xml"))
                {
                    File.Delete(callaza_t_sPath + callaza_t_sPathIban + ".xml");
                }
                if (File.Exists(callaza_t_sPath + callaza_t_sPathIban + ".xsd"))
                {
                    File.Delete(callaza_t_sPath + callaza_t_sPathIban + ".xsd");
                }
                if (File.Exists(callaza_t_sPath + callaza_t_sPathOud + ".xml"))
                {
                    File.Delete(callaza_t_sPath + callaza_t_sPathOud + ".xml");
                }
                if (File.Exists(callaza_t_sPath + callaza_t_sPathOud + ".xsd"))
                {
                    File.Delete(callaza_t_sPath + callaza_t_sPathOud + ".xsd");
                }

                ZipFile.ExtractToDirectory(callaza_t_sPath + callaza_t_sPathIban + callaza_t_sDate + ".zip", callaza_t_sPath);
                ZipFile.ExtractToDirectory(callaza_t_sPath + callaza_t_sPathOud + callaza_t_sDate + ".zip", callaza_t_sPath);

                // The import reads the freshly unpacked files by their fixed names, so it must run
                // only after both archives are extracted.
                CALLAZA_m_LoadBankAccountsThread();
            }
            catch (Exception callaza_t_e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sFormName + ".CALLAZA_m_LoadBankAccountsFilesThread :: " + callaza_t_e.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Metoda vyhodnoti hodnotu, ci pole typu DATE nie je prazdne. (Ak pole nie je prazdne, testuje sa tato hodnota v DI API na hodnotu pod 1753) 
        /// </summary>
        /// <param name="a_sValue">Hodnota testovaneho pola</param>
        /// <param name="a_sErrMsg">Vystup z metody</param>        
        /// <returns>TRUE v pripape, ze testovane pole ma hodnotu >= 17530101</returns> 
        public bool m_VerifySqlDateTime(string a_sValue, out string a_sErrMsg)
        {
            // An empty value returns false with an empty message; any non-empty value is read as a
            // yyyyMMdd number and must be at least 17530101, so a year before 1753 is rejected.
            bool callaza_t_bReturn = false;
            a_sErrMsg = "";

            try
            {
                if (a_sValue != "")
                {
                    if (CALLAZA_m_ParseInt(a_sValue) >= 17530101)
                    {
                        callaza_t_bReturn = true;
                    }
                    else 
                    {
                        // The localized text is followed by whatever the shared message field
                        // holds at the time, which may be left over from an earlier call.
                        a_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_VerifySqlDateTime_01") + "\r\n" + callaza_i_sErrMsg;
                    }
                }
            }
            catch (Exception callaza_t_e)
            {
                a_sErrMsg = callaza_t_e.Message;
            }
            return callaza_t_bReturn;
        }
        #endregion

    
    }
}
