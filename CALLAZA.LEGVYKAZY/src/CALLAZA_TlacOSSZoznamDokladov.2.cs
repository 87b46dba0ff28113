/*
 * Prints a list of documents. It converts the date range, gathers company header data, runs the
 * add-on's "_OSS_1" stored procedure and copies the result into a DataSet built from the
 * CALLAZA_OSSZoznamDokladov XSD schema. The report is then shown on a separate STA thread. Callers
 * set the template, timestamp, form number, action suffix and optional name and address overrides
 * through the write-only properties before calling CALLAZA_m_TlacZoznamDokladov, because that call
 * reads those fields. The print method stores its results in the fields callaza_i_dsData and
 * callaza_i_sNameRpt, and CALLAZA_m_ThreadTlac reads them after the thread starts.
 * CALLAZA_m_FillDataSet builds one header row and attaches the line, correction and label rows to
 * it as children.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;

namespace CALLAZA.LEGVYKAZY
{
    public class CALLAZA_TlacOSSZoznamDokladov
    {

        #region Atributes

        /// <summary>
        /// Provides the SQL source paths, date conversion, admin settings, stored-procedure access
        /// and the application object used for message boxes.
        /// </summary>
        CALLAZA_Bussiness callaza_i_clsBusiness;
        /// <summary>
        /// Template code. It is sent to the stored procedure as the eighth argument and also
        /// printed in the Sablona header column.
        /// </summary>
        string callaza_i_sTemplate = "";
        /// <summary>
        /// Optional company name. Any non-null value, even "", replaces the PrintingHeader admin
        /// value in the printed header.
        /// </summary>
        string callaza_i_sNazovFirmy;
        /// <summary>
        /// Optional address. When it is not null it replaces the admin address, and it is printed
        /// as given, without the carriage-return replacement that the admin address gets.
        /// </summary>
        string callaza_i_sAdresa;
        /// <summary>
        /// Copied unchanged into the StatSablony header column.
        /// </summary>
        string callaza_i_sStatSablony = "";
        /// <summary>
        /// Sent to the stored procedure as the ninth argument.
        /// </summary>
        string callaza_i_sCasovaZnacka = "";
        /// <summary>
        /// Sent to the stored procedure as the tenth argument. It is the only non-string value in
        /// that argument list.
        /// </summary>
        int callaza_i_iFormNumber;
        /// <summary>
        /// Appended to the literal "5" to form the eleventh stored-procedure argument. The empty
        /// default therefore sends just "5", and a value "A" sends "5A".
        /// </summary>
        string callaza_i_sAkcia2 = "";
        /// <summary>
        /// Filled by the print method and read later by the viewer thread. It always holds the data
        /// of the most recent print on this instance.
        /// </summary>
        DataSet callaza_i_dsData;
        /// <summary>
        /// Prefix for the error text shown when the viewer thread fails.
        /// </summary>
        string callaza_i_clsClassName = "CALLAZA_TlacOSSZoznamDokladov";
        /// <summary>
        /// Report layout name chosen by the print method and read by the viewer thread.
        /// </summary>
        string callaza_i_sNameRpt = "";
        string callaza_i_sDruhVykazu = "";
        string callaza_i_sMenaSablony = "";
        /// <summary>
        /// Label query text. It keeps the callaza_parameter1 placeholder only until the first
        /// successful print, which overwrites this field with the substituted text.
        /// </summary>
        string callaza_i_sSelectPopisy = "";

        #endregion Atributes

        #region Constructor

        /// <summary>
        /// The label query is loaded once per instance from entry 5 of the CALLAZA_TDPHZD source
        /// file. It still contains the placeholder callaza_parameter1, which is replaced by the
        /// message language at print time.
        /// </summary>
        public CALLAZA_TlacOSSZoznamDokladov(CALLAZA_Bussiness callaza_a_clsBusiness)
        {
            callaza_i_clsBusiness = callaza_a_clsBusiness;
            string callaza_lc_sSourceFileName = "CALLAZA_TDPHZD" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension;
            callaza_i_sSelectPopisy = callaza_a_clsBusiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_lc_sSourceFileName, 5);
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Read-only access to the business object given to the constructor.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        { get { return callaza_i_clsBusiness; } }

        /// <summary>
        /// These write-only properties store the value straight into the fields above, with no
        /// validation or trimming.
        /// </summary>
        public string CALLAZA_p_Template
        { set { callaza_i_sTemplate = value; } }

        public string CALLAZA_p_NazovFirmy
        { set { callaza_i_sNazovFirmy = value; } }

        public string CALLAZA_p_Adresa
        { set { callaza_i_sAdresa = value; } }

        public string CALLAZA_p_StatSablony
        { set { callaza_i_sStatSablony = value; } }

        public string CALLAZA_p_CasovaZnacka
        { set { callaza_i_sCasovaZnacka = value; } }

        public int CALLAZA_p_FormNumber
        { set { callaza_i_iFormNumber = value; } }

        public string CALLAZA_p_Akcia2
        { set { callaza_i_sAkcia2 = value; } }

        public string CALLAZA_p_DruhVykazu
        { set { callaza_i_sDruhVykazu = value; } }

        public string CALLAZA_p_MenaSablony
        { set { callaza_i_sMenaSablony = value; } }

        #endregion Properties

        #region Print

        /// <summary>
        /// Tlaciť záznam dokladov
        /// </summary>
        /// <param name="callaza_a_sDateFrom">Dátum od</param>
        /// <param name="callaza_a_sDateTo">Dátum do</param>
        /// <param name="callaza_a_sDIC">DIČ</param>
        /// <param name="callaza_a_sMesiac">Mesiac</param>
        /// <param name="callaza_a_sKvartal">Kvartál</param>
        /// <param name="callaza_a_sRok">Rok</param>
        /// <param name="callaza_a_sMenaSablony">Mena šablony</param>
        /// <param name="callaza_a_sTypVystupu">Typ výstupu</param>
        /// <param name="callaza_a_sDatabaza">Databáza</param>
        public void CALLAZA_m_TlacZoznamDokladov(string callaza_a_sDateFrom, string callaza_a_sDateTo, string callaza_a_sDIC, string callaza_a_sMesiac, string callaza_a_sKvartal, string callaza_a_sRok, string callaza_a_sMenaSablony, string callaza_a_sTypVystupu, string callaza_a_sDatabaza)
        {
            // Stays null unless the stored procedure succeeds. It then refers to the procedure's
            // result table.
            DataTable callaza_lc_dtOSSZoznamDokladov = null;
            // One-row company table built locally, so CALLAZA_m_FillDataSet can read the header
            // values by column name.
            DataTable callaza_lc_dtInfoOFirme1 = new DataTable();
            DataTable callaza_lc_dtPopisy = null;
            CALLAZA_ReportPDF callaza_lc_objPdf;

            try
            {
                string callaza_lc_sDateFrom = "";
                string callaza_lc_sDateTo = "";

                // With an empty start date the method does nothing: no query, no message and no
                // report. The end date is not checked here and is converted as given.
                if (callaza_a_sDateFrom != "")
                {
                    // Converted with an empty separator for the stored procedure.
                    // CALLAZA_m_FillDataSet converts the same original input again with "/" for
                    // the printed header.
                    callaza_lc_sDateFrom = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    callaza_lc_sDateTo = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    // Used here only to build the DataSet from the XSD schema. This method never
                    // writes a PDF with it.
                    callaza_lc_objPdf = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);

                    string callaza_lc_sNazovFirmy = "";
                    string callaza_lc_sAdresa = "";
                    string callaza_lc_sTotalAccuracy = "";

                    // The three admin values go into locals and then into the company table. The
                    // name and address can still be replaced by the property overrides during
                    // filling.
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref callaza_lc_sNazovFirmy);
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref callaza_lc_sAdresa);
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_lc_sTotalAccuracy);

                    // These column names must match the names CALLAZA_m_FillDataSet reads from row
                    // 0.
                    callaza_lc_dtInfoOFirme1.Columns.Add("CompnyName", typeof(string));
                    callaza_lc_dtInfoOFirme1.Columns.Add("CompnyAddr", typeof(string));
                    callaza_lc_dtInfoOFirme1.Columns.Add("TotalsAccuracy", typeof(string));

                    DataRow callaza_lc_Row;
                    callaza_lc_Row = callaza_lc_dtInfoOFirme1.NewRow();
                    callaza_lc_Row["CompnyName"] = callaza_lc_sNazovFirmy;
                    callaza_lc_Row["CompnyAddr"] = callaza_lc_sAdresa;
                    callaza_lc_Row["TotalsAccuracy"] = callaza_lc_sTotalAccuracy;
                    callaza_lc_dtInfoOFirme1.Rows.Add(callaza_lc_Row);

                    CALLAZA.Base.StoredProcs.CALLAZA_StoredProc callaza_lc_objSP = 
                        new CALLAZA.Base.StoredProcs.CALLAZA_StoredProc(CALLAZA_p_Bussiness.CALLAZA_p_AddOn, CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                    // The arguments are positional, so their order must match the procedure's
                    // parameter list. There are fourteen, with empty strings in the third,
                    // seventh, thirteenth and fourteenth places, and the dates are the converted
                    // ones.
                    ArrayList callaza_lc_alParams = new ArrayList();
                    callaza_lc_alParams.Add(callaza_lc_sDateFrom);
                    callaza_lc_alParams.Add(callaza_lc_sDateTo);
                    callaza_lc_alParams.Add("");
                    callaza_lc_alParams.Add(callaza_a_sMesiac);
                    callaza_lc_alParams.Add(callaza_a_sKvartal);
                    callaza_lc_alParams.Add(callaza_a_sRok);
                    callaza_lc_alParams.Add("");
                    callaza_lc_alParams.Add(callaza_i_sTemplate);
                    callaza_lc_alParams.Add(callaza_i_sCasovaZnacka);
                    callaza_lc_alParams.Add(callaza_i_iFormNumber);
                    callaza_lc_alParams.Add("5" + callaza_i_sAkcia2);
                    callaza_lc_alParams.Add(callaza_a_sDatabaza);
                    callaza_lc_alParams.Add("");
                    callaza_lc_alParams.Add("");

                    // The result table is requested in XML form, which CALLAZA_p_ResultTable then
                    // exposes as a DataTable.
                    callaza_lc_objSP.CALLAZA_p_GetDataTableAsXML = true;
                    // The procedure name is built from the add-on settings as "sp_" + namespace
                    // prefix + add-on code + "_OSS_1".
                    CALLAZA.Base.StoredProcs.CALLAZA_ResultSP callaza_lc_objResult = callaza_lc_objSP.CALLAZA_m_RunSP("sp_" + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_OSS_1", callaza_lc_alParams, false);

                    // On error no DataSet is built and no thread is started. The procedure's error
                    // description is shown in a message box instead.
                    if (!callaza_lc_objResult.CALLAZA_p_IsError)
                    {
                        // The replaced text is stored back into the field. A later print on the
                        // same instance finds no placeholder and keeps the language substituted
                        // here.
                        callaza_i_sSelectPopisy = callaza_i_sSelectPopisy.Replace("callaza_parameter1", CALLAZA.Base.CALLAZA_Lang.CALLAZA_p_MessagesLng);
                        callaza_lc_dtPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectPopisy);

                        callaza_lc_dtOSSZoznamDokladov = callaza_lc_objResult.CALLAZA_p_ResultTable;
                        // The schema supplies the OSSZoznamDokladov, Riadky, RiadkyOprava and
                        // Popisy tables that CALLAZA_m_FillDataSet fills. The result is kept in
                        // the field so the viewer thread can use it.
                        callaza_i_dsData = callaza_lc_objPdf.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "CALLAZA_OSSZoznamDokladov" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                        // Receives the original, unconverted dates, because the fill method
                        // converts them itself in the display format.
                        callaza_i_dsData = CALLAZA_m_FillDataSet(callaza_i_dsData, callaza_lc_dtInfoOFirme1, callaza_lc_dtOSSZoznamDokladov, callaza_a_sDateFrom, callaza_a_sDateTo, callaza_a_sDIC, callaza_a_sMesiac, callaza_a_sKvartal, callaza_a_sRok, callaza_i_sTemplate, callaza_a_sMenaSablony, ref callaza_lc_dtPopisy, callaza_a_sDatabaza);


                        // The output type picks a variant of the report layout. For example, "PDF"
                        // gives CALLAZA_OSSZoznamDokladov_PDF, and an empty type gives the base
                        // name.
                        callaza_i_sNameRpt = "CALLAZA_OSSZoznamDokladov" + (callaza_a_sTypVystupu != "" ? "_" + callaza_a_sTypVystupu : "");

                        // The viewer thread reads callaza_i_dsData and callaza_i_sNameRpt from the
                        // fields, so both must be assigned before Start. This method returns
                        // without waiting for the report to be shown.
                        Thread thread = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
                        // The report viewer runs on a single-threaded apartment thread, which
                        // COM-based and UI components require.
                        thread.SetApartmentState(ApartmentState.STA);
                        thread.Start();
                    }
                    else
                    {
                        CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lc_objResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the admin lookups, date conversion, stored-procedure call or
                // DataSet filling reaches the caller. Only errors inside the viewer thread are
                // caught and shown there.
                throw ex;
            }
        }

        /// <summary>
        /// Připojení dat do DataSetu
        /// </summary>
        /// <param name="callaza_a_dsOSSZoznamDokladov">DataSet</param>
        /// <param name="callaza_a_dtInfoOFirme">Informace o firmě</param>
        /// <param name="callaza_a_dtOSSZoznamDokladov">Data záznamu</param>
        /// <param name="callaza_a_sDateFrom">Datum od</param>
        /// <param name="callaza_a_sDateTo">Datum do</param>
        /// <param name="callaza_a_sDIC">DIC</param>
        /// <param name="callaza_a_sMesiac">Měsíc</param>
        /// <param name="callaza_a_sKvartal">Kvartál</param>
        /// <param name="callaza_a_sRok">Rok</param>
        /// <param name="callaza_a_sTemplateDPH">Šablona</param>
        /// <param name="callaza_a_sMenaSablony">Měna šablony</param>
        /// <param name="callaza_a_sDatabaza">Databáza</param>
        /// <returns>DataSet</returns>
        private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsOSSZoznamDokladov, DataTable callaza_a_dtInfoOFirme, DataTable callaza_a_dtOSSZoznamDokladov, string callaza_a_sDateFrom, string callaza_a_sDateTo, string callaza_a_sDIC, string callaza_a_sMesiac, string callaza_a_sKvartal, string callaza_a_sRok, string callaza_a_sTemplateDPH, string callaza_a_sMenaSablony, ref DataTable callaza_a_dtPopisy, string callaza_a_sDatabaza)
        {
            // Reused for each new row in turn: first the header, then each line, correction and
            // label row.
            DataRow objRowMaster = null;

            try
            {

                // Exactly one header row is created. Every child row below is linked to Rows[0] of
                // this table, so the schema tables must start empty.
                objRowMaster = callaza_a_dsOSSZoznamDokladov.Tables["OSSZoznamDokladov"].NewRow();

                // The print method always adds one company row, so the else branch applies only
                // when this method receives an empty table.
                if (callaza_a_dtInfoOFirme.Rows.Count != 0)
                {
                    objRowMaster["UctoJedn"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyName"];
                    // Carriage returns become ", ", so a two-line address prints on one line.
                    objRowMaster["Sidlo"] = (callaza_a_dtInfoOFirme.Rows[0]["CompnyAddr"].ToString()).Replace("\r", ", ");

                    // A property value of "" still counts as set and blanks the printed name. Only
                    // null keeps the admin value.
                    if (callaza_i_sNazovFirmy != null)
                    {
                        objRowMaster["UctoJedn"] = callaza_i_sNazovFirmy;
                    }

                    if (callaza_i_sAdresa != null)
                    {
                        objRowMaster["Sidlo"] = callaza_i_sAdresa;
                    }
                    // int.Parse throws if TotalsAccuracy is empty or not a whole number, and that
                    // ends the whole print.
                    objRowMaster["SumDec"] = int.Parse(callaza_a_dtInfoOFirme.Rows[0]["TotalsAccuracy"].ToString());
                }
                else
                {
                    objRowMaster["UctoJedn"] = System.DBNull.Value;
                    objRowMaster["Sidlo"] = System.DBNull.Value;
                    objRowMaster["SumDec"] = 0;
                }

                objRowMaster["DIC"] = callaza_a_sDIC;
                objRowMaster["Sablona"] = callaza_a_sTemplateDPH;
                objRowMaster["Mena"] = callaza_a_sMenaSablony;
                // Converted with "/" for display, unlike the separator-free form sent to the
                // stored procedure.
                objRowMaster["DateYearFrom"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                objRowMaster["DateYearTo"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                // Month and quarter are joined as text. For example, month "" and quarter "2"
                // print "2".
                objRowMaster["Stvrtrok"] = callaza_a_sMesiac + callaza_a_sKvartal;
                objRowMaster["Rok"] = callaza_a_sRok;
                // Prints the result the business object returns for the logged-in company user's
                // name.
                objRowMaster["User"] = CALLAZA_p_Bussiness.CALLAZA_m_GetOUSR(callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
                objRowMaster["StatSablony"] = callaza_i_sStatSablony;
                objRowMaster["Databaza"] = callaza_a_sDatabaza;

                callaza_a_dsOSSZoznamDokladov.Tables["OSSZoznamDokladov"].Rows.Add(objRowMaster);
                // Counts only rows added to Riadky in this loop. Because Riadky starts empty, the
                // count always equals the new row's position in Rows.
                int callaza_lc_iIndex = 0;

                // Rows with U_CALLAZA_VDP = '1' are the regular return rows, and rows with '2' are
                // the corrections. Rows with other values are not printed.
                if (callaza_a_dtOSSZoznamDokladov.Select("U_CALLAZA_VDP='1'").Length != 0)
                {
                    foreach (DataRow callaza_lc_1_Row in callaza_a_dtOSSZoznamDokladov.Select("U_CALLAZA_VDP='1'"))
                    {
                        // Rows whose PriznakRiadku is "2" are skipped. With three '1' rows where
                        // the second is flagged "2", the other two are added at positions 0 and 1,
                        // and the index ends at 2. If every '1' row is flagged "2", Riadky stays
                        // empty, because the placeholder below depends only on there being no '1'
                        // rows at all.
                        if (callaza_lc_1_Row["PriznakRiadku"].ToString() != "2")
                        {
                            objRowMaster = callaza_a_dsOSSZoznamDokladov.Tables["Riadky"].NewRow();
                            objRowMaster["PriznakRiadku"] = callaza_lc_1_Row["PriznakRiadku"];
                            objRowMaster["KodDPH"] = callaza_lc_1_Row["KodDPH"];
                            objRowMaster["NazovDPH"] = callaza_lc_1_Row["NazovDPH"];
                            objRowMaster["StatODOS"] = callaza_lc_1_Row["StatODOS"];
                            objRowMaster["StatSPOT"] = callaza_lc_1_Row["StatSPOT"];
                            // Numeric columns pass through CALLAZA_m_ParseDecimal on their text
                            // form rather than being copied as-is. This converts the
                            // stored-procedure text into decimals for the schema columns.
                            objRowMaster["SadzbaDPH"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lc_1_Row["SadzbaDPH"].ToString());
                            objRowMaster["TypDodania"] = callaza_lc_1_Row["TypDodania"];
                            objRowMaster["TypSadzby"] = callaza_lc_1_Row["TypSadzby"];
                            objRowMaster["CisDokl"] = callaza_lc_1_Row["CisDokl"];
                            objRowMaster["DatumUct"] = callaza_lc_1_Row["DatumUct"];
                            objRowMaster["DatumZDP"] = callaza_lc_1_Row["DatumZDP"];
                            objRowMaster["CiastkaZakl"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lc_1_Row["CiastkaZakl"].ToString());
                            objRowMaster["CiastkaDPH"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lc_1_Row["CiastkaDPH"].ToString());
                            objRowMaster["CiastkaZaklMena"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lc_1_Row["CiastkaZaklMena"].ToString());
                            objRowMaster["CiastkaDPHMena"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lc_1_Row["CiastkaDPHMena"].ToString());
                            objRowMaster["MenaDokl"] = callaza_lc_1_Row["MenaDokl"];
                            objRowMaster["Kurz"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lc_1_Row["Kurz"].ToString());
                            objRowMaster["NazovOP"] = callaza_lc_1_Row["NazovOP"];

                            callaza_a_dsOSSZoznamDokladov.Tables["Riadky"].Rows.Add(objRowMaster);
                            // Linking the new line to the single header row is what nests it under
                            // the header in the report.
                            callaza_a_dsOSSZoznamDokladov.Tables["Riadky"].Rows[callaza_lc_iIndex].SetParentRow(callaza_a_dsOSSZoznamDokladov.Tables["OSSZoznamDokladov"].Rows[0]);
                            callaza_lc_iIndex = callaza_lc_iIndex + 1;
                        }
                    }
                }
                else
                {

                    // With no '1' rows, one row with null code and name is added, so the line
                    // section still has a child row under the header.
                    objRowMaster = callaza_a_dsOSSZoznamDokladov.Tables["Riadky"].NewRow();
                    objRowMaster["KodDPH"] = System.DBNull.Value;
                    objRowMaster["NazovDPH"] = System.DBNull.Value;

                    callaza_a_dsOSSZoznamDokladov.Tables["Riadky"].Rows.Add(objRowMaster);
                    callaza_a_dsOSSZoznamDokladov.Tables["Riadky"].Rows[0].SetParentRow(callaza_a_dsOSSZoznamDokladov.Tables["OSSZoznamDokladov"].Rows[0]);
                }

                // Reset because RiadkyOprava also starts empty and its positions count from zero.
                callaza_lc_iIndex = 0;

                if (callaza_a_dtOSSZoznamDokladov.Select("U_CALLAZA_VDP='2'").Length != 0)
                {
                    foreach (DataRow callaza_lc_2_Row in callaza_a_dtOSSZoznamDokladov.Select("U_CALLAZA_VDP='2'"))
                    {
                        // Same "2" filter as for the regular rows. Correction rows also carry the
                        // corrected quarter and year.
                        if (callaza_lc_2_Row["PriznakRiadku"].ToString() != "2")
                        {
                            objRowMaster = callaza_a_dsOSSZoznamDokladov.Tables["RiadkyOprava"].NewRow();
                            objRowMaster["PriznakRiadku"] = callaza_lc_2_Row["PriznakRiadku"];
                            objRowMaster["StvrtrokOpr"] = callaza_lc_2_Row["StvrtrokOpr"];
                            objRowMaster["RokOpr"] = callaza_lc_2_Row["RokOpr"];
                            objRowMaster["KodDPH"] = callaza_lc_2_Row["KodDPH"];
                            objRowMaster["NazovDPH"] = callaza_lc_2_Row["NazovDPH"];
                            objRowMaster["StatODOS"] = callaza_lc_2_Row["StatODOS"];
                            objRowMaster["StatSPOT"] = callaza_lc_2_Row["StatSPOT"];
                            objRowMaster["SadzbaDPH"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lc_2_Row["SadzbaDPH"].ToString());
                            objRowMaster["TypDodania"] = callaza_lc_2_Row["TypDodania"];
                            objRowMaster["TypSadzby"] = callaza_lc_2_Row["TypSadzby"];
                            objRowMaster["CisDokl"] = callaza_lc_2_Row["CisDokl"];
                            objRowMaster["DatumUct"] = callaza_lc_2_Row["DatumUct"];
                            objRowMaster["DatumZDP"] = callaza_lc_2_Row["DatumZDP"];
                            objRowMaster["CiastkaZakl"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lc_2_Row["CiastkaZakl"].ToString());
                            objRowMaster["CiastkaDPH"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lc_2_Row["CiastkaDPH"].ToString());
                            objRowMaster["CiastkaZaklMena"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lc_2_Row["CiastkaZaklMena"].ToString());
                            objRowMaster["CiastkaDPHMena"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lc_2_Row["CiastkaDPHMena"].ToString());
                            objRowMaster["MenaDokl"] = callaza_lc_2_Row["MenaDokl"];
                            objRowMaster["Kurz"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_lc_2_Row["Kurz"].ToString());
                            objRowMaster["NazovOP"] = callaza_lc_2_Row["NazovOP"];

                            callaza_a_dsOSSZoznamDokladov.Tables["RiadkyOprava"].Rows.Add(objRowMaster);
                            callaza_a_dsOSSZoznamDokladov.Tables["RiadkyOprava"].Rows[callaza_lc_iIndex].SetParentRow(callaza_a_dsOSSZoznamDokladov.Tables["OSSZoznamDokladov"].Rows[0]);
                            callaza_lc_iIndex = callaza_lc_iIndex + 1;
                        }
                    }
                }
                else
                {
                    // Placeholder matching the one for Riadky, so the correction section also has
                    // a row when there are no '2' rows.
                    objRowMaster = callaza_a_dsOSSZoznamDokladov.Tables["RiadkyOprava"].NewRow();
                    objRowMaster["KodDPH"] = System.DBNull.Value;
                    objRowMaster["NazovDPH"] = System.DBNull.Value;

                    callaza_a_dsOSSZoznamDokladov.Tables["RiadkyOprava"].Rows.Add(objRowMaster);
                    callaza_a_dsOSSZoznamDokladov.Tables["RiadkyOprava"].Rows[0].SetParentRow(callaza_a_dsOSSZoznamDokladov.Tables["OSSZoznamDokladov"].Rows[0]);
                }

                // When the label query returns no rows, no Popisy row is added and the report gets
                // no captions from it.
                if (callaza_a_dtPopisy.Rows.Count > 0)
                {
                    objRowMaster = callaza_a_dsOSSZoznamDokladov.Tables["Popisy"].NewRow();

                    // Each schema column is filled from the label row whose U_CALLAZA_ITM equals
                    // the column name. When several rows match, the last one wins. Columns with no
                    // match keep their default value.
                    foreach (DataColumn callaza_lc_Col in callaza_a_dsOSSZoznamDokladov.Tables["Popisy"].Columns)
                    {
                        // The column name is placed inside quotes in the filter. The label table
                        // must therefore have U_CALLAZA_ITM and U_CALLAZA_OBS columns.
                        foreach (DataRow callaza_lc_3_Row in callaza_a_dtPopisy.Select("U_CALLAZA_ITM='" + callaza_lc_Col.ColumnName + "'"))
                        {
                            objRowMaster[callaza_lc_Col.ColumnName] = callaza_lc_3_Row["U_CALLAZA_OBS"].ToString();
                        }
                    }

                    callaza_a_dsOSSZoznamDokladov.Tables["Popisy"].Rows.Add(objRowMaster);
                    // The label row is linked to the header like the line and correction rows.
                    callaza_a_dsOSSZoznamDokladov.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsOSSZoznamDokladov.Tables["OSSZoznamDokladov"].Rows[0]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // Returns the same DataSet instance it received, now filled.
            return callaza_a_dsOSSZoznamDokladov;
        }

        /// <summary>
        /// Vlákno pro zobrazení sestavy
        /// </summary>
        void CALLAZA_m_ThreadTlac()
        {
            try
            {
                // Runs on the thread started by the print method. It reads the data and layout
                // name from the fields assigned before Start.
                CALLAZA_ReportView callaza_lc_objSHowRPT = new CALLAZA_ReportView(callaza_i_clsBusiness.CALLAZA_p_AddOn);
                callaza_lc_objSHowRPT.CALLAZA_m_ShowReport(callaza_i_sNameRpt, "", (Hashtable)null, callaza_i_dsData, false);
            }
            catch (Exception ex)
            {
                // Errors are shown in a message box prefixed with the class and method name. An
                // exception left unhandled on this thread would end the process instead of
                // reaching the print method's caller.
                callaza_i_clsBusiness.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_clsClassName + ".CALLAZA_m_ThreadTlac: " + ex.Message, 1, "", "", "");
            }
        }

        #endregion Print

    }
}
