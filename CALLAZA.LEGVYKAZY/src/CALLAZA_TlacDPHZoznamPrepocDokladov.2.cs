/*
 * Fetches rows from a stored procedure and prints them as a report with a company header and a
 * caption row. Setters configure the instance, then the main method converts the period dates and
 * gathers company info. It builds positional procedure parameters, picks the procedure name from
 * the state code and fills a DataSet loaded from an XSD schema. The report is then shown on a
 * separate STA thread. The DataSet and report name pass to that thread through fields, so they
 * must be set before it starts, and a call with an empty start date does nothing.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using System.Threading;

using CALLAZA.Base;

namespace CALLAZA.LEGVYKAZY
{
    public class CALLAZA_TlacDPHZoznamPrepocDokladov
    {
        #region Data member
        /// <summary>
        /// Supplies the add-on context, SQL helpers, date conversion and user lookup that every
        /// step below relies on.
        /// </summary>
        private CALLAZA_Bussiness callaza_i_clsBusiness;
        /// <summary>
        /// Once non-empty it is never replaced by a later argument. It is sent as the last base
        /// procedure parameter unless it is dph2005sk_1 or dph2007sk_1, and it is written to the
        /// header column Sablona.
        /// </summary>
        private string callaza_i_sTemplateDPH = "";
        /// <summary>
        /// A non-empty value adds extra procedure parameters. The values "CZ", "PL" and "SK" each
        /// select a fixed procedure name, and any other value keeps the template-based name.
        /// </summary>
        private string callaza_i_sStatSablony = "";
        private string callaza_i_sCasovaZnacka = "";
        private string callaza_i_sAkcia2 = "";
        private string callaza_i_clsClassName = "CALLAZA_TlacDPHZoznamPrepocDokladov";
        /// <summary>
        /// Set just before the print thread starts, and read by CALLAZA_m_ThreadTlac.
        /// </summary>
        private string callaza_i_sNameRpt = "";
        private string callaza_i_sAkcia3 = "";

        /// <summary>
        /// Null means the admin PrintingHeader value is used. An empty string is not null, so it
        /// overrides that value with empty text.
        /// </summary>
        private string callaza_i_sNazovFirmy = null;
        /// <summary>
        /// Null keeps the admin Address value. Any non-null value, even empty, replaces it without
        /// the line-break rewriting applied to the admin value.
        /// </summary>
        private string callaza_i_sAdresa = null;

        private int callaza_i_iFormNumber;

        /// <summary>
        /// Handed from the main method to the print thread, and replaced by each successful call.
        /// </summary>
        private DataSet callaza_i_dsData;

        /// <summary>
        /// Loaded once in the constructor. The first successful run replaces its callaza_parameter1
        /// placeholder with the message language and stores the result back, so later runs on this
        /// instance keep that first language.
        /// </summary>
        private string callaza_i_sSelectPopisy = "";
        #endregion

        #region Properties

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsBusiness; }
        }

        public string CALLAZA_p_TemplateDPH
        {
            set { callaza_i_sTemplateDPH = value; }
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

        public string CALLAZA_p_Akcia2
        {
            set { callaza_i_sAkcia2 = value; }
        }

        public string CALLAZA_p_Akcia3
        {
            set { callaza_i_sAkcia3 = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Reads the caption query from a file whose path is the SQL source directory plus
        /// "CALLAZA_TDPHZPD" plus the configured extension.
        /// </summary>
        public CALLAZA_TlacDPHZoznamPrepocDokladov(CALLAZA_Bussiness callaza_a_clsBusiness)
        {
            callaza_i_clsBusiness = callaza_a_clsBusiness;

            string sSQLPopisy = "CALLAZA_TDPHZPD" + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension;
            this.callaza_i_sSelectPopisy = callaza_a_clsBusiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + sSQLPopisy, 1);

        }
        #endregion

        #region Methodts
        /// <summary>
        /// Calls the full overload with an empty template currency and database name. With state
        /// "CZ" that empty currency matches the local currency only if the local currency is empty
        /// too.
        /// </summary>
        public void CALLAZA_m_TlacDPHZoznamPrepocDokladov(string callaza_a_sDateFrom, string callaza_a_sDateTo, string callaza_a_sTemplateDPHNazovProc, 
            string callaza_a_sZdanObdobie, string callaza_a_sMesiac, string callaza_a_sKvartal, string callaza_a_sRok)
        {
            try
            {
                CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_a_sDateFrom, callaza_a_sDateTo, callaza_a_sTemplateDPHNazovProc, callaza_a_sZdanObdobie,
                  callaza_a_sMesiac,  callaza_a_sKvartal,  callaza_a_sRok, "", "");

            }
            catch (System.Exception e)
            {
                throw e;
            }



        }

        /// <summary>
        /// The template argument both feeds the stored template and, for states outside "CZ", "PL"
        /// and "SK", forms the procedure name. Errors from the procedure are shown in a message
        /// box, while exceptions are rethrown to the caller.
        /// </summary>
        public void CALLAZA_m_TlacDPHZoznamPrepocDokladov(string callaza_a_sDateFrom, string callaza_a_sDateTo, string callaza_a_sTemplateDPHNazovProc,
       string callaza_a_sZdanObdobie, string callaza_a_sMesiac, string callaza_a_sKvartal, string callaza_a_sRok, string callaza_a_sMenaSablony, string callaza_a_sDatabaza)
        {
            // A template set through CALLAZA_p_TemplateDPH takes priority; the procedure name
            // argument is used only when none was set, and once stored it stays for later calls on
            // this instance.
            if (callaza_i_sTemplateDPH == "")
            {
                callaza_i_sTemplateDPH = callaza_a_sTemplateDPHNazovProc;
            }

            System.Data.DataTable dtData = null;
            // Holds one row of company data that CALLAZA_m_FillDataSet copies into the header.
            System.Data.DataTable dtInfoOFirme = new System.Data.DataTable();
            System.Data.DataTable dtPopisy = null;
            string sDateFromSql = "";
            string sDateToSql = "";

            try
            {
                // An empty start date skips all work, with no message and no report. The end date
                // is not checked.
                if (callaza_a_sDateFrom != "")
                {
                    // An empty separator is used for the procedure parameters, while the header
                    // row later converts the same dates with "/".
                    sDateFromSql = callaza_i_clsBusiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "", callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    sDateToSql = callaza_i_clsBusiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "", callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);


                    RPTs.CALLAZA_ReportPDF clsReportPDF = new RPTs.CALLAZA_ReportPDF(CALLAZA_p_Bussiness);
                    string sCompanyName = "";
                    string sCompanyAddr = "";
                    string sTotalsAccuracy = "";
                    // Each admin value is returned through the ref argument and stays empty if
                    // nothing is written.
                    this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref sCompanyName);
                    this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref sCompanyAddr);
                    this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref sTotalsAccuracy);


                    dtInfoOFirme.Columns.Add("CompnyName", typeof(System.String));
                    dtInfoOFirme.Columns.Add("CompnyAddr", typeof(System.String));
                    dtInfoOFirme.Columns.Add("TotalsAccuracy", typeof(System.String));
                    DataRow drInfoFirme = dtInfoOFirme.NewRow();
                    drInfoFirme["CompnyName"] = sCompanyName;
                    drInfoFirme["CompnyAddr"] = sCompanyAddr;
                    drInfoFirme["TotalsAccuracy"] = sTotalsAccuracy;
                    dtInfoOFirme.Rows.Add(drInfoFirme);


                    StoredProcs.CALLAZA_StoredProc spDataNaTlac = new CALLAZA.Base.StoredProcs.CALLAZA_StoredProc(callaza_i_clsBusiness.CALLAZA_p_AddOn, callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                    // Parameters are positional, so the order and count of additions must match
                    // the parameter list of whichever procedure is called.
                    ArrayList arrParams = new ArrayList();

                    arrParams.Add(sDateFromSql);
                    arrParams.Add(sDateToSql);
                    arrParams.Add(callaza_a_sZdanObdobie);
                    arrParams.Add(callaza_a_sMesiac);
                    arrParams.Add(callaza_a_sKvartal);
                    arrParams.Add(callaza_a_sRok);

                    // With a state code, five fixed values are added (the fourth is "2"), plus one
                    // leading empty value for the five listed template names. For example,
                    // "dph2009sk_1" with a state code adds six values, and "dph2011sk_1" adds
                    // five.
                    if (callaza_i_sStatSablony != "")
                    {
                        if (callaza_a_sTemplateDPHNazovProc == "dph2005sk_1" || callaza_a_sTemplateDPHNazovProc == "dph2007sk_1" || callaza_a_sTemplateDPHNazovProc == "dph2009sk_1" || callaza_a_sTemplateDPHNazovProc == "dph2009sk_2" || callaza_a_sTemplateDPHNazovProc == "dph2010sk_1")
                        {
                            arrParams.Add("");
                        }

                        arrParams.Add("");
                        arrParams.Add("");
                        arrParams.Add("2");
                        arrParams.Add("");
                        arrParams.Add("");
                    }

                    // This tests the stored template, while the check above tests the argument.
                    // The two can differ when CALLAZA_p_TemplateDPH was set beforehand.
                    if (callaza_i_sTemplateDPH != "dph2005sk_1" && callaza_i_sTemplateDPH != "dph2007sk_1")
                    {
                        arrParams.Add(callaza_i_sTemplateDPH);
                    }

                    ArrayList arrParamsR3 = new ArrayList();
                    // Clone makes a shallow copy of the list, and every further parameter is added
                    // to the copy, which is the list passed to the procedure.
                    arrParamsR3 = (ArrayList)arrParams.Clone();

                    // These four values follow the base parameters only when a state code is set,
                    // so without one the database name comes directly after them.
                    if (callaza_i_sStatSablony != "")
                    {
                        arrParamsR3.Add(""); //@iHeaderLeftMargin 
                        arrParamsR3.Add(callaza_i_sCasovaZnacka); //@sTimestamp
                        arrParamsR3.Add(callaza_i_iFormNumber); //@iFormNumber 
                        arrParamsR3.Add("6" + callaza_i_sAkcia2 + callaza_i_sAkcia3); //@sAction
                    }

                    // Always added, even when empty through the short overload.
                    arrParamsR3.Add(callaza_a_sDatabaza); //@sDatabase


                    CALLAZA.Base.StoredProcs.CALLAZA_ResultSP callaza_l_rspReport;

                    // Only the three known states add an empty @sTranslFieldId after @sDatabase.
                    // For any other state the argument gets a suffix, so "dph2010sk_1" becomes
                    // "dph2010sk_1_TlacPrepocitaneDoklady".
                    switch (callaza_i_sStatSablony)
                    {
                        case "CZ":
                            arrParamsR3.Add("");//@sTranslFieldId = ''

                            // "DPH_1" is chosen when the template currency equals the local
                            // currency, and "DPHCM_1" otherwise.
                            if (CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_a_sMenaSablony)
                            {
                                callaza_a_sTemplateDPHNazovProc = "DPH_1";
                            }
                            else
                            {
                                callaza_a_sTemplateDPHNazovProc = "DPHCM_1";
                            }
                            break;
                        case "PL":
                            arrParamsR3.Add("");//@sTranslFieldId = ''
                            callaza_a_sTemplateDPHNazovProc = "DPHPZDPF_1";
                            break;
                        case "SK":
                            arrParamsR3.Add("");//@sTranslFieldId = ''
                            callaza_a_sTemplateDPHNazovProc = "DPHGM_1";
                            break;
                        default:
                            callaza_a_sTemplateDPHNazovProc = callaza_a_sTemplateDPHNazovProc + "_TlacPrepocitaneDoklady";
                            break;
                    }

                    // Asks the procedure wrapper to return its result table as XML.
                    spDataNaTlac.CALLAZA_p_GetDataTableAsXML = true;
                    // The name is "sp_" plus the namespace prefix, the add-on code, "_" and the
                    // chosen name. For example, state "SK" gives "sp_" + prefix + code +
                    // "_DPHGM_1".
                    callaza_l_rspReport = spDataNaTlac.CALLAZA_m_RunSP("sp_" + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace +
                        callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateDPHNazovProc, arrParamsR3, false);

                    // On error, only the message box below is shown and neither the DataSet nor
                    // the report name changes.
                    if (!callaza_l_rspReport.CALLAZA_p_IsError)
                    { 
                        callaza_i_sSelectPopisy = callaza_i_sSelectPopisy.Replace("callaza_parameter1", CALLAZA.Base.CALLAZA_Lang.CALLAZA_p_MessagesLng);
                        dtPopisy = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectPopisy);

                        dtData = callaza_l_rspReport.CALLAZA_p_ResultTable;


                        // Creates an empty DataSet from the schema file, which defines the
                        // DPHZoznamDokladov, Riadky and Popisy tables.
                        callaza_i_dsData = clsReportPDF.CALLAZA_m_CreateDataSetFromXSDSchema(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_DPHZoznamPrepocDokladov" + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                        callaza_i_dsData = CALLAZA_m_FillDataSet(callaza_i_dsData, dtInfoOFirme, dtData,
                            callaza_a_sDateFrom, callaza_a_sDateTo, callaza_i_sTemplateDPH,
                                callaza_a_sMenaSablony, ref dtPopisy, callaza_a_sDatabaza);

                        // A non-empty Akcia3 selects a report variant named with an "_" suffix,
                        // e.g. Akcia3 "X" gives "CALLAZA_DPHZoznamPrepocDokladov_X".
                        callaza_i_sNameRpt = "CALLAZA_DPHZoznamPrepocDokladov" + (callaza_i_sAkcia3 != "" ? "_" + callaza_i_sAkcia3 : "");

                        // The report runs on its own thread with a single-threaded apartment, as
                        // Windows Forms UI requires. This method returns without waiting for it.
                        Thread thTlac = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));

                        thTlac.SetApartmentState(ApartmentState.STA);
                        thTlac.Start();

                    }
                    else
                    {
                        this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rspReport.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Adds one header row, child line rows and at most one caption row to the given DataSet,
        /// then returns that same DataSet. Each line and caption row is linked to header row 0.
        /// </summary>
        private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsDPHZoznamDokladov, DataTable callaza_a_dtInfoOFirme, DataTable callaza_a_dtDPHZoznamDokladov,
            string callaza_a_sDateFrom, string callaza_a_sDateTo, string callaza_a_sTemplateDPH, string callaza_a_sMenaSablony, ref DataTable callaza_a_dtPopisy, string callaza_a_sDatabaza)
        {
            DataRow drNewDPHZoznamDokladov = null;
            try
            {
                drNewDPHZoznamDokladov = callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].NewRow();

                // The table built by the main method always has one row, so the else branch
                // applies only to an empty table from another caller.
                if (callaza_a_dtInfoOFirme.Rows.Count != 0)
                {
                    drNewDPHZoznamDokladov["UctoJedn"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyName"];
                    // Carriage returns become ", ", so the address "Street 1\rCity" prints as
                    // "Street 1, City".
                    drNewDPHZoznamDokladov["Sidlo"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyAddr"].ToString().Replace("\r", ", ");


                    if (callaza_i_sNazovFirmy != null)
                    {
                        drNewDPHZoznamDokladov["UctoJedn"] = callaza_i_sNazovFirmy;
                    }

                    if (callaza_i_sAdresa != null)
                    {
                        drNewDPHZoznamDokladov["Sidlo"] = callaza_i_sAdresa;
                    }

                    // int.Parse throws when TotalsAccuracy is empty or not an integer, and the
                    // exception propagates to the caller.
                    drNewDPHZoznamDokladov["SumDec"] = int.Parse(callaza_a_dtInfoOFirme.Rows[0]["TotalsAccuracy"].ToString());
                }
                else
                {
                    drNewDPHZoznamDokladov["UctoJedn"] = DBNull.Value;
                    drNewDPHZoznamDokladov["Sidlo"] = DBNull.Value;
                    drNewDPHZoznamDokladov["SumDec"] = 0;
                }

                drNewDPHZoznamDokladov["Sablona"] = callaza_a_sTemplateDPH;

                // An empty currency leaves Mena unset in the row.
                if (callaza_a_sMenaSablony != "")
                {
                    drNewDPHZoznamDokladov["Mena"] = callaza_a_sMenaSablony;
                }

                // The "/" separator gives the display form of the dates stored in the header.
                drNewDPHZoznamDokladov["DateYearFrom"] = callaza_i_clsBusiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "/", callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                drNewDPHZoznamDokladov["DateYearTo"] = callaza_i_clsBusiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "/", callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                // Looks up the current company user's record through CALLAZA_m_GetOUSR.
                drNewDPHZoznamDokladov["User"] = callaza_i_clsBusiness.CALLAZA_m_GetOUSR(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
                drNewDPHZoznamDokladov["Akcia2"] = callaza_i_sAkcia2;
                drNewDPHZoznamDokladov["Databaza"] = callaza_a_sDatabaza;
                callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows.Add(drNewDPHZoznamDokladov);

                if (callaza_a_dtDPHZoznamDokladov.Rows.Count != 0)
                {
                    int cnt = 0;
                    foreach (DataRow dr in callaza_a_dtDPHZoznamDokladov.Rows)
                    {
                        // Rows flagged "2" in PriznakRiadku0 are left out of the report.
                        if (dr["PriznakRiadku0"].ToString() != "2")
                        {
                            drNewDPHZoznamDokladov = callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].NewRow();

                            drNewDPHZoznamDokladov["PriznakRiadku1"] = dr["PriznakRiadku1"];
                            drNewDPHZoznamDokladov["KodDPH"] = dr["KodDPH"];
                            // Amount and rate columns pass through CALLAZA_m_ParseDecimal on their
                            // text, while the other columns are copied as returned.
                            drNewDPHZoznamDokladov["SadzbaDPH"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(dr["SadzbaDPH"].ToString());
                            drNewDPHZoznamDokladov["CisDokl"] = dr["CisDokl"];
                            drNewDPHZoznamDokladov["DatumUct"] = dr["DatumUct"];
                            drNewDPHZoznamDokladov["DatumZDP"] = dr["DatumZDP"];
                            drNewDPHZoznamDokladov["SamoZdanenie"] = dr["SamoZdanenie"];

                            drNewDPHZoznamDokladov["CiastkaZaklUct"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(dr["CiastkaZaklUct"].ToString());
                            drNewDPHZoznamDokladov["CiastkaDaneUct"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(dr["CiastkaDaneUct"].ToString());
                            drNewDPHZoznamDokladov["CiastkaZaklZDP"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(dr["CiastkaZaklZDP"].ToString());
                            drNewDPHZoznamDokladov["CiastkaDaneZDP"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(dr["CiastkaDaneZDP"].ToString());
                            drNewDPHZoznamDokladov["CiastkaZaklRozdiel"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(dr["CiastkaZaklRozdiel"].ToString());
                            drNewDPHZoznamDokladov["CiastkaDaneRozdiel"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(dr["CiastkaDaneRozdiel"].ToString());

                            drNewDPHZoznamDokladov["U_CALLAZA_ZD"] = dr["U_CALLAZA_ZD"];
                            drNewDPHZoznamDokladov["U_CALLAZA_DAN"] = dr["U_CALLAZA_DAN"];
                            // U_CALLAZA_ZD2 is copied only when the procedure returns it, since
                            // not every template's result has that column.
                            if (dr.Table.Columns.Contains("U_CALLAZA_ZD2"))
                            {
                                drNewDPHZoznamDokladov["U_CALLAZA_ZD2"] = dr["U_CALLAZA_ZD2"];
                            }
                            // Unlike U_CALLAZA_ZD2, these columns are read without a check, so a
                            // result lacking any of them throws.
                            drNewDPHZoznamDokladov["U_CALLAZA_DAN2"] = dr["U_CALLAZA_DAN2"];
                            drNewDPHZoznamDokladov["U_CALLAZA_OZD"] = dr["U_CALLAZA_OZD"];
                            drNewDPHZoznamDokladov["U_CALLAZA_ODAN"] = dr["U_CALLAZA_ODAN"];
                            drNewDPHZoznamDokladov["U_CALLAZA_ODN2"] = dr["U_CALLAZA_ODN2"];
                            drNewDPHZoznamDokladov["U_CALLAZA_KP"] = dr["U_CALLAZA_KP"];
                            callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows.Add(drNewDPHZoznamDokladov);
                            // cnt counts only added rows, and Riadky starts empty from the schema,
                            // so Rows[cnt] is the row just added.
                            callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows[cnt].SetParentRow(callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows[0]);
                            cnt++;
                        }
                    }
                }
                else
                {
                    // An empty result still gets one line row with a null KodDPH linked to the
                    // header.
                    drNewDPHZoznamDokladov = callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].NewRow();
                    drNewDPHZoznamDokladov["KodDPH"] = DBNull.Value;
                    callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows.Add(drNewDPHZoznamDokladov);
                    callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows[0].SetParentRow(callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows[0]);
                }

                // Each caption column is filled from the rows whose U_CALLAZA_ITM equals the
                // column name; with several matches the last one wins, and with none the column
                // stays empty.
                if (callaza_a_dtPopisy.Rows.Count > 0)
                {
                    drNewDPHZoznamDokladov = callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].NewRow();

                    foreach (DataColumn dtColumn in callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].Columns)
                    {
                        // Column names are placed inside single quotes in the filter expression.
                        DataRow[] drPopisy = callaza_a_dtPopisy.Select("U_CALLAZA_ITM='" + dtColumn.ColumnName + "'");
                        foreach (DataRow dtPopisy in drPopisy)
                        {
                            drNewDPHZoznamDokladov[dtColumn.ColumnName] = dtPopisy["U_CALLAZA_OBS"].ToString();
                        }
                    }

                    callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].Rows.Add(drNewDPHZoznamDokladov);
                    // The caption row is the only Popisy row, so index 0 is the row just added.
                    callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows[0]);

                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return callaza_a_dsDPHZoznamDokladov;
        }

        /// <summary>
        /// Runs on the print thread and reads the report name and DataSet set before the thread
        /// started.
        /// </summary>
        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                RPTs.CALLAZA_ReportView clsView = new RPTs.CALLAZA_ReportView(callaza_i_clsBusiness.CALLAZA_p_AddOn);
                // Shows the named report bound to the filled DataSet.
                clsView.CALLAZA_m_ShowReport(callaza_i_sNameRpt, "", null, callaza_i_dsData, false);

            }
            catch (Exception e)
            {
                // Exceptions are shown in a message box prefixed with the class and method name
                // instead of escaping the thread, where .NET would end the process.
                this.callaza_i_clsBusiness.CALLAZA_p_SboApplication.MessageBox(callaza_i_clsClassName + ".CALLAZA_m_ThreadTlac: " + e.Message, 1, "", "", "");
            }
        }
        #endregion
    }
}
