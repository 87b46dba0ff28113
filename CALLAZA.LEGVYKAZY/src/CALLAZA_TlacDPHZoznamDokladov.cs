/*
 * Prints document-list reports. Each public print method converts the SAP dates, reads the company
 * header values, runs a stored procedure whose name and positional parameter list depend on
 * instance settings, and copies the result table into a DataSet created from an XSD schema. A
 * matching fill method adds one header row, the detail rows and at most one caption row, and links
 * the children to the header. Settings are stored through write-only properties and should be set
 * before a print; they stay in place for later prints on the same instance. The finished DataSet
 * and report name are left in fields that a separate STA thread reads to show the report.
 */
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.StoredProcs;
using SAPbouiCOM;
using System;
using System.Collections;
using System.Data;
using System.Threading;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_TlacDPHZoznamDokladov
    {
        /// <summary>
        /// Template shown in the Sablona header column of all three reports. It starts empty. The
        /// main print fills it from its procedure-name argument only while it is still empty, and
        /// the KV and KH prints only read it. Those two therefore show an empty template unless a
        /// main print or CALLAZA_p_TemplateDPH has set it first.
        /// </summary>
        private string callaza_i_sTemplateDPH;
        /// <summary>
        /// Optional company name for the header. The constructor leaves it null, so by default the
        /// PrintingHeader value is used. Any non-null value, even an empty string, replaces that
        /// value in all three fill methods.
        /// </summary>
        private string callaza_i_sNazovFirmy;
        /// <summary>
        /// Optional address for the header, handled like callaza_i_sNazovFirmy. When set, it is
        /// used exactly as given, without the carriage-return-to-comma replacement that is applied
        /// to the stored address.
        /// </summary>
        private string callaza_i_sAdresa;
        /// <summary>
        /// Country of the template. In the main print, a non-empty value adds extra procedure
        /// parameters, and CZ, PL or SK select the DPH_1 or DPHCM_1 procedure. Any other value,
        /// including empty, appends _TlacDoklady to the procedure name instead. It is also copied
        /// to the StatSablony header column.
        /// </summary>
        private string callaza_i_sStatSablony;
        /// <summary>
        /// Form number passed as an integer procedure parameter; it stays 0 until set. The KV and
        /// KH prints always pass it, while the main print passes it only when
        /// callaza_i_sStatSablony is non-empty.
        /// </summary>
        private int callaza_i_iFormNumber;
        /// <summary>
        /// Timestamp text passed to the procedures under the same conditions as
        /// callaza_i_iFormNumber.
        /// </summary>
        private string callaza_i_sCasovaZnacka;
        /// <summary>
        /// Action text appended after the fixed "5" in one procedure parameter of every print, and
        /// copied to the Akcia2 header column.
        /// </summary>
        private string callaza_i_sAkcia2;
        /// <summary>
        /// Fixed class name, used only as the prefix of the viewer thread's error message.
        /// </summary>
        private string callaza_i_clsClassName;
        /// <summary>
        /// Name of the report that the viewer thread opens; each successful print overwrites it.
        /// </summary>
        private string callaza_i_sNameRpt;
        /// <summary>
        /// DataSet built by the latest successful print. It is shared with the viewer thread that
        /// the print starts and is the only data source the report receives.
        /// </summary>
        private DataSet callaza_i_dsData;
        /// <summary>
        /// Second action text. The main print appends it to the "5" + Akcia2 parameter. All three
        /// prints use it to choose the report name suffix, and only the main fill method copies it
        /// to the header.
        /// </summary>
        private string callaza_i_sAkcia3;
        /// <summary>
        /// Template value passed as the first parameter to the KV and KH procedures; the main print
        /// does not read it.
        /// </summary>
        private string callaza_i_sSablona;
        /// <summary>
        /// Report kind. Only the value "3" has an effect: the KV print then opens the report with
        /// the "d" suffix and fills the Kod2 amount columns.
        /// </summary>
        private string callaza_i_sDruhVykazu;
        /// <summary>
        /// Caption query for the main report. The first successful main print overwrites it with
        /// the language code in place of callaza_parameter1, so later runs on this instance reuse
        /// that language.
        /// </summary>
        private string callaza_i_sSelectPopisy;
        private string callaza_i_sSelectPopisyKV;
        private string callaza_i_sSelectPopisyKH;

        /// <summary>
        /// Sets the string settings to empty so the != "" tests work. It leaves
        /// callaza_i_sNazovFirmy and callaza_i_sAdresa null, so the header keeps the stored company
        /// data until those properties are set. callaza_i_iFormNumber starts at 0.
        /// </summary>
        public CALLAZA_TlacDPHZoznamDokladov(CALLAZA_Bussiness callaza_a_clsBusiness)
        {
            callaza_i_sTemplateDPH = "";
            callaza_i_sStatSablony = "";
            callaza_i_sCasovaZnacka = "";
            callaza_i_sAkcia2 = "";
            callaza_i_clsClassName = "CALLAZA_TlacDPHZoznamDokladov";
            callaza_i_sNameRpt = "";
            callaza_i_sAkcia3 = "";
            callaza_i_sSablona = "";
            callaza_i_sDruhVykazu = "";
            callaza_i_sSelectPopisy = "";
            callaza_i_sSelectPopisyKV = "";
            callaza_i_sSelectPopisyKH = "";
            // The field must be set first: the file name below reads it through
            // CALLAZA_p_Bussiness.
            callaza_i_clsBusiness = callaza_a_clsBusiness;

            // Base name of the XML file that holds the caption queries; the add-on supplies its
            // extension, and its directory is prefixed below.
            string callaza_l_sFileName = "CALLAZA_TDPHZD" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension;

            // Selects 1, 2 and 4 of the same file feed the captions of the document-list, KV and
            // KH reports. Each keeps its callaza_parameter1 placeholder until its first run.
            callaza_i_sSelectPopisy = callaza_a_clsBusiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_l_sFileName, 1);
            callaza_i_sSelectPopisyKV = callaza_a_clsBusiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_l_sFileName, 2);
            callaza_i_sSelectPopisyKH = callaza_a_clsBusiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_l_sFileName, 4);
        }

        /// <summary>
        /// Read-only access to the business object; every print and fill method reaches the
        /// company, the add-on and the helper calls through it.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsBusiness; }
        }

        /// <summary>
        /// Write-only. Setting an empty string lets the next main print take the template from its
        /// procedure-name argument again. Any other value fixes it for all later prints.
        /// </summary>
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

        /// <summary>
        /// Set this before a main print, because it changes both the parameter count and the
        /// procedure name of that print.
        /// </summary>
        public string CALLAZA_p_StatSablony
        {
            set { callaza_i_sStatSablony = value; }
        }

        public string CALLAZA_p_CasovaZnacka
        {
            set { callaza_i_sCasovaZnacka = value; }
        }

        /// <summary>
        /// Write-only; the value stays on the instance and is used by every later print.
        /// </summary>
        public int CALLAZA_p_FormNumber
        {
            set { callaza_i_iFormNumber = value; }
        }

        /// <summary>
        /// Write-only; every print appends it after "5" in one procedure parameter.
        /// </summary>
        public string Action2
        {
            set { callaza_i_sAkcia2 = value; }
        }

        /// <summary>
        /// Write-only. Every print reads it when the report name is built, so set it before the
        /// print whose report it should change.
        /// </summary>
        public string Action3
        {
            set { callaza_i_sAkcia3 = value; }
        }

        /// <summary>
        /// Used only by the KV and KH prints, as their first procedure parameter.
        /// </summary>
        public string CALLAZA_p_Sablona
        {
            set { callaza_i_sSablona = value; }
        }

        /// <summary>
        /// Only the value "3" is tested, by the KV print and its fill method.
        /// </summary>
        public string ReportKind
        {
            set { callaza_i_sDruhVykazu = value; }
        }

        /// <summary>
        /// Convenience overload that passes empty currency and database values. As a result, the
        /// header Mena column is not set and the Databaza parameter and column are empty. For CZ,
        /// PL or SK, the local currency is compared with the empty string, which selects DPHCM_1
        /// unless the local currency is itself empty.
        /// </summary>
        public void CALLAZA_m_TlacDPHZoznamDokladov(string callaza_a_sDateFrom, string callaza_a_sDateTo, string callaza_a_sTemplateDPHNazovProc, string callaza_a_sPrepocetCM, string callaza_a_sZdanObdobie, string callaza_a_sMesiac, string callaza_a_sKvartal, string callaza_a_sRok)
        {
            try
            {
                CALLAZA_m_TlacDPHZoznamDokladov(callaza_a_sDateFrom, callaza_a_sDateTo, callaza_a_sTemplateDPHNazovProc, callaza_a_sPrepocetCM,
                                            callaza_a_sZdanObdobie, callaza_a_sMesiac, callaza_a_sKvartal, callaza_a_sRok, "", "");
            }
            catch (System.Exception callaza_a_clsException)
            {
                // The same exception object is thrown on to the caller; nothing is shown to the
                // user here.
                throw callaza_a_clsException;
            }
        }//CALLAZA_m_TlacDPHZoznamDokladov

        /// <summary>
        /// Main print. When the start date is empty nothing happens: no procedure runs, no message
        /// appears and no viewer starts. Otherwise it runs the chosen procedure, fills
        /// callaza_i_dsData through CALLAZA_m_FillDataSet and starts the viewer thread.
        /// </summary>
        public void CALLAZA_m_TlacDPHZoznamDokladov(string callaza_a_sDateFrom, string callaza_a_sDateTo, string callaza_a_sTemplateDPHNazovProc, string callaza_a_sPrepocetCM, string callaza_a_sZdanObdobie, string callaza_a_sMesiac, string callaza_a_sKvartal, string callaza_a_sRok, string callaza_a_sMenaSablony, string callaza_a_sDatabaza)
        {
            // The template is taken from the procedure name only while the field is empty. After
            // the first call it stays fixed for this instance unless CALLAZA_p_TemplateDPH is set
            // again. The Sablona header column and the template parameter below both use the
            // field, not the argument.
            if (callaza_i_sTemplateDPH == "")
            {
                callaza_i_sTemplateDPH = callaza_a_sTemplateDPHNazovProc;
            }

            DataTable callaza_l_dtDPHZoznamDokladov = null;
            DataTable callaza_l_dtInfoOFirme = new DataTable();
            DataTable callaza_l_dtPopisy = null;
            CALLAZA_ReportPDF callaza_l_rReport;

            string callaza_l_sDateFrom = "";
            string callaza_l_sDateTo = "";

            try
            {
                // Only the start date is tested; the end date is converted below without its own
                // check.
                if (callaza_a_sDateFrom != "")
                {
                    //Vypocitanie datumov v DB formate
                    callaza_l_sDateFrom = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    callaza_l_sDateTo = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                    // The report object is used here only to create the empty DataSet from the
                    // schema file.
                    callaza_l_rReport = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);

                    string callaza_l_sCompnyName = "";
                    string callaza_l_sCompnyAddr = "";
                    string callaza_l_sTotalsAccuracy = "";

                    // The three admin values are returned through ref arguments into the locals
                    // declared just above.
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref callaza_l_sCompnyName);
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref callaza_l_sCompnyAddr);
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_l_sTotalsAccuracy);

                    // CALLAZA_m_FillDataSet reads this one-row table through Rows[0] by these
                    // column names, and its TotalsAccuracy text must parse as an integer there.
                    callaza_l_dtInfoOFirme.Columns.Add("CompnyName", typeof(string));
                    callaza_l_dtInfoOFirme.Columns.Add("CompnyAddr", typeof(string));
                    callaza_l_dtInfoOFirme.Columns.Add("TotalsAccuracy", typeof(string));
                    DataRow callaza_l_drInfoOFirme = callaza_l_dtInfoOFirme.NewRow();
                    callaza_l_drInfoOFirme["CompnyName"] = callaza_l_sCompnyName;
                    callaza_l_drInfoOFirme["CompnyAddr"] = callaza_l_sCompnyAddr;
                    callaza_l_drInfoOFirme["TotalsAccuracy"] = callaza_l_sTotalsAccuracy;
                    callaza_l_dtInfoOFirme.Rows.Add(callaza_l_drInfoOFirme);

                    CALLAZA_StoredProc callaza_l_spSP = new CALLAZA_StoredProc(CALLAZA_p_Bussiness.CALLAZA_p_AddOn, CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                    // Positional parameter list: values are sent in the order added, so inserting
                    // or removing one shifts every later position. The first six are the converted
                    // dates and the period arguments, passed as given.
                    ArrayList pars = new ArrayList();
                    pars.Add(callaza_l_sDateFrom);
                    pars.Add(callaza_l_sDateTo);
                    pars.Add(callaza_a_sZdanObdobie);
                    pars.Add(callaza_a_sMesiac);
                    pars.Add(callaza_a_sKvartal);
                    pars.Add(callaza_a_sRok);

                    if (callaza_i_sStatSablony != "")
                    {
                        // This test reads the argument, while the template test below reads
                        // callaza_i_sTemplateDPH. The two agree only when the field was taken from
                        // this argument.
                        if (callaza_a_sTemplateDPHNazovProc == "dph2005sk_1" || callaza_a_sTemplateDPHNazovProc == "dph2007sk_1" ||
                            callaza_a_sTemplateDPHNazovProc == "dph2009sk_1" || callaza_a_sTemplateDPHNazovProc == "dph2009sk_2" ||
                            callaza_a_sTemplateDPHNazovProc == "dph2010sk_1")
                        {
                            pars.Add("");
                        }

                        // Four more fixed values follow for every template whenever the country is
                        // set.
                        pars.Add("");
                        pars.Add("");
                        pars.Add("2");
                        pars.Add("");
                    }

                    pars.Add(callaza_a_sPrepocetCM);

                    // This test reads the field, so dph2005sk_1 and dph2007sk_1 get no template
                    // parameter. For example, a field of "dph2010sk_1" is added as the last base
                    // value, while "dph2007sk_1" ends the list at callaza_a_sPrepocetCM.
                    if (callaza_i_sTemplateDPH != "dph2005sk_1" && callaza_i_sTemplateDPH != "dph2007sk_1")
                    {
                        pars.Add(callaza_i_sTemplateDPH);
                    }

                    ArrayList parsView;
                    // ArrayList.Clone makes a shallow copy, so the additions to parsView leave
                    // pars at the base list; only parsView is sent to the procedure.
                    parsView = (ArrayList)pars.Clone();

                    // Country-dependent tail: an empty value, the timestamp, the form number and
                    // "5" + Akcia2 + Akcia3. For example, Akcia2 "A" and Akcia3 "E" give "5AE".
                    if (callaza_i_sStatSablony != "")
                    {
                        parsView.Add("");
                        parsView.Add(callaza_i_sCasovaZnacka);
                        parsView.Add(callaza_i_iFormNumber);
                        parsView.Add("5" + callaza_i_sAkcia2 + callaza_i_sAkcia3);
                    }

                    // The database name comes last for every country, except that CZ, PL and SK
                    // add one more empty value after it.
                    parsView.Add(callaza_a_sDatabaza);

                    switch (callaza_i_sStatSablony)
                    {
                        case "CZ":
                        case "PL":
                        case "SK":
                            // Worked count for country SK with both argument and field
                            // "dph2010sk_1": 6 base values, 1 for the listed name, 4 fixed values,
                            // PrepocetCM and the template make 13. The tail adds 4, the database 1
                            // and this empty value 1, so 19 values go to DPH_1 or DPHCM_1.
                            parsView.Add("");
                            if (CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_a_sMenaSablony)
                            {
                                // Renaming the argument here does not touch
                                // callaza_i_sTemplateDPH, which was copied at the top. The header
                                // therefore still shows the template passed in while DPH_1 or
                                // DPHCM_1 is run.
                                callaza_a_sTemplateDPHNazovProc = "DPH_1";
                            }
                            else
                            {
                                // The foreign-currency variant is chosen whenever the template
                                // currency differs from the local currency.
                                callaza_a_sTemplateDPHNazovProc = "DPHCM_1";
                            }
                            break;

                        default:
                            // Also taken when the country is empty. For example, with argument and
                            // field both "dph2007sk_1" and no country, the procedure ending in
                            // "_dph2007sk_1_TlacDoklady" runs with 8 values: the 6 base values,
                            // PrepocetCM and the database.
                            callaza_a_sTemplateDPHNazovProc += "_TlacDoklady";
                            break;
                    }

                    callaza_l_spSP.CALLAZA_p_GetDataTableAsXML = true;
                    // The full name joins "sp_", the add-on's namespace prefix, its add-on code,
                    // an underscore and the name chosen above, so it ends in "_DPH_1" for example.
                    CALLAZA_ResultSP callaza_l_sp = callaza_l_spSP.CALLAZA_m_RunSP("sp_" + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateDPHNazovProc, parsView, false);
                    // On a procedure error the user sees its text and no viewer thread starts.
                    // callaza_i_dsData and callaza_i_sNameRpt keep whatever a previous run left.
                    if (callaza_l_sp.CALLAZA_p_IsError)
                    {
                        CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sp.CALLAZA_p_ErrorDescription);
                        return;
                    }

                    // Must happen before the next line, so that the query is sent with the current
                    // language code in place of callaza_parameter1.
                    callaza_i_sSelectPopisy = callaza_i_sSelectPopisy.Replace("callaza_parameter1", CALLAZA_Lang.CALLAZA_p_MessagesLng);
                    callaza_l_dtPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectPopisy);
                    // The procedure's result table becomes the detail source; the fill method
                    // drops its rows whose PriznakRiadku0 is "2".
                    callaza_l_dtDPHZoznamDokladov = callaza_l_sp.CALLAZA_p_ResultTable;

                    // The schema must define the DPHZoznamDokladov, Riadky and Popisy tables with
                    // every column the fill method writes, or those writes throw.
                    callaza_i_dsData = callaza_l_rReport.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_DPHZoznamDokladov" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                    // By this point the procedure-name argument no longer holds the template,
                    // because the switch above renamed it.
                    callaza_i_dsData = CALLAZA_m_FillDataSet(callaza_i_dsData, callaza_l_dtInfoOFirme, callaza_l_dtDPHZoznamDokladov, callaza_a_sDateFrom, callaza_a_sDateTo, callaza_i_sTemplateDPH, callaza_a_sMenaSablony, ref callaza_l_dtPopisy, callaza_a_sDatabaza);

                    // Only Action3 "E" changes the name, giving "CALLAZA_DPHZoznamDokladov_E"; any
                    // other value uses the plain report. KV and KH append any non-empty Action3.
                    callaza_i_sNameRpt = "CALLAZA_DPHZoznamDokladov" + (callaza_i_sAkcia3 == "E" ? "_" + callaza_i_sAkcia3 : "");
                    // Windows Forms controls need a single-threaded apartment, so the viewer gets
                    // its own STA thread. This method returns as soon as the thread starts. The
                    // thread reads callaza_i_sNameRpt and callaza_i_dsData when it runs, so
                    // another print on this instance before that can replace them.
                    Thread callaza_l_thrLoad = new Thread(CALLAZA_m_ThreadTlac);
                    callaza_l_thrLoad.SetApartmentState(ApartmentState.STA);
                    callaza_l_thrLoad.Start();
                }
            }
            catch (System.Exception callaza_a_clsException)
            {
                throw callaza_a_clsException;
            }
        }//CALLAZA_m_TlacDPHZoznamDokladov

        /// <summary>
        /// KV print. Like the main print it does nothing for an empty start date. Its procedure is
        /// chosen by currency alone and receives a fixed parameter list built from the instance
        /// settings.
        /// </summary>
        public void PrintDocumentListKv(string callaza_a_sDateFrom, string callaza_a_sDateTo, string callaza_a_sPrepocetCM, string callaza_a_sMenaSablony, string callaza_a_sDatabaza)
        {
            DataTable callaza_l_dtDPHZoznamDokladov = null;
            DataTable callaza_l_dtInfoOFirme = new DataTable();
            DataTable callaza_l_dtPopisy = null;
            CALLAZA_ReportPDF callaza_l_rReport;

            string callaza_l_sDateFrom = "";
            string callaza_l_sDateTo = "";
            string callaza_l_sSPName = "";

            try
            {
                if (callaza_a_sDateFrom != "")
                {
                    //Vypocitanie datumov v DB formate
                    callaza_l_sDateFrom = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    callaza_l_sDateTo = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                    callaza_l_rReport = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);

                    string callaza_l_sCompnyName = "";
                    string callaza_l_sCompnyAddr = "";
                    string callaza_l_sTotalsAccuracy = "";

                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref callaza_l_sCompnyName);
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref callaza_l_sCompnyAddr);
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_l_sTotalsAccuracy);

                    callaza_l_dtInfoOFirme.Columns.Add("CompnyName", typeof(string));
                    callaza_l_dtInfoOFirme.Columns.Add("CompnyAddr", typeof(string));
                    callaza_l_dtInfoOFirme.Columns.Add("TotalsAccuracy", typeof(string));
                    DataRow callaza_l_drInfoOFirme = callaza_l_dtInfoOFirme.NewRow();
                    callaza_l_drInfoOFirme["CompnyName"] = callaza_l_sCompnyName;
                    callaza_l_drInfoOFirme["CompnyAddr"] = callaza_l_sCompnyAddr;
                    callaza_l_drInfoOFirme["TotalsAccuracy"] = callaza_l_sTotalsAccuracy;
                    callaza_l_dtInfoOFirme.Rows.Add(callaza_l_drInfoOFirme);

                    CALLAZA_StoredProc callaza_l_spSP = new CALLAZA_StoredProc(CALLAZA_p_Bussiness.CALLAZA_p_AddOn, CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    ArrayList callaza_l_arPars = new ArrayList();
                    // Nine positional values: template, timestamp, form number, "5" + Akcia2
                    // (without Akcia3, unlike the main print), two empty values, PrepocetCM, the
                    // database and a trailing empty value.
                    callaza_l_arPars.Add(callaza_i_sSablona);
                    callaza_l_arPars.Add(callaza_i_sCasovaZnacka);
                    callaza_l_arPars.Add(callaza_i_iFormNumber);
                    callaza_l_arPars.Add("5" + callaza_i_sAkcia2);
                    callaza_l_arPars.Add("");
                    callaza_l_arPars.Add("");
                    callaza_l_arPars.Add(callaza_a_sPrepocetCM);
                    callaza_l_arPars.Add(callaza_a_sDatabaza);
                    callaza_l_arPars.Add("");

                    // A switch on the bool result: DPH_KV2 when the template currency equals the
                    // local currency, DPHCM_KV2 otherwise.
                    switch (CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_a_sMenaSablony)
                    {
                        case true:
                            callaza_l_sSPName = "DPH_KV2";
                            break;

                        case false:
                            callaza_l_sSPName = "DPHCM_KV2";
                            break;
                    }

                    callaza_l_spSP.CALLAZA_p_GetDataTableAsXML = true;
                    CALLAZA_ResultSP callaza_l_sp = callaza_l_spSP.CALLAZA_m_RunSP("sp_" + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_l_sSPName, callaza_l_arPars, false);
                    if (callaza_l_sp.CALLAZA_p_IsError)
                    {
                        CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sp.CALLAZA_p_ErrorDescription);
                        return;
                    }

                    // Substitutes the language into the KV caption query. The result is stored
                    // back, so later KV prints on this instance keep the first language.
                    callaza_i_sSelectPopisyKV = callaza_i_sSelectPopisyKV.Replace("callaza_parameter1", CALLAZA_Lang.CALLAZA_p_MessagesLng);
                    callaza_l_dtPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectPopisyKV);
                    callaza_l_dtDPHZoznamDokladov = callaza_l_sp.CALLAZA_p_ResultTable;

                    // KV schema; its Riadky table must carry the Sekcia, KOpr and Kod2 columns
                    // that CALLAZA_m_FillDataSetKV writes.
                    callaza_i_dsData = callaza_l_rReport.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_DPHZoznamDokladovKV" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                    // callaza_i_sTemplateDPH is passed by ref, but the fill method only reads it,
                    // so the field is unchanged. If no main print ran and the property was never
                    // set, the header template is empty.
                    callaza_i_dsData = CALLAZA_m_FillDataSetKV(ref callaza_i_dsData, ref callaza_l_dtInfoOFirme, ref callaza_l_dtDPHZoznamDokladov, ref callaza_a_sDateFrom, ref callaza_a_sDateTo, ref callaza_i_sTemplateDPH, ref callaza_a_sMenaSablony, ref callaza_l_dtPopisy, callaza_a_sDatabaza);

                    // Example: report kind "3" with Action3 "E" gives
                    // "CALLAZA_DPHZoznamDokladovKVd_E". Any other kind with no action gives
                    // "CALLAZA_DPHZoznamDokladovKV".
                    callaza_i_sNameRpt = "CALLAZA_DPHZoznamDokladovKV" + (callaza_i_sDruhVykazu == "3" ? "d" : "") + (callaza_i_sAkcia3 != "" ? "_" + callaza_i_sAkcia3 : "");
                    // Same STA viewer thread as in the main print; it reads the report name and
                    // DataSet just set.
                    Thread callaza_l_thrLoad = new Thread(CALLAZA_m_ThreadTlac);
                    callaza_l_thrLoad.SetApartmentState(ApartmentState.STA);
                    callaza_l_thrLoad.Start();
                }
            }
            catch (System.Exception callaza_a_clsException)
            {
                throw callaza_a_clsException;
            }
        }//PrintDocumentListKv

        /// <summary>
        /// KH print: the same steps as the KV print, but with the KH procedures, schema, caption
        /// query and fill method. It takes no database argument.
        /// </summary>
        public void CALLAZA_m_TlacDPHZoznamDokladovKH(string callaza_a_sDateFrom, string callaza_a_sDateTo, string callaza_a_sPrepocetCM, string callaza_a_sMenaSablony)
        {
            DataTable callaza_l_dtDPHZoznamDokladov = null;
            DataTable callaza_l_dtInfoOFirme = new DataTable();
            DataTable callaza_l_dtPopisy = null;
            CALLAZA_ReportPDF callaza_l_rReport;

            string callaza_l_sDateFrom = "";
            string callaza_l_sDateTo = "";
            string callaza_l_sSPName = "";

            try
            {
                if (callaza_a_sDateFrom != "")
                {
                    //Vypocitanie datumov v DB formate
                    callaza_l_sDateFrom = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    callaza_l_sDateTo = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                    callaza_l_rReport = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);

                    string callaza_l_sCompnyName = "";
                    string callaza_l_sCompnyAddr = "";
                    string callaza_l_sTotalsAccuracy = "";

                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref callaza_l_sCompnyName);
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref callaza_l_sCompnyAddr);
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_l_sTotalsAccuracy);

                    callaza_l_dtInfoOFirme.Columns.Add("CompnyName", typeof(string));
                    callaza_l_dtInfoOFirme.Columns.Add("CompnyAddr", typeof(string));
                    callaza_l_dtInfoOFirme.Columns.Add("TotalsAccuracy", typeof(string));
                    DataRow callaza_l_drInfoOFirme = callaza_l_dtInfoOFirme.NewRow();
                    callaza_l_drInfoOFirme["CompnyName"] = callaza_l_sCompnyName;
                    callaza_l_drInfoOFirme["CompnyAddr"] = callaza_l_sCompnyAddr;
                    callaza_l_drInfoOFirme["TotalsAccuracy"] = callaza_l_sTotalsAccuracy;
                    callaza_l_dtInfoOFirme.Rows.Add(callaza_l_drInfoOFirme);

                    CALLAZA_StoredProc callaza_l_spSP = new CALLAZA_StoredProc(CALLAZA_p_Bussiness.CALLAZA_p_AddOn, CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    // Eight positional values, which are the KV list without the database:
                    // template, timestamp, form number, "5" + Akcia2, two empty values, PrepocetCM
                    // and a trailing empty value.
                    ArrayList callaza_l_arPars = new ArrayList();
                    callaza_l_arPars.Add(callaza_i_sSablona);
                    callaza_l_arPars.Add(callaza_i_sCasovaZnacka);
                    callaza_l_arPars.Add(callaza_i_iFormNumber);
                    callaza_l_arPars.Add("5" + callaza_i_sAkcia2);
                    callaza_l_arPars.Add("");
                    callaza_l_arPars.Add("");
                    callaza_l_arPars.Add(callaza_a_sPrepocetCM);
                    callaza_l_arPars.Add("");

                    // DPH_KH2 for the local currency, DPHCM_KH2 for any other template currency.
                    switch (CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_a_sMenaSablony)
                    {
                        case true:
                            callaza_l_sSPName = "DPH_KH2";
                            break;

                        case false:
                            callaza_l_sSPName = "DPHCM_KH2";
                            break;
                    }

                    callaza_l_spSP.CALLAZA_p_GetDataTableAsXML = true;
                    CALLAZA_ResultSP callaza_l_sp = callaza_l_spSP.CALLAZA_m_RunSP("sp_" + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_l_sSPName, callaza_l_arPars, false);
                    if (callaza_l_sp.CALLAZA_p_IsError)
                    {
                        CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sp.CALLAZA_p_ErrorDescription);
                        return;
                    }

                    // Same one-time language substitution as in the other prints, applied to the
                    // KH query.
                    callaza_i_sSelectPopisyKH = callaza_i_sSelectPopisyKH.Replace("callaza_parameter1", CALLAZA_Lang.CALLAZA_p_MessagesLng);
                    callaza_l_dtPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectPopisyKH);
                    callaza_l_dtDPHZoznamDokladov = callaza_l_sp.CALLAZA_p_ResultTable;

                    callaza_i_dsData = callaza_l_rReport.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_DPHZoznamDokladovKH" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                    callaza_i_dsData = CALLAZA_m_FillDataSetKH(ref callaza_i_dsData, ref callaza_l_dtInfoOFirme, ref callaza_l_dtDPHZoznamDokladov, ref callaza_a_sDateFrom, ref callaza_a_sDateTo, ref callaza_i_sTemplateDPH, ref callaza_a_sMenaSablony, ref callaza_l_dtPopisy);

                    // Example: Action3 "E" gives "CALLAZA_DPHZoznamDokladovKH_E", and an empty
                    // Action3 gives the plain KH report. Unlike the KV name, the report kind plays
                    // no part here.
                    callaza_i_sNameRpt = "CALLAZA_DPHZoznamDokladovKH" + (callaza_i_sAkcia3 != "" ? "_" + callaza_i_sAkcia3 : "");
                    Thread callaza_l_thrLoad = new Thread(CALLAZA_m_ThreadTlac);
                    callaza_l_thrLoad.SetApartmentState(ApartmentState.STA);
                    callaza_l_thrLoad.Start();
                }
            }
            catch (System.Exception callaza_a_clsException)
            {
                throw callaza_a_clsException;
            }
        }//CALLAZA_m_TlacDPHZoznamDokladovKH

        /// <summary>
        /// Fills the schema DataSet for the main report. It adds one DPHZoznamDokladov header row,
        /// Riadky rows copied from the procedure result with their amounts parsed to decimals, and
        /// at most one Popisy caption row, each child linked to header row 0.
        /// </summary>
        private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsDPHZoznamDokladov, DataTable callaza_a_dtInfoOFirme, DataTable callaza_a_dtDPHZoznamDokladov, string callaza_a_sDateFrom, string callaza_a_sDateTo, string callaza_a_sTemplateDPH, string callaza_a_sMenaSablony, ref DataTable callaza_a_dtPopisy, string callaza_a_sDatabaza)
        {
            DataRow callaza_l_drNewRow = null;

            try
            {
                // The header row is filled completely and added only at the end of this block, so
                // the child rows below can link to it as Rows[0].
                callaza_l_drNewRow = callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].NewRow();

                if (callaza_a_dtInfoOFirme.Rows.Count != 0)
                {
                    callaza_l_drNewRow["UctoJedn"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyName"];
                    // The stored address lines are joined onto one line; for example, "Main St
                    // 1\rTown" becomes "Main St 1, Town".
                    callaza_l_drNewRow["Sidlo"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyAddr"].ToString().Replace("\r", ", ");

                    if (callaza_i_sNazovFirmy != null)
                    {
                        callaza_l_drNewRow["UctoJedn"] = callaza_i_sNazovFirmy;
                    }

                    if (callaza_i_sAdresa != null)
                    {
                        callaza_l_drNewRow["Sidlo"] = callaza_i_sAdresa;
                    }

                    // int.Parse accepts only integer text: "2" gives SumDec 2, while text such as
                    // "2.5" throws, and the exception reaches the caller.
                    callaza_l_drNewRow["SumDec"] = int.Parse(callaza_a_dtInfoOFirme.Rows[0]["TotalsAccuracy"].ToString());
                }
                else
                {
                    // Used when the info table has no rows: the header gets no company data and
                    // SumDec 0.
                    callaza_l_drNewRow["UctoJedn"] = System.DBNull.Value;
                    callaza_l_drNewRow["Sidlo"] = System.DBNull.Value;
                    callaza_l_drNewRow["SumDec"] = 0;
                }

                callaza_l_drNewRow["Sablona"] = callaza_a_sTemplateDPH;

                // An empty currency leaves Mena at its schema default.
                if (callaza_a_sMenaSablony != "")
                {
                    callaza_l_drNewRow["Mena"] = callaza_a_sMenaSablony;
                }

                // Uses the same SAP-to-SQL conversion as for the procedure values, but with "/" as
                // the second argument where those used an empty string.
                callaza_l_drNewRow["DateYearFrom"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                callaza_l_drNewRow["DateYearTo"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                // The header user comes from CALLAZA_m_GetOUSR, called with the logged-in company
                // user name.
                callaza_l_drNewRow["User"] = CALLAZA_p_Bussiness.CALLAZA_m_GetOUSR(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
                callaza_l_drNewRow["StatSablony"] = callaza_i_sStatSablony;
                callaza_l_drNewRow["Akcia2"] = callaza_i_sAkcia2;
                // CLC comes from the add-on's CALLAZA_p_CLCEx value and is written only by this
                // fill method.
                callaza_l_drNewRow["CLC"] = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_CLCEx;
                callaza_l_drNewRow["Databaza"] = callaza_a_sDatabaza;
                // Akcia3 is written only in this header; the KV and KH headers leave it out.
                callaza_l_drNewRow["Akcia3"] = callaza_i_sAkcia3;
                callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows.Add(callaza_l_drNewRow);

                // An empty result still produces one placeholder detail row in the else branch, so
                // Riadky never ends up empty.
                if (callaza_a_dtDPHZoznamDokladov.Rows.Count != 0)
                {
                    // i counts only the copied rows, so it equals the index of the row just added
                    // as long as Riadky began empty; Rows[i] then links that new row to the
                    // header.
                    int i = 0;
                    foreach (DataRow callaza_l_drRowTable in callaza_a_dtDPHZoznamDokladov.Rows)
                    {
                        // Rows flagged "2" are skipped and do not advance i. For example, flags
                        // "0", "2", "1" give two Riadky rows at indexes 0 and 1. A DBNull flag
                        // reads as an empty string, so that row is copied.
                        if (callaza_l_drRowTable["PriznakRiadku0"].ToString() != "2")
                        {
                            callaza_l_drNewRow = callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].NewRow();
                            callaza_l_drNewRow["PriznakRiadku1"] = callaza_l_drRowTable["PriznakRiadku1"];
                            callaza_l_drNewRow["KodDPH"] = callaza_l_drRowTable["KodDPH"];
                            callaza_l_drNewRow["NazovDPH"] = callaza_l_drRowTable["NazovDPH"];
                            callaza_l_drNewRow["JeEU"] = callaza_l_drRowTable["JeEU"];
                            // Rates and amounts pass through their string form into
                            // CALLAZA_m_ParseDecimal; the other columns are copied as stored
                            // values, DBNull included.
                            callaza_l_drNewRow["SadzbaDPH"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTable["SadzbaDPH"].ToString());
                            callaza_l_drNewRow["CisDokl"] = callaza_l_drRowTable["CisDokl"];
                            callaza_l_drNewRow["UDFCisFakt"] = callaza_l_drRowTable["UDFCisFakt"];
                            callaza_l_drNewRow["DatumUct"] = callaza_l_drRowTable["DatumUct"];
                            callaza_l_drNewRow["DatumZDP"] = callaza_l_drRowTable["DatumZDP"];
                            callaza_l_drNewRow["DatumUhr"] = callaza_l_drRowTable["DatumUhr"];
                            callaza_l_drNewRow["SamoZdanenie"] = callaza_l_drRowTable["SamoZdanenie"];
                            callaza_l_drNewRow["CiastkaZakl"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTable["CiastkaZakl"].ToString());
                            callaza_l_drNewRow["CiastkaDPH"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTable["CiastkaDPH"].ToString());
                            callaza_l_drNewRow["CiastkaDPH2"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTable["CiastkaDPH2"].ToString());
                            callaza_l_drNewRow["InfoDPH"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTable["InfoDPH"].ToString());
                            callaza_l_drNewRow["Neodp"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTable["Neodp"].ToString());
                            callaza_l_drNewRow["U_CALLAZA_ZD"] = callaza_l_drRowTable["U_CALLAZA_ZD"];
                            callaza_l_drNewRow["U_CALLAZA_DAN"] = callaza_l_drRowTable["U_CALLAZA_DAN"];
                            // Only U_CALLAZA_ZD2 may be missing from the procedure result. Every
                            // other column read here must exist or the indexer throws.
                            if (callaza_l_drRowTable.Table.Columns.Contains("U_CALLAZA_ZD2"))
                            {
                                callaza_l_drNewRow["U_CALLAZA_ZD2"] = callaza_l_drRowTable["U_CALLAZA_ZD2"];
                            }
                            callaza_l_drNewRow["U_CALLAZA_DAN2"] = callaza_l_drRowTable["U_CALLAZA_DAN2"];
                            callaza_l_drNewRow["U_CALLAZA_OZD"] = callaza_l_drRowTable["U_CALLAZA_OZD"];
                            callaza_l_drNewRow["U_CALLAZA_ODAN"] = callaza_l_drRowTable["U_CALLAZA_ODAN"];
                            callaza_l_drNewRow["U_CALLAZA_ODN2"] = callaza_l_drRowTable["U_CALLAZA_ODN2"];
                            callaza_l_drNewRow["U_CALLAZA_KP"] = callaza_l_drRowTable["U_CALLAZA_KP"];
                            callaza_l_drNewRow["U_CALLAZA_PZ"] = callaza_l_drRowTable["U_CALLAZA_PZ"];
                            callaza_l_drNewRow["U_CALLAZA_KPP"] = callaza_l_drRowTable["U_CALLAZA_KPP"];
                            callaza_l_drNewRow["DIC"] = callaza_l_drRowTable["DIC"];
                            callaza_l_drNewRow["NazovOP"] = callaza_l_drRowTable["NazovOP"];
                            callaza_l_drNewRow["DateReport"] = callaza_l_drRowTable["DateReport"];
                            callaza_l_drNewRow["CiastkaODPH"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTable["CiastkaODPH"].ToString());
                            callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows.Add(callaza_l_drNewRow);
                            callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows[i].SetParentRow(callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows[0]);
                            i++;
                        }
                    }
                }
                else
                {
                    // Placeholder detail row with a null code and name; every other column keeps
                    // its default.
                    callaza_l_drNewRow = callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].NewRow();
                    callaza_l_drNewRow["KodDPH"] = System.DBNull.Value;
                    callaza_l_drNewRow["NazovDPH"] = System.DBNull.Value;
                    callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows.Add(callaza_l_drNewRow);
                    callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows[0].SetParentRow(callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows[0]);
                }

                // When the caption query returns no rows, no Popisy row is added at all.
                if (callaza_a_dtPopisy.Rows.Count > 0)
                {
                    callaza_l_drNewRow = callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].NewRow();

                    // Each Popisy column gets the U_CALLAZA_OBS text of the caption rows whose
                    // U_CALLAZA_ITM equals the column name. With several matches the last one
                    // wins; with none the column keeps its default.
                    foreach (DataColumn callaza_l_drColumn in callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].Columns)
                    {
                        // The column name is placed inside quotes in the DataTable.Select filter,
                        // so it is matched against U_CALLAZA_ITM exactly.
                        foreach (DataRow callaza_l_drRowPopisy in callaza_a_dtPopisy.Select("U_CALLAZA_ITM='" + callaza_l_drColumn.ColumnName + "'"))
                        {
                            callaza_l_drNewRow[callaza_l_drColumn.ColumnName] = callaza_l_drRowPopisy["U_CALLAZA_OBS"].ToString();
                        }
                    }

                    callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].Rows.Add(callaza_l_drNewRow);
                    // The caption row is linked to the same header row as the details.
                    callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows[0]);
                }
            }
            catch (System.Exception callaza_a_clsException)
            {
                throw callaza_a_clsException;
            }

            // The DataSet passed in is filled in place and returned; the caller assigns it back to
            // callaza_i_dsData.
            return callaza_a_dsDPHZoznamDokladov;
        }//CALLAZA_m_FillDataSet

        /// <summary>
        /// Same steps as CALLAZA_m_FillDataSet, but the header has no CLC or Akcia3. Every result
        /// row is copied, and the Kod2 amounts are added.
        /// </summary>
        private DataSet CALLAZA_m_FillDataSetKV(ref DataSet callaza_a_dsDPHZoznamDokladov, ref DataTable callaza_a_dtInfoOFirme, ref DataTable callaza_a_dtDPHZoznamDokladov, ref string callaza_a_sDateFrom, ref string callaza_a_sDateTo, ref string callaza_a_sTemplateDPH, ref string callaza_a_sMenaSablony, ref DataTable callaza_a_dtPopisy, string callaza_a_sDatabaza)
        {
            DataRow callaza_l_drNewRow = null;

            try
            {
                callaza_l_drNewRow = callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].NewRow();

                if (callaza_a_dtInfoOFirme.Rows.Count != 0)
                {
                    callaza_l_drNewRow["UctoJedn"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyName"];
                    callaza_l_drNewRow["Sidlo"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyAddr"].ToString().Replace("\r", ", ");

                    if (callaza_i_sNazovFirmy != null)
                    {
                        callaza_l_drNewRow["UctoJedn"] = callaza_i_sNazovFirmy;
                    }

                    if (callaza_i_sAdresa != null)
                    {
                        callaza_l_drNewRow["Sidlo"] = callaza_i_sAdresa;
                    }

                    callaza_l_drNewRow["SumDec"] = int.Parse(callaza_a_dtInfoOFirme.Rows[0]["TotalsAccuracy"].ToString());
                }
                else
                {
                    callaza_l_drNewRow["UctoJedn"] = System.DBNull.Value;
                    callaza_l_drNewRow["Sidlo"] = System.DBNull.Value;
                    callaza_l_drNewRow["SumDec"] = 0;
                }

                callaza_l_drNewRow["Sablona"] = callaza_a_sTemplateDPH;

                if (callaza_a_sMenaSablony != "")
                {
                    callaza_l_drNewRow["Mena"] = callaza_a_sMenaSablony;
                }

                callaza_l_drNewRow["DateYearFrom"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                callaza_l_drNewRow["DateYearTo"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                callaza_l_drNewRow["User"] = CALLAZA_p_Bussiness.CALLAZA_m_GetOUSR(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
                callaza_l_drNewRow["StatSablony"] = callaza_i_sStatSablony;
                callaza_l_drNewRow["Akcia2"] = callaza_i_sAkcia2;
                callaza_l_drNewRow["Databaza"] = callaza_a_sDatabaza;
                callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows.Add(callaza_l_drNewRow);

                if (callaza_a_dtDPHZoznamDokladov.Rows.Count != 0)
                {
                    int i = 0;
                    foreach (DataRow callaza_l_drRowTable in callaza_a_dtDPHZoznamDokladov.Rows)
                    {
                        callaza_l_drNewRow = callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].NewRow();
                        callaza_l_drNewRow["Sekcia"] = callaza_l_drRowTable["Sekcia"];
                        callaza_l_drNewRow["CisDokl"] = callaza_l_drRowTable["CisDokl"];
                        callaza_l_drNewRow["KodDPH"] = callaza_l_drRowTable["KodDPH"];
                        callaza_l_drNewRow["SadzbaDPH"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTable["SadzbaDPH"].ToString());
                        callaza_l_drNewRow["ICDPH"] = callaza_l_drRowTable["ICDPH"];
                        callaza_l_drNewRow["CisDoklKV"] = callaza_l_drRowTable["CisDoklKV"];
                        callaza_l_drNewRow["CisPovDoklKV"] = callaza_l_drRowTable["CisPovDoklKV"];
                        callaza_l_drNewRow["DatumKV"] = callaza_l_drRowTable["DatumKV"];
                        callaza_l_drNewRow["DatumZDP"] = callaza_l_drRowTable["DatumZDP"];
                        callaza_l_drNewRow["KodCS"] = callaza_l_drRowTable["KodCS"];
                        callaza_l_drNewRow["CiastkaZakl"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTable["CiastkaZakl"].ToString());
                        callaza_l_drNewRow["CiastkaDPH"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTable["CiastkaDPH"].ToString());
                        callaza_l_drNewRow["CiastkaODPH"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTable["CiastkaODPH"].ToString());
                        // KOpr is copied as is, and it also drives the Kod2 choice below.
                        callaza_l_drNewRow["KOpr"] = callaza_l_drRowTable["KOpr"];

                        // The Kod2 columns repeat the amounts only for report kind "3" with KOpr
                        // "2". Example: kind "3", KOpr "2" and CiastkaZakl "100.00" give
                        // CiastkaZaklKod2 100.00. Kind "3" with KOpr "1", or any other kind, gives
                        // 0.
                        if (callaza_i_sDruhVykazu == "3" && callaza_l_drRowTable["KOpr"].ToString() == "2")
                        {
                            callaza_l_drNewRow["CiastkaZaklKod2"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTable["CiastkaZakl"].ToString());
                            callaza_l_drNewRow["CiastkaDPHKod2"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTable["CiastkaDPH"].ToString());
                            callaza_l_drNewRow["CiastkaODPHKod2"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTable["CiastkaODPH"].ToString());
                        }
                        else
                        {
                            // The zero is produced through the same helper as the copied amounts,
                            // so both branches fill the Kod2 columns the same way.
                            callaza_l_drNewRow["CiastkaZaklKod2"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal("0");
                            callaza_l_drNewRow["CiastkaDPHKod2"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal("0");
                            callaza_l_drNewRow["CiastkaODPHKod2"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal("0");
                        }

                        callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows.Add(callaza_l_drNewRow);
                        // Here i counts every added row, since no result row is skipped.
                        callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows[i].SetParentRow(callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows[0]);
                        i++;
                    }
                }
                else
                {
                    // Placeholder detail row for an empty procedure result; only Sekcia is set, to
                    // null.
                    callaza_l_drNewRow = callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].NewRow();
                    callaza_l_drNewRow["Sekcia"] = System.DBNull.Value;
                    callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows.Add(callaza_l_drNewRow);
                    callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows[0].SetParentRow(callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows[0]);
                }

                // The caption row is built as in CALLAZA_m_FillDataSet, but from the KV caption
                // query.
                if (callaza_a_dtPopisy.Rows.Count > 0)
                {
                    callaza_l_drNewRow = callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].NewRow();

                    foreach (DataColumn callaza_l_drColumn in callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].Columns)
                    {
                        foreach (DataRow callaza_l_drRowPopisy in callaza_a_dtPopisy.Select("U_CALLAZA_ITM='" + callaza_l_drColumn.ColumnName + "'"))
                        {
                            callaza_l_drNewRow[callaza_l_drColumn.ColumnName] = callaza_l_drRowPopisy["U_CALLAZA_OBS"].ToString();
                        }
                    }

                    callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].Rows.Add(callaza_l_drNewRow);
                    callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows[0]);
                }
            }
            catch (System.Exception callaza_a_clsException)
            {
                throw callaza_a_clsException;
            }

            return callaza_a_dsDPHZoznamDokladov;
        }//CALLAZA_m_FillDataSetKV

        /// <summary>
        /// Fills the KH DataSet like CALLAZA_m_FillDataSetKV, but the header gets no Databaza
        /// value. The detail rows carry DIC, CisDoklKH, DatumKH, KodPP, NazovOP and DateReport
        /// instead of the KV columns, and no Kod2 amounts are computed. Every result row is copied.
        /// </summary>
        private DataSet CALLAZA_m_FillDataSetKH(ref DataSet callaza_a_dsDPHZoznamDokladov, ref DataTable callaza_a_dtInfoOFirme, ref DataTable callaza_a_dtDPHZoznamDokladov, ref string callaza_a_sDateFrom, ref string callaza_a_sDateTo, ref string callaza_a_sTemplateDPH, ref string callaza_a_sMenaSablony, ref DataTable callaza_a_dtPopisy)
        {
            DataRow callaza_l_drNewRow = null;

            try
            {
                callaza_l_drNewRow = callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].NewRow();

                if (callaza_a_dtInfoOFirme.Rows.Count != 0)
                {
                    callaza_l_drNewRow["UctoJedn"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyName"];
                    callaza_l_drNewRow["Sidlo"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyAddr"].ToString().Replace("\r", ", ");

                    if (callaza_i_sNazovFirmy != null)
                    {
                        callaza_l_drNewRow["UctoJedn"] = callaza_i_sNazovFirmy;
                    }

                    if (callaza_i_sAdresa != null)
                    {
                        callaza_l_drNewRow["Sidlo"] = callaza_i_sAdresa;
                    }

                    callaza_l_drNewRow["SumDec"] = int.Parse(callaza_a_dtInfoOFirme.Rows[0]["TotalsAccuracy"].ToString());
                }
                else
                {
                    callaza_l_drNewRow["UctoJedn"] = System.DBNull.Value;
                    callaza_l_drNewRow["Sidlo"] = System.DBNull.Value;
                    callaza_l_drNewRow["SumDec"] = 0;
                }

                // The template arrives from callaza_i_sTemplateDPH through the ref argument and is
                // only read here.
                callaza_l_drNewRow["Sablona"] = callaza_a_sTemplateDPH;
                if (callaza_a_sMenaSablony != "")
                {
                    callaza_l_drNewRow["Mena"] = callaza_a_sMenaSablony;
                }

                callaza_l_drNewRow["DateYearFrom"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                callaza_l_drNewRow["DateYearTo"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                callaza_l_drNewRow["User"] = CALLAZA_p_Bussiness.CALLAZA_m_GetOUSR(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
                callaza_l_drNewRow["StatSablony"] = callaza_i_sStatSablony;
                callaza_l_drNewRow["Akcia2"] = callaza_i_sAkcia2;
                callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows.Add(callaza_l_drNewRow);

                if (callaza_a_dtDPHZoznamDokladov.Rows.Count != 0)
                {
                    int i = 0;
                    // There is no flag filter, so each result row becomes one Riadky row and i
                    // tracks every row.
                    foreach (DataRow callaza_l_drRowTable in callaza_a_dtDPHZoznamDokladov.Rows)
                    {
                        callaza_l_drNewRow = callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].NewRow();
                        callaza_l_drNewRow["Sekcia"] = callaza_l_drRowTable["Sekcia"];
                        callaza_l_drNewRow["CisDokl"] = callaza_l_drRowTable["CisDokl"];
                        callaza_l_drNewRow["KodDPH"] = callaza_l_drRowTable["KodDPH"];
                        callaza_l_drNewRow["SadzbaDPH"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTable["SadzbaDPH"].ToString());
                        callaza_l_drNewRow["DIC"] = callaza_l_drRowTable["DIC"];
                        callaza_l_drNewRow["CisDoklKH"] = callaza_l_drRowTable["CisDoklKH"];
                        callaza_l_drNewRow["DatumKH"] = callaza_l_drRowTable["DatumKH"];
                        callaza_l_drNewRow["DatumZDP"] = callaza_l_drRowTable["DatumZDP"];
                        callaza_l_drNewRow["CiastkaZakl"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTable["CiastkaZakl"].ToString());
                        callaza_l_drNewRow["CiastkaDPH"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTable["CiastkaDPH"].ToString());
                        callaza_l_drNewRow["CiastkaODPH"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTable["CiastkaODPH"].ToString());
                        callaza_l_drNewRow["KodPP"] = callaza_l_drRowTable["KodPP"];
                        callaza_l_drNewRow["NazovOP"] = callaza_l_drRowTable["NazovOP"];
                        callaza_l_drNewRow["DateReport"] = callaza_l_drRowTable["DateReport"];
                        callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows.Add(callaza_l_drNewRow);
                        callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows[i].SetParentRow(callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows[0]);
                        i++;
                    }
                }
                else
                {
                    // An empty result gives one placeholder row with a null Sekcia, as in the KV
                    // fill.
                    callaza_l_drNewRow = callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].NewRow();
                    callaza_l_drNewRow["Sekcia"] = System.DBNull.Value;
                    callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows.Add(callaza_l_drNewRow);
                    callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows[0].SetParentRow(callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows[0]);
                }

                // Captions here come from the KH caption query, matched to the Popisy columns by
                // name.
                if (callaza_a_dtPopisy.Rows.Count > 0)
                {
                    callaza_l_drNewRow = callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].NewRow();

                    foreach (DataColumn callaza_l_drColumn in callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].Columns)
                    {
                        foreach (DataRow callaza_l_drRowPopisy in callaza_a_dtPopisy.Select("U_CALLAZA_ITM='" + callaza_l_drColumn.ColumnName + "'"))
                        {
                            callaza_l_drNewRow[callaza_l_drColumn.ColumnName] = callaza_l_drRowPopisy["U_CALLAZA_OBS"].ToString();
                        }
                    }

                    callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].Rows.Add(callaza_l_drNewRow);
                    callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows[0]);
                }
            }
            catch (System.Exception callaza_a_clsException)
            {
                throw callaza_a_clsException;
            }

            return callaza_a_dsDPHZoznamDokladov;
        }//CALLAZA_m_FillDataSetKH

        /// <summary>
        /// Entry point of each viewer thread. Exceptions from creating or showing the report are
        /// caught here, because an exception left unhandled on a secondary thread ends the whole
        /// process in .NET.
        /// </summary>
        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                // Each thread creates its own report view for the add-on rather than sharing one
                // between prints.
                CALLAZA_ReportView rptView = new CALLAZA_ReportView(callaza_i_clsBusiness.CALLAZA_p_AddOn);
                // No report parameters are passed; all report data comes from callaza_i_dsData.
                rptView.CALLAZA_m_ShowReport(callaza_i_sNameRpt, "", (Hashtable)null, callaza_i_dsData, false);
            }
            catch (System.Exception callaza_a_clsException)
            {
                // The user sees the class and method name followed by the exception text, e.g.
                // "CALLAZA_TlacDPHZoznamDokladov.CALLAZA_m_ThreadTlac: " plus the message.
                callaza_i_clsBusiness.CALLAZA_p_SboApplication.MessageBox(callaza_i_clsClassName + ".CALLAZA_m_ThreadTlac: " + callaza_a_clsException.Message);
            }
        }//CALLAZA_m_ThreadTlac
    }//CALLAZA_TlacDPHZoznamDokladov
}//namespace CALLAZA.LEGVYKAZY
