/*
 * Collects the settings for a report run on an SAP Business One form (template, monthly or
 * quarterly period, year, date range, report kind, optional branch and two flags) and runs stored
 * procedures whose result tables are kept in fields and exposed through read-only properties.
 * Control flows from combo and button events: choosing a template (CALLAZA_m_HandleCSAB) fixes the
 * period type, defaults and which items are shown. Choosing a period then fills the date range.
 * Pressing the generate button runs CALLAZA_m_GenerujZostavu, which looks up the template row and
 * calls CALLAZA_m_GenerujSVDPH, either directly or on a separate thread. That in turn calls
 * CALLAZA_m_GetValuesSVDPH and, on success, opens a follow-up form with this instance as its
 * parent. The template list, the current template name, the time stamp, the run counter and the
 * success flag are shared state, so the form load must run before any combo event.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Data;
using System.Threading;
using System.Data.SqlClient;
using SAPbobsCOM;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base.Controls;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Form class; the follow-up form is created with this instance as its parent, and the public
    /// read-only properties below are the only outside access to the tables and settings computed
    /// here.
    /// </summary>
    public class CALLAZA_FDPSVDPH : CALLAZA_Form
    {
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Result of the first stored procedure call. It is set only when that call succeeds and no
        /// row has a nonempty FCCurrency, and it is cleared (not nulled) when a later call in the
        /// same run fails.
        /// </summary>
        private DataTable callaza_i_dtResultSVDPH;
        /// <summary>
        /// Result of the second call, made only when the procedure name resolved to SVDPH_1 or
        /// SVDPHCM_1.
        /// </summary>
        private DataTable callaza_i_dtResultSVDPH2;
        /// <summary>
        /// Result of the third call, made only for templates svdph2020sk_1, svdph2020cz_1 and
        /// svdph2025cz_1; other runs leave whatever value it already had.
        /// </summary>
        private DataTable callaza_i_dtResultSVDPH22;
        /// <summary>
        /// Template list loaded once in CALLAZA_m_LoadForm and filtered by its Popis column; the
        /// combo handlers read .Rows on it without a null check, so the load must have run first.
        /// </summary>
        private DataTable callaza_i_dtZoznamSablon;
        /// <summary>
        /// Run counter, raised by one each time a template lookup yields a nonempty form name; it
        /// is sent to the procedures joined with the SBO user name, e.g. run 3 gives "3:" followed
        /// by the user name.
        /// </summary>
        private int callaza_i_iFormNumber;
        private bool callaza_i_bPrepocetCM;
        /// <summary>
        /// Copied from the hidden item CALLAZA_HSKDPH ("Y" means true) at the start of each
        /// CALLAZA_m_GetValuesSVDPH; it enables the pre-check against another database.
        /// </summary>
        private bool callaza_i_bSkupinovaDPH;
        /// <summary>
        /// Copied from item CALLAZA_HG per generation; CALLAZA_m_GenerujSVDPH keeps a local copy
        /// because its finally block resets this field to false.
        /// </summary>
        private bool callaza_i_bGenerovatVPozadi;
        private string callaza_i_sErrMsg = "";
        /// <summary>
        /// Filled once at load by CALLAZA_m_ZistiCasovuZnacku and passed unchanged to every
        /// procedure call and to the pre-check query.
        /// </summary>
        private string callaza_i_sCasovaZnacka = "";
        /// <summary>
        /// Taken from U_CALLAZA_MENA of the template row; compared with the local currency to
        /// choose between the SVDPH_1 and SVDPHCM_1 procedures.
        /// </summary>
        private string callaza_i_sMenaSablony = "";
        /// <summary>
        /// Current value of the CALLAZA_CSAB combo, set in CALLAZA_m_HandleCSAB; most
        /// template-dependent branches in this class compare against it.
        /// </summary>
        private string callaza_i_sTemplateSVDPH = "";
        private string callaza_i_sStatSablony = "";
        /// <summary>
        /// Value the template combo is put back to when CALLAZA_m_HandleCSAB refuses a selection.
        /// </summary>
        private string callaza_i_sSablonaOld = "";
        /// <summary>
        /// Taken from the CALLAZA_SKDB column of the template row; it replaces the
        /// callaza_DatabazaSKUP placeholder in the pre-check query and is shown in the lock
        /// message.
        /// </summary>
        private string callaza_i_sDatabazaSKUP = "";
        /// <summary>
        /// This and the next field hold the range as the form items show it after the period
        /// setters ran, not the dash-free form sent to the procedures.
        /// </summary>
        private string callaza_i_sDatumOd = "";
        private string callaza_i_sDatumDo = "";
        /// <summary>
        /// Name of the form to open after generation, from U_CALLAZA_FORM; when it is empty,
        /// generation does nothing beyond clearing the status bar.
        /// </summary>
        private string callaza_i_sFormDPH = "";       
        /// <summary>
        /// Outcome of the last CALLAZA_m_GetValuesSVDPH run, reset to true at its start; the result
        /// form is opened or announced only while it is true.
        /// </summary>
        private bool callaza_i_bReturn = true;
        /// <summary>
        /// The SQL texts below are read once at construction and contain placeholder tokens that
        /// callers replace with String.Replace before running them.
        /// </summary>
        private string callaza_i_sSelectSablonaUdaje = "";
        private string callaza_i_sSelectNastavenia2 = "";
        private string callaza_i_sSelectDruhVykazu = "";
        private string callaza_i_sSelectZoznamSablon = "";
        private string callaza_i_sSelectExecSPSVDPH = "";
        private string callaza_i_sSelectZoznamPobociek = "";
        private string callaza_i_sSelectNastavenia = "";
        
        /// <summary>
        /// The base constructor runs before this body; the field resets repeat the initializers,
        /// then the add-on reference and the SQL texts are set up.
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
            
            // Must be assigned before CALLAZA_m_SettingFormSelects runs, because
            // CALLAZA_p_Bussiness dereferences this field and would throw on null.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            CALLAZA_m_SettingFormSelects();
        }

        ///
        /// Set form SQL queries
        ///
        private void CALLAZA_m_SettingFormSelects()
        {
            // Queries are fetched by numeric position from the form's SQL source file, so each
            // field depends on that file keeping the same numbering.
            callaza_i_sSelectSablonaUdaje = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectNastavenia2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectDruhVykazu = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectZoznamSablon = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectExecSPSVDPH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 6);
            callaza_i_sSelectZoznamPobociek = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 7);
            callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 8);
        }

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        //============================================================
        /// CALLAZA BUSSINESS
        //============================================================
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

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

        /// <summary>
        /// Mirrors the CALLAZA_HPCM checkbox as of the last CALLAZA_m_HandleHPCM call; the
        /// procedures receive the item value directly, not this field.
        /// </summary>
        public bool CALLAZA_p_PrepocetCM
        {
            get { return callaza_i_bPrepocetCM; }
        }


        public DataTable CALLAZA_p_ResultSVDPH22
        {
            get { return callaza_i_dtResultSVDPH22; }
        }


        /// <summary>
        /// Form set-up runs before the base load handling; an exception from it propagates and the
        /// base handler is not reached.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            
            base.CALLAZA_m_FormLoadEvent();
        }

        #region :: CALLAZA_m_SBO_Application_ItemEvent ::

        /// <summary>
        /// Acts only when the combo value actually changed, then always passes the event on to the
        /// base handler.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemChanged)
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_COB":
                        // False keeps the month and quarter combos usable when the chosen period
                        // type has no default value in the template row.
                        CALLAZA_m_HandleCOB(false);
                        break;

                    case "CALLAZA_CM":
                    case "CALLAZA_CS":
                    case "CALLAZA_CR":
                        // A change in month, quarter or year recomputes the date range.
                        CALLAZA_m_SetObdobie();
                        break;

                    case "CALLAZA_CSAB":
                        // Order matters: CALLAZA_m_SetDruhVykazu reads the template name that
                        // CALLAZA_m_HandleCSAB stores.
                        CALLAZA_m_HandleCSAB();
                        CALLAZA_m_SetDruhVykazu();
                        break;
                }
            }

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Button handler: generate (after the template/period check), open the last form, or
        /// refresh the currency flag; the base handler runs after the switch in every case.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BGZ":
                    // A failed check only skips generation; the message was already shown by
                    // CALLAZA_m_TestUdajov.
                    if (!CALLAZA_m_TestUdajov())
                        break;

                    CALLAZA_m_GenerujZostavu(callaza_i_sTemplateSVDPH);

                    break;

                case "CALLAZA_BO":
                    CALLAZA_m_OpenForm();
                    break;
                case "CALLAZA_HPCM":
                    CALLAZA_m_HandleHPCM(pVal.ItemUID);
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        //============================================================
        /// Load from for addon function
        //============================================================
        private void CALLAZA_m_LoadForm()
        {
            // Disposed in finally whether or not the set-up throws.
            CALLAZA_DataSupply nastavenia = null;

            try
            {
                // All six toolbar icons are switched off for this form.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Load master data
                base.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia);
                // Loads the settings row and pushes row 0 into the bound form items.
                base.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);

                base.CALLAZA_p_SboForm.Mode = BoFormMode.fm_UPDATE_MODE;

                // Month and quarter stay disabled until a period type is chosen in CALLAZA_COB.
                base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = false;
                base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = false;

                // Fetched once per opened form, so every run from this form instance sends the
                // same time stamp.
                CALLAZA_p_Bussiness.CALLAZA_m_ZistiCasovuZnacku(ref callaza_i_sCasovaZnacka);

                callaza_i_dtZoznamSablon = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectZoznamSablon);

                // Initialises the flag from the checkbox's initial value before any press.
                CALLAZA_m_HandleHPCM("CALLAZA_HPCM");

                // Takes the first four characters of the SQL-format current date, i.e. the year
                // when the string starts YYYY.
                base.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false).Substring(0,4);

                nastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia2);

                // A default template is applied only when the settings query returns exactly one
                // row with a nonempty name, and it goes through the same steps as a user choice.
                if (nastavenia.CALLAZA_p_Rows.Count == 1)
                {
                    string nazovSablony = nastavenia.CALLAZA_p_Rows[0].CALLAZA_p_Columns["NazovSablony"].CALLAZA_p_Value;
                    if (nazovSablony != "")
                    {
                        base.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = nazovSablony;
                        CALLAZA_m_HandleCSAB();
                        CALLAZA_m_SetDruhVykazu();
                    }
                }

                // The branch label and combo are shown only when the business layer enables
                // branches.
                if (CALLAZA_p_Bussiness.CALLAZA_m_EnableBranches())
                {
                    base.CALLAZA_p_Items["CALLAZA_LPOB"].CALLAZA_p_SboItem.Visible = true;
                    base.CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_SboItem.Visible = true;

                    // An empty entry is added first so that no branch can also be selected; its
                    // text comes from the language resources.
                    base.CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_SboComboBox.ValidValues.Add("", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "ComboBox", "ValidValues_01"));

                    // Branch list filled from its query after the empty entry.
                    base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamPobociek, false);
                }
                else
                {
                    base.CALLAZA_p_Items["CALLAZA_LPOB"].CALLAZA_p_SboItem.Visible = false;
                    base.CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_SboItem.Visible = false;
                }
               
            }
            catch (System.Exception e)
            {
                // Rethrows to the form event caller; the finally block still disposes the settings
                // data.
                throw e;
            }
            finally
            {
                if (nastavenia != null)
                { nastavenia.Dispose(); }
            }
        }

        //============================================================
        /// Execute stored procedure for generate ...
        //============================================================
        private void CALLAZA_m_GetValuesSVDPH(String callaza_a_sDatumOdRRRRMMDD, String callaza_a_sDatumDoRRRRMMDD, string callaza_a_sMesiac, string callaza_a_sKvartal, string callaza_a_sRokRRRR, string callaza_a_sDruhPriznania, string callaza_a_sTemplateSVDPH, string callaza_a_sStatSablony, string callaza_a_sPobocka, string callaza_a_sPrepocetCM)
        {
            callaza_i_bReturn = true;
            // Set when any result row has VYPOCET_BLOKOVANY=1; it suppresses the currency check
            // that would otherwise follow.
            bool lockvypocet = false;

            try
            {
                callaza_i_bSkupinovaDPH = base.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value == "Y" ? true : false;

                if (callaza_i_bSkupinovaDPH)
                {
                    // Every placeholder token is replaced with plain string values; String.Replace
                    // replaces all occurrences of each token.
                    string sqlSelectSKUP = callaza_i_sSelectExecSPSVDPH.Replace("callaza_DatabazaSKUP", callaza_i_sDatabazaSKUP);

                    sqlSelectSKUP = sqlSelectSKUP.Replace("callaza_DatumOd", callaza_a_sDatumOdRRRRMMDD);
                    sqlSelectSKUP = sqlSelectSKUP.Replace("callaza_DatumDo", callaza_a_sDatumDoRRRRMMDD);
                    sqlSelectSKUP = sqlSelectSKUP.Replace("callaza_Mesiac", callaza_a_sMesiac);
                    sqlSelectSKUP = sqlSelectSKUP.Replace("callaza_Kvartal", callaza_a_sKvartal);
                    sqlSelectSKUP = sqlSelectSKUP.Replace("callaza_Rok", callaza_a_sRokRRRR);
                    sqlSelectSKUP = sqlSelectSKUP.Replace("callaza_DruhPriznania", callaza_a_sDruhPriznania);
                    sqlSelectSKUP = sqlSelectSKUP.Replace("callaza_Sablona", callaza_a_sTemplateSVDPH);
                    sqlSelectSKUP = sqlSelectSKUP.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                    // The form-number token receives the counter and user name joined by a colon,
                    // unlike the later second and third calls which pass the bare counter.
                    sqlSelectSKUP = sqlSelectSKUP.Replace("callaza_FormNumber", callaza_i_iFormNumber + ":" + CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
                    sqlSelectSKUP = sqlSelectSKUP.Replace("callaza_Akcia", "1");
                    //BRANCHES
                    sqlSelectSKUP = sqlSelectSKUP.Replace("callaza_Pobocka", callaza_a_sPobocka);
                    //FC CM
                    sqlSelectSKUP = sqlSelectSKUP.Replace("callaza_PrepocetFC", callaza_a_sPrepocetCM);

                    DataTable dt = null;
                    // The table is returned through the ref argument; the following lines assume
                    // it is non-null.
                    CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sqlSelectSKUP, ref dt, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);

                    // An empty pre-check result shows nothing and leaves callaza_i_bReturn true,
                    // so the main calls still run.
                    if (dt.Rows.Count > 0)
                    {
                        // The first column of the first row is a status: "0" accepts, anything
                        // else shows the second column of that row as the message.
                        if (dt.Rows[0][0].ToString() == "0")
                        {
                            // The lock is looked for only when the column exists; the message
                            // names the user code of the first locked row and the other database
                            // in parentheses.
                            if (dt.Columns.Contains("VYPOCET_BLOKOVANY"))
                                if (dt.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                                {
                                    lockvypocet = true;
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesSVDPH_01");
                                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", dt.Select("VYPOCET_BLOKOVANY=1")[0]["VYPOCET_BLOKOVANY_UserCode"].ToString() + " (" + callaza_i_sDatabazaSKUP + ")");
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                                    callaza_i_bReturn = false;
                                }

                            if (!lockvypocet)
                            {
                                // Prepocet v cudzej mene
                                if (dt.Select("FCCurrency<>''").Length > 0)
                                {
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesSVDPH_02");

                                    int i = 0;
                                    foreach (DataRow row in dt.Rows)
                                    {
                                        if (i == 10)
                                        {
                                            callaza_i_sErrMsg += "\n\r ...";
                                            break;
                                        }

                                        callaza_i_sErrMsg += "\n\r" + row["FCCurrency"].ToString() + " " + CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(row["Datum"].ToString());
                                        i++;
                                    }

                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                    callaza_i_bReturn = false;
                                }
                            }
                        }
                        else
                        {
                            callaza_i_bReturn = false;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(dt.Rows[0][1].ToString(), 1, "", "", "");
                        }
                    }
                }

                // The main calls run when no group pre-check was needed or when it passed.
                if (callaza_i_bReturn)
                {
                    // Parameters are positional. For svdph2004sk_1 and svdph2009sk_1 the list is:
                    // from, to, quarter, year, "2", kind. For every other template it is: from,
                    // to, month, quarter, year, kind, template.
                    ArrayList parameters = new ArrayList();

                    parameters.Add(callaza_a_sDatumOdRRRRMMDD);
                    parameters.Add(callaza_a_sDatumDoRRRRMMDD);

                    if ((callaza_a_sTemplateSVDPH != "svdph2004sk_1") && (callaza_a_sTemplateSVDPH != "svdph2009sk_1"))
                    {
                        parameters.Add(callaza_a_sMesiac);
                    }

                    parameters.Add(callaza_a_sKvartal);
                    parameters.Add(callaza_a_sRokRRRR);

                    if ((callaza_a_sTemplateSVDPH == "svdph2004sk_1") || (callaza_a_sTemplateSVDPH == "svdph2009sk_1"))
                    {
                        parameters.Add("2");
                    }

                    parameters.Add(callaza_a_sDruhPriznania);

                    if ((callaza_a_sTemplateSVDPH != "svdph2004sk_1") && (callaza_a_sTemplateSVDPH != "svdph2009sk_1"))
                    {
                        parameters.Add(callaza_a_sTemplateSVDPH);
                    }

                    ArrayList parameters2 = new ArrayList();

                    // The base list is cloned so the later calls can rebuild from it without the
                    // extra values added here.
                    parameters2 = (ArrayList)parameters.Clone();

                    // Other templates additionally send the user signature, the time stamp, the
                    // run counter with user name and the value "1".
                    if ((callaza_a_sTemplateSVDPH != "svdph2004sk_1") && (callaza_a_sTemplateSVDPH != "svdph2009sk_1"))
                    {
                        parameters2.Add(CALLAZA_p_SboCompany.UserSignature.ToString());
                        parameters2.Add(callaza_i_sCasovaZnacka);
                        parameters2.Add(callaza_i_iFormNumber + ":" + CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
                        parameters2.Add("1");                 
                    }

                    // In group mode the current company database is sent, otherwise an empty
                    // string.
                    parameters2.Add(callaza_i_bSkupinovaDPH == true ? CALLAZA_p_SboCompany.CompanyDB : "");

                    // For other templates the procedure is chosen by currency: a template currency
                    // equal to the local currency selects SVDPH_1, any other selects SVDPHCM_1.
                    // For the two listed templates the template name itself stays the procedure
                    // suffix. That gives 14 parameters in the first case and 7 in the second.
                    if ((callaza_a_sTemplateSVDPH != "svdph2004sk_1") && (callaza_a_sTemplateSVDPH != "svdph2009sk_1"))
                    {
                        if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony)
                        {
                            callaza_a_sTemplateSVDPH = "SVDPH_1";
                        }
                        else
                        {
                            callaza_a_sTemplateSVDPH = "SVDPHCM_1";
                        }

                        // Branches
                        parameters2.Add(callaza_a_sPobocka);

                        // FC CM
                        parameters2.Add(callaza_a_sPrepocetCM);
                    }

                    // The procedure name is "sp_" + namespace prefix + add-on code + "_" + the
                    // resolved suffix.
                    CALLAZA_ResultSP resultSPsdp = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateSVDPH, parameters2, false);

                    if (!resultSPsdp.CALLAZA_p_IsError)
                    {
                        // Same lock check as in the pre-check; the database name is added to the
                        // message only in group mode.
                        if (resultSPsdp.CALLAZA_p_ResultTable.Columns.Contains("VYPOCET_BLOKOVANY"))
                            if (resultSPsdp.CALLAZA_p_ResultTable.Rows.Count > 0)
                                if (resultSPsdp.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                                {
                                    lockvypocet = true;
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesSVDPH_01");
                                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", resultSPsdp.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1")[0]["VYPOCET_BLOKOVANY_UserCode"].ToString() + (callaza_i_bSkupinovaDPH == true ? " (" + CALLAZA_p_SboCompany.CompanyDB + ")" : ""));
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                                    callaza_i_bReturn = false;
                                }

                        if (!lockvypocet)
                        {
                            // Same foreign-currency rule as in the pre-check, applied to the
                            // procedure result; an empty result skips it and is stored as the
                            // result.
                            if ((resultSPsdp.CALLAZA_p_ResultTable.Rows.Count > 0) && (resultSPsdp.CALLAZA_p_ResultTable.Select("FCCurrency<>''").Length > 0))
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesSVDPH_02");

                                int i = 0;
                                foreach (DataRow row in resultSPsdp.CALLAZA_p_ResultTable.Rows)
                                {
                                    if (i == 10)
                                    {
                                        callaza_i_sErrMsg += "\n\r ...";
                                        break;
                                    }

                                    callaza_i_sErrMsg += "\n\r" + row["FCCurrency"].ToString() + " " + CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(row["Datum"].ToString());
                                    i++;
                                }

                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                callaza_i_bReturn = false;
                            }
                            else
                            {
                                // The first table is stored before the follow-up calls, so it
                                // stays set even if they fail, although it is then emptied.
                                callaza_i_dtResultSVDPH = resultSPsdp.CALLAZA_p_ResultTable;
                                // Only the SVDPH_1 and SVDPHCM_1 procedures get a second call: the
                                // base list plus "", time stamp, bare counter, an action value,
                                // "", branch and currency flag, i.e. 14 parameters.
                                if (callaza_a_sTemplateSVDPH == "SVDPH_1" || callaza_a_sTemplateSVDPH == "SVDPHCM_1")
                                {
                                    parameters2.Clear();
                                    parameters2 = (ArrayList)parameters.Clone();
                                    parameters2.Add("");
                                    parameters2.Add(callaza_i_sCasovaZnacka);
                                    parameters2.Add(callaza_i_iFormNumber);
                                    // The switch reads the field holding the selected template,
                                    // not the parameter, which by now holds SVDPH_1 or SVDPHCM_1.
                                    switch (CALLAZA_p_TemplateSVDPH)
                                    {
                                        case "svdph2020sk_1":
                                        case "svdph2020cz_1":
                                        case "svdph2025cz_1":
                                            // The three listed templates use action "21" here and
                                            // get a third call with "22"; all others use "2" and
                                            // stop after this call.
                                            parameters2.Add("21");
                                            break;
                                          
                                        default:
                                            parameters2.Add("2");
                                            break;
                                    }
                                        
                                    parameters2.Add("");
                                    parameters2.Add(callaza_a_sPobocka);
                                    parameters2.Add(callaza_a_sPrepocetCM);

                                    resultSPsdp = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateSVDPH, parameters2, false);

                                    if (!resultSPsdp.CALLAZA_p_IsError)
                                    {
                                        // Stored only on success; on failure the first table is
                                        // emptied and the error text shown.
                                        callaza_i_dtResultSVDPH2 = resultSPsdp.CALLAZA_p_ResultTable;

                                        switch (CALLAZA_p_TemplateSVDPH)
                                        {
                                            case "svdph2020sk_1":
                                            case "svdph2020cz_1":
                                            case "svdph2025cz_1":
                                                // The third call repeats the second call's list with
                                                // action "22".
                                                parameters2.Clear();
                                                parameters2 = (ArrayList)parameters.Clone();
                                                parameters2.Add("");
                                                parameters2.Add(callaza_i_sCasovaZnacka);
                                                parameters2.Add(callaza_i_iFormNumber);
                                                parameters2.Add("22");                                                

                                                parameters2.Add("");
                                                parameters2.Add(callaza_a_sPobocka);
                                                parameters2.Add(callaza_a_sPrepocetCM);

                                                resultSPsdp = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateSVDPH, parameters2, false);

                                                if (!resultSPsdp.CALLAZA_p_IsError)
                                                {
                                                    callaza_i_dtResultSVDPH22 = resultSPsdp.CALLAZA_p_ResultTable;
                                                }
                                                else
                                                {
                                                    callaza_i_bReturn = false;

                                                    // Clear empties the rows but keeps the table object,
                                                    // so callers rely on callaza_i_bReturn rather than
                                                    // on null to detect this failure.
                                                    callaza_i_dtResultSVDPH.Clear();
                                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(resultSPsdp.CALLAZA_p_ErrorDescription, 1, "", "", "");
                                                }

                                                break;
                                        }
                                    }
                                    else
                                    {
                                        callaza_i_bReturn = false;

                                        callaza_i_dtResultSVDPH.Clear();
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(resultSPsdp.CALLAZA_p_ErrorDescription, 1, "", "", "");
                                    }  
                                }
                            }
                        }
                    }
                    else
                    {
                        // A failing first call leaves the earlier result tables as they were and
                        // shows the procedure's error description.
                        callaza_i_bReturn = false;
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(resultSPsdp.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                }
            }
            catch (System.Exception e)
            {
                callaza_i_bReturn = false;
                // The original exception is replaced by a new one carrying only its message,
                // prefixed with form and method names.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesSVDPH :: " + e.Message);
            }
        }

        //============================================================
        /// Generate ...
        //============================================================
        private void CALLAZA_m_GenerujZostavu(string callaza_a_sTemplateSVDPH)
        {
            CALLAZA_DataSupply sablona = null;

            try
            {
                string sMessage = "";

                // When a mandatory item is empty, the text returned in sMessage is shown and
                // nothing else happens.
                if (base.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out sMessage))
                {
                    // The template name replaces callaza_parameter1 in the template-data query.
                    string sqlSelectSablonaUdaje = callaza_i_sSelectSablonaUdaje.Replace("callaza_parameter1", callaza_i_sTemplateSVDPH);
                    sablona = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(sqlSelectSablonaUdaje);

                    // Cleared first so that a failed lookup leaves no form name from an earlier
                    // run.
                    callaza_i_sFormDPH = "";
                    // Exactly one template row is required; zero or several show message _01.
                    if (sablona.CALLAZA_p_Rows.Count == 1)
                    {
                        callaza_i_sFormDPH = sablona.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_FORM"].CALLAZA_p_Value.ToString();
                        callaza_i_sMenaSablony = sablona.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_MENA"].CALLAZA_p_Value.ToString();

                        if (callaza_i_sFormDPH != "")
                        {
                            // The counter goes up before the run, so failed runs still consume a
                            // number.
                            callaza_i_iFormNumber++;

                            base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                            callaza_i_sStatSablony = sablona.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_KRAJ"].CALLAZA_p_Value.ToString();

                            // "Y" in the hidden item CALLAZA_HG selects the separate-thread run.
                            callaza_i_bGenerovatVPozadi = base.CALLAZA_p_Items["CALLAZA_HG"].CALLAZA_p_Value == "Y" ? true : false;
                            if (callaza_i_bGenerovatVPozadi)
                            {
                                CALLAZA_m_GenerujSVDPH0();
                            }
                            else
                            {
                                // The open button stays disabled after a foreground run; only a
                                // successful background run re-enables it.
                                base.CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;

                                CALLAZA_m_GenerujSVDPH();

                                // The form is opened only when a first result table exists and the
                                // last run reported success.
                                if (callaza_i_dtResultSVDPH != null && callaza_i_bReturn)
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
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                if (sablona != null)
                { sablona.Dispose(); }

                // In background mode this runs as soon as the thread has started, not when it
                // finishes.
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        //============================================================
        /// Open form
        //============================================================
        private void CALLAZA_m_OpenForm()
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_i_sFormDPH, this);
            }
            catch (System.Exception e)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + e.Message);
            }
        }

        /// <summary>
        /// Runs CALLAZA_m_GenerujSVDPH on a new thread so the event handler returns at once.
        /// </summary>
        private void CALLAZA_m_GenerujSVDPH0()
        {

            try
            {
                Thread thread1 = new Thread(new ThreadStart(CALLAZA_m_GenerujSVDPH));
                // The apartment state must be set before Start, otherwise SetApartmentState
                // throws. The thread is not marked as background, so it keeps the process alive
                // until the run ends.
                thread1.SetApartmentState(ApartmentState.STA);
                thread1.Start();
            }
            catch (System.Exception e)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GenerujSVDPH0 :: " + e.Message);
            }
        }

        /// <summary>
        /// Reads all run inputs from the form items, calls CALLAZA_m_GetValuesSVDPH and, in
        /// background mode, disables and re-enables the buttons and notifies the user; exceptions
        /// are reported, not rethrown.
        /// </summary>
        private void CALLAZA_m_GenerujSVDPH()
        {
            // Copied first because the finally block resets the field, and the catch and finally
            // logic need the value this run started with.
            bool genpoz = callaza_i_bGenerovatVPozadi;

            try
            {
                if (genpoz)
                {
                    base.CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;
                    base.CALLAZA_p_Items["CALLAZA_BGZ"].CALLAZA_p_SboItem.Enabled = false;
                }

                // Dashes are stripped from the converted dates, so a YYYY-MM-DD value is sent as
                // YYYYMMDD.
                CALLAZA_m_GetValuesSVDPH(base.CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_ValueConverted.Replace("-", ""),
                                        base.CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_ValueConverted.Replace("-", ""),
                                        base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value,
                                        base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value,
                                        base.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value,
                                        base.CALLAZA_p_Items["CALLAZA_CDV"].CALLAZA_p_Value,
                                        callaza_i_sTemplateSVDPH,
                                        callaza_i_sStatSablony,
                                        base.CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_Value,
                                        base.CALLAZA_p_Items["CALLAZA_HPCM"].CALLAZA_p_Value);

                // Only successful background runs re-enable the open button and show the
                // completion message; foreground runs are opened by the caller.
                if (genpoz && callaza_i_dtResultSVDPH != null && callaza_i_bReturn) //notify user that report is generated
                {
                    base.CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = true;     
                    base.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GenerujSVDPH_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                }
            }
            catch (System.Exception e)
            {
                // An "Invalid Form" error during a background run is taken to mean the form was
                // closed meanwhile; the form reference is handed to CALLAZA_m_FormNull instead of
                // showing a message.
                if (e.Message.IndexOf("Invalid Form") > -1 && genpoz) //generated in background but user has closed the application form
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_FormNull(CALLAZA_p_SboForm);
                }
                else
                {
                    base.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_GenerujSVDPH: " + e.Message, 1, "", "", "");                    
                }
            }
            finally
            {
                // Reset so the next generation re-reads the mode from CALLAZA_HG.
                callaza_i_bGenerovatVPozadi = false;
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                // Re-enabling the button can fail once the form is gone; that error is swallowed
                // only in background mode.
                try
                {
                    base.CALLAZA_p_Items["CALLAZA_BGZ"].CALLAZA_p_SboItem.Enabled = true;
                }
                catch (Exception)
                {
                    if (!genpoz) //generated in background but user has closed the application form
                        throw;
                }
            }
        }

        /// <summary>
        /// Needs a year; when both quarter and month hold values, the quarter wins.
        /// </summary>
        private void CALLAZA_m_SetObdobie()
        {
            try
            {
                if (base.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value != "")
                {
                    if ((base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value != "" || base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value != ""))
                    {
                        if (base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value != "")
                        {
                            CALLAZA_m_SetKvartalneObdobie();
                        }
                        else if (base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value != "")
                        {
                            CALLAZA_m_SetMesacneObdobie();
                        }
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Builds the range for the selected month and year. int.Parse throws on non-numeric combo
        /// values.
        /// </summary>
        private void CALLAZA_m_SetMesacneObdobie()
        {
            try
            {
                string datum;

                // The number of days in the selected month gives the last day, e.g. month 02 in a
                // leap year gives 29.
                int MyDays2 = System.DateTime.DaysInMonth(int.Parse(base.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value), int.Parse(base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value));

                // Year, month and day are concatenated into a YYYYMMDD string, so the month value
                // must already have two digits, e.g. "03".
                datum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(base.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value + "01");
                base.CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value = datum;
                // The field takes the item's value as read back after the assignment.
                callaza_i_sDatumOd = base.CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value;

                datum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(base.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value + MyDays2.ToString());
                base.CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value = datum;
                callaza_i_sDatumDo = base.CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Builds the range for the selected quarter and year from its first and last month.
        /// </summary>
        private void CALLAZA_m_SetKvartalneObdobie()
        {
            try
            {
                string Jedna;
                string datum;
                
                int kvartal = int.Parse(base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value);
                // Quarter 2 gives months 4 to 6; a quarter above 4 gives a month past 12 and
                // DaysInMonth throws.
                int mkvlast = kvartal * 3;
                int mkvfirst = mkvlast - 2;

                // Months below 10 need a leading zero: quarters 1 to 3 get "0" (e.g. "04" and
                // "06"), while quarter 4 already yields "10" and "12".
                if (kvartal < 4)
                {
                    Jedna = "0";
                }
                else
                { 
                    Jedna = ""; 
                }

                // Days of the quarter's last month, e.g. 30 for month 6, so quarter 2 ends at
                // YYYY0630.
                int MyDays2 = System.DateTime.DaysInMonth(int.Parse(base.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value), mkvlast);

                datum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(base.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + Jedna + mkvfirst.ToString() + "01");
                base.CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value = datum;
                callaza_i_sDatumOd = base.CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value;

                datum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(base.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + Jedna + mkvlast.ToString() + MyDays2.ToString());
                base.CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value = datum;
                callaza_i_sDatumDo = base.CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Applies the period type from CALLAZA_COB: "M" enables and requires the month combo, "Q"
        /// the quarter combo, and each clears and disables the other. Defaults come from the
        /// selected template's row. The argument is true when the call comes from a template
        /// change.
        /// </summary>
        private void CALLAZA_m_HandleCOB(bool callaza_a_bSablona)
        {
            string typdph = base.CALLAZA_p_Items["CALLAZA_COB"].CALLAZA_p_Value;

            string zmenonastavil = "";

            if (callaza_i_dtZoznamSablon.Rows.Count > 0)
            {
                // With several rows for the same template, the last row's default wins.
                foreach (DataRow row in callaza_i_dtZoznamSablon.Select("Popis='" + callaza_i_sTemplateSVDPH + "'"))
                {
                    if (typdph == "M")
                    {
                        zmenonastavil = row["CALLAZA_CM"].ToString();
                    }
                    else
                    if (typdph == "Q")
                    {
                        zmenonastavil = row["CALLAZA_CS"].ToString();
                    }

                    // The template's year is used only when no year is set yet.
                    if (base.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value == "")
                    {
                        base.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value = row["CALLAZA_CR"].ToString();
                    }
                }
            }

            if (typdph == "M")
            {
                base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value = string.Empty;
                base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = false;
                base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Mandatory = false;
                base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = zmenonastavil;
                base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = true;
                base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Mandatory = true;
            }
            else
            if (typdph == "Q")
            {
                base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = string.Empty;
                base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = false;
                base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Mandatory = false;
                base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value = zmenonastavil;
                base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = true;
                base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Mandatory = true;
            }

            // Without a default (or with a period type other than "M" or "Q"), the date range is
            // cleared instead of computed.
            if (zmenonastavil != "")
            {
                CALLAZA_m_SetObdobie();
            }
            else
            {
                base.CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value = string.Empty;
                base.CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value = string.Empty;

                // After a template change with no default, both period combos are cleared and
                // disabled until the user picks a period type again.
                if (callaza_a_bSablona)
                {
                    base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value = string.Empty;
                    base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = false;
                    base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Mandatory = false;
                    base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = string.Empty;
                    base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = false;
                    base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Mandatory = false;
                }
            }
        }

        /// <summary>
        /// Applies the selected template: checks permission, sets report-kind, group and
        /// currency-flag items from its row, then applies its period type.
        /// </summary>
        private void CALLAZA_m_HandleCSAB()
        {
            bool permit = true;

            try
            {
                // Stored before the permission check; a refused template is replaced by the
                // previous value below.
                callaza_i_sTemplateSVDPH = base.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value;

                if (callaza_i_dtZoznamSablon.Rows.Count > 0)
                {
                    foreach (DataRow row in callaza_i_dtZoznamSablon.Select("Popis='" + callaza_i_sTemplateSVDPH + "'"))
                    {
                        string stat = row["Stat"].ToString();
                        // A template whose currency differs from the local currency needs the
                        // module "DPH" + its Stat value (e.g. Stat "CZ" gives "DPHCZ"); without it
                        // the combo is put back to the previous template.
                        if ((CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency != row["U_CALLAZA_MENA"].ToString()) &&
                            (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPH" + stat, false, true)))
                        {
                            permit = false;
                            base.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = callaza_i_sSablonaOld;
                            callaza_i_sTemplateSVDPH = base.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value;
                        }
                        else
                        {
                            // Templates whose name contains "cz_" fix the report kind to "1" and
                            // make it optional; all others make it editable and mandatory.
                            if (callaza_i_sTemplateSVDPH.IndexOf("cz_") > -1)
                            {
                                base.CALLAZA_p_Items["CALLAZA_CDV"].CALLAZA_p_Value = "1";
                                base.CALLAZA_m_SwitchItemEnable("CALLAZA_CDV", false);
                                base.CALLAZA_p_Items["CALLAZA_CDV"].CALLAZA_p_Mandatory = false;
                            }
                            else
                            {
                                base.CALLAZA_m_SwitchItemEnable("CALLAZA_CDV", true);
                                base.CALLAZA_p_Items["CALLAZA_CDV"].CALLAZA_p_Mandatory = true;
                            }

                            callaza_i_sDatabazaSKUP = row["CALLAZA_SKDB"].ToString();
                            // The value is set even when the item is hidden below, and
                            // CALLAZA_m_GetValuesSVDPH reads it regardless of visibility.
                            base.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = row["CALLAZA_SKDPH"].ToString();

                            if (stat == "SK")
                            {
                                switch (CALLAZA_p_TemplateSVDPH)
                                {
                                    // For these two templates the group item is hidden and the
                                    // currency checkbox disabled.
                                    case "svdph2004sk_1":
                                    case "svdph2009sk_1":
                                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKDPH", false);
                                        base.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                                        base.CALLAZA_p_Items["CALLAZA_HPCM"].CALLAZA_p_SboItem.Enabled = false;
                                        break;

                                    default:
                                        // The group item is offered only when the add-on's CLCEx
                                        // is "SK" and the template names a group database.
                                        if (CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "SK" && callaza_i_sDatabazaSKUP != "")
                                        {
                                            base.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKDPH", true);
                                            base.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = true;
                                        }
                                        else
                                        {
                                            base.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKDPH", false);
                                            base.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                                        }

                                        base.CALLAZA_p_Items["CALLAZA_HPCM"].CALLAZA_p_SboItem.Enabled = true;
                                        break;
                                }
                            }
                            else
                            {
                                switch (CALLAZA_p_TemplateSVDPH)
                                {
                                    case "svdph2010cz_1":
                                        // This template forces the currency checkbox to "N" and
                                        // locks it; other non-SK templates leave it editable.
                                        base.CALLAZA_p_Items["CALLAZA_HPCM"].CALLAZA_p_ValueConverted = "N";
                                        base.CALLAZA_p_Items["CALLAZA_HPCM"].CALLAZA_p_SboItem.Enabled = false;
                                        break;
                                    default:
                                        base.CALLAZA_p_Items["CALLAZA_HPCM"].CALLAZA_p_SboItem.Enabled = true;
                                        break;
                                }

                                base.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKDPH", false);
                                base.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                            }
                        }
                    }

                    // The period type and defaults are applied only for a permitted template.
                    if (permit)
                        if (callaza_i_dtZoznamSablon.Rows.Count > 0)
                        {
                            foreach (DataRow row in callaza_i_dtZoznamSablon.Select("Popis='" + callaza_i_sTemplateSVDPH + "'"))
                            {
                                base.CALLAZA_p_Items["CALLAZA_COB"].CALLAZA_p_Value = row["CALLAZA_COB"].ToString();
                                // True lets HandleCOB disable both period combos when the template
                                // has no default period.
                                CALLAZA_m_HandleCOB(true);
                            }
                        }
                }
            }
            catch (System.Exception e)
            {
                permit = false;
                throw e;
            }
        }

        /// <summary>
        /// Rejects a monthly period for svdph2004sk_1 and svdph2009sk_1 with a message; every other
        /// combination passes.
        /// </summary>
        private bool CALLAZA_m_TestUdajov()
        {
            bool nechyby = false;

            if ((callaza_i_sTemplateSVDPH == "svdph2004sk_1") || (callaza_i_sTemplateSVDPH == "svdph2009sk_1"))
            {
                if (base.CALLAZA_p_Items["CALLAZA_COB"].CALLAZA_p_Value == "M")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_TestUdajov_01");
                    base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    nechyby = true;
                }
            }
            else
            {
                nechyby = true;
            }

            return nechyby;
        }

        /// <summary>
        /// Refills the report-kind combo from the query for the current template and selects its
        /// first entry; errors are rethrown with the form name prefixed.
        /// </summary>
        private void CALLAZA_m_SetDruhVykazu()
        {
            try
            {
                base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items["CALLAZA_CDV"].CALLAZA_p_SboComboBox, callaza_i_sSelectDruhVykazu.Replace("callaza_parameter1", callaza_i_sTemplateSVDPH), true);
                base.CALLAZA_p_Items["CALLAZA_CDV"].CALLAZA_p_SboComboBox.Select(0, SAPbouiCOM.BoSearchKey.psk_Index);
            }
            catch (System.Exception e)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SetDruhVykazu :: " + e.Message);
            }
        }

        /// <summary>
        /// Sets the currency flag from the given item: "Y" gives true, any other value false.
        /// </summary>
        private void CALLAZA_m_HandleHPCM(string callaza_a_sItemUID)
        {
            if (base.CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_Value == "Y")
            {
                callaza_i_bPrepocetCM = true;
            }
            else
            {
                callaza_i_bPrepocetCM = false;
            }
        }
    }
}
