/*
 * Runs a form that builds result tables from a chosen template, a monthly or quarterly period and
 * a year, and then opens the result form the template names. The constructor loads the SQL texts
 * from an XML source, and the load event fills in defaults and combo lists. Combo events keep the
 * template, period and date fields in step through CALLAZA_m_HandleCSAB, CALLAZA_m_HandleCOB and
 * CALLAZA_m_SetObdobie. The generate button runs CALLAZA_m_GenerujZostavu, which calls
 * CALLAZA_m_GenerujSVDPH directly or on an STA worker thread. CALLAZA_m_GetValuesSVDPH then stores
 * the tables in fields exposed by read-only getters and reports failure through callaza_i_bReturn.
 */
using System;
using System.Collections;
using System.Data;
using CALLAZA.Base;
using SAPbouiCOM;
using System.Threading;
using System.Runtime.InteropServices;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base.Form;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.ReportControl;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using CrystalDecisions.Windows.Forms;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDPSVDPH : CALLAZA_Form
    {
        /// <summary>
        /// The text fields start as empty strings and callaza_i_bReturn starts true.
        /// callaza_i_clsAddOn is assigned before CALLAZA_m_SettingFormSelects runs, because that
        /// method reaches the business object through CALLAZA_p_Bussiness, which reads this field.
        /// </summary>
        public CALLAZA_FDPSVDPH(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sErrMsg = "";
            callaza_i_sCasovaZnacka = "";
            callaza_i_sMenaSablony = "";
            callaza_i_sTemplateSVDPH = "";
            callaza_i_sStatSablony = "";
            callaza_i_sSablonaOld = "";
            callaza_i_sDatabazaSKUP = "";
            callaza_i_sDatumOd = "";
            callaza_i_sDatumDo = "";
            callaza_i_sFormDPH = "";
            callaza_i_bReturn = true;
            callaza_i_sSelectSablonaUdaje = "";
            callaza_i_sSelectNastavenia2 = "";
            callaza_i_sSelectDruhVykazu = "";
            callaza_i_sSelectZoznamSablon = "";
            callaza_i_sSelectExecSPSVDPH = "";
            callaza_i_sSelectZoznamPobociek = "";
            callaza_i_sSelectNastavenia = "";
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            CALLAZA_m_SettingFormSelects();
        }

        #region "MANDATORY_PUBLIC_ATTRIBUTES"
        /// <summary>
        /// Loads the query texts by their position in the XML source: 1 reads the template row, 3
        /// the saved settings, 4 the CALLAZA_CDV values, 5 the template list, 6 the group check, 7
        /// the branches and 8 the form's own data. Later code builds each query by replacing
        /// placeholders such as callaza_parameter1 in these texts.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            callaza_i_sSelectSablonaUdaje = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectNastavenia2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectDruhVykazu = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectZoznamSablon = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectExecSPSVDPH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
            callaza_i_sSelectZoznamPobociek = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
            callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 8);
        }
        #endregion

        #region "PUBLIC_SPECIFIC_ATTRIBUTES"
        /// <summary>
        /// Narrows the stored add-on reference to CALLAZA_AddOn, which gives access to the local
        /// currency, namespace prefix and add-on code used in messages and procedure names.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return (CALLAZA_AddOn)callaza_i_clsAddOn; }
        }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }
        /// <summary>
        /// CALLAZA_m_GetValuesSVDPH fills these tables. The first procedure call goes to
        /// CALLAZA_p_ResultSVDPH and the second to CALLAZA_p_ResultSVDPH2. A third call, made only
        /// for svdph2020sk_1, svdph2020cz_1 and svdph2025cz_1, goes to CALLAZA_p_ResultSVDPH22.
        /// </summary>
        public DataTable CALLAZA_p_ResultSVDPH
        {
            get { return callaza_i_dtResultSVDPH; }
        }
        public DataTable CALLAZA_p_ResultSVDPH2
        {
            get { return callaza_i_dtResultSVDPH2; }
        }
        public string CALLAZA_p_TemplateSVDPH
        {
            get { return callaza_i_sTemplateSVDPH; }
        }
        public string CALLAZA_p_DatumOd
        {
            get { return callaza_i_sDatumOd; }
        }
        public string CALLAZA_p_DatumDo
        {
            get { return callaza_i_sDatumDo; }
        }
        public string CALLAZA_p_CasovaZnacka
        {
            get { return callaza_i_sCasovaZnacka; }
        }
        /// <summary>
        /// Goes up by one for each generation whose template row names a result form, so each run
        /// passes its own number to the procedures.
        /// </summary>
        public int CALLAZA_p_FormNumber
        {
            get { return callaza_i_iFormNumber; }
        }
        public string CALLAZA_p_MenaSablony
        {
            get { return callaza_i_sMenaSablony; }
        }
        /// <summary>
        /// Set from U_CALLAZA_KRAJ of the template row at each generation that finds a result form.
        /// </summary>
        public string CALLAZA_p_StatSablony
        {
            get { return callaza_i_sStatSablony; }
        }
        /// <summary>
        /// Filled from CALLAZA_SKDB when a template is applied. If it stays empty, SK templates
        /// keep the group option hidden.
        /// </summary>
        public string CALLAZA_p_DatabazaSKUP
        {
            get { return callaza_i_sDatabazaSKUP; }
        }
        /// <summary>
        /// Mirrors the CALLAZA_HPCM check box as set by CALLAZA_m_HandleHPCM.
        /// CALLAZA_m_GetValuesSVDPH receives the item value itself, not this field.
        /// </summary>
        public bool CALLAZA_p_PrepocetCM
        {
            get { return callaza_i_bPrepocetCM; }
        }
        public DataTable CALLAZA_p_ResultSVDPH22
        {
            get { return callaza_i_dtResultSVDPH22; }
        }
        #endregion

        #region "FORM_EVENTS"
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        /// <summary>
        /// Reacts only when the selected value has actually changed. The base handler is called in
        /// every case, and it is what assigns BubbleEvent.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemChanged)
            {
                switch (pVal.ItemUID)
                {
                    // A change of period type, M or Q, switches which period combo is active.
                    // Passing false leaves both combos usable when the template has no default
                    // period.
                    case "CALLAZA_COB":
                        CALLAZA_m_HandleCOB(false);
                        break;

                    // A change of month, quarter or year recomputes the date range.
                    // CALLAZA_m_SetObdobie does nothing until the year and one of the period
                    // combos both have a value.
                    case "CALLAZA_CM":
                    case "CALLAZA_CS":
                    case "CALLAZA_CR":
                        CALLAZA_m_SetObdobie();
                        break;

                    case "CALLAZA_CSAB":
                        CALLAZA_m_HandleCSAB();
                        // The statement types are loaded after the template is applied, because
                        // the list query is filtered by the template that CALLAZA_m_HandleCSAB
                        // stores.
                        CALLAZA_m_SetDruhVykazu();
                        break;
                }
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// The button action runs before the base handler sets BubbleEvent, so a foreground
        /// generation finishes before the event returns.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                // The check refuses a monthly period for svdph2004sk_1 and svdph2009sk_1 before
                // anything is generated.
                case "CALLAZA_BGZ":
                    if (CALLAZA_m_TestUdajov() == false) break;
                    CALLAZA_m_GenerujZostavu(callaza_i_sTemplateSVDPH);
                    break;
                // Opens the result form named by the last generation. In background mode this is
                // how the user sees the result, because the worker never opens the form.
                case "CALLAZA_BO":
                    CALLAZA_m_OpenForm();
                    break;
                // This handler runs after the click has been processed, so the stored flag follows
                // the box's current value.
                case "CALLAZA_HPCM":
                    CALLAZA_m_HandleHPCM(pVal.ItemUID);
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion


        #region "PRIVATE_METHODS"
        /// <summary>
        /// Sets up the form in a fixed order. The timestamp and the template list are loaded before
        /// the saved template is applied, because CALLAZA_m_HandleCSAB filters
        /// callaza_i_dtZoznamSablon and would fail on a null table.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            CALLAZA_DataSupply callaza_a_clsDataSupply = null;
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia);
                CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues((short)0);
                CALLAZA_p_SboForm.Mode = BoFormMode.fm_UPDATE_MODE;

                // Month and quarter stay disabled until a period type is chosen.
                // CALLAZA_m_HandleCOB then enables whichever one applies.
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = false;

                // The timestamp is fetched only here, at form load. Every generation on this form
                // reuses it, both in the group check and in the procedure parameters.
                CALLAZA_p_Bussiness.CALLAZA_m_ZistiCasovuZnacku(ref callaza_i_sCasovaZnacka);
                callaza_i_dtZoznamSablon = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectZoznamSablon);

                CALLAZA_m_HandleHPCM("CALLAZA_HPCM");

                // The year defaults to the first four characters of the current date as returned
                // for SQL. CALLAZA_m_SetMesacneObdobie and CALLAZA_m_SetKvartalneObdobie parse
                // this value as the year.
                CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false).Substring(0, 4);

                // A saved template is applied only when the settings query returns exactly one row
                // and its NazovSablony is not empty. No rows or several rows leave the template
                // combo unset.
                callaza_a_clsDataSupply = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia2);
                if (callaza_a_clsDataSupply.CALLAZA_p_Rows.Count == 1)
                {
                    string callaza_l_sSettingSablona = callaza_a_clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["NazovSablony"].CALLAZA_p_Value;
                    if (callaza_l_sSettingSablona != "")
                    {
                        CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = callaza_l_sSettingSablona;
                        CALLAZA_m_HandleCSAB();
                        CALLAZA_m_SetDruhVykazu();
                    }
                }

                // The branch label and combo are shown only when branches are enabled. The empty
                // entry added first lets the user leave the branch blank, and that blank value is
                // then passed to the procedures as the branch argument.
                if (CALLAZA_p_Bussiness.CALLAZA_m_EnableBranches() == true)
                {
                    CALLAZA_p_Items["CALLAZA_LPOB"].CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_SboComboBox.ValidValues.Add("", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "ComboBox", "ValidValues_01"));
                    CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamPobociek, false);
                }
                else
                {
                    CALLAZA_p_Items["CALLAZA_LPOB"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_SboItem.Visible = false;
                }
            }
            catch (Exception callaza_a_clsException)
            {
                throw callaza_a_clsException;
            }
            finally
            {
                // The settings data supply is disposed whether or not loading succeeded.
                if (callaza_a_clsDataSupply != null) callaza_a_clsDataSupply.Dispose();
            }
        }
        /// <summary>
        /// Computes the result tables for one run. callaza_i_bReturn ends false if any step fails
        /// or is refused, so callers check that flag together with callaza_i_dtResultSVDPH. For a
        /// group template it first runs query 6 against the group database. If that passes, it
        /// builds the parameter list and calls the procedure chosen from the template. SVDPH_1 and
        /// SVDPHCM_1 are followed by one or two more calls with other selector values. Failures are
        /// shown in message boxes, and exceptions are rethrown with the form and method name
        /// prefixed.
        /// </summary>
        private void CALLAZA_m_GetValuesSVDPH(string callaza_a_sDatumOdRRRRMMDD, string callaza_a_sDatumDoRRRRMMDD, string callaza_a_sMesiac, string callaza_a_sKvartal, string callaza_a_sRokRRRR, string callaza_a_sDruhPriznania, string callaza_a_sTemplateSVDPH, string callaza_a_sStatSablony, string callaza_a_sPobocka, string callaza_a_sPrepocetCM)
        {
            // The flag is reset at the start, so a failure in an earlier run does not block this
            // one.
            callaza_i_bReturn = true;
            bool callaza_l_bVypoctyBlokovane = false;
            try
            {
                // The hidden VAT group flag is copied from the selected template row in
                // CALLAZA_m_HandleCSAB. When it is set, the group database is checked before any
                // figures are computed for the current company.
                callaza_i_bSkupinovaDPH = CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value == "Y" ? true : false;
                if (callaza_i_bSkupinovaDPH)
                {
                    // CALLAZA_m_SqlLiteral doubles the single quotes in each value so it stays
                    // inside its quotes in the query text. callaza_Akcia is set to the bare value
                    // 1. The group database name comes from the template row read in
                    // CALLAZA_m_HandleCSAB.
                    string callaza_l_sSql = callaza_i_sSelectExecSPSVDPH.Replace("callaza_DatabazaSKUP", CALLAZA_m_SqlLiteral(callaza_i_sDatabazaSKUP));
                    callaza_l_sSql = callaza_l_sSql.Replace("callaza_DatumOd", CALLAZA_m_SqlLiteral(callaza_a_sDatumOdRRRRMMDD));
                    callaza_l_sSql = callaza_l_sSql.Replace("callaza_DatumDo", CALLAZA_m_SqlLiteral(callaza_a_sDatumDoRRRRMMDD));
                    callaza_l_sSql = callaza_l_sSql.Replace("callaza_Mesiac", CALLAZA_m_SqlLiteral(callaza_a_sMesiac));
                    callaza_l_sSql = callaza_l_sSql.Replace("callaza_Kvartal", CALLAZA_m_SqlLiteral(callaza_a_sKvartal));
                    callaza_l_sSql = callaza_l_sSql.Replace("callaza_Rok", CALLAZA_m_SqlLiteral(callaza_a_sRokRRRR));
                    callaza_l_sSql = callaza_l_sSql.Replace("callaza_DruhPriznania", CALLAZA_m_SqlLiteral(callaza_a_sDruhPriznania));
                    callaza_l_sSql = callaza_l_sSql.Replace("callaza_Sablona", CALLAZA_m_SqlLiteral(callaza_a_sTemplateSVDPH));
                    callaza_l_sSql = callaza_l_sSql.Replace("callaza_Znacka", CALLAZA_m_SqlLiteral(callaza_i_sCasovaZnacka));
                    // The run key is the form number and the user name joined by a colon, cut to
                    // 20 characters. For example, form number 3 and a 25-character user name give
                    // "3:" followed by the first 18 characters of the name.
                    string callaza_l_sDruhVykazu = callaza_i_iFormNumber.ToString() + ":" + CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName;
                    callaza_l_sSql = callaza_l_sSql.Replace("callaza_FormNumber", CALLAZA_m_SqlLiteral(callaza_l_sDruhVykazu.Length <= 20 ? callaza_l_sDruhVykazu : callaza_l_sDruhVykazu.Substring(0, 20)));
                    callaza_l_sSql = callaza_l_sSql.Replace("callaza_Akcia", "1");
                    callaza_l_sSql = callaza_l_sSql.Replace("callaza_Pobocka", CALLAZA_m_SqlLiteral(callaza_a_sPobocka));
                    callaza_l_sSql = callaza_l_sSql.Replace("callaza_PrepocetFC", CALLAZA_m_SqlLiteral(callaza_a_sPrepocetCM));
                    DataTable callaza_l_dtDataCheck = null;
                    CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSql, ref callaza_l_dtDataCheck, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);
                    // An empty check result counts as passing, and the main computation runs.
                    if (callaza_l_dtDataCheck.Rows.Count > 0)
                    {
                        // Status 0 lets the run go on unless a row has VYPOCET_BLOKOVANY=1 or any
                        // row has a non-empty FCCurrency. Any other status stops the run and shows
                        // the text from the second column of the first row.
                        if (callaza_l_dtDataCheck.Rows[0][0].ToString() == "0")
                        {
                            // The column is tested before Select, because a DataTable filter on a
                            // missing column throws. The message names the user code of the first
                            // blocking row, followed by the group database in brackets.
                            if (callaza_l_dtDataCheck.Columns.Contains("VYPOCET_BLOKOVANY") && callaza_l_dtDataCheck.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                            {
                                callaza_l_bVypoctyBlokovane = true;
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesSVDPH_01");
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_dtDataCheck.Select("VYPOCET_BLOKOVANY=1")[0]["VYPOCET_BLOKOVANY_UserCode"].ToString() + " (" + callaza_i_sDatabazaSKUP + ")");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                                callaza_i_bReturn = false;
                            }
                            // The FCCurrency check is skipped once a block has been found, so the
                            // user sees only one message box.
                            if (!callaza_l_bVypoctyBlokovane && callaza_l_dtDataCheck.Select("FCCurrency<>''").Length > 0)
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesSVDPH_02");
                                // Adds FCCurrency and the converted Datum of each result row, one
                                // per line, and stops after ten rows with an ellipsis. With 12
                                // rows, the message shows rows 1 to 10 and then "...".
                                int callaza_l_iCount = 0;
                                foreach (DataRow callaza_l_drDataRow in callaza_l_dtDataCheck.Rows)
                                {
                                    if (callaza_l_iCount == 10)
                                    {
                                        callaza_i_sErrMsg = callaza_i_sErrMsg + "\n\r ...";
                                        break;
                                    }
                                    callaza_i_sErrMsg = callaza_i_sErrMsg + "\n\r" + callaza_l_drDataRow["FCCurrency"].ToString() + " " + CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_l_drDataRow["Datum"].ToString());
                                    callaza_l_iCount++;
                                }
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                callaza_i_bReturn = false;
                            }
                        }
                        else
                        {
                            callaza_i_bReturn = false;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_dtDataCheck.Rows[0][1].ToString(), 1, "", "", "");
                        }
                    }
                }

                // The main computation runs only if the group check did not refuse. Without a
                // group template the flag is still true from the start of the method.
                if (callaza_i_bReturn == true)
                {
                    // The shared parameters are collected once and cloned for each call.
                    // svdph2004sk_1 and svdph2009sk_1 leave out the month and the template name
                    // and add the fixed value 2 after the year. Their list is therefore the two
                    // dates, the quarter, the year, 2 and the DruhPriznania argument.
                    ArrayList callaza_l_arParamatre = new ArrayList();
                    callaza_l_arParamatre.Add(callaza_a_sDatumOdRRRRMMDD);
                    callaza_l_arParamatre.Add(callaza_a_sDatumDoRRRRMMDD);
                    if (callaza_a_sTemplateSVDPH != "svdph2004sk_1" && callaza_a_sTemplateSVDPH != "svdph2009sk_1")
                        callaza_l_arParamatre.Add(callaza_a_sMesiac);
                    callaza_l_arParamatre.Add(callaza_a_sKvartal);
                    callaza_l_arParamatre.Add(callaza_a_sRokRRRR);
                    if (callaza_a_sTemplateSVDPH == "svdph2004sk_1" || callaza_a_sTemplateSVDPH == "svdph2009sk_1")
                        callaza_l_arParamatre.Add("2");
                    callaza_l_arParamatre.Add(callaza_a_sDruhPriznania);
                    if (callaza_a_sTemplateSVDPH != "svdph2004sk_1" && callaza_a_sTemplateSVDPH != "svdph2009sk_1")
                        callaza_l_arParamatre.Add(callaza_a_sTemplateSVDPH);

                    // Clone gives an independent list, so the arguments added below do not change
                    // callaza_l_arParamatre, which the later calls clone again.
                    ArrayList callaza_l_arShowAvisFCParameters = new ArrayList();
                    callaza_l_arShowAvisFCParameters = (ArrayList)callaza_l_arParamatre.Clone();

                    // Newer templates add the user signature, the timestamp, the run key and 1.
                    // Every template then gets the group database argument, which is the current
                    // company database for a group template and an empty string otherwise.
                    if (callaza_a_sTemplateSVDPH != "svdph2004sk_1" && callaza_a_sTemplateSVDPH != "svdph2009sk_1")
                    {
                        callaza_l_arShowAvisFCParameters.Add(CALLAZA_p_SboCompany.UserSignature.ToString());
                        callaza_l_arShowAvisFCParameters.Add(callaza_i_sCasovaZnacka);
                        string callaza_l_sDruhVykazu = callaza_i_iFormNumber.ToString() + ":" + CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName;
                        callaza_l_arShowAvisFCParameters.Add(callaza_l_sDruhVykazu.Length <= 20 ? callaza_l_sDruhVykazu : callaza_l_sDruhVykazu.Substring(0, 20));
                        callaza_l_arShowAvisFCParameters.Add("1");
                    }
                    callaza_l_arShowAvisFCParameters.Add(callaza_i_bSkupinovaDPH == true ? CALLAZA_p_SboCompany.CompanyDB : "");

                    // For newer templates the procedure suffix becomes SVDPH_1 when the template
                    // currency equals the local currency, and SVDPHCM_1 otherwise.
                    // callaza_i_sMenaSablony must already hold the template currency, which
                    // CALLAZA_m_GenerujZostavu sets just before generation.
                    if (callaza_a_sTemplateSVDPH != "svdph2004sk_1" && callaza_a_sTemplateSVDPH != "svdph2009sk_1")
                    {
                        if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony)
                            callaza_a_sTemplateSVDPH = "SVDPH_1";
                        else
                            callaza_a_sTemplateSVDPH = "SVDPHCM_1";

                        callaza_l_arShowAvisFCParameters.Add(callaza_a_sPobocka);
                        callaza_l_arShowAvisFCParameters.Add(callaza_a_sPrepocetCM);
                    }

                    // The procedure name is sp_ followed by the add-on prefix, the add-on code, an
                    // underscore and the suffix. A newer template sends 14 arguments: seven shared
                    // values, four run values, the group database, the branch and the CALLAZA_HPCM
                    // value. The older templates send seven.
                    CALLAZA_ResultSP callaza_l_clsResult = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateSVDPH, callaza_l_arShowAvisFCParameters, false);
                    if (callaza_l_clsResult.CALLAZA_p_IsError == false)
                    {
                        // A blocked computation is checked first. Its message adds the company
                        // database in brackets only for a group template.
                        if (callaza_l_clsResult.CALLAZA_p_ResultTable.Columns.Contains("VYPOCET_BLOKOVANY") && callaza_l_clsResult.CALLAZA_p_ResultTable.Rows.Count > 0 && callaza_l_clsResult.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                        {
                            callaza_l_bVypoctyBlokovane = true;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesSVDPH_01");
                            callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_clsResult.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1")[0]["VYPOCET_BLOKOVANY_UserCode"].ToString() + (callaza_i_bSkupinovaDPH ? " (" + CALLAZA_p_SboCompany.CompanyDB + ")" : ""));
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                            callaza_i_bReturn = false;
                        }

                        // If no row has a non-empty FCCurrency, the result becomes the main table.
                        // If any row has one, the whole run is refused and the table is not kept.
                        if (!callaza_l_bVypoctyBlokovane)
                        {
                            if (callaza_l_clsResult.CALLAZA_p_ResultTable.Rows.Count > 0 && callaza_l_clsResult.CALLAZA_p_ResultTable.Select("FCCurrency<>''").Length > 0)
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesSVDPH_02");
                                int callaza_l_iCount = 0;
                                foreach (DataRow callaza_l_drDataRow in callaza_l_clsResult.CALLAZA_p_ResultTable.Rows)
                                {
                                    if (callaza_l_iCount == 10)
                                    {
                                        callaza_i_sErrMsg = callaza_i_sErrMsg + "\n\r ...";
                                        break;
                                    }
                                    callaza_i_sErrMsg = callaza_i_sErrMsg + "\n\r" + callaza_l_drDataRow["FCCurrency"].ToString() + " " + CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_l_drDataRow["Datum"].ToString());
                                    callaza_l_iCount++;
                                }
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                callaza_i_bReturn = false;
                            }
                            else
                            {
                                callaza_i_dtResultSVDPH = callaza_l_clsResult.CALLAZA_p_ResultTable;

                                // Only SVDPH_1 and SVDPHCM_1 make further calls. The older
                                // templates stop after one table and leave the other two result
                                // fields as they were.
                                if (callaza_a_sTemplateSVDPH == "SVDPH_1" || callaza_a_sTemplateSVDPH == "SVDPHCM_1")
                                {
                                    // The follow-up call reuses the shared parameters, then passes
                                    // an empty value, the timestamp, the form number as an
                                    // integer, a selector, another empty value, the branch and the
                                    // CALLAZA_HPCM value. CALLAZA_p_TemplateSVDPH is used for the
                                    // template test because the local template argument now holds
                                    // the procedure suffix. The selector is 21 for svdph2020sk_1,
                                    // svdph2020cz_1 and svdph2025cz_1, and 2 for all other
                                    // templates.
                                    callaza_l_arShowAvisFCParameters.Clear();
                                    callaza_l_arShowAvisFCParameters = (ArrayList)callaza_l_arParamatre.Clone();
                                    callaza_l_arShowAvisFCParameters.Add("");
                                    callaza_l_arShowAvisFCParameters.Add(callaza_i_sCasovaZnacka);
                                    callaza_l_arShowAvisFCParameters.Add(callaza_i_iFormNumber);
                                    if (CALLAZA_p_TemplateSVDPH == "svdph2020sk_1" || CALLAZA_p_TemplateSVDPH == "svdph2020cz_1" || CALLAZA_p_TemplateSVDPH == "svdph2025cz_1")
                                        callaza_l_arShowAvisFCParameters.Add("21");
                                    else
                                        callaza_l_arShowAvisFCParameters.Add("2");
                                    callaza_l_arShowAvisFCParameters.Add("");
                                    callaza_l_arShowAvisFCParameters.Add(callaza_a_sPobocka);
                                    callaza_l_arShowAvisFCParameters.Add(callaza_a_sPrepocetCM);

                                    callaza_l_clsResult = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateSVDPH, callaza_l_arShowAvisFCParameters, false);
                                    if (callaza_l_clsResult.CALLAZA_p_IsError == false)
                                    {
                                        callaza_i_dtResultSVDPH2 = callaza_l_clsResult.CALLAZA_p_ResultTable;
                                        // These three templates make a third call with selector
                                        // 22, whose result goes into callaza_i_dtResultSVDPH22.
                                        // For other templates that field keeps its previous value.
                                        if (CALLAZA_p_TemplateSVDPH == "svdph2020sk_1" || CALLAZA_p_TemplateSVDPH == "svdph2020cz_1" || CALLAZA_p_TemplateSVDPH == "svdph2025cz_1")
                                        {
                                            callaza_l_arShowAvisFCParameters.Clear();
                                            callaza_l_arShowAvisFCParameters = (ArrayList)callaza_l_arParamatre.Clone();
                                            callaza_l_arShowAvisFCParameters.Add("");
                                            callaza_l_arShowAvisFCParameters.Add(callaza_i_sCasovaZnacka);
                                            callaza_l_arShowAvisFCParameters.Add(callaza_i_iFormNumber);
                                            callaza_l_arShowAvisFCParameters.Add("22");
                                            callaza_l_arShowAvisFCParameters.Add("");
                                            callaza_l_arShowAvisFCParameters.Add(callaza_a_sPobocka);
                                            callaza_l_arShowAvisFCParameters.Add(callaza_a_sPrepocetCM);

                                            callaza_l_clsResult = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateSVDPH, callaza_l_arShowAvisFCParameters, false);
                                            if (callaza_l_clsResult.CALLAZA_p_IsError == false)
                                            {
                                                callaza_i_dtResultSVDPH22 = callaza_l_clsResult.CALLAZA_p_ResultTable;
                                            }
                                            else
                                            {
                                                // A failed follow-up call also empties the main
                                                // table. callaza_i_dtResultSVDPH stays a non-null
                                                // empty table, so it is the false flag that stops
                                                // the result form from opening.
                                                callaza_i_bReturn = false;
                                                callaza_i_dtResultSVDPH.Clear();
                                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        callaza_i_bReturn = false;
                                        callaza_i_dtResultSVDPH.Clear();
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A failed first call shows the error text and leaves the result fields as
                        // they were before the run.
                        callaza_i_bReturn = false;
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                }
            }
            catch (Exception callaza_a_clsException)
            {
                // The flag is set before rethrowing, so a caller that catches the exception still
                // sees the run as failed. The new exception carries only the message text.
                callaza_i_bReturn = false;
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesSVDPH :: " + callaza_a_clsException.Message);
            }
        }
        /// <summary>
        /// Starts a generation for the current template. It checks the mandatory items and reads
        /// the template row with query 1. If the row names a result form, it raises the run number
        /// and runs the computation. In the foreground it opens the form on success; otherwise it
        /// runs on a worker thread.
        /// </summary>
        private void CALLAZA_m_GenerujZostavu(string callaza_a_sTemplateSVDPH)
        {
            CALLAZA_DataSupply callaza_a_clsDataSupply = null;
            try
            {
                string callaza_l_sMessage = "";
                if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_l_sMessage) == true)
                {
                    // callaza_parameter1 in query 1 is replaced with the escaped name of the
                    // current template.
                    string callaza_l_sSql = callaza_i_sSelectSablonaUdaje.Replace("callaza_parameter1", CALLAZA_m_SqlLiteral(callaza_i_sTemplateSVDPH));
                    callaza_a_clsDataSupply = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_l_sSql);
                    callaza_i_sFormDPH = "";
                    // Exactly one template row is needed. No row or several rows show an error
                    // message, and nothing is generated.
                    if (callaza_a_clsDataSupply.CALLAZA_p_Rows.Count == 1)
                    {
                        callaza_i_sFormDPH = callaza_a_clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_FORM"].CALLAZA_p_Value.ToString();
                        // The template currency is stored here so that CALLAZA_m_GetValuesSVDPH
                        // can choose between SVDPH_1 and SVDPHCM_1.
                        callaza_i_sMenaSablony = callaza_a_clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_MENA"].CALLAZA_p_Value.ToString();

                        // An empty form name ends the generation without any message box.
                        if (callaza_i_sFormDPH != "")
                        {
                            callaza_i_iFormNumber++;
                            CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                            callaza_i_sStatSablony = callaza_a_clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_KRAJ"].CALLAZA_p_Value.ToString();
                            // The background choice is kept in a field because the worker thread
                            // reads it when it starts, and CALLAZA_m_GenerujSVDPH resets it when
                            // it finishes.
                            callaza_i_bGenerovatVPozadi = CALLAZA_p_Items["CALLAZA_HG"].CALLAZA_p_Value == "Y" ? true : false;

                            if (callaza_i_bGenerovatVPozadi == true)
                            {
                                CALLAZA_m_GenerujSVDPH0();
                            }
                            else
                            {
                                // In the foreground the result form is opened directly on success,
                                // so the open button stays disabled after the run.
                                CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;
                                CALLAZA_m_GenerujSVDPH();
                                // Both checks are needed: an earlier run may have left
                                // callaza_i_dtResultSVDPH set while this run set callaza_i_bReturn
                                // false.
                                if (callaza_i_dtResultSVDPH != null && callaza_i_bReturn == true)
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
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sMessage, 1, "", "", "");
                }
            }
            catch (Exception callaza_a_clsException)
            {
                throw callaza_a_clsException;
            }
            finally
            {
                if (callaza_a_clsDataSupply != null) callaza_a_clsDataSupply.Dispose();
                // The status bar warning is cleared even on failure. In background mode this
                // happens right after the thread starts, while the worker is still computing.
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }
        /// <summary>
        /// Opens the result form named by callaza_i_sFormDPH and passes this instance, whose
        /// getters expose the result tables and the period.
        /// </summary>
        private void CALLAZA_m_OpenForm()
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_i_sFormDPH, this);
            }
            catch (Exception callaza_a_clsException)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + callaza_a_clsException.Message);
            }
        }
        /// <summary>
        /// Runs CALLAZA_m_GenerujSVDPH on a new thread and returns at once. The caller's finally
        /// block then runs while the computation continues.
        /// </summary>
        private void CALLAZA_m_GenerujSVDPH0()
        {
            try
            {
                // The worker thread is set to STA before it starts, because the UI API is accessed
                // through COM from that thread. Exceptions raised inside the thread are handled in
                // CALLAZA_m_GenerujSVDPH, not here.
                Thread callaza_l_tSVDPH = new Thread(CALLAZA_m_GenerujSVDPH);
                callaza_l_tSVDPH.SetApartmentState(ApartmentState.STA);
                callaza_l_tSVDPH.Start();
            }
            catch (Exception callaza_a_clsException)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GenerujSVDPH0 :: " + callaza_a_clsException.Message);
            }
        }
        /// <summary>
        /// Reads the period, template, branch and CALLAZA_HPCM values from the form and passes them
        /// to CALLAZA_m_GetValuesSVDPH. Hyphens are stripped from the converted dates, so that, for
        /// example, 2024-03-01 becomes 20240301. In background mode this method also locks the
        /// buttons during the run and reports completion itself.
        /// </summary>
        private void CALLAZA_m_GenerujSVDPH()
        {
            // The mode is captured on entry, so every later branch uses the value that was in
            // force when the run began.
            bool callaza_l_bThreadWork = callaza_i_bGenerovatVPozadi;
            bool callaza_l_bFormClosed = false;
            try
            {
                if (callaza_l_bThreadWork)
                {
                    CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items["CALLAZA_BGZ"].CALLAZA_p_SboItem.Enabled = false;
                }

                CALLAZA_m_GetValuesSVDPH(CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_ValueConverted.Replace("-", ""), CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_ValueConverted.Replace("-", ""), CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value, CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value, CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value, CALLAZA_p_Items["CALLAZA_CDV"].CALLAZA_p_Value, callaza_i_sTemplateSVDPH, callaza_i_sStatSablony, CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_Value, CALLAZA_p_Items["CALLAZA_HPCM"].CALLAZA_p_Value);

                // In background mode a successful run enables the open button and shows a
                // completion message. In the foreground the caller opens the form instead.
                if (callaza_l_bThreadWork && callaza_i_dtResultSVDPH != null && callaza_i_bReturn == true)
                {
                    CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GenerujSVDPH_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                }
            }
            catch (Exception callaza_a_clsException)
            {
                // An Invalid Form error in background mode means the form was closed during the
                // run. The form object is then released and the items are left untouched. Other
                // errors are shown in a message box instead of being rethrown.
                if (callaza_a_clsException.Message.IndexOf("Invalid Form") > -1 && callaza_l_bThreadWork)
                {
                    callaza_l_bFormClosed = true;
                    CALLAZA_p_Bussiness.CALLAZA_m_FormNull(CALLAZA_p_SboForm);
                }
                else
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_GenerujSVDPH: " + callaza_a_clsException.Message, 1, "", "", "");
            }
            finally
            {
                // finally re-enables the generate button, unless the form was closed, and always
                // clears the background flag. This covers both modes, so a failed background run
                // does not leave the button disabled.
                callaza_i_bGenerovatVPozadi = false;
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                if (!callaza_l_bFormClosed)
                    CALLAZA_p_Items["CALLAZA_BGZ"].CALLAZA_p_SboItem.Enabled = true;
            }
        }
        /// <summary>
        /// Chooses the date range from the period combos once the year is set. The quarter wins
        /// when both combos have a value. With an empty year, or both combos empty, the date fields
        /// keep their current values.
        /// </summary>
        private void CALLAZA_m_SetObdobie()
        {
            try
            {
                if (CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value != "" && (CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value != "" || CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value != ""))
                {
                    if (CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value != "")
                    {
                        CALLAZA_m_SetKvartalneObdobie();
                    }
                    else if (CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value != "")
                    {
                        CALLAZA_m_SetMesacneObdobie();
                    }
                }
            }
            catch (Exception callaza_a_clsException)
            {
                throw callaza_a_clsException;
            }
        }
        /// <summary>
        /// Sets the date range to the whole month from the year and month. For year 2024 and month
        /// 02 the month has 29 days, so the dates are built from 20240201 and 20240229. The month
        /// text is joined as it stands, so it is expected in two-digit form such as 02.
        /// </summary>
        private void CALLAZA_m_SetMesacneObdobie()
        {
            try
            {
                int callaza_l_iPocetDni;
                string callaza_l_sDatum;
                // DateTime.DaysInMonth accounts for leap years. A non-numeric year or month makes
                // int.Parse throw, and the exception is rethrown to the event handler.
                callaza_l_iPocetDni = DateTime.DaysInMonth(int.Parse(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value), int.Parse(CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value));

                callaza_l_sDatum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value + "01");
                CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value = callaza_l_sDatum;
                // The converted display values are also kept in fields for CALLAZA_p_DatumOd and
                // CALLAZA_p_DatumDo.
                callaza_i_sDatumOd = CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value;

                callaza_l_sDatum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value + callaza_l_iPocetDni.ToString());
                CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value = callaza_l_sDatum;
                callaza_i_sDatumDo = CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value;
            }
            catch (Exception callaza_a_clsException)
            {
                throw callaza_a_clsException;
            }
        }
        /// <summary>
        /// Sets the date range to the quarter: quarter q ends in month 3q and starts in month 3q-2.
        /// For quarter 3 of 2024 this gives 20240701 to 20240930. For quarter 4 it gives 20241001
        /// to 20241231.
        /// </summary>
        private void CALLAZA_m_SetKvartalneObdobie()
        {
            try
            {
                int callaza_l_iPocetDni;
                string callaza_l_sDatum;

                string callaza_l_sJednocifernyMesiac = "";
                int callaza_l_iKvartal = int.Parse(CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value);
                int callaza_l_iMesiac = callaza_l_iKvartal * 3;
                int callaza_l_iMesiacPredchadzajuci = callaza_l_iMesiac - 2;
                // A leading zero is needed for the one-digit months of quarters 1 to 3. Quarter 4
                // uses months 10 and 12, which already have two digits.
                if (callaza_l_iKvartal < 4)
                    callaza_l_sJednocifernyMesiac = "0";

                // Only the last month of the quarter needs its length, because the first month
                // starts on day 01.
                callaza_l_iPocetDni = DateTime.DaysInMonth(int.Parse(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value), callaza_l_iMesiac);

                callaza_l_sDatum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + callaza_l_sJednocifernyMesiac + callaza_l_iMesiacPredchadzajuci.ToString() + "01");
                CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value = callaza_l_sDatum;
                callaza_i_sDatumOd = CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value;

                callaza_l_sDatum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + callaza_l_sJednocifernyMesiac + callaza_l_iMesiac.ToString() + callaza_l_iPocetDni.ToString());
                CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value = callaza_l_sDatum;
                callaza_i_sDatumDo = CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value;
            }
            catch (Exception callaza_a_clsException)
            {
                throw callaza_a_clsException;
            }
        }
        /// <summary>
        /// Applies the period type, M for month or Q for quarter. It takes the current template's
        /// default period from the template list and fills an empty year from the template as well.
        /// </summary>
        private void CALLAZA_m_HandleCOB(bool callaza_a_bSablona)
        {
            string callaza_l_sVykaz = CALLAZA_p_Items["CALLAZA_COB"].CALLAZA_p_Value;
            string callaza_l_sPeriod = "";
            if (callaza_i_dtZoznamSablon.Rows.Count > 0)
            {
                // The template name is matched with a DataTable filter, and doubling the quotes
                // keeps any quote in the name inside the filter literal. If several rows match,
                // the last one decides the period.
                foreach (DataRow callaza_l_drSablona in callaza_i_dtZoznamSablon.Select("Popis='" + CALLAZA_m_SqlLiteral(callaza_i_sTemplateSVDPH) + "'"))
                {
                    if (callaza_l_sVykaz == "M")
                        callaza_l_sPeriod = callaza_l_drSablona["CALLAZA_CM"].ToString();
                    else if (callaza_l_sVykaz == "Q")
                        callaza_l_sPeriod = callaza_l_drSablona["CALLAZA_CS"].ToString();
                    // A year the user has already chosen is kept. Only an empty year takes the
                    // template default.
                    if (CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value == "")
                        CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value = callaza_l_drSablona["CALLAZA_CR"].ToString();
                }
            }
            // Only one of the month and quarter combos is active and required at a time. The other
            // one is cleared so that CALLAZA_m_SetObdobie does not pick the wrong period.
            if (callaza_l_sVykaz == "M")
            {
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value = string.Empty;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Mandatory = false;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = callaza_l_sPeriod;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = true;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Mandatory = true;
            }
            else if (callaza_l_sVykaz == "Q")
            {
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = string.Empty;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Mandatory = false;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value = callaza_l_sPeriod;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = true;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Mandatory = true;
            }
            // With a default period the dates are computed at once. Without one, both date fields
            // are cleared. When called from a template change, both period combos are also emptied
            // and disabled until a period type is picked.
            if (callaza_l_sPeriod != "")
            {
                CALLAZA_m_SetObdobie();
            }
            else
            {
                CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value = string.Empty;
                CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value = string.Empty;

                if (callaza_a_bSablona)
                {
                    CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value = string.Empty;
                    CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Mandatory = false;
                    CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = string.Empty;
                    CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Mandatory = false;
                }
            }
        }
        /// <summary>
        /// Applies the template chosen in CALLAZA_CSAB. A template whose currency differs from the
        /// local one needs a module permission. The CALLAZA_CDV, group and CALLAZA_HPCM items are
        /// then set by Stat and template name, and the template's period type is applied through
        /// CALLAZA_m_HandleCOB.
        /// </summary>
        private void CALLAZA_m_HandleCSAB()
        {
            bool callaza_l_bTest = true;
            try
            {
                callaza_i_sTemplateSVDPH = CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value;
                if (callaza_i_dtZoznamSablon.Rows.Count > 0)
                {
                    foreach (DataRow callaza_l_drSablona in callaza_i_dtZoznamSablon.Select("Popis='" + CALLAZA_m_SqlLiteral(callaza_i_sTemplateSVDPH) + "'"))
                    {
                        string callaza_l_sSablonaStatny = callaza_l_drSablona["Stat"].ToString();
                        // The module checked is DPH followed by the row's Stat value, for example
                        // DPHSK. If it is not permitted, the combo goes back to
                        // callaza_i_sSablonaOld and the period setup below is skipped.
                        if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency != callaza_l_drSablona["U_CALLAZA_MENA"].ToString() && !CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPH" + callaza_l_sSablonaStatny, false, true))
                        {
                            callaza_l_bTest = false;
                            CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = callaza_i_sSablonaOld;
                            callaza_i_sTemplateSVDPH = CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value;
                        }
                        else
                        {
                            // Templates whose name contains cz_ fix CALLAZA_CDV at 1 and lock it.
                            // All other templates let the user choose a value and require one.
                            if (callaza_i_sTemplateSVDPH.IndexOf("cz_") > -1)
                            {
                                CALLAZA_p_Items["CALLAZA_CDV"].CALLAZA_p_Value = "1";
                                CALLAZA_m_SwitchItemEnable("CALLAZA_CDV", false);
                                CALLAZA_p_Items["CALLAZA_CDV"].CALLAZA_p_Mandatory = false;
                            }
                            else
                            {
                                CALLAZA_m_SwitchItemEnable("CALLAZA_CDV", true);
                                CALLAZA_p_Items["CALLAZA_CDV"].CALLAZA_p_Mandatory = true;
                            }
                            // The group database and the hidden group flag come from the template
                            // row and are read later by CALLAZA_m_GetValuesSVDPH.
                            callaza_i_sDatabazaSKUP = callaza_l_drSablona["CALLAZA_SKDB"].ToString();
                            CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = callaza_l_drSablona["CALLAZA_SKDPH"].ToString();
                            if (callaza_l_sSablonaStatny == "SK")
                            {
                                // Among SK templates, only the newer ones offer the group option,
                                // and only when CLCEx is SK and the row names a group database.
                                // svdph2004sk_1 and svdph2009sk_1 also lock CALLAZA_HPCM.
                                if (CALLAZA_p_TemplateSVDPH == "svdph2004sk_1" || CALLAZA_p_TemplateSVDPH == "svdph2009sk_1")
                                {
                                    CALLAZA_m_SwitchItemEnable("CALLAZA_HSKDPH", false);
                                    CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                                    CALLAZA_p_Items["CALLAZA_HPCM"].CALLAZA_p_SboItem.Enabled = false;
                                }
                                else
                                {
                                    if (CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "SK" && callaza_i_sDatabazaSKUP != "")
                                    {
                                        CALLAZA_m_SwitchItemEnable("CALLAZA_HSKDPH", true);
                                        CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = true;
                                    }
                                    else
                                    {
                                        CALLAZA_m_SwitchItemEnable("CALLAZA_HSKDPH", false);
                                        CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                                    }
                                    CALLAZA_p_Items["CALLAZA_HPCM"].CALLAZA_p_SboItem.Enabled = true;
                                }
                            }
                            else
                            {
                                // Templates of any other Stat hide the group option. svdph2010cz_1
                                // also forces CALLAZA_HPCM to N and locks it.
                                if (CALLAZA_p_TemplateSVDPH == "svdph2010cz_1")
                                {
                                    CALLAZA_p_Items["CALLAZA_HPCM"].CALLAZA_p_ValueConverted = "N";
                                    CALLAZA_p_Items["CALLAZA_HPCM"].CALLAZA_p_SboItem.Enabled = false;
                                }
                                else
                                {
                                    CALLAZA_p_Items["CALLAZA_HPCM"].CALLAZA_p_SboItem.Enabled = true;
                                }
                                CALLAZA_m_SwitchItemEnable("CALLAZA_HSKDPH", false);
                                CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                            }
                        }
                    }
                }
                // The period type is applied only when the template was accepted. For a refused
                // template the period settings stay as they were.
                if (callaza_l_bTest && callaza_i_dtZoznamSablon.Rows.Count > 0)
                {
                    foreach (DataRow callaza_l_drSablona in callaza_i_dtZoznamSablon.Select("Popis='" + CALLAZA_m_SqlLiteral(callaza_i_sTemplateSVDPH) + "'"))
                    {
                        CALLAZA_p_Items["CALLAZA_COB"].CALLAZA_p_Value = callaza_l_drSablona["CALLAZA_COB"].ToString();
                        CALLAZA_m_HandleCOB(true);
                    }
                }
            }
            catch (Exception callaza_a_clsException)
            {
                callaza_l_bTest = false;
                throw callaza_a_clsException;
            }
        }
        /// <summary>
        /// Returns false and shows a message only for a monthly period with svdph2004sk_1 or
        /// svdph2009sk_1. Every other combination passes.
        /// </summary>
        private bool CALLAZA_m_TestUdajov()
        {
            bool callaza_l_bTest = false;
            if (callaza_i_sTemplateSVDPH == "svdph2004sk_1" || callaza_i_sTemplateSVDPH == "svdph2009sk_1")
            {
                if (CALLAZA_p_Items["CALLAZA_COB"].CALLAZA_p_Value == "M")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_TestUdajov_01");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    callaza_l_bTest = true;
                }
            }
            else
            {
                callaza_l_bTest = true;
            }
            return callaza_l_bTest;
        }
        /// <summary>
        /// Refills the CALLAZA_CDV list using query 4 filtered by the current template, then
        /// selects the first entry. It must therefore run after callaza_i_sTemplateSVDPH is set.
        /// </summary>
        private void CALLAZA_m_SetDruhVykazu()
        {
            try
            {
                CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CDV"].CALLAZA_p_SboComboBox, callaza_i_sSelectDruhVykazu.Replace("callaza_parameter1", CALLAZA_m_SqlLiteral(callaza_i_sTemplateSVDPH)), true);
                CALLAZA_p_Items["CALLAZA_CDV"].CALLAZA_p_SboComboBox.Select(0, BoSearchKey.psk_Index);
            }
            catch (Exception callaza_a_clsException)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SetDruhVykazu :: " + callaza_a_clsException.Message);
            }
        }
        /// <summary>
        /// Any value other than Y, including an empty one, counts as unchecked.
        /// </summary>
        private void CALLAZA_m_HandleHPCM(string callaza_a_sItemUID)
        {
            if (CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_Value == "Y")
                callaza_i_bPrepocetCM = true;
            else
                callaza_i_bPrepocetCM = false;
        }
        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted literal; for example, a'b
        /// becomes a''b, and null stays null. Both the SQL texts and the DataTable filters in this
        /// class use it.
        /// </summary>
        private static string CALLAZA_m_SqlLiteral(string callaza_a_sValue)
        {
            return callaza_a_sValue == null ? null : callaza_a_sValue.Replace("'", "''");
        }
        #endregion
    }
}
