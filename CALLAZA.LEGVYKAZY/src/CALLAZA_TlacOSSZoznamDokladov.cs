/*
 * Prints the OSS document list for a date range. The print method converts the dates and packs
 * admin company data into a one-row table. It then runs the _OSS_1 stored procedure with 14
 * positional parameters, loads the labels query, and fills a dataset built from the
 * CALLAZA_OSSZoznamDokladov schema. The fill adds a header row, then links child rows to it:
 * result rows with U_CALLAZA_VDP '1' go to Riadky, rows with '2' go to RiadkyOprava, and labels go
 * to Popisy. The report is shown on a separate STA thread, which reads the report name and the
 * dataset from instance fields, so both are set before the thread starts. The setter-only
 * properties take effect only when set before the print method is called.
 */
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Messages;
using CALLAZA.Base.StoredProcs;
using SAPbouiCOM;
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Threading;

using CALLAZA.Base;

namespace CALLAZA.LEGVYKAZY {
    public partial class CALLAZA_TlacOSSZoznamDokladov
    {
         

        #region parametre

        /// <summary>
        /// Passed to the stored procedure as SablonaFormular and written to the header column
        /// Sablona; it is empty unless CALLAZA_p_Template is set.
        /// </summary>
        string callaza_i_sTemplate;
        /// <summary>
        /// Replaces the company name from the admin printing header whenever it is not null; it has
        /// no initializer, so it stays null until CALLAZA_p_NazovFirmy is set, and an empty string
        /// set there still replaces the name.
        /// </summary>
        string callaza_i_sNazovFirmy;
        /// <summary>
        /// Works like the name override, for the Sidlo column: when not null it replaces the admin
        /// address, including the comma joining done on that address.
        /// </summary>
        string callaza_i_sAdresa;
        /// <summary>
        /// Copied unchanged into the header column StatSablony.
        /// </summary>
        string callaza_i_sStatSablony;
        /// <summary>
        /// Sent as the FormNumber parameter; being an int field it is 0 until CALLAZA_p_FormNumber
        /// is set.
        /// </summary>
        int callaza_i_iFormNumber;
        /// <summary>
        /// Sent as the CasovaZnacka parameter of the stored procedure.
        /// </summary>
        string callaza_i_sCasovaZnacka;
        /// <summary>
        /// Appended to the literal "5" to form the FormVersion parameter, so an empty value sends
        /// "5" and "A" sends "5A".
        /// </summary>
        string callaza_i_sAkcia2;
        /// <summary>
        /// Prefix of the error text shown by the print thread.
        /// </summary>
        string callaza_i_clsClassName;
        /// <summary>
        /// Written by the print method just before the thread starts and read by that thread as the
        /// report name.
        /// </summary>
        string callaza_i_sNameRpt;
        /// <summary>
        /// Filled dataset handed to the print thread; it is written before Start so the thread
        /// finds it ready.
        /// </summary>
        DataSet callaza_i_dsData;
        string callaza_i_sDruhVykazu;
        string callaza_i_sMenaSablony;
        /// <summary>
        /// Labels query read from the SQL source file; its callaza_parameter1 placeholder is
        /// replaced by the message language before it runs.
        /// </summary>
        string callaza_i_sSelectPopisy;
        #endregion

        #region Construktors

        /// <summary>
        /// Builds the printer for the OSS document list. The labels query is loaded once per
        /// instance from entry 5 of the CALLAZA_TDPHZD SQL source file.
        /// </summary>
        public CALLAZA_TlacOSSZoznamDokladov(CALLAZA_Bussiness callaza_a_clsBusiness)
            : base()
        {
            // Fields are reset to empty strings here, but the name and address overrides are left
            // out, so they stay null, which the fill treats as no override.
            callaza_i_sTemplate = "";
            callaza_i_sStatSablony = "";
            callaza_i_sCasovaZnacka = "";
            callaza_i_sAkcia2 = "";
            callaza_i_clsClassName = "CALLAZA_TlacOSSZoznamDokladov";
            callaza_i_sNameRpt = "";
            callaza_i_sDruhVykazu = "";
            callaza_i_sMenaSablony = "";
            callaza_i_sSelectPopisy="";
           
            // This assignment must come before the next lines. They reach the add-on through the
            // CALLAZA_p_Bussiness getter, which returns this field, so moving it down leaves them
            // without a business object.
            callaza_i_clsBusiness = callaza_a_clsBusiness;
            // The file name is CALLAZA_TDPHZD plus the add-on's SQL source extension; the next
            // line puts the source directory path in front of it.
            string callaza_l_sSubor = "CALLAZA_TDPHZD" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension;
            callaza_i_sSelectPopisy = callaza_a_clsBusiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_l_sSubor, 5);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Vlastnost Business Class
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsBusiness; }
        }

        /// <summary>
        ///Vlastnost Template
        /// </summary>
        public string CALLAZA_p_Template
        {
            set { callaza_i_sTemplate = value; }
        }
        /// <summary>
        ///Vlastnost NazovFirmy
        /// </summary>
        public string CALLAZA_p_NazovFirmy
        {
            set { callaza_i_sNazovFirmy = value; }
        }
        /// <summary>
        ///Vlastnost Adresa
        /// </summary>
        public string CALLAZA_p_Adresa
        {
            set { callaza_i_sAdresa = value; }
        }
        /// <summary>
        ///Vlastnost StatSablony
        /// </summary>
        public string CALLAZA_p_StatSablony
        {
            set { callaza_i_sStatSablony = value; }
        }
        /// <summary>
        ///Vlastnost CasovaZnacka
        /// </summary>
        public string CALLAZA_p_CasovaZnacka
        {
            set { callaza_i_sCasovaZnacka = value; }
        }
        /// <summary>
        ///Vlastnost FormNumber
        /// </summary>
        public int CALLAZA_p_FormNumber
        {
            set { callaza_i_iFormNumber = value; }
        }
        /// <summary>
        ///Vlastnost Akcia2
        /// </summary>
        public string ActionCode
        {
            set { callaza_i_sAkcia2 = value; }
        }
        /// <summary>
        ///Vlastnost DruhVykazu
        /// </summary>
        public string ReportKind
        {
            set { callaza_i_sDruhVykazu = value; }
        }
        /// <summary>
        ///Vlastnost MenaSablony
        /// </summary>
        public string CALLAZA_p_MenaSablony
        {
            set { callaza_i_sMenaSablony = value; }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Metóda Tlaèi Zoznam Dokladov
        /// </summary>
        /// <param name="callaza_a_sDateFrom">Datum od</param>
        /// <param name="callaza_a_sDateTo">Datum do</param>
        public void CALLAZA_m_TlacZoznamDokladov(string callaza_a_sDateFrom, string callaza_a_sDateTo, string callaza_a_sDIC,
            string callaza_a_sMesiac, string callaza_a_sKvartal, string callaza_a_sRok, string callaza_a_sMenaSablony,
            string callaza_a_sTypVystupu, string callaza_a_sDatabaza)
        {
            // Holds the stored procedure result; it stays null when the procedure reports an
            // error.
            DataTable callaza_l_dtOSSZoznamDokladov = null;
            DataTable callaza_l_dtInfoOFirme = new DataTable();
            DataTable callaza_l_dtPopisy = null;
            CALLAZA_ReportPDF callaza_l_clsReport;
           
           
            string callaza_l_sDateFrom = "";
            string callaza_l_sDateTo = "";
            try
            {
                // An empty start date skips all work: no query runs, no report is shown and no
                // message appears. The end date is not checked and is converted as given.
                if (callaza_a_sDateFrom != "")
                {
                    //Spracovanie Datumov
                    callaza_l_sDateFrom = callaza_i_clsBusiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    // Both dates are converted with an empty separator for the stored procedure;
                    // the fill later converts the raw SAP dates again, with "/", for the header.
                    callaza_l_sDateTo = callaza_i_clsBusiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                    //Vygenerovanie všetkého na sem
                    callaza_l_clsReport = new CALLAZA_ReportPDF(callaza_i_clsBusiness);

                    // Admin values are read into locals by ref and packed into a one-row table,
                    // which is the shape CALLAZA_m_FillDataSet reads through Rows[0].
                    string callaza_l_sCompnyName = "";
                    string callaza_l_sCompnyAddr = "";
                    string callaza_l_sTotalsAccuracy = "";
                    callaza_i_clsBusiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref callaza_l_sCompnyName);
                    callaza_i_clsBusiness.CALLAZA_m_GetAdminInfo("Address", ref callaza_l_sCompnyAddr);
                    callaza_i_clsBusiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_l_sTotalsAccuracy);

                    callaza_l_dtInfoOFirme.Columns.Add("CompnyName", typeof(String));
                    callaza_l_dtInfoOFirme.Columns.Add("CompnyAddr", typeof(String));
                    callaza_l_dtInfoOFirme.Columns.Add("TotalsAccuracy", typeof(String));
                    DataRow callaza_l_drRow = callaza_l_dtInfoOFirme.NewRow();
                    callaza_l_drRow["CompnyName"] = callaza_l_sCompnyName;
                    callaza_l_drRow["CompnyAddr"] = callaza_l_sCompnyAddr;
                    callaza_l_drRow["TotalsAccuracy"] = callaza_l_sTotalsAccuracy;
                    // After this Add the table always has exactly one row, so the empty-table
                    // branch of CALLAZA_m_FillDataSet is not reached from this method.
                    callaza_l_dtInfoOFirme.Rows.Add(callaza_l_drRow);

                    // The procedure takes its parameters by position, so the order of the Add
                    // calls below must match it; empty strings fill Source, CashRegister and the
                    // last two options.
                    CALLAZA_StoredProc callaza_l_clsStoredProc = new CALLAZA_StoredProc(CALLAZA_p_Bussiness.CALLAZA_p_AddOn, CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    ArrayList callaza_l_alParameters = new ArrayList();
                    callaza_l_alParameters.Add(callaza_l_sDateFrom);                  //DateFrom
                    callaza_l_alParameters.Add(callaza_l_sDateTo);                    //DateTo
                    callaza_l_alParameters.Add("");                                 //Source
                    callaza_l_alParameters.Add(callaza_a_sMesiac);                    //Mesiac
                    callaza_l_alParameters.Add(callaza_a_sKvartal);                   //Kvartal
                    callaza_l_alParameters.Add(callaza_a_sRok);                       //Rok
                    callaza_l_alParameters.Add("");                                 //CashRegister
                    callaza_l_alParameters.Add(callaza_i_sTemplate);                  //SablonaFormular
                    callaza_l_alParameters.Add(callaza_i_sCasovaZnacka);              //CasovaZnacka
                    // This parameter is added as an int, while the others are strings.
                    callaza_l_alParameters.Add(callaza_i_iFormNumber);                //FormNumber
                    callaza_l_alParameters.Add("5" + callaza_i_sAkcia2);              //FormVersion
                    callaza_l_alParameters.Add(callaza_a_sDatabaza);                  //db
                    callaza_l_alParameters.Add("");                               //Tax split - Niè, Len základ, Len DPH, Všetko
                    callaza_l_alParameters.Add("");                               //Checkbox Radiocard
                    // The result comes back as a table through the XML path. CALLAZA_p_ResultTable
                    // is read below only when no error is flagged.
                    callaza_l_clsStoredProc.CALLAZA_p_GetDataTableAsXML = true;       //true - má vrátenú hodnotu /XML
                    // The procedure name is "sp_" + namespace prefix + add-on code + "_OSS_1"; for
                    // prefix "X" and code "Y" that is sp_XY_OSS_1.
                    CALLAZA_ResultSP callaza_l_clsResult = callaza_l_clsStoredProc.CALLAZA_m_RunSP("sp_" + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_OSS_1", callaza_l_alParameters, false);
                    
                    //Ak stored vráti chybovú hlášku
                    if (callaza_l_clsResult.CALLAZA_p_IsError == false)
                    {
                        // Replace returns a new string that is stored back into the field, so
                        // after this line the field holds the query with the language filled in.
                        callaza_i_sSelectPopisy = callaza_i_sSelectPopisy.Replace("callaza_parameter1", CALLAZA_Lang.CALLAZA_p_MessagesLng);
                        // Labels are fetched only on the success path; the fill reads Rows.Count
                        // on this table, so it must not be null here.
                        callaza_l_dtPopisy = callaza_i_clsBusiness.CALLAZA_m_GetDataTable(callaza_i_sSelectPopisy);

                        //Uloženie výsledku do dat tabulky
                        callaza_l_dtOSSZoznamDokladov = callaza_l_clsResult.CALLAZA_p_ResultTable;
                        // The schema must define the tables OSSZoznamDokladov, Riadky,
                        // RiadkyOprava and Popisy, because the fill looks them up by name and a
                        // missing one makes it throw.
                        callaza_i_dsData = callaza_l_clsReport.CALLAZA_m_CreateDataSetFromXSDSchema(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_OSSZoznamDokladov" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                        //Naplnenie Dataset-u potrebnými hodnotami
                        callaza_i_dsData = this.CALLAZA_m_FillDataSet(callaza_i_dsData, callaza_l_dtInfoOFirme, callaza_l_dtOSSZoznamDokladov, callaza_a_sDateFrom, callaza_a_sDateTo, callaza_a_sDIC, callaza_a_sMesiac, callaza_a_sKvartal, callaza_a_sRok, callaza_i_sTemplate, callaza_a_sMenaSablony, ref callaza_l_dtPopisy, callaza_a_sDatabaza);
                        // An empty output type keeps the base report name; otherwise it is added
                        // as a suffix. For example, "PDF" gives "CALLAZA_OSSZoznamDokladov_PDF".
                        callaza_i_sNameRpt = "CALLAZA_OSSZoznamDokladov" + (callaza_a_sTypVystupu != "" ? "_" + callaza_a_sTypVystupu : "");
                        // Thread pre výpis
                        Thread callaza_l_thThreadForVPPrint = new Thread(CALLAZA_m_ThreadTlac);
                        // SetApartmentState must be called before Start, because it throws once
                        // the thread is running; the print method returns right after Start
                        // without waiting for the report.
                        callaza_l_thThreadForVPPrint.SetApartmentState(ApartmentState.STA);
                        callaza_l_thThreadForVPPrint.Start();
                    }
                    else
                    {
                        // Only the error description is shown, and the dataset and report name
                        // fields keep whatever an earlier call left in them.
                        callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }

                     
                }
            }
            catch (Exception callaza_l_exError)
            {
                // Exceptions from date conversion, admin lookups, the procedure call or the fill
                // reach the caller; errors on the print thread never arrive here.
                throw callaza_l_exError;
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// Naplnenie Dataset-u hodnotami zoznamu dokladov
        /// </summary>
        private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsOSSZoznamDokladov, DataTable callaza_a_dtInfoOFirme, DataTable callaza_a_dtOSSZoznamDokladov,
            string callaza_a_sDateFrom, string callaza_a_sDateTo, string callaza_a_sDIC, 
            string callaza_a_sMesiac, string callaza_a_sKvartal, string callaza_a_sRok, 
            string callaza_a_sTemplateDPH, string callaza_a_sMenaSablony, ref DataTable callaza_a_dtPopisy, string callaza_a_sDatabaza)
        {
            // Builds one header row in OSSZoznamDokladov and links every child row to header
            // Rows[0] with SetParentRow, so the header row must be added before any child. It
            // returns the same dataset instance it received.
            DataRow callaza_l_drRow = null;
            try
            {
               
                //Hlavièka
                callaza_l_drRow = callaza_a_dsOSSZoznamDokladov.Tables["OSSZoznamDokladov"].NewRow();

                // The admin values are used only when the info table has a row; the overrides are
                // applied after them, so a set override always wins.
                if (callaza_a_dtInfoOFirme.Rows.Count != 0)
                {
                    callaza_l_drRow["UctoJedn"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyName"];
                    // Carriage returns in the address become ", ", so "Street 1\rCity" prints as
                    // "Street 1, City".
                    callaza_l_drRow["Sidlo"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyAddr"].ToString().Replace("\r", ", ");

                    if (callaza_i_sNazovFirmy != null)
                    {
                        callaza_l_drRow["UctoJedn"] = callaza_i_sNazovFirmy;
                    }

                    if (callaza_i_sAdresa != null)
                    {
                        callaza_l_drRow["Sidlo"] = callaza_i_sAdresa;
                    }

                    // TotalsAccuracy must be integer text: "2" gives SumDec 2, while an empty or
                    // non-numeric value makes int.Parse throw and the whole fill fails.
                    callaza_l_drRow["SumDec"] = int.Parse(callaza_a_dtInfoOFirme.Rows[0]["TotalsAccuracy"].ToString());
                }
                else
                {
                    // Without company info the name and address are null and SumDec is 0; the name
                    // and address overrides are not applied in this branch.
                    callaza_l_drRow["UctoJedn"] = DBNull.Value;
                    callaza_l_drRow["Sidlo"] = DBNull.Value;
                    callaza_l_drRow["SumDec"] = 0;
                }


                callaza_l_drRow["DIC"] = callaza_a_sDIC;
                callaza_l_drRow["Sablona"] = callaza_a_sTemplateDPH;
                callaza_l_drRow["Mena"] = callaza_a_sMenaSablony;
                // The header dates are converted with a "/" separator for display, separately from
                // the procedure dates.
                callaza_l_drRow["DateYearFrom"] = callaza_i_clsBusiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                callaza_l_drRow["DateYearTo"] = callaza_i_clsBusiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                // Month and quarter are joined as text, so month "03" with an empty quarter gives
                // "03", and an empty month with quarter "2" gives "2".
                callaza_l_drRow["Stvrtrok"] = callaza_a_sMesiac + callaza_a_sKvartal;
                callaza_l_drRow["Rok"] = callaza_a_sRok;
                // User receives whatever CALLAZA_m_GetOUSR returns for the company's current user
                // name.
                callaza_l_drRow["User"] = callaza_i_clsBusiness.CALLAZA_m_GetOUSR(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
                callaza_l_drRow["StatSablony"] = callaza_i_sStatSablony;
                callaza_l_drRow["Databaza"] = callaza_a_sDatabaza;
                callaza_a_dsOSSZoznamDokladov.Tables["OSSZoznamDokladov"].Rows.Add(callaza_l_drRow);

                // Counts the rows copied into a child table and is used to address the row just
                // added.
                int callaza_l_iRows = 0;

                //Riadky
                if (callaza_a_dtOSSZoznamDokladov.Select("U_CALLAZA_VDP='1'").Length != 0)
                {
                    // Only result rows with U_CALLAZA_VDP '1' reach Riadky, and only rows with '2'
                    // reach RiadkyOprava; rows with any other value appear in neither table.
                    foreach (DataRow callaza_l_drRiadok in callaza_a_dtOSSZoznamDokladov.Select("U_CALLAZA_VDP='1'"))
                    {
                        // Rows whose PriznakRiadku is "2" are skipped. If every selected row is
                        // skipped, Riadky stays empty, because the placeholder row is added only
                        // when the filter finds no rows at all.
                        if (callaza_l_drRiadok["PriznakRiadku"].ToString() != "2")
                        {
                            callaza_l_drRow = callaza_a_dsOSSZoznamDokladov.Tables["Riadky"].NewRow();

                            callaza_l_drRow["PriznakRiadku"] = callaza_l_drRiadok["PriznakRiadku"];
                            callaza_l_drRow["KodDPH"] = callaza_l_drRiadok["KodDPH"];
                            callaza_l_drRow["NazovDPH"] = callaza_l_drRiadok["NazovDPH"];
                            callaza_l_drRow["StatODOS"] = callaza_l_drRiadok["StatODOS"];
                            callaza_l_drRow["StatSPOT"] = callaza_l_drRiadok["StatSPOT"];
                            // Numeric columns go through ToString and CALLAZA_m_ParseDecimal; the
                            // text columns are copied as objects, DBNull included.
                            callaza_l_drRow["SadzbaDPH"] = callaza_i_clsBusiness.CALLAZA_m_ParseDecimal(callaza_l_drRiadok["SadzbaDPH"].ToString());
                            callaza_l_drRow["TypDodania"] = callaza_l_drRiadok["TypDodania"];
                            callaza_l_drRow["TypSadzby"] = callaza_l_drRiadok["TypSadzby"];
                            callaza_l_drRow["CisDokl"] = callaza_l_drRiadok["CisDokl"];
                            callaza_l_drRow["DatumUct"] = callaza_l_drRiadok["DatumUct"];
                            callaza_l_drRow["DatumZDP"] = callaza_l_drRiadok["DatumZDP"];
                            callaza_l_drRow["CiastkaZakl"] = callaza_i_clsBusiness.CALLAZA_m_ParseDecimal(callaza_l_drRiadok["CiastkaZakl"].ToString());
                            callaza_l_drRow["CiastkaDPH"] = callaza_i_clsBusiness.CALLAZA_m_ParseDecimal(callaza_l_drRiadok["CiastkaDPH"].ToString());
                            callaza_l_drRow["CiastkaZaklMena"] = callaza_i_clsBusiness.CALLAZA_m_ParseDecimal(callaza_l_drRiadok["CiastkaZaklMena"].ToString());
                            callaza_l_drRow["CiastkaDPHMena"] = callaza_i_clsBusiness.CALLAZA_m_ParseDecimal(callaza_l_drRiadok["CiastkaDPHMena"].ToString());
                            callaza_l_drRow["MenaDokl"] = callaza_l_drRiadok["MenaDokl"];
                            callaza_l_drRow["Kurz"] = callaza_i_clsBusiness.CALLAZA_m_ParseDecimal(callaza_l_drRiadok["Kurz"].ToString());
                            callaza_l_drRow["NazovOP"] = callaza_l_drRiadok["NazovOP"];

                            callaza_a_dsOSSZoznamDokladov.Tables["Riadky"].Rows.Add(callaza_l_drRow);
                            // Rows[callaza_l_iRows] is the row just added only because the schema
                            // table starts empty and rows are added only here. The counter
                            // advances only for copied rows.
                            callaza_a_dsOSSZoznamDokladov.Tables["Riadky"].Rows[callaza_l_iRows].SetParentRow(callaza_a_dsOSSZoznamDokladov.Tables["OSSZoznamDokladov"].Rows[0]);

                            callaza_l_iRows++;
                        }
                    }
                }
                else
                {
                    // With no '1' rows, one empty Riadky row is still added and linked to the
                    // header, with KodDPH and NazovDPH set to null.
                    callaza_l_drRow = callaza_a_dsOSSZoznamDokladov.Tables["Riadky"].NewRow();
                    callaza_l_drRow["KodDPH"] = DBNull.Value;
                    callaza_l_drRow["NazovDPH"] = DBNull.Value;
                    callaza_a_dsOSSZoznamDokladov.Tables["Riadky"].Rows.Add(callaza_l_drRow);
                    callaza_a_dsOSSZoznamDokladov.Tables["Riadky"].Rows[0].SetParentRow(callaza_a_dsOSSZoznamDokladov.Tables["OSSZoznamDokladov"].Rows[0]);
                }

                //PRE OPRAVNÉ DOKLADY
                callaza_l_iRows = 0;
                // The counter is reset before this pass because RiadkyOprava also starts empty and
                // is addressed from index 0.
                if (callaza_a_dtOSSZoznamDokladov.Select("U_CALLAZA_VDP='2'").Length != 0)
                {
                    foreach (DataRow callaza_l_drRiadok in callaza_a_dtOSSZoznamDokladov.Select("U_CALLAZA_VDP='2'"))
                    {
                        if (callaza_l_drRiadok["PriznakRiadku"].ToString() != "2")
                        {
                            callaza_l_drRow = callaza_a_dsOSSZoznamDokladov.Tables["RiadkyOprava"].NewRow();

                            callaza_l_drRow["PriznakRiadku"] = callaza_l_drRiadok["PriznakRiadku"];
                            // Besides the columns Riadky has, these rows also carry StvrtrokOpr
                            // and RokOpr from the result.
                            callaza_l_drRow["StvrtrokOpr"] = callaza_l_drRiadok["StvrtrokOpr"];
                            callaza_l_drRow["RokOpr"] = callaza_l_drRiadok["RokOpr"];
                            callaza_l_drRow["KodDPH"] = callaza_l_drRiadok["KodDPH"];
                            callaza_l_drRow["NazovDPH"] = callaza_l_drRiadok["NazovDPH"];
                            callaza_l_drRow["StatODOS"] = callaza_l_drRiadok["StatODOS"];
                            callaza_l_drRow["StatSPOT"] = callaza_l_drRiadok["StatSPOT"];
                            callaza_l_drRow["SadzbaDPH"] = callaza_i_clsBusiness.CALLAZA_m_ParseDecimal(callaza_l_drRiadok["SadzbaDPH"].ToString());
                            callaza_l_drRow["TypDodania"] = callaza_l_drRiadok["TypDodania"];
                            callaza_l_drRow["TypSadzby"] = callaza_l_drRiadok["TypSadzby"];
                            callaza_l_drRow["CisDokl"] = callaza_l_drRiadok["CisDokl"];
                            callaza_l_drRow["DatumUct"] = callaza_l_drRiadok["DatumUct"];
                            callaza_l_drRow["DatumZDP"] = callaza_l_drRiadok["DatumZDP"];
                            callaza_l_drRow["CiastkaZakl"] = callaza_i_clsBusiness.CALLAZA_m_ParseDecimal(callaza_l_drRiadok["CiastkaZakl"].ToString());
                            callaza_l_drRow["CiastkaDPH"] = callaza_i_clsBusiness.CALLAZA_m_ParseDecimal(callaza_l_drRiadok["CiastkaDPH"].ToString());
                            callaza_l_drRow["CiastkaZaklMena"] = callaza_i_clsBusiness.CALLAZA_m_ParseDecimal(callaza_l_drRiadok["CiastkaZaklMena"].ToString());
                            callaza_l_drRow["CiastkaDPHMena"] = callaza_i_clsBusiness.CALLAZA_m_ParseDecimal(callaza_l_drRiadok["CiastkaDPHMena"].ToString());
                            callaza_l_drRow["MenaDokl"] = callaza_l_drRiadok["MenaDokl"];
                            callaza_l_drRow["Kurz"] = callaza_i_clsBusiness.CALLAZA_m_ParseDecimal(callaza_l_drRiadok["Kurz"].ToString());
                            callaza_l_drRow["NazovOP"] = callaza_l_drRiadok["NazovOP"];

                            callaza_a_dsOSSZoznamDokladov.Tables["RiadkyOprava"].Rows.Add(callaza_l_drRow);
                            // As in Riadky, Rows[callaza_l_iRows] is the row just added, because
                            // only this loop adds rows to RiadkyOprava.
                            callaza_a_dsOSSZoznamDokladov.Tables["RiadkyOprava"].Rows[callaza_l_iRows].SetParentRow(callaza_a_dsOSSZoznamDokladov.Tables["OSSZoznamDokladov"].Rows[0]);

                            callaza_l_iRows++;
                        }
                    }
                }
                else
                {
                    // This is the same placeholder as for Riadky: one empty RiadkyOprava row
                    // linked to the header when no '2' rows exist.
                    callaza_l_drRow = callaza_a_dsOSSZoznamDokladov.Tables["RiadkyOprava"].NewRow();
                    callaza_l_drRow["KodDPH"] = DBNull.Value;
                    callaza_l_drRow["NazovDPH"] = DBNull.Value;
                    callaza_a_dsOSSZoznamDokladov.Tables["RiadkyOprava"].Rows.Add(callaza_l_drRow);
                    callaza_a_dsOSSZoznamDokladov.Tables["RiadkyOprava"].Rows[0].SetParentRow(callaza_a_dsOSSZoznamDokladov.Tables["OSSZoznamDokladov"].Rows[0]);
                }

                // An empty labels result leaves Popisy without any row; unlike the line tables, no
                // placeholder is added.
                if (callaza_a_dtPopisy.Rows.Count > 0)
                {
                    // A single Popisy row holds every label, one label per column.
                    callaza_l_drRow = callaza_a_dsOSSZoznamDokladov.Tables["Popisy"].NewRow();

                    foreach (DataColumn callaza_l_dcCol in callaza_a_dsOSSZoznamDokladov.Tables["Popisy"].Columns)
                    {
                        // Each Popisy column takes U_CALLAZA_OBS from the label whose
                        // U_CALLAZA_ITM equals the column name. With several matches the last one
                        // wins; with none the column keeps its default.
                        foreach (DataRow callaza_l_drRow2 in callaza_a_dtPopisy.Select("U_CALLAZA_ITM='" + callaza_l_dcCol.ColumnName + "'"))
                        {
                            callaza_l_drRow[callaza_l_dcCol.ColumnName] = callaza_l_drRow2["U_CALLAZA_OBS"].ToString();
                        }
                    }

                    callaza_a_dsOSSZoznamDokladov.Tables["Popisy"].Rows.Add(callaza_l_drRow);
                    // The labels row is linked to the same header row as the lines, so the report
                    // reaches it through the header.
                    callaza_a_dsOSSZoznamDokladov.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsOSSZoznamDokladov.Tables["OSSZoznamDokladov"].Rows[0]);
                }
            }
            catch (Exception callaza_l_exError)
            {
                throw callaza_l_exError;
            }

            // Returns the filled dataset, which the print method stores in callaza_i_dsData for
            // the print thread.
            return callaza_a_dsOSSZoznamDokladov;
        }

        /// <summary>
        /// Runs on the STA thread started above. Nothing catches its errors on the caller's side,
        /// so they are shown here as "CALLAZA_TlacOSSZoznamDokladov.CALLAZA_m_ThreadTlac: "
        /// followed by the exception message.
        /// </summary>
        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                // A new viewer is created on this thread for each print.
                CALLAZA_ReportView callaza_l_report = new CALLAZA_ReportView(callaza_i_clsBusiness.CALLAZA_p_AddOn);
                // The report is picked by callaza_i_sNameRpt and filled from callaza_i_dsData,
                // both written by the print method before this thread was started.
                callaza_l_report.CALLAZA_m_ShowReport(callaza_i_sNameRpt, "", null, callaza_i_dsData, false);
            }
            catch (Exception callaza_l_exError)
            {
                callaza_i_clsBusiness.CALLAZA_p_SboApplication.MessageBox(callaza_i_clsClassName + ".CALLAZA_m_ThreadTlac: " + callaza_l_exError.Message, 1, "", "", "");
            }
        }
        #endregion
    }
}
