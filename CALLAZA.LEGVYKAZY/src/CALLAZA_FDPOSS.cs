/*
 * Drives a report form that builds its data from one stored procedure and then opens a result form
 * for the chosen template. At load the template list is read once and the default template fills
 * the period and group settings; template, period type and period choices then keep the date boxes
 * in step. Pressing the generate button checks mandatory fields, makes sure exchange rates exist
 * for the period, reads the template row, and runs the procedure with actions 1, 21, 22, 23 and,
 * for "SK" templates, 24. Results go into DataTable fields that read-only properties expose to
 * code holding this instance. A run happens either on the UI thread, which opens the result form
 * itself, or on a background STA thread, which enables the open button when it ends.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Xml;

using SAPbouiCOM;
using SAPbobsCOM;

using System.Security.AccessControl;

using CALLAZA.Base;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;

using DataTable = System.Data.DataTable;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// The form instance is passed as the parent argument to CALLAZA_m_CreateForm, so the property
    /// getters below are how holders of that reference reach the generated tables, dates and
    /// template data. The shared fields are written by the event handlers and read by the
    /// generation code, so the order of user actions decides their content.
    /// </summary>
    public class CALLAZA_FDPOSS : CALLAZA_Form
    {
        #region VARIABLES

        /// <summary>
        /// Kept from the constructor and used for the application, the company connection and the
        /// business helper; every property and method below depends on it being set.
        /// </summary>
        private CALLAZA_AddOn                   callaza_i_clsAddOn;
        /// <summary>
        /// Holds the text of the last shown error; each check overwrites it before its message box,
        /// so it never accumulates across runs.
        /// </summary>
        private string                      callaza_i_sErrMsg = "";
        /// <summary>
        /// Filled once at form load by CALLAZA_m_ZistiCasovuZnacku and sent unchanged with every
        /// procedure call and the group check, as the ninth list item or the callaza_Znacka
        /// placeholder.
        /// </summary>
        private string                      callaza_i_sCasovaZnacka = "";
        /// <summary>
        /// Copied from the U_CALLAZA_MENA column of the template row each time a generation finds
        /// exactly one template row.
        /// </summary>
        private string                      callaza_i_sMenaSablony = "";
        /// <summary>
        /// Name of the selected template, set only by CALLAZA_m_HandleCSAB; it filters the template
        /// list on its Popis column and is sent to the procedure as the eighth argument.
        /// </summary>
        private string                      callaza_i_sTemplateOSS = "";
        /// <summary>
        /// Copied from U_CALLAZA_KRAJ of the template row when generation starts; only the value
        /// "SK" makes CALLAZA_m_GetValuesOSS run action 24.
        /// </summary>
        private string                      callaza_i_sStatSablony = "";
        /// <summary>
        /// Group database name from the CALLAZA_SKDB column of the template row; it is sent to the
        /// group check query and appended in parentheses to its blocked message.
        /// </summary>
        private string                      callaza_i_sDatabazaSKUP = "";
        /// <summary>
        /// Both dates hold the display-format values written by the period methods; they change
        /// only when those methods run, not when the date boxes are read.
        /// </summary>
        private string                      callaza_i_sDatumOd = "";
        private string                      callaza_i_sDatumDo = "";

        /// <summary>
        /// Result of action 1; it is not cleared before a new run and is replaced only when action
        /// 1 succeeds without blocked or currency rows.
        /// </summary>
        private DataTable                   callaza_i_dtResultOSS;
        /// <summary>
        /// Results of actions 21 to 24; the tables are cleared at the start of each main run, so a
        /// later failure leaves them empty rather than holding an older period.
        /// </summary>
        private DataTable                   callaza_i_dtResultOSS21;
        private DataTable                   callaza_i_dtResultOSS22;
        private DataTable                   callaza_i_dtResultOSS23;
        private DataTable                   callaza_i_dtResultOSS24;

        /// <summary>
        /// Incremented once per generation that finds a form type, before the run starts; it is
        /// combined with the user name as "number:user", for example "3:" plus the user name on the
        /// third run, to tag the procedure calls.
        /// </summary>
        private int                         callaza_i_iFormNumber;
        /// <summary>
        /// Type of the result form from U_CALLAZA_FORM; it stays empty until a generation finds a
        /// template row, and an empty value stops the generation before anything runs.
        /// </summary>
        private string                      callaza_i_sFormDPH = "";
        /// <summary>
        /// Result of the last CALLAZA_m_GetValuesOSS call; it is set to true at its start and
        /// cleared by any failed check, procedure error or exception, and the callers open or
        /// enable the result form only while it is true.
        /// </summary>
        private bool                        callaza_i_bReturn = true;
        /// <summary>
        /// Template list read once at load; both template handlers filter it by Popis and read the
        /// default period, year, period type and group settings from the matching rows.
        /// </summary>
        private DataTable callaza_i_dtZoznamSablon;

        /// <summary>
        /// SQL texts read from the XML source at construction; each contains placeholder words that
        /// are replaced by value before running, so a text must keep those words for its values to
        /// arrive.
        /// </summary>
        private string              callaza_i_sSelectSablonaUdaje                       = "";
        private string              callaza_i_sSelectNastavenia2                        = "";
        private string              callaza_i_sSelectZoznamSablon                       = "";
        private string callaza_i_sSelectExecSPOSS = "";
        private string callaza_i_sSelectZoznamPobociek = "";
        private string callaza_i_sSelectKurzy = "";
        /// <summary>
        /// Captured from the CALLAZA_HSKOSS item at the start of each data build; true adds the
        /// group check and sends the company database with action 1.
        /// </summary>
        private bool callaza_i_bSkupinovaDPH;
        /// <summary>
        /// Read from the CALLAZA_HG item when generation starts; true runs the data build on a
        /// separate thread.
        /// </summary>
        private bool callaza_i_bGenerovatVPozadi;

        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// The SQL texts are loaded here, before the form load event, because CALLAZA_m_LoadForm
        /// runs the template list and settings queries right away.
        /// </summary>
        public CALLAZA_FDPOSS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn                   = callaza_a_clsAddOn;
            // Must follow the assignment above, since CALLAZA_p_Bussiness reads the add-on field
            // and would fail on a null reference without it.
            CALLAZA_m_SettingFormSelects();
        }

        /// <summary>
        /// Each SQL text is taken from the file named by CALLAZA_p_SqlSourceFileName by its index
        /// (1, 3, 5, 6, 7 and 8); a changed index in the file changes which query each field holds.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            callaza_i_sSelectSablonaUdaje = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectNastavenia2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectZoznamSablon = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectExecSPOSS = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
            callaza_i_sSelectZoznamPobociek = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
            callaza_i_sSelectKurzy = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 8);
        }
        #endregion

        #region PROPERTIES
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Delegates to the add-on on every access, so no copy of the business helper is kept in
        /// this form.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Null until action 1 first succeeds; afterwards it keeps the last accepted table, even
        /// when a later section fails.
        /// </summary>
        public DataTable CALLAZA_p_ResultOSS
        {
            get { return callaza_i_dtResultOSS; }
        }

        public DataTable CALLAZA_p_ResultOSS21
        {
            get { return callaza_i_dtResultOSS21; }
        }
        
        public string CALLAZA_p_TemplateOSS
        {
            get { return callaza_i_sTemplateOSS; }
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

        public int CALLAZA_p_FormNumber
        {
            get { return callaza_i_iFormNumber; }
        }

        public string CALLAZA_p_MenaSablony
        {
            get { return callaza_i_sMenaSablony; }
        }

        public string CALLAZA_p_StatSablony
        {
            get { return callaza_i_sStatSablony; }
        }

        public string CALLAZA_p_DatabazaSKUP
        {
            get { return callaza_i_sDatabazaSKUP; }
        }


        public DataTable CALLAZA_p_ResultOSS22
        {
            get { return callaza_i_dtResultOSS22; }
        }

        public DataTable CALLAZA_p_ResultOSS23
        {
            get { return callaza_i_dtResultOSS23; }
        }

        public DataTable CALLAZA_p_ResultOSS24
        {
            get { return callaza_i_dtResultOSS24; }
        }
        #endregion

        #region EVENTS

        /// <summary>
        /// The form is prepared before the base handler runs, so any base logic sees the default
        /// template, year and period already set.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            
            base.CALLAZA_m_FormLoadEvent();
        }
        #endregion

        #region LOAD FORM

        private void CALLAZA_m_LoadForm()
        {
            CALLAZA_DataSupply callaza_l_ds_data = null;

            try
            {
                // Toolbar icons are turned off and update mode is set; month and quarter boxes
                // start disabled because only CALLAZA_m_HandleCOB enables the one matching the
                // period type.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                CALLAZA_p_SboForm.Mode = BoFormMode.fm_UPDATE_MODE;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = false;


                // The value obtained here is used by every later run of this form instance; it is
                // not fetched again on a new generation.
                CALLAZA_p_Bussiness.CALLAZA_m_ZistiCasovuZnacku(ref callaza_i_sCasovaZnacka);


                // Loaded before the default template is applied, because CALLAZA_m_HandleCSAB
                // filters this table.
                callaza_i_dtZoznamSablon = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectZoznamSablon);

                // The year box gets the first four characters of the current date string, so the
                // helper must return a value starting with the four-digit year, as its use for SQL
                // dates implies.
                CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value      = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false).Substring(0, 4);

                // The default template is applied only when the settings query returns exactly one
                // row with a non-empty name; zero or several rows leave the template box empty and
                // all period boxes disabled.
                callaza_l_ds_data = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia2);
                if (callaza_l_ds_data.CALLAZA_p_Rows.Count == 1)
                {
                    string callaza_lv_sSablona = callaza_l_ds_data.CALLAZA_p_Rows[0].CALLAZA_p_Columns["NazovSablony"].CALLAZA_p_Value;
                    if (callaza_lv_sSablona != "")
                    {
                        CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = callaza_lv_sSablona;
                    
                        CALLAZA_m_HandleCSAB();
                    }
                }

                // The branch label and combo are hidden after branches are enabled, so the branch
                // value sent to the procedure is whatever CALLAZA_CPOB holds.
                CALLAZA_p_Bussiness.CALLAZA_m_EnableBranches();

                CALLAZA_p_Items["CALLAZA_LPOB"].CALLAZA_p_SboItem.Visible = false;
                CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_SboItem.Visible = false;
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                // The data supply is released in every case, including when a step above throws.
                if (callaza_l_ds_data != null) callaza_l_ds_data.Dispose();
            }
        }

        /// <summary>
        /// Builds the report data. For a VAT group it first runs a check against the group
        /// database; then it runs the OSS_1 procedure with action 1 and, if that passes, actions
        /// 21, 22, 23 and, for Slovak templates only, 24. Any failure clears callaza_i_bReturn so
        /// the caller will not open the result form.
        /// </summary>
        private void CALLAZA_m_GetValuesOSS(string callaza_a_sDatumOdRRRRMMDD, string callaza_a_sDatumDoRRRRMMDD, string callaza_a_sZdanObdobie, string callaza_a_sMesiac, string callaza_a_sKvartal, string callaza_a_sRokRRRR, string callaza_a_sAktualizuj, string callaza_a_sTemplateOSS, string callaza_a_sStatSablony, string callaza_a_sPobocka)
        {
            // Cleared errors from an earlier run must not block this one, so the flag starts true
            // and the local error flag starts false.
            callaza_i_bReturn = true;
            bool callaza_lv_bErr = false;

            try
            {
                // The checkbox value is copied from CALLAZA_SKOSS by CALLAZA_m_HandleCSAB even
                // when the box is hidden, and only this value decides whether the group check
                // runs.
                callaza_i_bSkupinovaDPH = CALLAZA_p_Items["CALLAZA_HSKOSS"].CALLAZA_p_Value == "Y";
                if (callaza_i_bSkupinovaDPH)
                {
                    // The SQL text is a template whose placeholders are replaced by value; each
                    // value goes through CALLAZA_m_SqlText so embedded apostrophes are doubled
                    // inside SQL string literals.
                    string callaza_lv_sSql = callaza_i_sSelectExecSPOSS.Replace("callaza_DatabazaSKUP", CALLAZA_m_SqlText(callaza_i_sDatabazaSKUP));
                    callaza_lv_sSql = callaza_lv_sSql.Replace("callaza_DatumOd", CALLAZA_m_SqlText(callaza_a_sDatumOdRRRRMMDD));
                    callaza_lv_sSql = callaza_lv_sSql.Replace("callaza_DatumDo", CALLAZA_m_SqlText(callaza_a_sDatumDoRRRRMMDD));
                    callaza_lv_sSql = callaza_lv_sSql.Replace("callaza_ZdanObdobie", CALLAZA_m_SqlText(callaza_a_sZdanObdobie));
                    callaza_lv_sSql = callaza_lv_sSql.Replace("callaza_Mesiac", CALLAZA_m_SqlText(callaza_a_sMesiac));
                    callaza_lv_sSql = callaza_lv_sSql.Replace("callaza_Kvartal", CALLAZA_m_SqlText(callaza_a_sKvartal));
                    callaza_lv_sSql = callaza_lv_sSql.Replace("callaza_Rok", CALLAZA_m_SqlText(callaza_a_sRokRRRR));
                    callaza_lv_sSql = callaza_lv_sSql.Replace("callaza_Aktualizuj", CALLAZA_m_SqlText(callaza_a_sAktualizuj));
                    callaza_lv_sSql = callaza_lv_sSql.Replace("callaza_Sablona", CALLAZA_m_SqlText(callaza_a_sTemplateOSS));
                    callaza_lv_sSql = callaza_lv_sSql.Replace("callaza_Znacka", CALLAZA_m_SqlText(callaza_i_sCasovaZnacka));
                    // Same "number:user" tag as the tenth procedure argument, so the check and the
                    // main run carry one identifier.
                    callaza_lv_sSql = callaza_lv_sSql.Replace("callaza_FormNumber", CALLAZA_m_SqlText(callaza_i_iFormNumber.ToString() + ":" + CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName));
                    // The action is a fixed literal, so it does not go through CALLAZA_m_SqlText.
                    callaza_lv_sSql = callaza_lv_sSql.Replace("callaza_Akcia", "1");
                    callaza_lv_sSql = callaza_lv_sSql.Replace("callaza_Pobocka", CALLAZA_m_SqlText(callaza_a_sPobocka));

                    DataTable callaza_lv_dtDataTable = null;
                    // The check's first cell of the first row is a status: "0" means the other
                    // checks apply, any other value means its second cell is a message to show; an
                    // empty result passes the check.
                    CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_lv_sSql, ref callaza_lv_dtDataTable, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);
                    if (callaza_lv_dtDataTable.Rows.Count > 0)
                    {
                        if (callaza_lv_dtDataTable.Rows[0][0].ToString() == "0")
                        {
                            // Any row with VYPOCET_BLOKOVANY=1 blocks the run; the message shows
                            // the user code from the first such row and the group database in
                            // parentheses.
                            if (callaza_lv_dtDataTable.Columns.Contains("VYPOCET_BLOKOVANY") && callaza_lv_dtDataTable.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                            {
                                callaza_lv_bErr = true;
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesOSS_01");
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_lv_dtDataTable.Select("VYPOCET_BLOKOVANY=1")[0]["VYPOCET_BLOKOVANY_UserCode"].ToString() + " (" + callaza_i_sDatabazaSKUP + ")");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                                callaza_i_bReturn = false;
                            }

                            // Rows with a non-empty FCCurrency are checked only when the run is
                            // not blocked; they make the run fail with a list of the currencies.
                            if (!callaza_lv_bErr && callaza_lv_dtDataTable.Select("FCCurrency<>''").Length > 0)
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesOSS_02");
                                int callaza_lv_iPocet = 0;
                                foreach (DataRow callaza_lv_dr in callaza_lv_dtDataTable.Rows)
                                {
                                    // The counter is tested before appending, so at most ten rows
                                    // are listed; with twelve rows the message gets ten lines
                                    // followed by " ...".
                                    if (callaza_lv_iPocet == 10)
                                    {
                                        callaza_i_sErrMsg += "\n\r ...";
                                        break;
                                    }

                                    // Each line shows the currency and the Obdobie value, or, when
                                    // Obdobie is empty, the Datum value converted from SQL to
                                    // display format.
                                    callaza_i_sErrMsg += "\n\r" + callaza_lv_dr["FCCurrency"].ToString() + " " + ( callaza_lv_dr["Obdobie"].ToString() == "" ? CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_lv_dr["Datum"].ToString()) : callaza_lv_dr["Obdobie"].ToString() );
                                    callaza_lv_iPocet++;
                                }

                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);
                                callaza_i_bReturn = false;
                            }
                        }
                        else
                        {
                            // A non-zero status fails the run and shows the check's own text, so
                            // nothing of the main procedure runs.
                            callaza_i_bReturn = false;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lv_dtDataTable.Rows[0][1].ToString(), 1);
                        }
                    }
                }


                // The main procedure runs when no group check was needed or the check passed; a
                // blocked or failed check leaves the flag false and skips everything below.
                if (callaza_i_bReturn)
                {
                    // These ten values are the shared first arguments of every action; each action
                    // clones this list and appends action code, company database, branch and an
                    // empty last value, fourteen arguments in all.
                    ArrayList callaza_lv_al = new ArrayList();
                    callaza_lv_al.Add(callaza_a_sDatumOdRRRRMMDD);
                    callaza_lv_al.Add(callaza_a_sDatumDoRRRRMMDD);
                    callaza_lv_al.Add(callaza_a_sZdanObdobie);
                    callaza_lv_al.Add(callaza_a_sMesiac);
                    callaza_lv_al.Add(callaza_a_sKvartal);
                    callaza_lv_al.Add(callaza_a_sRokRRRR);
                    callaza_lv_al.Add(callaza_a_sAktualizuj);
                    callaza_lv_al.Add(callaza_a_sTemplateOSS);
                    callaza_lv_al.Add(callaza_i_sCasovaZnacka);
                    callaza_lv_al.Add(callaza_i_iFormNumber.ToString() + ":" + CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);


                    ArrayList callaza_lv_alTemp = new ArrayList();
                    callaza_lv_alTemp = (ArrayList)callaza_lv_al.Clone();
                    callaza_lv_alTemp.Add("1");
                    // Only action 1 receives the company database, and only for group VAT; actions
                    // 21 to 24 get an empty string in that position.
                    callaza_lv_alTemp.Add(callaza_i_bSkupinovaDPH ? CALLAZA_p_SboCompany.CompanyDB : "");
                    callaza_lv_alTemp.Add(callaza_a_sPobocka);
                    callaza_lv_alTemp.Add("");


                    // The parameter is reused as the procedure suffix, giving "sp_" + namespace
                    // prefix + add-on code + "_OSS_1"; the template name was already put in the
                    // list above, so the procedure still receives it.
                    callaza_a_sTemplateOSS = "OSS_1";

                    // The section tables are emptied but kept, so their properties return empty
                    // tables, not null, after a failed run.
                    if (callaza_i_dtResultOSS21 != null) callaza_i_dtResultOSS21.Clear();
                    if (callaza_i_dtResultOSS22 != null) callaza_i_dtResultOSS22.Clear();
                    if (callaza_i_dtResultOSS23 != null) callaza_i_dtResultOSS23.Clear();
                    if (callaza_i_dtResultOSS24 != null) callaza_i_dtResultOSS24.Clear();

                    CALLAZA_ResultSP callaza_lv_oResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateOSS, callaza_lv_alTemp, false);
                    if (!callaza_lv_oResultSP.CALLAZA_p_IsError)
                    {
                        // The blocked check repeats on the main result; the company database is
                        // appended to the message only for group VAT, because only then does the
                        // procedure receive it.
                        if (callaza_lv_oResultSP.CALLAZA_p_ResultTable.Columns.Contains("VYPOCET_BLOKOVANY") && callaza_lv_oResultSP.CALLAZA_p_ResultTable.Rows.Count > 0 && callaza_lv_oResultSP.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                        {
                            callaza_lv_bErr = true;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesOSS_01");
                            callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_lv_oResultSP.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1")[0]["VYPOCET_BLOKOVANY_UserCode"].ToString() + (callaza_i_bSkupinovaDPH ? " (" + CALLAZA_p_SboCompany.CompanyDB + ")" : ""));
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                            callaza_i_bReturn = false;
                        }

                        if (!callaza_lv_bErr)
                        {
                            // A currency row in the main result fails the run the same way as in
                            // the group check, with at most ten listed rows.
                            if (callaza_lv_oResultSP.CALLAZA_p_ResultTable.Rows.Count > 0 && callaza_lv_oResultSP.CALLAZA_p_ResultTable.Select("FCCurrency<>''").Length > 0)
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesOSS_02");
                                int callaza_lv_iPocet = 0;
                                foreach (DataRow callaza_lv_dr in callaza_lv_oResultSP.CALLAZA_p_ResultTable.Rows)
                                {
                                    if (callaza_lv_iPocet == 10)
                                    {
                                        callaza_i_sErrMsg += "\n\r ...";
                                        break;
                                    }

                                    callaza_i_sErrMsg += "\n\r" + callaza_lv_dr["FCCurrency"].ToString() + " " + (callaza_lv_dr["Obdobie"].ToString() == "" ? CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_lv_dr["Datum"].ToString()) : callaza_lv_dr["Obdobie"].ToString());
                                    callaza_lv_iPocet++;
                                }

                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);
                                callaza_i_bReturn = false;
                            }
                            else
                            {
                                // The action 1 table is stored before actions 21 to 24 run, so a
                                // later failure leaves it filled while the success flag reports
                                // the failure.
                                callaza_i_dtResultOSS = callaza_lv_oResultSP.CALLAZA_p_ResultTable;


                                // Clearing the old list does not touch the base list, because each
                                // action works on its own clone.
                                callaza_lv_alTemp.Clear();
                                callaza_lv_alTemp = (ArrayList)callaza_lv_al.Clone();
                                callaza_lv_alTemp.Add("21");
                                callaza_lv_alTemp.Add("");
                                callaza_lv_alTemp.Add(callaza_a_sPobocka);
                                callaza_lv_alTemp.Add("");

                                // Each section action runs only if the previous one succeeded; the
                                // first procedure error shows its description and stops the chain.
                                callaza_lv_oResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateOSS, callaza_lv_alTemp, false);
                                if (!callaza_lv_oResultSP.CALLAZA_p_IsError)
                                {
                                    callaza_i_dtResultOSS21 = callaza_lv_oResultSP.CALLAZA_p_ResultTable;


                                    callaza_lv_alTemp.Clear();
                                    callaza_lv_alTemp = (ArrayList)callaza_lv_al.Clone();
                                    callaza_lv_alTemp.Add("22");
                                    callaza_lv_alTemp.Add("");
                                    callaza_lv_alTemp.Add(callaza_a_sPobocka);
                                    callaza_lv_alTemp.Add("");

                                    callaza_lv_oResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateOSS, callaza_lv_alTemp, false);
                                    if (!callaza_lv_oResultSP.CALLAZA_p_IsError)
                                    {
                                        // Action 22 result; action 23 runs only after this call
                                        // succeeded.
                                        callaza_i_dtResultOSS22 = callaza_lv_oResultSP.CALLAZA_p_ResultTable;


                                        callaza_lv_alTemp.Clear();
                                        callaza_lv_alTemp = (ArrayList)callaza_lv_al.Clone();
                                        callaza_lv_alTemp.Add("23");
                                        callaza_lv_alTemp.Add("");
                                        callaza_lv_alTemp.Add(callaza_a_sPobocka);
                                        callaza_lv_alTemp.Add("");

                                        callaza_lv_oResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateOSS, callaza_lv_alTemp, false);
                                        if (!callaza_lv_oResultSP.CALLAZA_p_IsError)
                                        {
                                            // Action 23 result; with a non-SK template this is the
                                            // last action and the run succeeds here.
                                            callaza_i_dtResultOSS23 = callaza_lv_oResultSP.CALLAZA_p_ResultTable;

                                            // Section 24 exists only for Slovak templates; for
                                            // other countries callaza_i_dtResultOSS24 keeps its
                                            // cleared content.
                                            if (callaza_a_sStatSablony == "SK")
                                            {
                                                callaza_lv_alTemp.Clear();
                                                callaza_lv_alTemp = (ArrayList)callaza_lv_al.Clone();
                                                callaza_lv_alTemp.Add("24");
                                                callaza_lv_alTemp.Add("");
                                                callaza_lv_alTemp.Add(callaza_a_sPobocka);
                                                callaza_lv_alTemp.Add("");

                                                callaza_lv_oResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateOSS, callaza_lv_alTemp, false);
                                                if (!callaza_lv_oResultSP.CALLAZA_p_IsError)
                                                {
                                                    callaza_i_dtResultOSS24 = callaza_lv_oResultSP.CALLAZA_p_ResultTable;
                                                }
                                                else
                                                {
                                                    callaza_i_bReturn = false;
                                                    // Only a failure in action 24 empties the main
                                                    // result; earlier failures leave it filled but clear
                                                    // callaza_i_bReturn.
                                                    callaza_i_dtResultOSS.Clear();
                                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lv_oResultSP.CALLAZA_p_ErrorDescription, 1);
                                                }
                                            }
                                                   
                                        }
                                        else
                                        {
                                            callaza_i_bReturn = false;
                                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lv_oResultSP.CALLAZA_p_ErrorDescription, 1);
                                        }
                                    }
                                    else
                                    {
                                        callaza_i_bReturn = false;
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lv_oResultSP.CALLAZA_p_ErrorDescription, 1);
                                    }
                                }
                                else
                                {
                                    callaza_i_bReturn = false;
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lv_oResultSP.CALLAZA_p_ErrorDescription, 1);
                                }
                            }
                        }
                    }
                    else
                    {
                        // A failed action 1 call shows the procedure's error and leaves all result
                        // tables as they were after the clearing above.
                        callaza_i_bReturn = false;
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lv_oResultSP.CALLAZA_p_ErrorDescription, 1);
                    }
                }
            }
            catch (Exception err)
            {
                // Any exception fails the run and is rethrown with the form and method name
                // prefixed to its message.
                callaza_i_bReturn = false;
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesOSS :: " + err.Message);
            }
        }

        /// <summary>
        /// Doubles every apostrophe so a value fits inside a quoted SQL literal, for example "a'b"
        /// becomes "a''b"; null becomes an empty string.
        /// </summary>
        private string CALLAZA_m_SqlText(string callaza_a_sValue)
        {
            return callaza_a_sValue == null ? "" : callaza_a_sValue.Replace("'", "''");
        }

        #endregion

        #region EVENTS
        /// <summary>
        /// Reacts only when the selection really changed; a period type change passes false, so an
        /// empty default period keeps the chosen box enabled for input.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemChanged)
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_COB":
                        CALLAZA_m_HandleCOB(false);
                        break;

                    case "CALLAZA_CM":
                    case "CALLAZA_CS":
                    case "CALLAZA_CR":
                        // Any change of month, quarter or year recomputes both date boxes.
                        CALLAZA_m_SetObdobie();
                        break;

                    case "CALLAZA_CSAB":
                        CALLAZA_m_HandleCSAB();
                        break;
                }
            }

            // The base handler always runs afterwards and is the one that sets BubbleEvent.
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BGZ":

                    // Generation runs only after exchange rates are ensured or the user chooses to
                    // continue without them; with a mandatory field empty it shows the message.
                    string callaza_lv_sMandatory;
                    // The rate check is reached only when all mandatory fields are filled; a false
                    // result from it stops the generation.
                    if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_lv_sMandatory) && !CALLAZA_m_Kurzy())
                        break;

                    // The template field is passed, which CALLAZA_m_GenerujZostavu relies on for
                    // its query.
                    CALLAZA_m_GenerujZostavu(callaza_i_sTemplateOSS);
                    break;

                case "CALLAZA_BO":
                    // Reopens the result form of the last generation without running the procedure
                    // again.
                    CALLAZA_m_OpenForm();
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region BUTTON
        /// <summary>
        /// Needs all mandatory fields and exactly one template row; no rows or several rows show
        /// message _01, and an empty form type ends silently. In the foreground the data build runs
        /// here and the result form opens on success; in the background this method returns right
        /// after starting the thread.
        /// </summary>
        private void CALLAZA_m_GenerujZostavu(string callaza_a_sTemplateOSS)
        {
            CALLAZA_DataSupply callaza_l_ds_data = null;
            try
            {
                string callaza_lv_sErrMsg = "";
                if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_lv_sErrMsg))
                {
                    // The query uses the field callaza_i_sTemplateOSS, not the parameter, which
                    // holds the same value only because the caller passes that field.
                    string callaza_lv_sSql = callaza_i_sSelectSablonaUdaje.Replace("callaza_parameter1", CALLAZA_m_SqlText(callaza_i_sTemplateOSS));
                    callaza_l_ds_data = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_lv_sSql);
                    callaza_i_sFormDPH = "";

                    if (callaza_l_ds_data.CALLAZA_p_Rows.Count == 1)
                    {
                        // Form type and currency are read from the single template row and kept
                        // for the result form and the open button.
                        callaza_i_sFormDPH = callaza_l_ds_data.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_FORM"].CALLAZA_p_Value.ToString();
                        callaza_i_sMenaSablony = callaza_l_ds_data.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_MENA"].CALLAZA_p_Value.ToString();

                        if (callaza_i_sFormDPH != "")
                        {
                            // Incremented only after a form type is found, so runs that stop
                            // earlier do not use up a number.
                            callaza_i_iFormNumber++;

                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Success);

                            callaza_i_sStatSablony = callaza_l_ds_data.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_KRAJ"].CALLAZA_p_Value.ToString();

                            // Read here and copied in CALLAZA_m_GenerujOSS before its finally
                            // resets the field to false.
                            callaza_i_bGenerovatVPozadi = CALLAZA_p_Items["CALLAZA_HG"].CALLAZA_p_Value == "Y";
                            // In the background the status text is cleared by the finally below
                            // right after the thread starts, while the run itself continues.
                            if (callaza_i_bGenerovatVPozadi)
                            {
                                CALLAZA_m_GenerujOSS0();
                            }
                            else
                            {

                                // The open button is disabled in the foreground only by this line;
                                // CALLAZA_m_GenerujOSS enables it only for background runs.
                                CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;


                                CALLAZA_m_GenerujOSS();

                                // The result form opens only if action 1 produced a table and
                                // every later step succeeded.
                                if ((callaza_i_dtResultOSS != null) && callaza_i_bReturn)
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_i_sFormDPH, this);
                                }
                            }
                        }
                        
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_01"), 1);
                    }
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lv_sErrMsg, 1);
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (callaza_l_ds_data != null) callaza_l_ds_data.Dispose();

                // Runs after both paths, including when the data build threw, so no progress text
                // stays on the status bar.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short);
            }
        }

        /// <summary>
        /// Opens the form of the last generated template; callaza_i_sFormDPH stays empty until a
        /// generation has found a template.
        /// </summary>
        private void CALLAZA_m_OpenForm()
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_i_sFormDPH, this);
            }
            catch (Exception err)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + err.Message);
            }
        }
        #endregion

        #region GENERUJ OSS

        /// <summary>
        /// Starts CALLAZA_m_GenerujOSS on a new thread without waiting for it; the apartment state
        /// must be set before Start, as .NET allows it only then.
        /// </summary>
        private void CALLAZA_m_GenerujOSS0()
        {
            try
            {
                System.Threading.Thread callaza_l_thrd;
                callaza_l_thrd = new System.Threading.Thread(CALLAZA_m_GenerujOSS);
                callaza_l_thrd.SetApartmentState(System.Threading.ApartmentState.STA);
                callaza_l_thrd.Start();
            }
            catch (Exception err)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GenerujOSS0 :: " + err.Message);
            }
        }

        /// <summary>
        /// Reads the dates as converted values with dashes removed and passes every selection box,
        /// the current template and its country to CALLAZA_m_GetValuesOSS, then handles the result
        /// for both modes.
        /// </summary>
        private void CALLAZA_m_GenerujOSS()
        {
            // The flag is copied first because the finally below resets the field, and the copy
            // decides the background-only steps.
            bool callaza_l_bGenV = callaza_i_bGenerovatVPozadi;

            try
            {
                if (callaza_l_bGenV)
                {
                    // Both buttons are disabled during a background run, so no second generation
                    // or early open can start while the thread works.
                    CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items["CALLAZA_BGZ"].CALLAZA_p_SboItem.Enabled = false;
                }


                CALLAZA_m_GetValuesOSS(CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_ValueConverted.Replace("-", ""), CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_ValueConverted.Replace("-", ""),
                                         CALLAZA_p_Items["CALLAZA_COB"].CALLAZA_p_Value, CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value, CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value, CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value, CALLAZA_p_Items["CALLAZA_HAKT"].CALLAZA_p_Value,
                                         callaza_i_sTemplateOSS, callaza_i_sStatSablony, CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_Value);


                // A background run shows a message and enables the open button on success; in the
                // foreground the caller opens the form instead.
                if (callaza_l_bGenV && callaza_i_bReturn)
                {
                    CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GenerujOSS_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                }
            }
            catch (Exception err)
            {
                // An "Invalid Form" error in a background run is passed with the form to
                // CALLAZA_m_FormNull instead of being shown; every other error is shown as a
                // message.
                if (err.Message.IndexOf("Invalid Form") >= 0 && callaza_l_bGenV)
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_FormNull(CALLAZA_p_SboForm);
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_GenerujOSS: " + err.Message, 1);
                }
            }
            finally
            {
                // Reset so the next generation reads the checkbox again rather than inheriting
                // this run's mode.
                callaza_i_bGenerovatVPozadi = false;
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short);

                // Re-enabled in every case, including failure, so the user can retry; a form
                // closed during a background run has no button left.
                try
                {
                    CALLAZA_p_Items["CALLAZA_BGZ"].CALLAZA_p_SboItem.Enabled = true;
                }
                catch (Exception)
                {
                    // In a background run a failure to reach the button is ignored; in the
                    // foreground it is rethrown.
                    if (!callaza_l_bGenV)
                        throw;
                }
            }
        }
        #endregion

        #region OBDOBIE
        /// <summary>
        /// Needs a year; when both quarter and month are set the quarter wins, and with neither set
        /// the date boxes are left as they are.
        /// </summary>
        private void CALLAZA_m_SetObdobie()
        {
            try
            {
                if (CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value != "")
                {
                    if ((CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value != "") || (CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value != ""))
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
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Sets the range from day 01 to the last day of the chosen month, for example 29 for month
        /// 02 of a leap year; the year and month text are concatenated as they stand, so the month
        /// must be two digits to form a YYYYMMDD string.
        /// </summary>
        private void CALLAZA_m_SetMesacneObdobie()
        {
            try
            {
                string callaza_lv_sDatum;

                // Both values are parsed as integers here, so a non-numeric year or month throws
                // before any box changes.
                int callaza_lv_iDaysInTheMonth = DateTime.DaysInMonth(Int32.Parse(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value), Int32.Parse(CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value));

                callaza_lv_sDatum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value + "01");
                CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value = callaza_lv_sDatum;
                callaza_i_sDatumOd = CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value;

                callaza_lv_sDatum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value + callaza_lv_iDaysInTheMonth.ToString());
                CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value = callaza_lv_sDatum;
                callaza_i_sDatumDo = CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value;
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Quarter q covers months 3q-2 to 3q, for example quarter 2 gives months 4 to 6 and ends
        /// on day 30; the last day comes from DateTime.DaysInMonth for the end month.
        /// </summary>
        private void CALLAZA_m_SetKvartalneObdobie()
        {
            try
            {
                string callaza_lv_sDatum;
                string callaza_lv_sZacZero = "";

                int callaza_lv_iKvartal = Int32.Parse(CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value);
                int callaza_lv_iMesiacDo = callaza_lv_iKvartal * 3;
                int callaza_lv_iMesiacOd = callaza_lv_iMesiacDo - 2;

                // Padding applies below quarter 4 only, since quarter 4 gives months 10 to 12,
                // which already have two digits; quarter 3 gives "07" and "09".
                if (callaza_lv_iKvartal < 4) callaza_lv_sZacZero = "0";
                
                int callaza_lv_iDaysInTheMonth = DateTime.DaysInMonth(Int32.Parse(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value), callaza_lv_iMesiacDo);
                callaza_lv_sDatum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + callaza_lv_sZacZero + callaza_lv_iMesiacOd.ToString() + "01");
                CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value = callaza_lv_sDatum;
                callaza_i_sDatumOd = CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value;

                callaza_lv_sDatum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + callaza_lv_sZacZero + callaza_lv_iMesiacDo.ToString() + callaza_lv_iDaysInTheMonth.ToString());
                CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value = callaza_lv_sDatum;
                callaza_i_sDatumDo = CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value;
            }
            catch (Exception err)
            {
                throw err;
            }
        }
        #endregion

        #region TYPE CHANGE
        /// <summary>
        /// Switches between monthly and quarterly selection. The default period and year come from
        /// the current template's row, and the year is used only when the year box is empty. With
        /// callaza_a_bSablona true, an empty default also disables both period boxes.
        /// </summary>
        private void CALLAZA_m_HandleCOB(bool callaza_a_bSablona)
        {
            // The period type must be "M" or "Q" for the boxes to change; any other value only
            // clears the dates when no default period is found.
            string callaza_lv_sValue = CALLAZA_p_Items["CALLAZA_COB"].CALLAZA_p_Value;
            string callaza_lv_sPeriod = "";

            if (callaza_i_dtZoznamSablon.Rows.Count > 0)
            {
                // Each row whose Popis equals the template supplies the default period and, if the
                // year box is empty, the year; with several matching rows the last one wins.
                foreach (DataRow callaza_lv_dr in callaza_i_dtZoznamSablon.Select("Popis='" + callaza_i_sTemplateOSS + "'"))
                {
                    if (callaza_lv_sValue == "M")
                    {
                        callaza_lv_sPeriod = callaza_lv_dr["CALLAZA_CM"].ToString();
                    }
                    else if (callaza_lv_sValue == "Q")
                    {
                        callaza_lv_sPeriod = callaza_lv_dr["CALLAZA_CS"].ToString();
                    }

                    if (CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value == "")
                    {
                        CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value = callaza_lv_dr["CALLAZA_CR"].ToString();
                    }
                }
            }

            // The chosen period box gets the default, becomes enabled and mandatory, while the
            // other box is cleared, disabled and no longer mandatory, so the mandatory test checks
            // only the active box.
            if (callaza_lv_sValue == "M")
            {
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value = string.Empty;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Mandatory = false;

                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = callaza_lv_sPeriod;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = true;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Mandatory = true;
            }
            else if (callaza_lv_sValue == "Q")
            {
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = string.Empty;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Mandatory = false;

                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value = callaza_lv_sPeriod;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = true;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Mandatory = true;
            }


            // With a default period the dates are computed right away and the reset below is
            // skipped.
            if (callaza_lv_sPeriod != "")
            {
                CALLAZA_m_SetObdobie();
                return;
            }
            

            //reset
            CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value = string.Empty;
            CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value = string.Empty;

            // Only a template change, which passes true, also clears and disables both period
            // boxes, leaving the user to choose a period type.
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
        #endregion

        #region TEMPLATE CHANGE
        /// <summary>
        /// Sets the template and, from each matching template row, the group database and group
        /// flag, then the period type and its defaults; errors are shown in a message instead of
        /// being rethrown.
        /// </summary>
        private void CALLAZA_m_HandleCSAB()
        {
            try
            {
                callaza_i_sTemplateOSS = CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value;

                if (callaza_i_dtZoznamSablon.Rows.Count > 0)
                {
                    foreach (DataRow callaza_lv_dr in callaza_i_dtZoznamSablon.Select("Popis='" + callaza_i_sTemplateOSS + "'"))
                    {
                        string callaza_lv_sStat = callaza_lv_dr["Stat"].ToString();
                        callaza_i_sDatabazaSKUP = callaza_lv_dr["CALLAZA_SKDB"].ToString();

                        // The flag is copied even when the checkbox is hidden below, so its value
                        // still reaches CALLAZA_m_GetValuesOSS.
                        CALLAZA_p_Items["CALLAZA_HSKOSS"].CALLAZA_p_Value = callaza_lv_dr["CALLAZA_SKOSS"].ToString();
                        if (callaza_lv_sStat == "SK")
                        {
                            // The group option is shown and enabled only for an SK template, when
                            // the add-on's CALLAZA_p_CLCEx is "SK" and a group database is set;
                            // all other cases hide and disable it.
                            if (CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "SK" && callaza_i_sDatabazaSKUP != "")
                            {
                                CALLAZA_m_SwitchItemEnable("CALLAZA_HSKOSS", true);
                                CALLAZA_p_Items["CALLAZA_HSKOSS"].CALLAZA_p_SboItem.Visible = true;
                            }
                            else
                            {
                                CALLAZA_m_SwitchItemEnable("CALLAZA_HSKOSS", false);
                                CALLAZA_p_Items["CALLAZA_HSKOSS"].CALLAZA_p_SboItem.Visible = false;
                            }
                        }
                        else
                        {
                            CALLAZA_m_SwitchItemEnable("CALLAZA_HSKOSS", false);
                            CALLAZA_p_Items["CALLAZA_HSKOSS"].CALLAZA_p_SboItem.Visible = false;
                        }
                    }
                }
                

                // Runs after the group settings because CALLAZA_m_HandleCOB resets the period
                // fields from the same template row.
                if (callaza_i_dtZoznamSablon.Rows.Count > 0)
                {
                    foreach (DataRow callaza_lv_dr in callaza_i_dtZoznamSablon.Select("Popis='" + callaza_i_sTemplateOSS + "'"))
                    {
                        // The period type is set from the template row before CALLAZA_m_HandleCOB
                        // reads it from the box.
                        CALLAZA_p_Items["CALLAZA_COB"].CALLAZA_p_Value = callaza_lv_dr["CALLAZA_COB"].ToString();
                        CALLAZA_m_HandleCOB(true);
                    }
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_HandleCSAB: " + ex.Message, 1);
            }
        }
        #endregion

        #region KURZY
        /// <summary>
        /// Returns true when generation may go on: when the user accepts continuing without rates,
        /// when the rate query does not return "0", when the feed has no day on or after the period
        /// end, or when the rates were stored. It returns false when the user declines or the store
        /// procedure fails.
        /// </summary>
        private bool CALLAZA_m_Kurzy()
        {
            bool callaza_lv_bKurzy = false;
            string callaza_lv_sMonth = "";

            // Each quarter value "1" to "4" maps to its own fixed code, used as the period value
            // for the rate query and the store procedure; any other quarter value leaves it empty,
            // and a monthly period uses the month box as it stands.
            if (CALLAZA_p_Items["CALLAZA_COB"].CALLAZA_p_Value == "Q")
            {
                switch (CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value)
                {
                    case "1":
                        callaza_lv_sMonth = "AA";
                        break;

                    case "2":
                        callaza_lv_sMonth = "BB";
                        break;

                    case "3":
                        callaza_lv_sMonth = "CC";
                        break;

                    case "4":
                        callaza_lv_sMonth = "DD";
                        break;
                }
            }
            else
            {
                callaza_lv_sMonth = CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value;
            }

            string callaza_lv_sYear = CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value;
            // The period end date, with dashes removed, is the lower bound for the feed days that
            // are used.
            string callaza_lv_sDatumOD = CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_ValueConverted.Replace("-","");
            string callaza_lv_sDatum = "";

            // A period ending after the current date cannot have its rates yet, so the user is
            // asked instead of downloading; only the first button (1) continues.
            DateTime callaza_lv_dtMaxDatum = base.CALLAZA_m_ParseDateTime(CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(true));

            if (callaza_lv_dtMaxDatum < CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToDateTime(CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value))
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_Kurzy_01");

                if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                {
                    callaza_lv_bKurzy = true;
                }
            }
            else
            {
                // The query gets the period code and year; only a first value of "0" leads to
                // downloading and storing rates.
                string callaza_lv_sSql = callaza_i_sSelectKurzy.Replace("callaza_Obdobie", CALLAZA_m_SqlText(callaza_lv_sMonth));
                callaza_lv_sSql = callaza_lv_sSql.Replace("callaza_Rok", CALLAZA_m_SqlText(callaza_lv_sYear));

                if (CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_lv_sSql) == "0")
                {
                    bool callaza_lv_bOk = false;
                    string callaza_lv_sFXRates = "";
                    string callaza_lv_sXml = "", callaza_lv_sCurrency = "", callaza_lv_sRate = "";

                    // The feed is loaded at the time of the check, so a network or parse failure
                    // throws from here to the press handler.
                    XmlDocument xmlDoc = new XmlDocument();
                    // The server that publishes the ECB rates: the setting CALLAZA_ECB_SERVER, by default this machine.
                    xmlDoc.Load((Environment.GetEnvironmentVariable("CALLAZA_ECB_SERVER") ?? "http://localhost:8180/") + "stats/eurofxref/eurofxref-hist-90d.xml");

                    // Every child of the first Cube element is one day; each day whose time is on
                    // or after the end date rebuilds the rate fragment, so the last such day in
                    // document order is kept. With three matching days, the rates of the one
                    // listed last are used.
                    foreach (XmlNode node in xmlDoc.GetElementsByTagName("Cube")[0].ChildNodes)
                    {
                        foreach (XmlAttribute attrs in node.Attributes)
                        {
                            string callaza_lv_sName = attrs.Name;
                            string callaza_lv_sValue = attrs.Value;


                            // The date without dashes is compared as an integer, which orders
                            // YYYYMMDD values the same way as dates.
                            if (callaza_lv_sName == "time" && (Int32.Parse(callaza_lv_sValue.Replace("-", "")) >= Int32.Parse(callaza_lv_sDatumOD)))
                            {
                                callaza_lv_sDatum = callaza_lv_sValue.Replace("-", "");
                                callaza_lv_sFXRates = "<root>";

                                callaza_lv_sXml = node.InnerXml;

                                XmlDocument xd1 = new XmlDocument();

                                // The day's inner XML is wrapped in a root element so that its
                                // rate entries can be parsed as one document.
                                xd1.LoadXml("<root>" + callaza_lv_sXml + "</root>");

                                foreach (XmlNode node1 in xd1.GetElementsByTagName("root")[0].ChildNodes)
                                {
                                    callaza_lv_sCurrency = "";
                                    callaza_lv_sRate = "";

                                    foreach (XmlAttribute attrs1 in node1.Attributes)
                                    {
                                        if (attrs1.Name == "currency")
                                        {
                                            callaza_lv_sCurrency = attrs1.Value;
                                        }
                                        else if (attrs1.Name == "rate")
                                        {
                                            callaza_lv_sRate = attrs1.Value;
                                        }
                                    }

                                    // Each entry is rewritten with only its currency and rate
                                    // attributes; a missing attribute gives an empty string,
                                    // because both are reset for every entry.
                                    callaza_lv_sFXRates += "<Cube currency=\"" + callaza_lv_sCurrency + "\" rate=\"" + callaza_lv_sRate + "\"/>";
                                }

                                callaza_lv_sFXRates += "</root>";
                                callaza_lv_bOk = true;
                            }
                        }
                    }


                    // Without a matching day nothing is stored and generation is still allowed.
                    if (callaza_lv_bOk)
                    {
                        // The store procedure gets the chosen day as YYYYMMDD, the rate XML, the
                        // period code and the year, in that order.
                        ArrayList callaza_lv_alTemp = new ArrayList();
                        callaza_lv_alTemp.Add(callaza_lv_sDatum);
                        callaza_lv_alTemp.Add(callaza_lv_sFXRates);
                        callaza_lv_alTemp.Add(callaza_lv_sMonth);
                        callaza_lv_alTemp.Add(callaza_lv_sYear);


                        CALLAZA_ResultSP callaza_lv_oResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_KurzyOSS", callaza_lv_alTemp, false);
                        // A failed store shows its error and returns false, which stops the
                        // generation in the press handler.
                        if (callaza_lv_oResultSP.CALLAZA_p_IsError)
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lv_oResultSP.CALLAZA_p_ErrorDescription, 1);
                        }
                        else
                        {
                            callaza_lv_bKurzy = true;
                        }
                    }
                    else
                    {
                        callaza_lv_bKurzy = true;
                    }
                }
                else
                {
                    callaza_lv_bKurzy = true;
                }
            }

            return callaza_lv_bKurzy;
        }
        #endregion
    }
}
