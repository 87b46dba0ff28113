/*
 * Builds and saves a PDF report for one account over a date range. The print method reads four
 * company settings into a one-row table and runs the add-on's "_PenaznyDennik" stored procedure
 * with the start date, end date and account code. It then builds a DataSet from the
 * CALLAZA_PenaznyDennik schema and loads the label query. CALLAZA_m_FillDataSet turns the
 * procedure's summary row, marked Sumar = 'Y', into the header totals, and every other returned
 * row into a Riadky line linked to the single header row. The filled DataSet is rendered
 * synchronously and saved to the configured output directory, or to the add-on's reports directory
 * when none is configured.
 */
using System;
using System.Collections;
using System.Data;

namespace CALLAZA.LEGVYKAZY
{


    /// <summary>
    /// Třída pro tlačení Pokladničnej knihy
    /// </summary>
    public class CALLAZA_TlacPenaznyDennik
    {

        #region Atributes

        /// <summary>
        /// Provides paths, admin settings, date conversion, stored-procedure access and the
        /// application object used for message boxes.
        /// </summary>
        private CALLAZA_Bussiness callaza_i_clsBusiness;
        /// <summary>
        /// Holds the last localized error text shown when the output directory does not exist.
        /// </summary>
        private string callaza_i_sErrMsg = "";
        /// <summary>
        /// Label query text. The first successful print overwrites this field with the substituted
        /// text, so later prints on the same instance keep that first language.
        /// </summary>
        private string callaza_i_sSelectPopisy = "";

        #endregion Atributes

        #region Constructor

        /// <summary>
        /// Konstruktor třídy
        /// </summary>
        /// <param name="callaza_a_clsBusiness"></param>
        public CALLAZA_TlacPenaznyDennik(CALLAZA_Bussiness callaza_a_clsBusiness)
        {
            // The label query is entry 1 of the CALLAZA_TPD source file. Its callaza_parameter1
            // placeholder is replaced by the message language at print time.
            this.callaza_i_clsBusiness = callaza_a_clsBusiness;
            string callaza_lc_sSourceFileName = "CALLAZA_TPD" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension;
            callaza_i_sSelectPopisy = callaza_a_clsBusiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_lc_sSourceFileName, 1);
        }

        #endregion Constructor

        #region Properties

        // Trieda Business
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        { get { return this.callaza_i_clsBusiness; } }


        #endregion Properties

        #region Print

        /// <summary>
        /// Vytlačenie formulára Pokladničnej knihy
        /// </summary>
        /// <param name="callaza_a_sDateFrom">Datum od</param>
        /// <param name="callaza_a_sDateTo">Datum do</param>
        public void CALLAZA_m_TlacPenaznyDennik(string callaza_a_sDateFrom, string callaza_a_sDateTo, string callaza_a_sUcet, string callaza_a_sAcctCode)
        {
            // Stays null unless the stored procedure succeeds.
            DataTable callaza_lc_dtPokladnicnaKniha = null;
            // One-row table of company settings, read by column name in CALLAZA_m_FillDataSet.
            DataTable callaza_lc_dtPokladnicnaKniha1 = new DataTable();
            DataTable callaza_lc_dtPopisy = null;
            CALLAZA_ReportPDF callaza_lc_objPdf;
            DataSet callaza_lc_dsPokladnicnaKniha;
            string callaza_lc_sCesta = "";
            string callaza_lc_sDateFrom = "";
            string callaza_lc_sDateTo = "";

            try
            {
                // An empty start date makes the method return without any message or file. The end
                // date is converted without a check.
                if (callaza_a_sDateFrom != "")
                {
                    // Converted without a separator for the stored procedure. The fill method
                    // converts the original strings again with "/" for the header.
                    callaza_lc_sDateFrom = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    callaza_lc_sDateTo = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    callaza_lc_objPdf = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);

                    string callaza_lc_sNazovFirmy = "";
                    string callaza_lc_sAdresa = "";
                    string callaza_lc_sLocalCurrency = "";
                    string callaza_lc_sTotalAccuracy = "";

                    // Four admin settings are read. LocalCurrency is printed in the MainCurncy
                    // header column.
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref callaza_lc_sNazovFirmy);
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref callaza_lc_sAdresa);
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("LocalCurrency", ref callaza_lc_sLocalCurrency);
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_lc_sTotalAccuracy);

                    // These column names must match what CALLAZA_m_FillDataSet reads from row 0.
                    callaza_lc_dtPokladnicnaKniha1.Columns.Add("CompnyName", typeof(string));
                    callaza_lc_dtPokladnicnaKniha1.Columns.Add("CompnyAddr", typeof(string));
                    callaza_lc_dtPokladnicnaKniha1.Columns.Add("LocalCurrency", typeof(string));
                    callaza_lc_dtPokladnicnaKniha1.Columns.Add("TotalsAccuracy", typeof(string));

                    DataRow callaza_lc_Row;
                    callaza_lc_Row = callaza_lc_dtPokladnicnaKniha1.NewRow();
                    callaza_lc_Row["CompnyName"] = (object)callaza_lc_sNazovFirmy;
                    callaza_lc_Row["CompnyAddr"] = (object)callaza_lc_sAdresa;
                    callaza_lc_Row["LocalCurrency"] = (object)callaza_lc_sLocalCurrency;
                    callaza_lc_Row["TotalsAccuracy"] = (object)callaza_lc_sTotalAccuracy;
                    callaza_lc_dtPokladnicnaKniha1.Rows.Add(callaza_lc_Row);

                    CALLAZA.Base.StoredProcs.CALLAZA_StoredProc callaza_lc_objSP = 
                        new CALLAZA.Base.StoredProcs.CALLAZA_StoredProc(CALLAZA_p_Bussiness.CALLAZA_p_AddOn, CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                    // The stored procedure takes exactly three positional arguments: start date,
                    // end date and account code. The account code passed here is the one used for
                    // selection. callaza_a_sUcet is only printed.
                    ArrayList callaza_lc_alParams = new ArrayList();
                    callaza_lc_alParams.Add(callaza_lc_sDateFrom);
                    callaza_lc_alParams.Add(callaza_lc_sDateTo);
                    callaza_lc_alParams.Add(callaza_a_sAcctCode);

                    callaza_lc_objSP.CALLAZA_p_GetDataTableAsXML = true;
                    // The procedure name is "sp_" + namespace prefix + add-on code +
                    // "_PenaznyDennik". The result table arrives in XML form, as set on the line
                    // above.
                    CALLAZA.Base.StoredProcs.CALLAZA_ResultSP callaza_lc_objResult = callaza_lc_objSP.CALLAZA_m_RunSP("sp_" + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_PenaznyDennik", callaza_lc_alParams, false);

                    // On failure the error code and message are concatenated, shown in a message
                    // box, and no file is written.
                    if (!callaza_lc_objResult.CALLAZA_p_IsError)
                    {
                        callaza_lc_dtPokladnicnaKniha = callaza_lc_objResult.CALLAZA_p_ResultTable;
                        callaza_lc_dsPokladnicnaKniha = callaza_lc_objPdf.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_PenaznyDennik" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                        callaza_i_sSelectPopisy = callaza_i_sSelectPopisy.Replace("callaza_parameter1", CALLAZA.Base.CALLAZA_Lang.CALLAZA_p_MessagesLng);
                        callaza_lc_dtPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectPopisy);
                        // The ref arguments let the fill method work directly on these objects.
                        // Its return value is the same DataSet.
                        callaza_lc_dsPokladnicnaKniha = CALLAZA_m_FillDataSet(ref callaza_lc_dsPokladnicnaKniha, ref callaza_lc_dtPokladnicnaKniha1, ref callaza_lc_dtPokladnicnaKniha, ref callaza_lc_dtPopisy, callaza_a_sDateFrom, callaza_a_sDateTo, callaza_a_sUcet);

                        // Layout file path: report directory + "CALLAZA_PenaznyDennik" +
                        // configured report extension.
                        callaza_lc_sCesta = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "CALLAZA_PenaznyDennik" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;
                        string callaza_lc_sOutput = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                        // An empty configured output directory falls back to the add-on's reports
                        // directory.
                        if (callaza_lc_sOutput == "")
                        {
                            callaza_lc_sOutput = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                        }

                        // The PDF is written only when the directory exists. Otherwise a localized
                        // message is shown with %par1% replaced by the path, and nothing is saved.
                        if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_lc_sOutput))
                        {
                            callaza_lc_objPdf.CALLAZA_m_CreatePDFAndSave(callaza_lc_dsPokladnicnaKniha, callaza_lc_sCesta, callaza_lc_sOutput);
                        }
                        else
                        {
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                            CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_lc_sOutput), 1, "", "", "");
                        }
                    }
                    else
                    {
                        CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lc_objResult.CALLAZA_p_ErrorCode + callaza_lc_objResult.CALLAZA_p_ErrorMsg, 1, "", "", "");
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from lookups, conversion, the fill method or PDF creation reach the
                // caller.
                throw ex;
            }
        }

        /// <summary>
        /// Připojení dat do DataSetu
        /// </summary>
        /// <param name="callaza_a_dsPokladnicnaKniha">Pokladniční kniha</param>
        /// <param name="callaza_a_dtInfoOFirme">Informace o firmě</param>
        /// <param name="callaza_a_dtPokladnicnaKniha">Data Pokladniční knihy</param>
        /// <returns>DataSet Pokladničnej knihy</returns>
        private DataSet CALLAZA_m_FillDataSet(ref DataSet callaza_a_dsPokladnicnaKniha, ref DataTable callaza_a_dtInfoOFirme, ref DataTable callaza_a_dtPokladnicnaKniha, ref DataTable callaza_a_dtPopisy, string callaza_a_sDateFrom, string callaza_a_sDateTo, string callaza_a_sUcet)
        {
            // Reused for the header, label, detail and placeholder rows in turn.
            DataRow objRowMaster = null;

            try
            {
                //UctoJednotka- Data o zadavatelech
                objRowMaster = callaza_a_dsPokladnicnaKniha.Tables["PokladnicnaKniha"].NewRow();
                // Row 0 of the company table must exist. Unlike the data table, it is not checked
                // for being empty.
                objRowMaster["UctoJedn"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyName"];
                objRowMaster["Sidlo"] = (callaza_a_dtInfoOFirme.Rows[0]["CompnyAddr"].ToString()).Replace("\r", ", ");
                objRowMaster["MainCurncy"] = callaza_a_dtInfoOFirme.Rows[0]["LocalCurrency"].ToString();

                objRowMaster["DateYearFrom"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                objRowMaster["DateYearTo"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                objRowMaster["AccountCode"] = callaza_a_sUcet;
                objRowMaster["User"] = CALLAZA_p_Bussiness.CALLAZA_m_GetOUSR(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
                // int.Parse throws if TotalsAccuracy is empty or not a whole number, which ends
                // the whole print.
                objRowMaster["SumDec"] = int.Parse(callaza_a_dtInfoOFirme.Rows[0]["TotalsAccuracy"].ToString());

                //doplnit data
                if (callaza_a_dtPokladnicnaKniha.Rows.Count != 0)
                {
                    // When the procedure returns any rows, at least one must have Sumar = 'Y',
                    // otherwise taking element [0] throws. Only the first such row is used.
                    DataRow[] callaza_lc_Rows = callaza_a_dtPokladnicnaKniha.Select("Sumar = 'Y'");
                    DataRow callaza_lc_SumarRow = callaza_lc_Rows[0];

                    objRowMaster["AccountName"] = callaza_lc_SumarRow["AccountName"];
                    objRowMaster["Currency"] = callaza_lc_SumarRow["Currency"];
                    objRowMaster["PocStav"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lc_SumarRow["PocStav"].ToString());
                    // Some summary columns map to header columns with different names: SumSuma to
                    // KoncStav, Prijmy to SumPrijmy, Vydavky to SumVydavky, and the same for the
                    // FC variants.
                    objRowMaster["KoncStav"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lc_SumarRow["SumSuma"].ToString());
                    objRowMaster["SumPrijmy"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lc_SumarRow["Prijmy"].ToString());
                    objRowMaster["SumVydavky"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lc_SumarRow["Vydavky"].ToString());
                    objRowMaster["FCPocStav"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lc_SumarRow["FCPocStav"].ToString());
                    objRowMaster["FCKoncStav"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lc_SumarRow["FCSumSuma"].ToString());
                    objRowMaster["FCSumPrijmy"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lc_SumarRow["FCPrijmy"].ToString());
                    objRowMaster["FCSumVydavky"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lc_SumarRow["FCVydavky"].ToString());
                    // The header is added before any child row, so Rows[0] exists when the
                    // children are linked to it.
                    callaza_a_dsPokladnicnaKniha.Tables["PokladnicnaKniha"].Rows.Add(objRowMaster);
                    // The summary row's totals have already been copied into the header before it
                    // is deleted ahead of the detail loop.
                    callaza_lc_SumarRow.Delete();

                    //Popisky polí
                    if (callaza_a_dtPopisy.Rows.Count > 0)
                    {
                        objRowMaster = callaza_a_dsPokladnicnaKniha.Tables["Popisy"].NewRow();

                        foreach (DataColumn callaza_lc_Col in callaza_a_dsPokladnicnaKniha.Tables["Popisy"].Columns)
                        {
                            // Each Popisy column takes U_CALLAZA_OBS from the label rows whose
                            // U_CALLAZA_ITM equals the column name. The last match wins, and
                            // unmatched columns keep their default.
                            foreach (DataRow callaza_lc_1_Row in callaza_a_dtPopisy.Select("U_CALLAZA_ITM='" + callaza_lc_Col.ColumnName + "'"))
                            {
                                objRowMaster[callaza_lc_Col.ColumnName] = callaza_lc_1_Row["U_CALLAZA_OBS"].ToString();
                            }
                        }

                        callaza_a_dsPokladnicnaKniha.Tables["Popisy"].Rows.Add(objRowMaster);
                        callaza_a_dsPokladnicnaKniha.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsPokladnicnaKniha.Tables["PokladnicnaKniha"].Rows[0]);
                    }

                    //Detail
                    int callaza_lc_iIndex = 0;

                    // Each row of the result table becomes one detail line. Because Riadky starts
                    // empty, the index equals each new row's position, so after three lines it is
                    // 3.
                    foreach (DataRow callaza_lc_Row in callaza_a_dtPokladnicnaKniha.Rows)
                    {
                        objRowMaster = callaza_a_dsPokladnicnaKniha.Tables["Riadky"].NewRow();
                        objRowMaster["RefDate"] = callaza_lc_Row["RefDate"];
                        objRowMaster["ObjType"] = callaza_lc_Row["ObjType"];
                        objRowMaster["BaseRef"] = callaza_lc_Row["BaseRef"];
                        objRowMaster["Popis"] = callaza_lc_Row["Popis"];
                        objRowMaster["Prijmy"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lc_Row["Prijmy"].ToString());
                        objRowMaster["Vydavky"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lc_Row["Vydavky"].ToString());
                        objRowMaster["SumSuma"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lc_Row["SumSuma"].ToString());
                        objRowMaster["FCPrijmy"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lc_Row["FCPrijmy"].ToString());
                        objRowMaster["FCVydavky"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lc_Row["FCVydavky"].ToString());
                        objRowMaster["FCSumSuma"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lc_Row["FCSumSuma"].ToString());
                        callaza_a_dsPokladnicnaKniha.Tables["Riadky"].Rows.Add(objRowMaster);
                        // Links the line to the single header row so the report nests it under the
                        // header.
                        callaza_a_dsPokladnicnaKniha.Tables["Riadky"].Rows[callaza_lc_iIndex].SetParentRow(callaza_a_dsPokladnicnaKniha.Tables["PokladnicnaKniha"].Rows[0]);
                        callaza_lc_iIndex = callaza_lc_iIndex + 1;
                    }
                }
                else
                {
                    //Pokud je pokladnica kniha prázdna zachovat hlavičku
                    callaza_a_dsPokladnicnaKniha.Tables["PokladnicnaKniha"].Rows.Add(objRowMaster);
                }

                //Pokud nejsou žádné riadky, přidat prázdný riadok
                if (callaza_a_dsPokladnicnaKniha.Tables["Riadky"].Rows.Count == 0)
                {
                    objRowMaster = callaza_a_dsPokladnicnaKniha.Tables["Riadky"].NewRow();
                    callaza_a_dsPokladnicnaKniha.Tables["Riadky"].Rows.Add(objRowMaster);
                    // The empty placeholder is linked to the header, so the line section is still
                    // printed once when the result was empty.
                    callaza_a_dsPokladnicnaKniha.Tables["Riadky"].Rows[0].SetParentRow(callaza_a_dsPokladnicnaKniha.Tables["PokladnicnaKniha"].Rows[0]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // Returns the same DataSet that was passed by ref, now filled.
            return callaza_a_dsPokladnicnaKniha;
        }
    }

    #endregion Print


}
