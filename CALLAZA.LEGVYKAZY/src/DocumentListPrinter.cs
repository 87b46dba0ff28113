/*
 * Prints a list of rows returned by a stored procedure for a date range, together with a company
 * header and label texts. The constructor loads a label SQL select from a source file. Setters
 * supply the template, overrides for company name and address, a mode flag, a timestamp, a form
 * number and a currency before CALLAZA_m_TlacZoznamDokladov runs. That method gathers company
 * info, runs the procedure, runs the label select and fills a schema DataSet through
 * CALLAZA_m_FillDataSet. It then hands the DataSet to CALLAZA_m_ThreadTlac on a separate thread
 * through the callaza_i_sNameRpt and callaza_i_dsData fields. When callaza_i_sStatSablony is set,
 * it changes both the procedure name and its parameter list.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;
using SAPbobsCOM;
using SAPbouiCOM;
using System.Windows.Forms;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.StoredProcs;

namespace CALLAZA.LEGVYKAZY
{
	/// <summary>
	/// Zoznam došlých/odoslaných dokladov a tlač
	/// </summary>
	public partial class DocumentListPrinter
	{
        private string      callaza_i_sErrMsg;
        private string      callaza_i_sTemplate;
        /// <summary>
        /// Left null by the constructor. Once the setter runs, any non-null value, even an empty
        /// one, replaces the company name from admin info.
        /// </summary>
        private string      callaza_i_sNazovFirmy;
        /// <summary>
        /// Works like the company name field: a non-null value replaces the admin address.
        /// </summary>
        private string      callaza_i_sAdresa;
        /// <summary>
        /// A non-empty value switches to the long parameter list and to a procedure name chosen by
        /// currency.
        /// </summary>
        private string      callaza_i_sStatSablony;
        /// <summary>
        /// Sent to the procedure only when callaza_i_sStatSablony is non-empty.
        /// </summary>
        private int         callaza_i_iFormNumber;
        private string      callaza_i_sCasovaZnacka;
        /// <summary>
        /// Compared with the local currency to choose the procedure, and written to the Mena column
        /// when non-empty.
        /// </summary>
        private string      callaza_i_sMenaSablony;
        private string      callaza_i_clsClassName;
        private string      callaza_i_sNameRpt;
        /// <summary>
        /// Written by the print method and read by the report thread.
        /// </summary>
        private System.Data.DataSet callaza_i_dsData;
        /// <summary>
        /// The print method writes its replacement back into this field. After the first successful
        /// print the placeholder is gone, so later prints reuse the language set at that time.
        /// </summary>
        private string      callaza_i_sSelectPopisySVDPH;

        public DocumentListPrinter(CALLAZA_Bussiness callaza_a_clsBusiness)
        {
            callaza_i_sErrMsg               = string.Empty;
            callaza_i_sTemplate             = "";
            callaza_i_sStatSablony          = "";
            callaza_i_sCasovaZnacka         = "";
            callaza_i_sMenaSablony          = "";
            callaza_i_clsClassName          = "DocumentListPrinter";
            callaza_i_sNameRpt              = "";
            callaza_i_sSelectPopisySVDPH    = "";
            callaza_i_clsBusiness = callaza_a_clsBusiness;
            // Path is the SQL source directory, then CALLAZA_TDPHZD, then the SQL source
            // extension.
            string sFilePath = callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_TDPHZD" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension;
            // Loads the third select from the CALLAZA_TDPHZD SQL file. Its callaza_parameter1
            // placeholder is filled with the message language when the list is printed.
            callaza_i_sSelectPopisySVDPH = callaza_a_clsBusiness.CALLAZA_m_GetSelectFromXml(sFilePath, 3);
        }
        public CALLAZA_Bussiness    CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsBusiness;}
        }
        public string CALLAZA_p_Template
        {
            set { callaza_i_sTemplate = value; }
        }
        public string CALLAZA_p_NazovFirmy
        {
            set { callaza_i_sNazovFirmy = value; }
        }
        public string CALLAZA_p_Adresa
        {
            set { callaza_i_sAdresa = value; }
        }
        public string CALLAZA_p_StatSablony
        {
            set { callaza_i_sStatSablony = value; }
        }
        public string CALLAZA_p_CasovaZnacka
        {
            set { callaza_i_sCasovaZnacka = value; }
        }
        public int CALLAZA_p_FormNumber
        {
            set { callaza_i_iFormNumber = value; }
        }        
        public string CALLAZA_p_MenaSablony
        {
            set { callaza_i_sMenaSablony = value; }
        }
        /// <summary>
        /// Does nothing when the start date is empty; the end date is not checked. On a stored
        /// procedure error it shows the error text and returns. Otherwise it starts the report
        /// thread and returns without waiting for it.
        /// </summary>
        public void CALLAZA_m_TlacZoznamDokladov(string callaza_a_sDateFrom, string callaza_a_sDateTo, string callaza_a_sTemplateNazovProc, string callaza_a_sTypVystupu, string callaza_a_sDatabaza)
	    {
            DataTable           dtInfoOFirme        = null;
            DataTable           dtInfoOFirmePom     = new DataTable();
            DataTable           dtZoznamDokladov    = null;
            CALLAZA_ReportPDF       clsReportPDF        = null;
            string              sDateFrom           = "";
            string              sDateTo             = "";
	        try
	        {
                if(callaza_a_sDateFrom != "")
                {
                    // Dates are converted with no separator for the procedure. The fill step
                    // converts the original values again with "/" for display.
                    sDateFrom           = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    sDateTo             = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    clsReportPDF        = new CALLAZA.Base.CALLAZA_ReportPDF(CALLAZA_p_Bussiness);
                    string sNazovFirmy  = "";
                    string sAdresa      = "";
                    string sTotAccuracy = "";
                    // Each value is returned through ref and stays empty if the lookup gives
                    // nothing.
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref sNazovFirmy);
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref sAdresa);
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref sTotAccuracy);

                    // This one-row table carries the company header into the fill step, which
                    // reads only its first row.
                    dtInfoOFirmePom.Columns.Add("CompnyName",typeof(string));
                    dtInfoOFirmePom.Columns.Add("CompnyAddr",typeof(string));
                    dtInfoOFirmePom.Columns.Add("TotalsAccuracy",typeof(string));
                    DataRow drNewRow = dtInfoOFirmePom.NewRow();
                    drNewRow["CompnyName"] = sNazovFirmy;
                    drNewRow["CompnyAddr"] = sAdresa;
                    drNewRow["TotalsAccuracy"] = sTotAccuracy;
                    dtInfoOFirmePom.Rows.Add(drNewRow);
                    
                    CALLAZA_StoredProc clsStoredProc = new CALLAZA_StoredProc(CALLAZA_p_Bussiness.CALLAZA_p_AddOn, CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    ArrayList arrParams = new ArrayList();
                    arrParams.Add(sDateFrom);
                    arrParams.Add(sDateTo);
                    // With callaza_i_sStatSablony set, the procedure gets 14 parameters in this
                    // order: from, to, four empty, template, empty, timestamp, form number, "5",
                    // database, then two empty. Otherwise it gets only from, to and database. The
                    // order must match the procedure's signature.
                    if(callaza_i_sStatSablony != "")
                    {
                        arrParams.Add("");
                        arrParams.Add("");
                        arrParams.Add("");
                        arrParams.Add("");
                        arrParams.Add(callaza_i_sTemplate);
                        arrParams.Add("");
                        arrParams.Add(callaza_i_sCasovaZnacka);
                        arrParams.Add(callaza_i_iFormNumber);
                        arrParams.Add("5");
                    }
                    arrParams.Add(callaza_a_sDatabaza);
                    
                    if(callaza_i_sStatSablony != "")
                    {
                        // In this mode the procedure name passed by the caller is replaced:
                        // SVDPH_1 when the template currency equals the local currency, SVDPHCM_1
                        // otherwise. Outside this mode a name such as "X" becomes "X_TlacDoklady".
                        if(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony)
                            callaza_a_sTemplateNazovProc = "SVDPH_1";
                        else
                            callaza_a_sTemplateNazovProc = "SVDPHCM_1";
                        arrParams.Add("");
                        arrParams.Add("");
                    }
                    else
                        callaza_a_sTemplateNazovProc = callaza_a_sTemplateNazovProc  + "_TlacDoklady";

                    clsStoredProc.CALLAZA_p_GetDataTableAsXML = true;
                    // The full name is "sp_", then the prefix namespace, then the add-on code,
                    // then "_" and the chosen name.
                    CALLAZA_ResultSP drSQLResult = clsStoredProc.CALLAZA_m_RunSP("sp_" + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateNazovProc , arrParams, false);

                    if(!drSQLResult.CALLAZA_p_IsError)
                    {
                        callaza_i_sSelectPopisySVDPH = callaza_i_sSelectPopisySVDPH.Replace("callaza_parameter1", CALLAZA_Lang.CALLAZA_p_MessagesLng);
                        // dtInfoOFirme receives the label rows here. It is passed to the fill step
                        // as callaza_a_dtPopisy, while the company header travels in
                        // dtInfoOFirmePom.
                        dtInfoOFirme          = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectPopisySVDPH);

                        dtZoznamDokladov      = drSQLResult.CALLAZA_p_ResultTable;
                        callaza_i_dsData          =  clsReportPDF.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_SVDPHZoznamDokladov" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                        callaza_i_dsData          = CALLAZA_m_FillDataSet(callaza_i_dsData, dtInfoOFirmePom, dtZoznamDokladov, callaza_a_sDateFrom, callaza_a_sDateTo, callaza_i_sTemplate, ref dtInfoOFirme, callaza_a_sDatabaza);

                        // A non-empty output type is appended as a suffix, for example "_X" gives
                        // CALLAZA_SVDPHZoznamDokladov_X.
                        callaza_i_sNameRpt        = "CALLAZA_SVDPHZoznamDokladov" + (callaza_a_sTypVystupu != ""?"_" + callaza_a_sTypVystupu:"");
                        // The report is shown on its own STA thread, which Windows Forms UI
                        // requires. This method returns without waiting for it. The thread reads
                        // callaza_i_sNameRpt and callaza_i_dsData, so both must be set before
                        // Start.
                        Thread thrReport      = new Thread(CALLAZA_m_ThreadTlac);
                        thrReport.SetApartmentState(ApartmentState.STA);
                        thrReport.Start();
                        
                    }
                    else
                    {
                         CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(drSQLResult.CALLAZA_p_ErrorDescription,1,"","",""); 
                    }
                }
            }
            catch(Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Adds one ZoznamDokladov header row. It adds one Riadky row per procedure row, each
        /// linked to that header, or one placeholder row when there are none. A Popisy row is added
        /// only when label rows exist. Returns the same DataSet it was given.
        /// </summary>
        private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsZoznamDokladov, DataTable callaza_a_dtInfoOFirme, DataTable callaza_a_dtZoznamDokladov, string callaza_a_sDateFrom, string callaza_a_sDateTo, string callaza_a_sTemplate, ref DataTable callaza_a_dtPopisy, string callaza_a_sDatabaza)
        {
            DataRow   drData;
            try
            {
                drData = callaza_a_dsZoznamDokladov.Tables["ZoznamDokladov"].NewRow();
                // From the shown caller this table always holds one row, so the DBNull branch is
                // not reached from there.
                if (callaza_a_dtInfoOFirme.Rows.Count != 0)
                {
                    drData["UctoJedn"]   = callaza_a_dtInfoOFirme.Rows[0]["CompnyName"];
                    // Line breaks become commas, so "Street 1\rCity" becomes "Street 1, City".
                    drData["Sidlo"]      = callaza_a_dtInfoOFirme.Rows[0]["CompnyAddr"].ToString().Replace("\r",", ");
                    if(callaza_i_sNazovFirmy != null)
                        drData["UctoJedn"] = callaza_i_sNazovFirmy;
                    if(callaza_i_sAdresa != null)
                        drData["Sidlo"] = callaza_i_sAdresa;
                    // TotalsAccuracy must be an integer string, or int.Parse throws. An empty
                    // admin value fails here as well.
                    drData["SumDec"]     = int.Parse(callaza_a_dtInfoOFirme.Rows[0]["TotalsAccuracy"].ToString());
                }
                else
                {
                    drData["UctoJedn"]   = System.DBNull.Value;
                    drData["Sidlo"]      =  System.DBNull.Value;
                    drData["SumDec"]       = 0;
                }
                drData["Sablona"]        = callaza_a_sTemplate;
                if (callaza_i_sMenaSablony != "")
                    drData["Mena"]        = callaza_i_sMenaSablony;
                // The same dates as the procedure input, converted this time with "/" as the
                // separator for display.
                drData["DateYearFrom"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                drData["DateYearTo"]   = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                drData["User"]         = CALLAZA_p_Bussiness.CALLAZA_m_GetOUSR(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
                drData["Databaza"]     = callaza_a_sDatabaza;
                callaza_a_dsZoznamDokladov.Tables["ZoznamDokladov"].Rows.Add(drData);

                // The counter i matches the index of the row just added, because Riadky starts
                // empty in the fresh DataSet.
                if(callaza_a_dtZoznamDokladov.Rows.Count != 0)
                {
                    int i = 0;
                    foreach(DataRow drRow in callaza_a_dtZoznamDokladov.Rows)
                    {
                        drData = callaza_a_dsZoznamDokladov.Tables["Riadky"].NewRow();
                        drData["ICDPH"] = drRow["ICDPH"];
                        drData["CisDokl"] = drRow["CisDokl"];
                        drData["DatumUct"] = drRow["DatumUct"];
                        drData["DatumZDP"] = drRow["DatumZDP"];
                        // Only the amount goes through the business decimal parser. The other
                        // columns are copied as objects.
                        drData["CiastkaZakl"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(drRow["CiastkaZakl"].ToString());
                        drData["Kod"] = drRow["Kod"];
                        drData["KodDPH"] = drRow["KodDPH"];
                        drData["TransType"] = drRow["TransType"];
                        callaza_a_dsZoznamDokladov.Tables["Riadky"].Rows.Add(drData);
                        callaza_a_dsZoznamDokladov.Tables["Riadky"].Rows[i].SetParentRow(callaza_a_dsZoznamDokladov.Tables["ZoznamDokladov"].Rows[0]);
                        i = i + 1;
                    }
                }
                else
                {
                    // A placeholder child row lets the report print its header even when the
                    // procedure returns no rows.
                    drData = callaza_a_dsZoznamDokladov.Tables["Riadky"].NewRow();
                    drData["ICDPH"] = System.DBNull.Value;
                    callaza_a_dsZoznamDokladov.Tables["Riadky"].Rows.Add(drData);
                    callaza_a_dsZoznamDokladov.Tables["Riadky"].Rows[0].SetParentRow(callaza_a_dsZoznamDokladov.Tables["ZoznamDokladov"].Rows[0]);
                }

                // Each Popisy column takes the U_CALLAZA_OBS text of label rows whose
                // U_CALLAZA_ITM equals the column name. With several matches the last wins, and
                // with none the column stays null.
                if(callaza_a_dtPopisy.Rows.Count > 0)
                {
                    drData = callaza_a_dsZoznamDokladov.Tables["Popisy"].NewRow();
                    foreach (DataColumn dcTMP in callaza_a_dsZoznamDokladov.Tables["Popisy"].Columns)
                    {
                        foreach (DataRow drRow in callaza_a_dtPopisy.Select("U_CALLAZA_ITM='" + dcTMP.ColumnName + "'"))
                        {
                            drData[dcTMP.ColumnName] = drRow["U_CALLAZA_OBS"].ToString();
                        }
                    }
                    callaza_a_dsZoznamDokladov.Tables["Popisy"].Rows.Add(drData);
                    callaza_a_dsZoznamDokladov.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsZoznamDokladov.Tables["ZoznamDokladov"].Rows[0]);
                }
            }
            catch(Exception e)
            {
                throw e;
            }
            return callaza_a_dsZoznamDokladov;
        }
        /// <summary>
        /// Runs on the report thread. Any exception is caught and shown as a message box with the
        /// class and method name, because an unhandled exception on a thread would end the process.
        /// </summary>
        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                CALLAZA_ReportView  clsReportView   = new CALLAZA_ReportView(callaza_i_clsBusiness.CALLAZA_p_AddOn);
                // Uses the report name and DataSet that the print method stored just before
                // starting the thread.
                clsReportView.CALLAZA_m_ShowReport(callaza_i_sNameRpt, "", null, callaza_i_dsData, false);
            }
            catch (Exception e)
            {
                callaza_i_clsBusiness.CALLAZA_p_SboApplication.MessageBox(callaza_i_clsClassName + ".CALLAZA_m_ThreadTlac: " + e.Message,1,"","","");
            }
        }
	}
}
