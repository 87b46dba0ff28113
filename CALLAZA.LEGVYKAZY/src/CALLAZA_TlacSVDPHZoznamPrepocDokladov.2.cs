/*
 * Prints the VAT list of recalculated documents for a date range. The print method builds a
 * one-row company table, runs a stored procedure and reads the language-specific labels. The
 * procedure's name and parameter list depend on whether a template state was set.
 * CALLAZA_m_FillDataSet copies the results into a dataset built from an XSD schema and links every
 * detail and label row to a single header row. The dataset and report name are kept in fields, and
 * CALLAZA_m_ThreadTlac shows the report from them on its own thread, so both fields must be
 * assigned before that thread starts. The setter properties must be set before printing, because
 * the print and fill methods read their fields.
 */
using CALLAZA.Base;
using CALLAZA.Base.StoredProcs;
using sbo = SAPbobsCOM;
using sboui = SAPbouiCOM;
using System;
using System.Threading;
using System.Data;
using System.Collections;
using CrystalDecisions.CrystalReports.Engine;

namespace CALLAZA.LEGVYKAZY
{
  /// <summary>
  /// Ukazkovy navratovy konstruktor reportu.
  /// </summary>
  public class CALLAZA_TlacSVDPHZoznamPrepocDokladov
  {
    private CALLAZA_Bussiness callaza_i_clsBusiness;

    private string callaza_i_sErrMsg = string.Empty;
    private string callaza_i_sNazovFirmy;
    private string callaza_i_sAdresa;
    private string callaza_i_sTemplate = "";
    private int callaza_i_iFormNumber;
    /// <summary>
    /// When this is non-empty, the print method switches to template mode: it adds the template,
    /// timestamp and form number parameters and picks SVDPH_1 or SVDPHCM_1 instead of the caller's
    /// procedure name.
    /// </summary>
    private string callaza_i_sStatSablony = "";
    /// <summary>
    /// Written by the print method and read by CALLAZA_m_ThreadTlac, as is callaza_i_sNameRpt.
    /// </summary>
    private DataSet callaza_i_dsData;
    private string callaza_i_sCasovaZnacka = "";
    /// <summary>
    /// Compared with the add-on's local currency to choose the procedure, and written to the Mena
    /// column only when it is non-empty.
    /// </summary>
    private string callaza_i_sMenaSablony = "";

    private string callaza_i_clsClassName = "CALLAZA_TlacSVDPHZoznamPrepocDokladov";
    private string callaza_i_sNameRpt = "";

    /// <summary>
    /// The print method overwrites this field with the placeholder already replaced, so later calls
    /// on the same instance reuse the language text inserted by the first call.
    /// </summary>
    private string callaza_i_sSelectPopisySVDPH = "";
    #region Konstruktor
    /// <summary>
    /// Viacargumentovy konstruktor.
	  /// Parametre:
    /// CALLAZA_Bussiness callaza_a_clsBusiness - Firemna trieda aplikacneho frameworku pre pracu s businessom
    /// </summary>
    public CALLAZA_TlacSVDPHZoznamPrepocDokladov(CALLAZA_Bussiness callaza_a_clsBusiness)
    {
      // Businessova trieda z balicka AddOn
      callaza_i_clsBusiness = callaza_a_clsBusiness;
      // Ak je firemna Business trieda zadana vo viacargumentovom konstruktore, pouzije sa Zdroj SQL zo suboru SELECTov,
      // ktory patri firme.
      string callaza_l_sSboCompanySqlSourceFile = callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_TDPHZPD" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension;
      // Loads the select numbered 2 from the company's SQL source file; the report uses it for its
      // label rows, and its callaza_parameter1 placeholder is filled in just before that select
      // runs.
      callaza_i_sSelectPopisySVDPH = callaza_a_clsBusiness.CALLAZA_m_GetSelectFromXml(callaza_l_sSboCompanySqlSourceFile, 2);
    }
    #endregion
    #region Properties
    /// <summary>
    /// Vrati Businessovu triedu CALLAZA_Bussiness aplikacneho frameworku
    /// </summary>
    public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return callaza_i_clsBusiness; } }
    /// <summary>
    /// Nastavi Template na zadany parameter.
    /// </summary>
    public string CALLAZA_p_Template { set { callaza_i_sTemplate = value; } }
    /// <summary>
    /// Nastavi NazovFirmy na zadany parameter.
    /// </summary>
    public string CALLAZA_p_NazovFirmy { set { callaza_i_sNazovFirmy = value; } }
    /// <summary>
    /// Nastavi Adresu na zadany parameter.
    /// </summary>
    public string CALLAZA_p_Adresa { set { callaza_i_sAdresa = value; } }
    /// <summary>
    /// Nastavi StatSablony na zadany parameter.
    /// </summary>
    public string CALLAZA_p_StatSablony { set { callaza_i_sStatSablony = value; } }
    /// <summary>
    /// Nastavi CasovaZnacka na zadany parameter.
    /// </summary>
    public string CALLAZA_p_CasovaZnacka { set { callaza_i_sCasovaZnacka = value; } }
    /// <summary>
    /// Nastavi FormNumber na zadany parameter.
    /// </summary>
    public int CALLAZA_p_FormNumber { set { callaza_i_iFormNumber = value; } }
    /// <summary>
    /// Nastavi MenaSablony na zadany parameter.
    /// </summary>
    public string CALLAZA_p_MenaSablony { set { callaza_i_sMenaSablony = value; } }
    #endregion
    #region Metody
    #region Tlac
    /// <summary>
    /// If callaza_a_sDateFrom is empty, the method does nothing and shows no message. In template
    /// mode the caller's procedure name is replaced; otherwise "_TlacDoklady" is appended, so "ABC"
    /// becomes "ABC_TlacDoklady". The report runs asynchronously, so the method returns before the
    /// report is shown.
    /// </summary>
    public void CALLAZA_m_TlacZoznamPrepocDokladov(string callaza_a_sDateFrom, string callaza_a_sDateTo, string callaza_a_sTemplateNazovProc, string callaza_a_sTypVystupu, string callaza_a_sDatabaza)
    {
      DataTable callaza_l_dtZoznamDokladov = null;
      DataTable callaza_l_dtInfoOFirme = new DataTable();
      DataTable callaza_l_dtPopisy = null;
      CALLAZA_ReportPDF callaza_l_sbrBuilderPDF;

      string callaza_l_sDateFrom = "";
      string callaza_l_sDateTo = "";
      try
      {
        if (callaza_a_sDateFrom != "")
        {
          // These dates are converted with an empty separator for the procedure.
          // CALLAZA_m_FillDataSet converts the same SAP dates again with "/" for display. Only the
          // from-date is checked for emptiness.
          callaza_l_sDateFrom = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
          callaza_l_sDateTo = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

          callaza_l_sbrBuilderPDF = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);

          string callaza_l_sNazovFirmy = "";
          string callaza_l_sAdresa = "";
          string callaza_l_sTotalsAccuracy = "";

          // The table built from these three values is what CALLAZA_m_FillDataSet reads, and its
          // TotalsAccuracy text must parse as an integer there.
          CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref callaza_l_sNazovFirmy);
          CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref callaza_l_sAdresa);
          CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_l_sTotalsAccuracy);

          callaza_l_dtInfoOFirme.Columns.Add("CompnyName", typeof(String));
          callaza_l_dtInfoOFirme.Columns.Add("CompnyAddr", typeof(String));
          callaza_l_dtInfoOFirme.Columns.Add("TotalsAccuracy", typeof(String));

          DataRow callaza_l_drInfoOFirme = callaza_l_dtInfoOFirme.NewRow();

          callaza_l_drInfoOFirme["CompnyName"] = callaza_l_sNazovFirmy;
          callaza_l_drInfoOFirme["CompnyAddr"] = callaza_l_sAdresa;
          callaza_l_drInfoOFirme["TotalsAccuracy"] = callaza_l_sTotalsAccuracy;

          callaza_l_dtInfoOFirme.Rows.Add(callaza_l_drInfoOFirme);

          CALLAZA_StoredProc callaza_l_clsSP = new CALLAZA_StoredProc(CALLAZA_p_Bussiness.CALLAZA_p_AddOn, CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
          // Parameters are positional and must match the procedure's order. Without a template
          // state the list holds 3 values (from, to, database). In template mode it holds 14:
          // from, to, nine template values, database and two empty strings. callaza_i_iFormNumber
          // is the only non-string entry.
          ArrayList callaza_l_alParam = new ArrayList();
          // Povinne spolocne parametre
          callaza_l_alParam.Add(callaza_l_sDateFrom);
          callaza_l_alParam.Add(callaza_l_sDateTo);
          if (callaza_i_sStatSablony != "")
          {
            callaza_l_alParam.Add("");
            callaza_l_alParam.Add("");
            callaza_l_alParam.Add("");
            callaza_l_alParam.Add("");
            callaza_l_alParam.Add(callaza_i_sTemplate);
            callaza_l_alParam.Add("");
            callaza_l_alParam.Add(callaza_i_sCasovaZnacka);
            callaza_l_alParam.Add(callaza_i_iFormNumber);
            callaza_l_alParam.Add("6");
          }
          callaza_l_alParam.Add(callaza_a_sDatabaza);
          if (callaza_i_sStatSablony != "")
          {
            // A template currency equal to the local currency selects SVDPH_1; any other value, an
            // empty one included, selects SVDPHCM_1.
            if (CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony)
              callaza_a_sTemplateNazovProc = "SVDPH_1";
            else
              callaza_a_sTemplateNazovProc = "SVDPHCM_1";

            callaza_l_alParam.Add("");
            callaza_l_alParam.Add("");
          }
          else
            callaza_a_sTemplateNazovProc = callaza_a_sTemplateNazovProc + "_TlacDoklady";

          // Nastavenie vrateneho vysledku queries
          callaza_l_clsSP.CALLAZA_p_GetDataTableAsXML = true;

          // The full name is "sp_" + namespace prefix + add-on code + "_" + the chosen name. On
          // failure the report is not built and the error description is shown in a message box.
          CALLAZA_ResultSP callaza_l_clsLastResultSP = callaza_l_clsSP.CALLAZA_m_RunSP("sp_" + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateNazovProc, callaza_l_alParam, false);
          
          if (!callaza_l_clsLastResultSP.CALLAZA_p_IsError)
          {
            // prepisat parametru na korektny jazyk
            callaza_i_sSelectPopisySVDPH = callaza_i_sSelectPopisySVDPH.Replace("callaza_parameter1", CALLAZA.Base.CALLAZA_Lang.CALLAZA_p_MessagesLng);
            
            callaza_l_dtPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectPopisySVDPH);
            callaza_l_dtZoznamDokladov = callaza_l_clsLastResultSP.CALLAZA_p_ResultTable;

            // The dataset produced from the schema must contain the ZoznamDokladov, Riadky and
            // Popisy tables that CALLAZA_m_FillDataSet writes.
            callaza_i_dsData = callaza_l_sbrBuilderPDF.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + @"CALLAZA_SVDPHZoznamPrepocDokladov" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
            callaza_i_dsData = CALLAZA_m_FillDataSet(callaza_i_dsData, callaza_l_dtInfoOFirme, callaza_l_dtZoznamDokladov, callaza_a_sDateFrom, callaza_a_sDateTo, callaza_i_sTemplate, ref callaza_l_dtPopisy, callaza_a_sDatabaza);
                        
            // An empty output type selects the base report name; otherwise it is appended as "_" +
            // type, for example "PDF" gives "CALLAZA_SVDPHZoznamPrepocDokladov_PDF".
            callaza_i_sNameRpt = "CALLAZA_SVDPHZoznamPrepocDokladov" + (callaza_a_sTypVystupu != "" ? "_" + callaza_a_sTypVystupu : "");

            // Both fields CALLAZA_m_ThreadTlac reads are assigned above. The apartment state must
            // be set before Start, because .NET rejects changing it once the thread runs.
            Thread queryThread = new Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadTlac));
            queryThread.SetApartmentState(ApartmentState.STA);
            queryThread.Start();
          }
          else
          {
            CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsLastResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
          }
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    /// <summary>
    /// Adds one header row to ZoznamDokladov, one Riadky row per procedure row (or a single
    /// placeholder row when there are none), and at most one Popisy row of labels. Every added row
    /// is linked to header row 0.
    /// </summary>
    private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsZoznamDokladov, DataTable callaza_a_dtInfoOFirme, DataTable callaza_a_dtZoznamDokladov, string callaza_a_sDateFrom, string callaza_a_sDateTo, string callaza_a_sTemplate, ref DataTable callaza_a_dtPopisy, string callaza_a_sDatabaza)
    {
      DataRow callaza_l_drOdberatelia = null;
      try
      {
        callaza_l_drOdberatelia = callaza_a_dsZoznamDokladov.Tables["ZoznamDokladov"].NewRow();

        if (callaza_a_dtInfoOFirme.Rows.Count != 0)
        {
          callaza_l_drOdberatelia["UctoJedn"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyName"];
          // Carriage returns in the stored address become ", ", so "Street 1\rTown" becomes
          // "Street 1, Town". An address set through CALLAZA_p_Adresa replaces it and is used
          // exactly as given.
          callaza_l_drOdberatelia["Sidlo"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyAddr"].ToString().Replace("\r", ", ");
          // Null means the property was never set; even an empty string assigned through the
          // property overrides the company value.
          if (callaza_i_sNazovFirmy != null)
            callaza_l_drOdberatelia["UctoJedn"] = callaza_i_sNazovFirmy;
          if (callaza_i_sAdresa != null)
            callaza_l_drOdberatelia["Sidlo"] = callaza_i_sAdresa;
          // int.Parse throws on empty or non-integer text, and the exception propagates through
          // both catch blocks to the print method's caller.
          callaza_l_drOdberatelia["SumDec"] = int.Parse(callaza_a_dtInfoOFirme.Rows[0]["TotalsAccuracy"].ToString());
        }
        else
        {
          // With no company row, the name and address stay null and SumDec is 0. The print method
          // always passes exactly one row.
          callaza_l_drOdberatelia["UctoJedn"] = DBNull.Value;
          callaza_l_drOdberatelia["Sidlo"] = DBNull.Value;
          callaza_l_drOdberatelia["SumDec"] = 0;
        }

        callaza_l_drOdberatelia["Sablona"] = callaza_a_sTemplate;
        if (callaza_i_sMenaSablony != "")
          callaza_l_drOdberatelia["Mena"] = callaza_i_sMenaSablony;
        callaza_l_drOdberatelia["DateYearFrom"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateFrom, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
        callaza_l_drOdberatelia["DateYearTo"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_a_sDateTo, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
        callaza_l_drOdberatelia["User"] = CALLAZA_p_Bussiness.CALLAZA_m_GetOUSR(((sbo.Company)callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany).UserName);
        callaza_l_drOdberatelia["Databaza"] = callaza_a_sDatabaza;

        callaza_a_dsZoznamDokladov.Tables["ZoznamDokladov"].Rows.Add(callaza_l_drOdberatelia);
        
        if (callaza_a_dtZoznamDokladov.Rows.Count != 0)
        {
          // i counts the rows added by this loop, so Rows[i] is the row just added only while
          // Riadky was empty before the loop.
          int i = 0;
          foreach (DataRow callaza_l_drZoznamDokladov in callaza_a_dtZoznamDokladov.Rows)
          {
            callaza_l_drOdberatelia = callaza_a_dsZoznamDokladov.Tables["Riadky"].NewRow();
            callaza_l_drOdberatelia["ICDPH"] = callaza_l_drZoznamDokladov["ICDPH"];
            callaza_l_drOdberatelia["CisDokl"] = callaza_l_drZoznamDokladov["CisDokl"];
            callaza_l_drOdberatelia["DatumUct"] = callaza_l_drZoznamDokladov["DatumUct"];
            callaza_l_drOdberatelia["DatumZDP"] = callaza_l_drZoznamDokladov["DatumZDP"];
            callaza_l_drOdberatelia["CiastkaZaklUct"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drZoznamDokladov["CiastkaZaklUct"].ToString());
            callaza_l_drOdberatelia["CiastkaZaklZDP"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drZoznamDokladov["CiastkaZaklZDP"].ToString());
            callaza_l_drOdberatelia["CiastkaZaklRozdiel"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drZoznamDokladov["CiastkaZaklRozdiel"].ToString());
            callaza_l_drOdberatelia["Kod"] = callaza_l_drZoznamDokladov["Kod"];
            callaza_l_drOdberatelia["KodDPH"] = callaza_l_drZoznamDokladov["KodDPH"];

            callaza_a_dsZoznamDokladov.Tables["Riadky"].Rows.Add(callaza_l_drOdberatelia);
            // Zakladne nastavenie vztahov medzi hlavickou dokladu a riadkami pre report
            callaza_a_dsZoznamDokladov.Tables["Riadky"].Rows[i].SetParentRow(callaza_a_dsZoznamDokladov.Tables["ZoznamDokladov"].Rows[0]);

            i++;
          }
        }
        else
        {          
          // A single row with only ICDPH set to null keeps a detail section attached to the header
          // when the procedure returns no rows.
          callaza_l_drOdberatelia = callaza_a_dsZoznamDokladov.Tables["Riadky"].NewRow();
          callaza_l_drOdberatelia["ICDPH"] = DBNull.Value;

          callaza_a_dsZoznamDokladov.Tables["Riadky"].Rows.Add(callaza_l_drOdberatelia);
          // Zakladne nastavenie vztahov medzi hlavickou dokladu a riadkami pre report
          callaza_a_dsZoznamDokladov.Tables["Riadky"].Rows[0].SetParentRow(callaza_a_dsZoznamDokladov.Tables["ZoznamDokladov"].Rows[0]);
        }

        // With no label rows Popisy stays empty. Otherwise one row is built with a value for each
        // column of the schema's Popisy table.
        if (callaza_a_dtPopisy.Rows.Count > 0)
        {
          callaza_l_drOdberatelia = callaza_a_dsZoznamDokladov.Tables["Popisy"].NewRow();

          foreach (DataColumn callaza_l_clsColumn in callaza_a_dsZoznamDokladov.Tables["Popisy"].Columns)
          {
            // For each label column, rows whose U_CALLAZA_ITM equals the column name supply its
            // text. If several rows match, the last one wins; columns with no match stay null.
            foreach (DataRow callaza_l_drPopis in callaza_a_dtPopisy.Select("U_CALLAZA_ITM='" + callaza_l_clsColumn.ColumnName + "'"))
            {
              callaza_l_drOdberatelia[callaza_l_clsColumn.ColumnName] = callaza_l_drPopis["U_CALLAZA_OBS"].ToString();
            }
          }

          callaza_a_dsZoznamDokladov.Tables["Popisy"].Rows.Add(callaza_l_drOdberatelia);
          // Zakladne nastavenie vztahov medzi hlavickou dokladu a riadkami pre report
          callaza_a_dsZoznamDokladov.Tables["Popisy"].Rows[0].SetParentRow(callaza_a_dsZoznamDokladov.Tables["ZoznamDokladov"].Rows[0]);
        }
      }
      catch(Exception ex)
      {
        throw ex;
      }

      return callaza_a_dsZoznamDokladov;
    }
    #endregion
    
    /// <summary>
    /// An exception on this thread cannot reach the print method's catch, so it is shown in a
    /// message box prefixed with the class and method name.
    /// </summary>
    private void CALLAZA_m_ThreadTlac()
    {
      try
      {
        CALLAZA_ReportView callaza_l_rwView = new CALLAZA_ReportView(callaza_i_clsBusiness.CALLAZA_p_AddOn);

        callaza_l_rwView.CALLAZA_m_ShowReport(callaza_i_sNameRpt, "", null, callaza_i_dsData, false);
      }
      catch (Exception ex)
      {
        callaza_i_clsBusiness.CALLAZA_p_SboApplication.MessageBox(callaza_i_clsClassName + ".CALLAZA_m_ThreadTlac: " + ex.Message, 1, "", "", "");
      }
    }
    #endregion
  }
}
