/*
 * Drives an SAP Business One add-on form that builds a VAT report from a user-chosen template,
 * period (month or quarter) and year. The SQL texts are read once at construction, and on load the
 * year, the default template and the visibility of controls are set. Choosing a template or period
 * fills the from/to date fields and the fields that hold the template, dates and group database.
 * The generate button first makes sure exchange rates exist for the period, then runs one stored
 * procedure several times with different action codes and keeps each result table. Finally it
 * opens the template's report form, which reads those tables and values through the public
 * properties.
 */
using System;
using System.Linq;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using SAPbouiCOM;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System.Data;
using SAPbobsCOM;
using CALLAZA.Base.SAP.ServiceLayerModels;
using System.Collections;
using System.Xml;
using System.Threading;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.StoredProcs;
using DataTable = System.Data.DataTable;

namespace CALLAZA.LEGVYKAZY
{
  public partial class CALLAZA_FDPOSS : CALLAZA_Form
  {
    /// <summary>
    /// Builds the form through the base class, resets every text field to empty, then loads the SQL
    /// texts.
    /// </summary>
    public CALLAZA_FDPOSS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
    {
      callaza_i_sErrMsg = "";
      callaza_i_sCasovaZnacka = "";
      callaza_i_sMenaSablony = "";
      callaza_i_sTemplateOSS = "";
      callaza_i_sStatSablony = "";
      callaza_i_sDatabazaSKUP = "";
      callaza_i_sDatumOd = "";
      callaza_i_sDatumDo = "";
      callaza_i_sFormDPH = "";
      callaza_i_bReturn = true;
      callaza_i_sSelectSablonaUdaje = "";
      callaza_i_sSelectNastavenia2 = "";
      callaza_i_sSelectZoznamSablon = "";
      callaza_i_sSelectExecSPOSS = "";
      callaza_i_sSelectZoznamPobociek = "";
      callaza_i_sSelectKurzy = "";
      callaza_i_sInsertKurzy = "";
      callaza_i_sInsertKurzySelect = "";
      // The add-on must be stored before the next call, because CALLAZA_p_Bussiness reads it from
      // callaza_i_clsAddOn to fetch the SQL texts.
      callaza_i_clsAddOn = callaza_a_clsAddOn;
      CALLAZA_m_SettingFormSelects();
    }

    /// <summary>
    /// Reads the SQL texts this form needs from the form's XML source by fixed index (1, 3 and 5 to
    /// 10). Each text keeps placeholder tokens such as callaza_Rok or callaza_Sablona, which later
    /// code replaces with string Replace calls before running it.
    /// </summary>
    private void CALLAZA_m_SettingFormSelects()
    {
      callaza_i_sSelectSablonaUdaje = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
      callaza_i_sSelectNastavenia2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
      callaza_i_sSelectZoznamSablon = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
      callaza_i_sSelectExecSPOSS = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
      callaza_i_sSelectZoznamPobociek = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
      callaza_i_sSelectKurzy = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 8);
      callaza_i_sInsertKurzy = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 9);
      callaza_i_sInsertKurzySelect = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 10);
    }

    /// <summary>
    /// Exposes the add-on, the result tables and the generation parameters so that the report form
    /// opened with this form as its parent can read them.
    /// </summary>
    public CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }

    public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; } }

    /// <summary>
    /// Main result table, set by CALLAZA_m_GetValuesOSS from the action 1 call; it stays null until
    /// a generation without blocking or currency errors has succeeded.
    /// </summary>
    public DataTable CALLAZA_p_ResultOSS { get { return callaza_i_dtResultOSS; } }

    public DataTable CALLAZA_p_ResultOSS21 { get { return callaza_i_dtResultOSS21; } }

    public string CALLAZA_p_TemplateOSS { get { return callaza_i_sTemplateOSS; } }

    public string CALLAZA_p_DatumOd { get { return callaza_i_sDatumOd; } }

    public string CALLAZA_p_DatumDo { get { return callaza_i_sDatumDo; } }

    public string CALLAZA_p_CasovaZnacka { get { return callaza_i_sCasovaZnacka; } }
    /// <summary>
    /// Counter raised once for each started generation; together with the user name it forms the
    /// key passed to the stored procedure and the group check.
    /// </summary>
    public int CALLAZA_p_FormNumber { get { return callaza_i_iFormNumber; } }
    public string CALLAZA_p_MenaSablony { get { return callaza_i_sMenaSablony; } }
    public string CALLAZA_p_StatSablony { get { return callaza_i_sStatSablony; } }
    public string CALLAZA_p_DatabazaSKUP { get { return callaza_i_sDatabazaSKUP; } }
    public DataTable CALLAZA_p_ResultOSS22 { get { return callaza_i_dtResultOSS22; } }
    public DataTable CALLAZA_p_ResultOSS23 { get { return callaza_i_dtResultOSS23; } }
    public DataTable CALLAZA_p_ResultOSS24 { get { return callaza_i_dtResultOSS24; } }

    /// <summary>
    /// Fills the controls before the base load handler runs, so the base sees the defaults already
    /// set.
    /// </summary>
    protected override void CALLAZA_m_FormLoadEvent()
    {
      CALLAZA_m_LoadForm();
      base.CALLAZA_m_FormLoadEvent();
    }

    /// <summary>
    /// Reacts only when the combo value actually changed; the base handler is called in every case
    /// so the event chain goes on.
    /// </summary>
    protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      if (pVal.ItemChanged)
      {
        switch (pVal.ItemUID)
        {
          // Changing the period kind recomputes month or quarter defaults from the template
          // without clearing both combos, because false is passed.
          case "CALLAZA_COB":
            CALLAZA_m_HandleCOB(false);
            break;
          // Any change of month, quarter or year recomputes the from and to dates.
          case "CALLAZA_CM":
          case "CALLAZA_CS":
          case "CALLAZA_CR":
            CALLAZA_m_SetObdobie();
            break;
          // Selecting a template reloads its settings, period kind and dates.
          case "CALLAZA_CSAB":
            CALLAZA_m_HandleCSAB();
            break;
        }
      }
      base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Dispatches the generate and open buttons, then always hands the event to the base handler.
    /// </summary>
    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      switch (pVal.ItemUID)
      {
        case "CALLAZA_BGZ":
          string sMandatoryMessage;
          // When the mandatory check fails, CALLAZA_m_GenerujZostavu still runs and shows the
          // missing items. When it passes, the short-circuit calls CALLAZA_m_Kurzy, and generation
          // runs only if that returns true (rates are ready or the user confirmed).
          if (!CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out sMandatoryMessage) || CALLAZA_m_Kurzy()) CALLAZA_m_GenerujZostavu(callaza_i_sTemplateOSS); break;
        // Reopens the report form for the last generated result without running the generation
        // again.
        case "CALLAZA_BO":
          CALLAZA_m_OpenForm(); break;
      }
      base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Sets the form's starting state: toolbar off, update mode, month and quarter combos disabled,
    /// timestamp for temporary tables and the template list loaded into a field that later handlers
    /// filter.
    /// </summary>
    private void CALLAZA_m_LoadForm()
    {
      CALLAZA_DataSupply clsRows = null;

      try
      {
        // Switch navigation ToolBar icons OFF
        CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

        // Mode Update is necessary for ActiveX
        CALLAZA_p_SboForm.Mode = BoFormMode.fm_UPDATE_MODE;

        // Month and quarter stay disabled until a period kind enables one of them in
        // CALLAZA_m_HandleCOB.
        CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_SboItem.Enabled = false;
        CALLAZA_p_Items.Item("CALLAZA_CS").CALLAZA_p_SboItem.Enabled = false;

        // Zisti casovu znacku pre temp. tabulky
        CALLAZA_p_Bussiness.CALLAZA_m_ZistiCasovuZnacku(ref callaza_i_sCasovaZnacka);

        // Zoznam sablon
        callaza_i_dtZoznamSablon = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectZoznamSablon);

        // Nastavim aktualny rok
        CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false).Substring(0, 4);

        // Nacitanie nastavenia zakladnej sablony
        clsRows = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia2);
        // A default template is applied only when the settings query returns exactly one row with
        // a non-empty name; zero or several rows leave the template combo empty.
        if (clsRows.CALLAZA_p_Rows.Count == 1)
        {
          var stemp = clsRows.CALLAZA_p_Rows[0].CALLAZA_p_Columns["NazovSablony"].CALLAZA_p_Value;
          // Runs the same logic as a user selection, so the period kind, dates and group database
          // are taken from the template.
          if (stemp != "")
          {
            CALLAZA_p_Items.Item("CALLAZA_CSAB").CALLAZA_p_Value = stemp;
            CALLAZA_m_HandleCSAB();
          }
        }

        // The branch label and combo are hidden after branches are enabled; the combo's value is
        // still read and passed to the stored procedure.
        CALLAZA_p_Bussiness.CALLAZA_m_EnableBranches();
        CALLAZA_p_Items.Item("CALLAZA_LPOB").CALLAZA_p_SboItem.Visible = false;
        CALLAZA_p_Items.Item("CALLAZA_CPOB").CALLAZA_p_SboItem.Visible = false;
      }
      catch (Exception Ex)
      {
        throw Ex;
      }
      finally
      {
        // Disposes the settings rows whether loading succeeded or threw.
        if (clsRows != null) clsRows.Dispose();
      }
    }

    /// <summary>
    /// Computes the report data and sets callaza_i_bReturn to false on any blocking, currency or
    /// procedure error; each error is also shown to the user. With group VAT on, it first runs a
    /// check query against the group database. It then calls the stored procedure with action 1,
    /// then 21, 22, 23 and, for SK templates, 24, stopping at the first failure.
    /// </summary>
    private void CALLAZA_m_GetValuesOSS(string callaza_a_sDatumOdRRRRMMDD, string callaza_a_sDatumDoRRRRMMDD, string callaza_a_sZdanObdobie, string callaza_a_sMesiac, string callaza_a_sKvartal, string callaza_a_sRokRRRR, string callaza_a_sAktualizuj, string callaza_a_sTemplateOSS, string callaza_a_sStatSablony, string callaza_a_sPobocka)
    {
      // Reset at the start so a failure from an earlier run does not carry over.
      callaza_i_bReturn = true;

      try
      {
        // Group VAT is on only when the hidden flag item holds exactly "Y"; any other value skips
        // the group check.
        callaza_i_bSkupinovaDPH = CALLAZA_p_Items.Item("CALLAZA_HSKOSS").CALLAZA_p_Value == "Y" ? true : false;
        if (callaza_i_bSkupinovaDPH)
        {
          bool bBlokovany = false;

          // Fills every placeholder of the group check query; callaza_Akcia is fixed to "1", and
          // the form number plus user name identify this run.
          string selectDPH = callaza_i_sSelectExecSPOSS.Replace("callaza_DatabazaSKUP", callaza_i_sDatabazaSKUP);
          selectDPH = selectDPH.Replace("callaza_DatumOd", callaza_a_sDatumOdRRRRMMDD);
          selectDPH = selectDPH.Replace("callaza_DatumDo", callaza_a_sDatumDoRRRRMMDD);
          selectDPH = selectDPH.Replace("callaza_ZdanObdobie", callaza_a_sZdanObdobie);
          selectDPH = selectDPH.Replace("callaza_Mesiac", callaza_a_sMesiac);
          selectDPH = selectDPH.Replace("callaza_Kvartal", callaza_a_sKvartal);
          selectDPH = selectDPH.Replace("callaza_Rok", callaza_a_sRokRRRR);
          selectDPH = selectDPH.Replace("callaza_Aktualizuj", callaza_a_sAktualizuj);
          selectDPH = selectDPH.Replace("callaza_Sablona", callaza_a_sTemplateOSS);
          selectDPH = selectDPH.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
          selectDPH = selectDPH.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString() + ":" + CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
          selectDPH = selectDPH.Replace("callaza_Akcia", "1");
          selectDPH = selectDPH.Replace("callaza_Pobocka", callaza_a_sPobocka);

          DataTable dtOSS = null;
          // Returns the result as XML-backed table data; the code then reads the first cell as a
          // status code.
          CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(selectDPH, ref dtOSS, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);
          // An empty result skips all checks and leaves callaza_i_bReturn true, so generation goes
          // on.
          if (dtOSS.Rows.Count > 0)
          {
            // A first cell of "0" means the query itself succeeded; any other value is treated as
            // an error whose text is in the second column.
            if (dtOSS.Rows[0][0].ToString() == "0")
            {
              // A row with VYPOCET_BLOKOVANY = 1 means a calculation is already marked as running;
              // the message names that row's user code and the group database and stops
              // generation.
              if (dtOSS.Columns.Contains("VYPOCET_BLOKOVANY") && dtOSS.Select("VYPOCET_BLOKOVANY=1").Length > 0)
              {
                bBlokovany = true;
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesOSS_01");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", dtOSS.Select("VYPOCET_BLOKOVANY=1")[0]["VYPOCET_BLOKOVANY_UserCode"].ToString() + " (" + callaza_i_sDatabazaSKUP + ")");

                // The message box call blocks until the user closes it.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                callaza_i_bReturn = false;
              }

              if (!bBlokovany)
              {
                // Any row with a non-empty FCCurrency stops generation and lists rows so the user
                // can see which currency and period are affected.
                if (dtOSS.Select("FCCurrency<>''").Length > 0)
                {
                  callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesOSS_02");

                  // At most ten rows are listed: when the counter reaches 10 an ellipsis line is
                  // added and the loop ends, so an 11-row result shows rows 1 to 10 and "...".
                  int i = 0;
                  foreach (DataRow val in dtOSS.Rows)
                  {
                    if (i == 10)
                    {
                      callaza_i_sErrMsg += "\n\r ...";
                      break;
                    }

                    // Shows the row's period text if present; otherwise its SQL date converted to
                    // the SAP display format.
                    callaza_i_sErrMsg += ("\n\r" + val["FCCurrency"].ToString() + " " + (val["Obdobie"].ToString() == "" ? CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(val["Datum"].ToString()) : val["Obdobie"].ToString()));
                    i++;
                  }

                  CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                  callaza_i_bReturn = false;
                }
              }
            }
            else
            {
              // Shows the error text from the second column of the first row.
              callaza_i_bReturn = false;
              CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(dtOSS.Rows[0][1].ToString());
            }
          }
        }

        // Runs only if the group check passed or was skipped.
        if (callaza_i_bReturn)
        {
          // Generovanie OSS

          ArrayList arlZakl = new ArrayList();
          // These ten values are the parameters shared by every stored procedure call; each call
          // clones this list and adds its own last four values.
          arlZakl.Add(callaza_a_sDatumOdRRRRMMDD);
          arlZakl.Add(callaza_a_sDatumDoRRRRMMDD);
          arlZakl.Add(callaza_a_sZdanObdobie);
          arlZakl.Add(callaza_a_sMesiac);
          arlZakl.Add(callaza_a_sKvartal);
          arlZakl.Add(callaza_a_sRokRRRR);
          arlZakl.Add(callaza_a_sAktualizuj);
          arlZakl.Add(callaza_a_sTemplateOSS);
          arlZakl.Add(callaza_i_sCasovaZnacka);
          arlZakl.Add(callaza_i_iFormNumber.ToString() + ":" + CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);

          // Action 1 gets the group company database name when group VAT is on, otherwise an empty
          // string.
          ArrayList arl = new ArrayList();
          arl = (ArrayList)arlZakl.Clone();
          arl.Add("1");
          arl.Add(callaza_i_bSkupinovaDPH ? CALLAZA_p_SboCompany.CompanyDB : "");
          arl.Add(callaza_a_sPobocka);
          arl.Add("");

          // The procedure name always ends in OSS_1, whatever template was passed in; the template
          // name travels only as a parameter.
          callaza_a_sTemplateOSS = "OSS_1";

          // Clears the tables of an earlier run so a partial failure cannot leave stale data from
          // that run in them.
          if (callaza_i_dtResultOSS21 != null) callaza_i_dtResultOSS21.Clear();
          if (callaza_i_dtResultOSS22 != null) callaza_i_dtResultOSS22.Clear();
          if (callaza_i_dtResultOSS23 != null) callaza_i_dtResultOSS23.Clear();
          if (callaza_i_dtResultOSS24 != null) callaza_i_dtResultOSS24.Clear();

          // The procedure name is "sp_" plus the add-on's namespace prefix, the add-on code, "_"
          // and OSS_1.
          CALLAZA_ResultSP clsRes = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateOSS, arl, false);
          if (!clsRes.CALLAZA_p_IsError)
          {
            // Checks the action 1 result for the same blocking marker as the group check; here the
            // database name is added only in group mode.
            bool bBlokovany = false;
            // test na hlásenie behu
            if (clsRes.CALLAZA_p_ResultTable.Columns.Contains("VYPOCET_BLOKOVANY") && clsRes.CALLAZA_p_ResultTable.Rows.Count > 0 && clsRes.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1").Length > 0)
            {
              bBlokovany = true;
              callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesOSS_01");
              callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", clsRes.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1")[0]["VYPOCET_BLOKOVANY_UserCode"].ToString() + (callaza_i_bSkupinovaDPH ? " (" + CALLAZA_p_SboCompany.CompanyDB + ")" : ""));
              CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
              callaza_i_bReturn = false;
            }

            if (!bBlokovany)
            {
              // Same rule as the group check: any non-empty FCCurrency stops generation, and up to
              // ten rows are listed.
              if (clsRes.CALLAZA_p_ResultTable.Rows.Count > 0 && clsRes.CALLAZA_p_ResultTable.Select("FCCurrency<>''").Length > 0)
              {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesOSS_02");

                int i = 0;
                foreach (DataRow val in clsRes.CALLAZA_p_ResultTable.Rows)
                {
                  if (i == 10)
                  {
                    callaza_i_sErrMsg += "\n\r ...";
                    break;
                  }

                  callaza_i_sErrMsg += ("\n\r" + val["FCCurrency"].ToString() + " " + (val["Obdobie"].ToString() == "" ? CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(val["Datum"].ToString()) : val["Obdobie"].ToString()));
                  i++;
                }

                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                callaza_i_bReturn = false;
              }
              else
              {
                // Action 1's table is kept first; later actions run only while each previous call
                // succeeded.
                callaza_i_dtResultOSS = clsRes.CALLAZA_p_ResultTable;

                // Actions 21 to 24 pass an empty database name, unlike action 1.
                ArrayList arl1 = new ArrayList();
                arl1 = (ArrayList)arlZakl.Clone();
                arl1.Add("21");
                arl1.Add("");
                arl1.Add(callaza_a_sPobocka);
                arl1.Add("");
                clsRes = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateOSS, arl1, false);
                if (!clsRes.CALLAZA_p_IsError)
                {
                  callaza_i_dtResultOSS21 = clsRes.CALLAZA_p_ResultTable;
                  arl1.Clear();
                  arl1 = (ArrayList)arlZakl.Clone();
                  arl1.Add("22");
                  arl1.Add("");
                  arl1.Add(callaza_a_sPobocka);
                  arl1.Add("");
                  clsRes = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateOSS, arl1, false);
                  if (!clsRes.CALLAZA_p_IsError)
                  {
                    callaza_i_dtResultOSS22 = clsRes.CALLAZA_p_ResultTable;

                    arl1.Clear();
                    arl1 = (ArrayList)arlZakl.Clone();
                    arl1.Add("23");
                    arl1.Add("");
                    arl1.Add(callaza_a_sPobocka);
                    arl1.Add("");
                    clsRes = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateOSS, arl1, false);
                    if (!clsRes.CALLAZA_p_IsError)
                    {
                      callaza_i_dtResultOSS23 = clsRes.CALLAZA_p_ResultTable;

                      // Action 24 runs only for templates whose country is "SK"; for other
                      // countries callaza_i_dtResultOSS24 stays cleared.
                      if (callaza_a_sStatSablony == "SK")
                      {
                        arl1.Clear();
                        arl1 = (ArrayList)arlZakl.Clone();
                        arl1.Add("24");
                        arl1.Add("");
                        arl1.Add(callaza_a_sPobocka);
                        arl1.Add("");
                        clsRes = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateOSS, arl1, false);
                        if (!clsRes.CALLAZA_p_IsError)
                        {
                          callaza_i_dtResultOSS24 = clsRes.CALLAZA_p_ResultTable;
                        }
                        else
                        {
                          callaza_i_bReturn = false;
                          // When action 24 fails, the main table is cleared as well.
                          callaza_i_dtResultOSS.Clear();
                          CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsRes.CALLAZA_p_ErrorDescription);
                        }
                      }
                    }
                    else
                    {
                      callaza_i_bReturn = false;
                      CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsRes.CALLAZA_p_ErrorDescription);
                    }
                  }
                  else
                  {
                    callaza_i_bReturn = false;
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsRes.CALLAZA_p_ErrorDescription);
                  }
                }
                else
                {
                  callaza_i_bReturn = false;
                  CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsRes.CALLAZA_p_ErrorDescription);
                }
              }
            }
          }
          else
          {
            callaza_i_bReturn = false;
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsRes.CALLAZA_p_ErrorDescription);
          }
        }
      }
      catch (Exception Ex)
      {
        // Rewraps any exception with the form and method name; only the message text is kept.
        callaza_i_bReturn = false;
        throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesOSS" + " :: " + Ex.Message);
      }
    }

    /// <summary>
    /// Checks mandatory items, loads the chosen template's settings and starts generation either in
    /// the background or synchronously. In the synchronous case it then opens the report form. The
    /// status bar is always cleared at the end.
    /// </summary>
    private void CALLAZA_m_GenerujZostavu(string callaza_a_sTemplateOSS)
    {
      CALLAZA_DataSupply clsRows = null;

      try
      {
        string sMessage = "";

        // Overenie povinnych poloziek
        if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out sMessage))
        {
          // The template lookup uses the callaza_i_sTemplateOSS field set by CALLAZA_m_HandleCSAB.
          string selectSablonaUdaje = callaza_i_sSelectSablonaUdaje.Replace("callaza_parameter1", callaza_i_sTemplateOSS);
          clsRows = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(selectSablonaUdaje);
          callaza_i_sFormDPH = "";
          // Exactly one template row is required; zero or several show the template error message.
          if (clsRows.CALLAZA_p_Rows.Count == 1)
          {
            callaza_i_sFormDPH = clsRows.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_FORM"].CALLAZA_p_Value.ToString();
            callaza_i_sMenaSablony = clsRows.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_MENA"].CALLAZA_p_Value.ToString();
            // With an empty report form name nothing is generated and no message is shown.
            if (callaza_i_sFormDPH != "")
            {
              // Raised before generation so each run gets a new key in the procedure parameters.
              callaza_i_iFormNumber++;
              this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
              callaza_i_sStatSablony = clsRows.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_KRAJ"].CALLAZA_p_Value.ToString();
              // The background flag is read from the hidden item; "Y" means run on a separate
              // thread.
              callaza_i_bGenerovatVPozadi = CALLAZA_p_Items.Item("CALLAZA_HG").CALLAZA_p_Value == "Y" ? true : false;
              // In background mode this returns at once, and the form is opened later by the open
              // button.
              if (callaza_i_bGenerovatVPozadi) CALLAZA_m_GenerujOSS0();
              else
              {
                // The open button stays disabled during a synchronous run; this path does not
                // re-enable it.
                CALLAZA_p_Items.Item("CALLAZA_BO").CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_m_GenerujOSS();
                // The report form opens only when a main result exists and the last run succeeded.
                if (callaza_i_dtResultOSS != null && callaza_i_bReturn)
                {
                  CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_i_sFormDPH, this);
                }
              }
            }
          }
          else
          {
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_01"), 1, "", "", "");
          }
        }
        else
        {
          CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", "");
        }
      }
      catch (Exception Ex)
      {
        throw Ex;
      }
      finally
      {
        // Runs even when an error is rethrown, so the warning text from the start never stays on
        // the status bar.
        if (clsRows != null) clsRows.Dispose();
        this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
      }
    }

    /// <summary>
    /// Opens the report form named by the last loaded template, with this form as parent; if no
    /// template was ever loaded the name is empty.
    /// </summary>
    private void CALLAZA_m_OpenForm()
    {
      try
      {
        // The created form can read the result tables and parameters through this form's public
        // properties.
        CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_i_sFormDPH, this);
      }
      catch (Exception Ex)
      {
        throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OpenForm" + " :: " + Ex.Message);
      }
    }

    /// <summary>
    /// Starts CALLAZA_m_GenerujOSS on a new thread and returns without waiting; errors inside the
    /// thread are handled by CALLAZA_m_GenerujOSS itself.
    /// </summary>
    private void CALLAZA_m_GenerujOSS0()
    {
      try
      {
        // Run the generation on a separate STA thread
        Thread thread = new Thread(new ThreadStart(CALLAZA_m_GenerujOSS));

        // The apartment state must be set before Start; the thread runs in a single-threaded
        // apartment.
        thread.SetApartmentState(ApartmentState.STA);

        // Start the thread
        thread.Start();
      }
      catch (Exception Ex)
      {
        throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GenerujOSS0" + " :: " + Ex.Message);
      }
    }

    /// <summary>
    /// Reads the period, dates, year, update flag and branch from the form and runs
    /// CALLAZA_m_GetValuesOSS. In background mode it also locks and unlocks the buttons and tells
    /// the user when data are ready.
    /// </summary>
    private void CALLAZA_m_GenerujOSS()
    {
      // Ak sa generuje v pozadi
      var callaza_bInfo = callaza_i_bGenerovatVPozadi;
      // The flag is copied first because the finally block resets the field, and the catch and
      // finally blocks need the value it had when the run began.
      try
      {
        // Ak sa generuje v pozadi
        if (callaza_bInfo)
        {
          // Zakazat button
          CALLAZA_p_Items.Item("CALLAZA_BO").CALLAZA_p_SboItem.Enabled = false;
          // Zakazat button
          CALLAZA_p_Items.Item("CALLAZA_BGZ").CALLAZA_p_SboItem.Enabled = false;
        }

        // Dates are converted values with hyphens removed, giving eight-digit RRRRMMDD strings.
        CALLAZA_m_GetValuesOSS(CALLAZA_p_Items.Item("CALLAZA_EOD").CALLAZA_p_ValueConverted.Replace("-", ""), CALLAZA_p_Items.Item("CALLAZA_EDO").CALLAZA_p_ValueConverted.Replace("-", ""), CALLAZA_p_Items.Item("CALLAZA_COB").CALLAZA_p_Value, CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value, CALLAZA_p_Items.Item("CALLAZA_CS").CALLAZA_p_Value, CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value, CALLAZA_p_Items.Item("CALLAZA_HAKT").CALLAZA_p_Value, callaza_i_sTemplateOSS, callaza_i_sStatSablony, CALLAZA_p_Items.Item("CALLAZA_CPOB").CALLAZA_p_Value);
        // Ak sa generuje v pozadi
        if (callaza_bInfo && callaza_i_bReturn)
        {
          // Povolit button
          CALLAZA_p_Items.Item("CALLAZA_BO").CALLAZA_p_SboItem.Enabled = true;
          // Only a background run shows the completion message; a synchronous run opens the report
          // form instead.
          CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GenerujOSS_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
        }
      }
      catch (Exception Ex)
      {
        // An "Invalid Form" message in a background run means the form was closed during the run;
        // the form reference is then released instead of showing an error.
        if (Ex.Message.IndexOf("Invalid Form") > -1 && callaza_bInfo)
        {
          CALLAZA_p_Bussiness.CALLAZA_m_FormNull(CALLAZA_p_SboForm);
        }
        else
        {
          CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_GenerujOSS" + ": " + Ex.Message, 1, "", "", "");
        }
      }
      finally
      {
        // Resetting the flag makes the next generation synchronous unless the hidden item asks for
        // background again.
        callaza_i_bGenerovatVPozadi = false;
        this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
        // Povolit button (a form closed during a background run has none left)
        try
        {
          // Re-enabling can fail if the form is already closed.
          CALLAZA_p_Items.Item("CALLAZA_BGZ").CALLAZA_p_SboItem.Enabled = true;
        }
        catch (Exception)
        {
          // That failure is ignored only for background runs; for synchronous runs it is rethrown.
          if (!callaza_bInfo)
            throw;
        }
      }
    }

    /// <summary>
    /// Recomputes the dates only when a year is set and either a month or a quarter is chosen. If
    /// both are set, the quarter wins.
    /// </summary>
    private void CALLAZA_m_SetObdobie()
    {
      try
      {
        // Nastav obdobie
        if (CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value != "")
        {
          if (CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value != "" || CALLAZA_p_Items.Item("CALLAZA_CS").CALLAZA_p_Value != "")
          {
            if (CALLAZA_p_Items.Item("CALLAZA_CS").CALLAZA_p_Value != "") CALLAZA_m_SetKvartalneObdobie();
            else if (CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value != "") CALLAZA_m_SetMesacneObdobie();
          }
        }
      }
      catch (Exception Ex)
      {
        throw Ex;
      }
      finally
      {
      }
    }

    /// <summary>
    /// Sets the from date to the first day and the to date to the last day of the chosen month, and
    /// copies both display values into fields.
    /// </summary>
    private void CALLAZA_m_SetMesacneObdobie()
    {
      try
      {
        // Prvy den v mesiaci
        string sUdaj;
        // DaysInMonth handles leap years, for example 29 for month 2 of a leap year.
        int iDen = DateTime.DaysInMonth(Int32.Parse(CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value), Int32.Parse(CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value));

        // The SQL date is year text, month text and "01" joined, so the month combo value is used
        // as it stands.
        sUdaj = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value + CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value + "01");
        CALLAZA_p_Items.Item("CALLAZA_EOD").CALLAZA_p_Value = sUdaj;
        callaza_i_sDatumOd = CALLAZA_p_Items.Item("CALLAZA_EOD").CALLAZA_p_Value;

        // The to date joins the month's day count to the same year and month text.
        sUdaj = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value + CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value + iDen.ToString());
        CALLAZA_p_Items.Item("CALLAZA_EDO").CALLAZA_p_Value = sUdaj;
        callaza_i_sDatumDo = CALLAZA_p_Items.Item("CALLAZA_EDO").CALLAZA_p_Value;
      }
      catch (Exception Ex)
      {
        throw Ex;
      }
      finally
      {
      }
    }

    /// <summary>
    /// Derives the quarter's first and last month and sets the from and to dates to the first day
    /// of the first month and the last day of the last month.
    /// </summary>
    private void CALLAZA_m_SetKvartalneObdobie()
    {
      try
      {
        string sSeparator = "";
        int iKvartal = Int32.Parse(CALLAZA_p_Items.Item("CALLAZA_CS").CALLAZA_p_Value);
        // iKOd is the quarter's last month and iKDo its first: quarter 2 gives 6 and 4, quarter 4
        // gives 12 and 10.
        int iKOd = iKvartal * 3;
        int iKDo = iKOd - 2;
        // Quarters 1 to 3 need a leading zero because both months have one digit; quarter 4's
        // months 10 and 12 have two.
        if (iKvartal < 4) sSeparator = "0";

        string sUdaj;
        // Day count of the last month; for quarter 2 it is June's 30.
        int iDen = DateTime.DaysInMonth(Int32.Parse(CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value), iKOd);

        // For quarter 2 of year R the from date is R + "0" + "4" + "01", that is R0401.
        sUdaj = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value + sSeparator + iKDo.ToString() + "01");
        CALLAZA_p_Items.Item("CALLAZA_EOD").CALLAZA_p_Value = sUdaj;
        callaza_i_sDatumOd = CALLAZA_p_Items.Item("CALLAZA_EOD").CALLAZA_p_Value;

        // For quarter 2 of year R the to date is R + "0" + "6" + "30", that is R0630.
        sUdaj = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value + sSeparator + iKOd.ToString() + iDen.ToString());
        CALLAZA_p_Items.Item("CALLAZA_EDO").CALLAZA_p_Value = sUdaj;
        callaza_i_sDatumDo = CALLAZA_p_Items.Item("CALLAZA_EDO").CALLAZA_p_Value;
      }
      catch (Exception Ex)
      {
        throw Ex;
      }
      finally
      {
      }
    }

    /// <summary>
    /// Applies the period kind from the COB combo: "M" enables and requires the month, "Q" the
    /// quarter. It pre-fills that combo and the year from the current template's row. Any other
    /// kind changes neither combo.
    /// </summary>
    private void CALLAZA_m_HandleCOB(bool callaza_a_bSablona)
    {
      // Ked bolo zmenene obdobie tak zistim mesiac a kvartal
      var callaza_sobdobier = CALLAZA_p_Items.Item("CALLAZA_COB").CALLAZA_p_Value;
      var callaza_sobdobiehodnota = "";

      // Looks up the current template's row by its Popis column; if no row matches, the default
      // stays empty.
      if (callaza_i_dtZoznamSablon.Rows.Count > 0)
      {
        // If several rows match, the last one's values win.
        foreach (DataRow rOSS in callaza_i_dtZoznamSablon.Select("Popis='" + callaza_i_sTemplateOSS + "'"))
        {
          if (callaza_sobdobier == "M")
            callaza_sobdobiehodnota = rOSS["CALLAZA_CM"].ToString();
          else if (callaza_sobdobier == "Q")
            callaza_sobdobiehodnota = rOSS["CALLAZA_CS"].ToString();

          if (CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value == "")
            CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value = rOSS["CALLAZA_CR"].ToString();
        }
      }

      // The unused combo is cleared, disabled and made optional, so the mandatory check never asks
      // for it.
      if (callaza_sobdobier == "M")
      {
        CALLAZA_p_Items.Item("CALLAZA_CS").CALLAZA_p_Value = string.Empty;
        CALLAZA_p_Items.Item("CALLAZA_CS").CALLAZA_p_SboItem.Enabled = false;
        CALLAZA_p_Items.Item("CALLAZA_CS").CALLAZA_p_Mandatory = false;
        CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value = callaza_sobdobiehodnota;
        CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_SboItem.Enabled = true;
        CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Mandatory = true;
      }
      else if (callaza_sobdobier == "Q")
      {
        CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value = string.Empty;
        CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_SboItem.Enabled = false;
        CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Mandatory = false;
        CALLAZA_p_Items.Item("CALLAZA_CS").CALLAZA_p_Value = callaza_sobdobiehodnota;
        CALLAZA_p_Items.Item("CALLAZA_CS").CALLAZA_p_SboItem.Enabled = true;
        CALLAZA_p_Items.Item("CALLAZA_CS").CALLAZA_p_Mandatory = true;
      }

      // With a default period the dates are recomputed; otherwise both date fields are cleared.
      if (callaza_sobdobiehodnota != "")
      {
        CALLAZA_m_SetObdobie();  // nastavi Od Do
      }
      else
      {
        CALLAZA_p_Items.Item("CALLAZA_EOD").CALLAZA_p_Value = string.Empty;
        CALLAZA_p_Items.Item("CALLAZA_EDO").CALLAZA_p_Value = string.Empty;
        // When called from a template selection without a default period, both month and quarter
        // are also cleared and disabled.
        if (callaza_a_bSablona)
        {
          CALLAZA_p_Items.Item("CALLAZA_CS").CALLAZA_p_Value = string.Empty;
          CALLAZA_p_Items.Item("CALLAZA_CS").CALLAZA_p_SboItem.Enabled = false;
          CALLAZA_p_Items.Item("CALLAZA_CS").CALLAZA_p_Mandatory = false;
          CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value = string.Empty;
          CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_SboItem.Enabled = false;
          CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Mandatory = false;
        }
      }
    }

    /// <summary>
    /// Stores the selected template and, from its list row, the group database and group VAT flag.
    /// It then applies the template's period kind. Errors are shown in a message box and not
    /// rethrown.
    /// </summary>
    private void CALLAZA_m_HandleCSAB()
    {
      try
      {
        // Stored in a field so later lookups, generation and CALLAZA_p_TemplateOSS all use this
        // template.
        callaza_i_sTemplateOSS = CALLAZA_p_Items.Item("CALLAZA_CSAB").CALLAZA_p_Value;
        if (callaza_i_dtZoznamSablon.Rows.Count > 0)
        {
          foreach (DataRow rOSS in callaza_i_dtZoznamSablon.Select("Popis='" + callaza_i_sTemplateOSS + "'"))
          {
            var sstat = rOSS["Stat"].ToString();
            callaza_i_sDatabazaSKUP = rOSS["CALLAZA_SKDB"].ToString();
            CALLAZA_p_Items.Item("CALLAZA_HSKOSS").CALLAZA_p_Value = rOSS["CALLAZA_SKOSS"].ToString();
            // The group VAT checkbox is shown and enabled only for an SK template, when the
            // add-on's CLCEx is "SK" and the template names a group database; otherwise it is
            // hidden and disabled.
            if (sstat == "SK")
            {
              if (CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "SK" && callaza_i_sDatabazaSKUP != "")
              {
                // povoliť SK databazu
                CALLAZA_m_SwitchItemEnable("CALLAZA_HSKOSS", true);
                CALLAZA_p_Items.Item("CALLAZA_HSKOSS").CALLAZA_p_SboItem.Visible = true;
              }
              else
              {
                // zakazat nepovolene databazy
                CALLAZA_m_SwitchItemEnable("CALLAZA_HSKOSS", false);
                CALLAZA_p_Items.Item("CALLAZA_HSKOSS").CALLAZA_p_SboItem.Visible = false;
              }
            }
            else
            {
              // zakazat nepovolene databazy
              CALLAZA_m_SwitchItemEnable("CALLAZA_HSKOSS", false);
              CALLAZA_p_Items.Item("CALLAZA_HSKOSS").CALLAZA_p_SboItem.Visible = false;
            }
          }
        }

        // Zisti druh obdobia
        if (callaza_i_dtZoznamSablon.Rows.Count > 0)
        {
          // The second pass sets the period kind from the template and applies it with true, so
          // both period combos are cleared if the template gives no default.
          foreach (DataRow rOSS in callaza_i_dtZoznamSablon.Select("Popis='" + callaza_i_sTemplateOSS + "'"))
          {
            CALLAZA_p_Items.Item("CALLAZA_COB").CALLAZA_p_Value = rOSS["CALLAZA_COB"].ToString();
            CALLAZA_m_HandleCOB(true);
          }
        }
      }
      catch (Exception Ex)
      {
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_HandleCSAB" + ": " + Ex.Message, 1, "", "", "");
      }
    }

    /// <summary>
    /// Decides whether generation may go on, in view of exchange rates for the period; true means
    /// continue. If the period ends after today, the user is asked. Otherwise, if the rate check
    /// query returns "0", the day's rates are downloaded and stored with one SQL command.
    /// </summary>
    private bool CALLAZA_m_Kurzy()
    {
      bool callaza_breturn = false;

      var callaza_obdobie = "";
      var callaza_sobdobier = CALLAZA_p_Items.Item("CALLAZA_COB").CALLAZA_p_Value;
      // For a quarter, values 1 to 4 map to the fixed codes AA to DD; any other value leaves the
      // period code empty.
      if (callaza_sobdobier == "Q")
      {
        var callaza_surcenie_obdobia = CALLAZA_p_Items.Item("CALLAZA_CS").CALLAZA_p_Value;
        switch (callaza_surcenie_obdobia)
        {
          case "1":
            callaza_obdobie = "AA";
            break;
          case "2":
            callaza_obdobie = "BB";
            break;
          case "3":
            callaza_obdobie = "CC";
            break;
          case "4":
            callaza_obdobie = "DD";
            break;
          default:
            break;
        }
      }
      else
      {
        // For a month, the month combo value itself is the period code.
        callaza_obdobie = CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value;
      }

      var callaza_rok = CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value;
      // The value comes from the to date field, although the variable is named for the from date;
      // days are compared against it below.
      var callaza_datumod = CALLAZA_p_Items.Item("CALLAZA_EDO").CALLAZA_p_ValueConverted.Replace("-", "");
      var callaza_datumk = "";

      // datum ziskania kurzov
      var callaza_systemdate = CALLAZA_m_ParseDateTime(CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(true));
      // Both dates are turned into DateTime values so the comparison ignores text format.
      var callaza_obdobiedate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToDateTime(CALLAZA_p_Items.Item("CALLAZA_EDO").CALLAZA_p_Value);
      // If today is earlier than the period's last day, no rates are fetched; generation goes on
      // only if the user picks the first button (yes).
      if (callaza_systemdate < callaza_obdobiedate)
      {
        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_Kurzy_01");
        // Button 1 is yes; any other answer leaves the result false.
        if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
        {
          callaza_breturn = true;
        }
      }
      else
      {
        // The rate check query gets the period code and year; the code treats a first value of
        // exactly "0" as "rates must be loaded" and any other value as ready.
        string selectKurzy = callaza_i_sSelectKurzy.Replace("callaza_Obdobie", callaza_obdobie);
        selectKurzy = selectKurzy.Replace("callaza_Rok", callaza_rok);
        var callaza_obdobievstat = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(selectKurzy);
        if (callaza_obdobievstat == "0")
        {
          bool bEuroFound = false;
          string callaza_euro = "";
          XmlDocument xmlDoc = new XmlDocument();
          string callaza_sinsert = "";
          string callaza_scurrency = "";
          string callaza_srate = "";
          int callaza_iROW_NUMBER = 0;
          string callaza_sunion = "";
          string callaza_values = "";
          //Load the xml file from some url into the XmlDocument object
          XmlDocument xmlDocDken = new XmlDocument();

          // Downloads the European Central Bank's euro reference rates history for roughly the
          // last 90 days over HTTP; a network or XML error is not caught here and reaches the
          // button handler.
          xmlDocDken.Load("https://www.ecb.europa.eu/stats/eurofxref/eurofxref-hist-90d.xml");

          // Walks the children of the first Cube element; each child is one day with a time
          // attribute in YYYY-MM-DD form.
          foreach (XmlNode nData in xmlDocDken.GetElementsByTagName("Cube")[0].ChildNodes)
          {
            foreach (XmlAttribute xmlatt in nData.Attributes)
            {
              string sAttributeName = xmlatt.Name;
              string sAttributeValue = xmlatt.Value;
              // A day qualifies when its date, as an eight-digit number, is on or after the
              // period's last day; for example 20240105 >= 20240131 is false.
              if (sAttributeName == "time" && Int32.Parse(sAttributeValue.Replace("-", "")) >= Int32.Parse(callaza_datumod))
              {
                // Each qualifying day restarts the numbering and the SELECT list, so only the last
                // qualifying day in the document's order is kept.
                callaza_iROW_NUMBER = 1;
                callaza_values = "";
                callaza_datumk = sAttributeValue.Replace("-", "");
                callaza_sinsert = "<root>";
                // The day's inner XML holds one element per currency; it is wrapped in a root
                // element so it can be parsed on its own.
                callaza_euro = nData.InnerXml;
                XmlDocument doc = new XmlDocument();

                // Loading the XML from the string using the LoadXml method
                doc.LoadXml("<root>" + callaza_euro + "</root>");

                // Reads currency and rate from each element's attributes, doubling single quotes
                // before they go into SQL text.
                foreach (XmlNode nDataval in doc.GetElementsByTagName("root")[0].ChildNodes)
                {
                  callaza_scurrency = "";
                  callaza_srate = "";
                  foreach (XmlAttribute xmlattval in nDataval.Attributes)
                  {
                    if (xmlattval.Name == "currency")
                      callaza_scurrency = xmlattval.Value.Replace("'", "''"); //maná mena
                    else if (xmlattval.Name == "rate")
                      callaza_srate = xmlattval.Value.Replace("'", "''"); // kurz
                  }

                  // Appends one filled SELECT snippet per currency, joined with "union" and
                  // numbered from 1.
                  callaza_values = callaza_values + (callaza_values.Length > 0 ? " union " : "") + callaza_i_sInsertKurzySelect.Replace("callaza_ROW_NUMBER", callaza_iROW_NUMBER.ToString()).Replace("callaza_currency", callaza_scurrency).Replace("callaza_rate", callaza_srate);

                  callaza_iROW_NUMBER = callaza_iROW_NUMBER + 1;
                }

                callaza_sinsert = callaza_sinsert + "</root>";

                // Marks that at least one day on or after the period's last day was found.
                bEuroFound = true;
              }
            }
          }

          // Without such a day nothing is inserted and the method still returns true.
          if (bEuroFound)
          {
            // Fills the insert template with the kept day, period code, year and the union of
            // SELECT snippets.
            callaza_sunion = callaza_i_sInsertKurzy.Replace("callaza_Datum", callaza_datumk).Replace("callaza_OBMQ", callaza_obdobie).Replace("callaza_OBR", callaza_rok).Replace("callaza_SELECT", callaza_values);
            CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_sunion, ref callaza_i_sErrMsg);
            // A non-empty error text from the insert is shown, and generation is stopped.
            if (callaza_i_sErrMsg != "")
            {
              CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
              callaza_breturn = false;
            }
            else
            {
              callaza_breturn = true;
            }
          }
          else
          {
            // Continues without inserting when the feed had no day at or after the period's last
            // day.
            callaza_breturn = true;
          }
        }
        else
        {
          // Any value other than "0" from the rate check means rates are ready, so nothing is
          // downloaded.
          callaza_breturn = true;
        }
      }

      return callaza_breturn;
    }

  }
}
