/*
 * Prints the cash journal for one account into a PDF. The print method converts the dates, packs
 * admin company data into a one-row table and runs the _PenaznyDennik stored procedure with the
 * date range and account code. It then loads the labels query and fills a dataset built from the
 * CALLAZA_PenaznyDennik schema. The fill puts a header row in PokladnicnaKniha with totals from
 * the result row marked Sumar 'Y', and links the Popisy and Riadky rows to it. The PDF is saved to
 * the configured output directory, or to the reports directory when none is set. A procedure error
 * or a missing directory shows a message box instead.
 */
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.StoredProcs;
using SAPbouiCOM;
using System;
using System.Collections;
using System.Data;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;


namespace CALLAZA.LEGVYKAZY {
    public partial class CALLAZA_TlacPenaznyDennik
    {
        /// <summary>
        /// This business object gives the whole class its access to the add-on, the company and the
        /// application; it is set once, in the constructor.
        /// </summary>
        private CALLAZA_Bussiness callaza_i_clsBusiness;
        #region os props

        /// <summary>
        /// Holds the localized directory error text just before it is shown.
        /// </summary>
        string callaza_i_sErrMsg;
        /// <summary>
        /// Labels query from entry 1 of the SQL source file; its callaza_parameter1 placeholder is
        /// replaced by the message language before it runs.
        /// </summary>
        string callaza_i_sSelectPopisy;  
 
        #endregion

        #region construkt
        
        /// <summary>
        /// Builds the cash journal printer. The labels query is loaded once per instance from entry
        /// 1 of the CALLAZA_TPD SQL source file.
        /// </summary>
        public CALLAZA_TlacPenaznyDennik(CALLAZA_Bussiness callaza_a_clsBusiness)            
        {
            callaza_i_sErrMsg = "";
            callaza_i_sSelectPopisy = "";

            // This assignment must come before the next line, which reaches the add-on through the
            // CALLAZA_p_Bussiness getter that returns this field.
            callaza_i_clsBusiness = callaza_a_clsBusiness;
            string callaza_l_sSubor = "CALLAZA_TPD" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension;
            callaza_i_sSelectPopisy = callaza_a_clsBusiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_l_sSubor, 1);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Vlastnost Business Class
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsBusiness; }
        }
        #endregion

        #region public methodst


        /// <summary>
        /// Metóda Tlaèi Penažny Denník
        /// </summary>
        public void CALLAZA_m_TlacPenaznyDennik(string callaza_a_sDateFrom, string callaza_a_sDateTo, string callaza_a_sUcet, string callaza_a_sAcctCode )
        {
            // Builds the cash journal for one account and saves it as a PDF on the calling thread.
            // callaza_a_sAcctCode filters the stored procedure, while callaza_a_sUcet is only
            // printed in the header.
            DataTable callaza_l_dtPenaznyDennik = null;
            // This table gets exactly one row below, and CALLAZA_m_FillDataSet reads its Rows[0]
            // without checking.
            DataTable callaza_l_dtInfoOFirme = new DataTable();
            DataTable callaza_l_dtPopisy = null;

            DataSet callaza_l_dsPenaznyDennik;
            CALLAZA_ReportPDF callaza_l_clsReport;
            string callaza_l_sReportFilePath;
            string callaza_l_sOutputDir;

            string callaza_l_sDateFrom = "";
            string callaza_l_sDateTo = "";

            try
            {
                // An empty start date makes the method do nothing and show nothing; the end date
                // is converted as given.
                if (callaza_a_sDateFrom != "")
                {
                    //Spracovanie Datumov
                    callaza_l_sDateFrom = callaza_i_clsBusiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    // The procedure dates use an empty separator; the fill converts the raw dates
                    // again with "/" for the header.
                    callaza_l_sDateTo = callaza_i_clsBusiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                    //Vygenerovanie všetkého na sem
                    callaza_l_clsReport = new CALLAZA_ReportPDF(callaza_i_clsBusiness);

                 

                    string callaza_l_sCompnyName = "";
                    string callaza_l_sCompnyAddr = "";
                    string callaza_l_sMainCurncy = "";
                    string callaza_l_sTotalsAccuracy = "";
                    // LocalCurrency is also read here and ends up in the header column MainCurncy.
                    callaza_i_clsBusiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref callaza_l_sCompnyName);
                    callaza_i_clsBusiness.CALLAZA_m_GetAdminInfo("Address", ref callaza_l_sCompnyAddr);
                    callaza_i_clsBusiness.CALLAZA_m_GetAdminInfo("LocalCurrency", ref callaza_l_sMainCurncy);
                    callaza_i_clsBusiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_l_sTotalsAccuracy);
                    callaza_l_dtInfoOFirme.Columns.Add("CompnyName", typeof(String));
                    callaza_l_dtInfoOFirme.Columns.Add("CompnyAddr", typeof(String));
                    callaza_l_dtInfoOFirme.Columns.Add("LocalCurrency", typeof(String));
                    callaza_l_dtInfoOFirme.Columns.Add("TotalsAccuracy", typeof(String));
                    DataRow callaza_l_drRow = callaza_l_dtInfoOFirme.NewRow();
                    callaza_l_drRow["CompnyName"] = callaza_l_sCompnyName;
                    callaza_l_drRow["CompnyAddr"] = callaza_l_sCompnyAddr;
                    callaza_l_drRow["LocalCurrency"] = callaza_l_sMainCurncy;
                    callaza_l_drRow["TotalsAccuracy"] = callaza_l_sTotalsAccuracy;
                    callaza_l_dtInfoOFirme.Rows.Add(callaza_l_drRow);

                    CALLAZA_StoredProc callaza_l_clsStoredProc = new CALLAZA_StoredProc(CALLAZA_p_Bussiness.CALLAZA_p_AddOn, CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    // The procedure receives these three values by position, so the order of the
                    // Add calls matters.
                    ArrayList callaza_l_alParameters = new ArrayList();
                    callaza_l_alParameters.Add(callaza_l_sDateFrom);                  //DateFrom
                    callaza_l_alParameters.Add(callaza_l_sDateTo);                    //DateTo
                    callaza_l_alParameters.Add(callaza_a_sAcctCode);                  //AcctCode
                    callaza_l_clsStoredProc.CALLAZA_p_GetDataTableAsXML = true;       //true - má vrátenú hodnotu /XML
                    // The procedure name is "sp_" + namespace prefix + add-on code +
                    // "_PenaznyDennik".
                    CALLAZA_ResultSP callaza_l_clsResult = callaza_l_clsStoredProc.CALLAZA_m_RunSP("sp_" + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode +"_PenaznyDennik", callaza_l_alParameters, false);
                    
                    //Ak stored vráti chybovú hlášku
                    if (callaza_l_clsResult.CALLAZA_p_IsError == false)
                    {
                        //Uloženie výsledku do dat tabulky
                        callaza_l_dtPenaznyDennik = callaza_l_clsResult.CALLAZA_p_ResultTable;
                        // The schema must define PokladnicnaKniha, Popisy and Riadky, because the
                        // fill looks these tables up by name.
                        callaza_l_dsPenaznyDennik = callaza_l_clsReport.CALLAZA_m_CreateDataSetFromXSDSchema(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_PenaznyDennik" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                        // The labels query runs only after the procedure succeeds, with the
                        // placeholder replaced in the stored field.
                        callaza_i_sSelectPopisy = callaza_i_sSelectPopisy.Replace("callaza_parameter1", CALLAZA_Lang.CALLAZA_p_MessagesLng);
                        callaza_l_dtPopisy = callaza_i_clsBusiness.CALLAZA_m_GetDataTable(callaza_i_sSelectPopisy);

                        //Naplnenie Dataset-u potrebnými hodnotami
                        callaza_l_dsPenaznyDennik = this.CALLAZA_m_FillDataSet(ref callaza_l_dsPenaznyDennik, ref callaza_l_dtInfoOFirme, ref callaza_l_dtPenaznyDennik, ref callaza_l_dtPopisy, callaza_a_sDateFrom, callaza_a_sDateTo, callaza_a_sUcet);

                        //Získanie názvu súboru podľa šablony a adresára do ktorého bude ukladaný PDF
                        callaza_l_sReportFilePath = callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "CALLAZA_PenaznyDennik" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;
                        
                        //Získanie adresára kam sa majú generovať PDF súbory
                        callaza_l_sOutputDir = callaza_i_clsBusiness.CALLAZA_m_GetOutputDir();
                        // An empty configured output directory falls back to the add-on's reports
                        // directory path.
                        if (callaza_l_sOutputDir == "")
                        {
                            callaza_l_sOutputDir = callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                        }

                        // The PDF is written only when the chosen directory exists; otherwise the
                        // FileDialog error text is shown with %par1% replaced by that directory.
                        if (callaza_i_clsBusiness.CALLAZA_m_DirectoryExists(callaza_l_sOutputDir))
                        {
                            // The template passed here is the report directory plus
                            // CALLAZA_PenaznyDennik and the report extension, together with the
                            // filled dataset and the output directory.
                            callaza_l_clsReport.CALLAZA_m_CreatePDFAndSave(callaza_l_dsPenaznyDennik, callaza_l_sReportFilePath, callaza_l_sOutputDir);
                        }
                        else
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                            callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutputDir), 1, "", "", "");
                        }
                    }
                    else
                    {
                        // Error code and message are joined with no separator, so code "-1" and
                        // message "X" show as "-1X".
                        callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsResult.CALLAZA_p_ErrorCode + callaza_l_clsResult.CALLAZA_p_ErrorMsg, 1, "", "", "");
                    }
                }
            }
            catch (Exception callaza_l_exError)
            {
                throw callaza_l_exError;
            }
        }

        /// <summary>
        /// Naplnenie Dataset-u hodnotami penažného denníka
        /// </summary>
        private DataSet CALLAZA_m_FillDataSet(ref DataSet callaza_a_dsPokladnicnaKniha, ref DataTable callaza_a_dtInfoOFirme, ref DataTable callaza_a_dtPokladnicnaKniha, ref DataTable callaza_a_dtPopisy, string callaza_a_sDateFrom, string callaza_a_sDateTo, string callaza_a_sUcet)
        {
            // Fills the PokladnicnaKniha header and its child tables Popisy and Riadky. Every
            // child is linked to header Rows[0], so the header row must be added before any child
            // row.
            DataRow callaza_l_drRow = null;

            try
            {
                //Hlavièka
                callaza_l_drRow = callaza_a_dsPokladnicnaKniha.Tables["PokladnicnaKniha"].NewRow();
                // Rows[0] must exist; the caller always supplies one row, and an empty table would
                // make this line throw.
                callaza_l_drRow["UctoJedn"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyName"];
                callaza_l_drRow["Sidlo"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyAddr"].ToString().Replace("\r", ", ");
                callaza_l_drRow["MainCurncy"] = callaza_a_dtInfoOFirme.Rows[0]["LocalCurrency"].ToString();
                callaza_l_drRow["DateYearFrom"] = callaza_i_clsBusiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                callaza_l_drRow["DateYearTo"] = callaza_i_clsBusiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                callaza_l_drRow["AccountCode"] = callaza_a_sUcet;
                callaza_l_drRow["User"] = callaza_i_clsBusiness.CALLAZA_m_GetOUSR(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);                
                // TotalsAccuracy must be integer text; "2" gives SumDec 2, and an empty or
                // non-numeric value makes int.Parse throw.
                callaza_l_drRow["SumDec"] = int.Parse(callaza_a_dtInfoOFirme.Rows[0]["TotalsAccuracy"].ToString());
                   
                // A non-empty result takes its totals from a summary row; an empty result adds the
                // header with only company, dates, account, user and precision.
                if (callaza_a_dtPokladnicnaKniha.Rows.Count != 0)
                {
                    // The first row with Sumar 'Y' supplies the totals; a non-empty result without
                    // such a row makes the [0] index throw.
                    DataRow sumRow = callaza_a_dtPokladnicnaKniha.Select("Sumar = 'Y'")[0];
                    callaza_l_drRow["AccountName"] = sumRow["AccountName"];
                    callaza_l_drRow["Currency"] = sumRow["Currency"];
                    callaza_l_drRow["PocStav"] = callaza_i_clsBusiness.CALLAZA_m_ParseDecimal(sumRow["PocStav"].ToString());
                    // The closing balance comes from the result's SumSuma, and the FC closing
                    // balance from FCSumSuma in the same way.
                    callaza_l_drRow["KoncStav"] = callaza_i_clsBusiness.CALLAZA_m_ParseDecimal(sumRow["SumSuma"].ToString());
                    callaza_l_drRow["SumPrijmy"] = callaza_i_clsBusiness.CALLAZA_m_ParseDecimal(sumRow["Prijmy"].ToString());
                    callaza_l_drRow["SumVydavky"] = callaza_i_clsBusiness.CALLAZA_m_ParseDecimal(sumRow["Vydavky"].ToString());
                    callaza_l_drRow["FCPocStav"] = callaza_i_clsBusiness.CALLAZA_m_ParseDecimal(sumRow["FCPocStav"].ToString());
                    callaza_l_drRow["FCKoncStav"] = callaza_i_clsBusiness.CALLAZA_m_ParseDecimal(sumRow["FCSumSuma"].ToString());
                    callaza_l_drRow["FCSumPrijmy"] = callaza_i_clsBusiness.CALLAZA_m_ParseDecimal(sumRow["FCPrijmy"].ToString());
                    callaza_l_drRow["FCSumVydavky"] = callaza_i_clsBusiness.CALLAZA_m_ParseDecimal(sumRow["FCVydavky"].ToString());

                    // The header is added here, before Popisy and Riadky, because their
                    // SetParentRow calls use header Rows[0].
                    callaza_a_dsPokladnicnaKniha.Tables["PokladnicnaKniha"].Rows.Add(callaza_l_drRow);
                    // Delete comes only after every sumRow value has been copied, because a
                    // deleted row's fields can no longer be read.
                    sumRow.Delete();

                    // Labels are filled only in this branch, so an empty procedure result prints
                    // without a Popisy row, as does an empty labels result.
                    if (callaza_a_dtPopisy.Rows.Count > 0)
                    {
                        callaza_l_drRow = callaza_a_dsPokladnicnaKniha.Tables["Popisy"].NewRow();
                        foreach (DataColumn callaza_l_dcCol in callaza_a_dsPokladnicnaKniha.Tables["Popisy"].Columns)
                        {
                            // Each column takes U_CALLAZA_OBS from the label whose U_CALLAZA_ITM
                            // equals its name; the last match wins, and unmatched columns keep
                            // their default.
                            foreach (DataRow callaza_l_drRow2 in callaza_a_dtPopisy.Select("U_CALLAZA_ITM='" + callaza_l_dcCol.ColumnName + "'"))
                            {
                                callaza_l_drRow[callaza_l_dcCol.ColumnName] = callaza_l_drRow2["U_CALLAZA_OBS"].ToString();
                            }
                        }
                        callaza_a_dsPokladnicnaKniha.Tables["Popisy"].Rows.Add(callaza_l_drRow);
                        callaza_a_dsPokladnicnaKniha.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsPokladnicnaKniha.Tables["PokladnicnaKniha"].Rows[0]);
                    }
                    //Zakladne udaje
                    int callaza_l_iRows = 0;
                    // Numeric result columns pass through CALLAZA_m_ParseDecimal here, while
                    // RefDate, ObjType, BaseRef and Popis are copied as objects.
                    foreach (DataRow callaza_l_drRiadok in callaza_a_dtPokladnicnaKniha.Rows)
                    {

                        callaza_l_drRow = callaza_a_dsPokladnicnaKniha.Tables["Riadky"].NewRow();
                        callaza_l_drRow["RefDate"] = callaza_l_drRiadok["RefDate"];
                        callaza_l_drRow["ObjType"] = callaza_l_drRiadok["ObjType"];
                        callaza_l_drRow["BaseRef"] = callaza_l_drRiadok["BaseRef"];
                        callaza_l_drRow["Popis"] = callaza_l_drRiadok["Popis"];
                        callaza_l_drRow["Prijmy"] = callaza_i_clsBusiness.CALLAZA_m_ParseDecimal(callaza_l_drRiadok["Prijmy"].ToString());
                        callaza_l_drRow["Vydavky"] = callaza_i_clsBusiness.CALLAZA_m_ParseDecimal(callaza_l_drRiadok["Vydavky"].ToString());
                        callaza_l_drRow["SumSuma"] = callaza_i_clsBusiness.CALLAZA_m_ParseDecimal(callaza_l_drRiadok["SumSuma"].ToString());
                        callaza_l_drRow["FCPrijmy"] = callaza_i_clsBusiness.CALLAZA_m_ParseDecimal(callaza_l_drRiadok["FCPrijmy"].ToString());
                        callaza_l_drRow["FCVydavky"] = callaza_i_clsBusiness.CALLAZA_m_ParseDecimal(callaza_l_drRiadok["FCVydavky"].ToString());
                        callaza_l_drRow["FCSumSuma"] = callaza_i_clsBusiness.CALLAZA_m_ParseDecimal(callaza_l_drRiadok["FCSumSuma"].ToString());

                        callaza_a_dsPokladnicnaKniha.Tables["Riadky"].Rows.Add(callaza_l_drRow);
                        // Rows[callaza_l_iRows] is the row just added, because Riadky starts empty
                        // and only this loop adds rows to it before the check below.
                        callaza_a_dsPokladnicnaKniha.Tables["Riadky"].Rows[callaza_l_iRows].SetParentRow(callaza_a_dsPokladnicnaKniha.Tables["PokladnicnaKniha"].Rows[0]);

                        callaza_l_iRows++;
                    }
                }
                else
                    callaza_a_dsPokladnicnaKniha.Tables["PokladnicnaKniha"].Rows.Add(callaza_l_drRow);

                // When no line was copied, one empty Riadky row is added and linked to the header,
                // so the report always gets at least one line row.
                if (callaza_a_dsPokladnicnaKniha.Tables["Riadky"].Rows.Count == 0)
                {
                    callaza_l_drRow = callaza_a_dsPokladnicnaKniha.Tables["Riadky"].NewRow();
                    callaza_a_dsPokladnicnaKniha.Tables["Riadky"].Rows.Add(callaza_l_drRow);
                    callaza_a_dsPokladnicnaKniha.Tables["Riadky"].Rows[0].SetParentRow(callaza_a_dsPokladnicnaKniha.Tables["PokladnicnaKniha"].Rows[0]);
                }

            }
            catch (Exception callaza_l_exError)
            {
                throw callaza_l_exError;
            }

            // Returns the same dataset received by ref, which the caller assigns back to its
            // local.
            return callaza_a_dsPokladnicnaKniha;
        }
        #endregion
    }
}
