/*
 * Business logic of an SAP Business One add-on: SQL-template lookups, company and period queries,
 * file and folder helpers, a direct SqlConnection toolkit and a bank-account import. The
 * constructor loads twenty SQL templates from an XML source file, and later methods swap
 * placeholder tokens in them and run them through base-class helpers or through the connection
 * opened by CALLAZA_m_SQL_Connection. Message texts come from CALLAZA_Lang, so
 * CALLAZA_m_ReadStandardMessages must run before the Yes/No captions are used. The import starts
 * in CALLAZA_m_LoadBankAccounts, whose worker thread downloads and unpacks two archives, fills
 * database tables, runs a stored procedure, adds missing accounts and offers a text report.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using SAPbobsCOM;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.StoredProcs;
using DataTable = System.Data.DataTable;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        #region " Contructor & Destructor "

        /// <summary>
        /// Konštruktor biznisu.
        /// Nadefinuje mu reference na objekt CALLAZA_AddOn.
        /// Nadefinuje mu reference na objekt aplikácie addonu.
        /// Nadefinuje mu referenciu na objekt spoločnosti.
        /// </summary>
        /// <param name="callaza_a_clsAddOn">Objekt addonu do ktorého je pridaný biznis.</param>
        public CALLAZA_Bussiness(CALLAZA_AddOn callaza_a_clsAddOn)
            : base(callaza_a_clsAddOn)
        {
            // Every template and message field is first set to an empty string, so a template that
            // fails to load still leaves a string rather than null. Each later Replace call on
            // that field then works without a null check.
            this.callaza_i_sFormName = "CALLAZA_Bussiness";
            this.callaza_i_sErrMsg = string.Empty;
            this.callaza_i_sMessageBOF = "";
            this.callaza_i_sMessageEOF = "";
            this.callaza_i_sMessageYes = "";
            this.callaza_i_sMessageNo = "";
            this.callaza_i_sMessageOK = "";
            this.callaza_i_sMessageCancel = "";
            this.callaza_i_sMessageContinue = "";
            this.callaza_i_sSelectModulActivated = "";
            this.callaza_i_sSelectModulParameter = "";
            this.callaza_i_sSelectNastaveniaAddOnu = "";
            this.callaza_i_sSelectExistsColumn = "";
            this.callaza_i_sSelectOADM = "";
            this.callaza_i_sSelectOUSR = "";
            this.callaza_i_sSelectOutputDir = "";
            this.callaza_i_sSelectXXNastavenia = "";
            this.callaza_i_sSelectZistiCasovuZnacku = "";
            this.callaza_i_sSelectVerifySP = "";
            this.callaza_i_sSelectDodavatelia = "";
            this.callaza_i_sUpdateOVBU = "";
            this.callaza_i_sDeleteIBAN = "";
            this.callaza_i_sDeleteOUD = "";
            this.callaza_i_sInsertIBAN = "";
            this.callaza_i_sInsertOUD = "";
            this.callaza_i_sSelectOCRB = "";
            this.callaza_i_sUpdateOCRB = "";
            this.callaza_i_sSelectDodavateliaBUNeoverene = "";
            this.callaza_i_sSelectXXFSOUD = "";

            // The add-on reference must be stored before the templates are read, because the
            // loading lines below reach the source path and extension through CALLAZA_p_AddOn,
            // which returns this field.
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Each template is read from the same XML file, built from the SQL source directory,
            // the business name "CALLAZA_Bussiness" and the source extension, and is picked by its
            // position from 1 to 20. The index ties each field to one entry in that file, so
            // reordering entries in the file or changing an index here silently swaps the queries
            // that methods run.
            this.callaza_i_sSelectModulActivated = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 1);
            this.callaza_i_sSelectModulParameter = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 2);
            this.callaza_i_sSelectNastaveniaAddOnu = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 3);
            this.callaza_i_sSelectExistsColumn = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 4);
            this.callaza_i_sSelectOADM = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 5);
            this.callaza_i_sSelectOUSR = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 6);
            this.callaza_i_sSelectOutputDir = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 7);
            this.callaza_i_sSelectXXNastavenia = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 8);
            this.callaza_i_sSelectZistiCasovuZnacku = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 9);
            this.callaza_i_sSelectVerifySP = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 10);
            this.callaza_i_sSelectDodavatelia = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 11);
            this.callaza_i_sUpdateOVBU = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 12);
            this.callaza_i_sDeleteIBAN = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 13);
            this.callaza_i_sDeleteOUD = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 14);
            this.callaza_i_sInsertIBAN = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 15);
            this.callaza_i_sInsertOUD = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 16);
            this.callaza_i_sSelectOCRB = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 17);
            this.callaza_i_sUpdateOCRB = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 18);
            this.callaza_i_sSelectDodavateliaBUNeoverene = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 19);
            // Index 20 is the last template loaded; any new template needs its own field, a new
            // index here and a matching entry in the XML source file.
            this.callaza_i_sSelectXXFSOUD = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 20);

        }

        #endregion

        #region " Properties "

        /// <summary>Konkrétny objekt addonu.</summary>
        /// <remarks>Toto je inštancia triedy <c>CALLAZA.LEGVYKAZY.CALLAZA_AddOn</c>.</remarks>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            // Returns the add-on object passed to the constructor, typed as the LEGVYKAZY add-on
            // so its reports path, SQL source settings, dialogs and SBO application are reachable
            // without casting.
            get { return this.callaza_i_clsAddOn; }
        }

        /// <summary>Text chybovej hlášky pre begining of table.</summary>
        public string CALLAZA_p_MessageBOF
        {
            // Stays an empty string from the constructor until CALLAZA_m_ReadStandardMessages
            // fills it from the language lookup.
            get { return this.callaza_i_sMessageBOF; }
        }

        /// <summary>Text chybovej hlášky pre end of table.</summary>
        public string CALLAZA_p_MessageEOF
        {
            get { return this.callaza_i_sMessageEOF; }
        }

        /// <summary>Text správy - Áno.</summary>
        public string CALLAZA_p_MessageYes
        {
            // Used as the first button caption in the confirmation boxes of the bank-account
            // import; it is blank until CALLAZA_m_ReadStandardMessages has run.
            get { return this.callaza_i_sMessageYes; }
        }

        /// <summary>Text správy - Nie.</summary>
        public string CALLAZA_p_MessageNo
        {
            get { return this.callaza_i_sMessageNo; }
        }

        /// <summary>Text správy - OK.</summary>
        public string CALLAZA_p_MessageOK
        {
            get { return this.callaza_i_sMessageOK; }
        }

        /// <summary>Text správy - Cancel.</summary>
        public string CALLAZA_p_MessageCancel
        {
            get { return this.callaza_i_sMessageCancel; }
        }

        /// <summary>Text správy - Continue.</summary>
        public string CALLAZA_p_MessageContinue
        {
            get { return this.callaza_i_sMessageContinue; }
        }

        #endregion

        #region " Methods "

        /// <summary>
        /// Nastaví štandardné hlášky addonu.
        /// </summary>
        public override void CALLAZA_m_ReadStandardMessages()
        {
            // Seven lookups, keyed _01 to _07 under this business name, fill the BOF, EOF, Yes,
            // No, OK, Cancel and Continue texts in that order. The properties above only expose
            // these fields, so any caller reading them before this method gets empty strings.
            this.callaza_i_sMessageBOF = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_01");
            this.callaza_i_sMessageEOF = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_02");
            this.callaza_i_sMessageYes = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_03");
            this.callaza_i_sMessageNo = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_04");
            this.callaza_i_sMessageOK = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_05");
            this.callaza_i_sMessageCancel = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_06");
            this.callaza_i_sMessageContinue = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_07");
        }

        /// <summary>
        /// Získa údaje o Adminovi z SBO.
        /// </summary>
        /// <param name="callaza_a_sCode">Kód parametru, ktorý bude získavaný zo SBO</param>
        /// <param name="callaza_a_sValue">Ref. premenná, do ktorej bude uložená hodnota parametru</param>
        /// <returns>Vracia true = OK / false = ERROR</returns>
        public override bool CALLAZA_m_GetAdminInfo(string callaza_a_sCode, ref string callaza_a_sValue)
        {
            // Starts as success; it is set to false only when the code is unknown or the SBO call
            // throws.
            bool blnReturn = true;
            // The base class gets the first chance to answer. Only if it returns false does this
            // override query the company service, so a code the base handles never reaches the
            // switch below.
            if (!base.CALLAZA_m_GetAdminInfo(callaza_a_sCode, ref callaza_a_sValue))
            {
                try
                {
                    // Reads the company-wide administration data from the DI API company service
                    // in one call; the switch then copies the single property named by the code
                    // into the ref parameter.
                    SAPbobsCOM.AdminInfo globalInfoParams = CALLAZA_p_SboCompany.GetCompanyService().GetAdminInfo();
                    switch (callaza_a_sCode)
                    {
                        case "CompanyName":
                            callaza_a_sValue = globalInfoParams.CompanyName;
                            break;
                        case "Address":
                            callaza_a_sValue = globalInfoParams.Address;
                            break;
                        case "LocalCurrency":
                            callaza_a_sValue = globalInfoParams.LocalCurrency;
                            break;
                        case "SystemCurrency":
                            callaza_a_sValue = globalInfoParams.SystemCurrency;
                            break;
                        case "AccuracyofQuantities":
                            // Numeric and enum settings are turned into strings with ToString, so
                            // callers receive text in the current culture rather than the original
                            // number type.
                            callaza_a_sValue = globalInfoParams.AccuracyofQuantities.ToString();
                            break;
                        case "MeasuringAccuracy":
                            callaza_a_sValue = globalInfoParams.MeasuringAccuracy.ToString();
                            break;
                        case "PercentageAccuracy":
                            callaza_a_sValue = globalInfoParams.PercentageAccuracy.ToString();
                            break;
                        case "PriceAccuracy":
                            callaza_a_sValue = globalInfoParams.PriceAccuracy.ToString();
                            break;
                        case "RateAccuracy":
                            callaza_a_sValue = globalInfoParams.RateAccuracy.ToString();
                            break;
                        case "TotalsAccuracy":
                            callaza_a_sValue = globalInfoParams.TotalsAccuracy.ToString();
                            break;
                        case "FederalTaxID":
                            callaza_a_sValue = globalInfoParams.FederalTaxID;
                            break;
                        case "PhoneNumber1":
                            callaza_a_sValue = globalInfoParams.PhoneNumber1;
                            break;
                        case "FaxNumber":
                            callaza_a_sValue = globalInfoParams.FaxNumber;
                            break;
                        case "ManagingDirector":
                            callaza_a_sValue = globalInfoParams.ManagingDirector;
                            break;
                        case "FederalTaxID2":
                            callaza_a_sValue = globalInfoParams.FederalTaxID2;
                            break;
                        case "AdditionalIdNumber":
                            callaza_a_sValue = globalInfoParams.AdditionalIdNumber;
                            break;
                        case "TaxOffice":
                            callaza_a_sValue = globalInfoParams.TaxOffice;
                            break;
                        case "TaxDefinitionforVatitem":
                            callaza_a_sValue = globalInfoParams.TaxDefinitionforVatitem;
                            break;
                        case "GLMethod":
                            callaza_a_sValue = globalInfoParams.GLMethod.ToString();
                            break;
                        // Any code not listed, including an empty string, clears the output value
                        // and returns false without throwing.
                        default:
                            callaza_a_sValue = "";
                            blnReturn = false;
                            break;
                    }
                }
                catch (System.Exception theError)
                {
                    // The output value is cleared and the flag set before the exception is
                    // rethrown, but the caller receives the exception and not the false return
                    // value.
                    callaza_a_sValue = "";
                    blnReturn = false;
                    throw theError;
                }
            }

            return blnReturn;
        }

        /// <summary>
        /// Získa údaje o účtovnom období z SBO.
        /// </summary>
        /// <param name="callaza_a_sCode">Kód parametru, ktorý bude získavaný zo SBO</param>
        /// <param name="callaza_a_iYear">Rok, ktorý bude získavaný</param>
        /// <param name="callaza_a_sValue">Ref. premenná, do ktorej bude uložená hodnota parametru</param>
        /// <returns>Vracia true = OK / false = ERROR</returns>
        public override bool CALLAZA_m_GetPeriodCategoryInfo(string callaza_a_sCode, int callaza_a_iYear, ref string callaza_a_sValue)
        {
            // Assumed successful; it becomes false when no period category matches the year or the
            // code is not one of the three handled names.
            bool blnReturn = true;
            if (!base.CALLAZA_m_GetPeriodCategoryInfo(callaza_a_sCode, callaza_a_iYear, ref callaza_a_sValue))
            {
                try
                {
                    CompanyService oCompanyService = CALLAZA_p_SboCompany.GetCompanyService();
                    PeriodCategoryParamsCollection oPeriodCategoryParamsCollection = oCompanyService.GetPeriods();
                    PeriodCategory oPeriodCategory = null;

                    // Each period category is fetched by its params until one whose FinancialYear
                    // equals the requested year is found; with an empty collection the loop is
                    // skipped and the result stays null.
                    if (oPeriodCategoryParamsCollection.Count > 0)
                    {
                        foreach (PeriodCategoryParams anPeriodCategoryParams in oPeriodCategoryParamsCollection)
                        {
                            oPeriodCategory = oCompanyService.GetPeriod(anPeriodCategoryParams);

                            if (oPeriodCategory.FinancialYear == callaza_a_iYear)
                            {
                                break;
                            }
                            else
                            {
                                // A non-matching category is discarded so that, after the loop, a
                                // non-null value means a match was found and null means none of
                                // the categories had that year.
                                oPeriodCategory = null;
                            }
                        }                        
                    }

                    // With a match, one of three account fields is copied to the output; without a
                    // match the value is cleared and false is returned.
                    if (oPeriodCategory != null)
                    {
                        switch (callaza_a_sCode)
                        {
                            case "InvoicePaymentBP":
                                callaza_a_sValue = oPeriodCategory.InvoicePaymentBP;
                                break;
                            case "AccountforCashReceipt":
                                callaza_a_sValue = oPeriodCategory.AccountforCashReceipt;
                                break;
                            case "RoundingAccount":
                                callaza_a_sValue = oPeriodCategory.RoundingAccount;
                                break;
                            // Unknown codes clear the value and return false, just like a missing
                            // financial year.
                            default:
                                callaza_a_sValue = "";
                                blnReturn = false;
                                break;
                        }
                    }
                    else
                    {
                        callaza_a_sValue = "";
                        blnReturn = false;
                    }
                }
                catch (System.Exception theError)
                {
                    callaza_a_sValue = "";
                    blnReturn = false;
                    throw theError;
                }
            }

            return blnReturn;
        }

        /// <summary>
        /// Vráti 27 mestný nenulový identifikátor pre E-Kniha výstupy.
        /// </summary>
        /// <param name="callaza_a_alInputParameters">Vstupné parametre skonvertované na string. Na jeho zistenie sa volajúci musí poznať.</param>
        /// <param name="callaza_a_bDemo">True = Demo mód so zachovaním confid. / False = Normálna činnosť</param>
        public string CALLAZA_m_GetIdentifikator(ArrayList callaza_a_alInputParameters, bool callaza_a_bDemo)
        {
            // Builds a digit string from three random-derived numbers, each written as its digit
            // count followed by the number itself. The first two segments come from random draws,
            // and the third, placed at the front, mixes the second draw with a checksum of the
            // input parameters.
            string sReturn = string.Empty;
            Random randomNumber = new Random();
            int iParamStrLenght = 0;
            int iParameterChars = 0;
            string sParameter = string.Empty;
            int iNumberOfGeneratedInt = 0;
            int iNumberOfGeneratedSecondInt = 0;
            int iDemoParamInt = 0;

            // Random.Next with an upper bound returns a value from 0 up to 999999998, so each draw
            // has between one and nine digits.
            iNumberOfGeneratedInt = randomNumber.Next(999999999);
            // In demo mode a separate random value is subtracted later; otherwise the first draw
            // itself is subtracted, which ties the leading segment to the first segment of the
            // string.
            if (callaza_a_bDemo)
            {
                iDemoParamInt = randomNumber.Next(999999999);
            }
            else
            {
                iDemoParamInt = iNumberOfGeneratedInt;
            }
            // Writes the first segment as length plus value; for example a draw of 123456789
            // becomes "9123456789", and a draw of 0 becomes "10".
            sReturn += iNumberOfGeneratedInt.ToString().Length.ToString() + iNumberOfGeneratedInt.ToString();
            foreach (object anParameter in callaza_a_alInputParameters)
            {
                // An empty parameter counts as "0", so it adds one to the total length and 48, the
                // code of the character '0', to the character sum.
                if (anParameter.ToString().Length != 0)
                {
                    sParameter = anParameter.ToString();
                }
                else
                {
                    sParameter = "0";
                }
                iParamStrLenght += sParameter.Length;
                foreach (char anChar in sParameter.ToCharArray())
                {
                    // Adds each character's numeric code, so "AB" adds 65 and 66. For the
                    // parameters "AB" and an empty string, the total length is 3 and the character
                    // sum is 179.
                    iParameterChars += anChar;
                }
            }
            // The second draw reuses the same variable, so from here iNumberOfGeneratedInt holds
            // the second segment's number, not the first.
            iNumberOfGeneratedInt = randomNumber.Next(999999999);
            sReturn += iNumberOfGeneratedInt.ToString().Length.ToString() + iNumberOfGeneratedInt.ToString();
            // Multiplies the character sum by the total length; in the example above, 179 times 3
            // gives 537.
            iParameterChars = iParameterChars * iParamStrLenght;
            // Second draw minus the demo or first value minus the checksum, made positive. With a
            // first draw of 500, a second draw of 1000 and checksum 537 in normal mode,
            // |1000-500-537| is 37, and the result is "237" + "3500" + "41000".
            iNumberOfGeneratedSecondInt = iNumberOfGeneratedInt - iDemoParamInt - iParameterChars;
            iNumberOfGeneratedSecondInt = Math.Abs(iNumberOfGeneratedSecondInt);
            sReturn = iNumberOfGeneratedSecondInt.ToString().Length.ToString() + iNumberOfGeneratedSecondInt.ToString()  + sReturn;
            return sReturn;
        }

        /// <summary>
        /// Zo supportnej tabuľky vráti adresár výstupu.
        /// </summary>
        /// <returns>Výstupný adresár</returns>
        public string CALLAZA_m_GetOutputDir()
        {
            // Returns an empty string when the settings query has no row or its first column is
            // empty, so callers can test for "" to fall back to a default folder.
            string sReturn = string.Empty;
            CALLAZA_DataSupply callaza_lclsDataSupply = null;

            callaza_lclsDataSupply = this.callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(this.callaza_i_sSelectOutputDir);
            // Only the first column of the first row counts; extra rows or columns returned by the
            // output-directory template are ignored.
            if (callaza_lclsDataSupply.CALLAZA_p_Rows.Count > 0 && callaza_lclsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value != "")
            {
                // A backslash is appended so callers can concatenate a file name directly; a
                // stored value that already ends in a backslash gets a second one.
                sReturn = callaza_lclsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value + "\\";
            }

            return sReturn;
        }

        /// <summary>
        /// Zo supportnej tabuľky a skontroluje, či adresár výstupu existuje.
        /// </summary>
        /// <param name="callaza_a_sOutputPath">Referencia na výstupný adresár</param>
        /// <returns>Vráti True - OK, False - NOK</returns>
        public bool CALLAZA_m_GetVerifyOutputDir(out string callaza_a_sOutputPath)
        {
            // Returns false and shows a message box when the folder is missing; the out parameter
            // holds the path that was checked either way.
            bool blReturn = false;
            CALLAZA_DataSupply callaza_lclsDataSupply = null;
            callaza_a_sOutputPath = string.Empty;

            //*** ziskanie adresara na output z tabulky
            callaza_lclsDataSupply = this.CALLAZA_m_GetDataSupply(this.callaza_i_sSelectOutputDir);
            if (callaza_lclsDataSupply.CALLAZA_p_Rows.Count > 0 && callaza_lclsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value != "")
            {
                // Same lookup as CALLAZA_m_GetOutputDir, but run through this object's own
                // CALLAZA_m_GetDataSupply rather than through the add-on's business object.
                callaza_a_sOutputPath = callaza_lclsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value + "\\";
            }

            //*** default adresar
            if (callaza_a_sOutputPath == "")
            {
                // With no configured folder, the add-on's reports directory is used as the default
                // and is then checked for existence like any configured path.
                callaza_a_sOutputPath = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
            }

            //*** kontrola ci adresar existuje
            if (CALLAZA_m_DirectoryExists(callaza_a_sOutputPath))
            {
                blReturn = true;
            }
            else
            {
                // The message template receives the checked path in %par1%, and the dialog shows a
                // single button, so the user can only acknowledge it.
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_GetVerifyOutputDir_01");
                this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", callaza_a_sOutputPath);
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
            }

            return blReturn;
        }
        /// <summary>
        /// Overí či zadaný adresár existuje
        /// </summary>
        /// <param name="callaza_a_sPath">cesta k adresáru</param>
        /// <returns>True alebo False</returns>
        public Boolean CALLAZA_m_DirectoryExists(string callaza_a_sPath)
        {
            // Directory.Exists returns false rather than throwing for empty, invalid or
            // inaccessible paths, so this check gives no reason for a failure.
            return Directory.Exists(callaza_a_sPath);
        }

        /// <summary>
        /// Vrati meno zvoleeného adresara / vytvori meno vystupneho suboru
        /// </summary>
        /// <param name="callaza_a_sInitialDirectory">počiatočný adresár</param>
        /// <param name="callaza_a_sFileName">počiatočný meno súboru</param>
        /// <param name="callaza_a_sFilterExtension">Extenzia súboru (je povinná a nikdy nemôže byť prázdna).
        ///   <list type = "bullet" >
        ///        <listheader>
        ///            <description>Príklady:</description>
        ///        </listheader>
        ///        <item>
        ///            <description>"XML"</description>
        ///        </item>
        ///        <item>
        ///            <description>"TXT"</description>
        ///        </item>
        ///    </list>
        /// </param>
        /// <returns>Adresár + Meno súboru + Extenzia.</returns>
        public string CALLAZA_m_SetFile(string callaza_a_sInitialDirectory, string callaza_a_sFileName, string callaza_a_sFilterExtension)
        {
            // Returns whatever CALLAZA_m_SetFileDialog yields for the chosen folder, start name
            // and extension; the filter text comes from a language message.
            string sReturn = "";
            try
            {
                // The dialog's filter text is a message template where %par1% receives the
                // extension in upper case and %par2% receives it as passed, for example "XML" and
                // "xml" for an input of "xml".
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_SetFile_01");
                this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", callaza_a_sFilterExtension.ToUpper());
                this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par2%", callaza_a_sFilterExtension);
                // The dialog is opened through the add-on object; the key press below only runs
                // after that call returns.
                sReturn = CALLAZA_p_AddOn.CALLAZA_m_SetFileDialog(callaza_a_sInitialDirectory, callaza_a_sFileName, this.callaza_i_sErrMsg, callaza_a_sFilterExtension);

                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.SendKeys("{END}"); //odoslanie koncoveho znaku (zaistuje spravne zobrazenie textu v textboxe)
            }
            catch (Exception theError)
            {
                throw theError;
            }
            return sReturn;
        }

        /// <summary>
        /// Vytvorenie kópie DataTable.
        /// Vytvori OUT tabulku, ako klon IN tabulky.
        /// Do OUT potom skopiruje vsetky riadky z IN.
        /// </summary>
        /// <param name="callaza_a_dtIN">DataTable ktorá sa má kopírovať</param>
        /// <param name="callaza_a_dtOUT">DataTable do ktorej sa má kopírovať</param>
        public void CALLAZA_m_CopyDataTable(ref DataTable callaza_a_dtIN, ref DataTable callaza_a_dtOUT)
        {
            //*** vytvorenie novej DataTable ak neexistuje.
            if (callaza_a_dtOUT == null)
            {
                // When no target table exists, Clone copies only the source schema, without rows;
                // an existing target keeps its own schema, so its columns must fit the source
                // rows.
                callaza_a_dtOUT = callaza_a_dtIN.Clone();
            }
            //*** kopirovanie riadkov z IN do OUT
            foreach (DataRow anDataRow in callaza_a_dtIN.Rows)
            {
                // ImportRow copies each row's values and row state into the target; calling this
                // twice with the same non-null target appends the rows again, producing
                // duplicates.
                callaza_a_dtOUT.ImportRow(anDataRow);
            }
        }

        /// <summary>Overí či je daný modul aktívny.</summary>
        /// <param name="callaza_a_sModul">Kod modulu</param>
        /// <returns>Vráti aktívms modulu</returns>
        public Boolean CALLAZA_m_ModulActivated(string callaza_a_sModul)
        {
            // True only when the module template returns exactly "1" as its first value; any other
            // value, including an empty result, means not active.
            Boolean blnReturn = false;
            try
            {
                // The module code is inserted in place of the token callaza_parameter1 in the
                // stored template, which itself stays unchanged for the next call.
                string stmlSelect = this.callaza_i_sSelectModulActivated.Replace("callaza_parameter1", callaza_a_sModul);
                if (this.CALLAZA_m_GetFirstValueFromRecord(stmlSelect) == "1")
                {
                    blnReturn = true;
                }
            }
            catch (Exception theError)
            {
                throw theError;
            }
            return blnReturn;
        }


        /// <summary>Zisti parameter modulu a vrati reazec.</summary>
        /// <param name="callaza_a_sModul">Kod modulu</param>
        /// <param name="callaza_a_sPar">Kod parametru</param>
        /// <returns>Hodnota parametra modulu</returns>      
        public string CALLAZA_m_ModulParameter(string callaza_a_sModul, string callaza_a_sPar)
        {
            // Fills two tokens, callaza_parameter1 with the module code and callaza_parameter2
            // with the parameter code, and returns the first value of the resulting query as text.
            string sReturn = "";
            try
            {
                string stmlSelect = this.callaza_i_sSelectModulParameter.Replace("callaza_parameter1", callaza_a_sModul);
                stmlSelect = stmlSelect.Replace("callaza_parameter2", callaza_a_sPar);
                sReturn = this.CALLAZA_m_GetFirstValueFromRecord(stmlSelect);
            }
            catch (Exception theError)
            {
                throw theError;
            }
            return sReturn;
        }

        /// <summary>
        /// Reads the ZNACKA column of the time-stamp query into the ref parameter. The value is
        /// written only when the query returns exactly one row; with no rows or several rows the
        /// caller's string is left as it was.
        /// </summary>
        public void CALLAZA_m_ZistiCasovuZnacku(ref string callaza_a_sCasovaZnacka)
        {
            try
            {
                DataTable dtResultTable = this.CALLAZA_m_GetDataTable(this.callaza_i_sSelectZistiCasovuZnacku);
                if (dtResultTable.Rows.Count == 1)
                {
                    callaza_a_sCasovaZnacka = dtResultTable.Rows[0]["ZNACKA"].ToString();
                }
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Vytvorí dataset zo schemy. 
        /// </summary>
        /// <param name="callaza_a_sPathToXSD">Cesta k XSD schemi</param>
        /// <returns>Vráti vytvorený DataSet.</returns>
        public DataSet CALLAZA_m_CreateDataSetFromXSDSchema(string callaza_a_sPathToXSD)
        {
            // Builds an empty DataSet whose tables and columns come from the XSD file; no data is
            // read here, so the caller loads the XML afterwards.
            DataSet clsReturn = null;
            try
            {
                clsReturn = new DataSet();
                // ReadXmlSchema throws when the file is missing or not a valid schema; the
                // exception propagates to the caller unchanged.
                clsReturn.ReadXmlSchema(callaza_a_sPathToXSD);
                clsReturn.EnforceConstraints = false;//odstránenie koliznych kľúčov
            }
            catch (Exception theError)
            {
                throw theError;
            }
            return clsReturn;
        }

        /// <summary>
        /// Vytvori nove meno vystupneho suboru pokial uz existuje.
        /// </summary>
        /// <param name="callaza_a_sFile">Adresar</param>
        /// <param name="callaza_a_sFTOutput">Prípona súboru</param>
        /// <returns>Adresa s nazvom suboru</returns>
        public string CALLAZA_m_SetPath(string callaza_a_sFile, string callaza_a_sFTOutput)
        {
            // Picks the first unused numbered file name, appending a three-digit counter and the
            // extension to the given prefix, and removes old files so the numbers rotate. For the
            // prefix "HOBU_" and "txt" the candidates run from HOBU_000.txt upward.
            string sReturn;
            string sExtension;
            try
            {
                sExtension = "." + callaza_a_sFTOutput.ToString();
                sReturn = "";
                int iFileCounter;
                // Checks the counters 0 through 100 in order and stops at the first name that does
                // not exist yet.
                for (iFileCounter = 0; iFileCounter <= 100; iFileCounter++)
                {
                    //sprvný názov subor spravné formátovanie do troch inštancií s nevýznamovými nulami
                    if (iFileCounter < 100)
                    {
                        // Pads the counter to three digits: 7 becomes "007", 42 becomes "042", and
                        // 100 is written as it is.
                        if (iFileCounter < 10)
                        {
                            sReturn = callaza_a_sFile + "00" + iFileCounter.ToString() + sExtension;
                        }
                        else
                        {
                            sReturn = callaza_a_sFile + "0" + iFileCounter.ToString() + sExtension;
                        }
                    }
                    else
                    {
                        sReturn = callaza_a_sFile + iFileCounter.ToString() + sExtension;
                    }
                    //vyhľadanie neexistujúceho súboru pre zápis a overenie pre výmaz
                    if (File.Exists(sReturn) == false)
                    {
                        // When slot 50 is the first free one, files 091 to 100 are deleted, so by
                        // the time numbering reaches 91 those names are free again and the
                        // sequence can continue.
                        if (iFileCounter == 50)
                        {
                            //mazanie prvých desať súborov ak je prekročené povolené číslo viac ako polovice, napr. ak sú tam od 91 do 100
                            string sStringFile = "";
                            // Counters 91 to 99 get a single leading zero, giving "091" to "099",
                            // and 100 gets none.
                            for (int i = 91; i <= 100; i++)
                            {
                                if (i < 100)
                                {
                                    sStringFile = callaza_a_sFile + "0" + i.ToString() + sExtension;
                                }
                                else
                                {
                                    sStringFile = callaza_a_sFile + i.ToString() + sExtension;
                                }
                                if (File.Exists(sStringFile) == true)
                                {
                                    File.Delete(sStringFile);
                                }
                            }
                        }
                        // The loop stops at the first free slot; sReturn then holds that name.
                        break;
                    }
                }
                if (iFileCounter == 100)
                { //prekročenie povolé číslo pre súbory vymaže nasledujúce a následne nastaví prvý súbor bez nevýznamových núl
                    // Reached when slot 100 was the first free slot, meaning 000 to 099 all exist.
                    // Files 000 to 090 are deleted and the name ending in 000 is returned,
                    // restarting the rotation from the beginning.
                    iFileCounter = 0;
                    for (; iFileCounter <= 90; iFileCounter++)
                    {
                        if (iFileCounter < 10)
                        {
                            sReturn = callaza_a_sFile + "00" + iFileCounter.ToString() + sExtension;
                        }
                        else
                        {
                            sReturn = callaza_a_sFile + "0" + iFileCounter.ToString() + sExtension;
                        }
                        if (File.Exists(sReturn) == true)
                        {
                            File.Delete(sReturn);
                        }
                    }
                    // The returned name uses the counter 000, which was just deleted above, so it
                    // is free for writing.
                    sReturn = callaza_a_sFile + "000" + sExtension;
                }
            }
            catch (Exception theError)
            {
                throw theError;
            }
            return sReturn;
        }

        /// <summary>
        /// Otvori formular CALLAZA_FDHLP a do formulara posle parametre (Form Header, Help)
        /// </summary>
        public void CALLAZA_m_GetHelp(string callaza_a_sFormName, string callaza_a_sItemName)
        {
            // Reads the form's help XML, finds the entry whose uid matches the item, and opens the
            // help form with its description and help text.
            string sFileHelpName = "";
            string sItemDescription = "";
            try
            {
                // The culture is switched to US before reading the file, so number and date
                // parsing in the XML follows that culture for this thread.
                this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                //*** *XXX/Help/NAZOV_FORMULARA_HLP.xml
                sFileHelpName = this.CALLAZA_p_AddOn.CALLAZA_p_AddOnStartUpPath + @"Help\" + callaza_a_sFormName + "_HLP.xml";

                DataSet dsHelp = new DataSet();
                try
                {
                    // A missing or unreadable help file ends the method with a message box instead
                    // of an exception.
                    dsHelp.ReadXml(sFileHelpName);
                }
                catch
                {
                    // A language message is shown for the missing file, and the method returns
                    // without opening any form.
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_GetHelp_01");
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                    return;
                }

                // Searches the table named item for rows whose uid column equals the item name;
                // only the first match is used.
                DataRow[] drs = dsHelp.Tables["item"].Select("uid='" + callaza_a_sItemName + "'");

                if (drs.Length > 0)
                {
                    sItemDescription = drs[0]["description"].ToString();
                    string sItemHelp = drs[0]["help"].ToString();

                    // Uloží do globálnych premenných sItemDescription=Popis a sItemHelp=Pomoc
                    CALLAZA_GlobalVars.callaza_glo_FDHLPDescription = sItemDescription; //Popis
                    // The description and help text are placed in global variables because the
                    // help form is created by name and receives only this business object, not the
                    // texts.
                    CALLAZA_GlobalVars.callaza_glo_FDHLPHelp = sItemHelp; //pomoc

                    // Opens the help form after the globals are set; the order matters, since the
                    // form gets no other copy of the texts.
                    this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDHLP", this);
                }
                else
                {
                    // No matching item in the help file produces a second message and no form.
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_GetHelp_02");
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                }

            }
            catch (Exception theError)
            {
                throw theError;
            }
        }

        /// <summary>
        /// Namapuje hodnotu na dátum.
        /// </summary>
        /// <param name="callaza_a_sValue">Hodnota ktorá sa má namapovať</param>
        /// <param name="callaza_a_sFormat">Formát - Ak je prázdny, parsuje sa yyyyMMdd</param>
        /// <returns>DateTime ak vstupný string nieje "", inak null</returns>
        public object CALLAZA_m_ParseDateTime(string callaza_a_sValue, string callaza_a_sFormat)
        {
            // Returns a boxed DateTime, or null for an empty input. With no format, a value
            // without '.' or '/' is read as yyyyMMdd by position; a value with those separators is
            // parsed by the US culture.
            object callaza_lobjReturn = null;
            IFormatProvider callaza_lclsIFormatProvider = null;
            string callaza_lstmlST = string.Empty;

            try
            {
                this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                callaza_lclsIFormatProvider = System.Threading.Thread.CurrentThread.CurrentCulture;

                // An empty input skips all parsing, so the method returns null rather than
                // throwing.
                if (callaza_a_sValue != string.Empty)
                {
                    callaza_lstmlST = callaza_a_sValue.ToString(callaza_lclsIFormatProvider);

                    int iRok = 0;
                    int iMesiac = 0;
                    int iDen = 0;

                    // A given format, or a value without '.' and '/', goes through positional
                    // extraction; otherwise the whole string is handed straight to DateTime.Parse
                    // below.
                    if (callaza_a_sFormat != "" || (callaza_a_sValue.IndexOf(".") == -1 && callaza_a_sValue.IndexOf("/") == -1))
                    {
                        if (callaza_a_sFormat == "")
                        {
                            // Without a format, the first four characters are the year, the next
                            // two the month and the next two the day, so the input must have at
                            // least eight characters.
                            iRok = int.Parse(callaza_a_sValue.Substring(0, 4));
                            iMesiac = int.Parse(callaza_a_sValue.Substring(4, 2));
                            iDen = int.Parse(callaza_a_sValue.Substring(6, 2));
                        }
                        else if (callaza_a_sFormat != "")
                        {
                            // The format string only supplies positions: for "dd.MM.yyyy" the year
                            // is read at index 6, the month at 3 and the day at 0 of the value.
                            iRok = int.Parse(callaza_a_sValue.Substring(callaza_a_sFormat.IndexOf("yyyy"), 4));
                            iMesiac = int.Parse(callaza_a_sValue.Substring(callaza_a_sFormat.IndexOf("MM"), 2));
                            iDen = int.Parse(callaza_a_sValue.Substring(callaza_a_sFormat.IndexOf("dd"), 2));
                        }

                        // Building the DateTime rejects impossible dates such as month 13; its
                        // string is then parsed back with the same US culture, giving one exit
                        // path for both branches.
                        DateTime dateTime = new DateTime(iRok, iMesiac, iDen);
                        callaza_lstmlST = dateTime.ToString();
                    }

                    // Parsing uses the thread culture captured after it was switched to US, so
                    // separators and field order follow US rules.
                    callaza_lobjReturn = DateTime.Parse(callaza_lstmlST, callaza_lclsIFormatProvider);
                    
                }
            }
            catch (Exception theError)
            {
                // Any failure is rethrown as a new exception whose text carries the business name
                // and method tag before the original message.
                throw new Exception(this.callaza_i_sFormName + @" :: ParseDateTime :: " + theError.Message);
            }

            return callaza_lobjReturn;
        }
        #endregion

        #region " DB Data maintanance "

        /// <summary>
        /// Otvorí connection a nastaví atribúty sql connection. Plní membera tejto triedy callaza_i_sqlConnection.
        /// </summary>
        public void CALLAZA_m_SQL_Connection()
        {
            // Opens the direct SqlConnection used by the CALLAZA_m_SQL_ methods; it must run
            // before them, because they take the connection from callaza_i_sqlConnection.
            DataTable callaza_lclsDataTable = null;
            try
            {
                // The settings row supplies a user name, an encrypted password and an
                // integrated-security flag; without a row, no connection is made.
                callaza_lclsDataTable = this.CALLAZA_m_GetDataTable(this.callaza_i_sSelectXXNastavenia);

                if (callaza_lclsDataTable != null && callaza_lclsDataTable.Rows.Count > 0)
                {
                    string callaza_lsUid = callaza_lclsDataTable.Rows[0]["U_CALLAZA_RPTN"].ToString();
                    string callaza_lsPass = callaza_lclsDataTable.Rows[0]["U_CALLAZA_RPTP"].ToString();
                    // Only the value "Y" turns on integrated security; any other value, including
                    // an empty one, means a SQL login is expected.
                    bool callaza_lbisEnable = (callaza_lclsDataTable.Rows[0]["U_CALLAZA_RPTIS"].ToString() == "Y");

                    //*** začiatok otvárania SQL pripojenia                    
                    if ((callaza_lsUid != "" && callaza_lsPass != "") || callaza_lbisEnable)
                    {
                        // Connects when integrated security is on, or when both user name and
                        // password are filled. The server and database are taken from the
                        // connected SBO company.
                        SqlConnectionStringBuilder callaza_lclsSqlConnectionStringBuilder = new SqlConnectionStringBuilder();
                        callaza_lclsSqlConnectionStringBuilder.DataSource = this.CALLAZA_p_SboCompany.Server;                        
                        callaza_lclsSqlConnectionStringBuilder.InitialCatalog = this.CALLAZA_p_SboCompany.CompanyDB;
                        callaza_lclsSqlConnectionStringBuilder.IntegratedSecurity = callaza_lbisEnable;

                        if (!callaza_lbisEnable)
                        {
                            callaza_lclsSqlConnectionStringBuilder.UserID = callaza_lsUid;
                            // The stored password is decrypted before use; with integrated
                            // security the user name and password are left unset.
                            callaza_lclsSqlConnectionStringBuilder.Password = CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("G", callaza_lsPass);                            
                        }
                        // Replaces any earlier connection object in the field with a new one and
                        // opens it.
                        this.callaza_i_sqlConnection = new SqlConnection(callaza_lclsSqlConnectionStringBuilder.ConnectionString);
                        this.callaza_i_sqlConnection.Open();
                    }
                }
            }
            catch
            {
                // Every failure is swallowed here: a connection created before the failure is
                // disposed and the field is set to null, so later SQL calls fail on a missing
                // connection.
                if (this.callaza_i_sqlConnection != null)
                {
                    this.callaza_i_sqlConnection.Dispose();
                    this.callaza_i_sqlConnection = null;
                }               
            }
            finally
            {
                // The settings table is released whether or not the connection was opened.
                this.CALLAZA_m_ReleaseDataTable(callaza_lclsDataTable);
            }            
        }

        /// <summary>Vykonáva command ktorý nevracia žiadne data.</summary>
        /// <param name="callaza_a_sSQLCommand">Command ktorý sa má vykonať</param>
        public void CALLAZA_m_SQL_ExecNonQuery(string callaza_a_sSQLCommand)
        {
            // Runs a statement on the shared connection and rethrows any error; the command is
            // disposed in every case.
            SqlCommand callaza_lclsSqlCommand = null;

            try
            {
                this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // The command is created on callaza_i_sqlConnection, so CALLAZA_m_SQL_Connection
                // must have opened it first.
                callaza_lclsSqlCommand = new SqlCommand(callaza_a_sSQLCommand, this.callaza_i_sqlConnection);
                callaza_lclsSqlCommand.ExecuteNonQuery();
            }
            catch (Exception theError)
            {
                throw theError;
            }
            finally
            {
                if (callaza_lclsSqlCommand != null)
                {
                    callaza_lclsSqlCommand.Dispose();
                    callaza_lclsSqlCommand = null;
                }
            }
        }

        /// <summary>
        /// Vykonáva command ktorý nevracia žiadne data.
        /// </summary>
        /// <remarks>
        ///     <para>Command ktorý sa má vykonať</para>
        /// </remarks>
        /// <param name="callaza_a_sErrMsg">Chybová hláška v dôsledku chyby v SQL prúžku</param>
        /// <returns>Vráti True v prípade že môže, inak False</returns>
        public bool CALLAZA_m_SQL_ExecNonQuery(string callaza_a_sSQLCommand, out string callaza_a_sErrMsg)
        {
            // Same as the overload above, but errors are returned as the out message with a false
            // result instead of being thrown.
            bool callaza_lblReturn = false;
            callaza_a_sErrMsg = "";
            SqlCommand callaza_lclsSqlCommand = null;

            try
            {
                this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                callaza_lclsSqlCommand = new SqlCommand(callaza_a_sSQLCommand, this.callaza_i_sqlConnection);
                callaza_lclsSqlCommand.ExecuteNonQuery();

                //*** koniec
                callaza_lblReturn = true;

            }
            catch (Exception theError)
            {
                // The returned value is still false at this point; the finally block disposes the
                // command before the method exits.
                callaza_a_sErrMsg = theError.Message;
                return callaza_lblReturn;
            }
            finally
            {
                if (callaza_lclsSqlCommand != null)
                {
                    callaza_lclsSqlCommand.Dispose();
                    callaza_lclsSqlCommand = null;
                }
            }
            return callaza_lblReturn;
        }

        /// <summary>Načíta a vráti string z DB. Step [1/2]</summary>
        /// <param name="callaza_a_sSelect">Command ktorý sa má vykonať</param>
        /// <returns>Eventuálny : "" / Hodnotu stlpca zo záznamu</returns>
        public string CALLAZA_m_SQL_GetValueFromDB(string callaza_a_sSelect)
        {
            // Reads only the first column of the first row; with no rows it returns an empty
            // string, and a DBNull value also becomes an empty string through ToString.
            string callaza_lsValue = "";
            SqlCommand callaza_lclsSqlCommand = null;
            SqlDataReader callaza_lclsSqlDataReader = null;

            try
            {
                callaza_lclsSqlCommand = new SqlCommand(callaza_a_sSelect, this.callaza_i_sqlConnection);
                callaza_lclsSqlDataReader = callaza_lclsSqlCommand.ExecuteReader();

                using (callaza_lclsSqlDataReader)
                {
                    // The flag ends the loop after one Read, so further rows are never consumed.
                    bool _continue = true;

                    while (_continue && callaza_lclsSqlDataReader.Read())
                    {
                        _continue = false;

                        //*** ukladanie hodnoty
                        callaza_lsValue = callaza_lclsSqlDataReader.GetValue(0).ToString();
                    }
                }
            }
            catch (Exception theError)
            {
                throw theError;
            }
            finally
            {
                if (callaza_lclsSqlCommand != null)
                {
                    callaza_lclsSqlCommand.Dispose();
                    callaza_lclsSqlCommand = null;
                }
                if (callaza_lclsSqlDataReader != null)
                {
                    callaza_lclsSqlDataReader.Dispose();
                    callaza_lclsSqlDataReader = null;
                }
            }

            return callaza_lsValue;
        }

        /// <summary>Načíta a vráti DataTable z DB.</summary>
        /// <param name="callaza_a_sSelect">Command ktorý sa má vykonať</param>
        /// <returns>Data table</returns>
        public DataTable CALLAZA_m_SQL_GetTableFromDB(string callaza_a_sSelect)
        {
            // Copies a query result into a new DataTable, with columns named and typed after the
            // reader's first row.
            DataTable callaza_lclsDataTable = new DataTable();
            SqlCommand callaza_lclsSqlCommand = null;
            SqlDataReader callaza_lclsSqlDataReader = null;

            try
            {
                callaza_lclsSqlCommand = new SqlCommand(callaza_a_sSelect, this.callaza_i_sqlConnection);
                callaza_lclsSqlDataReader = callaza_lclsSqlCommand.ExecuteReader();

                using (callaza_lclsSqlDataReader)
                {
                    // Columns are created only when the first row arrives; a query with no rows
                    // returns an empty table without any columns.
                    bool callaza_lbFirst = true;
                    int callaza_lsFieldCount = 0;

                    while (callaza_lclsSqlDataReader.Read())
                    {
                        if (callaza_lbFirst)
                        {
                            callaza_lbFirst = false;
                            // A fresh table replaces the one created at the start, so the returned
                            // table carries exactly the reader's column names and types.
                            callaza_lclsDataTable = new DataTable();
                            callaza_lsFieldCount = callaza_lclsSqlDataReader.FieldCount;

                            for (int i = 0; i < callaza_lsFieldCount; i++)
                            {
                                // GetFieldType gives the .NET type of each column, so the values
                                // copied below keep their database types instead of becoming
                                // strings.
                                callaza_lclsDataTable.Columns.Add(callaza_lclsSqlDataReader.GetName(i), callaza_lclsSqlDataReader.GetFieldType(i));
                            }
                        }

                        //*** ukladanie hodnoty
                        if (callaza_lsFieldCount > 0)
                        {
                            // Each reader row becomes one DataRow filled field by field by
                            // position, in the reader's column order.
                            DataRow callaza_dataRow = callaza_lclsDataTable.NewRow();

                            for (int iField = 0; iField < callaza_lsFieldCount; iField++)
                            {
                                callaza_dataRow[iField] = callaza_lclsSqlDataReader.GetValue(iField);
                            }

                            callaza_lclsDataTable.Rows.Add(callaza_dataRow);
                        }
                    }
                }
            }
            catch (Exception theError)
            {
                throw theError;
            }
            finally
            {
                if (callaza_lclsSqlCommand != null)
                {
                    callaza_lclsSqlCommand.Dispose();
                    callaza_lclsSqlCommand = null;
                }
                if (callaza_lclsSqlDataReader != null)
                {
                    callaza_lclsSqlDataReader.Dispose();
                    callaza_lclsSqlDataReader = null;
                }
            }

            // Returns the filled table; on error the exception is rethrown and no table is
            // returned.
            return callaza_lclsDataTable;
        }


        /// <summary>
        /// Vykoná stroredProc a vynechá všetky MessageBox-y alebo SBO chyby.
        /// </summary>
        /// <param name="callaza_a_sNameSP">Meno volanej uloženej procedúre</param>
        /// <param name="callaza_a_alParams">Parametre pre sp, všetko musí byť string</param>
        /// <param name="callaza_a_sErrMsg">Vrátená chybová hláška pri chybe v procedúre, alebo iná chyba v processe</param>
        /// <returns>DataTable</returns>
        public DataTable CALLAZA_m_SQL_RunSP(string callaza_a_sNameSP, ArrayList callaza_a_alParams, out string callaza_a_sErrMsg)
        {
            // Runs the procedure with the transaction flag set to false.
            return CALLAZA_m_SQL_RunSP(callaza_a_sNameSP, callaza_a_alParams, out callaza_a_sErrMsg, false);
        }

        /// <summary>
        /// Vykoná stroredProc a vynechá všetky MessageBox-y alebo SBO chyby.
        /// </summary>
        /// <param name="callaza_a_sNameSP">Meno volanej uloženej procedúre</param>
        /// <param name="callaza_a_alParams">Parametre pre sp, všetko musí byť string</param>
        /// <param name="callaza_a_sErrMsg">Vrátená chybová hláška pri chybe v procedúre, alebo iná chyba v processe</param>
        /// <param name="callaza_a_bInTransaction">True = sp sa bude volat vnútri inej transakcie</param>
        /// <returns>DataTable</returns>
        public DataTable CALLAZA_m_SQL_RunSP(string callaza_a_sNameSP, ArrayList callaza_a_alParams, out string callaza_a_sErrMsg, bool callaza_a_bInTransaction)
        {
            // Errors are reported through the out message; the returned table is null when the
            // procedure is missing or the call fails.
            DataTable callaza_lclsDataTable = null; //stores the result
            callaza_a_sErrMsg = ""; //variable to store error message from SQLServer
            // Records whether the SBO company was already in a transaction. If it was, this method
            // neither starts nor ends one; otherwise it starts its own and commits or rolls it
            // back.
            bool callaza_lbIsInTransaction = false;

            Type callaza_lclsType = null;
            string callaza_lstmlParams = " ";
            string callaza_lstmlComma = "";
            try
            {
                //*** start transaction
                if (this.CALLAZA_p_SboCompany.InTransaction) { callaza_lbIsInTransaction = true; } else { this.CALLAZA_p_SboCompany.StartTransaction(); }
                //*** check if storedProc exists
                if (this.CALLAZA_m_SQL_VerifySP(callaza_a_sNameSP))
                {
                    //*** create parameters
                    int callaza_liCount = 0;
                    // The parameter count decides where the last comma goes: the item whose
                    // position equals the count gets no trailing comma.
                    int callaza_liParams = callaza_a_alParams.Count;
                    foreach (object callaza_obj in callaza_a_alParams)
                    {
                        callaza_liCount = callaza_liCount + 1;
                        callaza_lclsType = callaza_obj.GetType();
                        if (callaza_liCount == callaza_liParams) { callaza_lstmlComma = ""; } else { callaza_lstmlComma = ", "; }
                        switch (callaza_lclsType.Name)
                        {
                            case "String":
                                // Strings are quoted and their single quotes doubled, so O'Neil
                                // becomes 'O''Neil'. Int32 values are written bare, and other
                                // types are left out of the list.
                                callaza_lstmlParams = callaza_lstmlParams + "'" + callaza_obj.ToString().Replace("'", "''") + "'" + callaza_lstmlComma;
                                break;

                            case "Int32":
                                callaza_lstmlParams = callaza_lstmlParams + callaza_obj.ToString() + callaza_lstmlComma;
                                break;

                            default:
                                break;
                        }
                    }
                    this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                    // The list starts with a space, so the parameters "A'B" and 5 give "EXEC name
                    // 'A''B', 5". The command runs on the direct SqlConnection.
                    string callaza_lstmlSelect = "EXEC " + callaza_a_sNameSP + "" + callaza_lstmlParams;
                    callaza_lclsDataTable = this.CALLAZA_m_SQL_GetTableFromDB(callaza_lstmlSelect);
                }
                else
                {
                    //*** SP neexistuje v DB         
                    callaza_a_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_Bussiness", "CALLAZA_m_SQL_RunSP_01");
                    // A missing procedure is not an exception: the language message receives the
                    // name in %par1% and the transaction is still committed below.
                    callaza_a_sErrMsg = callaza_a_sErrMsg.Replace("%par1%", callaza_a_sNameSP);
                }

                // Commits only the transaction this method started, leaving an outer transaction
                // for its owner to end.
                if (!callaza_lbIsInTransaction) { this.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit); }
            }
            catch (Exception theError)
            {
                // Errors are not thrown. They come back in callaza_a_sErrMsg with the procedure
                // name, and the returned table is null.
                if (!callaza_lbIsInTransaction) { this.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack); }
                //*** SBO/SQL or special error
                callaza_a_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_SQL_RunSP_02");
                // The message text is the language prefix, the procedure name in braces, a line
                // break and then the original error text.
                callaza_a_sErrMsg = callaza_a_sErrMsg + " {" + callaza_a_sNameSP + "} : " + "\r\n" + theError.Message;
            }

            //*** return the DataTable
            return callaza_lclsDataTable;
        }

        /// <summary>
        /// Overí či existuje v DB stored Procedure.
        /// </summary>
        /// <param name="callaza_a_sNameSP">Názov uloženej procedúry</param>
        /// <returns>Vráti Boolean</returns>
        private bool CALLAZA_m_SQL_VerifySP(string callaza_a_sNameSP)
        {
            // The name replaces the token callaza_parameter in the verify template, which is
            // expected to return a count.
            bool blReturn = false;

            //*** Select command na zisťanie či SP existuje
            string callaza_lclsSelect = this.callaza_i_sSelectVerifySP;
            try
            {
                callaza_lclsSelect = callaza_lclsSelect.Replace("callaza_parameter", callaza_a_sNameSP);

                // Any result other than "0" counts as existing, including an empty string when the
                // query returns no row.
                if (this.CALLAZA_m_SQL_GetValueFromDB(callaza_lclsSelect) != "0")
                {
                    blReturn = true;
                }
            }
            catch (Exception theErr)
            {
                // Errors are rethrown with a fixed prefix, which RunSP then catches and reports
                // through its out message.
                throw new Exception("CALLAZA_StroredProc :: VerifySP :: " + theErr.Message);
            }

            return blReturn;
        }
        public void CALLAZA_m_FormNull(Form callaza_a_sboForm)
        {
            try
            {
                callaza_a_sboForm = null;
            }
            catch (Exception anError)
            {
                CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sFormName + ".CALLAZA_m_FormNull: " + anError.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Zistí štandardné hodnoty CALLAZA_XXNA pre daný sWhat a vráti string
        /// </summary>
        /// <param name="callaza_a_sCode">Kód požadovaného parametru</param>
        /// <returns>Hodnota daného parametru</returns>
        public string CALLAZA_m_GetNastaveniaAddonu(string callaza_a_sCode)
        {
            // The settings row is read on every call, and only the two codes VyberCislaUctov and
            // KontrolaOpravneni are returned; any other code gives an empty string.
            string callaza_lstmlReturn = "";
            CALLAZA_DataSupply callaza_lclsDataSupply = this.CALLAZA_m_GetDataSupply(this.callaza_i_sSelectNastaveniaAddOnu);
            try
            {
                if (callaza_lclsDataSupply.CALLAZA_p_Rows.Count > 0)
                {
                    // The code is used directly as the column name, so those two names must match
                    // columns returned by the settings template.
                    if (callaza_a_sCode == "VyberCislaUctov" || callaza_a_sCode == "KontrolaOpravneni")
                        callaza_lstmlReturn = callaza_lclsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns[callaza_a_sCode].CALLAZA_p_Value;
                }
            }
            catch (Exception theError)
            {
                throw theError;
            }
            finally
            {
                // The data supply is disposed in finally so its resources are released even when
                // reading the column fails.
                if (callaza_lclsDataSupply != null)
                {
                    callaza_lclsDataSupply.Dispose();
                    callaza_lclsDataSupply = null;
                }
            }

            return callaza_lstmlReturn;
        }

        /// <summary>
        /// Zistí štandardné hodnoty OADM pre daný sWhat a vráti string
        /// </summary>
        /// <param name="callaza_a_sCode">Názov položky, ktorá sa zisťuje z SBO</param>
        /// <returns>Hodnota danej položky</returns>
        public string CALLAZA_m_GetOADM(string callaza_a_sCode)
        {
            // Checks first that a column with the given name exists, using the exists template,
            // and reads the OADM value only when that check returns "1"; otherwise it returns an
            // empty string.
            string callaza_lstmlReturn = "";
            try
            {

                callaza_lstmlReturn = this.CALLAZA_m_GetFirstValueFromRecord(this.callaza_i_sSelectExistsColumn.Replace("callaza_parameter1", callaza_a_sCode));
                if (callaza_lstmlReturn == "1")
                {
                    // The same code is inserted into the OADM template, so it acts both as the
                    // column checked above and as the column read here.
                    callaza_lstmlReturn = this.CALLAZA_m_GetFirstValueFromRecord(this.callaza_i_sSelectOADM.Replace("callaza_parameter1", callaza_a_sCode));
                }
                else
                {
                    callaza_lstmlReturn = "";
                }
            }
            catch (Exception theError)
            {
                // Errors are rethrown with the business name and method tag in front of the
                // original message.
                throw new Exception(this.callaza_i_sFormName + ".CALLAZA_m_GetOADM:: " + theError.Message);
            }

            return callaza_lstmlReturn;
        }
        /// <summary>
        /// Zistí štandardné hodnoty OUSR pre daný sWhat a vráti string
        /// </summary>
        /// <param name="callaza_a_sCode">Názov položky, ktorá sa zisťuje z SBO</param>
        /// <returns>Hodnota danej položky</returns>
        public string CALLAZA_m_GetOUSR(string callaza_a_sCode)
        {
            // The code is inserted into the OUSR template and the first value of the result is
            // returned as text; errors are rethrown with a method tag.
            string callaza_lstmlReturn = "";
            try
            {
                callaza_lstmlReturn = this.CALLAZA_m_GetFirstValueFromRecord(this.callaza_i_sSelectOUSR.Replace("callaza_parameter1", callaza_a_sCode));
            }
            catch (Exception theError)
            {
                throw new Exception(this.callaza_i_sFormName + ".CALLAZA_m_GetOUSR:: " + theError.Message);
            }

            return callaza_lstmlReturn;
        }


        /// <summary>
        /// Načíta kurzový lístok z ECB
        /// </summary>
        public void CALLAZA_m_ExchangeRatesEurofxref(string callaza_a_sCode)
        {
            // Načíta objekt XML
            try
            {
                // The day looked up is a fixed string compared with each time attribute as text,
                // so it must use the feed's date format exactly.
                string sDenKurz = "2021-08-27";
                string sObdobieXML = "";
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                // XmlDocument.Load downloads and parses the whole feed synchronously; a network
                // failure becomes an exception that is rethrown with the method tag.
                xmlDoc.Load("https://www.ecb.europa.eu/stats/eurofxref/eurofxref-hist-90d.xml");
                // Walks the children of the first Cube element, each of which is expected to carry
                // a time attribute.
                foreach (System.Xml.XmlNode aXmlNodeOut in xmlDoc.GetElementsByTagName("Cube")[0].ChildNodes)
                {
                    foreach (System.Xml.XmlAttribute aXmlAttributeOut in aXmlNodeOut.Attributes)
                    {
                        string sNazovKluca = aXmlAttributeOut.Name;
                        string sHodnotaKluca = aXmlAttributeOut.Value;
                        if (sNazovKluca == "time" && sHodnotaKluca == sDenKurz)
                        {
                            sObdobieXML = aXmlNodeOut.InnerXml;
                            System.Xml.XmlDocument xDocument = new System.Xml.XmlDocument();
                            // The matching node's inner XML holds several sibling elements, which
                            // is not a valid document by itself, so it is wrapped in a root
                            // element before parsing.
                            xDocument.LoadXml("<root>" + sObdobieXML + "</root>");
                            foreach (System.Xml.XmlNode aXmlNodeIn in xDocument.GetElementsByTagName("root")[0].ChildNodes)
                            {
                                foreach (System.Xml.XmlAttribute aXmlAttributeIn in aXmlNodeIn.Attributes)
                                {
                                    string nKey1;
                                    string nKey2;

                                    if (aXmlAttributeIn.Name == "currency")
                                    {
                                        nKey1 = aXmlAttributeIn.Value;
                                    }
                                    else if (aXmlAttributeIn.Name == "rate")
                                    {
                                        nKey2 = aXmlAttributeIn.Value;
                                    }                                   
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception theError)
            {
                throw new Exception(this.callaza_i_sFormName + ".CALLAZA_m_ExchangeRatesEurofxref:: " + theError.Message);
            }
        }

        /// <summary>
        /// Po potvrdení používateľom spustí vo vlákne načítanie bankových účtov.
        /// </summary>
        public void CALLAZA_m_LoadBankAccounts()
        {
            // Asks for confirmation, then starts the download and import on a separate thread and
            // returns at once; errors raised before the thread starts are shown in a message box.
            try
            {
                //Načítaj DIČ pre platiteľov DPH s IBAN?
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_LoadBankAccounts_01");
                // Button 1 is the Yes caption; any other choice leaves the method without starting
                // the import.
                if (CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, this.CALLAZA_p_MessageYes, this.CALLAZA_p_MessageNo, "") == 1)
                {
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_LoadBankAccounts_06");
                    // The long warning on the status bar is set before the thread starts, so the
                    // user sees it while the download runs in the background.
                    CALLAZA_p_SboApplication.StatusBar.SetText(this.callaza_i_sErrMsg, BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);


                    // The thread runs CALLAZA_m_LoadBankAccountsFilesThread, which downloads and
                    // unpacks the archives and then calls CALLAZA_m_LoadBankAccountsThread.
                    System.Threading.Thread thread = new System.Threading.Thread(this.CALLAZA_m_LoadBankAccountsFilesThread);
                    thread.Start();
                }
            }
            catch (Exception theError)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sFormName + ".CALLAZA_m_LoadBankAccounts :: " + theError.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Načíta .XML súbory o obchodných partneroch, ktorí majú platný IBAN a sú registrovaný platitelia DPH na FS.
        /// Porovná vzhľadom na DIČ s mojimi obchodnými partnermi a doplňa im IBAN.
        /// </summary>
        public void CALLAZA_m_LoadBankAccountsThread()
        {
            // Loads the two extracted XML lists, keeps rows whose IC_DPH matches a partner's
            // LicTradNum, runs the bulk verification procedure, adds missing OUD accounts, and
            // offers a report file. Errors anywhere end the run with a message box.
            string sCallazaSubDirs;

            string sDSIBAN = @"ds_dph_iban";
            string sDSOUD = @"ds_dph_oud";

            try
            {
                sCallazaSubDirs = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                DataSet dsData = null;
                string sDatum = "";
                string sIC = "";
                string sInsert = "";
                string sIBAN = "";
                string sBlogName = "";
                DataTable dtBloGNames = null;
                // The supplier table gives the LicTradNum values that decide which list rows are
                // inserted; if it is empty, neither list is imported.
                dtBloGNames = this.CALLAZA_m_GetDataTable(this.callaza_i_sSelectDodavatelia);

                //*** pocitadla
                int iOVER = 0;
                int iNOTOVER = 0;
                int iSK8180 = 0;

                System.Collections.ArrayList alOVER = new ArrayList();
                System.Collections.ArrayList alNOTOVER = new ArrayList();
                // The report name is fixed before any processing: the prefix "HOBU_" in the
                // reports folder gets a free three-digit number, for example HOBU_000.txt.
                string sFileOut = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + "HOBU_";
                sFileOut = this.CALLAZA_m_SetPath(sFileOut, "txt");

                // The schema is read before the data and constraints are turned off, so rows that
                // break keys in the XSD still load.
                dsData = new DataSet();
                dsData.ReadXmlSchema(sCallazaSubDirs + sDSIBAN + ".xsd");
                dsData.EnforceConstraints = false;
                dsData.ReadXml(sCallazaSubDirs + sDSIBAN + ".xml");

                //*** načítanie iBAN údajov
                if (dsData.Tables["ZoznamPlatitDPHIBAN"].Rows.Count > 0
                    && dsData.Tables["ITEM"].Rows.Count > 0
                    && dtBloGNames.Rows.Count > 0)
                {
                    // The first eight characters are reordered from the form DDMMYYYY to YYYYMMDD
                    // by taking positions 4 to 7, then 2 to 3, then 0 to 1.
                    sDatum = dsData.Tables["ZoznamPlatitDPHIBAN"].Rows[0]["DatumAktualizacieZoznamu"].ToString();
                    sDatum = sDatum.Substring(4, 4) + sDatum.Substring(2, 2) + sDatum.Substring(0, 2);

                    // This replaces the placeholder in a local copy of the stored template, so the
                    // template keeps @CALLAZA_DTA for later runs.
                    string sInsertIBANDta = this.callaza_i_sInsertIBAN.Replace("@CALLAZA_DTA", sDatum.Replace("'", "''"));
                    // The IBAN table is cleared through the delete template before the new rows
                    // are inserted, so it holds only the current list.
                    this.CALLAZA_m_GetDataSupply(this.callaza_i_sDeleteIBAN);

                    foreach (DataRow dr in dsData.Tables["ITEM"].Rows)
                    {
                        sIC = dr["IC_DPH"].ToString();

                        // A row is inserted only when its IC_DPH is not empty and at least one
                        // supplier has the same LicTradNum; the value is quote-escaped for the
                        // DataTable filter.
                        if (sIC != "" && dtBloGNames.Select("LicTradNum='" + sIC.Replace("'", "''") + "'").GetLength(0) > 0)
                        {
                            // Each placeholder is filled from the XML row with single quotes
                            // doubled, and the finished statement is run through
                            // CALLAZA_m_GetDataSupply.
                            sInsert = sInsertIBANDta.Replace("@CALLAZA_ICDPH", sIC.Replace("'", "''"));
                            sInsert = sInsert.Replace("@CALLAZA_ICO", dr["ICO"].ToString().Replace("'", "''"));
                            sInsert = sInsert.Replace("@CALLAZA_IBAN", dr["IBAN"].ToString().Replace("'", "''"));
                            sInsert = sInsert.Replace("@CALLAZA_NAZS", dr["NAZOV_SUBJEKTU"].ToString().Replace("'", "''"));
                            this.CALLAZA_m_GetDataSupply(sInsert);
                        }
                    }
                }

                dsData = null;

                //*** načítanie OUD
                dsData = new DataSet();
                // The OUD list goes through the same steps as the IBAN list: schema, data, date
                // reorder, table clear and filtered inserts.
                dsData.ReadXmlSchema(sCallazaSubDirs + sDSOUD + ".xsd");
                dsData.EnforceConstraints = false;
                dsData.ReadXml(sCallazaSubDirs + sDSOUD + ".xml");


                if (dsData.Tables["ZoznamPlatitDPHsOUD"].Rows.Count > 0
                    && dsData.Tables["ITEM"].Rows.Count > 0
                    && dtBloGNames.Rows.Count > 0)
                {
                    sDatum = dsData.Tables["ZoznamPlatitDPHsOUD"].Rows[0]["DatumAktualizacieZoznamu"].ToString();
                    sDatum = sDatum.Substring(4, 4) + sDatum.Substring(2, 2) + sDatum.Substring(0, 2);

                    string sInsertOUDDta = this.callaza_i_sInsertOUD.Replace("@CALLAZA_DTA", sDatum.Replace("'", "''"));
                    // The OUD table is cleared only when the OUD list and the supplier table both
                    // have rows; otherwise its previous contents stay.
                    this.CALLAZA_m_GetDataSupply(this.callaza_i_sDeleteOUD);

                    foreach (DataRow dr in dsData.Tables["ITEM"].Rows)
                    {
                        sIC = dr["IC_DPH"].ToString();

                        if (sIC != "" && dtBloGNames.Select("LicTradNum='" + sIC.Replace("'", "''") + "'").GetLength(0) > 0)
                        {
                            sInsert = sInsertOUDDta.Replace("@CALLAZA_ICDPH", sIC.Replace("'", "''"));
                            sInsert = sInsert.Replace("@CALLAZA_ICO", dr["ICO"].ToString().Replace("'", "''"));
                            sInsert = sInsert.Replace("@CALLAZA_IBAN", dr["IBAN"].ToString().Replace("'", "''"));
                            sInsert = sInsert.Replace("@CALLAZA_NAZS", dr["NAZOV_SUBJEKTU"].ToString().Replace("'", "''"));
                            this.CALLAZA_m_GetDataSupply(sInsert);
                        }
                    }
                }

                // The OUD dataset is disposed here; the IBAN dataset was only dropped by setting
                // its reference to null.
                dsData.Dispose();

                ArrayList callaza_lalParams = new ArrayList();
                // The procedure runs with no parameters. The code reads CardCode, LicTradNum,
                // IBAN, CardName, CALLAZA_OVER and OUD from its result, so the result must keep
                // those column names.
                CALLAZA_ResultSP callaza_lclsResultSP = this.CALLAZA_m_RunStoredProcedure(@"sp_CALLAZA_AB_BulkVerifyBankAccounts", callaza_lalParams, false);
                // A procedure error is shown in a message box, and the run continues to the
                // summary with zero counts.
                if (!callaza_lclsResultSP.CALLAZA_p_IsError)
                {
                    if (callaza_lclsResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                    {

                        for (int iDataRows = 0; iDataRows < callaza_lclsResultSP.CALLAZA_p_ResultTable.Rows.Count; iDataRows++)
                        {
                            // sIC and sBlogName are reused here for the CardCode and LicTradNum
                            // columns of the procedure result.
                            sIC = callaza_lclsResultSP.CALLAZA_p_ResultTable.Rows[iDataRows]["CardCode"].ToString();
                            sBlogName = callaza_lclsResultSP.CALLAZA_p_ResultTable.Rows[iDataRows]["LicTradNum"].ToString();
                            sIBAN = callaza_lclsResultSP.CALLAZA_p_ResultTable.Rows[iDataRows]["IBAN"].ToString();
                            string sWebBlogName = callaza_lclsResultSP.CALLAZA_p_ResultTable.Rows[iDataRows]["CardName"].ToString();

                            // A CALLAZA_OVER value of "Y" counts as verified; every other value,
                            // including empty, goes to the not-verified list, which also shows the
                            // OUD column.
                            if (callaza_lclsResultSP.CALLAZA_p_ResultTable.Rows[iDataRows]["CALLAZA_OVER"].ToString() == "Y")
                            {
                                iOVER++;
                                // Columns are padded to widths 15, 32 and 34 and separated by
                                // tabs, so the report lines line up in a fixed-width editor.
                                alOVER.Add(sIC.PadRight(15, ' ') + "\t" + sBlogName.PadRight(32, ' ') + "\t" + sIBAN.PadRight(34, ' ') + "\t" + sWebBlogName);
                            }
                            else
                            {
                                iNOTOVER++;
                                alNOTOVER.Add(sIC.PadRight(15, ' ') + "\t" + sBlogName.PadRight(32, ' ') + "\t" + sIBAN.PadRight(34, ' ') + "\t"
                                            + callaza_lclsResultSP.CALLAZA_p_ResultTable.Rows[iDataRows]["OUD"].ToString().PadRight(34, ' ') + "\t"
                                            + sWebBlogName);
                            }
                        }

                        //BLOK OUD
                        DataRow[] drOUD = callaza_lclsResultSP.CALLAZA_p_ResultTable.Select("OUD<>''");
                        // OUD accounts are added only when at least one result row has a non-empty
                        // OUD, and only after the bank record check below succeeds.
                        if (drOUD.Length > 0)
                        {
                            string sErrMsgLocal;
                            // The bank record must exist before partner accounts refer to it; if
                            // it is missing and cannot be created, the error is shown and no OUD
                            // is added.
                            if (m_VerifyBankSK8180(out sErrMsgLocal))
                            {
                                // A partner can appear on several result rows, so codes are made
                                // distinct. The OUD of the partner's first row that has one is used.
                                foreach (object anOUD in drOUD.Select(row => row["CardCode"]).Distinct())
                                {
                                    drOUD = callaza_lclsResultSP.CALLAZA_p_ResultTable.Select("CardCode='" + anOUD.ToString().Replace("'", "''") + "' AND OUD<>''");
                                    m_DoplnOUD(drOUD[0]["CardCode"].ToString(), drOUD[0]["OUD"].ToString(), ref iSK8180, out sErrMsgLocal);
                                }
                            }
                            else
                            {
                                // Shows the bank creation error; the IBAN summary still follows
                                // below.
                                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sErrMsgLocal, 1, "", "", "");
                            }

                        }

                    }
                }
                else
                {
                    // Shows the procedure's error description instead of any per-row processing.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lclsResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }

                //*** Zobrazenie výsledkov o dopĺňaní IBAN-ov
                string callaza_lsSelect;
                // The first template receives counts: %par1% total result rows, %par2% verified,
                // %par3% not verified, %par4% a line break and %par5% OUD accounts added.
                callaza_lsSelect = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_LoadBankAccounts_02");
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_LoadBankAccounts_03");
                callaza_lsSelect = callaza_lsSelect.Replace("%par1%", callaza_lclsResultSP.CALLAZA_p_ResultTable.Rows.Count.ToString());
                callaza_lsSelect = callaza_lsSelect.Replace("%par2%", iOVER.ToString());
                callaza_lsSelect = callaza_lsSelect.Replace("%par3%", iNOTOVER.ToString());
                callaza_lsSelect = callaza_lsSelect.Replace("%par4%", "\r\n");
                callaza_lsSelect = callaza_lsSelect.Replace("%par5%", iSK8180.ToString());
                callaza_lsSelect += "\r\n";
                this.callaza_i_sErrMsg = callaza_lsSelect + this.callaza_i_sErrMsg;

                // The first part's %par4% was already replaced by a line break, so this
                // replacement puts the report path only into the second template's %par4%.
                this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par4%", sFileOut);
                // Only the Yes button writes the report; any other choice ends the run with
                // nothing written.
                if (this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_MessageYes, this.CALLAZA_p_MessageNo, "") == 1)
                {
                    // sFileOut was chosen by CALLAZA_m_SetPath before any processing, so the name
                    // shown in the question matches the file written.
                    StreamWriter sw = new StreamWriter(sFileOut);
                    string sFileContentHeader;
                    try
                    {
                        // The file begins with the same count summary that was shown in the
                        // message, followed by a fixed heading line and an empty line.
                        sFileContentHeader = callaza_lsSelect;

                        //*** prvy riadok
                        sw.WriteLine(sFileContentHeader);

                        sw.WriteLine(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_LoadBankAccounts_07"));
                        sw.WriteLine();

                        if (alOVER.Count > 0)
                        {
                            sw.WriteLine(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_LoadBankAccounts_04"));
                        }
                        // Verified rows follow their heading; the heading is written only when
                        // there is at least one such row.
                        for (int iOVERContentCount = 0; iOVERContentCount < alOVER.Count; iOVERContentCount++)
                        {
                            sw.WriteLine(alOVER[iOVERContentCount].ToString());
                        }

                        if (alNOTOVER.Count > 0)
                        {
                            // An empty line separates the two sections only when both have rows.
                            if (alOVER.Count > 0)
                            {
                                sw.WriteLine();
                            }

                            sw.WriteLine(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_LoadBankAccounts_05"));
                        }
                        for (int iNOTOVERContentCount = 0; iNOTOVERContentCount < alNOTOVER.Count; iNOTOVERContentCount++)
                        {
                            sw.WriteLine(alNOTOVER[iNOTOVERContentCount].ToString());
                        }

                        sw.Flush();

                        try
                        {
                            // The file name is quoted so paths with spaces open correctly; a
                            // failure to start Notepad is ignored because the file is already
                            // written.
                            System.Diagnostics.Process.Start("notepad.exe", @"""" + sFileOut + @"""");
                        }
                        catch
                        {
                        }
                    }
                    finally
                    {
                        // The writer is closed in finally, so the file handle is released even
                        // when writing fails.
                        sw.Close();
                        sw.Dispose();
                    }
                }
            }
            catch (Exception theError)
            {
                // Any error in the run, including missing XML files or tables, is shown with the
                // method tag, and the user gets no summary.
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sFormName + ".CALLAZA_m_LoadBankAccounts :: " + theError.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Zisti či mojej firme existuje banka v SR, ak nie vytvorí ju.
        /// </summary>
        /// <param name="a_sErrMsg">Chybová hláška</param>
        public bool m_VerifyBankSK8180(out string a_sErrMsg)
        {
            // Returns true when the SK bank with code 8180 already exists or was added now; on a
            // failed add it returns false with the SBO error text.
            bool blReturn = true;
            a_sErrMsg = "";
            try
            {
                // Counts bank definitions in ODSC with country SK and bank code 8180; only a count
                // of "0" leads to creating one.
                string sSelect = @"SELECT COUNT (1) FROM ODSC WHERE ""CountryCod""='SK' AND ""BankCode""='8180'";
                if (base.CALLAZA_m_GetFirstValueFromRecord(sSelect) == "0")
                {
                    blReturn = false;

                    // A new bank record is built through the DI API Banks object with fixed code,
                    // name, SWIFT code and country.
                    SAPbobsCOM.Banks bank = (SAPbobsCOM.Banks)this.CALLAZA_p_SboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oBanks);
                    bank.BankCode = "8180";
                    bank.BankName = "Štátna pokladnica SR";
                    bank.SwiftNo = "SPSRSKBAXXX";
                    bank.CountryCode = "SK";

                    // Add returns 0 on success; any other value is followed by reading the
                    // company's last error.
                    int iResult = bank.Add();
                    if (iResult == 0)
                    {
                        blReturn = true;
                    }
                    else
                    {
                        // The SBO error text is stored in the shared error field and appended
                        // after a language message in the out parameter.
                        this.CALLAZA_p_SboCompany.GetLastError(out iResult, out callaza_i_sErrMsg);
                        a_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_VerifyBankSK8180_01") + "\r\n" + this.callaza_i_sErrMsg;
                    }
                }
            }
            catch (Exception theErr)
            {
                a_sErrMsg = theErr.Message;
            }
            return blReturn;
        }

        /// <summary>
        /// Doplní OUD obchodnému partnerovi v Controlling pánel OSI-besiness partner-contolling panel-Tritd platba-besnikova bank
        /// </summary>
        /// <param name="a_sCardCode">Kód obchodného partnera</param>
        /// <param name="a_sIBAN">IBAN účtu OUD</param>
        /// <param name="a_iInsert">Počítadlo doplnených účtov</param>
        /// <param name="a_sErrMsg">Chybová hláška</param>
        public bool m_DoplnOUD(string a_sCardCode, string a_sIBAN, ref int a_iInsert, out string a_sErrMsg)
        {
            // Gives a partner an OUD account at bank 8180, either by adding a new bank-account
            // line or by updating an existing one through a template. The counter increases only
            // when a new line is added.
            bool blReturn = false;
            a_sErrMsg = "";
            try
            {
                //****************************************************************
                //*** Doplnenie a overenie OUD
                string sSelect = @"SELECT COUNT(1) FROM OCRB WHERE ""CardCode""=N'callaza_parameter(CardCode)' AND ""Country""='SK' AND ""BankCode""='8180' AND IBAN='callaza_parameter(IBAN)'";
                // Both values are quote-escaped and inserted into the OCRB count query; the
                // partner code is compared as an N-prefixed Unicode literal.
                sSelect = sSelect.Replace("callaza_parameter(CardCode)", a_sCardCode.Replace("'", "''")).Replace("callaza_parameter(IBAN)", a_sIBAN.Replace("'", "''"));
                if (base.CALLAZA_m_GetFirstValueFromRecord(sSelect) == "0")
                {
                    //***
                    SAPbobsCOM.BusinessPartners oBusinessPartners = (SAPbobsCOM.BusinessPartners)this.CALLAZA_p_SboCompany.GetBusinessObject(BoObjectTypes.oBusinessPartners);
                    // When the partner key is not found, nothing is changed and the method returns
                    // false with an empty message.
                    if (oBusinessPartners.GetByKey(a_sCardCode))
                    {
                        // Add appends a new line to the partner's bank-account collection and
                        // makes it current, so the assignments below fill that new line.
                        oBusinessPartners.BPBankAccounts.Add();
                        oBusinessPartners.BPBankAccounts.BankCode = "8180";
                        oBusinessPartners.BPBankAccounts.Country = "SK";
                        oBusinessPartners.BPBankAccounts.BICSwiftCode = "SPSRSKBAXXX";
                        oBusinessPartners.BPBankAccounts.AccountNo = a_sIBAN;
                        oBusinessPartners.BPBankAccounts.IBAN = a_sIBAN;

                        // Three user fields mark the line: the current date and time, verified
                        // "Y", and type "OUD"; these fields must exist on the bank-account table.
                        oBusinessPartners.BPBankAccounts.UserFields.Fields.Item("U_CALLAZA_DOV").Value = DateTime.Now;
                        oBusinessPartners.BPBankAccounts.UserFields.Fields.Item("U_CALLAZA_OVER").Value = "Y";
                        oBusinessPartners.BPBankAccounts.UserFields.Fields.Item("U_CALLAZA_TYPU").Value = "OUD";

                        //IBAN, skratka banky, krajina, kod pobocky banky
                        int iResult = oBusinessPartners.Update();
                        // Update returns 0 on success; the counter passed by reference is
                        // increased only then, so the summary counts only accounts actually added.
                        if (iResult == 0)
                        {
                            a_iInsert++;
                            blReturn = true;
                        }
                        else
                        {
                            this.CALLAZA_p_SboCompany.GetLastError(out iResult, out callaza_i_sErrMsg);
                            a_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_DoplnOUD_01") + "\r\n" + this.callaza_i_sErrMsg;
                        }
                    }
                }
                else
                {
                    // An existing account is updated through the OVBU template; the partner code
                    // goes in without quotes, so the template must supply them.
                    sSelect = callaza_i_sUpdateOVBU.Replace("callaza_parameter(CardCode)", a_sCardCode.Replace("'", "''"));
                    // The IBAN replacement brings its own single quotes, so the template must not
                    // quote that placeholder.
                    sSelect = sSelect.Replace("callaza_parameter(IBAN)", "'" + a_sIBAN.Replace("'", "''") + "'");
                    sSelect = sSelect.Replace("callaza_parameter(OVER)", "Y");
                    sSelect = sSelect.Replace("callaza_parameter(TYPU)", "OUD");
                    // Success or failure of the update comes back from the base helper, which puts
                    // its error text into the shared error field.
                    if (base.CALLAZA_m_ExecSQLCommand(sSelect, ref this.callaza_i_sErrMsg))
                    {
                        blReturn = true;
                    }
                    else
                    {
                        a_sErrMsg = this.callaza_i_sErrMsg;
                    }
                }
            }
            catch (Exception theErr)
            {
                a_sErrMsg = theErr.Message;
            }
            return blReturn;
        }

        /// <summary>
        /// Spustí download XML dát
        /// </summary>
        public void CALLAZA_m_LoadBankAccountsFilesThread()
        {
            // Runs on a worker thread: downloads the IBAN and OUD archives, unpacks them into the
            // reports folder, then runs the import. Errors are shown in a message box rather than
            // thrown.
            try
            {
                string sCallazaSubDirs = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath; // Lokálny adresár

                string sUrl = @"https://report.financnasprava.sk/"; // Adresár na download
                string sDSIBAN = @"ds_dph_iban"; // Názov súboru XML
                string sDSOUD = @"ds_dph_oud"; // Názov súboru XML

                // The current date in yyyyMMdd is added to each local archive name, so each
                // archive is downloaded at most once per day and later runs that day reuse it.
                string sDatum = DateTime.Now.ToString("yyyyMMdd");

                // Otvorí si URL
                System.Net.ServicePointManager.Expect100Continue = true;
                // The download requires TLS 1.2; this setting is process-wide and affects every
                // later ServicePointManager connection.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                System.Net.WebClient request = new System.Net.WebClient();

                // nastav adresár na stiahnutie súboru
                if (!File.Exists(sCallazaSubDirs + sDSIBAN + sDatum + ".zip"))
                    request.DownloadFile(sUrl + sDSIBAN + ".zip", sCallazaSubDirs + sDSIBAN + sDatum + ".zip");

                // nastav adresár na stiahnutie súboru                
                if (!File.Exists(sCallazaSubDirs + sDSOUD + sDatum + ".zip"))
                    request.DownloadFile(sUrl + sDSOUD + ".zip", sCallazaSubDirs + sDSOUD + sDatum + ".zip");

                // The web client is disposed after both downloads and before extraction.
                request.Dispose();

                //Vymaže záložný súbor
                if (File.Exists(sCallazaSubDirs + sDSIBAN + ".xml")) File.Delete(sCallazaSubDirs + sDSIBAN + ".xml");
                // Old extracted XML and XSD files are deleted first because
                // ZipFile.ExtractToDirectory throws when a file it would write already exists.
                if (File.Exists(sCallazaSubDirs + sDSIBAN + ".xsd")) File.Delete(sCallazaSubDirs + sDSIBAN + ".xsd");
                if (File.Exists(sCallazaSubDirs + sDSOUD + ".xml")) File.Delete(sCallazaSubDirs + sDSOUD + ".xml");
                if (File.Exists(sCallazaSubDirs + sDSOUD + ".xsd")) File.Delete(sCallazaSubDirs + sDSOUD + ".xsd");

                // Both archives are unpacked into the reports folder, where
                // CALLAZA_m_LoadBankAccountsThread expects files named ds_dph_iban and ds_dph_oud
                // with .xml and .xsd extensions.
                System.IO.Compression.ZipFile.ExtractToDirectory(sCallazaSubDirs + sDSIBAN + sDatum + ".zip", sCallazaSubDirs);
                System.IO.Compression.ZipFile.ExtractToDirectory(sCallazaSubDirs + sDSOUD + sDatum + ".zip", sCallazaSubDirs);

                // The import runs on this same worker thread after extraction, so it sees the
                // freshly unpacked files.
                this.CALLAZA_m_LoadBankAccountsThread();

            }
            catch (Exception theError)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sFormName + ".CALLAZA_m_LoadBankAccountsFilesThread :: " + theError.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Overí, či sa jedná o korektný SQL DateTime formát v premennej typu varchar.
        /// </summary>
        /// <param name="a_sValue">string na overenie</param>
        /// <param name="a_sErrMsg">Chybová hlška v prpípade že je DB chyba</param>
        /// <returns>true = správny dátum, false = nesprávny dátum alebo prázdny string</returns>
        public bool m_VerifySqlDateTime(string a_sValue, out string a_sErrMsg)
        {
            // Returns false for an empty string without any message, and false with a message for
            // values that are too small as numbers.
            bool blReturn = false;
            a_sErrMsg = "";
            try
            {
                if (a_sValue != "")
                {
                    // The string is turned into an integer and compared with 17530101, so
                    // yyyyMMdd-shaped values below that number are rejected.
                    if (base.CALLAZA_m_ParseInt(a_sValue) < 17530101)
                    {
                        blReturn = false;
                        a_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_VerifySqlDateTime_01") + "\r\n" + this.callaza_i_sErrMsg;
                    }
                    else
                    {
                        blReturn = true;
                    }
                }
            }
            catch (Exception theError)
            {
                a_sErrMsg = theError.Message;
            }
            return blReturn;
        }

        #endregion
    }
}
