/*
 * Drives a parametric SAP Business One form: the user picks a reporting period, a template, a
 * report kind and options, stored procedures run for the chosen template, and the result tables go
 * to a follow-up form. The constructor reads the SQL texts once. Loading fills settings, the
 * template list, a timestamp and defaults. Combo events keep the period, the date range and the
 * dependent items in step through CALLAZA_m_HandleCSAB, CALLAZA_m_HandleCOB and
 * CALLAZA_m_SetObdobie. The generate button validates input, looks up the template row and runs
 * CALLAZA_m_GenerujSVDPH inline or on an STA thread. The callaza_i_bReturn flag and the result
 * fields then decide whether the output form opens.
 */
using System;
using System.Threading;
using SAPbouiCOM;
using System.Collections;
using CALLAZA.Base;
using CALLAZA.Base.DataSupply; 
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;

/// <summary>
/// Form for generating the VAT control statement (parametric form).
/// </summary>
namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Keeps state across UI events. Template, period and result fields written by one handler are
    /// read by later ones, and the read-only properties expose the results, dates, timestamp, form
    /// number and template values to the form this instance is passed to.
    /// </summary>
    public class CALLAZA_FDPSVDPH : CALLAZA_Form
    {
        private CALLAZA_AddOn	callaza_i_clsAddOn;

        /// <summary>
        /// Result of the first procedure run. It is set only when no blocked rows and no FCCurrency
        /// rows come back, and it is cleared when a follow-up run fails.
        /// </summary>
        private System.Data.DataTable callaza_i_dtResultSVDPH;
        /// <summary>
        /// Result of the second run of SVDPH_1 or SVDPHCM_1, which passes the code "21" or "2".
        /// </summary>
        private System.Data.DataTable callaza_i_dtResultSVDPH2;
        /// <summary>
        /// Result of the third run, which passes the code "22". That run happens only for the
        /// templates svdph2020sk_1, svdph2020cz_1 and svdph2025cz_1.
        /// </summary>
        private System.Data.DataTable callaza_i_dtResultSVDPH22;
        /// <summary>
        /// Starts at zero and grows by one before each generation, so every run passes a new value.
        /// Example: the third generation by user U sends "3:U" to the procedure that takes the
        /// "number:user" string.
        /// </summary>
        private int callaza_i_iFormNumber;
        /// <summary>
        /// Template rows loaded once at form load. CALLAZA_m_HandleCSAB and CALLAZA_m_HandleCOB
        /// filter them by column Popis, so this table must be filled before either method runs.
        /// </summary>
        private System.Data.DataTable callaza_i_dtZoznamSablon;
        /// <summary>
        /// Taken from the hidden item CALLAZA_HSKDPH at the start of each run. When true, the
        /// pre-check query runs and the company database name is passed to the procedure.
        /// </summary>
        private bool        callaza_i_bSkupinovaDPH;
        private bool        callaza_i_bPrepocetCM;  
        /// <summary>
        /// Set just before a generation and reset in the finally block of CALLAZA_m_GenerujSVDPH.
        /// The method copies it to a local first, so the reset does not change the path of the run
        /// in progress.
        /// </summary>
        private bool        callaza_i_bGenerovatVPozadi;
        private string      callaza_i_sErrMsg = "";   
        /// <summary>
        /// Filled by reference once during form load and passed unchanged to every procedure call
        /// of this form instance.
        /// </summary>
        private string      callaza_i_sCasovaZnacka = "";
        /// <summary>
        /// Currency of the selected template, from U_CALLAZA_MENA. If it equals the add-on's local
        /// currency the procedure SVDPH_1 runs; otherwise SVDPHCM_1 runs.
        /// </summary>
        private string      callaza_i_sMenaSablony = "";
        private string      callaza_i_sTemplateSVDPH = "";
        private string      callaza_i_sStatSablony = "";
        /// <summary>
        /// The template value put back into CALLAZA_CSAB when a newly picked template is refused by
        /// the module permission check.
        /// </summary>
        private string      callaza_i_sSablonaOld = "";
        /// <summary>
        /// Group database name from the template row column CALLAZA_SKDB. It is substituted into
        /// the pre-check query, and a non-empty value is needed to show the group option for SK
        /// templates.
        /// </summary>
        private string      callaza_i_sDatabazaSKUP = "";
        /// <summary>
        /// Start and end of the period as written into CALLAZA_EOD and CALLAZA_EDO by the period
        /// methods. Only those methods change them.
        /// </summary>
        private string      callaza_i_sDatumOd = "";
        private string      callaza_i_sDatumDo = "";
        /// <summary>
        /// Form ID read from U_CALLAZA_FORM of the template row. It is opened after a successful
        /// run and again by the CALLAZA_BO button.
        /// </summary>
        private string      callaza_i_sFormDPH = "";
        /// <summary>
        /// Outcome of the last CALLAZA_m_GetValuesSVDPH call. Any blocked row, currency row,
        /// procedure error or exception sets it to false, and callers check it before showing
        /// results.
        /// </summary>
        private bool        callaza_i_bReturn = true;
        /// <summary>
        /// SQL texts loaded in the constructor. The ones with placeholders get their values
        /// substituted later, never in place, so each call starts again from the stored text.
        /// </summary>
        private string 		callaza_i_sSelectSablonaUdaje		= "";
        private string 		callaza_i_sSelectNastavenia2	= "";
        private string 		callaza_i_sSelectDruhVykazu		= "";
        private string 		callaza_i_sSelectZoznamSablon		= "";
        private string 		callaza_i_sSelectExecSPSVDPH		= "";
        private string 		callaza_i_sSelectZoznamPobociek		= "";
        private string 		callaza_i_sSelectNastavenia		= "";

        /// <summary>
        /// Initializes new instance of the CALLAZA_FDPSVDPH form.
        /// </summary>
        /// <param name="callaza_a_clsAddOn">
        /// Related AddOn.
        /// </param>
        /// <param name="callaza_a_sFormName">
        /// Form's name (form's uniqe ID).
        /// </param>
        /// <param name="callaza_a_ParentObject">
        /// Parent form object.
        /// </param>
        public CALLAZA_FDPSVDPH(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Kept before the selects are read, because CALLAZA_p_Bussiness reads the business
            // object through this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Runs in the constructor, so the SQL texts exist before the load event or any item
            // event uses them.
            CALLAZA_m_SettingFormSelects();

        } //end of constructor

        private void CALLAZA_m_SettingFormSelects()
        {
            // Each text is fetched by its index in the form's XML SQL source. Indices 1 and 3 to 8
            // are read, and each field keeps one fixed index.
            callaza_i_sSelectSablonaUdaje = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml (CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectNastavenia2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectDruhVykazu = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectZoznamSablon = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectExecSPSVDPH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
            callaza_i_sSelectZoznamPobociek = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
            callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 8);
        }

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Reads through the stored add-on on every access, so it depends on callaza_i_clsAddOn
            // being set first in the constructor.
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        public System.Data.DataTable CALLAZA_p_ResultSVDPH
        {
            get { return callaza_i_dtResultSVDPH; }
        }

        public System.Data.DataTable CALLAZA_p_ResultSVDPH2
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

        public bool CALLAZA_p_PrepocetCM
        {
            get { return callaza_i_bPrepocetCM; }
        }

        public System.Data.DataTable CALLAZA_p_ResultSVDPH22
        {
            get { return callaza_i_dtResultSVDPH22; }
        }

        /// <summary>
        /// Override to CALLAZA_m_FormLoadEvent to add custom functions call
        /// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
        {
            // Custom setup runs before the base load handler: settings, template list, timestamp
            // and defaults.
            CALLAZA_m_LoadForm();
 
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Event handler COMBO_SELECT Before Action = FALSE.
        /// </summary>
		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{

			// Reacts only when the combo value really changed, so reselecting the same value does
			// not reset the period or the dates.
			if (pVal.ItemChanged)
			{
				switch (pVal.ItemUID) 
				{

                    // A new period type ("M" or "Q") switches which period combo is active and can
                    // fill a default period from the template row. The false argument keeps both
                    // period combos when no default is found.
                    case "CALLAZA_COB":
                        CALLAZA_m_HandleCOB(false);
                        break;

                    case "CALLAZA_CM":
                    case "CALLAZA_CS":
                    case "CALLAZA_CR":
                        // Any change to the month, the quarter or the year recomputes the date
                        // range, once the year and one of the two periods are set.
                        CALLAZA_m_SetObdobie();
                        break;

                    case "CALLAZA_CSAB":
						// The template must be handled first: CALLAZA_m_SetDruhVykazu reads
						// callaza_i_sTemplateSVDPH, which CALLAZA_m_HandleCSAB may have reset to
						// the previous template.
						CALLAZA_m_HandleCSAB();
                        CALLAZA_m_SetDruhVykazu();
                        break;

				} //end of switch (pVal.ItemUID)
			}

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
        
        /// <summary>
        /// Event handler ITEM_PRESSED Before Action = FALSE.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
			{
                case "CALLAZA_BGZ":
                    // Templates svdph2004sk_1 and svdph2009sk_1 do not accept a monthly period. If
                    // the check fails, nothing is generated and the base handler still runs.
                    if (CALLAZA_m_TestUdajov() == false)
                    { break; }
                    CALLAZA_m_GenerujZostavu(callaza_i_sTemplateSVDPH);
                    break;

                case "CALLAZA_BO":
                    // Reopens the output form recorded by the last generation, without running the
                    // procedures again.
                    CALLAZA_m_OpenForm();
                    break;
                    
                case "CALLAZA_HPCM":
                    // Updates callaza_i_bPrepocetCM from the check box value.
                    CALLAZA_m_HandleHPCM(pVal.ItemUID);
                    break;   
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        private void CALLAZA_m_LoadForm()
        {
			CALLAZA_DataSupply callaza_lclsDataSupply = null;
            
            try
            {
                // Turns off all six toolbar actions this base method controls, because this form
                // edits no records.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Loads the settings row from select 8 and copies row 0 into the bound items, so
                // saved option values show before the defaults below are applied.
                base.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia);
                base.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);

                // Puts the form into update mode right after the values are loaded.
                CALLAZA_p_SboForm.Mode = BoFormMode.fm_UPDATE_MODE;

                // Month and quarter stay disabled until a period type is chosen.
                // CALLAZA_m_HandleCOB enables one of them.
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = false;

                CALLAZA_p_Bussiness.CALLAZA_m_ZistiCasovuZnacku(ref callaza_i_sCasovaZnacka);

                // Must come before the CALLAZA_m_HandleCSAB call below, which filters this table.
                callaza_i_dtZoznamSablon = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectZoznamSablon);

                // Syncs the flag with the value loaded from settings, since no press event has
                // fired yet.
                CALLAZA_m_HandleHPCM("CALLAZA_HPCM");

                // Sets the year before the template is handled. CALLAZA_m_HandleCOB fills
                // CALLAZA_CR from the template row only when it is empty, so the current year
                // wins. The first four characters of the SQL-form date are used.
                CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false).Substring(0, 4);

                callaza_lclsDataSupply = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia2);

                // A saved template is applied only when select 3 returns exactly one row. With
                // none or several rows, the template combo stays empty.
                if (callaza_lclsDataSupply.CALLAZA_p_Rows.Count == 1)
                {

                    string callaza_lsSablonaNast = callaza_lclsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["NazovSablony"].CALLAZA_p_Value;

                    if (callaza_lsSablonaNast != "")
                    {
                        CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = callaza_lsSablonaNast;
                        // Runs the same two steps as a user selection, so the report kinds, period
                        // type and dates match the saved template.
                        CALLAZA_m_HandleCSAB();
                        CALLAZA_m_SetDruhVykazu();
                    }
                }


                // With branches enabled, the branch combo gets an empty entry with a localized
                // caption first and then the branch list from select 7. Otherwise the label and
                // combo are hidden, and the branch value passed later stays whatever the hidden
                // item holds.
                if (CALLAZA_p_Bussiness.CALLAZA_m_EnableBranches())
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

                return;
            }

            catch (Exception err)
            {
                // Rethrown so the caller sees the load failure; the finally block still disposes
                // the data supply.
                throw err;
            }
            finally
            {
                // Null when an exception came before the settings select ran.
                if (callaza_lclsDataSupply != null)
                {
                    callaza_lclsDataSupply.Dispose();
                }

            }
        }

        /// <summary>
        /// Doubles single quotes so a value can be put inside a quoted SQL literal; null becomes
        /// "". Example: "a'b" becomes "a''b".
        /// </summary>
        private string CALLAZA_m_SqlValue(string callaza_a_sValue)
        {
            return (callaza_a_sValue ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Runs the statement procedures and fills the result tables. It sets callaza_i_bReturn to
        /// false whenever a step is blocked or fails, and callers read that flag afterwards.
        /// </summary>
        private void CALLAZA_m_GetValuesSVDPH(string callaza_a_sDatumOdRRRRMMDD, string callaza_a_sDatumDoRRRRMMDD, string callaza_a_sMesiac, string callaza_a_sKvartal, string callaza_a_sRokRRRR, string callaza_a_sDruhPriznania, string callaza_a_sTemplateSVDPH, string callaza_a_sStatSablony, string callaza_a_sPobocka, string callaza_a_sPrepocetCM)
        {

            // Holds the arguments of the first procedure call. The order of the Add calls has to
            // match the procedure's parameter order.
            ArrayList   callaza_lclsInputParams = new ArrayList();
            // Receives a copy of the shared leading arguments, which the second and third calls
            // reuse.
            ArrayList   callaza_lclsInputParams2 = new ArrayList();
            CALLAZA.Base.StoredProcs.CALLAZA_ResultSP callaza_lclResultSP;
            // Set when a blocked row is found. The currency-row check is then skipped, so only one
            // message shows.
            bool        callaza_lbNastalaChyba = false;

            // Reset on each call, so the flag from a previous run does not block this one.
            callaza_i_bReturn = true;

            try
            {

                if (CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value == "Y")
                {
                    callaza_i_bSkupinovaDPH = true;
                }
                else
                {
                    callaza_i_bSkupinovaDPH = false;
                }

                // Group runs first execute select 6 as a pre-check on the group database. Every
                // value is quote-doubled before it replaces its placeholder; "callaza_Akcia" is
                // always "1".
                if (callaza_i_bSkupinovaDPH == true)
                {
                    string sSel = callaza_i_sSelectExecSPSVDPH.Replace("callaza_DatabazaSKUP", CALLAZA_m_SqlValue(callaza_i_sDatabazaSKUP));
                    sSel = sSel.Replace("callaza_DatumOd", CALLAZA_m_SqlValue(callaza_a_sDatumOdRRRRMMDD));
                    sSel = sSel.Replace("callaza_DatumDo", CALLAZA_m_SqlValue(callaza_a_sDatumDoRRRRMMDD));
                    sSel = sSel.Replace("callaza_Mesiac", CALLAZA_m_SqlValue(callaza_a_sMesiac));
                    sSel = sSel.Replace("callaza_Kvartal", CALLAZA_m_SqlValue(callaza_a_sKvartal));
                    sSel = sSel.Replace("callaza_Rok", CALLAZA_m_SqlValue(callaza_a_sRokRRRR));
                    sSel = sSel.Replace("callaza_DruhPriznania", CALLAZA_m_SqlValue(callaza_a_sDruhPriznania));
                    sSel = sSel.Replace("callaza_Sablona", CALLAZA_m_SqlValue(callaza_a_sTemplateSVDPH));
                    sSel = sSel.Replace("callaza_Znacka", CALLAZA_m_SqlValue(callaza_i_sCasovaZnacka));
                    // Built as form number, colon, user name. For example, form number 2 and user
                    // U give "2:U".
                    sSel = sSel.Replace("callaza_FormNumber", CALLAZA_m_SqlValue(callaza_i_iFormNumber + ":" + CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName));
                    sSel = sSel.Replace("callaza_Akcia", "1");
                    sSel = sSel.Replace("callaza_Pobocka", CALLAZA_m_SqlValue(callaza_a_sPobocka));
                    sSel = sSel.Replace("callaza_PrepocetFC", CALLAZA_m_SqlValue(callaza_a_sPrepocetCM));
                
                    System.Data.DataTable callaza_lclDataTable = null;
                    CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSel, ref callaza_lclDataTable, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);

                    // An empty result skips every check here, and callaza_i_bReturn stays true.
                    if (callaza_lclDataTable.Rows.Count > 0)
                    {
                        // A first cell of "0" means the pre-check passed; any other value stops
                        // the run and shows the text from the second column.
                        if (callaza_lclDataTable.Rows[0][0].ToString() == "0")
                        {
                            if (callaza_lclDataTable.Columns.Contains("VYPOCET_BLOKOVANY"))
                            {
                                // Rows with VYPOCET_BLOKOVANY=1 stop the run. The message names
                                // the UserCode of the first such row and adds the group database
                                // in parentheses.
                                if (callaza_lclDataTable.Select("VYPOCET_BLOKOVANY=1").Length != 0)
                                {
                                    callaza_lbNastalaChyba = true;
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesSVDPH_01");
                                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_lclDataTable.Select("VYPOCET_BLOKOVANY=1")[0]["VYPOCET_BLOKOVANY_UserCode"].ToString() + " (" + callaza_i_sDatabazaSKUP + ")");
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                                    callaza_i_bReturn = false;
                                }
                            }
                            
                            // Any row with a non-empty FCCurrency stops the run. The message lists
                            // FCCurrency and Datum from the first ten rows of the table, then adds
                            // "..." if an eleventh row exists.
                            if (callaza_lbNastalaChyba == false && callaza_lclDataTable.Select("FCCurrency<>''").Length != 0)
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesSVDPH_02");
                                int callaza_liPocet = 0;
                                foreach (System.Data.DataRow callaza_loRow in callaza_lclDataTable.Rows)
                                {
                                    if (callaza_liPocet == 10)
                                    {
                                        callaza_i_sErrMsg = callaza_i_sErrMsg + "\n\r ...";
                                        break;
                                    }
                                    // Datum arrives in SQL form and is converted to SAP display
                                    // form for the message.
                                    callaza_i_sErrMsg = callaza_i_sErrMsg + "\n\r" + callaza_loRow["FCCurrency"].ToString() + " " + CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_loRow["Datum"].ToString());
                                    callaza_liPocet = callaza_liPocet + 1;
                                }
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                callaza_i_bReturn = false;
                            }
                            
                        }
                        else
                        {
                            callaza_i_bReturn = false;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lclDataTable.Rows[0][1].ToString(), 1, "", "", "");
                        }
                    }
                
                }

                // The main procedure runs only if the group pre-check did not stop the run.
                if (callaza_i_bReturn == true)
                {
                    callaza_lclsInputParams.Add(callaza_a_sDatumOdRRRRMMDD);
                    callaza_lclsInputParams.Add(callaza_a_sDatumDoRRRRMMDD);

                    // The arguments differ by template. For svdph2004sk_1 and svdph2009sk_1 the
                    // list is: from, to, quarter, year, "2", report kind, then the database name.
                    // Every other template gets: from, to, month, quarter, year, report kind,
                    // template, user signature, timestamp, "number:user", "1", database, branch,
                    // conversion flag. That is 7 items against 14.
                    if (callaza_a_sTemplateSVDPH != "svdph2004sk_1" && callaza_a_sTemplateSVDPH != "svdph2009sk_1")
                    {
                        callaza_lclsInputParams.Add(callaza_a_sMesiac);
                    }

                    callaza_lclsInputParams.Add(callaza_a_sKvartal);
                    callaza_lclsInputParams.Add(callaza_a_sRokRRRR);

                    if (callaza_a_sTemplateSVDPH == "svdph2004sk_1" || callaza_a_sTemplateSVDPH == "svdph2009sk_1")
                    {
                        callaza_lclsInputParams.Add("2");
                    }

                    callaza_lclsInputParams.Add(callaza_a_sDruhPriznania);

                    if (callaza_a_sTemplateSVDPH != "svdph2004sk_1" && callaza_a_sTemplateSVDPH != "svdph2009sk_1")
                    {
                        callaza_lclsInputParams.Add(callaza_a_sTemplateSVDPH);
                    }

                    // Snapshot of the first seven arguments of the newer templates (six for the
                    // two older ones). The follow-up calls start again from this prefix.
                    callaza_lclsInputParams2 = (ArrayList)callaza_lclsInputParams.Clone();

                    if (callaza_a_sTemplateSVDPH != "svdph2004sk_1" && callaza_a_sTemplateSVDPH != "svdph2009sk_1")
                    {
                        callaza_lclsInputParams.Add(base.CALLAZA_p_SboCompany.UserSignature.ToString());

                        callaza_lclsInputParams.Add(callaza_i_sCasovaZnacka);
                        callaza_lclsInputParams.Add(callaza_i_iFormNumber + ":" + CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
                        callaza_lclsInputParams.Add("1");
                    }
                    // The company database name goes in only for group runs; otherwise an empty
                    // string keeps the argument position.
                    if (callaza_i_bSkupinovaDPH == true)
                    {
                        callaza_lclsInputParams.Add(base.CALLAZA_p_SboCompany.CompanyDB);
                    }
                    else
                    {
                        callaza_lclsInputParams.Add("");
                    }

                    // For newer templates the procedure suffix becomes SVDPH_1 or SVDPHCM_1,
                    // chosen by comparing the template currency with the local currency. The two
                    // older templates keep their own name as the suffix.
                    if (callaza_a_sTemplateSVDPH != "svdph2004sk_1" && callaza_a_sTemplateSVDPH != "svdph2009sk_1")
                    {
                        if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony)
                        {
                            callaza_a_sTemplateSVDPH = "SVDPH_1";
                        }
                        else
                        {
                            callaza_a_sTemplateSVDPH = "SVDPHCM_1";
                        }
                        callaza_lclsInputParams.Add(callaza_a_sPobocka);
                        callaza_lclsInputParams.Add(callaza_a_sPrepocetCM);
                    }

                    // The procedure name is "sp_" + namespace prefix + add-on code + "_" + the
                    // suffix chosen above.
                    callaza_lclResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateSVDPH, callaza_lclsInputParams,false);

                    if (!callaza_lclResultSP.CALLAZA_p_IsError)
                    {
                        // Same blocked-row check as the pre-check. For a group run the company
                        // database is named in parentheses; otherwise only the UserCode appears.
                        if (callaza_lclResultSP.CALLAZA_p_ResultTable.Columns.Contains("VYPOCET_BLOKOVANY") && callaza_lclResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                        {
                            if (callaza_lclResultSP.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1").Length != 0)
                            {
                                callaza_lbNastalaChyba = true;
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesSVDPH_01");
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_lclResultSP.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1")[0]["VYPOCET_BLOKOVANY_UserCode"].ToString() + (callaza_i_bSkupinovaDPH ? " (" + base.CALLAZA_p_SboCompany.CompanyDB + ")" : ""));
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                                callaza_i_bReturn = false;
                            }
                        }

                        if (callaza_lbNastalaChyba == false)
                        {
                            // Same FCCurrency check and ten-row listing as the pre-check, applied
                            // to the main result. Only when it finds nothing is the result stored.
                            if (callaza_lclResultSP.CALLAZA_p_ResultTable.Rows.Count > 0 && callaza_lclResultSP.CALLAZA_p_ResultTable.Select("FCCurrency<>''").Length != 0)
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesSVDPH_02");
                                int callaza_liPocet = 0;
                                foreach (System.Data.DataRow callaza_loRow in callaza_lclResultSP.CALLAZA_p_ResultTable.Rows)
                                {
                                    if (callaza_liPocet == 10)
                                    {
                                        callaza_i_sErrMsg = callaza_i_sErrMsg + "\n\r ...";
                                        break;
                                    }
                                    callaza_i_sErrMsg = callaza_i_sErrMsg + "\n\r" + callaza_loRow["FCCurrency"].ToString() + " " + CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_loRow["Datum"].ToString());
                                    callaza_liPocet = callaza_liPocet + 1;
                                }
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                callaza_i_bReturn = false;
                            }
                            else
                            {
                                callaza_i_dtResultSVDPH = callaza_lclResultSP.CALLAZA_p_ResultTable;

                                // Only SVDPH_1 and SVDPHCM_1 get follow-up runs, so the two older
                                // templates end after one call.
                                if (callaza_a_sTemplateSVDPH == "SVDPH_1" || callaza_a_sTemplateSVDPH == "SVDPHCM_1")
                                {

                                    // The second call reuses the seven-item prefix and then adds:
                                    // empty, timestamp, the form number as an integer (not the
                                    // "number:user" string), a code, empty, branch and conversion
                                    // flag.
                                    callaza_lclsInputParams.Clear();
                                    callaza_lclsInputParams = (ArrayList)callaza_lclsInputParams2.Clone();
                                    callaza_lclsInputParams.Add("");
                                    callaza_lclsInputParams.Add(callaza_i_sCasovaZnacka);
                                    callaza_lclsInputParams.Add(callaza_i_iFormNumber);

                                    // Switches on the field, not on the parameter, because the
                                    // parameter now holds SVDPH_1 or SVDPHCM_1. Templates
                                    // svdph2020sk_1, svdph2020cz_1 and svdph2025cz_1 get "21"; all
                                    // others get "2".
                                    switch (CALLAZA_p_TemplateSVDPH)
                                    {
                                        case "svdph2020sk_1":
                                        case "svdph2020cz_1":
                                        case "svdph2025cz_1":
                                            callaza_lclsInputParams.Add("21");
                                            break;
                                        default:
                                            callaza_lclsInputParams.Add("2");
                                            break;
                                    }

                                    callaza_lclsInputParams.Add("");
                                    callaza_lclsInputParams.Add(callaza_a_sPobocka);
                                    callaza_lclsInputParams.Add(callaza_a_sPrepocetCM);



                                    callaza_lclResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateSVDPH, callaza_lclsInputParams, false);

                                    if (!callaza_lclResultSP.CALLAZA_p_IsError)
                                    {
                                        callaza_i_dtResultSVDPH2 = callaza_lclResultSP.CALLAZA_p_ResultTable;

                                        // Only the same three templates get a third call, with
                                        // "22" in the code position. Others finish with two result
                                        // tables.
                                        switch (CALLAZA_p_TemplateSVDPH)
                                        {
                                            case "svdph2020sk_1":
                                            case "svdph2020cz_1":
                                            case "svdph2025cz_1":
                                                
                                                callaza_lclsInputParams.Clear();
                                                callaza_lclsInputParams = (ArrayList)callaza_lclsInputParams2.Clone();
                                                callaza_lclsInputParams.Add("");
                                                callaza_lclsInputParams.Add(callaza_i_sCasovaZnacka);
                                                callaza_lclsInputParams.Add(callaza_i_iFormNumber);
                                                callaza_lclsInputParams.Add("22");
                                                callaza_lclsInputParams.Add("");
                                                callaza_lclsInputParams.Add(callaza_a_sPobocka);
                                                callaza_lclsInputParams.Add(callaza_a_sPrepocetCM);

                                                callaza_lclResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateSVDPH, callaza_lclsInputParams, false);

                                                if (!callaza_lclResultSP.CALLAZA_p_IsError)
                                                {
                                                    callaza_i_dtResultSVDPH22 = callaza_lclResultSP.CALLAZA_p_ResultTable;
                                                }
                                                else
                                                {
                                                    callaza_i_bReturn = false;
                                                    // A failed follow-up call clears the first result
                                                    // too, so no partial set of tables is kept.
                                                    callaza_i_dtResultSVDPH.Clear();
                                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lclResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                                                }
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        callaza_i_bReturn = false;
                                        callaza_i_dtResultSVDPH.Clear();
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lclResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        callaza_i_bReturn = false;
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lclResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                }

                // All outcomes are reported through callaza_i_bReturn and the result fields;
                // nothing is returned.
                return;
            }

            catch (Exception err)
            {
                // Marks the run as failed before rethrowing with the form and method name added to
                // the message.
                callaza_i_bReturn  = false;
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesSVDPH :: " + err.Message);
            }
        }
  
        private void CALLAZA_m_GenerujZostavu(string callaza_a_sTemplateSVDPH)
        {

            CALLAZA_DataSupply  callaza_lclsDataSupplyS = null;

            try
            {             
                string callaza_lsComment = ""; 

                // Mandatory items are checked first. If one is missing, its comment text is shown
                // and nothing else happens.
                if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_lsComment))
                {
                    // Reads the template row from select 1, using the quote-escaped template name
                    // for its placeholder.
                    string callaza_lsSelectSablonaUdaje = callaza_i_sSelectSablonaUdaje.Replace("callaza_parameter1", CALLAZA_m_SqlValue(callaza_i_sTemplateSVDPH));
                    callaza_lclsDataSupplyS = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_lsSelectSablonaUdaje);
                    callaza_i_sFormDPH = "";

                    // Exactly one template row is required; zero or several rows show an error
                    // message. With one row but an empty U_CALLAZA_FORM, nothing runs and no
                    // message appears.
                    if (callaza_lclsDataSupplyS.CALLAZA_p_Rows.Count == 1)
                    {
                        callaza_i_sFormDPH = callaza_lclsDataSupplyS.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_FORM"].CALLAZA_p_Value.ToString();
                        callaza_i_sMenaSablony = callaza_lclsDataSupplyS.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_MENA"].CALLAZA_p_Value.ToString();

                        if (callaza_i_sFormDPH != "")
                        {
                            // Incremented before the run, so every run of this form instance uses
                            // a new number, even when an earlier run failed.
                            callaza_i_iFormNumber = callaza_i_iFormNumber + 1;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Error);

                            // Template country from U_CALLAZA_KRAJ, stored before the run and
                            // exposed through CALLAZA_p_StatSablony.
                            callaza_i_sStatSablony = callaza_lclsDataSupplyS.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_KRAJ"].CALLAZA_p_Value.ToString();

                            // The hidden item CALLAZA_HG chooses between a background run and a
                            // run on the current thread.
                            callaza_i_bGenerovatVPozadi = (CALLAZA_p_Items["CALLAZA_HG"].CALLAZA_p_Value == "Y" ? true : false);

                            if (callaza_i_bGenerovatVPozadi == true)
                            {
                                 // Returns once the thread has started. The result is reported by
                                 // the worker, and the finally block below clears the status bar
                                 // straight away.
                                 CALLAZA_m_GenerujSVDPH0();
                            }
                            else
                            {
                                // CALLAZA_BO stays disabled after a run on the current thread.
                                // Only the background path enables it again.
                                CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;
                                CALLAZA_m_GenerujSVDPH();

                                // The output form opens only when a first result table exists and
                                // the run succeeded. This instance is passed so its properties can
                                // provide the data.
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
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lsComment, 1, "", "", "");
                }

                return;
            }

            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                // Null when the mandatory check failed or the select threw before assignment.
                if (callaza_lclsDataSupplyS != null)
                {
                    callaza_lclsDataSupplyS.Dispose();
                }
                // Clears the status text set above, on every path including exceptions.
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, ((BoStatusBarMessageType)(-1)));
            }
        }

        
        private void CALLAZA_m_OpenForm()
        {
            try
            {
                // Uses the form ID from the last generation. If no generation has set it, the ID
                // is still the empty string from initialization.
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_i_sFormDPH, this);
            }

            catch (Exception err)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + err.Message);
            }
        }


        private void CALLAZA_m_GenerujSVDPH0()
        {
            try
            {
                // Starts a new thread that runs the same method as the inline path. The STA
                // apartment is set before Start, as the apartment of a thread can only be set
                // before it starts.
                Thread callaza_lclsThread = new Thread(CALLAZA_m_GenerujSVDPH);
                callaza_lclsThread.SetApartmentState(ApartmentState.STA);
                callaza_lclsThread.Start();
            }

            catch (Exception err)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GenerujSVDPH0 :: " + err.Message);
            }
        }


        private void CALLAZA_m_GenerujSVDPH()
        {
            // Copied first because the finally block resets the field. The catch and finally logic
            // must still see how this run started.
            bool callaza_lbGenerovatVPozadi = callaza_i_bGenerovatVPozadi;

            try
            {
                // A background run disables both buttons so no second generation or open starts
                // while the thread works.
                if (callaza_lbGenerovatVPozadi)
                {
                    CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items["CALLAZA_BGZ"].CALLAZA_p_SboItem.Enabled = false;
                }

                // Dates come from the converted values with dashes removed, giving eight-digit
                // strings. The remaining values are the raw item values, including the check box
                // value of CALLAZA_HPCM.
                CALLAZA_m_GetValuesSVDPH(CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_ValueConverted.Replace("-", ""), CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_ValueConverted.Replace("-", ""), CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value, CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value, CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value, CALLAZA_p_Items["CALLAZA_CDV"].CALLAZA_p_Value, callaza_i_sTemplateSVDPH, callaza_i_sStatSablony, CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_Value, CALLAZA_p_Items["CALLAZA_HPCM"].CALLAZA_p_Value);

                // Only a successful background run enables CALLAZA_BO and shows the finished
                // message, since no output form is opened automatically on that path.
                if (callaza_lbGenerovatVPozadi && callaza_i_dtResultSVDPH != null && callaza_i_bReturn)
                {
                    CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GenerujSVDPH_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                }

                return;
            }
            catch (Exception e)
            {
                // An "Invalid Form" error during a background run is handled by the business
                // layer's form-null routine instead of a message box. Every other error, and any
                // error on the inline path, is shown to the user.
                if (e.Message.IndexOf("Invalid Form") < 0 || !callaza_lbGenerovatVPozadi)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_GenerujSVDPH: " + e.Message, 1, "", "", "");
                }
                else
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_FormNull(CALLAZA_p_SboForm);
                }

                return;
            }
            finally
            {
                // Reset here so the next generation starts with the flag false until
                // CALLAZA_m_GenerujZostavu sets it again.
                callaza_i_bGenerovatVPozadi = false;
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, ((BoStatusBarMessageType)(-1)));
                try
                {
                    // CALLAZA_BGZ is enabled again after every run. On the inline path a failure
                    // here is rethrown.
                    CALLAZA_p_Items["CALLAZA_BGZ"].CALLAZA_p_SboItem.Enabled = true;
                }
                catch (Exception)
                {
                    // During a background run the form may already be closed, and there is no
                    // button left to re-enable.
                    if (!callaza_lbGenerovatVPozadi)
                    {
                        throw;
                    }
                }
            }
        }

        private void CALLAZA_m_SetObdobie()
        {
            
            try
            {

                // Needs a year and at least one period. The quarter has priority, so a stale month
                // is ignored while a quarter is set.
                if (CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value != "")
                {

                    if (CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value != "" || CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value != "")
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

        private void CALLAZA_m_SetMesacneObdobie()
        {
            try
            {                
                string callaza_lsDate;

                // The month value is parsed as a number for DaysInMonth but inserted as text into
                // the date. It must already be two digits: with year value R and month "02", the
                // range is R+"0201" to R+"02" plus 28 or 29.
                int callaza_liPDNY = DateTime.DaysInMonth(Int32.Parse(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value), Int32.Parse(CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value));
                callaza_lsDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value + "01");
                CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value = callaza_lsDate;
                // Reads back from the item instead of using the local string, so the field holds
                // whatever form the item stores.
                callaza_i_sDatumOd = CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value;
                callaza_lsDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value  + callaza_liPDNY.ToString());
                CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value = callaza_lsDate;
                callaza_i_sDatumDo = CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value;

                return;

            }
            catch (Exception err)
            { 
                throw err;
            }
        }

        private void CALLAZA_m_SetKvartalneObdobie()
        {
            try
            {                
                string callaza_lsDate;
                string callaza_lsZero = "";

                // The quarter gives its end month as quarter times three and its start month two
                // earlier. Example: quarter 2 gives months 4 to 6, and R+"0401" to R+"0630".
                int callaza_liKvartal = Int32.Parse(CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value);
                int callaza_liMesiacDo = callaza_liKvartal * 3;
                int callaza_liMesiacOd = callaza_liMesiacDo - 2;

                // Quarters 1 to 3 have one-digit months, so a "0" is added in front. Quarter 4
                // gives months 10 and 12 and R+"1001" to R+"1231".
                if (callaza_liKvartal < 4)
                {
                    callaza_lsZero = "0";
                }

                
                // The last day comes from the end month, so quarter 1 gets 28 or 29 for February
                // only when February is the end month. Here March ends it, giving 31.
                int callaza_liPDNY = DateTime.DaysInMonth(Int32.Parse(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value), callaza_liMesiacDo);
                callaza_lsDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + callaza_lsZero + callaza_liMesiacOd.ToString() + "01");
                CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value = callaza_lsDate;
                callaza_i_sDatumOd = CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value;
                callaza_lsDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + callaza_lsZero + callaza_liMesiacDo.ToString() + callaza_liPDNY.ToString());
                CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value = callaza_lsDate;
                callaza_i_sDatumDo = CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value;

                return;

            }
            catch (Exception err)
            {
                throw err;
            }
        }

        private void CALLAZA_m_HandleCOB(bool callaza_a_bSablona)
        {

            string callaza_lsCOB = CALLAZA_p_Items["CALLAZA_COB"].CALLAZA_p_Value;

            string callaza_lsPeriod = "";
            // Searches the template rows for the current template. With several matches the last
            // one sets the default period, and the year is filled from the first match only if
            // still empty.
            if (callaza_i_dtZoznamSablon.Rows.Count > 0)
            {
                foreach (System.Data.DataRow callaza_lclRow in callaza_i_dtZoznamSablon.Select("Popis='" + callaza_i_sTemplateSVDPH + "'"))
                {
                    // Any period type other than "M" or "Q" leaves the default period empty and
                    // changes no combo state below.
                    if (callaza_lsCOB == "M")
                    {
                        callaza_lsPeriod = callaza_lclRow["CALLAZA_CM"].ToString();
                    }
                    else if (callaza_lsCOB == "Q")
                    {
                        callaza_lsPeriod = callaza_lclRow["CALLAZA_CS"].ToString();
                    }

                    if (CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value == "")
                    {
                        CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value = callaza_lclRow["CALLAZA_CR"].ToString();
                    }
                }
            }

            // Exactly one of month or quarter is enabled and mandatory. The other is cleared so
            // CALLAZA_m_SetObdobie cannot pick a stale value.
            if (callaza_lsCOB == "M")
            {
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value = string.Empty;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Mandatory = false;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = callaza_lsPeriod;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = true;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Mandatory = true;

            }
            else if (callaza_lsCOB == "Q")
            {
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = string.Empty;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Mandatory = false;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value = callaza_lsPeriod;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = true;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Mandatory = true;
            }

            // With a default period the dates are recomputed at once. Without one the dates are
            // cleared until the user picks a period.
            if (callaza_lsPeriod != "")
            {
                CALLAZA_m_SetObdobie();
            }
            else
            {

                CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value = string.Empty;
                CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value = string.Empty;
                // Only a template change clears and disables both period combos. A period type
                // change by the user keeps the enabled combo for manual input.
                if (callaza_a_bSablona == true)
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

        private void CALLAZA_m_HandleCSAB()
        {
            bool callaza_lbUse = true;
            try
            {

                // The new template is taken from the combo first, so the lookup below uses it.
                callaza_i_sTemplateSVDPH = CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value;

                if (callaza_i_dtZoznamSablon.Rows.Count > 0)
                {                    

                    foreach (System.Data.DataRow callaza_lclRow in callaza_i_dtZoznamSablon.Select("Popis='" + callaza_i_sTemplateSVDPH + "'"))
                    {
                        string callaza_lsStat = callaza_lclRow["Stat"].ToString();
                        
                        // A template whose currency differs from the local currency needs the
                        // module "DPH" + the Stat column to be permitted. If it is not, the combo
                        // and the field go back to callaza_i_sSablonaOld, and the period setup
                        // below is skipped.
                        if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency != callaza_lclRow["U_CALLAZA_MENA"].ToString() && !CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPH" + callaza_lsStat, false, true))
                        {
                            callaza_lbUse = false;
                            CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = callaza_i_sSablonaOld;
                            callaza_i_sTemplateSVDPH = CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value;
                        }
                        else
                        {
                            // Templates with "cz_" in the name force report kind "1", disabled and
                            // optional. All others need the user to choose a report kind.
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

                            callaza_i_sDatabazaSKUP = callaza_lclRow["CALLAZA_SKDB"].ToString();
                            // The hidden group flag comes from the template row. It is read again
                            // in CALLAZA_m_GetValuesSVDPH to decide on the group pre-check.
                            CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = callaza_lclRow["CALLAZA_SKDPH"].ToString();

                            switch (callaza_lsStat)
                            {
                                case "SK":
                                    // For SK, templates svdph2004sk_1 and svdph2009sk_1 hide the
                                    // group option and disable conversion. Other SK templates show
                                    // the group option only when CALLAZA_p_CLCEx is "SK" and a
                                    // group database is set.
                                    switch (CALLAZA_p_TemplateSVDPH)
                                    {
                                        case "svdph2004sk_1":
                                        case "svdph2009sk_1":
                                            CALLAZA_m_SwitchItemEnable("CALLAZA_HSKDPH", false);
                                            CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                                            CALLAZA_p_Items["CALLAZA_HPCM"].CALLAZA_p_SboItem.Enabled = false;
                                            break;
                                        default:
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
                                            break;
                                    }

                                    break;
                                default:
                                    // Non-SK templates never show the group option. Only
                                    // svdph2010cz_1 forces conversion to "N" and disables it.
                                    switch (CALLAZA_p_TemplateSVDPH)
                                    {
                                        case "svdph2010cz_1":
                                            CALLAZA_p_Items["CALLAZA_HPCM"].CALLAZA_p_ValueConverted = "N";
                                            CALLAZA_p_Items["CALLAZA_HPCM"].CALLAZA_p_SboItem.Enabled = false;
                                            break;
                                        default:
                                            CALLAZA_p_Items["CALLAZA_HPCM"].CALLAZA_p_SboItem.Enabled = true;
                                            break;
                                    }
                                    CALLAZA_m_SwitchItemEnable("CALLAZA_HSKDPH", false);
                                    CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                                    break;
                            }
                        }
                    }
                }                    


                // If the template was accepted, the period type is taken from the template row and
                // applied with the template flag, which sets the default period, year and dates.
                if (callaza_lbUse && callaza_i_dtZoznamSablon.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow callaza_lclRow in callaza_i_dtZoznamSablon.Select("Popis='" + callaza_i_sTemplateSVDPH + "'"))
                    {
                        CALLAZA_p_Items["CALLAZA_COB"].CALLAZA_p_Value = callaza_lclRow["CALLAZA_COB"].ToString();
                        CALLAZA_m_HandleCOB(true);
                    } 
                }

            }
            catch (Exception err)
            {
                callaza_lbUse = false;
                throw err;
            }
        }


        private bool CALLAZA_m_TestUdajov()
        {
            
            // Starts false, so only the explicit passing branches return true.
            bool callaza_lbOk = false;

            // Only svdph2004sk_1 and svdph2009sk_1 are limited: a monthly period type gives a
            // message and a false result. Every other template passes.
            if (callaza_i_sTemplateSVDPH == "svdph2004sk_1" || callaza_i_sTemplateSVDPH == "svdph2009sk_1")
            {
                if (CALLAZA_p_Items["CALLAZA_COB"].CALLAZA_p_Value == "M")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_TestUdajov_01");                    
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    callaza_lbOk = true;
                }
            }
            else
            {
                callaza_lbOk = true;             
            }
               
            return (callaza_lbOk);

        }

        private void CALLAZA_m_SetDruhVykazu()
        {
            try
            {
                // Refills the report kind list from select 4 for the current template, then
                // selects the first entry by index. A template change therefore resets the report
                // kind.
                CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CDV"].CALLAZA_p_SboComboBox, callaza_i_sSelectDruhVykazu.Replace("callaza_parameter1", CALLAZA_m_SqlValue(callaza_i_sTemplateSVDPH)), true);
                CALLAZA_p_Items["CALLAZA_CDV"].CALLAZA_p_SboComboBox.Select(0, BoSearchKey.psk_Index);
            }

            catch (Exception e)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SetDruhVykazu :: " + e.Message);
            }
        }

        private void CALLAZA_m_HandleHPCM(string callaza_a_sItemUID)
        {
            // Only "Y" counts as true; any other value, including empty, gives false. The flag is
            // exposed through CALLAZA_p_PrepocetCM.
            if (CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_Value == "Y")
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
