/*
 * Prints a list of recalculated VAT documents for a date range. The caller builds the object with
 * a business object, may set the write-only properties, and then calls the print method. That
 * method converts the dates, reads company data from the admin settings and builds a positional
 * parameter list for a stored procedure whose name depends on the template country and currency.
 * It then loads localized labels and fills a schema-based DataSet with one header row, the
 * document rows and one label row. The report is shown on a separate STA thread, which reads the
 * report name and DataSet from fields. Procedure errors appear in a message box, other exceptions
 * in the print path are rethrown, and errors on the thread appear in a message box.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;

using CALLAZA.Base;
using SAPbobsCOM;
using SAPbouiCOM; 
using CALLAZA.Base.StoredProcs;
using CrystalDecisions;
using CrystalDecisions.Shared;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;


namespace CALLAZA.LEGVYKAZY
{
	/// <summary>
	/// Trieda zabezpecuje tlac zoznamu prepocitanych dokladov DPH.
	/// </summary>
	public partial class CALLAZA_TlacDPHZoznamPrepocDokladov
	{
		/// <summary>
		/// Every SAP company, application, admin and date-conversion call goes through this
		/// business object, including the calls made from the print thread.
		/// </summary>
		private CALLAZA_Bussiness callaza_i_clsBusiness;
		
		/// <summary>
		/// Stays empty until the first print call or the setter fills it. After that it sets the
		/// last procedure parameter and the report's Sablona column.
		/// </summary>
		private string callaza_i_sTemplateDPH = "";
		/// <summary>
		/// Together with callaza_i_sAdresa, this replaces the admin-setting value in the header row
		/// whenever it is non-null. Left null, the admin values are used.
		/// </summary>
		private string callaza_i_sNazovFirmy;
		private string callaza_i_sAdresa;
		/// <summary>
		/// A non-empty value adds the extra positional procedure parameters. The values CZ, PL and
		/// SK also switch the procedure to DPH_1 or DPHCM_1.
		/// </summary>
		private string callaza_i_sStatSablony = ""; //dočasne
		/// <summary>
		/// The form number, time stamp, Akcia2 and Akcia3 reach the procedure only when the
		/// template country is set. Akcia2 also goes into the report header, and Akcia3 also picks
		/// the report file.
		/// </summary>
		private int callaza_i_iFormNumber; //dočasne
		private string callaza_i_sCasovaZnacka = ""; //dočasne
		private string callaza_i_sAkcia2 = ""; //dočasne
		/// <summary>
		/// Used as a prefix in error messages shown from the print thread.
		/// </summary>
		private string callaza_i_clsClassName = "CALLAZA_TlacDPHZoznamPrepocDokladov";
		/// <summary>
		/// The report name and callaza_i_dsData are written by the print method before the thread
		/// starts and are read by the thread.
		/// </summary>
		private string callaza_i_sNameRpt = "";
		private DataSet callaza_i_dsData;
		private string callaza_i_sAkcia3 = ""; //dočasne
		/// <summary>
		/// Holds the label SQL loaded in the constructor. Its placeholder is replaced in place on
		/// the first successful run.
		/// </summary>
		private string callaza_i_sSelectPopisy = "";
		/// <summary>
		/// Trieda zabezpecuje tlac formulara DPH. 
		/// </summary>
		public CALLAZA_TlacDPHZoznamPrepocDokladov(CALLAZA_Bussiness callaza_a_clsBusiness)
		{
			// This must be assigned first, because the next line reads CALLAZA_p_Bussiness, which
			// returns this field.
			callaza_i_clsBusiness = callaza_a_clsBusiness;

			// Names the XML file that holds the selects. Index 1 takes the label query from it.
			string callaza_l_sSuborSelectu = "CALLAZA_TDPHZPD" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension;

			// The label select holds the placeholder callaza_parameter1, which is replaced by the
			// message language before it is run.
			callaza_i_sSelectPopisy = callaza_a_clsBusiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_l_sSuborSelectu, 1);
			
		}
        
		/// <summary>Metoda vráti objekt pretypujúci triedu CALLAZA_Bussiness</summary>
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			// This is the only getter. The other properties only set fields, so their values can
			// be read back only inside this class.
			get { return callaza_i_clsBusiness; }
		}
		/// <summary>novy set pre zmenu sablony dph</summary>
		public string CALLAZA_p_TemplateDPH
		{
			// Setting this before printing fixes the template name, because the print method
			// copies its argument into the field only while the field is empty.
			set{callaza_i_sTemplateDPH = value;}
		}
		/// <summary>Nastavi nazov firmy</summary>
		public string CALLAZA_p_NazovFirmy
		{
			set{callaza_i_sNazovFirmy = value;}
		}
		/// <summary>Nastavi adresu firmy</summary>
		public string CALLAZA_p_Adresa
		{
			set{callaza_i_sAdresa = value;}
		}
		
		/// <summary>Nastavi stat sablony</summary>
		public string CALLAZA_p_StatSablony
		{
			set{callaza_i_sStatSablony = value;}
		}
		
		/// <summary>Nastavi casovu znacku</summary>
		public string CALLAZA_p_CasovaZnacka
		{
			set{callaza_i_sCasovaZnacka = value;}
		}
		
		/// <summary>Nastavi cislo formulara</summary>
		public int CALLAZA_p_FormNumber
		{
			set{callaza_i_iFormNumber = value;}
		}
		
		/// <summary>Nastavi akciu 2</summary>
		public string CALLAZA_p_Akcia2
		{
			set{callaza_i_sAkcia2 = value;}
		}
		/// <summary>Nastavi akciu 3</summary>
		public string CALLAZA_p_Akcia3
		{
			set{callaza_i_sAkcia3 = value;}
		}
        /// <summary>
        /// Metoda spusti tlac zoznamu prepocitanych dokladov s prazdnou menou sablony a databazou.
        /// </summary>
        /// <param name="callaza_a_sDateFrom">Nastavuje datum od</param>
        /// <param name="callaza_a_sDateTo">Nastavuje datum do</param>
        /// <param name="callaza_a_sTemplateDPHNazovProc">Nazov Tlacoveho Formulara</param>
        /// <param name="callaza_a_sZdanObdobie">Zdanovacie obdobie 1 alebo 2</param>
        /// <param name="callaza_a_sMesiac">Mesiac</param>
        /// <param name="callaza_a_sKvartal">Kvartal</param>
        /// <param name="callaza_a_sRok">Rok</param>
        public void CALLAZA_m_TlacDPHZoznamPrepocDokladov(string callaza_a_sDateFrom, string callaza_a_sDateTo
            , string callaza_a_sTemplateDPHNazovProc, string callaza_a_sZdanObdobie, string callaza_a_sMesiac, string callaza_a_sKvartal, string callaza_a_sRok)
        {
            // Forwards an empty currency and an empty database. The empty currency leaves the
            // report's Mena column unset, and the empty database is passed as the procedure's
            // database parameter.
            try
            {
                this.CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_a_sDateFrom, callaza_a_sDateTo
                , callaza_a_sTemplateDPHNazovProc, callaza_a_sZdanObdobie, callaza_a_sMesiac, callaza_a_sKvartal, callaza_a_sRok, "", "");
	    		
            }
            catch (Exception callaza_e)
            {
                throw callaza_e;
            }
        }
        /// <summary>
        /// Metoda zavola ulozenu proceduru a spusti tlac zoznamu prepocitanych dokladov.
        /// </summary>
        /// <param name="callaza_a_sDateFrom">Nastavuje datum od</param>
        /// <param name="callaza_a_sDateTo">Nastavuje datum do</param>
        /// <param name="callaza_a_sTemplateDPHNazovProc">Nazov Tlacoveho Formulara</param>
        /// <param name="callaza_a_sZdanObdobie">Zdanovacie obdobie 1 alebo 2</param>
        /// <param name="callaza_a_sMesiac">Mesiac</param>
        /// <param name="callaza_a_sKvartal">Kvartal</param>
        /// <param name="callaza_a_sRok">Rok</param>
        /// <param name="callaza_a_sMenaSablony">Mena zvolená v sablone</param>
        /// <param name="callaza_a_sDatabaza">Databaza</param>
        public void CALLAZA_m_TlacDPHZoznamPrepocDokladov(string callaza_a_sDateFrom, string callaza_a_sDateTo
            , string callaza_a_sTemplateDPHNazovProc, string callaza_a_sZdanObdobie, string callaza_a_sMesiac, string callaza_a_sKvartal, string callaza_a_sRok, string callaza_a_sMenaSablony, string callaza_a_sDatabaza)
		{
            //pre kom.programy
                if (callaza_i_sTemplateDPH == "")
                {
                    // The field is filled only while it is still empty, so on a reused instance
                    // the first template name, or one set through CALLAZA_p_TemplateDPH, wins over
                    // later arguments.
                    callaza_i_sTemplateDPH = callaza_a_sTemplateDPHNazovProc;
                }

			// The table is created here but gets its columns and its row only when a start date is
			// given.
			DataTable callaza_l_dtDPHInfoOFirme = new DataTable();
			DataTable callaza_l_dtDPH = null;
			DataTable callaza_l_dtPopisy = null;
			CALLAZA_ReportPDF callaza_l_rptDPHPDF;
			string callaza_l_sDateFrom="";
			string callaza_l_sDateTo="";
			
			try
			{
                // With an empty start date the method does nothing and returns silently: no
                // procedure runs, no report appears and no message is shown.
                if (callaza_a_sDateFrom != "")
                {
                    //konverzia datumov pre SAP format na SQL
                    callaza_l_sDateFrom = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    // The end date is converted without a check of its own; only the start date is
                    // tested.
                    callaza_l_sDateTo = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                    //vytvor novy objekt
                    callaza_l_rptDPHPDF = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);

                    //pomocne premenne
                    string callaza_l_sPrintingHeader = "";
                    string callaza_l_sAddress = "";
                    string callaza_l_sTotalAccuracy = "";

                    //citanie parametrov z Admina
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref callaza_l_sPrintingHeader);
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref callaza_l_sAddress);
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_l_sTotalAccuracy);


                    //vytvorenie struktury pre dtInfoOFirme
                    callaza_l_dtDPHInfoOFirme.Columns.Add("CompnyName", typeof(string));
                    callaza_l_dtDPHInfoOFirme.Columns.Add("CompnyAddr", typeof(string));
                    callaza_l_dtDPHInfoOFirme.Columns.Add("TotalsAccuracy", typeof(string));

                    //vytvorenie riadku pre vlozenie do dt
                    DataRow callaza_l_drRowPrintData;
                    callaza_l_drRowPrintData = callaza_l_dtDPHInfoOFirme.NewRow();

                    //vlozenie citanych prametrov do riadku
                    callaza_l_drRowPrintData["CompnyName"] = callaza_l_sPrintingHeader;
                    callaza_l_drRowPrintData["CompnyAddr"] = callaza_l_sAddress;
                    callaza_l_drRowPrintData["TotalsAccuracy"] = callaza_l_sTotalAccuracy;

                    callaza_l_dtDPHInfoOFirme.Rows.Add(callaza_l_drRowPrintData);




                    //vytvoreni objektu pre ulozenu proceduru
                    CALLAZA_StoredProc callaza_l_spTlacDPHZoznamPrepocDokladov = new CALLAZA_StoredProc(CALLAZA_p_Bussiness.CALLAZA_p_AddOn, CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                    //pridame parametre s ktorymi sa bude procedura spustat
                    ArrayList callaza_l_AlParam = new ArrayList();
                    // The parameters are positional, so the order of the Adds is the order the
                    // procedure receives them: the two SQL dates, then the period type, month,
                    // quarter and year.
                    callaza_l_AlParam.Add(callaza_l_sDateFrom);
                    callaza_l_AlParam.Add(callaza_l_sDateTo);
                    callaza_l_AlParam.Add(callaza_a_sZdanObdobie);
                    callaza_l_AlParam.Add(callaza_a_sMesiac);
                    callaza_l_AlParam.Add(callaza_a_sKvartal);
                    callaza_l_AlParam.Add(callaza_a_sRok);

                    //pre kom.programy
                    if (callaza_i_sStatSablony != "")
                    {
                        // This extra empty value is added only for these five template names, and
                        // only when the template country is set.
                        if (callaza_a_sTemplateDPHNazovProc == "dph2005sk_1" || callaza_a_sTemplateDPHNazovProc == "dph2007sk_1" | callaza_a_sTemplateDPHNazovProc == "dph2009sk_1" | callaza_a_sTemplateDPHNazovProc == "dph2009sk_2" | callaza_a_sTemplateDPHNazovProc == "dph2010sk_1")
                        {
                            callaza_l_AlParam.Add("");
                        }

                        // Five fixed values follow, and the fourth of them is "2".
                        callaza_l_AlParam.Add("");
                        callaza_l_AlParam.Add("");
                        callaza_l_AlParam.Add("2"); //Typ uloh
                        callaza_l_AlParam.Add("");
                        callaza_l_AlParam.Add("");
                    }

                    // The check here uses the field, while the check above uses the argument. The
                    // two can differ when the field was set earlier or through the setter.
                    if (callaza_i_sTemplateDPH != "dph2005sk_1" && callaza_i_sTemplateDPH != "dph2007sk_1")
                    {
                        callaza_l_AlParam.Add(callaza_i_sTemplateDPH);
                    }
                    //Dočasné
                    ArrayList callaza_l_AlParamMain = new ArrayList();
                    // Clone is a shallow copy, so values added to the main list below do not
                    // change callaza_l_AlParam.
                    callaza_l_AlParamMain = (ArrayList)callaza_l_AlParam.Clone();

                    // The form number is added as an int. The last value joins the strings: Akcia2
                    // "1" and Akcia3 "A" give "61A".
                    if (callaza_i_sStatSablony != "")
                    {
                        callaza_l_AlParamMain.Add("");
                        callaza_l_AlParamMain.Add(callaza_i_sCasovaZnacka);
                        callaza_l_AlParamMain.Add(callaza_i_iFormNumber);
                        callaza_l_AlParamMain.Add("6" + callaza_i_sAkcia2 + callaza_i_sAkcia3);
                    }

                    // The database parameter always comes after all the values above.
                    callaza_l_AlParamMain.Add(callaza_a_sDatabaza);

                    //docasne
                    CALLAZA_ResultSP callaza_l_ResultSP;

                    // For example, with country "SK" and template "dph2009sk_1": 6 base values,
                    // plus 1, plus 5, plus the template gives 13, plus 4 gives 17, plus the
                    // database gives 18, and this branch's empty value gives 19. With no country
                    // and the same template: 6, plus the template, plus the database gives 8.
                    switch (callaza_i_sStatSablony)
                    {
                        case "CZ":
                        case "PL":
                        case "SK":
                            callaza_l_AlParamMain.Add("");
                            // If the local currency equals the template currency, the procedure
                            // becomes "sp_" + prefix + add-on code + "_DPH_1"; otherwise it
                            // becomes DPHCM_1. Only the local argument is overwritten.
                            if (CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_a_sMenaSablony)
                            {
                                callaza_a_sTemplateDPHNazovProc = "DPH_1";
                            }
                            else
                            {
                                callaza_a_sTemplateDPHNazovProc = "DPHCM_1";
                            }

                            //spustime ulozenu proceduru
                            callaza_l_spTlacDPHZoznamPrepocDokladov.CALLAZA_p_GetDataTableAsXML = true;
                            // The last argument false is passed on to CALLAZA_m_RunSP as given.
                            callaza_l_ResultSP = callaza_l_spTlacDPHZoznamPrepocDokladov.CALLAZA_m_RunSP("sp_" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace
                            + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode 
                            + "_" + callaza_a_sTemplateDPHNazovProc, callaza_l_AlParamMain, false);
                            break;
                        // This covers an empty country and any country other than CZ, PL or SK. In
                        // the second case the extra parameters were already added, but no trailing
                        // empty value is added.
                        default:
                            // This changes only the parameter. The report's Sablona column still
                            // takes callaza_i_sTemplateDPH.
                            callaza_a_sTemplateDPHNazovProc = callaza_a_sTemplateDPHNazovProc + "_TlacPrepocitaneDoklady";
                            //spustime ulozenu proceduru
                            callaza_l_spTlacDPHZoznamPrepocDokladov.CALLAZA_p_GetDataTableAsXML = true;
                            callaza_l_ResultSP = callaza_l_spTlacDPHZoznamPrepocDokladov.CALLAZA_m_RunSP("sp_" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace
                            + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode 
                            + "_" + callaza_a_sTemplateDPHNazovProc, callaza_l_AlParamMain, false);
                          break;

                    }

                    // A procedure error only shows a message box. No exception is thrown, so the
                    // caller cannot tell a failure from success.
                    if (callaza_l_ResultSP.CALLAZA_p_IsError == false)
                    {
                        //save data
                        callaza_i_sSelectPopisy = callaza_i_sSelectPopisy.Replace("callaza_parameter1", CALLAZA_Lang.CALLAZA_p_MessagesLng);
                        callaza_l_dtPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectPopisy); ;

                        //tab1 - dataset data
                        callaza_l_dtDPH = callaza_l_ResultSP.CALLAZA_p_ResultTable;
                        //buildsheme
                        callaza_i_dsData = callaza_l_rptDPHPDF.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_DPHZoznamPrepocDokladov" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                        //naplni dataset aj s newrow
                        callaza_i_dsData = this.CALLAZA_m_FillDataSet(callaza_i_dsData, callaza_l_dtDPHInfoOFirme, callaza_l_dtDPH, callaza_a_sDateFrom, callaza_a_sDateTo, callaza_i_sTemplateDPH, callaza_a_sMenaSablony, ref callaza_l_dtPopisy, callaza_a_sDatabaza);

                        // A non-empty Akcia3 selects a variant report file, for example
                        // "CALLAZA_DPHZoznamPrepocDokladov_A".
                        callaza_i_sNameRpt = "CALLAZA_DPHZoznamPrepocDokladov" + ((callaza_i_sAkcia3 != "") ? "_" + callaza_i_sAkcia3 : "");
                        //zavola thread a v nom spusti report
                        Thread callaza_l_TlacThread;

                        // The thread reads callaza_i_sNameRpt and callaza_i_dsData when it runs,
                        // so both must be set before Start. The method returns without waiting for
                        // the report.
                        callaza_l_TlacThread = new Thread(new ThreadStart(this.CALLAZA_m_ThreadTlac));
                        // Windows Forms and COM-based viewer code needs an STA thread, and the
                        // apartment state can only be set before Start.
                        callaza_l_TlacThread.SetApartmentState(ApartmentState.STA);
                        callaza_l_TlacThread.Start();
                    }
                    else
                    {
                        //chybove hlasenie
                        CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_ResultSP.CALLAZA_p_ErrorDescription);
                    }
                }
			}
			catch(Exception callaza_e)
			{
				// Exceptions from conversion, parameter building or CALLAZA_m_FillDataSet reach
				// the caller here, but the print thread's errors do not.
				throw callaza_e;
			}
		}
		/// <summary>Vytvorenie datasetu pre report zoznamu prepocitanych dokladov. </summary>
		/// <param name="callaza_a_dsDPHZoznamDokladov">Dataset CALLAZA_DPHZoznamPrepocDokladov</param>
		/// <param name="callaza_a_dtInfoOFirme">Datatatble info o firme</param>
		/// <param name="callaza_a_dtDPHZoznamDokladov">Datatable DPH</param>
		/// <param name="callaza_a_sTemplateDPH">Sablona DPH</param>
		/// <param name="callaza_a_sMenaSablony">Mena zvolená v sablone</param>
		/// <param name="callaza_a_sDateFrom">Datum od</param>
		/// <param name="callaza_a_sDateTo">Datum do</param>
		/// <param name="callaza_a_dtPopisy">Datatable nazvy policok</param>
		/// <param name="callaza_a_sDatabaza">Parameter databaza</param>
		/// <returns>Vyplneny dataset.</returns>
		private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsDPHZoznamDokladov, DataTable callaza_a_dtInfoOFirme, DataTable callaza_a_dtDPHZoznamDokladov, 
            string callaza_a_sDateFrom, string callaza_a_sDateTo, string callaza_a_sTemplateDPH, string callaza_a_sMenaSablony, ref DataTable callaza_a_dtPopisy, string callaza_a_sDatabaza)
		{
			// The header row is built first because every child and label row is later attached to
			// Rows[0] of DPHZoznamDokladov.
			DataRow callaza_l_drRiadky = null;
			try
			{
				
				callaza_l_drRiadky = callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].NewRow();
				
				if (callaza_a_dtInfoOFirme.Rows.Count != 0)
				{
					
					callaza_l_drRiadky["UctoJedn"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyName"];
					// Carriage returns become commas, so "Main 1\rCity" becomes "Main 1, City".
					// Newline characters are left as they are.
					callaza_l_drRiadky["Sidlo"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyAddr"].ToString().Replace("\r", ", ");
					
					// Any non-null value replaces the admin value, even an empty string.
					if (callaza_i_sNazovFirmy != null)
					{
						callaza_l_drRiadky["UctoJedn"] = callaza_i_sNazovFirmy;
					}
					if (callaza_i_sAdresa != null)
					{
						callaza_l_drRiadky["Sidlo"] = callaza_i_sAdresa;
					}
					
					// TotalsAccuracy "2" gives 2. An empty or non-numeric value makes int.Parse
					// throw a FormatException.
					callaza_l_drRiadky["SumDec"] = int.Parse(callaza_a_dtInfoOFirme.Rows[0]["TotalsAccuracy"].ToString());
				}
				else
				{
					// Without a company-info row, the header gets null name and address and zero
					// decimals.
					callaza_l_drRiadky["UctoJedn"] = DBNull.Value;
					callaza_l_drRiadky["Sidlo"] = DBNull.Value;
					callaza_l_drRiadky["SumDec"] = 0;
				}
                callaza_l_drRiadky["Sablona"] = callaza_a_sTemplateDPH;
                // With an empty currency the Mena column keeps its schema default.
                if (callaza_a_sMenaSablony != "")
                {
                    callaza_l_drRiadky["Mena"] = callaza_a_sMenaSablony;
                }
				// The dates are converted again here with a "/" separator, from the original
				// SAP-format arguments rather than the SQL values sent to the procedure.
				callaza_l_drRiadky["DateYearFrom"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
				callaza_l_drRiadky["DateYearTo"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
				// The user value comes from the OUSR lookup of the logged-in company user name.
				callaza_l_drRiadky["User"] = CALLAZA_p_Bussiness.CALLAZA_m_GetOUSR(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
                    callaza_l_drRiadky["Akcia2"] = callaza_i_sAkcia2;
                callaza_l_drRiadky["Databaza"] = callaza_a_sDatabaza;
				callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows.Add(callaza_l_drRiadky);
				
				// If the source has rows but every one is flagged "2", Riadky stays empty. Only a
				// source with no rows gets the placeholder below.
				if (callaza_a_dtDPHZoznamDokladov.Rows.Count != 0)
				{
					
					int callaza_l_iIterator = 0;
					
					foreach (DataRow callaza_l_drRow in callaza_a_dtDPHZoznamDokladov.Rows)
					{
                        // The flag is compared as a string, and rows with PriznakRiadku0 "2" are
                        // skipped.
                        if (callaza_l_drRow["PriznakRiadku0"].ToString() != "2")
                        {
                            callaza_l_drRiadky = callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].NewRow();
                            callaza_l_drRiadky["PriznakRiadku1"] = callaza_l_drRow["PriznakRiadku1"];
                            callaza_l_drRiadky["KodDPH"] = callaza_l_drRow["KodDPH"];
                            // The rate and amount columns are parsed from their string form
                            // through CALLAZA_m_ParseDecimal. The other columns are copied as they
                            // are.
                            callaza_l_drRiadky["SadzbaDPH"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["SadzbaDPH"].ToString());
                            callaza_l_drRiadky["CisDokl"] = callaza_l_drRow["CisDokl"];
                            callaza_l_drRiadky["DatumUct"] = callaza_l_drRow["DatumUct"];
                            callaza_l_drRiadky["DatumZDP"] = callaza_l_drRow["DatumZDP"];
                            callaza_l_drRiadky["SamoZdanenie"] = callaza_l_drRow["SamoZdanenie"];
                            callaza_l_drRiadky["CiastkaZaklUct"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["CiastkaZaklUct"].ToString());
                            callaza_l_drRiadky["CiastkaDaneUct"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["CiastkaDaneUct"].ToString());
                            callaza_l_drRiadky["CiastkaZaklZDP"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["CiastkaZaklZDP"].ToString());
                            callaza_l_drRiadky["CiastkaDaneZDP"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["CiastkaDaneZDP"].ToString());
                            callaza_l_drRiadky["CiastkaZaklRozdiel"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["CiastkaZaklRozdiel"].ToString());
                            callaza_l_drRiadky["CiastkaDaneRozdiel"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["CiastkaDaneRozdiel"].ToString());
                            callaza_l_drRiadky["U_CALLAZA_ZD"] = callaza_l_drRow["U_CALLAZA_ZD"];
                            callaza_l_drRiadky["U_CALLAZA_DAN"] = callaza_l_drRow["U_CALLAZA_DAN"];
                            // Only U_CALLAZA_ZD2 is optional. The other columns must be in the
                            // result, or the indexer throws ArgumentException.
                            if (callaza_l_drRow.Table.Columns.Contains("U_CALLAZA_ZD2"))
                            {
                                callaza_l_drRiadky["U_CALLAZA_ZD2"] = callaza_l_drRow["U_CALLAZA_ZD2"];
                            }
                            callaza_l_drRiadky["U_CALLAZA_DAN2"] = callaza_l_drRow["U_CALLAZA_DAN2"];
                            callaza_l_drRiadky["U_CALLAZA_OZD"] = callaza_l_drRow["U_CALLAZA_OZD"];
                            callaza_l_drRiadky["U_CALLAZA_ODAN"] = callaza_l_drRow["U_CALLAZA_ODAN"];
                            callaza_l_drRiadky["U_CALLAZA_ODN2"] = callaza_l_drRow["U_CALLAZA_ODN2"];
                            callaza_l_drRiadky["U_CALLAZA_KP"] = callaza_l_drRow["U_CALLAZA_KP"];
                            callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows.Add(callaza_l_drRiadky);
                            // The iterator counts only added rows, and Riadky starts empty, so it
                            // points at the row just added. For example, source flags 0, 2, 1 add
                            // rows at indexes 0 and 1. SetParentRow needs a relation between the
                            // two tables in the schema.
                            callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows[callaza_l_iIterator].SetParentRow(callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows[0]);
                            callaza_l_iIterator++;
                        }
					}
				}
				else
				{
					
					// The placeholder row with a null KodDPH gives the report one child row under
					// the header.
					callaza_l_drRiadky = callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].NewRow();
					callaza_l_drRiadky["KodDPH"] = DBNull.Value;
					
					callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows.Add(callaza_l_drRiadky);
					
					callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows[0].SetParentRow(callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows[0]);
				}
				
				// With no label rows, no Popisy row is added at all.
				if (callaza_a_dtPopisy.Rows.Count > 0)
				{
					
					callaza_l_drRiadky = callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].NewRow();
					
					foreach (DataColumn callaza_l_dcColumn in callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].Columns)
					{
						// Each Popisy column is matched by name to U_CALLAZA_ITM. With several
						// matches the last one wins; with none the column stays unset.
						foreach (DataRow callaza_l_drRow in callaza_a_dtPopisy.Select("U_CALLAZA_ITM='" + callaza_l_dcColumn.ColumnName + "'"))
						{
							callaza_l_drRiadky[callaza_l_dcColumn.ColumnName] = callaza_l_drRow["U_CALLAZA_OBS"].ToString();
						}
					}
					
					callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].Rows.Add(callaza_l_drRiadky);
					
					callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows[0]);
				}
			}
			catch(Exception callaza_e)
			{
				throw callaza_e;
			}
			// Returns the same DataSet instance it was given, now filled.
			return callaza_a_dsDPHZoznamDokladov;
		}
		/// <summary>
		/// Metoda spusta report v samostatnom threade.
		/// </summary>
		private void CALLAZA_m_ThreadTlac()
		{
            try
            {
                // This runs after the print method has returned, so errors cannot reach that
                // caller. They are shown in a message box prefixed with the class and method name.
                CALLAZA_ReportView callaza_l_clsReportView = new CALLAZA_ReportView(callaza_i_clsBusiness.CALLAZA_p_AddOn);
                callaza_l_clsReportView.CALLAZA_m_ShowReport(callaza_i_sNameRpt, "", null, callaza_i_dsData, false);
            }
            catch (Exception callaza_e)
            {
                callaza_i_clsBusiness.CALLAZA_p_SboApplication.MessageBox(callaza_i_clsClassName + ".CALLAZA_m_ThreadTlac: " + callaza_e.Message);
            }
		}
	}
}
