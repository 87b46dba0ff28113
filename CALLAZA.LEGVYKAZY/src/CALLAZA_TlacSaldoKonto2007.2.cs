/*
 * Turns a query result of open items into a report data set and saves it as a PDF, in one of two
 * layouts. Each public print method reads the company header fields from admin settings into a
 * one-row table and runs the caller's query. On success it loads an empty data set from an XSD
 * schema, fills it through the matching private fill method, and hands it, with the report file
 * and output directory, to CALLAZA_ReportPDF. Both fill methods write one SaldoKonto header row
 * and link their SKRiadky detail rows to it. The caption hashtable also maps logical keys to
 * result-set column names. The wrapped layout updates widths and line numbers in the caller's
 * column-parameter table.
 */
using System;
using System.Data;
using CALLAZA.Base;
using SAPbobsCOM;
using SAPbouiCOM;
using DataTable = System.Data.DataTable;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Holds only the shared business object, and every query, text lookup, parse and message goes
    /// through it, so one instance can print repeatedly with different arguments.
    /// </summary>
    public class CALLAZA_TlacSaldoKonto2007
    {
        /// <summary>
        /// Business context set by the constructor and read through CALLAZA_p_Bussiness; it
        /// supplies the settings, queries, parsing, paths and the UI application used for messages.
        /// </summary>
        private CALLAZA_Bussiness callaza_i_clsBusiness;
        /// <summary>
        /// Second key, after the add-on code, for every localized text looked up in the fill
        /// methods; changing it changes which texts CALLAZA_Lang returns.
        /// </summary>
        private string callaza_i_sReportName = "CALLAZA_TlacSaldoKonto2007";

        /// <summary>
        /// The business object is stored as given and not checked, so a null argument only fails
        /// when a print method first uses it.
        /// </summary>
        public CALLAZA_TlacSaldoKonto2007(CALLAZA_Bussiness callaza_a_clsBusiness)
        {
            callaza_i_clsBusiness = callaza_a_clsBusiness;
        }

        /// <summary>
        /// Read-only access used by both print methods and most of the fill code; the user lookup
        /// in the fill methods reads the field directly, which holds the same object.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return this.callaza_i_clsBusiness;
            }
        }

        /// <summary>
        /// This prints the open-items report in the fixed column layout, using the
        /// CALLAZA_SaldoKonto2007 schema and report. Company header details come from the admin
        /// settings, and the rows come from the given query.
        /// </summary>
        public void CALLAZA_m_TlacSaldoKonto(string callaza_a_sDatum, string CALLAZA_a_sICO, string CALLAZA_a_sKodOP, string CALLAZA_a_sNazovOP, string CALLAZA_a_sDodavateliaOdberatelia, string CALLAZA_a_sPohladavkyZavazky, string CALLAZA_a_sZalohy,
                                         ref System.Collections.Hashtable callaza_a_htNazvyStlpcov, string callaza_a_sSelectExecSaldokonto, string CALLAZA_a_sKUcet)
        {
            DataTable callaza_lt_dtData = null; //V tejto tabulke su vysledky dotazu
            DataTable callaza_lt_dtInfoOFirme = new DataTable(); //ine udaje o firme
            // Created inside the try, so a failure in its constructor goes through the same catch
            // and finally as the rest of the print.
            CALLAZA_ReportPDF callaza_lt_PDF = null;
            string callaza_lt_sReportpath = "";
            string callaza_lt_sOutputDir = "";

            try
            {
                callaza_lt_PDF = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);

                string callaza_lt_sPrintingHeader = "";
                string callaza_lt_sAdresa = "";
                string callaza_lt_sTotalsAccuracy = "";

                // Each setting is written into its ref string; if a lookup leaves one unchanged,
                // the empty initial value reaches the report, and an empty TotalsAccuracy later
                // fails int.Parse in the fill method.
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref callaza_lt_sPrintingHeader);
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref callaza_lt_sAdresa);
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_lt_sTotalsAccuracy);

                // The fill methods read these three columns back by name from Rows[0], so the
                // names here must stay in step with them.
                callaza_lt_dtInfoOFirme.Columns.Add("CompnyName", typeof(string));
                callaza_lt_dtInfoOFirme.Columns.Add("CompnyAddr", typeof(string));
                callaza_lt_dtInfoOFirme.Columns.Add("TotalsAccuracy", typeof(string));
                DataRow callaza_lt_drCompanyInfo = callaza_lt_dtInfoOFirme.NewRow();
                callaza_lt_drCompanyInfo["CompnyName"] = callaza_lt_sPrintingHeader;
                callaza_lt_drCompanyInfo["CompnyAddr"] = callaza_lt_sAdresa;
                callaza_lt_drCompanyInfo["TotalsAccuracy"] = callaza_lt_sTotalsAccuracy;
                callaza_lt_dtInfoOFirme.Rows.Add(callaza_lt_drCompanyInfo);
                // The query text carries the quoted token 'callaza_Akcia', which is replaced by
                // the literal 2 before it runs. The quotes are part of the match, so an unquoted
                // token in the query would be left as it is.
                CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectExecSaldokonto.Replace("'callaza_Akcia'", "2"), ref callaza_lt_dtData);


                // A failure comes back as data, not as an exception: the result then has a
                // CALLAZA_ErrCode column, and its first row holds CALLAZA_ErrMsg. The else branch
                // reads Rows[0], so an error result must have at least one row.
                if (!callaza_lt_dtData.Columns.Contains("CALLAZA_ErrCode"))
                {
                    // The data set is built empty from the XSD schema file, so the schema must
                    // define the SaldoKonto and SKRiadky tables, their columns and the relation
                    // that the fill method writes to and links through.
                    DataSet callaza_lt_dsSaldoKonto = callaza_lt_PDF.CALLAZA_m_CreateDataSetFromXSDSchema(this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_SaldoKonto2007" + this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                    callaza_lt_dsSaldoKonto = CALLAZA_m_FillDataSet(callaza_lt_dsSaldoKonto, callaza_lt_dtInfoOFirme, callaza_lt_dtData, callaza_a_sDatum, CALLAZA_a_sICO, CALLAZA_a_sKodOP, CALLAZA_a_sNazovOP,
                                                                        CALLAZA_a_sDodavateliaOdberatelia, CALLAZA_a_sPohladavkyZavazky, CALLAZA_a_sZalohy, ref callaza_a_htNazvyStlpcov,
                                                                        CALLAZA_a_sKUcet);
                    // Report file and schema share the base name CALLAZA_SaldoKonto2007, each
                    // completed with its own directory and extension from the add-on settings.
                    callaza_lt_sReportpath = this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "CALLAZA_SaldoKonto2007" + this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;
                    callaza_lt_sOutputDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                    // An empty output setting falls back to the add-on's reports directory.
                    if (callaza_lt_sOutputDir == "")
                    {
                        callaza_lt_sOutputDir = this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                    }
                    // When the directory does not exist, no PDF is created; a message naming the
                    // directory is shown and the method returns normally.
                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_lt_sOutputDir))
                    {

                        // Rendering and saving happen inside CALLAZA_ReportPDF, which receives the
                        // filled data set, the report file path and the target directory.
                        callaza_lt_PDF.CALLAZA_m_CreatePDFAndSave(callaza_lt_dsSaldoKonto, callaza_lt_sReportpath, callaza_lt_sOutputDir);
                    }
                    else
                    {
                        this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("Adresár " + callaza_lt_sOutputDir + " neexistuje!", 1);
                    }
                }
                else
                {
                    this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lt_dtData.Rows[0]["CALLAZA_ErrMsg"].ToString(), 1);
                }

            }
            catch (Exception ex)
            {
                // Passes the failure on to the caller; the finally block below still disposes both
                // tables.
                throw ex;
            }
            finally
            {
                // The result table stays null if the query call never assigned it, hence the check
                // before disposing.
                if (callaza_lt_dtData != null)
                {
                    callaza_lt_dtData.Dispose();
                }
                if (callaza_lt_dtInfoOFirme != null)
                {
                    callaza_lt_dtInfoOFirme.Dispose();
                }
            }
        }

        /// <summary>
        /// This prints the same report in the line-wrapped layout, using the
        /// CALLAZA_SaldoKonto200701 schema and report. Columns are laid out from the parameter
        /// table and wrapped at the given line length, which also updates the widths in that table.
        /// </summary>
        public void CALLAZA_m_TlacSaldoKonto01(string callaza_a_sDatum, string CALLAZA_a_sICO, string CALLAZA_a_sKodOP, string CALLAZA_a_sNazovOP, string CALLAZA_a_sDodavateliaOdberatelia, string CALLAZA_a_sPohladavkyZavazky, string CALLAZA_a_sZalohy, DataTable callaza_a_dtParametreStlpcov, int callaza_a_iDlzkaRiadka,
                                         ref System.Collections.Hashtable callaza_a_htNazvyStlpcov, string callaza_a_sSelectExecSaldokonto, string CALLAZA_a_sKUcet)
        {
            DataTable callaza_lt_dtData = null; //V tejto tabulke su vysledky dotazu
            DataTable callaza_lt_dtInfoOFirme = new DataTable(); //ine udaje o firme
            CALLAZA_ReportPDF callaza_lt_PDF = null;
            string callaza_lt_sReportpath = "";
            string callaza_lt_sOutputDir = "";

            try
            {
                callaza_lt_PDF = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);

                string callaza_lt_sPrintingHeader = "";
                string callaza_lt_sAdresa = "";
                string callaza_lt_sTotalsAccuracy = "";

                // Same three settings as the fixed layout; besides name and address, FillDataSet01
                // uses TotalsAccuracy as the number of decimal places for every float value it
                // formats.
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref callaza_lt_sPrintingHeader);
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref callaza_lt_sAdresa);
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_lt_sTotalsAccuracy);

                callaza_lt_dtInfoOFirme.Columns.Add("CompnyName", typeof(string));
                callaza_lt_dtInfoOFirme.Columns.Add("CompnyAddr", typeof(string));
                callaza_lt_dtInfoOFirme.Columns.Add("TotalsAccuracy", typeof(string));
                DataRow callaza_lt_drCompanyInfo = callaza_lt_dtInfoOFirme.NewRow();
                callaza_lt_drCompanyInfo["CompnyName"] = callaza_lt_sPrintingHeader;
                callaza_lt_drCompanyInfo["CompnyAddr"] = callaza_lt_sAdresa;
                callaza_lt_drCompanyInfo["TotalsAccuracy"] = callaza_lt_sTotalsAccuracy;
                callaza_lt_dtInfoOFirme.Rows.Add(callaza_lt_drCompanyInfo);
                // The query text carries the quoted token 'callaza_Akcia', which is replaced by
                // the literal 2 before it runs. This must match the fixed-layout variant so both
                // layouts get the same result set.
                CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectExecSaldokonto.Replace("'callaza_Akcia'", "2"), ref callaza_lt_dtData);


                // A failure comes back as a result set with a CALLAZA_ErrCode column. Its first
                // row's CALLAZA_ErrMsg is shown instead of printing.
                if (!callaza_lt_dtData.Columns.Contains("CALLAZA_ErrCode"))
                {
                    // Schema CALLAZA_SaldoKonto200701 must also provide the Hriadky table, since
                    // FillDataSet01 writes the caption lines there.
                    DataSet callaza_lt_dsSaldoKonto = callaza_lt_PDF.CALLAZA_m_CreateDataSetFromXSDSchema(this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_SaldoKonto200701" + this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                    // FillDataSet01 changes the parameter table in place, setting the widths of
                    // wide columns and each column's Riadok, so the caller sees those values after
                    // printing.
                    callaza_lt_dsSaldoKonto = CALLAZA_m_FillDataSet01(callaza_lt_dsSaldoKonto, callaza_lt_dtInfoOFirme, callaza_lt_dtData, callaza_a_sDatum, CALLAZA_a_sICO, CALLAZA_a_sKodOP, CALLAZA_a_sNazovOP,
                                                                        CALLAZA_a_sDodavateliaOdberatelia, CALLAZA_a_sPohladavkyZavazky, CALLAZA_a_sZalohy, callaza_a_dtParametreStlpcov, callaza_a_iDlzkaRiadka, ref callaza_a_htNazvyStlpcov,
                                                                        CALLAZA_a_sKUcet);
                    // The report file base name matches the schema name above, each with its own
                    // directory and extension.
                    callaza_lt_sReportpath = this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "CALLAZA_SaldoKonto200701" + this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;
                    callaza_lt_sOutputDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                    if (callaza_lt_sOutputDir == "")
                    {
                        callaza_lt_sOutputDir = this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                    }
                    // As in the fixed layout, a missing directory shows a message and skips the
                    // PDF.
                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_lt_sOutputDir))
                    {

                        callaza_lt_PDF.CALLAZA_m_CreatePDFAndSave(callaza_lt_dsSaldoKonto, callaza_lt_sReportpath, callaza_lt_sOutputDir);
                    }
                    else
                    {
                        this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("Adresár " + callaza_lt_sOutputDir + " neexistuje!", 1);
                    }
                }
                else
                {
                    this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lt_dtData.Rows[0]["CALLAZA_ErrMsg"].ToString(), 1);
                }

            }
            catch (Exception ex)
            {
                // Passes the failure on; the finally block still disposes both tables.
                throw ex;
            }
            finally
            {
                if (callaza_lt_dtData != null)
                {
                    callaza_lt_dtData.Dispose();
                }
                if (callaza_lt_dtInfoOFirme != null)
                {
                    callaza_lt_dtInfoOFirme.Dispose();
                }
            }
        }

        /// <summary>
        /// Fills the fixed layout: one SaldoKonto row with company fields, filter values, localized
        /// labels and captions, then one SKRiadky row per result row, with values copied by column
        /// name and numeric text parsed. The data set passed in is filled and returned.
        /// </summary>
        private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsSaldoKonto, DataTable callaza_a_dtInfoOFirme, DataTable callaza_a_dtSaldoKonto, string callaza_a_sDatum, string CALLAZA_a_sICO, string CALLAZA_a_sKodOP, string CALLAZA_a_sNazovOP,
                                          string CALLAZA_a_sDodavateliaOdberatelia, string CALLAZA_a_sPohladavkyZavazky, string CALLAZA_a_sZalohy, ref System.Collections.Hashtable callaza_a_htNazvyStlpcov, string CALLAZA_a_sKUcet)
        {

            DataRow callaza_lt_drSubreport = null;

            try
            {
                // SaldoKonto gets exactly one row here, and every detail row is linked to Rows[0],
                // so the table must be empty on entry, as it is when freshly built from the
                // schema.
                callaza_lt_drSubreport = callaza_a_dsSaldoKonto.Tables["SaldoKonto"].NewRow();
                callaza_lt_drSubreport["UctoJedn"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyName"];
                // Only carriage returns become a comma and space: an address stored as Main 1, CR,
                // Town prints as "Main 1, Town", while a line feed following the CR stays in the
                // text.
                callaza_lt_drSubreport["Sidlo"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyAddr"].ToString().Replace("\r", ", ");
                // TotalsAccuracy must be integer text: "2" gives 2, while an empty or non-numeric
                // setting throws FormatException and aborts the print.
                callaza_lt_drSubreport["SumDec"] = int.Parse(callaza_a_dtInfoOFirme.Rows[0]["TotalsAccuracy"].ToString());
                callaza_lt_drSubreport["ICOHl"] = CALLAZA_a_sICO;
                callaza_lt_drSubreport["KodOPHl"] = CALLAZA_a_sKodOP;
                callaza_lt_drSubreport["NazovOPHl"] = CALLAZA_a_sNazovOP;
                // Codes D and O select a localized label; any other code, including an empty one,
                // leaves DodavOdber unset.
                switch (CALLAZA_a_sDodavateliaOdberatelia)
                {
                    case "D":
                        callaza_lt_drSubreport["DodavOdber"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sReportName, "CALLAZA_m_FillDataSet_01");
                        break;
                    case "O":
                        callaza_lt_drSubreport["DodavOdber"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sReportName, "CALLAZA_m_FillDataSet_02");
                        break;
                    default:
                        break;
                }
                // The date goes through the business object's own parser, so the accepted text
                // format is whatever CALLAZA_m_ParseDateTime accepts.
                callaza_lt_drSubreport["Datum"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDateTime(callaza_a_sDatum);
                // Same pattern: P or Z picks the localized text, and any other code leaves
                // PohlZavazky unset.
                switch (CALLAZA_a_sPohladavkyZavazky)
                {
                    case "P":
                        callaza_lt_drSubreport["PohlZavazky"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sReportName, "CALLAZA_m_FillDataSet_03");
                        break;
                    case "Z":
                        callaza_lt_drSubreport["PohlZavazky"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sReportName, "CALLAZA_m_FillDataSet_04");
                        break;
                    default:
                        break;
                }
                // N or Z picks the localized text for Zalohy; any other code leaves it unset.
                switch (CALLAZA_a_sZalohy)
                {
                    case "N":
                        callaza_lt_drSubreport["Zalohy"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sReportName, "CALLAZA_m_FillDataSet_05");
                        break;
                    case "Z":
                        callaza_lt_drSubreport["Zalohy"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sReportName, "CALLAZA_m_FillDataSet_06");
                        break;
                    default:
                        break;
                }
                //popisky stlpcov v tabulke:
                callaza_lt_drSubreport["Saldokonto"] = callaza_a_htNazvyStlpcov["Saldokonto"].ToString();
                // Every caption key read here must be in the hashtable; a missing key returns null
                // from the Hashtable indexer, and ToString then throws NullReferenceException.
                callaza_lt_drSubreport["ICOOP"] = callaza_a_htNazvyStlpcov["ICOOP"].ToString();
                callaza_lt_drSubreport["SkupinaOP"] = callaza_a_htNazvyStlpcov["SkupinaOP"].ToString();
                callaza_lt_drSubreport["Sledovanie"] = callaza_a_htNazvyStlpcov["Sledovanie"].ToString();
                callaza_lt_drSubreport["TypDokladov"] = callaza_a_htNazvyStlpcov["TypDokladov"].ToString();
                callaza_lt_drSubreport["ZalohFakt"] = callaza_a_htNazvyStlpcov["ZalohFakt"].ToString();
                callaza_lt_drSubreport["Vytlacil"] = callaza_a_htNazvyStlpcov["Vytlacil"].ToString();
                callaza_lt_drSubreport["Strana"] = callaza_a_htNazvyStlpcov["Strana"].ToString();
                callaza_lt_drSubreport["VytlacDna"] = callaza_a_htNazvyStlpcov["VytlacDna"].ToString();
                callaza_lt_drSubreport["KodOP"] = callaza_a_htNazvyStlpcov["KodOP"].ToString();
                callaza_lt_drSubreport["NazovOP"] = callaza_a_htNazvyStlpcov["NazovOP"].ToString();
                callaza_lt_drSubreport["UcetHK"] = callaza_a_htNazvyStlpcov["UcetHK"].ToString();
                callaza_lt_drSubreport["VarSymbol"] = callaza_a_htNazvyStlpcov["VarSymbol"].ToString();
                callaza_lt_drSubreport["Doklad"] = callaza_a_htNazvyStlpcov["Doklad"].ToString();
                callaza_lt_drSubreport["DatumUct"] = callaza_a_htNazvyStlpcov["DatumUct"].ToString();
                callaza_lt_drSubreport["DatumSplat"] = callaza_a_htNazvyStlpcov["DatumSplat"].ToString();
                callaza_lt_drSubreport["DniPoSplat"] = callaza_a_htNazvyStlpcov["DniPoSplat"].ToString();
                callaza_lt_drSubreport["Poznamka"] = callaza_a_htNazvyStlpcov["Poznamka"].ToString();
                callaza_lt_drSubreport["Celkom"] = callaza_a_htNazvyStlpcov["Celkom"].ToString();
                callaza_lt_drSubreport["Vyrovnane"] = callaza_a_htNazvyStlpcov["Vyrovnane"].ToString();
                callaza_lt_drSubreport["Zostatok"] = callaza_a_htNazvyStlpcov["Zostatok"].ToString();
                // The printing user is resolved from the company connection's user name through
                // CALLAZA_m_GetOUSR.
                callaza_lt_drSubreport["User"] = CALLAZA_p_Bussiness.CALLAZA_m_GetOUSR(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
                // KUcetP carries the caption and KUcetH the value passed in, the same caption and
                // value split as ICOOP against ICOHl.
                callaza_lt_drSubreport["KUcetP"] = callaza_a_htNazvyStlpcov["KUcet"].ToString();
                callaza_lt_drSubreport["KUcetH"] = CALLAZA_a_sKUcet;


                // The header row is added before any detail row because each link below reads
                // SaldoKonto.Rows[0].
                callaza_a_dsSaldoKonto.Tables["SaldoKonto"].Rows.Add(callaza_lt_drSubreport);
                if (callaza_a_dtSaldoKonto.Rows.Count != 0)
                {
                    // Counts added detail rows so that Rows[index] is the row just added; this
                    // holds only while SKRiadky starts empty.
                    int callaza_lt_iPoradoveCislo = 0;
                    foreach (DataRow callaza_lt_drSaldoKonto in callaza_a_dtSaldoKonto.Rows)
                    {
                        callaza_lt_drSubreport = callaza_a_dsSaldoKonto.Tables["SKRiadky"].NewRow();
                        // Result columns are found by the hashtable text, the same text used as
                        // the caption above, so the query must return columns with exactly those
                        // names; an unknown name makes the DataRow indexer throw
                        // ArgumentException.
                        callaza_lt_drSubreport["KodOP"] = callaza_lt_drSaldoKonto[callaza_a_htNazvyStlpcov["KodOP"].ToString()];
                        callaza_lt_drSubreport["NazovOP"] = callaza_lt_drSaldoKonto[callaza_a_htNazvyStlpcov["NazovOP"].ToString()];
                        callaza_lt_drSubreport["UcetHK"] = callaza_lt_drSaldoKonto[callaza_a_htNazvyStlpcov["UcetHK"].ToString()];
                        callaza_lt_drSubreport["VarSymbol"] = callaza_lt_drSaldoKonto[callaza_a_htNazvyStlpcov["VarSymbol"].ToString()];
                        // TypDokl is a separate key from the TypDokladov caption, so the hashtable
                        // needs both.
                        callaza_lt_drSubreport["TypDokl"] = callaza_lt_drSaldoKonto[callaza_a_htNazvyStlpcov["TypDokl"].ToString()];
                        callaza_lt_drSubreport["Doklad"] = callaza_lt_drSaldoKonto[callaza_a_htNazvyStlpcov["Doklad"].ToString()];
                        callaza_lt_drSubreport["DatumUct"] = callaza_lt_drSaldoKonto[callaza_a_htNazvyStlpcov["DatumUct"].ToString()];
                        callaza_lt_drSubreport["DatumSplat"] = callaza_lt_drSaldoKonto[callaza_a_htNazvyStlpcov["DatumSplat"].ToString()];
                        // A DBNull cell converts to an empty string, so a null or empty days value
                        // leaves DniPoSplat unset instead of being parsed; any other text goes
                        // through CALLAZA_m_ParseInt.
                        if (!callaza_lt_drSaldoKonto[callaza_a_htNazvyStlpcov["DniPoSplat"].ToString()].ToString().Equals(string.Empty))
                        {
                            callaza_lt_drSubreport["DniPoSplat"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseInt(callaza_lt_drSaldoKonto[callaza_a_htNazvyStlpcov["DniPoSplat"].ToString()].ToString());
                        }
                        callaza_lt_drSubreport["Poznamka"] = callaza_lt_drSaldoKonto[callaza_a_htNazvyStlpcov["Poznamka"].ToString()];
                        // The three amount columns follow the same rule with
                        // CALLAZA_m_ParseDecimal: empty stays unset, and anything else is parsed.
                        if (!callaza_lt_drSaldoKonto[callaza_a_htNazvyStlpcov["Celkom"].ToString()].ToString().Equals(string.Empty))
                        {
                            callaza_lt_drSubreport["Celkom"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lt_drSaldoKonto[callaza_a_htNazvyStlpcov["Celkom"].ToString()].ToString());
                        }
                        if (!callaza_lt_drSaldoKonto[callaza_a_htNazvyStlpcov["Vyrovnane"].ToString()].ToString().Equals(string.Empty))
                        {
                            callaza_lt_drSubreport["Vyrovnane"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lt_drSaldoKonto[callaza_a_htNazvyStlpcov["Vyrovnane"].ToString()].ToString());
                        }
                        if (!callaza_lt_drSaldoKonto[callaza_a_htNazvyStlpcov["Zostatok"].ToString()].ToString().Equals(string.Empty))
                        {
                            callaza_lt_drSubreport["Zostatok"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lt_drSaldoKonto[callaza_a_htNazvyStlpcov["Zostatok"].ToString()].ToString());
                        }


                        callaza_a_dsSaldoKonto.Tables["SKRiadky"].Rows.Add(callaza_lt_drSubreport);
                        callaza_a_dsSaldoKonto.Tables["SKRiadky"].Rows[callaza_lt_iPoradoveCislo].SetParentRow(callaza_a_dsSaldoKonto.Tables["SaldoKonto"].Rows[0]);
                        callaza_lt_iPoradoveCislo++;
                    }
                } //if (CALLAZA_a_dtSaldoKonto.Rows.Count != 0)
                else
                {
                    // With no result rows, one SKRiadky row is still added and linked, with
                    // OPNazov set to DBNull, so the header row has a child in the data set.
                    callaza_lt_drSubreport = callaza_a_dsSaldoKonto.Tables["SKRiadky"].NewRow();
                    callaza_lt_drSubreport["OPNazov"] = System.DBNull.Value;
                    callaza_a_dsSaldoKonto.Tables["SKRiadky"].Rows.Add(callaza_lt_drSubreport);
                    callaza_a_dsSaldoKonto.Tables["SKRiadky"].Rows[0].SetParentRow(callaza_a_dsSaldoKonto.Tables["SaldoKonto"].Rows[0]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // The filled argument itself is returned, and the print method simply reassigns its
            // variable to it.
            return callaza_a_dsSaldoKonto;
        }


        /// <summary>
        /// Fills the wrapped layout: a header row like the fixed layout's but without SumDec and
        /// most captions, then caption lines in Hriadky and value lines in SKRiadky, wrapped at
        /// callaza_a_iDlzkaRiadka using the parameter table. That table needs Nazov, Dlzka as int,
        /// Typ and Riadok read back as int, and its row order sets the column order.
        /// </summary>
        private DataSet CALLAZA_m_FillDataSet01(DataSet callaza_a_dsSaldoKonto, DataTable callaza_a_dtInfoOFirme, DataTable callaza_a_dtSaldoKonto, string callaza_a_sDatum, string CALLAZA_a_sICO, string CALLAZA_a_sKodOP, string CALLAZA_a_sNazovOP,
                                          string CALLAZA_a_sDodavateliaOdberatelia, string CALLAZA_a_sPohladavkyZavazky, string CALLAZA_a_sZalohy, DataTable callaza_a_dtParametreStlpcov, int callaza_a_iDlzkaRiadka, ref System.Collections.Hashtable callaza_a_htNazvyStlpcov, string CALLAZA_a_sKUcet)
        {

            DataRow callaza_lt_drSubreport = null;
            // Separator placed after each caption in a Hriadky line, only while that line is still
            // shorter than the line length.
            string callaza_lt_sRiadkovac = "|";
            // Separator appended after every value in an SKRiadky line, with no length check.
            string callaza_lt_sPrazdnyReport = " ";

            try
            {
                callaza_lt_drSubreport = callaza_a_dsSaldoKonto.Tables["SaldoKonto"].NewRow();
                // Only the name and address are taken from the company table here; TotalsAccuracy
                // is read later, once for each float value.
                callaza_lt_drSubreport["UctoJedn"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyName"];
                callaza_lt_drSubreport["Sidlo"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyAddr"].ToString().Replace("\r", ", ");
                //popisky stlpcov v tabulke:
                callaza_lt_drSubreport["Saldokonto"] = callaza_a_htNazvyStlpcov["Saldokonto"].ToString();
                callaza_lt_drSubreport["ICOOP"] = callaza_a_htNazvyStlpcov["ICOOP"].ToString();
                callaza_lt_drSubreport["SkupinaOP"] = callaza_a_htNazvyStlpcov["SkupinaOP"].ToString();
                callaza_lt_drSubreport["Sledovanie"] = callaza_a_htNazvyStlpcov["Sledovanie"].ToString();
                callaza_lt_drSubreport["TypDokladov"] = callaza_a_htNazvyStlpcov["TypDokladov"].ToString();
                callaza_lt_drSubreport["ZalohFakt"] = callaza_a_htNazvyStlpcov["ZalohFakt"].ToString();
                callaza_lt_drSubreport["Vytlacil"] = callaza_a_htNazvyStlpcov["Vytlacil"].ToString();
                callaza_lt_drSubreport["Strana"] = callaza_a_htNazvyStlpcov["Strana"].ToString();
                callaza_lt_drSubreport["VytlacDna"] = callaza_a_htNazvyStlpcov["VytlacDna"].ToString();
                callaza_lt_drSubreport["KodOP"] = callaza_a_htNazvyStlpcov["KodOP"].ToString();
                callaza_lt_drSubreport["NazovOP"] = callaza_a_htNazvyStlpcov["NazovOP"].ToString();
                callaza_lt_drSubreport["ICOHl"] = CALLAZA_a_sICO;
                callaza_lt_drSubreport["KodOPHl"] = CALLAZA_a_sKodOP;
                callaza_lt_drSubreport["NazovOPHl"] = CALLAZA_a_sNazovOP;
                // Same code-to-label mapping and text ids as the fixed layout.
                switch (CALLAZA_a_sDodavateliaOdberatelia)
                {
                    case "D":
                        callaza_lt_drSubreport["DodavOdber"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sReportName, "CALLAZA_m_FillDataSet_01");
                        break;
                    case "O":
                        callaza_lt_drSubreport["DodavOdber"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sReportName, "CALLAZA_m_FillDataSet_02");
                        break;
                    default:
                        break;
                }
                callaza_lt_drSubreport["Datum"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDateTime(callaza_a_sDatum);
                switch (CALLAZA_a_sPohladavkyZavazky)
                {
                    case "P":
                        callaza_lt_drSubreport["PohlZavazky"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sReportName, "CALLAZA_m_FillDataSet_03");
                        break;
                    case "Z":
                        callaza_lt_drSubreport["PohlZavazky"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sReportName, "CALLAZA_m_FillDataSet_04");
                        break;
                    default:
                        break;
                }
                switch (CALLAZA_a_sZalohy)
                {
                    case "N":
                        callaza_lt_drSubreport["Zalohy"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sReportName, "CALLAZA_m_FillDataSet_05");
                        break;
                    case "Z":
                        callaza_lt_drSubreport["Zalohy"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sReportName, "CALLAZA_m_FillDataSet_06");
                        break;
                    default:
                        break;
                }

                // Same user lookup as the fixed layout, through the field.
                callaza_lt_drSubreport["User"] = CALLAZA_p_Bussiness.CALLAZA_m_GetOUSR(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
                callaza_lt_drSubreport["KUcetP"] = callaza_a_htNazvyStlpcov["KUcet"].ToString();
                callaza_lt_drSubreport["KUcetH"] = CALLAZA_a_sKUcet;


                callaza_a_dsSaldoKonto.Tables["SaldoKonto"].Rows.Add(callaza_lt_drSubreport);
                // Column resizing, caption wrapping and value lines all run only when there are
                // result rows; otherwise only the placeholder row below is added, and the
                // parameter table keeps its widths and Riadok values.
                if (callaza_a_dtSaldoKonto.Rows.Count != 0)
                {
                    // Columns configured wider than 39 characters are resized to their content,
                    // while narrower columns keep their configured width; the threshold is text
                    // because it is joined into a Select filter.
                    string callaza_lt_sSirka = "39";

                    // Holds, for each wide column, its name and the width being computed, starting
                    // from the length of the caption.
                    DataTable callaza_lt_dtSkratit = new DataTable("Skratit");
                    callaza_lt_dtSkratit.Columns.Add("Nazov", typeof(string));
                    callaza_lt_dtSkratit.Columns.Add("Dlzka", typeof(int));


                    // For example, a column Poznamka configured at 100 enters this table with
                    // width 8, the length of its name.
                    foreach (DataRow callaza_lt_dr in callaza_a_dtParametreStlpcov.Select("Dlzka>" + callaza_lt_sSirka))
                    {
                        DataRow callaza_lt_drS = callaza_lt_dtSkratit.NewRow();
                        callaza_lt_drS["Nazov"] = callaza_lt_dr["Nazov"].ToString();
                        callaza_lt_drS["Dlzka"] = callaza_lt_dr["Nazov"].ToString().Length;
                        callaza_lt_dtSkratit.Rows.Add(callaza_lt_drS);

                    }
                    // Each wide column grows to its longest cell text over all rows. Continuing
                    // the example, a longest note of 25 characters sets 25, so the width can end
                    // well below the configured 100. Lengths are measured on raw cell text, not on
                    // the formatted output of float columns.
                    foreach (DataRow callaza_lt_dr in callaza_a_dtSaldoKonto.Rows)
                    {
                        foreach (DataRow callaza_lt_drS in callaza_lt_dtSkratit.Rows)
                        {
                            if ((int)callaza_lt_drS["Dlzka"] < callaza_lt_dr[callaza_lt_drS["Nazov"].ToString()].ToString().Length)
                            {
                                callaza_lt_drS["Dlzka"] = callaza_lt_dr[callaza_lt_drS["Nazov"].ToString()].ToString().Length;
                            }
                        }

                    }
                    // Writes each computed width back into the caller's parameter table, updating
                    // the first row whose Nazov matches.
                    foreach (DataRow callaza_lt_dr in callaza_lt_dtSkratit.Rows)
                    {
                        callaza_a_dtParametreStlpcov.Select("Nazov='" + callaza_lt_dr["Nazov"] + "'")[0]["Dlzka"] = callaza_lt_dr["Dlzka"];
                    }


                    // Captions are laid out in parameter order into lines of at most
                    // callaza_a_iDlzkaRiadka characters where they fit; pom counts the current
                    // caption line and is stored per column in Riadok, which later decides where
                    // value lines break.
                    callaza_lt_drSubreport = callaza_a_dsSaldoKonto.Tables["Hriadky"].NewRow();
                    string callaza_lt_sPrekladajuciString = string.Empty;
                    int callaza_lt_pom = 0;
                    foreach (DataRow callaza_lt_drPS in callaza_a_dtParametreStlpcov.Rows)
                    {
                        if ((callaza_lt_sPrekladajuciString.Length + (int)callaza_lt_drPS["Dlzka"]) > callaza_a_iDlzkaRiadka)
                        {
                            callaza_lt_drSubreport["Popis"] = callaza_lt_sPrekladajuciString;
                            callaza_a_dsSaldoKonto.Tables["Hriadky"].Rows.Add(callaza_lt_drSubreport);
                            // Caption rows are linked by index pom, which equals the number of
                            // lines already added while Hriadky starts empty.
                            callaza_a_dsSaldoKonto.Tables["Hriadky"].Rows[callaza_lt_pom].SetParentRow(callaza_a_dsSaldoKonto.Tables["SaldoKonto"].Rows[0]);
                            callaza_lt_pom++;
                            callaza_lt_drSubreport = callaza_a_dsSaldoKonto.Tables["Hriadky"].NewRow();
                            callaza_lt_sPrekladajuciString = string.Empty;
                        }
                        // Float, integer and date captions are right-aligned with PadLeft to sit
                        // over right-aligned values; all other types are left-aligned. Padding
                        // never truncates, so a caption longer than its width lengthens the line.
                        switch (callaza_lt_drPS["Typ"].ToString())
                        {
                            case "ft_Float":
                            case "ft_Integer":
                            case "ft_Date":
                                callaza_lt_sPrekladajuciString += callaza_lt_drPS["Nazov"].ToString().PadLeft((int)callaza_lt_drPS["Dlzka"]);
                                break;
                            default:
                                callaza_lt_sPrekladajuciString += callaza_lt_drPS["Nazov"].ToString().PadRight((int)callaza_lt_drPS["Dlzka"]);
                                break;
                        }
                        // The bar is added only while the line is shorter than the limit, so a
                        // line filled exactly to the limit ends without one.
                        if (callaza_lt_sPrekladajuciString.Length < callaza_a_iDlzkaRiadka)
                        {
                            callaza_lt_sPrekladajuciString += callaza_lt_sRiadkovac;

                        }
                        // Riadok is set after any line break above, so it holds the caption line
                        // this column actually landed on.
                        callaza_lt_drPS["Riadok"] = callaza_lt_pom;
                    }
                    // Flushes the last, partly filled caption line, which is non-empty whenever
                    // the parameter table has rows.
                    if (!callaza_lt_sPrekladajuciString.Equals(string.Empty))
                    {
                        callaza_lt_drSubreport["Popis"] = callaza_lt_sPrekladajuciString;
                        callaza_a_dsSaldoKonto.Tables["Hriadky"].Rows.Add(callaza_lt_drSubreport);
                        callaza_a_dsSaldoKonto.Tables["Hriadky"].Rows[callaza_lt_pom].SetParentRow(callaza_a_dsSaldoKonto.Tables["SaldoKonto"].Rows[0]);
                    }

                    // pom is reused to hold the Riadok of the previous column; a change between
                    // two consecutive columns closes the current value line.
                    callaza_lt_pom = 0;
                    int callaza_lt_PoradoveCislo = 0;
                    // Each result row becomes one value line per caption line, followed by a
                    // separator line.
                    foreach (DataRow callaza_lt_drSubreportData in callaza_a_dtSaldoKonto.Rows)
                    {
                        callaza_lt_drSubreport = callaza_a_dsSaldoKonto.Tables["SKRiadky"].NewRow();
                        callaza_lt_sPrekladajuciString = string.Empty;
                        foreach (DataRow callaza_lt_drPS in callaza_a_dtParametreStlpcov.Rows)
                        {
                            // Value lines break at the same columns as the caption lines, but the
                            // break point comes from Riadok, not from the length of the value
                            // text.
                            if (callaza_lt_pom != (int)callaza_lt_drPS["Riadok"])
                            {
                                callaza_lt_pom = (int)callaza_lt_drPS["Riadok"];

                                callaza_lt_drSubreport["Hodnota"] = callaza_lt_sPrekladajuciString;
                                callaza_a_dsSaldoKonto.Tables["SKRiadky"].Rows.Add(callaza_lt_drSubreport);
                                callaza_a_dsSaldoKonto.Tables["SKRiadky"].Rows[callaza_lt_PoradoveCislo].SetParentRow(callaza_a_dsSaldoKonto.Tables["SaldoKonto"].Rows[0]);
                                callaza_lt_PoradoveCislo++;
                                callaza_lt_drSubreport = callaza_a_dsSaldoKonto.Tables["SKRiadky"].NewRow();
                                callaza_lt_sPrekladajuciString = string.Empty;
                            }
                            switch (callaza_lt_drPS["Typ"].ToString())
                            {
                                case "ft_Float":
                                    // Float values are parsed as decimal text and formatted with
                                    // the company's totals precision. A non-empty float cell must
                                    // therefore hold parseable number text; an empty cell prints
                                    // as blanks of the column width.
                                    if (callaza_lt_drSubreportData[callaza_lt_drPS["Nazov"].ToString()].ToString().Equals(string.Empty))
                                    {
                                        callaza_lt_sPrekladajuciString += string.Empty.PadLeft((int)callaza_lt_drPS["Dlzka"]);
                                        break;
                                    }
                                    callaza_lt_sPrekladajuciString += CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(decimal.Parse(callaza_lt_drSubreportData[callaza_lt_drPS["Nazov"].ToString()].ToString()), int.Parse(callaza_a_dtInfoOFirme.Rows[0]["TotalsAccuracy"].ToString())).PadLeft((int)callaza_lt_drPS["Dlzka"]);
                                    break;
                                case "ft_Integer":
                                case "ft_Date":
                                    // Integer and date cells are right-aligned as their raw text,
                                    // with no parsing or formatting.
                                    callaza_lt_sPrekladajuciString += (callaza_lt_drSubreportData[callaza_lt_drPS["Nazov"].ToString()].ToString()).PadLeft((int)callaza_lt_drPS["Dlzka"]);
                                    break;
                                default:
                                    // Other cells are left-aligned; text longer than the width is
                                    // not cut and pushes later columns to the right, and only the
                                    // resized wide columns are sized to their longest raw value.
                                    callaza_lt_sPrekladajuciString += (callaza_lt_drSubreportData[callaza_lt_drPS["Nazov"].ToString()].ToString()).PadRight((int)callaza_lt_drPS["Dlzka"]);
                                    break;
                            }

                            // One space follows every value, giving each column a slot
                            // corresponding to the bar after its caption.
                            callaza_lt_sPrekladajuciString += callaza_lt_sPrazdnyReport;
                        }
                        // Closes the last value line of this record.
                        if (!callaza_lt_sPrekladajuciString.Equals(string.Empty))
                        {
                            callaza_lt_drSubreport["Hodnota"] = callaza_lt_sPrekladajuciString;
                            callaza_a_dsSaldoKonto.Tables["SKRiadky"].Rows.Add(callaza_lt_drSubreport);
                            callaza_a_dsSaldoKonto.Tables["SKRiadky"].Rows[callaza_lt_PoradoveCislo].SetParentRow(callaza_a_dsSaldoKonto.Tables["SaldoKonto"].Rows[0]);

                        }
                        callaza_lt_PoradoveCislo++;
                        callaza_lt_drSubreport = callaza_a_dsSaldoKonto.Tables["SKRiadky"].NewRow();
                        // A line of underscores as long as callaza_a_iDlzkaRiadka separates
                        // records; with a line length of 20 it is 20 underscores.
                        callaza_lt_drSubreport["Hodnota"] = string.Empty.PadRight(callaza_a_iDlzkaRiadka, '_');
                        callaza_a_dsSaldoKonto.Tables["SKRiadky"].Rows.Add(callaza_lt_drSubreport);
                        callaza_a_dsSaldoKonto.Tables["SKRiadky"].Rows[callaza_lt_PoradoveCislo].SetParentRow(callaza_a_dsSaldoKonto.Tables["SaldoKonto"].Rows[0]);
                        callaza_lt_PoradoveCislo++;

                    }
                } //if (CALLAZA_a_dtSaldoKonto.Rows.Count != 0)
                else
                {
                    // As in the fixed layout, an empty result still gets one linked SKRiadky row,
                    // so the header has a child; Hriadky gets no caption lines in that case.
                    callaza_lt_drSubreport = callaza_a_dsSaldoKonto.Tables["SKRiadky"].NewRow();
                    callaza_lt_drSubreport["OPNazov"] = System.DBNull.Value;
                    callaza_a_dsSaldoKonto.Tables["SKRiadky"].Rows.Add(callaza_lt_drSubreport);
                    callaza_a_dsSaldoKonto.Tables["SKRiadky"].Rows[0].SetParentRow(callaza_a_dsSaldoKonto.Tables["SaldoKonto"].Rows[0]);
                }
            }
            catch (Exception ex)
            {
                // Passes any failure on to the print method, whose finally block then disposes its
                // tables.
                throw ex;
            }

            // Returns the same data set instance that was passed in, now filled.
            return callaza_a_dsSaldoKonto;
        }

    }
}
