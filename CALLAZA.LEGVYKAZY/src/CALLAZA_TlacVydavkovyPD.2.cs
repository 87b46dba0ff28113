/*
 * Prints a cash document to a PDF file. The print method runs the selects supplied by the caller
 * and builds a one-row company table from admin settings. It requires exactly one header row with
 * a nonzero cash amount before building anything. CALLAZA_m_FillDataSet copies the header,
 * recipient, company and line data into a dataset made from the CALLAZA_VydavkovyPD schema and
 * links each child row to header row 0. Line rows come from per-document-table selects for any
 * type other than "A", and from the account-line select for type "A". The dataset is rendered with
 * the matching .rpt file into the directory from CALLAZA_m_GetOutputDir, or into the add-on's
 * reports directory when that is empty.
 */
using CALLAZA.Base;
using CALLAZA.Base.StoredProcs;
using sbo = SAPbobsCOM;
using sboui = SAPbouiCOM;
using System;
using System.Data;
using CrystalDecisions.CrystalReports.Engine;

namespace CALLAZA.LEGVYKAZY
{
  /// <summary>
  /// Ukazkovy navratovy konstruktor reportu.
  /// </summary>
  public class CALLAZA_TlacVydavkovyPD
  {
    #region Deklaracie premennych
    private CALLAZA_Bussiness callaza_i_clsBusiness;
    /// <summary>
    /// Used as the section name when this report's error messages are looked up.
    /// </summary>
    private string callaza_i_sReportName = "CALLAZA_TlacVydavkovyPD";
    /// <summary>
    /// Holds the looked-up message text just before it is shown.
    /// </summary>
    private string callaza_i_sErrMsg = string.Empty;
    #endregion
    #region Konstruktor
    /// <summary>
    /// Viacargumentovy konstruktor.
	  /// Parametre:
    /// CALLAZA_Bussiness callaza_a_clsBusiness - Firemna trieda aplikacneho frameworku pre pracu s businessom
    /// </summary>
    public CALLAZA_TlacVydavkovyPD(CALLAZA_Bussiness callaza_a_clsBusiness)
    {
      // Businessova trieda z balicka LEGVYKAZY
      callaza_i_clsBusiness = callaza_a_clsBusiness;
    }
    #endregion
    #region Properties
    /// <summary>
    /// Vrati Businessovu triedu CALLAZA_Bussiness aplikacneho frameworku
    /// </summary>
    public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return callaza_i_clsBusiness; } }
    #endregion
    #region Metody
    #region Tlac
    /// <summary>
    /// Metoda pre tlac Vydavkoveho PD. V metode si najprv nacitame vsetky potrebne data zo zadanych SQL selectov.
    /// Ak je doklad v poriadku a vystupny adresar existuje, naplnime dataset potrebnymi datami
    /// a nasledne z neho vygenerujeme PDF dokument do vystupneho adresara.
    /// </summary>
    public void CALLAZA_m_TlacVydavkovyPD(string callaza_a_sSelectOdoslanaPlatba, string callaza_a_sSelectOdoslanaPlatbaPrijimatel, string callaza_a_sSelectOdoslanaPlatbaRiadky, string callaza_a_sSelectOdoslanaPlatbaTabulkyDokl, string callaza_a_sSelectOdoslanaPlatbaRiadkyDokl, string callaza_a_sDocType, string callaza_a_sSelectOdoslanaPlatbaRiadkyDoklUZ)
    {
      DataTable callaza_l_dtVydavkovyPD = null;
      DataTable callaza_l_dtKomu = null;
      DataTable callaza_l_dtRiadky = null;
      DataTable callaza_l_dtTabulkyDokl = null;
      DataTable callaza_l_dtRiadkyDokl = null;
      // This one-row table of company identifiers is passed to CALLAZA_m_FillDataSet as its
      // company-info table for the OdKoho section.
      DataTable callaza_l_dtSelect2 = new DataTable();

      DataSet callaza_l_dsVydavkovyPD;
      CALLAZA_ReportPDF callaza_l_sbrBuilderPDF;

      string callaza_l_sFilePath = "";
      string callaza_l_sOutDir = "";

      try
      {
        // The same builder first creates the dataset from the schema and later renders and saves
        // the PDF.
        callaza_l_sbrBuilderPDF = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);

        //'-------------------------
        //' Hlavicka dokladu
        //'-------------------------        
        string callaza_l_sNazovFirmy = "";
        string callaza_l_sAdresa = "";
        string callaza_l_sUserField1 = "";
        string callaza_l_sUserField2 = "";
        string callaza_l_sUserField3 = "";

        // The five values are stored under different column names, which must match what
        // CALLAZA_m_FillDataSet reads; for example, AdditionalIdNumber lands in FreeZoneNo and
        // FederalTaxID2 in TaxIdNum2.
        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref callaza_l_sNazovFirmy);
        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref callaza_l_sAdresa);
        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("AdditionalIdNumber", ref callaza_l_sUserField1);
        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("FederalTaxID2", ref callaza_l_sUserField2);
        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("FederalTaxID", ref callaza_l_sUserField3);

        callaza_l_dtSelect2.Columns.Add("CompnyName", typeof(String));
        callaza_l_dtSelect2.Columns.Add("CompnyAddr", typeof(String));
        callaza_l_dtSelect2.Columns.Add("FreeZoneNo", typeof(String));
        callaza_l_dtSelect2.Columns.Add("TaxIdNum2", typeof(String));
        callaza_l_dtSelect2.Columns.Add("TaxIdNum", typeof(String));
        DataRow callaza_l_drRow = callaza_l_dtSelect2.NewRow();
        callaza_l_drRow["CompnyName"] = callaza_l_sNazovFirmy;
        callaza_l_drRow["CompnyAddr"] = callaza_l_sAdresa;
        callaza_l_drRow["FreeZoneNo"] = callaza_l_sUserField1;
        callaza_l_drRow["TaxIdNum2"] = callaza_l_sUserField2;
        callaza_l_drRow["TaxIdNum"] = callaza_l_sUserField3;
        callaza_l_dtSelect2.Rows.Add(callaza_l_drRow);

        //Nacitanie dat z DB
        callaza_l_dtVydavkovyPD = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectOdoslanaPlatba);
        // The recipient and account-line selects always run, even though the account lines are
        // used only for type "A".
        callaza_l_dtKomu = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectOdoslanaPlatbaPrijimatel);
        callaza_l_dtRiadky = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectOdoslanaPlatbaRiadky);
        // The document tables are read only when the document type is not "A". For type "A",
        // callaza_l_dtTabulkyDokl stays null and the account rows are used instead.
        if (callaza_a_sDocType != "A")
        {
          callaza_l_dtTabulkyDokl = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectOdoslanaPlatbaTabulkyDokl);
        }

        //Ak je dokument v poriadku, tak sa vytvori report
        if (callaza_l_dtVydavkovyPD.Rows.Count == 1)
        {
          // A header count other than exactly one, either none or several, leads to the message
          // ending "_03". A single header whose CashSum and CashSumFC both parse to 0 leads to
          // "_02". A nonzero cash amount in either currency builds the report.
          if (CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_dtVydavkovyPD.Rows[0]["CashSum"].ToString()) != 0 || CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_dtVydavkovyPD.Rows[0]["CashSumFC"].ToString()) != 0)
          {
            callaza_l_dsVydavkovyPD = callaza_l_sbrBuilderPDF.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + @"CALLAZA_VydavkovyPD" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
            // The two document-line selects are passed as text, not tables, because
            // CALLAZA_m_FillDataSet runs one of them for each document table row.
            callaza_l_dsVydavkovyPD = CALLAZA_m_FillDataSet(callaza_l_dsVydavkovyPD, callaza_l_dtVydavkovyPD, callaza_l_dtKomu, callaza_l_dtRiadky, callaza_l_dtSelect2, callaza_l_dtTabulkyDokl, callaza_a_sSelectOdoslanaPlatbaRiadkyDokl, callaza_a_sDocType, callaza_a_sSelectOdoslanaPlatbaRiadkyDoklUZ);

            //Zistenie cesty k RPT suboru
            callaza_l_sFilePath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + @"CALLAZA_VydavkovyPD" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;

            //Urcenie vystupneho adresara
            callaza_l_sOutDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
            // An empty result from CALLAZA_m_GetOutputDir falls back to the add-on's reports
            // directory path.
            if (callaza_l_sOutDir == "")
            {
              callaza_l_sOutDir = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
            }

            // If the directory check fails, nothing is written. The message's %par1% is replaced
            // by the directory, so the user sees the path that was tried.
            if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sOutDir))
            {
              //Generacia PDF dokumentu
              callaza_l_sbrBuilderPDF.CALLAZA_m_CreatePDFAndSave(callaza_l_dsVydavkovyPD, callaza_l_sFilePath, callaza_l_sOutDir);
            }
            else
            {
              callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
              CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutDir), 1, "", "", "");
            }
          }
          else
          {
            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sReportName, "CALLAZA_m_TlacVydavkovyPD_02");
            CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
          }
        }
        else
        {
          callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sReportName, "CALLAZA_m_TlacVydavkovyPD_03");
          CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    /// <summary>
    /// Metoda, ktora naplni DataSet potrebnymi datami pre report
    /// </summary>
    /// <param name="callaza_a_dsVydavkovyPD">DataSet pre report</param>
    /// <param name="callaza_a_dtVydavkovyPD">Datove Data</param>
    /// <param name="callaza_a_dtKomu">Datove Data</param>
    /// <param name="callaza_a_dtRiadky">Datove Data</param>
    /// <param name="callaza_a_dtInfoOFirme">Datove Data</param>
    /// <param name="callaza_a_dtTabulkyDokl">Datove Data</param>
    /// <param name="callaza_a_sSelectOdoslanaPlatbaRiadkyDokl">Datove Data</param>
    /// <param name="callaza_a_sDocType">Datove Data</param>
    /// <param name="callaza_a_sSelectOdoslanaPlatbaRiadkyDoklUZ">Datove Data</param>
    private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsVydavkovyPD, DataTable callaza_a_dtVydavkovyPD, DataTable callaza_a_dtKomu, DataTable callaza_a_dtRiadky, DataTable callaza_a_dtInfoOFirme, DataTable callaza_a_dtTabulkyDokl, string callaza_a_sSelectOdoslanaPlatbaRiadkyDokl, string callaza_a_sDocType, string callaza_a_sSelectOdoslanaPlatbaRiadkyDoklUZ)
    {
      // callaza_l_dtForBind starts null and collects rows from every document table through
      // CALLAZA_m_CopyDataTable; if it is still null afterwards, no document rows are added.
      DataRow callaza_l_drNew = null;
      DataTable callaza_l_dtForBind = null;
      // Holds the result of one document table's select; it is overwritten on each pass before its
      // rows are appended to callaza_l_dtForBind.
      DataTable callaza_l_dtDocumentRows2 = null;

      try
      {
        // Do reportu vlozime identifikatory firmy

        //'-------------------------
        //' Hlavicka dokladu
        //'-------------------------
        callaza_l_drNew = callaza_a_dsVydavkovyPD.Tables["VydavkovyPD"].NewRow();
        // Header values come from row 0; the caller has already checked that exactly one header
        // row exists. Plain fields are copied as stored objects, while dates and amounts are
        // converted below.
        callaza_l_drNew["DocEntry"] = callaza_a_dtVydavkovyPD.Rows[0]["DocEntry"];
        callaza_l_drNew["DocNum"] = callaza_a_dtVydavkovyPD.Rows[0]["DocNum"];
        callaza_l_drNew["CounterRef"] = callaza_a_dtVydavkovyPD.Rows[0]["CounterRef"];
        callaza_l_drNew["Comments"] = callaza_a_dtVydavkovyPD.Rows[0]["Comments"];
        // An empty date leaves the column unset. Any other value is parsed and rewritten with
        // ToShortDateString, whose format follows the current culture.
        if (!callaza_a_dtVydavkovyPD.Rows[0]["DocDate"].ToString().Equals(string.Empty))
        {
          callaza_l_drNew["DocDate"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDateTime(callaza_a_dtVydavkovyPD.Rows[0]["DocDate"].ToString()).ToShortDateString();
        }
        if (!callaza_a_dtVydavkovyPD.Rows[0]["TaxDate"].ToString().Equals(string.Empty))
        {
          callaza_l_drNew["TaxDate"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDateTime(callaza_a_dtVydavkovyPD.Rows[0]["TaxDate"].ToString()).ToShortDateString();
        }
        if (!callaza_a_dtVydavkovyPD.Rows[0]["VatDate"].ToString().Equals(string.Empty))
        {
          callaza_l_drNew["VatDate"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDateTime(callaza_a_dtVydavkovyPD.Rows[0]["VatDate"].ToString()).ToShortDateString();
        }
        callaza_l_drNew["DocCurr"] = callaza_a_dtVydavkovyPD.Rows[0]["DocCurr"];
        // Amounts go through CALLAZA_m_ParseDecimal on their text form. MainCurncy and JrnlMemo
        // are stored as strings.
        callaza_l_drNew["DocRate"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_a_dtVydavkovyPD.Rows[0]["DocRate"].ToString());
        callaza_l_drNew["UserSign"] = callaza_a_dtVydavkovyPD.Rows[0]["UserSign"];
        callaza_l_drNew["PrjCode"] = callaza_a_dtVydavkovyPD.Rows[0]["PrjCode"];
        callaza_l_drNew["CashAcct"] = callaza_a_dtVydavkovyPD.Rows[0]["CashAcct"];
        callaza_l_drNew["DocTotal"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_a_dtVydavkovyPD.Rows[0]["DocTotal"].ToString());
        callaza_l_drNew["DocTotalFC"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_a_dtVydavkovyPD.Rows[0]["DocTotalFC"].ToString());
        callaza_l_drNew["MainCurncy"] = callaza_a_dtVydavkovyPD.Rows[0]["MainCurncy"].ToString();
        callaza_l_drNew["DocTotalEUR"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_a_dtVydavkovyPD.Rows[0]["DocTotalEUR"].ToString());
        callaza_l_drNew["ConvEUR"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_a_dtVydavkovyPD.Rows[0]["ConvEUR"].ToString());
        // Stores the document type that decides below which source the line rows come from.
        callaza_l_drNew["TypDokl"] = callaza_a_sDocType;
        callaza_l_drNew["JrnlMemo"] = callaza_a_dtVydavkovyPD.Rows[0]["JrnlMemo"].ToString();

        callaza_a_dsVydavkovyPD.Tables["VydavkovyPD"].Rows.Add(callaza_l_drNew);

        //'-------------------------
        //' Komu dokladu
        //'-------------------------
        if (callaza_a_dtKomu.Rows.Count == 1)
        {
          // The recipient row is added only when the recipient select returned exactly one row;
          // zero or several rows leave Komu empty.
          callaza_l_drNew = callaza_a_dsVydavkovyPD.Tables["Komu"].NewRow();

          callaza_l_drNew["CardName"] = callaza_a_dtKomu.Rows[0]["CardName"];
          callaza_l_drNew["Address"] = callaza_a_dtKomu.Rows[0]["Address"];
          callaza_l_drNew["AddId"] = callaza_a_dtKomu.Rows[0]["AddId"];
          callaza_l_drNew["VatIdUnCmp"] = callaza_a_dtKomu.Rows[0]["VatIdUnCmp"];
          callaza_l_drNew["LicTradNum"] = callaza_a_dtKomu.Rows[0]["LicTradNum"];

          callaza_a_dsVydavkovyPD.Tables["Komu"].Rows.Add(callaza_l_drNew);
          callaza_a_dsVydavkovyPD.Tables["Komu"].Rows[0].SetParentRow(callaza_a_dsVydavkovyPD.Tables["VydavkovyPD"].Rows[0]);
        }

        //'-------------------------
        //' Od koho
        //'-------------------------
        if (callaza_a_dtInfoOFirme.Rows.Count == 1)
        {
          // The company row likewise needs exactly one source row, and the print method always
          // supplies one.
          callaza_l_drNew = callaza_a_dsVydavkovyPD.Tables["OdKoho"].NewRow();

          callaza_l_drNew["CompnyName"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyName"];
          callaza_l_drNew["CompnyAddr"] = callaza_a_dtInfoOFirme.Rows[0]["CompnyAddr"];
          callaza_l_drNew["FreeZoneNo"] = callaza_a_dtInfoOFirme.Rows[0]["FreeZoneNo"];
          callaza_l_drNew["TaxIdNum2"] = callaza_a_dtInfoOFirme.Rows[0]["TaxIdNum2"];
          callaza_l_drNew["TaxIdNum"] = callaza_a_dtInfoOFirme.Rows[0]["TaxIdNum"];

          callaza_a_dsVydavkovyPD.Tables["OdKoho"].Rows.Add(callaza_l_drNew);
          callaza_a_dsVydavkovyPD.Tables["OdKoho"].Rows[0].SetParentRow(callaza_a_dsVydavkovyPD.Tables["VydavkovyPD"].Rows[0]);
        }

        //'--------------------
        //' Riadky dokladu
        //'--------------------
        int i = 0;
        // i counts the Riadky rows added by the branch that runs. Rows[i] is the row just added
        // only while Riadky was empty on entry.
        if (callaza_a_sDocType != "A")
        {
          string callaza_l_sSelectNew = "";

          // callaza_a_dtTabulkyDokl is loaded by the print method only for types other than "A",
          // which is the only case that reaches this loop.
          foreach (DataRow callaza_l_drRow in callaza_a_dtTabulkyDokl.Rows)
          {
            // Journal entries, incoming payments and outgoing payments use the dedicated select.
            // For any other table, its name replaces callaza_parameter2 in the generic
            // document-row select.
            if ((callaza_l_drRow["NazovTab"].ToString().Equals(@"OJDT")) | (callaza_l_drRow["NazovTab"].ToString().Equals(@"ORCT")) |
                (callaza_l_drRow["NazovTab"].ToString().Equals(@"OVPM")))
            {
              callaza_l_sSelectNew = callaza_a_sSelectOdoslanaPlatbaRiadkyDoklUZ;
            }
            else
            {
              // For example, a row with NazovTab "XYZ" runs the generic select with every
              // "callaza_parameter2" replaced by "XYZ".
              callaza_l_sSelectNew = callaza_a_sSelectOdoslanaPlatbaRiadkyDokl.Replace("callaza_parameter2", callaza_l_drRow["NazovTab"].ToString());
            }
            // Each select runs separately, and CALLAZA_m_CopyDataTable appends its rows, so lines
            // from several document tables end up in one table.
            callaza_l_dtDocumentRows2 = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectNew);
            CALLAZA_p_Bussiness.CALLAZA_m_CopyDataTable(ref callaza_l_dtDocumentRows2, ref callaza_l_dtForBind);
          }

          // Select with an empty filter returns all rows sorted ascending by InvoiceId. Lines from
          // different tables are therefore interleaved in InvoiceId order rather than grouped by
          // table.
          if (callaza_l_dtForBind != null)
          {
            //Vytvorenie riadku do datasetu
            foreach (DataRow callaza_l_drRow in callaza_l_dtForBind.Select("", "InvoiceId"))
            {
              callaza_l_drNew = callaza_a_dsVydavkovyPD.Tables["Riadky"].NewRow();

              // This path fills the document-line columns only; account-line columns such as
              // AcctCode, VatGroup and VatAmnt stay empty.
              callaza_l_drNew["ObjType"] = callaza_l_drRow["ObjType"];
              callaza_l_drNew["DocNum"] = callaza_l_drRow["DocNum"];
              callaza_l_drNew["NumAtCard"] = callaza_l_drRow["NumAtCard"];
              callaza_l_drNew["CtlAccount"] = callaza_l_drRow["CtlAccount"];

              if (!callaza_l_drRow["DocDate"].ToString().Equals(string.Empty))
              {
                callaza_l_drNew["DocDate"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDateTime(callaza_l_drRow["DocDate"].ToString()).ToShortDateString();
              }
              // Applied amounts in local and foreign currency and the rate are parsed from text;
              // MainCurncy and Curr are copied as stored.
              callaza_l_drNew["SumApplied"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["SumApplied"].ToString());
              callaza_l_drNew["AppliedFC"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["AppliedFC"].ToString());
              callaza_l_drNew["Rate"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["Rate"].ToString());
              callaza_l_drNew["MainCurncy"] = callaza_l_drRow["MainCurncy"];
              callaza_l_drNew["Curr"] = callaza_l_drRow["Curr"];

              callaza_a_dsVydavkovyPD.Tables["Riadky"].Rows.Add(callaza_l_drNew);
              // Zakladne nastavenie vztahov medzi hlavickou dokladu a riadkami pre report
              callaza_a_dsVydavkovyPD.Tables["Riadky"].Rows[i].SetParentRow(callaza_a_dsVydavkovyPD.Tables["VydavkovyPD"].Rows[0]);
              i++;
            }
          }
          // Upratanie pri chybe, ked sa neda nacitat riadok dokladu
          if (callaza_a_dsVydavkovyPD.Tables["Riadky"].Rows.Count == 0)
          {
            // One empty row linked to the header keeps a detail section when no document lines
            // were found. i is still 0 here because nothing was added.
            callaza_l_drNew = callaza_a_dsVydavkovyPD.Tables["Riadky"].NewRow();

            callaza_a_dsVydavkovyPD.Tables["Riadky"].Rows.Add(callaza_l_drNew);
            // Zakladne nastavenie vztahov medzi hlavickou dokladu a riadkami pre report
            callaza_a_dsVydavkovyPD.Tables["Riadky"].Rows[i].SetParentRow(callaza_a_dsVydavkovyPD.Tables["VydavkovyPD"].Rows[0]);
          }
        }
        else
        {
          // Type "A" copies account lines with their VAT amounts, group and percentage. Document
          // columns such as DocNum and NumAtCard stay empty on this path.
          if (callaza_a_dtRiadky != null)
          {
            //Vytvorenie riadku do datasetu
            foreach (DataRow callaza_l_drRow in callaza_a_dtRiadky.Rows)
            {
              callaza_l_drNew = callaza_a_dsVydavkovyPD.Tables["Riadky"].NewRow();

              callaza_l_drNew["Descrip"] = callaza_l_drRow["Descrip"];
              callaza_l_drNew["AcctCode"] = callaza_l_drRow["AcctCode"];
              callaza_l_drNew["OcrCode"] = callaza_l_drRow["OcrCode"];
              callaza_l_drNew["Rate"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["Rate"].ToString());
              callaza_l_drNew["SumApplied"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["SumApplied"].ToString());
              callaza_l_drNew["AppliedFC"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["AppliedFC"].ToString());
              callaza_l_drNew["VatAmnt"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["VatAmnt"].ToString());
              callaza_l_drNew["VatAmntFC"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["VatAmntFC"].ToString());
              callaza_l_drNew["VatGroup"] = callaza_l_drRow["VatGroup"];
              callaza_l_drNew["VatPrcnt"] = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_l_drRow["VatPrcnt"].ToString());
              callaza_l_drNew["Project"] = callaza_l_drRow["Project"];

              callaza_a_dsVydavkovyPD.Tables["Riadky"].Rows.Add(callaza_l_drNew);
              // Zakladne nastavenie vztahov medzi hlavickou dokladu a riadkami pre report
              callaza_a_dsVydavkovyPD.Tables["Riadky"].Rows[i].SetParentRow(callaza_a_dsVydavkovyPD.Tables["VydavkovyPD"].Rows[0]);
              i++;
            }
          }
          // Upratanie pri chybe, ked sa neda nacitat riadok dokladu
          if (callaza_a_dsVydavkovyPD.Tables["Riadky"].Rows.Count == 0)
          {
            // As in the other branch, a null table or no account rows yields a single empty row at
            // index 0 linked to the header.
            callaza_l_drNew = callaza_a_dsVydavkovyPD.Tables["Riadky"].NewRow();

            callaza_a_dsVydavkovyPD.Tables["Riadky"].Rows.Add(callaza_l_drNew);
            // Zakladne nastavenie vztahov medzi hlavickou dokladu a riadkami pre report
            callaza_a_dsVydavkovyPD.Tables["Riadky"].Rows[i].SetParentRow(callaza_a_dsVydavkovyPD.Tables["VydavkovyPD"].Rows[0]);
          }
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }

      // Returns the same dataset instance it received, now filled.
      return callaza_a_dsVydavkovyPD;
    }
    #endregion
    #endregion
  }
}
