/*
 * Produces a PDF cash receipt voucher for one incoming payment. The public method reads company
 * header values from the business layer into a one-row table, then runs the caller's queries for
 * the payment, its sender and its lines. For document types other than "A" it also runs the query
 * that lists the document tables. Once it has checked for exactly one payment row with a nonzero
 * cash amount, it builds a dataset from the XSD schema, passes everything to
 * CALLAZA_m_FillDataSet, and renders the report file into the output directory. The fill method
 * copies the values into the PrijmovyPD, PrijateOd, Firma and Riadky tables and links each child
 * row to the single header row.
 */
namespace CALLAZA.LEGVYKAZY
{
    using System;
    using System.Data;
    using CALLAZA.Base;

    public partial class CALLAZA_TlacPrijmovyPD
    {
        /// <summary>
        /// Business layer given to the constructor. Every query, admin lookup, parse, path and
        /// message box in this class goes through it.
        /// </summary>
        private CALLAZA_Bussiness callaza_i_clsBusiness;
        #region Private variables
        /// <summary>
        /// Section key passed to CALLAZA_Lang when looking up this report's own error messages, the
        /// _02 and _03 cases.
        /// </summary>
        private string callaza_i_sReportName;
        /// <summary>
        /// Holds the last message text looked up. Each error branch overwrites it before showing
        /// it, so it carries no state between calls.
        /// </summary>
        private string callaza_i_sErrMsg;
        #endregion

        #region Constructor
        /// <summary>
        /// The business object is the only dependency. The report name is fixed here and the error
        /// text starts empty.
        /// </summary>
        public CALLAZA_TlacPrijmovyPD(CALLAZA_Bussiness callaza_a_clsBusiness)
        {
            callaza_i_sReportName = "CALLAZA_TlacPrijmovyPD";
            callaza_i_sErrMsg = string.Empty;

            callaza_i_clsBusiness = callaza_a_clsBusiness;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Read-only access to the business layer. Both methods reach everything through it, never
        /// through the field directly.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return callaza_i_clsBusiness;
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Prints the cash receipt voucher for one incoming payment. The string arguments are
        /// queries run through the business layer. The "Dokl" query may hold the placeholder
        /// callaza_parameter2 for a table name. A callaza_a_sDocType of "A" selects account lines
        /// in place of paid documents.
        /// </summary>
        public void CALLAZA_m_TlacPrijmovyPD(string callaza_a_sSelectDoslaPlatba, string callaza_a_sSelectDoslaPlatbaOdosielatel, string callaza_a_sSelectDoslaPlatbaRiadky, string callaza_a_sSelectDoslaPlatbaTabulkyDokl, string callaza_a_sSelectDoslaPlatbaRiadkyDokl, string callaza_a_sDocType, string callaza_a_sSelectDoslaPlatbaRiadkyDoklUZ)
        {
            // These stay null until their queries run. The document-table one stays null for type
            // "A".
            DataTable callaza_l_dtDoslaPlatba = null;
            DataTable callaza_l_dtDoslaPlatbaOdosielatel = null;
            DataTable callaza_l_dtDoslaPlatbaRiadky = null;
            DataTable callaza_l_dtDoslaPlatbaTabulkyDokl = null;
            // One-row table of company details built here rather than queried, so Firma always
            // gets exactly one row.
            DataTable callaza_l_dtFixneInfo = new DataTable();
            CALLAZA_ReportPDF callaza_l_clsInkasneOPD;
            DataSet callaza_l_dsiInkasneOPD;
            string callaza_l_sRptPath = "";
            string callaza_l_sOutPath = "";

            try
            {
                // Report helper bound to the same business object. It creates the dataset from the
                // schema and later renders the PDF.
                callaza_l_clsInkasneOPD = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);
                string callaza_l_sHlavicka = "";
                string callaza_l_sAdresa = "";
                string callaza_l_sObchRegister = "";
                string callaza_l_sSidloKontInfo = "";
                string callaza_l_sKontInfo = "";
                // Each lookup fills its string through ref by admin key. A string keeps its
                // initial "" unless the call assigns it.
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref callaza_l_sHlavicka);
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref callaza_l_sAdresa);
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("AdditionalIdNumber", ref callaza_l_sObchRegister);
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("FederalTaxID2", ref callaza_l_sSidloKontInfo);
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("FederalTaxID", ref callaza_l_sKontInfo);

                // These column names must match the ones CALLAZA_m_FillDataSet reads into the
                // Firma table.
                callaza_l_dtFixneInfo.Columns.Add("CompnyName", typeof(string));
                callaza_l_dtFixneInfo.Columns.Add("CompnyAddr", typeof(string));
                callaza_l_dtFixneInfo.Columns.Add("FreeZoneNo", typeof(string));
                callaza_l_dtFixneInfo.Columns.Add("TaxIdNum2", typeof(string));
                callaza_l_dtFixneInfo.Columns.Add("TaxIdNum", typeof(string));

                DataRow callaza_l_drRow = callaza_l_dtFixneInfo.NewRow();
                callaza_l_drRow["CompnyName"] = callaza_l_sHlavicka;
                callaza_l_drRow["CompnyAddr"] = callaza_l_sAdresa;
                callaza_l_drRow["FreeZoneNo"] = callaza_l_sObchRegister;
                callaza_l_drRow["TaxIdNum2"] = callaza_l_sSidloKontInfo;
                callaza_l_drRow["TaxIdNum"] = callaza_l_sKontInfo;

                callaza_l_dtFixneInfo.Rows.Add(callaza_l_drRow);

                // The three base queries always run, whatever the document type, before any check
                // of their results.
                callaza_l_dtDoslaPlatba = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectDoslaPlatba);
                callaza_l_dtDoslaPlatbaOdosielatel = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectDoslaPlatbaOdosielatel);
                callaza_l_dtDoslaPlatbaRiadky = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectDoslaPlatbaRiadky);

                // The document-table query runs only for types other than "A". For "A" the table
                // stays null, and CALLAZA_m_FillDataSet never reads it on that path.
                if (callaza_a_sDocType != "A")
                {
                    callaza_l_dtDoslaPlatbaTabulkyDokl = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectDoslaPlatbaTabulkyDokl);
                }
                
                // Exactly one payment row is required. Zero rows, or more than one, skips printing
                // and shows the _03 message instead.
                if (callaza_l_dtDoslaPlatba.Rows.Count == 1)
                {
                    // Printing goes ahead if either the local or the foreign cash amount is
                    // nonzero. For example, CashSum 0 with CashSumFC 50 prints, while both 0 shows
                    // the _02 message.
                    if (CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_dtDoslaPlatba.Rows[0]["CashSum"].ToString()) != 0 || CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_dtDoslaPlatba.Rows[0]["CashSumFC"].ToString()) != 0)
                    {
                        // The schema and the report file share the base name CALLAZA_PrijmovyPD.
                        // Each is located by its directory plus that name plus its own extension.
                        callaza_l_dsiInkasneOPD = callaza_l_clsInkasneOPD.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_PrijmovyPD" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                        // CALLAZA_m_FillDataSet fills and returns the same dataset it receives, so
                        // this assignment keeps the same object.
                        callaza_l_dsiInkasneOPD = CALLAZA_m_FillDataSet(callaza_l_dsiInkasneOPD, callaza_l_dtDoslaPlatba, callaza_l_dtDoslaPlatbaOdosielatel, callaza_l_dtDoslaPlatbaRiadky, callaza_l_dtFixneInfo, callaza_l_dtDoslaPlatbaTabulkyDokl, callaza_a_sSelectDoslaPlatbaRiadkyDokl, callaza_a_sDocType, callaza_a_sSelectDoslaPlatbaRiadkyDoklUZ);

                        callaza_l_sRptPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "CALLAZA_PrijmovyPD" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;

                        // An empty result from the business layer falls back to the add-on's
                        // reports directory.
                        callaza_l_sOutPath = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                        if (callaza_l_sOutPath == "")
                            callaza_l_sOutPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                        // The PDF is written only if the chosen directory exists. Otherwise the
                        // FileDialog message is shown with %par1% replaced by that path, and
                        // nothing is produced.
                        if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sOutPath))
                            callaza_l_clsInkasneOPD.CALLAZA_m_CreatePDFAndSave(callaza_l_dsiInkasneOPD, callaza_l_sRptPath, callaza_l_sOutPath);
                        else
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                            CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutPath), 1, "", "", "");
                        }
                    }
                    else
                    {
                        // Message for a payment with no cash amount in either currency.
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sReportName, "CALLAZA_m_TlacPrijmovyPD_02");
                        CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                else
                {
                    // Message for a payment query that did not return exactly one row.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sReportName, "CALLAZA_m_TlacPrijmovyPD_03");
                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception callaza_l_exError)
            {
                // Any exception goes up to the caller. Message boxes cover only the three checked
                // cases above.
                throw callaza_l_exError;
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Fills the schema tables in a fixed order: first the header row, then sender, company and
        /// lines. The header must come first because every child row is linked to PrijmovyPD row 0.
        /// It needs exactly one row in callaza_a_dtPrijmovyPD, which the caller checks.
        /// </summary>
        private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsPrijmovyPD, DataTable callaza_a_dtPrijmovyPD, DataTable callaza_a_dtPrijateOd, DataTable callaza_a_dtRiadky, DataTable callaza_a_dtInfoOFirme, DataTable callaza_a_dtTabulkyDokl, string callaza_a_sSelectDoslaPlatbaRiadkyDokl, string callaza_a_sDocType, string callaza_a_sSelectDoslaPlatbaRiadkyDoklUZ)
        {
            DataRow callaza_l_drRow = null;
            DataTable callaza_l_dtRiadky = null;
            DataTable callaza_l_dtRiadkyPomoc = null;
            int callaza_l_iPoradieRiadku;

            try
            {
                callaza_l_drRow = callaza_a_dsPrijmovyPD.Tables["PrijmovyPD"].NewRow();
                // Every header value comes from row 0. This is safe only because the caller has
                // already required a row count of one.
                callaza_l_drRow["DocEntry"] = callaza_a_dtPrijmovyPD.Rows[0]["DocEntry"];
                callaza_l_drRow["DocNum"] = callaza_a_dtPrijmovyPD.Rows[0]["DocNum"];
                callaza_l_drRow["CounterRef"] = callaza_a_dtPrijmovyPD.Rows[0]["CounterRef"];
                callaza_l_drRow["Comments"] = callaza_a_dtPrijmovyPD.Rows[0]["Comments"];
                callaza_l_drRow["DocDate"] = callaza_a_dtPrijmovyPD.Rows[0]["DocDate"];
                // DocDate is first copied raw. When its text is non-empty, it is replaced by the
                // parsed date in short date form. An empty value stays as copied.
                if (!callaza_a_dtPrijmovyPD.Rows[0]["DocDate"].ToString().Equals(string.Empty))
                    callaza_l_drRow["DocDate"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDateTime(callaza_a_dtPrijmovyPD.Rows[0]["DocDate"].ToString()).ToShortDateString();
                // TaxDate and VatDate are set only when non-empty. Otherwise they keep the
                // column's default from the new row.
                if (!callaza_a_dtPrijmovyPD.Rows[0]["TaxDate"].ToString().Equals(string.Empty))
                    callaza_l_drRow["TaxDate"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDateTime(callaza_a_dtPrijmovyPD.Rows[0]["TaxDate"].ToString()).ToShortDateString();
                if (!callaza_a_dtPrijmovyPD.Rows[0]["VatDate"].ToString().Equals(string.Empty))
                    callaza_l_drRow["VatDate"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDateTime(callaza_a_dtPrijmovyPD.Rows[0]["VatDate"].ToString()).ToShortDateString();
                callaza_l_drRow["DocCurr"] = callaza_a_dtPrijmovyPD.Rows[0]["DocCurr"];
                // Numeric columns are read as text and converted through the business layer's
                // decimal parser.
                callaza_l_drRow["DocRate"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_a_dtPrijmovyPD.Rows[0]["DocRate"].ToString());
                callaza_l_drRow["UserSign"] = callaza_a_dtPrijmovyPD.Rows[0]["UserSign"];
                callaza_l_drRow["DocTotal"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_a_dtPrijmovyPD.Rows[0]["DocTotal"].ToString());
                callaza_l_drRow["DocTotalFC"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_a_dtPrijmovyPD.Rows[0]["DocTotalFC"].ToString());
                callaza_l_drRow["MainCurncy"] = callaza_a_dtPrijmovyPD.Rows[0]["MainCurncy"].ToString();
                callaza_l_drRow["PrjCode"] = callaza_a_dtPrijmovyPD.Rows[0]["PrjCode"];
                callaza_l_drRow["CashAcct"] = callaza_a_dtPrijmovyPD.Rows[0]["CashAcct"];
                callaza_l_drRow["DocTotalEUR"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_a_dtPrijmovyPD.Rows[0]["DocTotalEUR"].ToString());
                callaza_l_drRow["ConvEUR"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_a_dtPrijmovyPD.Rows[0]["ConvEUR"].ToString());
                // The header records the document type argument itself, not a queried value.
                callaza_l_drRow["TypDokl"] = callaza_a_sDocType;
                callaza_l_drRow["JrnlMemo"] = callaza_a_dtPrijmovyPD.Rows[0]["JrnlMemo"].ToString();

                callaza_a_dsPrijmovyPD.Tables["PrijmovyPD"].Rows.Add(callaza_l_drRow);

                // The sender is added only when its query returned exactly one row. With zero or
                // several rows, PrijateOd stays empty.
                if (callaza_a_dtPrijateOd.Rows.Count == 1)
                {
                    callaza_l_drRow = callaza_a_dsPrijmovyPD.Tables["PrijateOd"].NewRow();
                    callaza_l_drRow["CardName"] = callaza_a_dtPrijateOd.Rows[0]["CardName"];
                    callaza_l_drRow["Address"] = callaza_a_dtPrijateOd.Rows[0]["Address"];
                    callaza_l_drRow["AddId"] = callaza_a_dtPrijateOd.Rows[0]["AddId"];
                    callaza_l_drRow["VatIdUnCmp"] = callaza_a_dtPrijateOd.Rows[0]["VatIdUnCmp"];
                    callaza_l_drRow["LicTradNum"] = callaza_a_dtPrijateOd.Rows[0]["LicTradNum"];

                    callaza_a_dsPrijmovyPD.Tables["PrijateOd"].Rows.Add(callaza_l_drRow);
                    // The link to the header uses the relation the schema defines between these
                    // tables. Rows[0] is the row just added, because this is the table's only row.
                    callaza_a_dsPrijmovyPD.Tables["PrijateOd"].Rows[0].SetParentRow(callaza_a_dsPrijmovyPD.Tables["PrijmovyPD"].Rows[0]);
                }

                // Always true when called from CALLAZA_m_TlacPrijmovyPD, because that method adds
                // exactly one row to this table.
                if (callaza_a_dtInfoOFirme.Rows.Count == 1)
                {
                    callaza_l_drRow = callaza_a_dsPrijmovyPD.Tables["Firma"].NewRow();
                    callaza_l_drRow["CompnyName"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyName"];
                    callaza_l_drRow["CompnyAddr"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyAddr"];
                    callaza_l_drRow["FreeZoneNo"] = callaza_a_dtInfoOFirme.Rows[0]["FreeZoneNo"];
                    callaza_l_drRow["TaxIdNum2"] = callaza_a_dtInfoOFirme.Rows[0]["TaxIdNum2"];
                    callaza_l_drRow["TaxIdNum"] = callaza_a_dtInfoOFirme.Rows[0]["TaxIdNum"];

                    callaza_a_dsPrijmovyPD.Tables["Firma"].Rows.Add(callaza_l_drRow);
                    callaza_a_dsPrijmovyPD.Tables["Firma"].Rows[0].SetParentRow(callaza_a_dsPrijmovyPD.Tables["PrijmovyPD"].Rows[0]);
                }

                // Counts the lines added so far. Because Riadky starts empty here, the counter
                // always equals the index of the row just added.
                callaza_l_iPoradieRiadku = 0;
                
                // Document types other than "A" build lines from the per-table queries. Type "A"
                // copies the payment's own account lines instead. This test must match the one in
                // CALLAZA_m_TlacPrijmovyPD, because callaza_a_dtTabulkyDokl is only loaded there
                // for types other than "A" and is null otherwise.
                if (callaza_a_sDocType != "A")
                {
                    string callaza_l_sSelectString = "";

                    // Each document table named in NazovTab gets its own query, and the results
                    // are gathered into callaza_l_dtRiadky. If callaza_a_dtTabulkyDokl has no
                    // rows, callaza_l_dtRiadky stays null, which is why it is checked below.
                    foreach (DataRow callaza_l_drRowTemp in callaza_a_dtTabulkyDokl.Rows)
                    {
                        // Journal entries, outgoing payments and incoming payments all use the one
                        // fixed query. Every other table name is substituted for the placeholder
                        // callaza_parameter2 in the shared query, so that query must contain that
                        // exact token.
                        if (callaza_l_drRowTemp["NazovTab"].ToString().Equals("OJDT") | callaza_l_drRowTemp["NazovTab"].ToString().Equals("OVPM") | callaza_l_drRowTemp["NazovTab"].ToString().Equals("ORCT"))
                        {
                            // Used unchanged, with no placeholder substitution.
                            callaza_l_sSelectString = callaza_a_sSelectDoslaPlatbaRiadkyDoklUZ;
                        }
                        else
                        {
                            // Replace changes every occurrence. For example, NazovTab "ABC" turns
                            // each callaza_parameter2 in the query into ABC.
                            callaza_l_sSelectString = callaza_a_sSelectDoslaPlatbaRiadkyDokl.Replace("callaza_parameter2", callaza_l_drRowTemp["NazovTab"].ToString());
                        }

                        callaza_l_dtRiadkyPomoc = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectString);
                        // The result is merged into the accumulator, which is passed by ref so the
                        // copy routine can set or extend it.
                        CALLAZA_p_Bussiness.CALLAZA_m_CopyDataTable(ref callaza_l_dtRiadkyPomoc, ref callaza_l_dtRiadky);
                    }

                    if (callaza_l_dtRiadky != null)
                    {
                        // An empty filter selects all rows, sorted ascending by InvoiceId. Every
                        // merged result must therefore have an InvoiceId column.
                        foreach (DataRow callaza_l_drRowTemp in callaza_l_dtRiadky.Select("", "InvoiceId"))
                        {
                            callaza_l_drRow = callaza_a_dsPrijmovyPD.Tables["Riadky"].NewRow();
                            callaza_l_drRow["ObjType"] = callaza_l_drRowTemp["ObjType"];
                            callaza_l_drRow["DocNum"] = callaza_l_drRowTemp["DocNum"];
                            callaza_l_drRow["NumAtCard"] = callaza_l_drRowTemp["NumAtCard"];
                            callaza_l_drRow["CtlAccount"] = callaza_l_drRowTemp["CtlAccount"];
                            if (!callaza_l_drRowTemp["DocDate"].ToString().Equals(string.Empty))
                                callaza_l_drRow["DocDate"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDateTime(callaza_l_drRowTemp["DocDate"].ToString()).ToShortDateString();
                            callaza_l_drRow["SumApplied"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTemp["SumApplied"].ToString());
                            callaza_l_drRow["AppliedFC"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTemp["AppliedFC"].ToString());
                            callaza_l_drRow["Rate"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTemp["Rate"].ToString());
                            callaza_l_drRow["MainCurncy"] = callaza_l_drRowTemp["MainCurncy"];
                            callaza_l_drRow["Curr"] = callaza_l_drRowTemp["Curr"];

                            callaza_a_dsPrijmovyPD.Tables["Riadky"].Rows.Add(callaza_l_drRow);
                            // Links the row just added, found through the counter, to the single
                            // header row.
                            callaza_a_dsPrijmovyPD.Tables["Riadky"].Rows[callaza_l_iPoradieRiadku].SetParentRow(callaza_a_dsPrijmovyPD.Tables["PrijmovyPD"].Rows[0]);
                            callaza_l_iPoradieRiadku++;
                        }
                    }
                    
                    // When no lines were found, one blank row linked to the header is added, so
                    // Riadky is never empty after this method. The counter is 0 here, so that row
                    // is Rows[0].
                    if (callaza_a_dsPrijmovyPD.Tables["Riadky"].Rows.Count == 0)
                    {
                        callaza_l_drRow = callaza_a_dsPrijmovyPD.Tables["Riadky"].NewRow();

                        callaza_a_dsPrijmovyPD.Tables["Riadky"].Rows.Add(callaza_l_drRow);
                        callaza_a_dsPrijmovyPD.Tables["Riadky"].Rows[callaza_l_iPoradieRiadku].SetParentRow(callaza_a_dsPrijmovyPD.Tables["PrijmovyPD"].Rows[0]);
                    }
                }
                else
                {
                    // Type "A" uses the payment's own lines query result and fills the account and
                    // VAT columns instead of the document columns.
                    if (callaza_a_dtRiadky != null)
                    {
                        foreach (DataRow callaza_l_drRowTemp in callaza_a_dtRiadky.Rows)
                        {
                            callaza_l_drRow = callaza_a_dsPrijmovyPD.Tables["Riadky"].NewRow();
                            callaza_l_drRow["Descrip"] = callaza_l_drRowTemp["Descrip"];
                            callaza_l_drRow["AcctCode"] = callaza_l_drRowTemp["AcctCode"];
                            callaza_l_drRow["OcrCode"] = callaza_l_drRowTemp["OcrCode"];
                            callaza_l_drRow["Rate"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTemp["Rate"].ToString());
                            callaza_l_drRow["SumApplied"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTemp["SumApplied"].ToString());
                            callaza_l_drRow["AppliedFC"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTemp["AppliedFC"].ToString());
                            callaza_l_drRow["VatAmnt"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTemp["VatAmnt"].ToString());
                            callaza_l_drRow["VatAmntFC"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTemp["VatAmntFC"].ToString());
                            callaza_l_drRow["VatGroup"] = callaza_l_drRowTemp["VatGroup"];
                            callaza_l_drRow["VatPrcnt"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRowTemp["VatPrcnt"].ToString());

                            callaza_a_dsPrijmovyPD.Tables["Riadky"].Rows.Add(callaza_l_drRow);
                            // Same indexing rule as the document path: the counter starts at 0 on
                            // an empty table, so it points at the row just added.
                            callaza_a_dsPrijmovyPD.Tables["Riadky"].Rows[callaza_l_iPoradieRiadku].SetParentRow(callaza_a_dsPrijmovyPD.Tables["PrijmovyPD"].Rows[0]);
                            callaza_l_iPoradieRiadku++;
                        }
                    }

                    // Same fallback as the document path: with no account lines, a single blank
                    // linked row is added.
                    if (callaza_a_dsPrijmovyPD.Tables["Riadky"].Rows.Count == 0)
                    {
                        callaza_l_drRow = callaza_a_dsPrijmovyPD.Tables["Riadky"].NewRow();

                        callaza_a_dsPrijmovyPD.Tables["Riadky"].Rows.Add(callaza_l_drRow);
                        callaza_a_dsPrijmovyPD.Tables["Riadky"].Rows[callaza_l_iPoradieRiadku].SetParentRow(callaza_a_dsPrijmovyPD.Tables["PrijmovyPD"].Rows[0]);
                    }
                }
            }
            catch (Exception callaza_l_exError)
            {
                throw callaza_l_exError;
            }

            // Returns the dataset it was given, now filled. No new DataSet is created.
            return callaza_a_dsPrijmovyPD;
        }
        #endregion
    }
}
