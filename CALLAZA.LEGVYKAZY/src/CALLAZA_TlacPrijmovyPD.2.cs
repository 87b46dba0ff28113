/*
 * Gathers a single incoming payment's header, payer, company and line data from SQL queries and
 * the company admin settings, pours them into a DataSet built from the CALLAZA_PrijmovyPD XSD
 * schema, and renders that through CALLAZA_ReportPDF into the output directory.
 * CALLAZA_m_TlacPrijmovyPD runs the queries and checks that exactly one header row came back with
 * a nonzero cash amount. It then picks the output directory and calls CALLAZA_m_FillDataSet, which
 * fills the PrijmovyPD, PrijateOd, Firma and Riadky tables and links every child row to the single
 * header row. A failed check shows an SAP message box and produces no PDF.
 */
using System;
using System.Data;
using CALLAZA.Base;
using SAPbouiCOM;
using CrystalDecisions.CrystalReports.Engine;
using DataTable = System.Data.DataTable;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Builds the cash receipt voucher for one incoming payment and saves it as a PDF through
    /// CALLAZA_ReportPDF.
    /// </summary>
    public class CALLAZA_TlacPrijmovyPD
    {
        #region Atributes
        /// <summary>
        /// Session object that runs every query and parse call and gives access to the add-on paths
        /// and the SAP application used for message boxes.
        /// </summary>
        CALLAZA_Bussiness callaza_i_clsBusiness;
        /// <summary>
        /// Used as the section key when looking up this report's error texts, not as a file name.
        /// </summary>
        string callaza_i_sReportName = "CALLAZA_TlacPrijmovyPD";
        /// <summary>
        /// Holds the last looked-up error text between the lookup and the MessageBox call. The same
        /// field is reused for each message.
        /// </summary>
        string callaza_i_sErrMsg = string.Empty;

        #endregion

        /// <summary>
        /// The business object must not be null, because every later call goes through it.
        /// </summary>
        public CALLAZA_TlacPrijmovyPD(CALLAZA_Bussiness callaza_a_clsBusiness)
        {
            this.callaza_i_clsBusiness = callaza_a_clsBusiness;
        }

        #region Properties
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.callaza_i_clsBusiness; }
        }
        #endregion


        #region Methods
        /// <summary>
        /// Load Parameters and save Document report as PDF
        /// </summary>
        /// <param name="callaza_a_sSelectDoslaPlatba"> SAP SQL string</param>
        public void CALLAZA_m_TlacPrijmovyPD(string callaza_a_sSelectDoslaPlatba, 
                                        string callaza_a_sSelectDoslaPlatbaOdosielatel, 
                                        string callaza_a_sSelectDoslaPlatbaRiadky, 
                                        string callaza_a_sSelectDoslaPlatbaTabulkyDokl, 
                                        string callaza_a_sSelectDoslaPlatbaRiadkyDokl,
                                        string callaza_a_sDocType,
                                        string callaza_a_sSelectDoslaPlatbaRiadkyDoklUZ)
        {
            DataTable dtPrijmovyPD = null;
            DataTable dtPrijmovyPDRows = null;
            DataTable dtPrijmovyPDRows2 = null;
            DataTable dtInfoOFirme = null;
            DataTable dsPrijmovyPD = new DataTable();
            string sReportPath = "";
            string sReportTempPath = "";
            
            try
            {
                CALLAZA_ReportPDF callaza_clsReportPDF = new CALLAZA_ReportPDF(this.CALLAZA_p_Bussiness);
                string CompnyName = "";
                string CompnyAddr = "";
                string FreeZoneNo = "";
                string TaxId2 = "";
                string TaxId = "";

                // Reads five company settings by key into the locals above. They become the
                // one-row table that later fills the Firma section.
                this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref CompnyName);
                this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref CompnyAddr);
                this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("AdditionalIdNumber", ref FreeZoneNo);
                this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("FederalTaxID2", ref TaxId2);
                this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("FederalTaxID", ref TaxId);

                // These column names must match the ones CALLAZA_m_FillDataSet reads when it
                // copies this table into Firma.
                dsPrijmovyPD.Columns.Add("CompnyName", typeof(string));
                dsPrijmovyPD.Columns.Add("CompnyAddr", typeof(System.String));
                dsPrijmovyPD.Columns.Add("FreeZoneNo", typeof(System.String));
                dsPrijmovyPD.Columns.Add("TaxIdNum2", typeof(System.String));
                dsPrijmovyPD.Columns.Add("TaxIdNum", typeof(System.String));
                DataRow row = dsPrijmovyPD.NewRow();
                row["CompnyName"] = CompnyName;
                row["CompnyAddr"] = CompnyAddr;
                row["FreeZoneNo"] = FreeZoneNo;
                row["TaxIdNum2"] = TaxId2;
                row["TaxIdNum"] = TaxId;
                dsPrijmovyPD.Rows.Add(row);

                // The header, payer and account-line queries always run, even though the
                // account-line result is only used when the doc type is "A".
                dtPrijmovyPD = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectDoslaPlatba);
                dtPrijmovyPDRows = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectDoslaPlatbaOdosielatel);
                dtPrijmovyPDRows2 = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectDoslaPlatbaRiadky);
                // The query that lists source tables is skipped for "A", so dtInfoOFirme stays
                // null in that case; the fill method never reads it for that type.
                if (callaza_a_sDocType != "A")
                {
                    dtInfoOFirme = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectDoslaPlatbaTabulkyDokl);
                }

                // Zero or several header rows both end with the _03 message, so a query that
                // matches more than one payment prints nothing.
                if (dtPrijmovyPD.Rows.Count == 1)
                {
                    // The voucher is printed only when there is cash in local or foreign currency.
                    // For example, CashSum "0" and CashSumFC "0" lead to the _02 message instead
                    // of a PDF.
                    if (
                        CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(dtPrijmovyPD.Rows[0]["CashSum"].ToString()) != 0 ||
                        CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(dtPrijmovyPD.Rows[0]["CashSumFC"].ToString()) != 0)
                    {
        
                        // The empty DataSet takes its table layout and relations from the XSD file
                        // in the add-on's schema directory. The fill method relies on its table
                        // and column names.
                        System.Data.DataSet ds_2 = callaza_clsReportPDF.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_PrijmovyPD" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                        // The argument order shifts meaning here. The caller's dsPrijmovyPD, the
                        // one-row company table, arrives as callaza_a_dtInfoOFirme. The caller's
                        // dtInfoOFirme, the source-table list, arrives as callaza_a_dtTabulkyDokl.
                        ds_2 = CALLAZA_m_FillDataSet(ds_2, dtPrijmovyPD, dtPrijmovyPDRows, dtPrijmovyPDRows2, dsPrijmovyPD, dtInfoOFirme, callaza_a_sSelectDoslaPlatbaRiadkyDokl, callaza_a_sDocType, callaza_a_sSelectDoslaPlatbaRiadkyDoklUZ);

                        sReportPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "CALLAZA_PrijmovyPD" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;
                        // When the user-specific output directory is an empty string, the add-on's
                        // reports directory is used instead.
                        sReportTempPath = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                        if (sReportTempPath == "")
                        {
                            sReportTempPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                        }
                        // If the chosen directory does not exist, no PDF is written. The
                        // FileDialog message has its %par1% replaced by that path.
                        if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sReportTempPath))
                        {
                            callaza_clsReportPDF.CALLAZA_m_CreatePDFAndSave(ds_2, sReportPath, sReportTempPath);
                        }
                        else
                        {
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(
                                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                                "FileDialog",
                                "CALLAZA_m_ThreadSetFile_02");
                            CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", sReportTempPath), 1, "", "", "");
                        }

                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(
                            CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                            callaza_i_sReportName,
                            "CALLAZA_m_TlacPrijmovyPD_02");
                        CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(
                        CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                        callaza_i_sReportName,
                        "CALLAZA_m_TlacPrijmovyPD_03");
                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }

            catch (Exception ex)
            {
                // Exceptions from the queries, parsing or PDF creation propagate to the caller.
                throw ex;

            }
        }

        /// <summary>
        /// Returns the same DataSet it receives after adding rows to it. It expects PrijmovyPD to
        /// have no rows yet, because every child row is linked to Rows[0] of that table.
        /// </summary>
        private System.Data.DataSet CALLAZA_m_FillDataSet(System.Data.DataSet callaza_a_dsPrijmovyPD,
                                                      System.Data.DataTable callaza_a_dtPrijmovyPD,
                                                      System.Data.DataTable callaza_a_dtPrijateOd,
                                                      System.Data.DataTable callaza_a_dtRiadky, 
                                                      System.Data.DataTable callaza_a_dtInfoOFirme,
                                                      System.Data.DataTable callaza_a_dtTabulkyDokl,
                                                      string callaza_a_sSelectDoslaPlatbaRiadkyDokl,
                                                      string callaza_a_sDocType,
                                                      string callaza_a_sSelectDoslaPlatbaRiadkyDoklUZ)
        {
            System.Data.DataRow drPrijmovyPD = null;
            System.Data.DataTable DtPrijmovyPDRiadky = null;
            System.Data.DataTable DtPrijmovyPDRiadkyTmp = null;

            try
            {
                // Header fields are copied as is, except dates and amounts. Each column must exist
                // in both the query result and the schema table, or the indexer throws.
                drPrijmovyPD = callaza_a_dsPrijmovyPD.Tables["PrijmovyPD"].NewRow();

                drPrijmovyPD["DocEntry"] = callaza_a_dtPrijmovyPD.Rows[0]["DocEntry"];
                drPrijmovyPD["DocNum"] = callaza_a_dtPrijmovyPD.Rows[0]["DocNum"];
                drPrijmovyPD["CounterRef"] = callaza_a_dtPrijmovyPD.Rows[0]["CounterRef"];
                drPrijmovyPD["Comments"] = callaza_a_dtPrijmovyPD.Rows[0]["Comments"];
                // DocDate is copied raw first so that an empty value still lands in the row. When
                // it is non-empty it is overwritten by a short date string in the current culture.
                // TaxDate and VatDate stay unset when empty.
                drPrijmovyPD["DocDate"] = callaza_a_dtPrijmovyPD.Rows[0]["DocDate"];
                if (!callaza_a_dtPrijmovyPD.Rows[0]["DocDate"].ToString().Equals(string.Empty))
                {
                    drPrijmovyPD["DocDate"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDateTime(callaza_a_dtPrijmovyPD.Rows[0]["DocDate"].ToString()).ToShortDateString();
                }
                if (!callaza_a_dtPrijmovyPD.Rows[0]["TaxDate"].ToString().Equals(string.Empty))
                {
                    drPrijmovyPD["TaxDate"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDateTime(callaza_a_dtPrijmovyPD.Rows[0]["TaxDate"].ToString()).ToShortDateString();
                }
                if (!callaza_a_dtPrijmovyPD.Rows[0]["VatDate"].ToString().Equals(string.Empty))
                {
                    drPrijmovyPD["VatDate"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDateTime(callaza_a_dtPrijmovyPD.Rows[0]["VatDate"].ToString()).ToShortDateString(); 
                }
                drPrijmovyPD["DocCurr"] = callaza_a_dtPrijmovyPD.Rows[0]["DocCurr"];
                // Amounts go through CALLAZA_m_ParseDecimal so that the typed schema columns get
                // decimals rather than the query's text.
                drPrijmovyPD["DocRate"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_a_dtPrijmovyPD.Rows[0]["DocRate"].ToString());
                drPrijmovyPD["UserSign"] = callaza_a_dtPrijmovyPD.Rows[0]["UserSign"];
                drPrijmovyPD["DocTotal"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_a_dtPrijmovyPD.Rows[0]["DocTotal"].ToString());
                drPrijmovyPD["DocTotalFC"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_a_dtPrijmovyPD.Rows[0]["DocTotalFC"].ToString());
                drPrijmovyPD["MainCurncy"] = callaza_a_dtPrijmovyPD.Rows[0]["MainCurncy"].ToString();
                drPrijmovyPD["PrjCode"] = callaza_a_dtPrijmovyPD.Rows[0]["PrjCode"];
                drPrijmovyPD["CashAcct"] = callaza_a_dtPrijmovyPD.Rows[0]["CashAcct"];
                drPrijmovyPD["DocTotalEUR"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_a_dtPrijmovyPD.Rows[0]["DocTotalEUR"].ToString());
                drPrijmovyPD["ConvEUR"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_a_dtPrijmovyPD.Rows[0]["ConvEUR"].ToString());
                // The doc type is stored in the header row itself, next to the data it selected.
                drPrijmovyPD["TypDokl"] = callaza_a_sDocType;
                drPrijmovyPD["JrnlMemo"] = callaza_a_dtPrijmovyPD.Rows[0]["JrnlMemo"].ToString();


                callaza_a_dsPrijmovyPD.Tables["PrijmovyPD"].Rows.Add(drPrijmovyPD);

                // The payer section is filled only when the payer query returned exactly one row.
                // Otherwise PrijateOd stays empty.
                if (callaza_a_dtPrijateOd.Rows.Count == 1)
                {
                    drPrijmovyPD = callaza_a_dsPrijmovyPD.Tables["PrijateOd"].NewRow();

                    drPrijmovyPD["CardName"] = callaza_a_dtPrijateOd.Rows[0]["CardName"];
                    drPrijmovyPD["Address"] = callaza_a_dtPrijateOd.Rows[0]["Address"];
                    drPrijmovyPD["AddId"] = callaza_a_dtPrijateOd.Rows[0]["AddId"];
                    drPrijmovyPD["VatIdUnCmp"] = callaza_a_dtPrijateOd.Rows[0]["VatIdUnCmp"];
                    drPrijmovyPD["LicTradNum"] = callaza_a_dtPrijateOd.Rows[0]["LicTradNum"];

                    callaza_a_dsPrijmovyPD.Tables["PrijateOd"].Rows.Add(drPrijmovyPD);
                    // SetParentRow with one argument relies on the schema defining the relation
                    // between PrijateOd and PrijmovyPD.
                    callaza_a_dsPrijmovyPD.Tables["PrijateOd"].Rows[0].SetParentRow(callaza_a_dsPrijmovyPD.Tables["PrijmovyPD"].Rows[0]);
                }

                // This is the one-row company table built from the admin settings, so this branch
                // runs whenever the caller built that row.
                if (callaza_a_dtInfoOFirme.Rows.Count == 1)
                {
                    drPrijmovyPD = callaza_a_dsPrijmovyPD.Tables["Firma"].NewRow();

                    drPrijmovyPD["CompnyName"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyName"];
                    drPrijmovyPD["CompnyAddr"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyAddr"];
                    drPrijmovyPD["FreeZoneNo"] = callaza_a_dtInfoOFirme.Rows[0]["FreeZoneNo"];
                    drPrijmovyPD["TaxIdNum2"] = callaza_a_dtInfoOFirme.Rows[0]["TaxIdNum2"];
                    drPrijmovyPD["TaxIdNum"] = callaza_a_dtInfoOFirme.Rows[0]["TaxIdNum"];

                    callaza_a_dsPrijmovyPD.Tables["Firma"].Rows.Add(drPrijmovyPD);
                    callaza_a_dsPrijmovyPD.Tables["Firma"].Rows[0].SetParentRow(callaza_a_dsPrijmovyPD.Tables["PrijmovyPD"].Rows[0]);
                }

                // i counts the rows added to Riadky so that Rows[i] is the row just added. This
                // holds only if Riadky starts empty.
                int i = 0;
                if (callaza_a_sDocType != "A")
                {
                    // For each listed source table, the journal entry, outgoing payment and
                    // incoming payment tables (OJDT, OVPM, ORCT) use the separate UZ query
                    // unchanged. Any other table name is put into the general query in place of
                    // "callaza_parameter2".
                    string sSelectPaymentLinesTmp = "";

                    foreach (DataRow dtRow in callaza_a_dtTabulkyDokl.Rows)
                    {
                        if (dtRow["NazovTab"].ToString().Equals("OJDT") | dtRow["NazovTab"].ToString().Equals("OVPM") | dtRow["NazovTab"].ToString().Equals("ORCT"))
                        {
                            sSelectPaymentLinesTmp = callaza_a_sSelectDoslaPlatbaRiadkyDoklUZ;
                        }
                        else
                        {
                            sSelectPaymentLinesTmp = callaza_a_sSelectDoslaPlatbaRiadkyDokl.Replace("callaza_parameter2", dtRow["NazovTab"].ToString());
                        }
                        // Each table's lines are merged into DtPrijmovyPDRiadky, which starts as
                        // null and stays null if the source-table list has no rows.
                        DtPrijmovyPDRiadkyTmp = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelectPaymentLinesTmp);
                        CALLAZA_p_Bussiness.CALLAZA_m_CopyDataTable(ref DtPrijmovyPDRiadkyTmp, ref DtPrijmovyPDRiadky);
                    }


                    if (DtPrijmovyPDRiadky != null)
                    {
                        // The merged lines are copied in ascending InvoiceId order, not in query
                        // order.
                        foreach (DataRow dtRow in DtPrijmovyPDRiadky.Select("", "InvoiceId"))
                        {
                            drPrijmovyPD = callaza_a_dsPrijmovyPD.Tables["Riadky"].NewRow();

                            drPrijmovyPD["ObjType"] = dtRow["ObjType"];
                            drPrijmovyPD["DocNum"] = dtRow["DocNum"];
                            drPrijmovyPD["NumAtCard"] = dtRow["NumAtCard"];
                            drPrijmovyPD["CtlAccount"] = dtRow["CtlAccount"];
                            // An empty line date leaves DocDate unset in the report row rather
                            // than failing to parse.
                            if (!dtRow["DocDate"].ToString().Equals(string.Empty))
                            {
                                drPrijmovyPD["DocDate"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDateTime(dtRow["DocDate"].ToString()).ToShortDateString();
                            }
                            drPrijmovyPD["SumApplied"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(dtRow["SumApplied"].ToString());
                            drPrijmovyPD["AppliedFC"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(dtRow["AppliedFC"].ToString());
                            drPrijmovyPD["Rate"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(dtRow["Rate"].ToString());
                            drPrijmovyPD["MainCurncy"] = dtRow["MainCurncy"];
                            drPrijmovyPD["Curr"] = dtRow["Curr"];

                            callaza_a_dsPrijmovyPD.Tables["Riadky"].Rows.Add(drPrijmovyPD);
                            callaza_a_dsPrijmovyPD.Tables["Riadky"].Rows[i].SetParentRow(callaza_a_dsPrijmovyPD.Tables["PrijmovyPD"].Rows[0]);
                            i++;
                        }
                    }

                    // When no document lines were found, one blank row linked to the header is
                    // added. The Riadky section then always has at least one row, with i still 0
                    // here.
                    if (callaza_a_dsPrijmovyPD.Tables["Riadky"].Rows.Count == 0)
                    {
                        
                        drPrijmovyPD = callaza_a_dsPrijmovyPD.Tables["Riadky"].NewRow();

                        callaza_a_dsPrijmovyPD.Tables["Riadky"].Rows.Add(drPrijmovyPD);
                        callaza_a_dsPrijmovyPD.Tables["Riadky"].Rows[i].SetParentRow(callaza_a_dsPrijmovyPD.Tables["PrijmovyPD"].Rows[0]);
                    }
                }
                else
                {
                    if (callaza_a_dtRiadky != null)
                    {
                        // Account lines keep their query order and carry VAT amounts, VAT group
                        // and percentage instead of document references.
                        foreach (DataRow dtRow in callaza_a_dtRiadky.Rows)
                        {
                            drPrijmovyPD = callaza_a_dsPrijmovyPD.Tables["Riadky"].NewRow();

                            drPrijmovyPD["Descrip"] = dtRow["Descrip"];
                            drPrijmovyPD["AcctCode"] = dtRow["AcctCode"];
                            drPrijmovyPD["OcrCode"] = dtRow["OcrCode"];
                            drPrijmovyPD["Rate"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(dtRow["Rate"].ToString());
                            drPrijmovyPD["SumApplied"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(dtRow["SumApplied"].ToString());
                            drPrijmovyPD["AppliedFC"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(dtRow["AppliedFC"].ToString());
                            drPrijmovyPD["VatAmnt"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(dtRow["VatAmnt"].ToString());
                            drPrijmovyPD["VatAmntFC"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(dtRow["VatAmntFC"].ToString());
                            drPrijmovyPD["VatGroup"] = dtRow["VatGroup"];
                            drPrijmovyPD["VatPrcnt"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(dtRow["VatPrcnt"].ToString());

                            callaza_a_dsPrijmovyPD.Tables["Riadky"].Rows.Add(drPrijmovyPD);
                            callaza_a_dsPrijmovyPD.Tables["Riadky"].Rows[i].SetParentRow(callaza_a_dsPrijmovyPD.Tables["PrijmovyPD"].Rows[0]);
                            i++;
                        }
                    }

                    // Same blank-row rule for account lines. It also applies when
                    // callaza_a_dtRiadky is null or has no rows.
                    if (callaza_a_dsPrijmovyPD.Tables["Riadky"].Rows.Count == 0)
                    {

                        drPrijmovyPD = callaza_a_dsPrijmovyPD.Tables["Riadky"].NewRow();

                        callaza_a_dsPrijmovyPD.Tables["Riadky"].Rows.Add(drPrijmovyPD);
                        callaza_a_dsPrijmovyPD.Tables["Riadky"].Rows[i].SetParentRow(callaza_a_dsPrijmovyPD.Tables["PrijmovyPD"].Rows[0]);
                    }
                }

            }
            catch (Exception ex)
            {
                // Any failure while filling propagates to CALLAZA_m_TlacPrijmovyPD and from there
                // to its caller.
                throw ex;
            }
            // The DataSet comes back with one header row and whatever child rows the queries
            // produced, each child linked to that header.
            return callaza_a_dsPrijmovyPD;
        }
        #endregion
    }
}
