/*
 * Builds a report DataSet from a query result and a few company settings, then renders it to a PDF
 * through CALLAZA_ReportPDF. Each public entry point runs the same steps in order: put the company
 * header values into a one-row table, run the caller's query, check for an error column, create a
 * DataSet from an XSD schema, fill it, resolve and check the output directory, and write the PDF.
 * CALLAZA_m_FillDataSet fills typed columns, one detail row per result row.
 * CALLAZA_m_FillDataSet01 builds padded text lines broken at a given line length, and it rewrites
 * the caller's column parameter table while doing so. All work goes through the business object
 * given to the constructor, and each entry point disposes its local tables in a finally block.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

using SAPbouiCOM;

using CALLAZA.Base;
using DataTable = System.Data.DataTable;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_TlacSaldoKonto2007
    {
        /// <summary>
        /// Business object passed in at construction. It supplies settings, queries, parsing
        /// helpers, paths and the application used for message boxes.
        /// </summary>
        private CALLAZA_Bussiness callaza_i_clsBusiness;
        /// <summary>
        /// Report name passed, together with the add-on code and a key, to
        /// CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness to look up the localized header texts in both
        /// fill methods.
        /// </summary>
        string callaza_i_sReportName;

        /// <summary>
        /// Stores the business object and fixes the report name. No work is done until one of the
        /// print methods is called.
        /// </summary>
        public CALLAZA_TlacSaldoKonto2007(CALLAZA_Bussiness callaza_a_clsBusiness)
        {
            callaza_i_sReportName = "CALLAZA_TlacSaldoKonto2007";
            callaza_i_clsBusiness = callaza_a_clsBusiness;
        }


        /// <summary>
        /// Read-only access to the business object from the constructor. Every step in this class
        /// reaches settings, helpers and the application through it.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return callaza_i_clsBusiness;
            }
        }

        /// <summary>
        /// Entry point for the typed layout. The query text arrives in
        /// callaza_a_sSelectExecSaldokonto. callaza_a_htNazvyStlpcov is passed on to the fill
        /// method, which uses its values both as captions and as column names in the query result.
        /// The filter codes (D/O, P/Z, N/Z) only choose header texts.
        /// </summary>
        public void CALLAZA_m_TlacSaldoKonto(string callaza_a_sDatum, string CALLAZA_a_sICO, string CALLAZA_a_sKodOP, string CALLAZA_a_sNazovOP, string CALLAZA_a_sDodavateliaOdberatelia, string CALLAZA_a_sPohladavkyZavazky, string CALLAZA_a_sZalohy, ref Hashtable callaza_a_htNazvyStlpcov, string callaza_a_sSelectExecSaldokonto, string CALLAZA_a_sKUcet)
        {
            // The result table starts as null and is filled through a ref argument. The null
            // checks in the finally block cover an exception thrown before it is assigned.
            DataTable callaza_l_dtSaldoKonto = null, callaza_l_dtInfoOFirme = new DataTable();
            CALLAZA_ReportPDF callaza_l_clsReportPDF;
            // Both paths stay empty until the result passes the error check, so nothing is written
            // when the query reports an error.
            string callaza_l_sRptFileName = "", callaza_l_sPDFFileName = "";

            try
            {
                // A new PDF helper is built for each call from the same business object. It
                // creates the schema-based DataSet first and writes the PDF last.
                callaza_l_clsReportPDF = new CALLAZA_ReportPDF(this.CALLAZA_p_Bussiness);

                string callaza_l_sPrintingHeader = "",
                       callaza_l_sAddress = "",
                       callaza_l_sTotalsAccuracy = "";

                // The three settings are read by key into strings that start empty. The fill
                // method copies them into the header row later.
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref callaza_l_sPrintingHeader);
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref callaza_l_sAddress);
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_l_sTotalsAccuracy);

                DataRow callaza_l_dr;

                // This one-row table only carries the three settings to the fill method, which
                // always reads them from Rows[0].
                callaza_l_dtInfoOFirme.Columns.Add("CompnyName", typeof(string));
                callaza_l_dtInfoOFirme.Columns.Add("CompnyAddr", typeof(string));
                callaza_l_dtInfoOFirme.Columns.Add("TotalsAccuracy", typeof(string));

                callaza_l_dr = callaza_l_dtInfoOFirme.NewRow();

                callaza_l_dr["CompnyName"] = callaza_l_sPrintingHeader;
                callaza_l_dr["CompnyAddr"] = callaza_l_sAddress;
                callaza_l_dr["TotalsAccuracy"] = callaza_l_sTotalsAccuracy;
                callaza_l_dtInfoOFirme.Rows.Add(callaza_l_dr);

                // The quoted placeholder, quotes included, is swapped for the literal 2 before the
                // query runs. For example, "... 'callaza_Akcia' ..." becomes "... 2 ...". Only
                // exact matches of that token change.
                CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectExecSaldokonto.Replace("'callaza_Akcia'", "2"), ref callaza_l_dtSaldoKonto, false, false);

                // A result carrying a CALLAZA_ErrCode column is an error report rather than data.
                // Its first row holds the message shown to the user.
                if (!callaza_l_dtSaldoKonto.Columns.Contains("CALLAZA_ErrCode"))
                {
                    // The schema path is directory + base name + extension, joined with no
                    // separator. The directory setting must therefore end with its own separator
                    // for the file to be found.
                    DataSet callaza_l_dsSaldoKonto = callaza_l_clsReportPDF.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_SaldoKonto2007" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                    // The fill method returns the same DataSet instance it was given, now holding
                    // one SaldoKonto row and its SKRiadky child rows.
                    callaza_l_dsSaldoKonto = CALLAZA_m_FillDataSet(callaza_l_dsSaldoKonto, callaza_l_dtInfoOFirme, callaza_l_dtSaldoKonto, callaza_a_sDatum, CALLAZA_a_sICO, CALLAZA_a_sKodOP, CALLAZA_a_sNazovOP, CALLAZA_a_sDodavateliaOdberatelia, CALLAZA_a_sPohladavkyZavazky, CALLAZA_a_sZalohy, ref callaza_a_htNazvyStlpcov, CALLAZA_a_sKUcet);

                    // The report file uses the same base name as the schema, with the report
                    // directory and extension.
                    callaza_l_sRptFileName = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "CALLAZA_SaldoKonto2007" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;
                    // The configured output directory is preferred. Only an empty string falls
                    // back to the add-on's reports directory.
                    callaza_l_sPDFFileName = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                    if (callaza_l_sPDFFileName == "")
                    {
                        callaza_l_sPDFFileName = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                    }

                    // The PDF is written only when the chosen directory exists. Otherwise the user
                    // gets a message box naming the path and no file is created.
                    if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sPDFFileName))
                    {
                        callaza_l_clsReportPDF.CALLAZA_m_CreatePDFAndSave(callaza_l_dsSaldoKonto, callaza_l_sRptFileName, callaza_l_sPDFFileName);
                    }
                    else
                    {
                        CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("Adresár " + callaza_l_sPDFFileName + " neexistuje!", 1, "", "", "");
                    }
                }
                else
                {
                    // On this path no schema is loaded and no PDF is written. The first row must
                    // exist, because an empty error result would throw here.
                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_dtSaldoKonto.Rows[0]["CALLAZA_ErrMsg"].ToString(), 1, "", "", "");
                }

            }
            catch (Exception callaza_l_objException)
            {
                // Any failure from settings, the query, filling or rendering reaches the caller.
                // The finally block still runs first.
                throw callaza_l_objException;
            }
            finally
            {
                // Both local tables are disposed whatever the outcome. The DataSet handed to the
                // PDF helper is not disposed here.
                if (callaza_l_dtSaldoKonto != null)
                {
                    callaza_l_dtSaldoKonto.Dispose();
                }
                if (callaza_l_dtInfoOFirme != null)
                {
                    callaza_l_dtInfoOFirme.Dispose();
                }
            }
        }

        /// <summary>
        /// Same flow as CALLAZA_m_TlacSaldoKonto, but with the wrapped schema and report, and the
        /// column parameters and line length passed on. The caller's parameter table is modified
        /// during filling.
        /// </summary>
        public void CALLAZA_m_TlacSaldoKonto01(string callaza_a_sDatum, string CALLAZA_a_sICO, string CALLAZA_a_sKodOP, string CALLAZA_a_sNazovOP, string CALLAZA_a_sDodavateliaOdberatelia, string CALLAZA_a_sPohladavkyZavazky, string CALLAZA_a_sZalohy, DataTable callaza_a_dtParametreStlpcov, int callaza_a_iDlzkaRiadka, ref Hashtable callaza_a_htNazvyStlpcov, string callaza_a_sSelectExecSaldokonto, string CALLAZA_a_sKUcet)
        {
            // Locals match those in CALLAZA_m_TlacSaldoKonto. The null-initialized result table is
            // again guarded in the finally block.
            DataTable callaza_l_dtSaldoKonto = null, callaza_l_dtInfoOFirme = new DataTable();
            CALLAZA_ReportPDF callaza_l_clsReportPDF;
            string callaza_l_sRptFileName = "", callaza_l_sPDFFileName = "";

            try
            {
                callaza_l_clsReportPDF = new CALLAZA_ReportPDF(this.CALLAZA_p_Bussiness);

                string callaza_l_sPrintingHeader = "",
                       callaza_l_sAddress = "",
                       callaza_l_sTotalsAccuracy = "";

                // The same three settings are read. In this layout TotalsAccuracy also sets the
                // number of decimals used to format float values.
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref callaza_l_sPrintingHeader);
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref callaza_l_sAddress);
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_l_sTotalsAccuracy);

                DataRow callaza_l_dr;
                // Same one-row carrier table. CALLAZA_m_FillDataSet01 reads CompnyName, CompnyAddr
                // and TotalsAccuracy from Rows[0].
                callaza_l_dtInfoOFirme.Columns.Add("CompnyName", typeof(string));
                callaza_l_dtInfoOFirme.Columns.Add("CompnyAddr", typeof(string));
                callaza_l_dtInfoOFirme.Columns.Add("TotalsAccuracy", typeof(string));

                callaza_l_dr = callaza_l_dtInfoOFirme.NewRow();
                callaza_l_dr["CompnyName"] = callaza_l_sPrintingHeader;
                callaza_l_dr["CompnyAddr"] = callaza_l_sAddress;
                callaza_l_dr["TotalsAccuracy"] = callaza_l_sTotalsAccuracy;
                callaza_l_dtInfoOFirme.Rows.Add(callaza_l_dr);

                // Same placeholder substitution as the typed layout: the quoted token becomes the
                // literal 2 before the query runs.
                CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectExecSaldokonto.Replace("'callaza_Akcia'", "2"), ref callaza_l_dtSaldoKonto, false, false);

                // An error column in the result switches to the message box path, and nothing is
                // printed.
                if (!callaza_l_dtSaldoKonto.Columns.Contains("CALLAZA_ErrCode"))
                {
                    // This schema must contain a Hriadky table beside SaldoKonto and SKRiadky,
                    // because CALLAZA_m_FillDataSet01 adds rows to all three.
                    DataSet callaza_l_dsSaldoKonto = callaza_l_clsReportPDF.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_SaldoKonto200701" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                    // callaza_a_dtParametreStlpcov is changed in place: some widths shrink and
                    // every row gets a Riadok value. The caller sees those changes after this call
                    // returns.
                    callaza_l_dsSaldoKonto = CALLAZA_m_FillDataSet01(callaza_l_dsSaldoKonto, callaza_l_dtInfoOFirme, callaza_l_dtSaldoKonto, callaza_a_sDatum, CALLAZA_a_sICO, CALLAZA_a_sKodOP, CALLAZA_a_sNazovOP, CALLAZA_a_sDodavateliaOdberatelia, CALLAZA_a_sPohladavkyZavazky, CALLAZA_a_sZalohy, callaza_a_dtParametreStlpcov, callaza_a_iDlzkaRiadka, ref callaza_a_htNazvyStlpcov, CALLAZA_a_sKUcet);

                    // The report and schema share the base name CALLAZA_SaldoKonto200701.
                    callaza_l_sRptFileName = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "CALLAZA_SaldoKonto200701" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;
                    // Output directory is resolved the same way as in the typed layout, falling
                    // back when the configured value is empty.
                    callaza_l_sPDFFileName = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                    if (callaza_l_sPDFFileName == "")
                    {
                        callaza_l_sPDFFileName = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                    }

                    if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sPDFFileName))
                    {
                        callaza_l_clsReportPDF.CALLAZA_m_CreatePDFAndSave(callaza_l_dsSaldoKonto, callaza_l_sRptFileName, callaza_l_sPDFFileName);
                    }
                    else
                    {
                        CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("Adresár " + callaza_l_sPDFFileName + " neexistuje!", 1, "", "", "");
                    }
                }
                else
                {
                    // Error path: the message comes from the first row's CALLAZA_ErrMsg column,
                    // and no PDF is produced.
                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_dtSaldoKonto.Rows[0]["CALLAZA_ErrMsg"].ToString(), 1, "", "", "");
                }

            }
            catch (Exception callaza_l_objException)
            {
                // Exceptions propagate after the finally block disposes both tables.
                throw callaza_l_objException;
            }
            finally
            {
                // The result and info tables are disposed here. The filled DataSet and the
                // caller's parameter table are left alone.
                if (callaza_l_dtSaldoKonto != null)
                {
                    callaza_l_dtSaldoKonto.Dispose();
                }
                if (callaza_l_dtInfoOFirme != null)
                {
                    callaza_l_dtInfoOFirme.Dispose();
                }
            }
        }

        /// <summary>
        /// Fills the typed layout. One SaldoKonto header row takes the settings, captions and
        /// header texts. Then each result row becomes one SKRiadky row linked to that header. The
        /// hashtable is read only here, never changed.
        /// </summary>
        private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsSaldoKonto, DataTable callaza_a_dtInfoOFirme, DataTable callaza_a_dtSaldoKonto, string callaza_a_sDatum, string CALLAZA_a_sICO, string CALLAZA_a_sKodOP, string CALLAZA_a_sNazovOP, string CALLAZA_a_sDodavateliaOdberatelia, string CALLAZA_a_sPohladavkyZavazky, string CALLAZA_a_sZalohy, ref Hashtable callaza_a_htNazvyStlpcov, string CALLAZA_a_sKUcet)
        {
            DataRow callaza_l_dr = null;

            try
            {
                // The header row is built in full before any detail row. It must be added to the
                // table before the children can point to Rows[0].
                callaza_l_dr = callaza_a_dsSaldoKonto.Tables["SaldoKonto"].NewRow();

                callaza_l_dr["UctoJedn"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyName"];
                // Each carriage return becomes ", ", so "Street 1\rCity" prints as "Street 1,
                // City". A "\r\n" pair leaves the "\n" behind, giving "Street 1, \nCity".
                callaza_l_dr["Sidlo"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyAddr"].ToString().Replace("\r", ", ");
                // int.Parse throws a FormatException when TotalsAccuracy is empty or not a whole
                // number, and that aborts the whole print.
                callaza_l_dr["SumDec"] = int.Parse(callaza_a_dtInfoOFirme.Rows[0]["TotalsAccuracy"].ToString());

                callaza_l_dr["ICOHl"] = CALLAZA_a_sICO;
                callaza_l_dr["KodOPHl"] = CALLAZA_a_sKodOP;
                callaza_l_dr["NazovOPHl"] = CALLAZA_a_sNazovOP;

                // Only "D" and "O" set DodavOdber. Any other value, including null, leaves the
                // column unset in the header row.
                switch (CALLAZA_a_sDodavateliaOdberatelia)
                {
                    case "D":
                        // The text is looked up by add-on code, this report's name and a fixed
                        // key. The keys _01 to _06 cover the three choices below.
                        callaza_l_dr["DodavOdber"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sReportName, "CALLAZA_m_FillDataSet_01");
                        break;

                    case "O":
                        callaza_l_dr["DodavOdber"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sReportName, "CALLAZA_m_FillDataSet_02");
                        break;
                }

                // The date text is converted by the business helper, so its accepted formats are
                // decided there.
                callaza_l_dr["Datum"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDateTime(callaza_a_sDatum);

                // "P" and "Z" pick the PohlZavazky text. Other values leave the column unset.
                switch (CALLAZA_a_sPohladavkyZavazky)
                {
                    case "P":
                        callaza_l_dr["PohlZavazky"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sReportName, "CALLAZA_m_FillDataSet_03");
                        break;

                    case "Z":
                        callaza_l_dr["PohlZavazky"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sReportName, "CALLAZA_m_FillDataSet_04");
                        break;
                }

                // "N" and "Z" pick the Zalohy text. Other values leave the column unset.
                switch (CALLAZA_a_sZalohy)
                {
                    case "N":
                        callaza_l_dr["Zalohy"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sReportName, "CALLAZA_m_FillDataSet_05");
                        break;

                    case "Z":
                        callaza_l_dr["Zalohy"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sReportName, "CALLAZA_m_FillDataSet_06");
                        break;
                }

                // Captions come from the hashtable. A missing key returns null from the Hashtable
                // indexer, so ToString throws a NullReferenceException and the fill stops.
                callaza_l_dr["Saldokonto"] = callaza_a_htNazvyStlpcov["Saldokonto"].ToString();
                callaza_l_dr["ICOOP"] = callaza_a_htNazvyStlpcov["ICOOP"].ToString();
                callaza_l_dr["SkupinaOP"] = callaza_a_htNazvyStlpcov["SkupinaOP"].ToString();
                callaza_l_dr["Sledovanie"] = callaza_a_htNazvyStlpcov["Sledovanie"].ToString();
                callaza_l_dr["TypDokladov"] = callaza_a_htNazvyStlpcov["TypDokladov"].ToString();
                callaza_l_dr["ZalohFakt"] = callaza_a_htNazvyStlpcov["ZalohFakt"].ToString();
                callaza_l_dr["Vytlacil"] = callaza_a_htNazvyStlpcov["Vytlacil"].ToString();
                callaza_l_dr["Strana"] = callaza_a_htNazvyStlpcov["Strana"].ToString();
                callaza_l_dr["VytlacDna"] = callaza_a_htNazvyStlpcov["VytlacDna"].ToString();
                callaza_l_dr["KodOP"] = callaza_a_htNazvyStlpcov["KodOP"].ToString();
                callaza_l_dr["NazovOP"] = callaza_a_htNazvyStlpcov["NazovOP"].ToString();
                callaza_l_dr["UcetHK"] = callaza_a_htNazvyStlpcov["UcetHK"].ToString();
                callaza_l_dr["VarSymbol"] = callaza_a_htNazvyStlpcov["VarSymbol"].ToString();
                callaza_l_dr["Doklad"] = callaza_a_htNazvyStlpcov["Doklad"].ToString();
                callaza_l_dr["DatumUct"] = callaza_a_htNazvyStlpcov["DatumUct"].ToString();
                callaza_l_dr["DatumSplat"] = callaza_a_htNazvyStlpcov["DatumSplat"].ToString();
                callaza_l_dr["DniPoSplat"] = callaza_a_htNazvyStlpcov["DniPoSplat"].ToString();
                callaza_l_dr["Poznamka"] = callaza_a_htNazvyStlpcov["Poznamka"].ToString();
                callaza_l_dr["Celkom"] = callaza_a_htNazvyStlpcov["Celkom"].ToString();
                callaza_l_dr["Vyrovnane"] = callaza_a_htNazvyStlpcov["Vyrovnane"].ToString();
                callaza_l_dr["Zostatok"] = callaza_a_htNazvyStlpcov["Zostatok"].ToString();

                // The printed user value comes from passing the company connection's UserName to
                // CALLAZA_m_GetOUSR.
                callaza_l_dr["User"] = CALLAZA_p_Bussiness.CALLAZA_m_GetOUSR(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);

                // KUcetP holds the caption from the hashtable, and KUcetH holds the value the
                // caller passed in.
                callaza_l_dr["KUcetP"] = callaza_a_htNazvyStlpcov["KUcet"].ToString();
                callaza_l_dr["KUcetH"] = CALLAZA_a_sKUcet;

                // Once added, this row is Rows[0] of SaldoKonto, which is the parent every detail
                // row below is linked to.
                callaza_a_dsSaldoKonto.Tables["SaldoKonto"].Rows.Add(callaza_l_dr);

                //SKRiadky

                if (callaza_a_dtSaldoKonto.Rows.Count != 0)
                {
                    // Counts rows added in this loop, and is used as the index of the row just
                    // added.
                    int callaza_l_iCounter = 0;

                    foreach (DataRow callaza_l_drSaldoKonto in callaza_a_dtSaldoKonto.Rows)
                    {
                        callaza_l_dr = callaza_a_dsSaldoKonto.Tables["SKRiadky"].NewRow();

                        // The same hashtable value serves as the header caption and as the source
                        // column name. So each caption text must equal a column name in the query
                        // result. TypDokl is used only here.
                        callaza_l_dr["KodOP"] = callaza_l_drSaldoKonto[callaza_a_htNazvyStlpcov["KodOP"].ToString()];
                        callaza_l_dr["NazovOP"] = callaza_l_drSaldoKonto[callaza_a_htNazvyStlpcov["NazovOP"].ToString()];
                        callaza_l_dr["UcetHK"] = callaza_l_drSaldoKonto[callaza_a_htNazvyStlpcov["UcetHK"].ToString()];
                        callaza_l_dr["VarSymbol"] = callaza_l_drSaldoKonto[callaza_a_htNazvyStlpcov["VarSymbol"].ToString()];
                        callaza_l_dr["TypDokl"] = callaza_l_drSaldoKonto[callaza_a_htNazvyStlpcov["TypDokl"].ToString()];
                        callaza_l_dr["Doklad"] = callaza_l_drSaldoKonto[callaza_a_htNazvyStlpcov["Doklad"].ToString()];
                        callaza_l_dr["DatumUct"] = callaza_l_drSaldoKonto[callaza_a_htNazvyStlpcov["DatumUct"].ToString()];
                        callaza_l_dr["DatumSplat"] = callaza_l_drSaldoKonto[callaza_a_htNazvyStlpcov["DatumSplat"].ToString()];

                        // DBNull.ToString() returns an empty string, so null and empty values both
                        // skip parsing and leave DniPoSplat unset.
                        if (!callaza_l_drSaldoKonto[callaza_a_htNazvyStlpcov["DniPoSplat"].ToString()].ToString().Equals(string.Empty))
                        {
                            callaza_l_dr["DniPoSplat"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseInt(callaza_l_drSaldoKonto[callaza_a_htNazvyStlpcov["DniPoSplat"].ToString()].ToString());
                        }

                        callaza_l_dr["Poznamka"] = callaza_l_drSaldoKonto[callaza_a_htNazvyStlpcov["Poznamka"].ToString()];

                        if (!callaza_l_drSaldoKonto[callaza_a_htNazvyStlpcov["Celkom"].ToString()].ToString().Equals(string.Empty))
                        {
                            // Amount columns are parsed by the business helper only when
                            // non-empty. An empty or null source value leaves the column unset.
                            callaza_l_dr["Celkom"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drSaldoKonto[callaza_a_htNazvyStlpcov["Celkom"].ToString()].ToString());
                        }
                        if (!callaza_l_drSaldoKonto[callaza_a_htNazvyStlpcov["Vyrovnane"].ToString()].ToString().Equals(string.Empty))
                        {
                            callaza_l_dr["Vyrovnane"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drSaldoKonto[callaza_a_htNazvyStlpcov["Vyrovnane"].ToString()].ToString());
                        }
                        if (!callaza_l_drSaldoKonto[callaza_a_htNazvyStlpcov["Zostatok"].ToString()].ToString().Equals(string.Empty))
                        {
                            callaza_l_dr["Zostatok"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drSaldoKonto[callaza_a_htNazvyStlpcov["Zostatok"].ToString()].ToString());
                        }

                        // Rows are added in result order, so the report shows them in the order
                        // the query returned them.
                        callaza_a_dsSaldoKonto.Tables["SKRiadky"].Rows.Add(callaza_l_dr);
                        // The row at callaza_l_iCounter is the one just added only if SKRiadky was
                        // empty on entry. SetParentRow attaches it to the single header row
                        // through the relation defined in the schema between the two tables.
                        callaza_a_dsSaldoKonto.Tables["SKRiadky"].Rows[callaza_l_iCounter].SetParentRow(callaza_a_dsSaldoKonto.Tables["SaldoKonto"].Rows[0]);

                        // Advanced after linking, so it stays equal to the number of rows this
                        // loop has added.
                        callaza_l_iCounter += 1;
                    }
                }
                else
                {
                    // An empty result still gets one detail row, with OPNazov set to DBNull,
                    // linked to the header. The header row therefore always has at least one
                    // child.
                    callaza_l_dr = callaza_a_dsSaldoKonto.Tables["SKRiadky"].NewRow();
                    callaza_l_dr["OPNazov"] = System.DBNull.Value;
                    callaza_a_dsSaldoKonto.Tables["SKRiadky"].Rows.Add(callaza_l_dr);
                    callaza_a_dsSaldoKonto.Tables["SKRiadky"].Rows[0].SetParentRow(callaza_a_dsSaldoKonto.Tables["SaldoKonto"].Rows[0]);
                }
            }
            catch (Exception callaza_l_objException)
            {
                // Errors from parsing, missing columns or missing keys go back to the print
                // method, whose finally block disposes the tables.
                throw callaza_l_objException;
            }

            // Returns the same DataSet instance the caller passed in, now filled.
            return callaza_a_dsSaldoKonto;
        }

        /// <summary>
        /// Builds the wrapped layout: captions go into Hriadky lines and values into SKRiadky
        /// lines, both broken at callaza_a_iDlzkaRiadka, all linked to the one SaldoKonto row. The
        /// column widths and Riadok values in callaza_a_dtParametreStlpcov are changed in place.
        /// </summary>
        private DataSet CALLAZA_m_FillDataSet01(DataSet callaza_a_dsSaldoKonto, DataTable callaza_a_dtInfoOFirme, DataTable callaza_a_dtSaldoKonto, string callaza_a_sDatum, string CALLAZA_a_sICO, string CALLAZA_a_sKodOP, string CALLAZA_a_sNazovOP, string CALLAZA_a_sDodavateliaOdberatelia, string CALLAZA_a_sPohladavkyZavazky, string CALLAZA_a_sZalohy, DataTable callaza_a_dtParametreStlpcov, int callaza_a_iDlzkaRiadka, ref Hashtable callaza_a_htNazvyStlpcov, string CALLAZA_a_sKUcet)
        {
            // The same variable is reused for the header row, each Hriadky line and each SKRiadky
            // line in turn.
            DataRow callaza_l_dr = null;
            // Captions are separated by "|" and values by a single space, so each column can take
            // its width plus one character in both lines.
            string callaza_l_sLimiter = "|", callaza_l_sZnak = " ";

            try
            {
                //SaldoKonto
                callaza_l_dr = callaza_a_dsSaldoKonto.Tables["SaldoKonto"].NewRow();

                // Unlike the typed layout, no SumDec is stored here. TotalsAccuracy is read again
                // later when float values are formatted.
                callaza_l_dr["UctoJedn"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyName"];
                callaza_l_dr["Sidlo"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyAddr"].ToString().Replace("\r", ", ");

                // In this layout only these header captions go into the SaldoKonto row. The detail
                // captions are printed as Hriadky lines built from the parameter table.
                callaza_l_dr["Saldokonto"] = callaza_a_htNazvyStlpcov["Saldokonto"].ToString();
                callaza_l_dr["ICOOP"] = callaza_a_htNazvyStlpcov["ICOOP"].ToString();
                callaza_l_dr["SkupinaOP"] = callaza_a_htNazvyStlpcov["SkupinaOP"].ToString();
                callaza_l_dr["Sledovanie"] = callaza_a_htNazvyStlpcov["Sledovanie"].ToString();
                callaza_l_dr["TypDokladov"] = callaza_a_htNazvyStlpcov["TypDokladov"].ToString();
                callaza_l_dr["ZalohFakt"] = callaza_a_htNazvyStlpcov["ZalohFakt"].ToString();
                callaza_l_dr["Vytlacil"] = callaza_a_htNazvyStlpcov["Vytlacil"].ToString();
                callaza_l_dr["Strana"] = callaza_a_htNazvyStlpcov["Strana"].ToString();
                callaza_l_dr["VytlacDna"] = callaza_a_htNazvyStlpcov["VytlacDna"].ToString();
                callaza_l_dr["KodOP"] = callaza_a_htNazvyStlpcov["KodOP"].ToString();
                callaza_l_dr["NazovOP"] = callaza_a_htNazvyStlpcov["NazovOP"].ToString();

                // The caller's filter values are copied unchanged, as in the typed layout.
                callaza_l_dr["ICOHl"] = CALLAZA_a_sICO;
                callaza_l_dr["KodOPHl"] = CALLAZA_a_sKodOP;
                callaza_l_dr["NazovOPHl"] = CALLAZA_a_sNazovOP;

                // Same D/O choice as CALLAZA_m_FillDataSet. Unmatched values leave DodavOdber
                // unset.
                switch (CALLAZA_a_sDodavateliaOdberatelia)
                {
                    case "D":
                        callaza_l_dr["DodavOdber"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sReportName, "CALLAZA_m_FillDataSet_01");
                        break;

                    case "O":
                        callaza_l_dr["DodavOdber"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sReportName, "CALLAZA_m_FillDataSet_02");
                        break;
                }

                // The date text goes through the same business parsing helper as in the typed
                // layout.
                callaza_l_dr["Datum"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDateTime(callaza_a_sDatum);

                // Same P/Z choice for PohlZavazky. Unmatched values leave it unset.
                switch (CALLAZA_a_sPohladavkyZavazky)
                {
                    case "P":
                        callaza_l_dr["PohlZavazky"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sReportName, "CALLAZA_m_FillDataSet_03");
                        break;

                    case "Z":
                        callaza_l_dr["PohlZavazky"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sReportName, "CALLAZA_m_FillDataSet_04");
                        break;
                }

                // Same N/Z choice for Zalohy. Unmatched values leave it unset.
                switch (CALLAZA_a_sZalohy)
                {
                    case "N":
                        callaza_l_dr["Zalohy"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sReportName, "CALLAZA_m_FillDataSet_05");
                        break;

                    case "Z":
                        callaza_l_dr["Zalohy"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sReportName, "CALLAZA_m_FillDataSet_06");
                        break;
                }

                // User lookup from the company connection's UserName, as in the typed layout.
                callaza_l_dr["User"] = CALLAZA_p_Bussiness.CALLAZA_m_GetOUSR(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);

                // Caption from the hashtable and value from the caller, as in the typed layout.
                callaza_l_dr["KUcetP"] = callaza_a_htNazvyStlpcov["KUcet"].ToString();
                callaza_l_dr["KUcetH"] = CALLAZA_a_sKUcet;

                // Becomes SaldoKonto Rows[0], the parent of every Hriadky and SKRiadky row added
                // below.
                callaza_a_dsSaldoKonto.Tables["SaldoKonto"].Rows.Add(callaza_l_dr);

                //SKRiadky

                if (callaza_a_dtSaldoKonto.Rows.Count != 0)
                {
                    // The threshold is held as text because it is joined into the Select filter,
                    // giving "Dlzka>39". Only columns whose configured width is above it are
                    // resized.
                    string callaza_l_sSkratit = "39";
                    DataRow callaza_l_dr2 = null;
                    // Scratch table with one row per wide column, holding its name and the width
                    // found so far.
                    DataTable callaza_l_dtSkratit = new System.Data.DataTable("Skratit");

                    callaza_l_dtSkratit.Columns.Add("Nazov", typeof(string));
                    callaza_l_dtSkratit.Columns.Add("Dlzka", typeof(int));

                    // Each wide column starts at its caption length. So the final width is never
                    // shorter than the caption, even when every value is shorter.
                    foreach (DataRow callaza_l_drLen in callaza_a_dtParametreStlpcov.Select("Dlzka>" + callaza_l_sSkratit))
                    {
                        callaza_l_dr2 = callaza_l_dtSkratit.NewRow();
                        callaza_l_dr2["Nazov"] = callaza_l_drLen["Nazov"].ToString();
                        callaza_l_dr2["Dlzka"] = callaza_l_drLen["Nazov"].ToString().Length;
                        callaza_l_dtSkratit.Rows.Add(callaza_l_dr2);
                    }

                    // Each candidate is widened to the longest value string in the result. For
                    // example, configured 60, caption "Poznamka" (8) and longest value 25 give a
                    // width of 25. A longest value of 5 gives 8.
                    foreach (DataRow callaza_l_dr1 in callaza_a_dtSaldoKonto.Rows)
                    {
                        foreach (DataRow callaza_l_drSkratit in callaza_l_dtSkratit.Rows)
                        {
                            // DBNull values read as an empty string here, so they count as length
                            // 0.
                            if ((int)callaza_l_drSkratit["Dlzka"] < callaza_l_dr1[callaza_l_drSkratit["Nazov"].ToString()].ToString().Length)
                            {
                                callaza_l_drSkratit["Dlzka"] = callaza_l_dr1[callaza_l_drSkratit["Nazov"].ToString()].ToString().Length;
                            }
                        }
                    }

                    // The measured widths replace the configured ones in the caller's table. The
                    // names come from that table, so a match exists. With duplicate names, only
                    // the first matching row is updated.
                    foreach (DataRow callaza_l_drSkratit in callaza_l_dtSkratit.Rows)
                    {
                        callaza_a_dtParametreStlpcov.Select("Nazov='" + callaza_l_drSkratit["Nazov"]?.ToString() + "'")[0]["Dlzka"] = callaza_l_drSkratit["Dlzka"];
                    }

                    //HRiadky

                    callaza_l_dr = callaza_a_dsSaldoKonto.Tables["Hriadky"].NewRow();
                    // Text of the current caption line, and the index of the Hriadky line being
                    // built.
                    string callaza_l_sVypln = string.Empty;
                    int callaza_l_iCounter = 0;

                    foreach (DataRow callaza_l_drParamStlpcov in callaza_a_dtParametreStlpcov.Rows)
                    {
                        // The check runs before appending, using the width without the separator.
                        // A column that fits exactly still lands on the current line.
                        if (callaza_l_sVypln.Length + (int)callaza_l_drParamStlpcov["Dlzka"] > callaza_a_iDlzkaRiadka)
                        {
                            callaza_l_dr["Popis"] = callaza_l_sVypln;
                            callaza_a_dsSaldoKonto.Tables["Hriadky"].Rows.Add(callaza_l_dr);
                            // Indexing by callaza_l_iCounter finds the row just added only while
                            // Hriadky held no rows on entry.
                            callaza_a_dsSaldoKonto.Tables["Hriadky"].Rows[callaza_l_iCounter].SetParentRow(callaza_a_dsSaldoKonto.Tables["SaldoKonto"].Rows[0]);

                            callaza_l_iCounter++;

                            callaza_l_dr = callaza_a_dsSaldoKonto.Tables["Hriadky"].NewRow();
                            callaza_l_sVypln = string.Empty;
                        }

                        // Numbers and dates are right-aligned and other types left-aligned.
                        // PadLeft and PadRight never shorten a string, so a caption longer than
                        // its width pushes later columns to the right.
                        switch (callaza_l_drParamStlpcov["Typ"].ToString())
                        {
                            case "ft_Float":
                            case "ft_Integer":
                            case "ft_Date":
                                callaza_l_sVypln += callaza_l_drParamStlpcov["Nazov"].ToString().PadLeft((int)callaza_l_drParamStlpcov["Dlzka"]);
                                break;

                            default:
                                callaza_l_sVypln += callaza_l_drParamStlpcov["Nazov"].ToString().PadRight((int)callaza_l_drParamStlpcov["Dlzka"]);
                                break;
                        }

                        // The "|" separator is added only while the line is shorter than the
                        // limit, so a line that exactly fills the limit carries no trailing
                        // separator.
                        if (callaza_l_sVypln.Length < callaza_a_iDlzkaRiadka)
                        {
                            callaza_l_sVypln += callaza_l_sLimiter;
                        }

                        // Records which caption line this column went to. The value pass breaks
                        // its lines at the same columns so values stay under their captions.
                        callaza_l_drParamStlpcov["Riadok"] = callaza_l_iCounter;
                    }

                    // Emits the last, partly filled caption line, which the width check inside the
                    // loop never flushes.
                    if (!callaza_l_sVypln.Equals(string.Empty))
                    {
                        callaza_l_dr["Popis"] = callaza_l_sVypln;
                        callaza_a_dsSaldoKonto.Tables["Hriadky"].Rows.Add(callaza_l_dr);
                        callaza_a_dsSaldoKonto.Tables["Hriadky"].Rows[callaza_l_iCounter].SetParentRow(callaza_a_dsSaldoKonto.Tables["SaldoKonto"].Rows[0]);
                    }

                    //SKRiadky

                    callaza_l_iCounter = 0;
                    // callaza_l_iCounter2 is the index of the next SKRiadky row. It matches the
                    // row just added only while SKRiadky was empty on entry.
                    int callaza_l_iCounter2 = 0;

                    // Each result row becomes one or more value lines followed by a separator
                    // line. A value line is emitted whenever the Riadok of the next column differs
                    // from the one held in callaza_l_iCounter.
                    foreach (DataRow callaza_l_drSaldoKonto in callaza_a_dtSaldoKonto.Rows)
                    {
                        callaza_l_dr = callaza_a_dsSaldoKonto.Tables["SKRiadky"].NewRow();
                        string callaza_l_sVyplnSkRiadky = string.Empty;

                        foreach (DataRow callaza_l_drParamStlpcov in callaza_a_dtParametreStlpcov.Rows)
                        {
                            // callaza_l_iCounter is not reset between result rows, so it still
                            // holds the Riadok of the previous row's last column when a new row
                            // begins.
                            if (callaza_l_iCounter != (int)callaza_l_drParamStlpcov["Riadok"])
                            {
                                callaza_l_iCounter = (int)callaza_l_drParamStlpcov["Riadok"];
                                // Flushes the value text gathered so far for the previous caption
                                // line before starting the next.
                                callaza_l_dr["Hodnota"] = callaza_l_sVyplnSkRiadky;
                                callaza_a_dsSaldoKonto.Tables["SKRiadky"].Rows.Add(callaza_l_dr);
                                callaza_a_dsSaldoKonto.Tables["SKRiadky"].Rows[callaza_l_iCounter2].SetParentRow(callaza_a_dsSaldoKonto.Tables["SaldoKonto"].Rows[0]);

                                callaza_l_iCounter2++;

                                callaza_l_dr = callaza_a_dsSaldoKonto.Tables["SKRiadky"].NewRow();
                                callaza_l_sVyplnSkRiadky = string.Empty;
                            }

                            switch (callaza_l_drParamStlpcov["Typ"].ToString())
                            {
                                case "ft_Float":
                                    // Float values go through decimal.Parse and are printed with
                                    // TotalsAccuracy decimals. An empty or null value in a float
                                    // column prints as blanks of the column width.
                                    if (callaza_l_drSaldoKonto[callaza_l_drParamStlpcov["Nazov"].ToString()].ToString().Equals(string.Empty))
                                    {
                                        callaza_l_sVyplnSkRiadky += string.Empty.PadLeft((int)callaza_l_drParamStlpcov["Dlzka"]);
                                        break;
                                    }
                                    // decimal.Parse uses the current culture, and throws on text
                                    // it cannot read. TotalsAccuracy is parsed again for each
                                    // value.
                                    callaza_l_sVyplnSkRiadky += CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(decimal.Parse(callaza_l_drSaldoKonto[callaza_l_drParamStlpcov["Nazov"].ToString()].ToString()), int.Parse(callaza_a_dtInfoOFirme.Rows[0]["TotalsAccuracy"].ToString())).PadLeft((int)callaza_l_drParamStlpcov["Dlzka"]);
                                    break;

                                case "ft_Integer":
                                case "ft_Date":
                                    // Integer and date values are printed as their ToString text,
                                    // right-aligned to the column width without any reformatting.
                                    callaza_l_sVyplnSkRiadky += callaza_l_drSaldoKonto[callaza_l_drParamStlpcov["Nazov"].ToString()].ToString().PadLeft((int)callaza_l_drParamStlpcov["Dlzka"]);
                                    break;
                                default:
                                    // Other types are printed as text, left-aligned. Longer values
                                    // are not cut and spill past the column.
                                    callaza_l_sVyplnSkRiadky += callaza_l_drSaldoKonto[callaza_l_drParamStlpcov["Nazov"].ToString()].ToString().PadRight((int)callaza_l_drParamStlpcov["Dlzka"]);
                                    break;
                            }

                            // Every value, including the last one in a line, is followed by one
                            // space. This matches the one-character "|" between captions.
                            callaza_l_sVyplnSkRiadky += callaza_l_sZnak;
                        }

                        if (!callaza_l_sVyplnSkRiadky.Equals(string.Empty))
                        {
                            // Emits the last value line of this result row.
                            callaza_l_dr["Hodnota"] = callaza_l_sVyplnSkRiadky;
                            callaza_a_dsSaldoKonto.Tables["SKRiadky"].Rows.Add(callaza_l_dr);
                            callaza_a_dsSaldoKonto.Tables["SKRiadky"].Rows[callaza_l_iCounter2].SetParentRow(callaza_a_dsSaldoKonto.Tables["SaldoKonto"].Rows[0]);
                        }

                        callaza_l_iCounter2++;

                        callaza_l_dr = callaza_a_dsSaldoKonto.Tables["SKRiadky"].NewRow();

                        // A line of underscores as long as callaza_a_iDlzkaRiadka follows each
                        // result row. For example, length 20 gives 20 underscores.
                        callaza_l_dr["Hodnota"] = string.Empty.PadRight(callaza_a_iDlzkaRiadka, '_');

                        callaza_a_dsSaldoKonto.Tables["SKRiadky"].Rows.Add(callaza_l_dr);
                        // Linked through callaza_l_iCounter2, which counts the SKRiadky rows this
                        // loop has added.
                        callaza_a_dsSaldoKonto.Tables["SKRiadky"].Rows[callaza_l_iCounter2].SetParentRow(callaza_a_dsSaldoKonto.Tables["SaldoKonto"].Rows[0]);

                        callaza_l_iCounter2++;
                    }
                }
                else
                {
                    // An empty result produces no caption lines, and one detail row with OPNazov
                    // set to DBNull, linked to the header, as in the typed layout.
                    callaza_l_dr = callaza_a_dsSaldoKonto.Tables["SKRiadky"].NewRow();
                    callaza_l_dr["OPNazov"] = System.DBNull.Value;
                    callaza_a_dsSaldoKonto.Tables["SKRiadky"].Rows.Add(callaza_l_dr);
                    callaza_a_dsSaldoKonto.Tables["SKRiadky"].Rows[0].SetParentRow(callaza_a_dsSaldoKonto.Tables["SaldoKonto"].Rows[0]);
                }
            }
            catch (Exception callaza_l_objException)
            {
                // Parsing failures, missing columns or missing parameter rows end the fill here
                // and reach the print method.
                throw callaza_l_objException;
            }

            // Returns the same DataSet instance, now holding one SaldoKonto row with its Hriadky
            // and SKRiadky children.
            return callaza_a_dsSaldoKonto;
        }
    }
}
