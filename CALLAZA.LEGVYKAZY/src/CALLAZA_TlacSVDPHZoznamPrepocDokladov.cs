/*
 * Builds and shows a report listing documents for a date range. The constructor loads a caption
 * select from an XML source file, and the write-only properties supply template, company and
 * currency values that the next print uses. CALLAZA_m_TlacZoznamPrepocDokladov runs a stored
 * procedure. Its name and parameter list depend on whether a template state is set. The method
 * then fills an XSD-based DataSet through CALLAZA_m_FillDataSet and starts an STA thread running
 * CALLAZA_m_ThreadTlac. That thread reads the DataSet and report name from instance fields, so
 * both fields are written before the thread starts.
 */
namespace CALLAZA.LEGVYKAZY
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Threading;
    using CALLAZA.Base;
    using CALLAZA.Base.StoredProcs;

    public partial class CALLAZA_TlacSVDPHZoznamPrepocDokladov
    {
        /// <summary>
        /// Source of the add-on settings, admin data, SQL results, date and decimal conversion, and
        /// the application message box used by every method here.
        /// </summary>
        private CALLAZA_Bussiness callaza_i_clsBusiness;
        private string callaza_i_sErrMsg;
        /// <summary>
        /// Sent to the stored procedure in template mode and always written to the report's Sablona
        /// column; it stays empty unless CALLAZA_p_Template is set.
        /// </summary>
        private string callaza_i_sTemplate;
        private string callaza_i_sNazovFirmy;
        private string callaza_i_sAdresa;
        /// <summary>
        /// A non-empty value switches the print method to template mode: the extended parameter
        /// list and a procedure chosen by currency, instead of the caller's procedure name plus
        /// "_TlacDoklady".
        /// </summary>
        private string callaza_i_sStatSablony;
        /// <summary>
        /// Stays 0 when CALLAZA_p_FormNumber is never set; it is sent to the procedure only in
        /// template mode.
        /// </summary>
        private int callaza_i_iFormNumber;
        private string callaza_i_sCasovaZnacka;
        /// <summary>
        /// Compared with the local currency to choose between the two template procedures, and
        /// written to the Mena column only when not empty.
        /// </summary>
        private string callaza_i_sMenaSablony;

        private string callaza_i_clsClassName;
        /// <summary>
        /// Written by the print method just before the thread starts and read by
        /// CALLAZA_m_ThreadTlac together with callaza_i_dsData.
        /// </summary>
        private string callaza_i_sNameRpt;
        private DataSet callaza_i_dsData;

        /// <summary>
        /// After the first successful print, the placeholder in this select has already been
        /// replaced in place, so later prints on the same instance reuse the language substituted
        /// then.
        /// </summary>
        private string callaza_i_sSelectPopisySVDPH;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="callaza_a_clsBusiness"></param>
        public CALLAZA_TlacSVDPHZoznamPrepocDokladov(CALLAZA_Bussiness callaza_a_clsBusiness)
        {
            this.callaza_i_sErrMsg = string.Empty;
            this.callaza_i_sTemplate = "";
            this.callaza_i_sStatSablony = "";
            this.callaza_i_sCasovaZnacka = "";
            this.callaza_i_sMenaSablony = "";

            // Used as the prefix of messages the report thread shows, so a failure there names
            // this class.
            this.callaza_i_clsClassName = "CALLAZA_TlacSVDPHZoznamPrepocDokladov";
            this.callaza_i_sNameRpt = "";

            this.callaza_i_sSelectPopisySVDPH = "";

            // Must be assigned before the path below is built, because that expression reads the
            // add-on through CALLAZA_p_Bussiness, which returns this field.
            this.callaza_i_clsBusiness = callaza_a_clsBusiness;

            // nacitanie SQL pre popisy SVDPH
            string lv_sSourceSelectPath = this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_TDPHZPD" + this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension;
            // The caption select is read once per instance, from entry 2 of the XML file. Its
            // "callaza_parameter1" placeholder is filled with the message language just before
            // use.
            this.callaza_i_sSelectPopisySVDPH = callaza_a_clsBusiness.CALLAZA_m_GetSelectFromXml(lv_sSourceSelectPath, 2);

        }

        #region properties
        /// <summary>
        /// The only readable property; the others just store values that take effect on the next
        /// call of the print method.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsBusiness; }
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
        #endregion

        #region source code

        /// <summary>
        /// Tlac ZoznamPrepocDokladov
        /// </summary>
        /// <param name="callaza_a_sDateFrom"></param>
        /// <param name="callaza_a_sDateTo"></param>
        /// <param name="callaza_a_sTemplateNazovProc"></param>
        /// <param name="callaza_a_sTypVystupu"></param>
        /// <param name="callaza_a_sDatabaza"></param>
        public void CALLAZA_m_TlacZoznamPrepocDokladov(string callaza_a_sDateFrom
                                                  , string callaza_a_sDateTo
                                                  , string callaza_a_sTemplateNazovProc
                                                  , string callaza_a_sTypVystupu
                                                  , string callaza_a_sDatabaza
                                                  )
        {
            DataTable dtZoznamDokladov = null;
            DataTable dtInfoOFirme = new DataTable();
            DataTable dtPopisy = null;
            CALLAZA_ReportPDF clsReportDefDoc;
            string lv_sDateSqlFrom = "";
            string lv_sDateSqlTo = "";

            try
            {
                // An empty start date skips the whole body, so the call returns without running
                // the procedure or showing a message; the end date is not checked on its own.
                if (callaza_a_sDateFrom != "")
                {
                    // These dates use an empty separator for the procedure parameters, while
                    // CALLAZA_m_FillDataSet converts the same inputs again with "/" for display.
                    lv_sDateSqlFrom = this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "", this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    lv_sDateSqlTo = this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "", this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                    // vytvorenie spravy s udajmi o firme
                    clsReportDefDoc = new CALLAZA_ReportPDF(this.CALLAZA_p_Bussiness);
                    string sPrintingHeader = "";
                    string sAddress = "";
                    string sTotalsAccuracy = "";

                    // nacitanie hlavicky pre tlace
                    this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref sPrintingHeader);
                    // ulozina adresa spolocnosti (sidlo)
                    this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref sAddress);
                    // nacita sa accuracy na sumy
                    this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref sTotalsAccuracy);

                    // A one-row table with header, address and totals accuracy;
                    // CALLAZA_m_FillDataSet reads it by these exact column names.
                    dtInfoOFirme.Columns.Add("CompnyName", typeof(System.String));
                    dtInfoOFirme.Columns.Add("CompnyAddr", typeof(System.String));
                    dtInfoOFirme.Columns.Add("TotalsAccuracy", typeof(System.String));

                    DataRow row = dtInfoOFirme.NewRow();
                    row["CompnyName"] = sPrintingHeader;
                    row["CompnyAddr"] = sAddress;
                    row["TotalsAccuracy"] = sTotalsAccuracy;
                    dtInfoOFirme.Rows.Add(row);

                    // vyvolanie procedury na najdenie zoznamu dokladov
                    CALLAZA_StoredProc clsStoredProc = new CALLAZA_StoredProc(this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn, this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                    // The procedure takes parameters by position. Without a template state the
                    // list is date from, date to and database, 3 values. In template mode nine
                    // values follow the dates, then the database, then two empty strings, 14
                    // values.
                    ArrayList alParameters = new ArrayList();
                    alParameters.Add(lv_sDateSqlFrom);
                    alParameters.Add(lv_sDateSqlTo);

                    if (this.callaza_i_sStatSablony != "")
                    {
                        alParameters.Add("");
                        alParameters.Add("");
                        alParameters.Add("");
                        alParameters.Add("");
                        alParameters.Add(this.callaza_i_sTemplate);
                        alParameters.Add("");
                        alParameters.Add(this.callaza_i_sCasovaZnacka);
                        alParameters.Add(this.callaza_i_iFormNumber);
                        alParameters.Add("6");                       // Hladam vstupne faktury
                    }
                    alParameters.Add(callaza_a_sDatabaza);

                    if (this.callaza_i_sStatSablony != "")
                    {
                        // Template mode ignores the procedure name passed in: a template currency
                        // equal to the local currency selects "SVDPH_1", and any other value
                        // selects "SVDPHCM_1".
                        if (this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == this.callaza_i_sMenaSablony)
                        {
                            callaza_a_sTemplateNazovProc = "SVDPH_1";
                        }
                        else 
                        {
                            callaza_a_sTemplateNazovProc = "SVDPHCM_1";
                        }
                        alParameters.Add("");
                        alParameters.Add(""); 
                    }
                    else
                    {
                        // Without a template state the caller's name gets a suffix, so "XYZ"
                        // becomes "XYZ_TlacDoklady".
                        callaza_a_sTemplateNazovProc = callaza_a_sTemplateNazovProc + "_TlacDoklady";
                    }                  

                    clsStoredProc.CALLAZA_p_GetDataTableAsXML = true;
                    
                    // The full name joins "sp_", the namespace prefix, the add-on code, "_" and
                    // the chosen procedure, so prefix "P", code "C" and "SVDPH_1" give
                    // "sp_PC_SVDPH_1".
                    CALLAZA_ResultSP clsResults = clsStoredProc.CALLAZA_m_RunSP("sp_" + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateNazovProc, alParameters, false);

                    // On failure only the procedure's error text is shown; no captions are loaded
                    // and no report thread starts.
                    if (!clsResults.CALLAZA_p_IsError)
                    {
                        // nahradi sa parameter1 za jazyk dokladu
                        this.callaza_i_sSelectPopisySVDPH = this.callaza_i_sSelectPopisySVDPH.Replace("callaza_parameter1", CALLAZA.Base.CALLAZA_Lang.CALLAZA_p_MessagesLng);
                        // Captions are loaded only after the procedure succeeds, and the table is
                        // passed on by ref to fill Popisy.
                        dtPopisy = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectPopisySVDPH);
                        dtZoznamDokladov = clsResults.CALLAZA_p_ResultTable;
                        // The DataSet structure comes from the schema file, so every table and
                        // column name used in CALLAZA_m_FillDataSet has to exist there.
                        callaza_i_dsData = clsReportDefDoc.CALLAZA_m_CreateDataSetFromXSDSchema(this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_SVDPHZoznamPrepocDokladov" + this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                        callaza_i_dsData = this.CALLAZA_m_FillDataSet(callaza_i_dsData, dtInfoOFirme, dtZoznamDokladov, callaza_a_sDateFrom, callaza_a_sDateTo, callaza_i_sTemplate, ref dtPopisy, callaza_a_sDatabaza);
                        // The output type selects the report: "PDF" gives
                        // "CALLAZA_SVDPHZoznamPrepocDokladov_PDF", and an empty type gives the
                        // base name.
                        callaza_i_sNameRpt = "CALLAZA_SVDPHZoznamPrepocDokladov" + ((callaza_a_sTypVystupu != "") ? "_" + callaza_a_sTypVystupu : "");                              

                        // vyvolanie thredu na zobrazenie reportu
                        Thread callaza_l_threadFileDialog = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
                        // The apartment state has to be set before Start, because
                        // SetApartmentState cannot change it once the thread is running.
                        callaza_l_threadFileDialog.SetApartmentState(ApartmentState.STA);
                        // The method returns without waiting, so the report opens after this call
                        // has finished and any error in it is reported by the thread itself.
                        callaza_l_threadFileDialog.Start();
                    }
                    else
                    {
                        this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsResults.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }


        /// <summary>
        /// Fyllenie datasetu zoznamu dokladov
        /// </summary>
        /// <param name="callaza_a_dsZoznamDokladov"></param>
        /// <param name="callaza_a_dtInfoOFirme"></param>
        /// <param name="callaza_a_dtZoznamDokladov"></param>
        /// <param name="callaza_a_sDateFrom"></param>
        /// <param name="callaza_a_sDateTo"></param>
        /// <param name="callaza_a_sTemplate"></param>
        /// <param name="callaza_a_dtPopisy"></param>
        /// <param name="callaza_a_sDatabaza"></param>
        /// <returns></returns>
        private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsZoznamDokladov
                                        , DataTable callaza_a_dtInfoOFirme
                                        , DataTable callaza_a_dtZoznamDokladov
                                        , string callaza_a_sDateFrom
                                        , string callaza_a_sDateTo
                                        , string callaza_a_sTemplate
                                        , ref DataTable callaza_a_dtPopisy
                                        , string callaza_a_sDatabaza
                                        )
        {
            DataRow callaza_l_drNewRow = null;

            try
            {
                // fill DataSet the diakmy
                callaza_l_drNewRow = callaza_a_dsZoznamDokladov.Tables["ZoznamDokladov"].NewRow();

                if (callaza_a_dtInfoOFirme.Rows.Count != 0)
                {
                    callaza_l_drNewRow["UctoJedn"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyName"];
                    // Carriage returns in the stored address become ", ", so "Street 1\rCity"
                    // prints as "Street 1, City".
                    callaza_l_drNewRow["Sidlo"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyAddr"].ToString().Replace("\r", ", ");
                    // Values set through CALLAZA_p_NazovFirmy and CALLAZA_p_Adresa override the
                    // admin data whenever they are not null, even when they are empty.
                    if (callaza_i_sNazovFirmy != null) 
                    {
                        callaza_l_drNewRow["UctoJedn"] = callaza_i_sNazovFirmy;
                    }
                    if (callaza_i_sAdresa != null)
                    {
                        callaza_l_drNewRow["Sidlo"] = callaza_i_sAdresa;
                    }
                    // int.Parse needs TotalsAccuracy to hold integer text such as "2"; an empty or
                    // non-numeric value throws, and the exception propagates out of the print
                    // method.
                    callaza_l_drNewRow["SumDec"] = int.Parse(callaza_a_dtInfoOFirme.Rows[0]["TotalsAccuracy"].ToString());
                }
                else
                {
                    // Without a company row the name and address stay null and SumDec is 0.
                    callaza_l_drNewRow["UctoJedn"] = DBNull.Value;
                    callaza_l_drNewRow["Sidlo"] = DBNull.Value;
                    callaza_l_drNewRow["SumDec"] = 0;
                }

                callaza_l_drNewRow["Sablona"] = callaza_a_sTemplate;
                // Mena stays unset when no template currency was supplied.
                if (callaza_i_sMenaSablony != "")
                {
                    callaza_l_drNewRow["Mena"] = callaza_i_sMenaSablony;
                }

                // Display dates use "/" as separator, unlike the values built for the procedure.
                callaza_l_drNewRow["DateYearFrom"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "/", this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                callaza_l_drNewRow["DateYearTo"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "/", this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                callaza_l_drNewRow["User"] = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOUSR(this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
                callaza_l_drNewRow["Databaza"] = callaza_a_sDatabaza;

                callaza_a_dsZoznamDokladov.Tables["ZoznamDokladov"].Rows.Add(callaza_l_drNewRow);

                // fill DataSet the riadcami
                if (callaza_a_dtZoznamDokladov.Rows.Count != 0)
                {
                    // Counts the rows added in this loop; it equals each new row's index only
                    // while Riadky held no rows before the loop.
                    int callaza_l_iRow = 0;
                    foreach (DataRow callaza_l_drRow in callaza_a_dtZoznamDokladov.Rows)
                    {
                        callaza_l_drNewRow = callaza_a_dsZoznamDokladov.Tables["Riadky"].NewRow();

                        callaza_l_drNewRow["ICDPH"] = callaza_l_drRow["ICDPH"];
                        callaza_l_drNewRow["CisDokl"] = callaza_l_drRow["CisDokl"];
                        callaza_l_drNewRow["DatumUct"] = callaza_l_drRow["DatumUct"];
                        callaza_l_drNewRow["DatumZDP"] = callaza_l_drRow["DatumZDP"];
                        // Amounts are turned into text and parsed through the business decimal
                        // parser before they are stored.
                        callaza_l_drNewRow["CiastkaZaklUct"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["CiastkaZaklUct"].ToString());
                        callaza_l_drNewRow["CiastkaZaklZDP"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["CiastkaZaklZDP"].ToString());
                        callaza_l_drNewRow["CiastkaZaklRozdiel"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["CiastkaZaklRozdiel"].ToString());
                        callaza_l_drNewRow["Kod"] = callaza_l_drRow["Kod"];
                        callaza_l_drNewRow["KodDPH"] = callaza_l_drRow["KodDPH"];

                        callaza_a_dsZoznamDokladov.Tables["Riadky"].Rows.Add(callaza_l_drNewRow);

                        //relation parent x child
                        callaza_a_dsZoznamDokladov.Tables["Riadky"].Rows[callaza_l_iRow].SetParentRow(callaza_a_dsZoznamDokladov.Tables["ZoznamDokladov"].Rows[0]);

                        callaza_l_iRow += 1;
                    }
                }
                else
                {
                    // With no documents, one row with a null ICDPH is still added and linked to
                    // the header, so Riadky never ends up empty.
                    callaza_l_drNewRow = callaza_a_dsZoznamDokladov.Tables["Riadky"].NewRow();

                    callaza_l_drNewRow["ICDPH"] = DBNull.Value;

                    callaza_a_dsZoznamDokladov.Tables["Riadky"].Rows.Add(callaza_l_drNewRow);

                    //relation parent x child
                    callaza_a_dsZoznamDokladov.Tables["Riadky"].Rows[0].SetParentRow(callaza_a_dsZoznamDokladov.Tables["ZoznamDokladov"].Rows[0]);
                }

                // Fill DataSet the popismi
                if (callaza_a_dtPopisy.Rows.Count > 0)
                {
                    callaza_l_drNewRow = callaza_a_dsZoznamDokladov.Tables["Popisy"].NewRow();

                    foreach (DataColumn callaza_l_dcColumn in callaza_a_dsZoznamDokladov.Tables["Popisy"].Columns)
                    {
                        // Each Popisy column takes the caption whose U_CALLAZA_ITM equals the
                        // column name. With duplicates the last match wins, and columns without a
                        // match stay null.
                        foreach (DataRow callaza_l_drRow in callaza_a_dtPopisy.Select("U_CALLAZA_ITM='" + callaza_l_dcColumn.ColumnName + "'"))
                        {
                            callaza_l_drNewRow[callaza_l_dcColumn.ColumnName] = callaza_l_drRow["U_CALLAZA_OBS"].ToString();
                        }
                    }

                    callaza_a_dsZoznamDokladov.Tables["Popisy"].Rows.Add(callaza_l_drNewRow);

                    //relation parent x child
                    callaza_a_dsZoznamDokladov.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsZoznamDokladov.Tables["ZoznamDokladov"].Rows[0]);
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            // Returns the same DataSet instance that was passed in, now filled.
            return callaza_a_dsZoznamDokladov;
        }


        /// <summary>
        /// Tlac reportu v threade
        /// </summary>        
        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                //  volanie reportu
                CALLAZA_ReportView rptDefDoc = new CALLAZA_ReportView(this.callaza_i_clsBusiness.CALLAZA_p_AddOn);
                rptDefDoc.CALLAZA_m_ShowReport(this.callaza_i_sNameRpt, "", null, this.callaza_i_dsData, false);
            }
            catch (Exception exc)
            {
                // Exceptions are caught here because the print method has already returned, and
                // they are shown with the class and method name as prefix.
                this.callaza_i_clsBusiness.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_clsClassName + ".CALLAZA_m_ThreadTlac: " + exc.Message, 1, "", "", "");
            }
        }

        #endregion
    }
}
