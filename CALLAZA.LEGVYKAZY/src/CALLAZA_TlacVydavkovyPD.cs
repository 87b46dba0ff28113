/*
 * Prints an outgoing cash document to a PDF file. CALLAZA_m_TlacVydavkovyPD runs selects supplied
 * by the caller. It requires exactly one header row with a non-zero cash amount, builds an
 * XSD-based DataSet through CALLAZA_m_FillDataSet and saves the PDF into an output directory. For
 * document type "A" the lines come from the lines select. For other types they are gathered from
 * each source table listed by the tables select. Each child row is linked to the single header
 * row. Failed checks are shown in a message box, and exceptions are rethrown to the caller.
 */
namespace CALLAZA.LEGVYKAZY
{
    using CALLAZA.Base;
    using System;
    using System.Data;

    public partial class CALLAZA_TlacVydavkovyPD
    {
        /// <summary>
        /// Source of admin data, SQL results, decimal and date parsing, directory paths and the
        /// application message box used by both methods.
        /// </summary>
        private CALLAZA_Bussiness callaza_i_clsBusiness;
        /// <summary>
        /// Used as the form key when looking up this class's error messages; the report file path
        /// is built separately from a fixed name.
        /// </summary>
        private string callaza_i_sReportName;
        private string callaza_i_sErrMsg;

        /// <summary>
        /// Only stores the business object; no SQL runs until the print method is called.
        /// </summary>
        public CALLAZA_TlacVydavkovyPD(CALLAZA_Bussiness callaza_a_clsBusiness)
        {
            this.callaza_i_sReportName = "CALLAZA_TlacVydavkovyPD";
            this.callaza_i_sErrMsg = string.Empty;
            this.callaza_i_clsBusiness = callaza_a_clsBusiness;
        }

        #region properties
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsBusiness; }
        }
        #endregion

        #region source code
        /// <summary>
        /// Tlac vydavkoveho pokladnicneho dokladu
        /// </summary>
        /// <param name="callaza_a_sSelectOdoslanaPlatba"></param>
        /// <param name="callaza_a_sSelectOdoslanaPlatbaPrijimatel"></param>
        /// <param name="callaza_a_sSelectOdoslanaPlatbaRiadky"></param>
        /// <param name="callaza_a_sSelectOdoslanaPlatbaTabulkyDokl"></param>
        /// <param name="callaza_a_sSelectOdoslanaPlatbaRiadkyDokl"></param>
        /// <param name="callaza_a_sDocType"></param>
        /// <param name="callaza_a_sSelectOdoslanaPlatbaRiadkyDoklUZ"></param>
        public void CALLAZA_m_TlacVydavkovyPD(string callaza_a_sSelectOdoslanaPlatba
                                         , string callaza_a_sSelectOdoslanaPlatbaPrijimatel
                                         , string callaza_a_sSelectOdoslanaPlatbaRiadky
                                         , string callaza_a_sSelectOdoslanaPlatbaTabulkyDokl
                                         , string callaza_a_sSelectOdoslanaPlatbaRiadkyDokl
                                         , string callaza_a_sDocType
                                         , string callaza_a_sSelectOdoslanaPlatbaRiadkyDoklUZ
                                         )
        {
            DataTable    dtVydavkovyPD = null;
            DataTable    dtKomu = null;
            DataTable    dtInfoOFirme = null;
            DataTable    dtRiadky = null;
            DataTable    dtTabulkyDokl = null;

            CALLAZA_ReportPDF callaza_l_clsReportDefDoc;
            DataSet       callaza_l_dsVydavkovyPD;

            string callaza_l_sReportPath = "";
            string callaza_l_sDirPath    = "";

            try
            {
                callaza_l_clsReportDefDoc = new CALLAZA_ReportPDF(this.CALLAZA_p_Bussiness);

                // vytvorenie spravy s udajmi o firme
                string PrintingHeader = "";
                string Address = "";
                string AdditionalIdNumber = "";
                string FederalTaxID2 = "";
                string FederalTaxID = "";

                // nacitanie udajov o firme
                this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref PrintingHeader);
                // Each admin value is read into its own local string and then copied into the
                // company table below.
                this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref Address);
                this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("AdditionalIdNumber", ref AdditionalIdNumber);
                this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("FederalTaxID2", ref FederalTaxID2);
                this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("FederalTaxID", ref FederalTaxID);


                // Builds a one-row company table; CALLAZA_m_FillDataSet copies it into OdKoho only
                // when it has exactly one row, which this construction provides.
                dtInfoOFirme = new DataTable();
                dtInfoOFirme.Columns.Add("CompnyName", typeof(System.String));
                dtInfoOFirme.Columns.Add("CompnyAddr", typeof(System.String));
                dtInfoOFirme.Columns.Add("FreeZoneNo", typeof(System.String));
                dtInfoOFirme.Columns.Add("TaxIdNum2", typeof(System.String));
                dtInfoOFirme.Columns.Add("TaxIdNum", typeof(System.String));

                DataRow row = dtInfoOFirme.NewRow();
                row["CompnyName"] = PrintingHeader;
                row["CompnyAddr"] = Address;
                row["FreeZoneNo"] = AdditionalIdNumber;
                row["TaxIdNum2"] = FederalTaxID2;
                row["TaxIdNum"] = FederalTaxID;
                dtInfoOFirme.Rows.Add(row);


                // najdenie zoznamu dokladov
                dtVydavkovyPD = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectOdoslanaPlatba);
                // The recipient and line selects are run exactly as the caller built them; no
                // placeholder is replaced at this level.
                dtKomu = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectOdoslanaPlatbaPrijimatel);
                dtRiadky = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectOdoslanaPlatbaRiadky);

                // For type "A" the tables select never runs and dtTabulkyDokl stays null;
                // CALLAZA_m_FillDataSet reads that table only for other types, so both type checks
                // have to match.
                if (callaza_a_sDocType != "A") // not Journal entries
                {
                    dtTabulkyDokl = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectOdoslanaPlatbaTabulkyDokl);
                }

                // Exactly one header row is required; zero or several rows show message _03 and
                // nothing is printed.
                if (dtVydavkovyPD.Rows.Count == 1)
                {
                    // Printing needs a non-zero cash amount in local or foreign currency: CashSum
                    // 0 with CashSumFC 50 still prints, while both at 0 show message _02.
                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(dtVydavkovyPD.Rows[0]["CashSum"].ToString()) != 0
                        || this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(dtVydavkovyPD.Rows[0]["CashSumFC"].ToString()) != 0)
                    {
                        callaza_l_dsVydavkovyPD = callaza_l_clsReportDefDoc.CALLAZA_m_CreateDataSetFromXSDSchema(this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_VydavkovyPD" + this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                        callaza_l_dsVydavkovyPD = this.CALLAZA_m_FillDataSet(callaza_l_dsVydavkovyPD, dtVydavkovyPD, dtKomu, dtRiadky, dtInfoOFirme, dtTabulkyDokl, callaza_a_sSelectOdoslanaPlatbaRiadkyDokl, callaza_a_sDocType, callaza_a_sSelectOdoslanaPlatbaRiadkyDoklUZ);

                        // The report file is the fixed name in the report directory plus the
                        // configured extension. For example, directory "C:\Rpt\" and ".rpt" give
                        // "C:\Rpt\CALLAZA_VydavkovyPD.rpt".
                        callaza_l_sReportPath = this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "CALLAZA_VydavkovyPD" + this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;

                        // An empty output directory falls back to the add-on's reports directory.
                        callaza_l_sDirPath = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                        if (callaza_l_sDirPath == "") callaza_l_sDirPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                        // A missing directory stops the PDF, and the message shows that directory
                        // in place of %par1%.
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sDirPath)) 
                        { 
                            // Creates the PDF from the filled DataSet and the report file, and
                            // saves it into the chosen directory.
                            callaza_l_clsReportDefDoc.CALLAZA_m_CreatePDFAndSave(callaza_l_dsVydavkovyPD, callaza_l_sReportPath, callaza_l_sDirPath);
                        }
                        else
                        {
                            // This message is looked up under the file dialog's key, not under
                            // this class's report name.
                            this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                            this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg.Replace("%par1%", callaza_l_sDirPath), 1, "", "", "");
                        }
                    }
                    else
                    {
                        this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sReportName, "CALLAZA_m_TlacVydavkovyPD_02");
                        this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                else
                {
                    this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sReportName, "CALLAZA_m_TlacVydavkovyPD_03");
                    this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }


        /// <summary>
        /// Fyllenie datasetu vydavkoveho pokladnicneho dokladu
        /// </summary>
        /// <param name="callaza_a_dsVydavkovyPD"></param>
        /// <param name="callaza_a_dtVydavkovyPD"></param>
        /// <param name="callaza_a_dtKomu"></param>
        /// <param name="callaza_a_dtRiadky"></param>
        /// <param name="callaza_a_dtInfoOFirme"></param>
        /// <param name="callaza_a_dtTabulkyDokl"></param>        
        /// <returns></returns>
        private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsVydavkovyPD
                                         , DataTable callaza_a_dtVydavkovyPD
                                         , DataTable callaza_a_dtKomu
                                         , DataTable callaza_a_dtRiadky
                                         , DataTable callaza_a_dtInfoOFirme
                                         , DataTable callaza_a_dtTabulkyDokl
                                         , string callaza_a_sSelectOdoslanaPlatbaRiadkyDokl
                                         , string callaza_a_sDocType
                                         , string callaza_a_sSelectOdoslanaPlatbaRiadkyDoklUZ
                                         )
        {
            // Both line tables start null: dtRiadkyDokl0 holds one source table's lines, and
            // dtRiadkyDokl collects them across all tables.
            DataRow callaza_l_drNewRow  = null;
            DataTable dtRiadkyDokl  = null;
            DataTable dtRiadkyDokl0 = null;

            try
            {
                // Reads only row 0 of the header select; the print method has already checked that
                // there is exactly one row.
                callaza_l_drNewRow = callaza_a_dsVydavkovyPD.Tables["VydavkovyPD"].NewRow();

                callaza_l_drNewRow["DocEntry"]    = callaza_a_dtVydavkovyPD.Rows[0]["DocEntry"];
                callaza_l_drNewRow["DocNum"]      = callaza_a_dtVydavkovyPD.Rows[0]["DocNum"];
                callaza_l_drNewRow["CounterRef"]  = callaza_a_dtVydavkovyPD.Rows[0]["CounterRef"];
                callaza_l_drNewRow["Comments"]    = callaza_a_dtVydavkovyPD.Rows[0]["Comments"];
                // Dates are parsed and rewritten with ToShortDateString, so they follow the
                // current culture's short date pattern; an empty value leaves the column unset.
                if (!callaza_a_dtVydavkovyPD.Rows[0]["DocDate"].ToString().Equals(string.Empty))
                    callaza_l_drNewRow["DocDate"]     = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDateTime(callaza_a_dtVydavkovyPD.Rows[0]["DocDate"].ToString()).ToShortDateString();
                if (!callaza_a_dtVydavkovyPD.Rows[0]["TaxDate"].ToString().Equals(string.Empty))
                    callaza_l_drNewRow["TaxDate"]     = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDateTime(callaza_a_dtVydavkovyPD.Rows[0]["TaxDate"].ToString()).ToShortDateString();
                if (!callaza_a_dtVydavkovyPD.Rows[0]["VatDate"].ToString().Equals(string.Empty))
                    callaza_l_drNewRow["VatDate"]     = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDateTime(callaza_a_dtVydavkovyPD.Rows[0]["VatDate"].ToString()).ToShortDateString();
                callaza_l_drNewRow["DocCurr"]     = callaza_a_dtVydavkovyPD.Rows[0]["DocCurr"];
                // The rate and totals are turned into text and parsed through the business decimal
                // parser before they are stored.
                callaza_l_drNewRow["DocRate"]     = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_a_dtVydavkovyPD.Rows[0]["DocRate"].ToString());
                callaza_l_drNewRow["UserSign"]    = callaza_a_dtVydavkovyPD.Rows[0]["UserSign"];
                callaza_l_drNewRow["PrjCode"]     = callaza_a_dtVydavkovyPD.Rows[0]["PrjCode"];
                callaza_l_drNewRow["CashAcct"]    = callaza_a_dtVydavkovyPD.Rows[0]["CashAcct"];
                callaza_l_drNewRow["DocTotal"]    = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_a_dtVydavkovyPD.Rows[0]["DocTotal"].ToString());
                callaza_l_drNewRow["DocTotalFC"]  = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_a_dtVydavkovyPD.Rows[0]["DocTotalFC"].ToString());
                callaza_l_drNewRow["MainCurncy"]  = callaza_a_dtVydavkovyPD.Rows[0]["MainCurncy"].ToString();
                callaza_l_drNewRow["DocTotalEUR"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_a_dtVydavkovyPD.Rows[0]["DocTotalEUR"].ToString());
                callaza_l_drNewRow["ConvEUR"]     = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_a_dtVydavkovyPD.Rows[0]["ConvEUR"].ToString());
                callaza_l_drNewRow["TypDokl"]     = callaza_a_sDocType;
                callaza_l_drNewRow["JrnlMemo"]    = callaza_a_dtVydavkovyPD.Rows[0]["JrnlMemo"].ToString();

                callaza_a_dsVydavkovyPD.Tables["VydavkovyPD"].Rows.Add(callaza_l_drNewRow);

                // Komu
                if (callaza_a_dtKomu.Rows.Count == 1)
                {
                    callaza_l_drNewRow = callaza_a_dsVydavkovyPD.Tables["Komu"].NewRow();

                    callaza_l_drNewRow["CardName"] = callaza_a_dtKomu.Rows[0]["CardName"];
                    callaza_l_drNewRow["Address"] = callaza_a_dtKomu.Rows[0]["Address"];
                    callaza_l_drNewRow["AddId"] = callaza_a_dtKomu.Rows[0]["AddId"];
                    callaza_l_drNewRow["VatIdUnCmp"] = callaza_a_dtKomu.Rows[0]["VatIdUnCmp"];
                    callaza_l_drNewRow["LicTradNum"] = callaza_a_dtKomu.Rows[0]["LicTradNum"];

                    callaza_a_dsVydavkovyPD.Tables["Komu"].Rows.Add(callaza_l_drNewRow);

                    //relation parent x child
                    callaza_a_dsVydavkovyPD.Tables["Komu"].Rows[0].SetParentRow(callaza_a_dsVydavkovyPD.Tables["VydavkovyPD"].Rows[0]);
                }

                // OdKoho takes the company data under the same exactly-one-row rule.
                if (callaza_a_dtInfoOFirme.Rows.Count == 1)
                {
                    callaza_l_drNewRow = callaza_a_dsVydavkovyPD.Tables["OdKoho"].NewRow();

                    callaza_l_drNewRow["CompnyName"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyName"];
                    callaza_l_drNewRow["CompnyAddr"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyAddr"];
                    callaza_l_drNewRow["FreeZoneNo"] = callaza_a_dtInfoOFirme.Rows[0]["FreeZoneNo"];
                    callaza_l_drNewRow["TaxIdNum2"] = callaza_a_dtInfoOFirme.Rows[0]["TaxIdNum2"];
                    callaza_l_drNewRow["TaxIdNum"] = callaza_a_dtInfoOFirme.Rows[0]["TaxIdNum"];

                    callaza_a_dsVydavkovyPD.Tables["OdKoho"].Rows.Add(callaza_l_drNewRow);

                    //relation parent x child
                    callaza_a_dsVydavkovyPD.Tables["OdKoho"].Rows[0].SetParentRow(callaza_a_dsVydavkovyPD.Tables["VydavkovyPD"].Rows[0]);
                }

                // Shared by both branches below; it rises only when a line is added, so it matches
                // each new row's index while Riadky started empty.
                int iRow = 0;

                if (callaza_a_sDocType != "A") // not Journal entries
                {
                    string sSelectRiadkyDokl = "";
                    // Each row of the tables select names one source table in NazovTab, and that
                    // table's lines are fetched and appended to the collected table.
                    foreach (DataRow callaza_l_drTablesRow in callaza_a_dtTabulkyDokl.Rows)
                    {
                        // Journal entries, incoming payments and outgoing payments use the UZ
                        // select as given. Any other table name replaces "callaza_parameter2" in
                        // the line select, so table "XYZ" puts "XYZ" there.
                        if ((callaza_l_drTablesRow["NazovTab"].ToString().Equals("OJDT")) | (callaza_l_drTablesRow["NazovTab"].ToString().Equals("ORCT")) | (callaza_l_drTablesRow["NazovTab"].ToString().Equals("OVPM")))  // Journal entries / Incoming Payments / Outgoing Payments
                        {
                            sSelectRiadkyDokl = callaza_a_sSelectOdoslanaPlatbaRiadkyDoklUZ;
                        }
                        else
                        {
                            // Only the first select has its placeholder replaced; the UZ select
                            // carries no table name, so it runs unchanged for every matching row.
                            sSelectRiadkyDokl = callaza_a_sSelectOdoslanaPlatbaRiadkyDokl.Replace("callaza_parameter2", callaza_l_drTablesRow["NazovTab"].ToString());
                        }

                        // Both tables go to CALLAZA_m_CopyDataTable by ref, which merges the lines
                        // just fetched into dtRiadkyDokl.
                        dtRiadkyDokl0 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelectRiadkyDokl);
                        this.CALLAZA_p_Bussiness.CALLAZA_m_CopyDataTable(ref dtRiadkyDokl0, ref dtRiadkyDokl);
                    }

                    // dtRiadkyDokl is still null when the tables select returned no rows, because
                    // the loop above never ran.
                    if (dtRiadkyDokl != null)
                    {
                        // An empty filter with sort "InvoiceId" takes all collected rows in
                        // ascending InvoiceId order, so lines from different source tables are
                        // interleaved by that column.
                        foreach (DataRow callaza_l_drRow in dtRiadkyDokl.Select("", "InvoiceId"))
                        {
                            callaza_l_drNewRow = callaza_a_dsVydavkovyPD.Tables["Riadky"].NewRow();

                            callaza_l_drNewRow["ObjType"] = callaza_l_drRow["ObjType"];
                            callaza_l_drNewRow["DocNum"] = callaza_l_drRow["DocNum"];
                            callaza_l_drNewRow["NumAtCard"] = callaza_l_drRow["NumAtCard"];
                            callaza_l_drNewRow["CtlAccount"] = callaza_l_drRow["CtlAccount"];
                            if (!callaza_l_drRow["DocDate"].ToString().Equals(string.Empty))
                                callaza_l_drNewRow["DocDate"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDateTime(callaza_l_drRow["DocDate"].ToString()).ToShortDateString();
                            // Applied amounts and the rate are parsed as decimals, and an empty
                            // DocDate leaves that column unset as in the header.
                            callaza_l_drNewRow["SumApplied"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["SumApplied"].ToString());
                            callaza_l_drNewRow["AppliedFC"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["AppliedFC"].ToString());
                            callaza_l_drNewRow["Rate"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["Rate"].ToString());
                            callaza_l_drNewRow["MainCurncy"] = callaza_l_drRow["MainCurncy"];
                            callaza_l_drNewRow["Curr"] = callaza_l_drRow["Curr"];

                            callaza_a_dsVydavkovyPD.Tables["Riadky"].Rows.Add(callaza_l_drNewRow);

                            //relation parent x child
                            callaza_a_dsVydavkovyPD.Tables["Riadky"].Rows[iRow].SetParentRow(callaza_a_dsVydavkovyPD.Tables["VydavkovyPD"].Rows[0]);

                            iRow += 1;
                        }
                    }

                    // When no lines were found, one empty line is still added and linked to the
                    // header; iRow is 0 here because nothing was added before.
                    if (callaza_a_dsVydavkovyPD.Tables["Riadky"].Rows.Count == 0)
                    {
                        callaza_l_drNewRow = callaza_a_dsVydavkovyPD.Tables["Riadky"].NewRow();

                        callaza_a_dsVydavkovyPD.Tables["Riadky"].Rows.Add(callaza_l_drNewRow);

                        //relation parent x child
                        callaza_a_dsVydavkovyPD.Tables["Riadky"].Rows[iRow].SetParentRow(callaza_a_dsVydavkovyPD.Tables["VydavkovyPD"].Rows[0]);
                    }
                }
                else // row type = Journal entries
                {
                    // Riadky - ak odoslana platba je typu "A" - Journal entries
                    if (callaza_a_dtRiadky != null)
                    {
                        foreach (DataRow callaza_l_drRow in callaza_a_dtRiadky.Rows)
                        {
                            callaza_l_drNewRow = callaza_a_dsVydavkovyPD.Tables["Riadky"].NewRow();

                            callaza_l_drNewRow["Descrip"] = callaza_l_drRow["Descrip"];
                            callaza_l_drNewRow["AcctCode"] = callaza_l_drRow["AcctCode"];
                            callaza_l_drNewRow["OcrCode"] = callaza_l_drRow["OcrCode"];
                            callaza_l_drNewRow["Rate"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["Rate"].ToString());
                            callaza_l_drNewRow["SumApplied"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["SumApplied"].ToString());
                            callaza_l_drNewRow["AppliedFC"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["AppliedFC"].ToString());
                            // VAT amounts and the VAT percent pass through the same decimal parser
                            // as the other amounts.
                            callaza_l_drNewRow["VatAmnt"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["VatAmnt"].ToString());
                            callaza_l_drNewRow["VatAmntFC"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["VatAmntFC"].ToString());
                            callaza_l_drNewRow["VatGroup"] = callaza_l_drRow["VatGroup"];
                            callaza_l_drNewRow["VatPrcnt"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["VatPrcnt"].ToString());
                            callaza_l_drNewRow["Project"] = callaza_l_drRow["Project"];

                            callaza_a_dsVydavkovyPD.Tables["Riadky"].Rows.Add(callaza_l_drNewRow);

                            //relation parent x child
                            callaza_a_dsVydavkovyPD.Tables["Riadky"].Rows[iRow].SetParentRow(callaza_a_dsVydavkovyPD.Tables["VydavkovyPD"].Rows[0]);

                            iRow += 1;
                        }
                    }

                    // The same rule applies as for other types: an empty Riadky gets one blank
                    // line linked to the header.
                    if (callaza_a_dsVydavkovyPD.Tables["Riadky"].Rows.Count == 0)
                    {
                        callaza_l_drNewRow = callaza_a_dsVydavkovyPD.Tables["Riadky"].NewRow();

                        callaza_a_dsVydavkovyPD.Tables["Riadky"].Rows.Add(callaza_l_drNewRow);

                        //relation parent x child
                        callaza_a_dsVydavkovyPD.Tables["Riadky"].Rows[iRow].SetParentRow(callaza_a_dsVydavkovyPD.Tables["VydavkovyPD"].Rows[0]);
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            // Returns the DataSet that was passed in, now filled with header, recipient, company
            // and line rows.
            return callaza_a_dsVydavkovyPD;
        }

        #endregion
    }
}
