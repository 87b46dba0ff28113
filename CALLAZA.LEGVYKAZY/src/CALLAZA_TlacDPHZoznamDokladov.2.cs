/*
 * Builds the data for three document-list prints (general, KV and KH) and shows each print in a
 * report viewer on its own thread. Each print method converts the SAP dates, builds a one-row
 * company table, assembles a positional argument list and runs a stored procedure whose name
 * depends on the template, the country and the currency. On success it loads a schema-based
 * DataSet and fills it through the matching fill method, which writes one header row, the detail
 * rows and one label row, and links every child row to header row 0. Settings come in through
 * write-only properties and are read during the print call. The results reach the viewer thread
 * only through the data-set field and the report-name field.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;
using SAPbobsCOM;
using CALLAZA.Base.StoredProcs;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Holds print settings from the time the properties are assigned until a print call reads
    /// them. It also holds the filled DataSet and the report name from the end of a print call
    /// until the viewer thread reads them.
    /// </summary>
    public class CALLAZA_TlacDPHZoznamDokladov
    {
        
        /// <summary>
        /// The helper passed to the constructor. Every date conversion, admin lookup, label query,
        /// decimal parse and user lookup in the class goes through it, either directly or through
        /// CALLAZA_p_Bussiness.
        /// </summary>
        private CALLAZA_Bussiness callaza_i_clsBusiness;
        /// <summary>
        /// This field has no initializer, so it stays null until the property is set. Null is the
        /// only value that keeps the company name from the admin lookup in the header.
        /// </summary>
        private string callaza_i_sNazovFirmy;
        /// <summary>
        /// Like the name field, this starts as null. Null keeps the looked-up address, and any
        /// other value replaces it in the header's Sidlo column.
        /// </summary>
        private string callaza_i_sAdresa;
        /// <summary>
        /// An empty value means no template has been chosen yet. The general print fills it from
        /// its procedure-name argument in that case. Every fill method writes this field into the
        /// header's Sablona column.
        /// </summary>
        private string callaza_i_sTemplateDPH = "";
        /// <summary>
        /// An empty value sends the general print down the short argument list and the
        /// "_TlacDoklady" procedure. A non-empty value adds the country block and the timestamp
        /// block to the argument list.
        /// </summary>
        private string callaza_i_sStatSablony = "";
        /// <summary>
        /// All three prints send this timestamp value to their procedure. The general print adds it
        /// only when a template country is set.
        /// </summary>
        private string callaza_i_sCasovaZnacka = "";
        /// <summary>
        /// It goes into the argument lists as an int, not as a string. If the property is never
        /// set, it stays 0.
        /// </summary>
        private int callaza_i_iFormNumber;
        /// <summary>
        /// It is appended after "5" to form the action code in all three prints, and every fill
        /// method copies it into the header's Akcia2 column.
        /// </summary>
        private string callaza_i_sAkcia2 = "";
        /// <summary>
        /// A print method assigns this just before it starts the viewer thread, and the thread
        /// reads it. Each successful print replaces it with a newly created DataSet.
        /// </summary>
        private DataSet callaza_i_dsData;
        /// <summary>
        /// The thread uses this as the prefix of its error message, so a failure shows as
        /// "CALLAZA_TlacDPHZoznamDokladov.CALLAZA_m_ThreadTlac: " followed by the exception text.
        /// </summary>
        private string callaza_i_clsClassName = "CALLAZA_TlacDPHZoznamDokladov";
        /// <summary>
        /// The print method sets this from the report kind, Akcia3 and, for KV, the report type.
        /// The viewer thread then reads it as the report to show.
        /// </summary>
        private string callaza_i_sNameRpt = "";
        /// <summary>
        /// It has three uses: it is part of the general print's action code, it can add a
        /// report-name suffix, and it is written to the general header's Akcia3 column. KV and KH
        /// leave it out of their action code.
        /// </summary>
        private string callaza_i_sAkcia3 = "";
        /// <summary>
        /// This is the first positional argument of the KV and KH procedures. The general print
        /// does not read it.
        /// </summary>
        private string callaza_i_sSablona = "";
        /// <summary>
        /// Only "3" has any effect. It picks the "d" KV report name and makes the KV fill copy the
        /// amounts of rows with KOpr "2" into the *Kod2 columns.
        /// </summary>
        private string callaza_i_sDruhVykazu = "";
        /// <summary>
        /// The label query text loaded by the constructor. Before running it, the general print
        /// replaces callaza_parameter1 with the current message language and stores the result back
        /// in this field.
        /// </summary>
        private string callaza_i_sSelectPopisy = "";
        /// <summary>
        /// The KV label query. It follows the same placeholder rule and is used only by the KV
        /// print.
        /// </summary>
        private string callaza_i_sSelectPopisyKV = "";
        /// <summary>
        /// The KH label query. It follows the same placeholder rule and is used only by the KH
        /// print.
        /// </summary>
        private string callaza_i_sSelectPopisyKH = "";


        /// <summary>
        /// The constructor stores the helper and reads the three label queries. All other settings
        /// keep their field defaults until their properties are set.
        /// </summary>
        public CALLAZA_TlacDPHZoznamDokladov(CALLAZA_Bussiness callaza_a_clsBusiness) {
            callaza_i_clsBusiness = callaza_a_clsBusiness;
            // The file name is read through CALLAZA_p_Bussiness, which returns the field assigned
            // on the line above, so these two lines can't swap places. The full path is the
            // add-on's SQL source directory, then "CALLAZA_TDPHZD", then the configured extension.
            string callaza_l_sFileName = "CALLAZA_TDPHZD" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension;
            // The label queries are read once, from the same SQL source file at indexes 1, 2 and
            // 4. They are kept for the general, KV and KH prints.
            callaza_i_sSelectPopisy = callaza_a_clsBusiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_l_sFileName, 1);
            callaza_i_sSelectPopisyKV = callaza_a_clsBusiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_l_sFileName, 2);
            callaza_i_sSelectPopisyKH = callaza_a_clsBusiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_l_sFileName, 4);
        }
        /// <summary>
        /// Read-only access to the helper. The print and fill methods use it for conversions and
        /// lookups.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness {
            get {
                return callaza_i_clsBusiness;
            }
        }
        /// <summary>
        /// Write-only. Once this holds a non-empty value, the general print no longer takes its
        /// procedure-name argument as the template.
        /// </summary>
        public string CALLAZA_p_TemplateDPH {
            set {
                callaza_i_sTemplateDPH = value;
            }
        }
        /// <summary>
        /// Write-only override for the header's company name. Assigning "" blanks the name on the
        /// report.
        /// </summary>
        public string CALLAZA_p_NazovFirmy {
            set {
                callaza_i_sNazovFirmy = value;
            }
        }
        /// <summary>
        /// Write-only override for the header's address. Unlike the looked-up address, it is
        /// written as given, without replacing carriage returns.
        /// </summary>
        public string CALLAZA_p_Adresa {
            set {
                callaza_i_sAdresa = value;
            }
        }

        /// <summary>
        /// Write-only. It chooses which argument list and which procedure name the general print
        /// builds. Set it before the print call.
        /// </summary>
        public string CALLAZA_p_StatSablony {
            set {
                callaza_i_sStatSablony = value;
            }
        }
        /// <summary>
        /// Write-only. The value is passed to the stored procedure unchanged.
        /// </summary>
        public string CALLAZA_p_CasovaZnacka {
            set {
                callaza_i_sCasovaZnacka = value;
            }
        }
        /// <summary>
        /// Write-only. The KV and KH lists put it third, and the general print puts it right after
        /// the timestamp.
        /// </summary>
        public int CALLAZA_p_FormNumber {
            set {
                callaza_i_iFormNumber = value;
            }
        }
        /// <summary>
        /// Write-only. Example: Akcia2 "A" gives the KV and KH action code "5A".
        /// </summary>
        public string CALLAZA_p_Akcia2 {
            set {
                callaza_i_sAkcia2 = value;
            }
        }
        /// <summary>
        /// Write-only. It controls the report-name suffix and the general action code, as described
        /// at the field.
        /// </summary>
        public string CALLAZA_p_Akcia3 {
            set {
                callaza_i_sAkcia3 = value;
            }
        }
        /// <summary>
        /// Write-only. Only the KV and KH prints send it to their procedures.
        /// </summary>
        public string CALLAZA_p_Sablona {
            set {
                callaza_i_sSablona = value;
            }
        }
        /// <summary>
        /// Write-only. The KV print is the only one that reads it.
        /// </summary>
        public string CALLAZA_p_DruhVykazu {
            set {
                callaza_i_sDruhVykazu = value;
            }
        }

        /// <summary>
        /// This overload is for the general print without a template currency or database. Both are
        /// passed on as empty strings.
        /// </summary>
        public void CALLAZA_m_TlacDPHZoznamDokladov(string callaza_a_sDateFrom, string callaza_a_sDateTo, 
            string callaza_a_sTemplateDPHNazovProc, string callaza_a_sPrepocetCM, string callaza_a_sZdanObdobie, 
            string callaza_a_sMesiac, string callaza_a_sKvartal, string callaza_a_sRok)
        {
            try 
            {
                // With an empty currency, the header gets no Mena value. For a CZ, PL or SK
                // template country, this call uses DPHCM_1 unless the add-on's local currency is
                // also empty. The empty database is still added as the database argument.
                CALLAZA_m_TlacDPHZoznamDokladov(callaza_a_sDateFrom, callaza_a_sDateTo, callaza_a_sTemplateDPHNazovProc, callaza_a_sPrepocetCM, callaza_a_sZdanObdobie,
                    callaza_a_sMesiac, callaza_a_sKvartal, callaza_a_sRok, "", "");
            }
            catch (Exception ex)
            {throw ex;}        
        }

        /// <summary>
        /// This is the full general print. Trace with no country and template "dph2010sk_1": six
        /// date and period values, the conversion flag, the template name and the database give
        /// nine arguments. The procedure name then ends in "dph2010sk_1_TlacDoklady".
        /// </summary>
        public void CALLAZA_m_TlacDPHZoznamDokladov(string callaza_a_sDateFrom, string callaza_a_sDateTo,
            string callaza_a_sTemplateDPHNazovProc, string callaza_a_sPrepocetCM, string callaza_a_sZdanObdobie,
            string callaza_a_sMesiac, string callaza_a_sKvartal, string callaza_a_sRok, string callaza_a_sMenaSablony, string callaza_a_sDatabaza) 
        {
            // A template set through the property takes precedence. The procedure-name argument is
            // used only when no template has been set.
            if (callaza_i_sTemplateDPH == "")
                callaza_i_sTemplateDPH = callaza_a_sTemplateDPHNazovProc;
            // This stays null unless the procedure succeeds. It then refers to the procedure's
            // result table, which the fill method copies row by row.
            DataTable callaza_l_dtDPHZoznamDokladov = null;
            // A new single-row table is built on every call, so values from a previous print are
            // never carried over.
            DataTable callaza_l_dtInfoOFirme = new DataTable();            
            DataTable callaza_l_dtPopisy = null;
            CALLAZA_ReportPDF callaza_l_clsReportPDF;
            string callaza_l_sDateFrom = "";
            string callaza_l_sDateTo = "";

            try 
            {
                // With an empty start date nothing is run and nothing is shown. The end date is
                // not checked.
                if (callaza_a_sDateFrom != "") 
                {
                    // The "" separator gives the date form that is sent to the procedure.
                    // FillDataSet later converts the raw SAP dates again with "/" for the printed
                    // header.
                    callaza_l_sDateFrom = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    callaza_l_sDateTo = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    // Vytvorenie DataSetu                     
                    callaza_l_clsReportPDF = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);
                    // Ziskanie udajov o firme
                    string callaza_l_sNazov = "";
                    string callaza_l_sAdresa = "";
                    string callaza_l_sZaokr = "";
                    // Each lookup writes its value into the ref string. The three strings become
                    // the only row of the company table, and the fill method reads that row as
                    // Rows[0].
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref callaza_l_sNazov);
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref callaza_l_sAdresa);
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_l_sZaokr);
                    // These three column names must match what all three fill methods read:
                    // CompnyName, CompnyAddr and TotalsAccuracy.
                    callaza_l_dtInfoOFirme.Columns.Add("CompnyName", typeof(string));
                    callaza_l_dtInfoOFirme.Columns.Add("CompnyAddr", typeof(string));
                    callaza_l_dtInfoOFirme.Columns.Add("TotalsAccuracy", typeof(string));
                    DataRow callaza_l_drNew = callaza_l_dtInfoOFirme.NewRow();
                    callaza_l_drNew["CompnyName"] = callaza_l_sNazov;
                    callaza_l_drNew["CompnyAddr"] = callaza_l_sAdresa;
                    callaza_l_drNew["TotalsAccuracy"] = callaza_l_sZaokr;
                    callaza_l_dtInfoOFirme.Rows.Add(callaza_l_drNew);
                    // Vykonanie stored procedury                    
                    CALLAZA_StoredProc callaza_l_clsStoredProc = new CALLAZA_StoredProc(CALLAZA_p_Bussiness.CALLAZA_p_AddOn, CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    ArrayList callaza_l_alParameters = new ArrayList();
                    // These six values always open the general argument list. The dates are in
                    // their converted SQL form, and the period, month, quarter and year are passed
                    // on as given.
                    callaza_l_alParameters.Add(callaza_l_sDateFrom);
                    callaza_l_alParameters.Add(callaza_l_sDateTo);
                    callaza_l_alParameters.Add(callaza_a_sZdanObdobie);
                    callaza_l_alParameters.Add(callaza_a_sMesiac);
                    callaza_l_alParameters.Add(callaza_a_sKvartal);
                    callaza_l_alParameters.Add(callaza_a_sRok);
                    // When a template country is set, the procedure takes five more positional
                    // arguments before the currency-conversion flag. The five listed dph*_1/2
                    // templates take one extra leading empty argument.
                    if (callaza_i_sStatSablony != "") {
                        // This test reads the procedure-name argument, while the template-name
                        // test further down reads the template field. Example: property
                        // "dph2009sk_1" with argument "dph2010sk_1" adds the extra empty value
                        // here and also adds the template name later.
                        if (callaza_a_sTemplateDPHNazovProc == "dph2005sk_1" ||
                            callaza_a_sTemplateDPHNazovProc == "dph2007sk_1" ||
                            callaza_a_sTemplateDPHNazovProc == "dph2009sk_1" ||
                            callaza_a_sTemplateDPHNazovProc == "dph2009sk_2" ||
                            callaza_a_sTemplateDPHNazovProc == "dph2010sk_1")
                            callaza_l_alParameters.Add("");
                        // These four values are added for every template once a country is set.
                        // Together with the optional leading empty value, the country block adds
                        // four or five arguments.
                        callaza_l_alParameters.Add("");
                        callaza_l_alParameters.Add("");
                        callaza_l_alParameters.Add("2");
                        callaza_l_alParameters.Add("");
                    }
                    // The conversion flag comes after the country block, so its position moves by
                    // four or five when a country is set.
                    callaza_l_alParameters.Add(callaza_a_sPrepocetCM);
                    // The dph2005sk_1 and dph2007sk_1 templates get no template-name argument.
                    // Every other template receives it as the next positional parameter.
                    if (callaza_i_sTemplateDPH != "dph2005sk_1" && callaza_i_sTemplateDPH != "dph2007sk_1")
                        callaza_l_alParameters.Add(callaza_i_sTemplateDPH);                    
                    // Nasledujúce parametre sa pridávajú na konee 
                    ArrayList callaza_l_alAddParameters = new ArrayList();
                    // The extra parameters go onto a clone, so the base list is left as it is. The
                    // stored procedure reads its arguments by position, so the order of every Add
                    // below must match its signature.
                    callaza_l_alAddParameters = (ArrayList)callaza_l_alParameters.Clone();
                    if (callaza_i_sStatSablony != "") {
                        callaza_l_alAddParameters.Add("");
                        callaza_l_alAddParameters.Add(callaza_i_sCasovaZnacka);
                        callaza_l_alAddParameters.Add(callaza_i_iFormNumber);
                        // This action code is "5" followed by Akcia2 and Akcia3. For example, with
                        // Akcia2 "A" and Akcia3 "E" it becomes "5AE".
                        callaza_l_alAddParameters.Add("5" + callaza_i_sAkcia2 + callaza_i_sAkcia3);
                    }
                    // Every general print adds the database after the country-dependent values.
                    // The short overload passes "" here.
                    callaza_l_alAddParameters.Add(callaza_a_sDatabaza);

                    CALLAZA_ResultSP callaza_l_rsResult;
                    // For CZ, PL and SK the procedure name is picked by currency. Local currency
                    // uses DPH_1 and any other currency uses DPHCM_1, and one more empty argument
                    // is appended. All other countries call the template procedure with the
                    // "_TlacDoklady" suffix.
                    switch (callaza_i_sStatSablony) {                       
                        case "CZ":
                        case "PL":
                        case "SK":
                            // This trailing empty value is added only for CZ, PL and SK, and it
                            // goes after the database.
                            callaza_l_alAddParameters.Add("");
                            // This is plain string equality. The template currency must match the
                            // local currency exactly, including case, for DPH_1 to be chosen.
                            if (CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_a_sMenaSablony)
                                callaza_a_sTemplateDPHNazovProc = "DPH_1";
                            else
                                callaza_a_sTemplateDPHNazovProc = "DPHCM_1";
                            break;

                        default:
                            // Only the local copy of the argument changes here. Because the switch
                            // tests the country field, an empty country always ends up on this
                            // branch.
                            callaza_a_sTemplateDPHNazovProc += "_TlacDoklady";
                            break;
                    }                                        
                    callaza_l_clsStoredProc.CALLAZA_p_GetDataTableAsXML = true;
                    // tlac.dok
                    callaza_l_rsResult = callaza_l_clsStoredProc.CALLAZA_m_RunSP("sp_" + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateDPHNazovProc, callaza_l_alAddParameters, false);

                    // If the procedure fails, its error description is shown in a message box and
                    // the method returns normally, with no report and no exception.
                    if (callaza_l_rsResult.CALLAZA_p_IsError == false) {
                        // Doplnenie jazyka do selectu
                        callaza_i_sSelectPopisy = callaza_i_sSelectPopisy.Replace("callaza_parameter1", CALLAZA.Base.CALLAZA_Lang.CALLAZA_p_MessagesLng);
                        // Ziskanie popisov pre selecty
                        callaza_l_dtPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectPopisy);
                        // Vytvorenie DataTable
                        callaza_l_dtDPHZoznamDokladov = callaza_l_rsResult.CALLAZA_p_ResultTable;
                        
                        // Vytvorenie zoznamu pre ulozenie do CrystalReport-u
                        callaza_i_dsData = callaza_l_clsReportPDF.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_DPHZoznamDokladov" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                        // The raw SAP dates are passed in, not the SQL ones, because FillDataSet
                        // converts them itself for display. The template passed is the field, so
                        // the header shows a property-set template when there is one.
                        callaza_i_dsData = CALLAZA_m_FillDataSet(callaza_i_dsData, callaza_l_dtInfoOFirme, callaza_l_dtDPHZoznamDokladov, 
                            callaza_a_sDateFrom, callaza_a_sDateTo, callaza_i_sTemplateDPH, callaza_a_sMenaSablony, ref callaza_l_dtPopisy, callaza_a_sDatabaza);
                        // The "_E" report variant is chosen only when Akcia3 is exactly "E". Other
                        // values of Akcia3 use the base report name.
                        callaza_i_sNameRpt = "CALLAZA_DPHZoznamDokladov" +
                            (callaza_i_sAkcia3 == "E" ? "_" + callaza_i_sAkcia3 : "");
                        // Vytvorenie vlákna, v ktorom bude bežať zobrazenie PDF
                        Thread callaza_l_thThread = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
                        // The thread runs in a single-threaded apartment, which Windows UI and COM
                        // components generally need. SetApartmentState has to be called before
                        // Start.
                        callaza_l_thThread.SetApartmentState(ApartmentState.STA);
                        // The thread reads callaza_i_dsData and callaza_i_sNameRpt, so both are
                        // assigned above, before this call.
                        callaza_l_thThread.Start();
                    }
                    else
                        CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rsResult.CALLAZA_p_ErrorDescription, 1, "", "", ""); 
                }
            }
            catch (Exception ex) 
            {throw ex;}
        }

        /// <summary>
        /// The KV print follows the same flow as the general print, with three differences. Its
        /// argument list comes from the property values, its procedure is DPH_KV or DPHCM_KV, and
        /// its data go into the KV schema. The dates reach only the header; the procedure gets no
        /// date argument.
        /// </summary>
        public void CALLAZA_m_TlacDPHZoznamDokladovKV(string callaza_a_sDateFrom, string callaza_a_sDateTo, string callaza_a_sPrepocetCM, string callaza_a_sMenaSablony, string callaza_a_sDatabaza)
        {            
            DataTable callaza_l_dtDPHZoznamDokladov = null;
            DataTable callaza_l_dtInfoOFirme = new DataTable();
            DataTable callaza_l_dtPopisy = null;
            CALLAZA_ReportPDF callaza_l_clsReportPDF;            
            string callaza_l_sDateFrom = "";
            string callaza_l_sDateTo = "";

            // Both branches of the currency test below assign this, so it is always set before the
            // run.
            string callaza_l_sTemplateDPHNazovProc;
            try
            {
                // An empty start date skips the whole KV print without any message, as in the
                // general print.
                if (callaza_a_sDateFrom != "")
                {
                    callaza_l_sDateFrom = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    callaza_l_sDateTo = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    // Vytvorenie DataSetu
                    callaza_l_clsReportPDF = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);
                    // Ziskanie udajov o firme
                    string callaza_l_sNazov = "";
                    string callaza_l_sAdresa = "";
                    string callaza_l_sZaokr = "";
                    // These are the same three admin values as in the general print, in the same
                    // single-row table layout.
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref callaza_l_sNazov);
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref callaza_l_sAdresa);
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_l_sZaokr);
                    callaza_l_dtInfoOFirme.Columns.Add("CompnyName", typeof(string));
                    callaza_l_dtInfoOFirme.Columns.Add("CompnyAddr", typeof(string));
                    callaza_l_dtInfoOFirme.Columns.Add("TotalsAccuracy", typeof(string));
                    DataRow drNew = callaza_l_dtInfoOFirme.NewRow();
                    drNew["CompnyName"] = callaza_l_sNazov;
                    drNew["CompnyAddr"] = callaza_l_sAdresa;
                    drNew["TotalsAccuracy"] = callaza_l_sZaokr;
                    callaza_l_dtInfoOFirme.Rows.Add(drNew);
                    // Získanie parametrov pre stored procedure
                    CALLAZA_StoredProc callaza_l_clsStoredProc = new CALLAZA_StoredProc(CALLAZA_p_Bussiness.CALLAZA_p_AddOn, CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    ArrayList callaza_l_alParameters = new ArrayList();                    
                    // The KV procedure takes its arguments by position: template, timestamp, form
                    // number, action code, two empty arguments, conversion flag, database and an
                    // empty document argument.
                    callaza_l_alParameters.Add(callaza_i_sSablona);
                    callaza_l_alParameters.Add(callaza_i_sCasovaZnacka);
                    callaza_l_alParameters.Add(callaza_i_iFormNumber);
                    // Unlike the general print, Akcia3 is not part of the KV action code.
                    callaza_l_alParameters.Add("5" + callaza_i_sAkcia2);
                    // Two empty values sit between the action code and the conversion flag so that
                    // the flag lands in seventh place.
                    callaza_l_alParameters.Add("");
                    callaza_l_alParameters.Add("");
                    callaza_l_alParameters.Add(callaza_a_sPrepocetCM);                    
                    // The database is eighth, followed by the empty document value, for nine
                    // arguments in all.
                    callaza_l_alParameters.Add(callaza_a_sDatabaza);
                    //doklady
                    callaza_l_alParameters.Add("");

                    // The local currency selects DPH_KV. Any other template currency, including
                    // "", selects DPHCM_KV unless the local currency is also "".
                    if (CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_a_sMenaSablony)
                        callaza_l_sTemplateDPHNazovProc = "DPH_KV";
                    else
                        callaza_l_sTemplateDPHNazovProc = "DPHCM_KV";
                    callaza_l_clsStoredProc.CALLAZA_p_GetDataTableAsXML = true;
                    // tlac.dok
                    CALLAZA_ResultSP callaza_l_rsResult = callaza_l_clsStoredProc.CALLAZA_m_RunSP("sp_" + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode +  "_" + callaza_l_sTemplateDPHNazovProc, callaza_l_alParameters, false);                    

                    // If the procedure fails, its error description is shown and no report is
                    // built or shown.
                    if (callaza_l_rsResult.CALLAZA_p_IsError == false)
                    {
                        // Doplnenie jazyka do selectu
                        callaza_i_sSelectPopisyKV = callaza_i_sSelectPopisyKV.Replace("callaza_parameter1", CALLAZA.Base.CALLAZA_Lang.CALLAZA_p_MessagesLng);
                        // Ziskanie popisov pre selecty
                        callaza_l_dtPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectPopisyKV);
                        // Vytvorenie DataTable
                        callaza_l_dtDPHZoznamDokladov = callaza_l_rsResult.CALLAZA_p_ResultTable;
                        // Vytvorenie zoznamu pre ulozenie do CrystalReport-u
                        callaza_i_dsData = callaza_l_clsReportPDF.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_DPHZoznamDokladovKV" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                        // The header template comes from callaza_i_sTemplateDPH, not from
                        // callaza_i_sSablona, which only goes to the procedure. The fill method
                        // reassigns none of its ref parameters.
                        callaza_i_dsData = CALLAZA_m_FillDataSetKV(ref callaza_i_dsData, ref callaza_l_dtInfoOFirme, ref callaza_l_dtDPHZoznamDokladov,
                            ref callaza_a_sDateFrom, ref callaza_a_sDateTo, ref callaza_i_sTemplateDPH, ref callaza_a_sMenaSablony, ref callaza_l_dtPopisy, callaza_a_sDatabaza);
                        // Report type "3" selects the "d" variant of the KV report. Any non-empty
                        // Akcia3 adds a suffix, so type "3" with Akcia3 "E" gives
                        // CALLAZA_DPHZoznamDokladovKVd_E.
                        callaza_i_sNameRpt = "CALLAZA_DPHZoznamDokladovKV" + (callaza_i_sDruhVykazu == "3" ? "d" : "") +
                            (callaza_i_sAkcia3 != "" ? "_" + callaza_i_sAkcia3 : "");
                        // Vytvorenie vlákna, v ktorom bude bežať zobrazenie PDF
                        Thread callaza_l_thThread = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
                        callaza_l_thThread.SetApartmentState(ApartmentState.STA);
                        callaza_l_thThread.Start();
                    }
                    else
                        CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rsResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception ex)
            { throw ex; }
        }

        /// <summary>
        /// The KH print takes the same steps as the KV print. It uses the DPH_KH or DPHCM_KH
        /// procedure and the KH schema and report name, and it has no database argument or header
        /// field.
        /// </summary>
        public void CALLAZA_m_TlacDPHZoznamDokladovKH(string callaza_a_sDateFrom, string callaza_a_sDateTo, string callaza_a_sPrepocetCM, string callaza_a_sMenaSablony)
        {
            DataTable callaza_l_dtDPHZoznamDokladov = null;
            DataTable callaza_l_dtInfoOFirme = new DataTable();
            DataTable callaza_l_dtPopisy = null;
            CALLAZA_ReportPDF callaza_l_clsReportPDF;
            string callaza_l_sDateFrom = "";
            string callaza_l_sDateTo = "";
            string callaza_l_sTemplateDPHNazovProc;           
            try
            {
                // An empty start date skips the KH print without any message.
                if (callaza_a_sDateFrom != "")
                {
                    callaza_l_sDateFrom = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    callaza_l_sDateTo = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    // Vytvorenie DataSetu
                    callaza_l_clsReportPDF = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);
                    // Ziskanie udajov o firme
                    string callaza_l_sNazov = "";
                    string callaza_l_sAdresa = "";
                    string callaza_l_sZaokr = "";
                    // These are the same admin lookups as in the other prints, and they build the
                    // same one-row company table.
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref callaza_l_sNazov);
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref callaza_l_sAdresa);
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_l_sZaokr);
                    callaza_l_dtInfoOFirme.Columns.Add("CompnyName", typeof(string));
                    callaza_l_dtInfoOFirme.Columns.Add("CompnyAddr", typeof(string));
                    callaza_l_dtInfoOFirme.Columns.Add("TotalsAccuracy", typeof(string));
                    DataRow callaza_l_drNew = callaza_l_dtInfoOFirme.NewRow();
                    callaza_l_drNew["CompnyName"] = callaza_l_sNazov;
                    callaza_l_drNew["CompnyAddr"] = callaza_l_sAdresa;
                    callaza_l_drNew["TotalsAccuracy"] = callaza_l_sZaokr;
                    callaza_l_dtInfoOFirme.Rows.Add(callaza_l_drNew);
                    // Získanie parametrov pre stored procedure
                    CALLAZA_StoredProc callaza_l_clsStoredProc = new CALLAZA_StoredProc(CALLAZA_p_Bussiness.CALLAZA_p_AddOn, CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    // The KH parameter list matches the KV one except that there is no database
                    // argument.
                    ArrayList callaza_l_alParameters = new ArrayList();
                    // The order is template, timestamp, form number, action code, two empty
                    // values, conversion flag and an empty document value, eight arguments in all.
                    callaza_l_alParameters.Add(callaza_i_sSablona);
                    callaza_l_alParameters.Add(callaza_i_sCasovaZnacka);
                    callaza_l_alParameters.Add(callaza_i_iFormNumber);
                    callaza_l_alParameters.Add("5" + callaza_i_sAkcia2);
                    callaza_l_alParameters.Add("");
                    callaza_l_alParameters.Add("");
                    callaza_l_alParameters.Add(callaza_a_sPrepocetCM);
                    //doklady
                    callaza_l_alParameters.Add("");

                    // The local currency selects DPH_KH. Any other currency selects DPHCM_KH.
                    if (CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_a_sMenaSablony)
                        callaza_l_sTemplateDPHNazovProc = "DPH_KH";
                    else
                        callaza_l_sTemplateDPHNazovProc = "DPHCM_KH";
                    callaza_l_clsStoredProc.CALLAZA_p_GetDataTableAsXML = true;
                    // tlac.dok
                    CALLAZA_ResultSP callaza_l_rsResult = callaza_l_clsStoredProc.CALLAZA_m_RunSP("sp_" + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_l_sTemplateDPHNazovProc, callaza_l_alParameters, false);

                    // If the procedure fails, its error description is shown and the method
                    // returns without starting a thread.
                    if (callaza_l_rsResult.CALLAZA_p_IsError == false)
                    {
                        // Doplnenie jazyka do selectu
                        callaza_i_sSelectPopisyKH = callaza_i_sSelectPopisyKH.Replace("callaza_parameter1", CALLAZA.Base.CALLAZA_Lang.CALLAZA_p_MessagesLng);
                        // Ziskanie popisov pre selecty
                        callaza_l_dtPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectPopisyKH);
                        // Vytvorenie DataTable
                        callaza_l_dtDPHZoznamDokladov = callaza_l_rsResult.CALLAZA_p_ResultTable;
                        // Vytvorenie zoznamu pre ulozenie do CrystalReport-u
                        callaza_i_dsData = callaza_l_clsReportPDF.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_DPHZoznamDokladovKH" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                        // Unlike the KV call, no database is passed here, and the KH header never
                        // gets a Databaza value.
                        callaza_i_dsData = CALLAZA_m_FillDataSetKH(ref callaza_i_dsData, ref callaza_l_dtInfoOFirme, ref callaza_l_dtDPHZoznamDokladov,
                            ref callaza_a_sDateFrom, ref callaza_a_sDateTo, ref callaza_i_sTemplateDPH, ref callaza_a_sMenaSablony, ref callaza_l_dtPopisy);
                        // Any non-empty Akcia3 adds a suffix to the KH report name.
                        callaza_i_sNameRpt = "CALLAZA_DPHZoznamDokladovKH" +
                            (callaza_i_sAkcia3 != "" ? "_" + callaza_i_sAkcia3 : "");
                        // Vytvorenie vlákna, v ktorom bude bežať zobrazenie PDF
                        Thread callaza_l_thThread = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
                        // The STA state is set before Start, as the thread API requires.
                        callaza_l_thThread.SetApartmentState(ApartmentState.STA);
                        callaza_l_thThread.Start();
                    }
                    else
                        CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rsResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception ex)
            { throw ex; }
        }

        /// <summary>
        /// This method builds one header row, the detail rows and one label row in the schema-based
        /// data set. All child rows are linked to header row 0, so the data set must start empty.
        /// </summary>
        private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsDPHZoznamDokladov, DataTable callaza_a_dtInfoOFirme, DataTable callaza_a_dtDPHZoznamDokladov, 
            string callaza_a_sDateFrom, string callaza_a_sDateTo, string callaza_a_sTemplateDPH, string callaza_a_sMenaSablony, ref DataTable callaza_a_dtPopisy,
            string callaza_a_sDatabaza)
        {
            // This one variable is reused for the header row, then each detail row, then the label
            // row. Each row is added to its table before the variable is reassigned.
            DataRow callaza_l_drNew = null;
            try 
            {
                // Hlavicka
                callaza_l_drNew = callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].NewRow();
                // If the company info table is empty, the header keeps null name and address and
                // zero decimals.
                if (callaza_a_dtInfoOFirme.Rows.Count != 0)
                {
                    callaza_l_drNew["UctoJedn"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyName"];
                    // Carriage returns in the address are turned into ", " so the address prints
                    // on one line.
                    callaza_l_drNew["Sidlo"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyAddr"].ToString().Replace("\r",", ");
                    // Name and address set through the properties replace the company values
                    // whenever they are not null, even if they are empty.
                    if (callaza_i_sNazovFirmy != null)
                        callaza_l_drNew["UctoJedn"] = callaza_i_sNazovFirmy;
                    if (callaza_i_sAdresa != null)
                        callaza_l_drNew["Sidlo"] = callaza_i_sAdresa;
                    // int.Parse throws if TotalsAccuracy is empty or not a whole number. The
                    // exception goes up to the caller.
                    callaza_l_drNew["SumDec"] = int.Parse(callaza_a_dtInfoOFirme.Rows[0]["TotalsAccuracy"].ToString());
                }
                else
                {
                    // DBNull marks the name and address as missing values in the DataSet rather
                    // than as empty strings.
                    callaza_l_drNew["UctoJedn"] = System.DBNull.Value;
                    callaza_l_drNew["Sidlo"] = System.DBNull.Value;
                    callaza_l_drNew["SumDec"] = 0;
                }
                // Sablona is written even when the template is empty.
                callaza_l_drNew["Sablona"] = callaza_a_sTemplateDPH;
                // With an empty currency Mena is not assigned, so it keeps the schema column's
                // default.
                if (callaza_a_sMenaSablony != "")
                    callaza_l_drNew["Mena"] = callaza_a_sMenaSablony;
                // The "/" separator gives the printed date form, unlike the "" form sent to the
                // procedure.
                callaza_l_drNew["DateYearFrom"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                callaza_l_drNew["DateYearTo"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                // The company's current user name is passed to CALLAZA_m_GetOUSR, and its result
                // is stored as the header's User value.
                callaza_l_drNew["User"] = CALLAZA_p_Bussiness.CALLAZA_m_GetOUSR(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
                callaza_l_drNew["StatSablony"] = callaza_i_sStatSablony;
                callaza_l_drNew["Akcia2"] = callaza_i_sAkcia2;
                // CLC and Akcia3 are written only by this general fill. The KV and KH headers
                // leave them unset.
                callaza_l_drNew["CLC"] = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_CLCEx;
                callaza_l_drNew["Databaza"] = callaza_a_sDatabaza;
                callaza_l_drNew["Akcia3"] = callaza_i_sAkcia3;
                // The header row is added before any detail row, so Rows[0] exists when the
                // details link to it.
                callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows.Add(callaza_l_drNew);
                // Detaily
                if (callaza_a_dtDPHZoznamDokladov.Rows.Count != 0)
                {
                    // Example with PriznakRiadku0 values "0", "2", "1": the first source row
                    // becomes Riadky row 0, the second is skipped, the third becomes Riadky row 1,
                    // and the counter ends at 2.
                    int callaza_l_iR = 0;
                    foreach (DataRow callaza_l_drOld in callaza_a_dtDPHZoznamDokladov.Rows)
                    {
                        // Source rows flagged "2" in PriznakRiadku0 are left out of the report.
                        // The counter advances only for kept rows, so it stays aligned with the
                        // rows in the Riadky table.
                        if (callaza_l_drOld["PriznakRiadku0"].ToString() != "2")
                        {
                            callaza_l_drNew = callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].NewRow();
                            callaza_l_drNew["PriznakRiadku1"] = callaza_l_drOld["PriznakRiadku1"];
                            callaza_l_drNew["KodDPH"] = callaza_l_drOld["KodDPH"];
                            callaza_l_drNew["NazovDPH"] = callaza_l_drOld["NazovDPH"];
                            callaza_l_drNew["JeEU"] = callaza_l_drOld["JeEU"];
                            // Rates and amounts are parsed from their string form through
                            // CALLAZA_m_ParseDecimal. The other columns are copied as the stored
                            // objects.
                            callaza_l_drNew["SadzbaDPH"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drOld["SadzbaDPH"].ToString());
                            callaza_l_drNew["CisDokl"] = callaza_l_drOld["CisDokl"];
                            callaza_l_drNew["UDFCisFakt"] = callaza_l_drOld["UDFCisFakt"];
                            callaza_l_drNew["DatumUct"] = callaza_l_drOld["DatumUct"];
                            callaza_l_drNew["DatumZDP"] = callaza_l_drOld["DatumZDP"];
                            callaza_l_drNew["DatumUhr"] = callaza_l_drOld["DatumUhr"];
                            callaza_l_drNew["SamoZdanenie"] = callaza_l_drOld["SamoZdanenie"];
                            callaza_l_drNew["CiastkaZakl"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drOld["CiastkaZakl"].ToString());
                            callaza_l_drNew["CiastkaDPH"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drOld["CiastkaDPH"].ToString());
                            callaza_l_drNew["CiastkaDPH2"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drOld["CiastkaDPH2"].ToString());
                            callaza_l_drNew["InfoDPH"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drOld["InfoDPH"].ToString());
                            callaza_l_drNew["Neodp"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drOld["Neodp"].ToString());

                            // The U_CALLAZA_* values are copied as they are, without any parsing.
                            callaza_l_drNew["U_CALLAZA_ZD"] = callaza_l_drOld["U_CALLAZA_ZD"];
                            callaza_l_drNew["U_CALLAZA_DAN"] = callaza_l_drOld["U_CALLAZA_DAN"];
                            // U_CALLAZA_ZD2 is copied only when the result set has it. Every other
                            // column read here must be present, or the indexer throws.
                            if (callaza_l_drOld.Table.Columns.Contains("U_CALLAZA_ZD2"))
                                callaza_l_drNew["U_CALLAZA_ZD2"] = callaza_l_drOld["U_CALLAZA_ZD2"];
                            callaza_l_drNew["U_CALLAZA_DAN2"] = callaza_l_drOld["U_CALLAZA_DAN2"];
                            callaza_l_drNew["U_CALLAZA_OZD"] = callaza_l_drOld["U_CALLAZA_OZD"];
                            callaza_l_drNew["U_CALLAZA_ODAN"] = callaza_l_drOld["U_CALLAZA_ODAN"];
                            callaza_l_drNew["U_CALLAZA_ODN2"] = callaza_l_drOld["U_CALLAZA_ODN2"];
                            callaza_l_drNew["U_CALLAZA_KP"] = callaza_l_drOld["U_CALLAZA_KP"];
                            callaza_l_drNew["U_CALLAZA_PZ"] = callaza_l_drOld["U_CALLAZA_PZ"];
                            callaza_l_drNew["U_CALLAZA_KPP"] = callaza_l_drOld["U_CALLAZA_KPP"];
                            callaza_l_drNew["DIC"] = callaza_l_drOld["DIC"];
                            callaza_l_drNew["NazovOP"] = callaza_l_drOld["NazovOP"];
                            callaza_l_drNew["DateReport"] = callaza_l_drOld["DateReport"];
                            callaza_l_drNew["CiastkaODPH"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drOld["CiastkaODPH"].ToString());
                            callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows.Add(callaza_l_drNew);
                            // Each detail row is attached to the single header row, so the report
                            // can group lines under the header. Rows[callaza_l_iR] works only
                            // because this table starts empty and gains one row per kept source
                            // row, which keeps the counter equal to the new row's index.
                            callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows[callaza_l_iR].SetParentRow(callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows[0]);
                            callaza_l_iR++;
                        }
                    }
                }
                else
                { // Tymto "vymyslenym" DataRow v pripade, ze nie je ziadny querovany zaznam sa dosiahne v Crystal Reports zobrazovanie headeru        
                    // This runs only when the procedure returned no rows at all. If every row was
                    // flagged "2", Riadky stays empty and no placeholder row is added.
                    callaza_l_drNew = callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].NewRow();
                    callaza_l_drNew["KodDPH"] = System.DBNull.Value;
                    callaza_l_drNew["NazovDPH"] = System.DBNull.Value;
                    callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows.Add(callaza_l_drNew);
                    callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows[0].SetParentRow(callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows[0]);
                }

                // Popisy 
                if (callaza_a_dtPopisy.Rows.Count > 0)
                {
                    callaza_l_drNew = callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].NewRow();
                    // The loop goes over the schema's label columns, so label rows whose
                    // U_CALLAZA_ITM matches no column are ignored.
                    foreach (DataColumn callaza_l_dcColumn in callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].Columns)
                    {
                        // For each label column, the matching U_CALLAZA_ITM rows are looked up. If
                        // there are duplicates the last one wins, and columns with no match stay
                        // null. The column name goes into the filter unescaped, so a quote in a
                        // name would break the expression.
                        DataRow[] callaza_l_drPopisy = callaza_a_dtPopisy.Select("U_CALLAZA_ITM='" + callaza_l_dcColumn.ColumnName + "'");
                        foreach (DataRow callaza_l_drNew1 in callaza_l_drPopisy)
                        {
                            callaza_l_drNew[callaza_l_dcColumn.ColumnName] = callaza_l_drNew1["U_CALLAZA_OBS"].ToString();
                        }
                    }
                    callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].Rows.Add(callaza_l_drNew);
                    // Rows[0] is the new label row only because the Popisy table starts empty.
                    callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows[0]);
                }
            }
            catch (Exception ex)
            { throw ex; }

            // The method returns the same DataSet it was given, now filled. The caller assigns it
            // back to callaza_i_dsData.
            return callaza_a_dsDPHZoznamDokladov;
        }

        /// <summary>
        /// This fills the KV data set in the same way as the general print, but with KV detail
        /// columns and no row filter.
        /// </summary>
        private DataSet CALLAZA_m_FillDataSetKV(ref DataSet callaza_a_dsDPHZoznamDokladov, ref DataTable callaza_a_dtInfoOFirme, ref DataTable callaza_a_dtDPHZoznamDokladov,
            ref string callaza_a_sDateFrom, ref string callaza_a_sDateTo, ref string callaza_a_sTemplateDPH, ref string callaza_a_sMenaSablony, ref DataTable callaza_a_dtPopisy,
            string callaza_a_sDatabaza)
        {
            DataRow callaza_l_drNew = null;
            try
            {
                // Hlavicka
                callaza_l_drNew = callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].NewRow();
                // The header rules are the same as in the general fill, including the int.Parse of
                // TotalsAccuracy and the null-based overrides.
                if (callaza_a_dtInfoOFirme.Rows.Count != 0)
                {
                    callaza_l_drNew["UctoJedn"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyName"];
                    callaza_l_drNew["Sidlo"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyAddr"].ToString().Replace("\r", ", ");
                    if (callaza_i_sNazovFirmy != null)
                        callaza_l_drNew["UctoJedn"] = callaza_i_sNazovFirmy;
                    if (callaza_i_sAdresa != null)
                        callaza_l_drNew["Sidlo"] = callaza_i_sAdresa;
                    callaza_l_drNew["SumDec"] = int.Parse(callaza_a_dtInfoOFirme.Rows[0]["TotalsAccuracy"].ToString());
                }
                else
                {
                    callaza_l_drNew["UctoJedn"] = System.DBNull.Value;
                    callaza_l_drNew["Sidlo"] = System.DBNull.Value;
                    callaza_l_drNew["SumDec"] = 0;
                }
                callaza_l_drNew["Sablona"] = callaza_a_sTemplateDPH;
                if (callaza_a_sMenaSablony != "")
                    callaza_l_drNew["Mena"] = callaza_a_sMenaSablony;
                callaza_l_drNew["DateYearFrom"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                callaza_l_drNew["DateYearTo"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                callaza_l_drNew["User"] = CALLAZA_p_Bussiness.CALLAZA_m_GetOUSR(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
                callaza_l_drNew["StatSablony"] = callaza_i_sStatSablony;
                callaza_l_drNew["Akcia2"] = callaza_i_sAkcia2;
                // Databaza is set here as in the general fill, but CLC and Akcia3 are not.
                callaza_l_drNew["Databaza"] = callaza_a_sDatabaza;
                callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows.Add(callaza_l_drNew);
                // Detaily
                if (callaza_a_dtDPHZoznamDokladov.Rows.Count != 0)
                {
                    int callaza_l_iR = 0;
                    // Every source row is copied, so the counter equals the index of the new row
                    // on each pass.
                    foreach (DataRow callaza_l_drOld in callaza_a_dtDPHZoznamDokladov.Rows)
                    {
                        // Musia sa zaokruhlit sumy aby to nasledne sedelo v CR
                        callaza_l_drNew = callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].NewRow();
                        // Sekcia is copied as stored. It is also the only column the empty-result
                        // placeholder row sets.
                        callaza_l_drNew["Sekcia"] = callaza_l_drOld["Sekcia"];
                        callaza_l_drNew["CisDokl"] = callaza_l_drOld["CisDokl"];
                        callaza_l_drNew["KodDPH"] = callaza_l_drOld["KodDPH"];
                        callaza_l_drNew["SadzbaDPH"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drOld["SadzbaDPH"].ToString());
                        callaza_l_drNew["ICDPH"] = callaza_l_drOld["ICDPH"];
                        callaza_l_drNew["CisDoklKV"] = callaza_l_drOld["CisDoklKV"];
                        callaza_l_drNew["CisPovDoklKV"] = callaza_l_drOld["CisPovDoklKV"];
                        callaza_l_drNew["DatumKV"] = callaza_l_drOld["DatumKV"];
                        callaza_l_drNew["DatumZDP"] = callaza_l_drOld["DatumZDP"];
                        callaza_l_drNew["KodCS"] = callaza_l_drOld["KodCS"];
                        callaza_l_drNew["CiastkaZakl"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drOld["CiastkaZakl"].ToString());
                        callaza_l_drNew["CiastkaDPH"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drOld["CiastkaDPH"].ToString());
                        callaza_l_drNew["CiastkaODPH"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drOld["CiastkaODPH"].ToString());

                        // KOpr is compared below through its string form, so a value of 2 and the
                        // text "2" both match.
                        callaza_l_drNew["KOpr"] = callaza_l_drOld["KOpr"];
                        // For report type "3", rows with KOpr "2" also copy their amounts into the
                        // *Kod2 columns. All other rows get zero there, so the report can total
                        // those rows on their own.
                        if (callaza_i_sDruhVykazu == "3" && callaza_l_drOld["KOpr"].ToString() == "2")
                        {
                            callaza_l_drNew["CiastkaZaklKod2"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drOld["CiastkaZakl"].ToString());
                            callaza_l_drNew["CiastkaDPHKod2"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drOld["CiastkaDPH"].ToString());
                            callaza_l_drNew["CiastkaODPHKod2"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drOld["CiastkaODPH"].ToString());
                        }
                        else
                        {
                            // Zero goes through the same parser as the copied amounts, so both
                            // branches give these columns the same kind of value.
                            callaza_l_drNew["CiastkaZaklKod2"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal("0");
                            callaza_l_drNew["CiastkaDPHKod2"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal("0");
                            callaza_l_drNew["CiastkaODPHKod2"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal("0");
                        }
                        callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows.Add(callaza_l_drNew);
                        // Rows[callaza_l_iR] is the row just added, because Riadky starts empty
                        // and gains one row per source row.
                        callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows[callaza_l_iR].SetParentRow(callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows[0]);
                        callaza_l_iR++;
                    }
                }
                else
                { // Tymto "vymyslenym" DataRow v pripade, ze nie je ziadny querovany zaznam sa dosiahne v Crystal Reports zobrazovanie headeru        
                    // The placeholder sets only Sekcia to DBNull, so the report still has one
                    // linked detail row when the result is empty.
                    callaza_l_drNew = callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].NewRow();
                    callaza_l_drNew["Sekcia"] = System.DBNull.Value;
                    callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows.Add(callaza_l_drNew);
                    callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows[0].SetParentRow(callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows[0]);
                }

                // Popisy 
                if (callaza_a_dtPopisy.Rows.Count > 0)
                {
                    // Labels are mapped the same way as in the general fill, from U_CALLAZA_OBS by
                    // column name.
                    callaza_l_drNew = callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].NewRow();
                    foreach (DataColumn callaza_l_dcColumn in callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].Columns)
                    {
                        DataRow[] callaza_l_drPopisy = callaza_a_dtPopisy.Select("U_CALLAZA_ITM='" + callaza_l_dcColumn.ColumnName + "'");
                        foreach (DataRow callaza_l_drNew1 in callaza_l_drPopisy)
                        {
                            callaza_l_drNew[callaza_l_dcColumn.ColumnName] = callaza_l_drNew1["U_CALLAZA_OBS"].ToString();
                        }
                    }
                    callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].Rows.Add(callaza_l_drNew);
                    callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows[0]);
                }
            }
            catch (Exception ex)
            { throw ex; }

            // The KV DataSet is returned and assigned back to the shared field by the KV print.
            return callaza_a_dsDPHZoznamDokladov;
        }

        /// <summary>
        /// This fills the KH data set in the same way as the KV one, but with KH detail columns and
        /// no database field.
        /// </summary>
        private DataSet CALLAZA_m_FillDataSetKH(ref DataSet callaza_a_dsDPHZoznamDokladov, ref DataTable callaza_a_dtInfoOFirme, ref DataTable callaza_a_dtDPHZoznamDokladov,
            ref string callaza_a_sDateFrom, ref string callaza_a_sDateTo, ref string callaza_a_sTemplateDPH, ref string callaza_a_sMenaSablony, ref DataTable callaza_a_dtPopisy)
        {
            DataRow callaza_l_drNew = null;
            try
            {
                // Hlavicka
                callaza_l_drNew = callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].NewRow();
                // The header rules are the same as in the other fills.
                if (callaza_a_dtInfoOFirme.Rows.Count != 0)
                {
                    callaza_l_drNew["UctoJedn"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyName"];
                    callaza_l_drNew["Sidlo"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyAddr"].ToString().Replace("\r", ", ");
                    if (callaza_i_sNazovFirmy != null)
                        callaza_l_drNew["UctoJedn"] = callaza_i_sNazovFirmy;
                    if (callaza_i_sAdresa != null)
                        callaza_l_drNew["Sidlo"] = callaza_i_sAdresa;
                    callaza_l_drNew["SumDec"] = int.Parse(callaza_a_dtInfoOFirme.Rows[0]["TotalsAccuracy"].ToString());
                }
                else
                {
                    callaza_l_drNew["UctoJedn"] = System.DBNull.Value;
                    callaza_l_drNew["Sidlo"] = System.DBNull.Value;
                    callaza_l_drNew["SumDec"] = 0;
                }
                callaza_l_drNew["Sablona"] = callaza_a_sTemplateDPH;
                if (callaza_a_sMenaSablony != "")
                    callaza_l_drNew["Mena"] = callaza_a_sMenaSablony;
                callaza_l_drNew["DateYearFrom"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                callaza_l_drNew["DateYearTo"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                callaza_l_drNew["User"] = CALLAZA_p_Bussiness.CALLAZA_m_GetOUSR(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
                callaza_l_drNew["StatSablony"] = callaza_i_sStatSablony;
                callaza_l_drNew["Akcia2"] = callaza_i_sAkcia2;
                // The KH header sets neither Databaza, CLC nor Akcia3, so those columns keep their
                // schema defaults.
                callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows.Add(callaza_l_drNew);
                // Detaily
                if (callaza_a_dtDPHZoznamDokladov.Rows.Count != 0)
                {
                    int callaza_l_iR = 0;
                    // There is no row filter and there are no *Kod2 columns, so every source row
                    // yields exactly one Riadky row.
                    foreach (DataRow callaza_l_drOld in callaza_a_dtDPHZoznamDokladov.Rows)
                    {
                        // Musia sa zaokruhlit sumy aby to nasledne sedelo v CR
                        callaza_l_drNew = callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].NewRow();
                        callaza_l_drNew["Sekcia"] = callaza_l_drOld["Sekcia"];
                        callaza_l_drNew["CisDokl"] = callaza_l_drOld["CisDokl"];
                        callaza_l_drNew["KodDPH"] = callaza_l_drOld["KodDPH"];
                        callaza_l_drNew["SadzbaDPH"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drOld["SadzbaDPH"].ToString());
                        // KH copies DIC, CisDoklKH, DatumKH, KodPP, NazovOP and DateReport. The KV
                        // layout copies ICDPH, CisDoklKV, CisPovDoklKV, DatumKV and KodCS instead.
                        callaza_l_drNew["DIC"] = callaza_l_drOld["DIC"];
                        callaza_l_drNew["CisDoklKH"] = callaza_l_drOld["CisDoklKH"];
                        callaza_l_drNew["DatumKH"] = callaza_l_drOld["DatumKH"];
                        callaza_l_drNew["DatumZDP"] = callaza_l_drOld["DatumZDP"];
                        callaza_l_drNew["CiastkaZakl"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drOld["CiastkaZakl"].ToString());
                        callaza_l_drNew["CiastkaDPH"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drOld["CiastkaDPH"].ToString());
                        callaza_l_drNew["CiastkaODPH"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drOld["CiastkaODPH"].ToString());

                        callaza_l_drNew["KodPP"] = callaza_l_drOld["KodPP"];
                        callaza_l_drNew["NazovOP"] = callaza_l_drOld["NazovOP"];
                        callaza_l_drNew["DateReport"] = callaza_l_drOld["DateReport"];
                        callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows.Add(callaza_l_drNew);
                        // Each detail row is linked to header row 0 right after it is added, as in
                        // the other fills.
                        callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows[callaza_l_iR].SetParentRow(callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows[0]);
                        callaza_l_iR++;
                    }
                }
                else
                { // Tymto "vymyslenym" DataRow v pripade, ze nie je ziadny querovany zaznam sa dosiahne v Crystal Reports zobrazovanie headeru        
                    // With an empty result, a single placeholder row with a DBNull Sekcia is added
                    // and linked.
                    callaza_l_drNew = callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].NewRow();
                    callaza_l_drNew["Sekcia"] = System.DBNull.Value;
                    callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows.Add(callaza_l_drNew);
                    callaza_a_dsDPHZoznamDokladov.Tables["Riadky"].Rows[0].SetParentRow(callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows[0]);
                }

                // Popisy 
                if (callaza_a_dtPopisy.Rows.Count > 0)
                {
                    // The label row is filled column by column from the KH label query.
                    callaza_l_drNew = callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].NewRow();
                    foreach (DataColumn callaza_l_dcColumn in callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].Columns)
                    {
                        DataRow[] callaza_l_drPopisy = callaza_a_dtPopisy.Select("U_CALLAZA_ITM='" + callaza_l_dcColumn.ColumnName + "'");
                        foreach (DataRow callaza_l_drNew1 in callaza_l_drPopisy)
                        {
                            callaza_l_drNew[callaza_l_dcColumn.ColumnName] = callaza_l_drNew1["U_CALLAZA_OBS"].ToString();
                        }
                    }
                    callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].Rows.Add(callaza_l_drNew);
                    callaza_a_dsDPHZoznamDokladov.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsDPHZoznamDokladov.Tables["DPHZoznamDokladov"].Rows[0]);
                }
            }
            catch (Exception ex)
            { throw ex; }

            // The KH DataSet is returned and assigned back to the shared field by the KH print.
            return callaza_a_dsDPHZoznamDokladov;
        }

        /// <summary>
        /// This runs on the viewer thread. Exceptions are shown in a message box rather than
        /// rethrown, because nothing catches exceptions on this thread.
        /// </summary>
        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                // Vytvorenie zobrazenia pdf
                CALLAZA_ReportView callaza_l_clsReportView = new CALLAZA_ReportView(callaza_i_clsBusiness.CALLAZA_p_AddOn);
                callaza_l_clsReportView.CALLAZA_m_ShowReport(callaza_i_sNameRpt, "", null, callaza_i_dsData, false);
            }
            catch (Exception ex)
            {
                // The message box goes through the helper's application object. The thread then
                // ends without rethrowing the exception.
                callaza_i_clsBusiness.CALLAZA_p_SboApplication.MessageBox(callaza_i_clsClassName + ".CALLAZA_m_ThreadTlac: " + ex.Message, 1, "", "", "");
            }
        }
    }
}
