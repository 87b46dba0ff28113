/*
 * Runs a SAPbouiCOM form that collects report settings and produces results from them by calling
 * stored procedures. The settings are a template, a period type with month or quarter and year, a
 * report type, a branch and option check boxes. The constructor loads the query texts, and the
 * load event fills in defaults. The combo, button and validate handlers keep the date range, the
 * template-dependent controls and the import file path in line with the user's choices. The
 * generate button checks mandatory items, reads the template row, increments callaza_i_iFormNumber
 * and calls CALLAZA_m_GetValuesDph, either inline or on an STA thread. That method can run a check
 * query, import an XML file into tables and call a template-specific procedure up to four times,
 * storing the tables in fields that the public properties expose together with callaza_i_bReturn.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO.Compression;
using System.Xml;
using CALLAZA.Base;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using CALLAZA.LEGVYKAZY;
using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDPDPH : CALLAZA_Form
    {

        #region Constructor

        /// <summary>
        /// The add-on object is passed to the base constructor cast to the base add-on type, and it
        /// is also kept in its own typed field so this class can reach members such as
        /// CALLAZA_p_Bussiness and CALLAZA_p_PrefixNamespace. Every string field starts out empty
        /// so that later comparisons with "" behave the same before and after the first template is
        /// chosen.
        /// </summary>
        public CALLAZA_FDPDPH(CALLAZA_AddOn callaza_a_clsAddOn, String callaza_a_sFormName, object callaza_a_ParentObject)
            : base((global::CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {

            callaza_i_sErrMsg = String.Empty;
            callaza_i_sCasovaZnacka = "";
            callaza_i_sTemplateDPH = "";
            callaza_i_sPodlaSkupinyDPH = "";
            callaza_i_sSablonaOld = "";
            callaza_i_sMenaSablony = "";
            callaza_i_sStatSablony = "";
            callaza_i_sDatabazaSKUP = "";
            callaza_i_sCaptionHZAO = "";
            callaza_i_sInputDir = "";
            callaza_i_sFile = "";
            callaza_i_sDatumOd = "";
            callaza_i_sDatumDo = "";
            callaza_i_sFormDPH = "";
            // callaza_i_bReturn starts as true. CALLAZA_m_GetValuesDph sets it to true again at
            // the start of every run, and each failure path there sets it to false.
            callaza_i_bReturn = true;
            callaza_i_sSelectNastavenia = "";
            callaza_i_sSelectSablonaUdaje = "";
            callaza_i_sSelectNastavenia2 = "";
            callaza_i_sSelectZoznamSablon = "";
            callaza_i_sSelectDruhVykazu = "";
            callaza_i_sSelectExecSPDPH = "";
            callaza_i_sSelectZoznamPobociek = "";
            callaza_i_sInsertIntoXMLTable = "";
            callaza_i_sInsertIntoXMLTable1 = "";
            callaza_i_sInsertIntoXMLTable2 = "";
            callaza_i_sInsertIntoXMLTable3 = "";
            callaza_i_sInsertIntoXMLTable4 = "";
            callaza_i_sInsertIntoXMLTable5 = "";
            callaza_i_sInsertIntoXMLTable6 = "";
            // The CALLAZA_p_Bussiness property reads callaza_i_clsAddOn, so this assignment has to
            // come before CALLAZA_m_SettingFormSelects, which reaches the query file through that
            // property.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            CALLAZA_m_SettingFormSelects();

        }

        /// <summary>
        /// Each query text is chosen by its position in the form's SQL source file: 0 and 2 are
        /// settings, 1 is template data, 3 is the template list, 4 is the report types, 5 is the
        /// check procedure call and 6 is the branch list. Positions 7 to 14 are read later, only on
        /// the import path in CALLAZA_m_GetValuesDph. The texts still hold placeholders such as
        /// callaza_parameter1, which callers fill in by plain string replacement before running
        /// them.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 0);
            callaza_i_sSelectSablonaUdaje = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectNastavenia2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectZoznamSablon = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectDruhVykazu = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectExecSPDPH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectZoznamPobociek = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 6);
        }

        #endregion

        #region Public Properties

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // This getter keeps no copy of its own; each call goes through the stored add-on
            // object, so it works from the moment callaza_i_clsAddOn is set.
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }
        /// <summary>
        /// Holds the table from the first procedure call in CALLAZA_m_GetValuesDph. It is assigned
        /// only after any import has finished, and it is cleared, though not set to null, when the
        /// second call fails.
        /// </summary>
        public DataTable CALLAZA_p_ResultDPH
        {
            get { return callaza_i_dtResultDPH; }
        }
        /// <summary>
        /// Holds the second call's result, made only for the generic procedures DPH_1 and DPHCM_1.
        /// It is set to null only just before that call, so on other paths it still holds the value
        /// from an earlier generation.
        /// </summary>
        public DataTable CALLAZA_p_ResultDPH2
        {
            get { return callaza_i_dtResultDPH2; }
        }
        /// <summary>
        /// Holds the result of the call with action "D". That call runs only for CZ templates whose
        /// start date falls before the cut-off in CALLAZA_m_GetValuesDph, and the field is reset
        /// only when the call is made.
        /// </summary>
        public DataTable CALLAZA_p_ResultDPH3
        {
            get { return callaza_i_dtResultDPH3; }
        }
        /// <summary>
        /// Holds the result of the call with action "O". That call runs only after the "D" call has
        /// succeeded, and the field is reset only just before the call.
        /// </summary>
        public DataTable CALLAZA_p_ResultDPH4
        {
            get { return callaza_i_dtResultDPH4; }
        }
        /// <summary>
        /// Holds the template name chosen in the CALLAZA_CSAB combo, in the form the user picked
        /// it. CALLAZA_m_GetValuesDph changes only its own parameter copy when it maps names to
        /// procedure suffixes, so this value stays as chosen.
        /// </summary>
        public String CALLAZA_p_TemplateDPH
        {
            get { return callaza_i_sTemplateDPH; }
        }
        /// <summary>
        /// Reflects the CALLAZA_HZAO check box as it was when CALLAZA_m_HandleHZAO last ran: at
        /// load and on each press of that item.
        /// </summary>
        public bool CALLAZA_p_Zaokruhlovanie
        {
            get { return callaza_i_bZaokruhlovanie; }
        }
        /// <summary>
        /// Reflects the CALLAZA_HPCM check box as it was when CALLAZA_m_HandleHPCM last ran.
        /// </summary>
        public bool CALLAZA_p_PrepocetCM
        {
            get { return callaza_i_bPrepocetCM; }
        }
        /// <summary>
        /// Set only when CALLAZA_m_SetMesacneObdobie or CALLAZA_m_SetKvartalneObdobie fills the
        /// date fields. A date the user types directly into CALLAZA_EOD does not change it.
        /// </summary>
        public String CALLAZA_p_DatumOd
        {
            get { return callaza_i_sDatumOd; }
        }
        public String CALLAZA_p_DatumDo
        {
            get { return callaza_i_sDatumDo; }
        }
        /// <summary>
        /// The period properties return the converted item values. CALLAZA_p_DruhVykazu further
        /// down returns the raw combo value instead.
        /// </summary>
        public string CALLAZA_p_ZdanObdobie
        {
            get { return base.CALLAZA_p_Items["CALLAZA_COB"].CALLAZA_p_ValueConverted; }
        }
        public string CALLAZA_p_Mesiac
        {
            get { return base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_ValueConverted; }
        }
        public string CALLAZA_p_Kvartal
        {
            get { return base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_ValueConverted; }
        }
        public string CALLAZA_p_Rok
        {
            get { return base.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_ValueConverted; }
        }
        /// <summary>
        /// Obtained once in CALLAZA_m_LoadForm and kept for the life of the form. It tags the check
        /// query, every procedure call and every imported row.
        /// </summary>
        public String CALLAZA_p_CasovaZnacka
        {
            get { return callaza_i_sCasovaZnacka; }
        }
        /// <summary>
        /// Incremented once for each generation accepted in CALLAZA_m_GenerujZostavu, before the
        /// calculation starts. It is therefore already the new number while the procedures run.
        /// </summary>
        public int CALLAZA_p_FormNumber
        {
            get { return callaza_i_iFormNumber; }
        }
        /// <summary>
        /// Read from the template row's U_CALLAZA_MENA in CALLAZA_m_GenerujZostavu.
        /// CALLAZA_m_GetValuesDph compares it with the local currency to choose between DPH_1 and
        /// DPHCM_1, and between insert prefixes 7 and 8.
        /// </summary>
        public String CALLAZA_p_MenaSablony
        {
            get { return callaza_i_sMenaSablony; }
        }
        /// <summary>
        /// Returns the raw combo value. The value "3" is the one that turns on the import file
        /// controls in CALLAZA_m_HandleCDP.
        /// </summary>
        public string CALLAZA_p_DruhVykazu
        {
            get { return base.CALLAZA_p_Items["CALLAZA_CDP"].CALLAZA_p_Value; }
        }
        /// <summary>
        /// The country code from the template row's U_CALLAZA_KRAJ. The values "CZ", "PL" and "SK"
        /// are the ones that lead to the currency-based procedure choice.
        /// </summary>
        public String CALLAZA_p_StatSablony
        {
            get { return callaza_i_sStatSablony; }
        }
        /// <summary>
        /// The database name from the template list's CALLAZA_SKDB column. It fills
        /// callaza_DatabazaSKUP in the check query and appears in its blocking message.
        /// </summary>
        public String CALLAZA_p_DatabazaSKUP
        {
            get { return callaza_i_sDatabazaSKUP; }
        }
        /// <summary>
        /// True only for CZ templates outside the dph2010cz_1, dph2011cz_1 and dph2013cz_1 group,
        /// as set in CALLAZA_m_HandleCSAB. When it is true, report type "3" needs an import file
        /// before generating.
        /// </summary>
        public bool CALLAZA_p_Dodatocny
        {
            get { return callaza_i_bDodatocny; }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// The form's own setup runs before the base load event, so the defaults and the selected
        /// template are in place by the time the base handler runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        /// <summary>
        /// The current template is remembered before the change. CALLAZA_m_HandleCSAB can then
        /// restore it if the new template is not permitted.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            // Only the template combo needs its old value remembered. The other combos recompute
            // their effects from the new value alone.
            if (pVal.ItemUID == "CALLAZA_CSAB")
            {
                callaza_i_sSablonaOld = base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// BubbleEvent starts as true. It becomes false only when a template change is refused, and
        /// in that case the base handler is skipped.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            BubbleEvent = true;

            // Only real value changes are handled, so selecting the value that is already there
            // does not recompute anything.
            if (pVal.ItemChanged)
            {
                switch (pVal.ItemUID)
                {
                    // Passing false keeps the month and quarter combos as they are when the
                    // template gives no default. Only a template change, which passes true, clears
                    // and disables both.
                    case "CALLAZA_COB": CALLAZA_m_HandleCOB(false);
                        break;
                    case "CALLAZA_CM":
                    case "CALLAZA_CS":
                    // A change to month, quarter or year recomputes the date fields.
                    // CALLAZA_m_SetObdobie does nothing until the year and either the month or the
                    // quarter are filled in.
                    case "CALLAZA_CR": CALLAZA_m_SetObdobie();
                        break;
                    case "CALLAZA_CSAB":
                        if (pVal.ItemChanged)
                        {
                            // On success, the report type list is reloaded for the new template.
                            // On refusal, CALLAZA_m_HandleCSAB has already put the old template
                            // back into the combo, and the event is stopped.
                            if (CALLAZA_m_HandleCSAB())
                            {
                                CALLAZA_m_SetDruhVykazu();
                            }
                            else
                            {
                                BubbleEvent = false;
                            }
                            // The remembered template is used only for this one change. The next
                            // before-action event stores a fresh value.
                            callaza_i_sSablonaOld = "";
                        }
                        break;
                    // A change of report type only enables or disables the import file field and
                    // its browse button. Their visibility depends on the template.
                    case "CALLAZA_CDP": CALLAZA_m_HandleCDP();
                        break;
                }
            }

            if (BubbleEvent == true)
            {
                base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
            }
        }
        /// <summary>
        /// Each button goes to its own handler, and the base handler runs afterwards for every
        /// item, whichever branch was taken.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BGZ":
                    // Refuses to generate when the template allows an import
                    // (callaza_i_bDodatocny), the report type is "3" and no file is set.
                    // CALLAZA_m_GetValuesDph tests the same condition with a non-empty file to
                    // switch on the import path.
                    if (callaza_i_bDodatocny == true && base.CALLAZA_p_Items["CALLAZA_CDP"].CALLAZA_p_Value == "3" && callaza_i_sFile == "")
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                    }
                    else
                    {
                        // Generation runs in the UI event. Only CALLAZA_m_GenerujZostavu decides
                        // whether the calculation itself moves to a worker thread.
                        CALLAZA_m_GenerujZostavu(callaza_i_sTemplateDPH);
                    }
                    break;
                case "CALLAZA_HZAO":
                    // The flag is refreshed from the check box value after the press. The value
                    // sent to the procedures, however, is read from the item again at calculation
                    // time.
                    CALLAZA_m_HandleHZAO(pVal.ItemUID);
                    break;
                case "CALLAZA_HPCM":
                    CALLAZA_m_HandleHPCM(pVal.ItemUID);
                    break;
                case "CALLAZA_BO":
                    // Reopens the result form for the last generation. This is how the result is
                    // shown after a background run, because that path does not open the form
                    // itself.
                    CALLAZA_m_OpenForm();
                    break;
                case "CALLAZA_BFRV":
                    // The file dialog runs on its own thread, so this handler returns before a
                    // file is chosen. The thread then writes the path into CALLAZA_EFRV.
                    CALLAZA_m_SetFile();
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            // Every validated item is marked as changed, whether or not pVal.ItemChanged is set.
            base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

            // A path typed by hand into the file field is copied to callaza_i_sFile, the value
            // that the generate check and the import use. A path chosen in the dialog reaches the
            // same field from CALLAZA_m_ThreadSetFile.
            if (pVal.ItemChanged && pVal.ItemUID == "CALLAZA_EFRV")
            {
                callaza_i_sFile = base.CALLAZA_p_Items["CALLAZA_EFRV"].CALLAZA_p_Value;
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// While callaza_i_bThread is true the form cannot be closed. In the code shown here, only
        /// CALLAZA_m_ThreadSetFile sets that flag, around its file dialog.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            BubbleEvent = true;


            try
            {
                if (callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
            }
            catch { }

            // The base close handling runs only when closing is allowed.
            if (BubbleEvent == true)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Sets up the form in a fixed order: settings values, the template list and time stamp,
        /// check box flags, the year, the saved template, then the branch and file controls. Any
        /// exception is rethrown, and the settings data supply is disposed in every case.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            CALLAZA_DataSupply callaza_dsNastavenia = null;
            try
            {
                // All six toolbar switches are turned off for this form.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // Query 0 is loaded into the form's data supply, and row 0 is copied into the
                // items before the mode is set.
                base.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia);
                base.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);
                // The form is put into update mode after its items have been filled.
                base.CALLAZA_p_SboForm.Mode = BoFormMode.fm_UPDATE_MODE;

                // The template list is cached once. CALLAZA_m_HandleCOB and CALLAZA_m_HandleCSAB
                // filter it by its Popis column and never query it again.
                callaza_i_dtZoznamSablon = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectZoznamSablon);
                // The time stamp is filled in through the ref parameter and stays fixed for every
                // generation made on this form.
                CALLAZA_p_Bussiness.CALLAZA_m_ZistiCasovuZnacku(ref callaza_i_sCasovaZnacka);

                // Month and quarter stay disabled until a period type is chosen, either by a
                // template through CALLAZA_m_HandleCSAB or by the user.
                base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = false;
                base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = false;

                // Rounding starts switched on, and the flag is updated to match.
                base.CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value = "Y";
                CALLAZA_m_HandleHZAO("CALLAZA_HZAO");
                // The caption is captured here, before CALLAZA_m_HandleCSAB appends a
                // template-dependent suffix. Each later template change then rebuilds the caption
                // from this base text instead of adding to an already extended caption.
                callaza_i_sCaptionHZAO = base.CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_SboCheckBox.Caption;
                CALLAZA_m_HandleHPCM("CALLAZA_HPCM");

                // The year is set before the saved template is applied. CALLAZA_m_HandleCOB only
                // copies the template's year into an empty year combo, so this default wins.
                base.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false).Substring(0, 4);

                // The saved template is applied only when query 2 returns exactly one row and its
                // NazovSablony is not empty. With no row, or several, the form starts with no
                // template.
                callaza_dsNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia2);
                if (callaza_dsNastavenia.CALLAZA_p_Rows.Count == 1)
                {
                    string callaza_sSablona = callaza_dsNastavenia.CALLAZA_p_Rows[0].CALLAZA_p_Columns["NazovSablony"].CALLAZA_p_Value;
                    if (callaza_sSablona != "")
                    {
                        base.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = callaza_sSablona;
                        // The result of CALLAZA_m_HandleCSAB is not checked here.
                        // callaza_i_sSablonaOld is still empty at load, so a refused template
                        // leaves the combo empty, and the report type list is still loaded for
                        // that empty name.
                        CALLAZA_m_HandleCSAB();
                        CALLAZA_m_SetDruhVykazu();
                    }
                }

                // The CALLAZA_CPS value is fixed at "2" and its controls are hidden. Its value
                // still reaches the procedures as callaza_a_sStrana for the five older templates.
                base.CALLAZA_p_Items["CALLAZA_CPS"].CALLAZA_p_Value = "2";
                base.CALLAZA_m_SwitchItemEnable("CALLAZA_CPS", false);
                base.CALLAZA_p_Items["CALLAZA_CPS"].CALLAZA_p_SboItem.Visible = false;
                base.CALLAZA_p_Items["CALLAZA_LPS"].CALLAZA_p_SboItem.Visible = false;

                // The branch controls are shown only when branches are enabled. An empty first
                // entry is added before the list from query 6, so the empty value can be passed on
                // as the branch argument.
                if (CALLAZA_p_Bussiness.CALLAZA_m_EnableBranches() == true)
                {
                    base.CALLAZA_p_Items["CALLAZA_LPOB"].CALLAZA_p_SboItem.Visible = true;
                    base.CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_SboItem.Visible = true;
                    base.CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_SboComboBox.ValidValues.Add("", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "ComboBox", "ValidValues_01"));
                    CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamPobociek, false);
                }
                else
                {
                    // Without branches the combo is hidden and keeps its value, which is what
                    // CALLAZA_m_GenerujDanovePriznanie passes as callaza_a_sPobocka.
                    base.CALLAZA_p_Items["CALLAZA_LPOB"].CALLAZA_p_SboItem.Visible = false;
                    base.CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_SboItem.Visible = false;
                }

                // The reports directory is the folder the file dialog falls back to when no output
                // directory is configured.
                callaza_i_sInputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // Brings the import controls' enabled state into line with the report type left by
                // the steps above.
                CALLAZA_m_HandleCDP();
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                // The local data supply is disposed even when the setup throws.
                if (callaza_dsNastavenia != null) callaza_dsNastavenia.Dispose();
            }

        }

        /// <summary>
        /// Produces the result tables and callaza_i_bReturn for one generation, and shows its own
        /// message boxes for every refusal or error. It can run on the worker thread started by
        /// CALLAZA_m_GenerujDanovePriznanie0. Callers must read callaza_i_bReturn together with
        /// callaza_i_dtResultDPH, because a refused run may leave an older or cleared table behind.
        /// </summary>
        private void CALLAZA_m_GetValuesDph(String callaza_a_sDatumOdRRRRMMDD, String callaza_a_sDatumDoRRRRMMDD, String callaza_a_sZdanObdobie, String callaza_a_sMesiacMM, String callaza_a_sKvartal, String callaza_a_sRokRRRR, String callaza_a_sStrana, String callaza_a_sAktualizuj, String callaza_a_sDruhPriznania, String callaza_a_sPriznakDatumDokladu, String callaza_a_sPriznakZaokruhlenia, String callaza_a_sPrepocetCM, String callaza_a_sTemplateDPH, String callaza_a_sStatSablony, String callaza_a_sPobocka)
        {
            string callaza_localDatabase = string.Empty;
            // The flag is reset for each run, so a failure from an earlier run does not block this
            // one.
            callaza_i_bReturn = true;
            try
            {
                string callaza_sDodatocny = "";


                // callaza_sDodatocny is appended to the action codes. With an import file, action
                // "1" becomes "10" and action "2" becomes "20"; without one they stay "1" and "2".
                if (callaza_i_bDodatocny == true && base.CALLAZA_p_Items["CALLAZA_CDP"].CALLAZA_p_Value == "3" && callaza_i_sFile != "")
                {
                    callaza_sDodatocny = "0";
                }

                // Group mode is read from the check box at calculation time. CALLAZA_m_HandleCSAB
                // sets that check box from the template row's CALLAZA_SKDPH value.
                this.callaza_i_bSkupinovaDPH = base.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value == "Y";

                #region SKUPINOVA DPH_KONTROLA POVOLENIA AKTUALIZOVAT DATA
                if (this.callaza_i_bSkupinovaDPH)
                {
                    // The placeholders are replaced as plain text. The Replace calls run in order,
                    // and a name that is a prefix of another (callaza_Sablona, callaza_Znacka)
                    // would be hit by any earlier Replace that matched its start.
                    string callaza_selectSPDPH = this.callaza_i_sSelectExecSPDPH.Replace("callaza_DatabazaSKUP", this.callaza_i_sDatabazaSKUP);
                    // Dates arrive here already in the yyyyMMdd form built by the caller.
                    callaza_selectSPDPH = callaza_selectSPDPH.Replace("callaza_DatumOd", callaza_a_sDatumOdRRRRMMDD);
                    callaza_selectSPDPH = callaza_selectSPDPH.Replace("callaza_DatumDo", callaza_a_sDatumDoRRRRMMDD);
                    callaza_selectSPDPH = callaza_selectSPDPH.Replace("callaza_ZdanObdobie", callaza_a_sZdanObdobie);
                    callaza_selectSPDPH = callaza_selectSPDPH.Replace("callaza_Mesiac", callaza_a_sMesiacMM);
                    callaza_selectSPDPH = callaza_selectSPDPH.Replace("callaza_Kvartal", callaza_a_sKvartal);
                    callaza_selectSPDPH = callaza_selectSPDPH.Replace("callaza_Rok", callaza_a_sRokRRRR);
                    callaza_selectSPDPH = callaza_selectSPDPH.Replace("callaza_Aktualizuj", callaza_a_sAktualizuj);
                    callaza_selectSPDPH = callaza_selectSPDPH.Replace("callaza_DruhPriznania", callaza_a_sDruhPriznania);
                    callaza_selectSPDPH = callaza_selectSPDPH.Replace("callaza_PrizDatum", callaza_a_sPriznakDatumDokladu);
                    callaza_selectSPDPH = callaza_selectSPDPH.Replace("callaza_ZaokSucty", callaza_a_sPriznakZaokruhlenia);
                    callaza_selectSPDPH = callaza_selectSPDPH.Replace("callaza_PrepocetFC", callaza_a_sPrepocetCM);
                    callaza_selectSPDPH = callaza_selectSPDPH.Replace("callaza_Sablona", callaza_a_sTemplateDPH);
                    callaza_selectSPDPH = callaza_selectSPDPH.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                    // The form number is joined to the company user name with a colon. For
                    // example, form number 3 and user name X give "3:X".
                    callaza_selectSPDPH = callaza_selectSPDPH.Replace("callaza_FormNumber", String.Concat(callaza_i_iFormNumber.ToString(), ":", CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName));
                    // The check query always uses action "1". Unlike the procedure call, it does
                    // not get the "0" suffix for an import.
                    callaza_selectSPDPH = callaza_selectSPDPH.Replace("callaza_Akcia", "1");
                    callaza_selectSPDPH = callaza_selectSPDPH.Replace("callaza_Pobocka", callaza_a_sPobocka);

                    DataTable callaza_dtTable = null;
                    // The check query runs with its result returned as a DataTable through the ref
                    // argument.
                    CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_selectSPDPH, ref callaza_dtTable, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);

                    // An empty check result leaves callaza_i_bReturn true, so the calculation goes
                    // on.
                    if (callaza_dtTable.Rows.Count > 0)
                    {
                        // Cell [0][0] holds the check's status. "0" lets the checks continue, and
                        // any other value stops the calculation and shows cell [0][1] as the
                        // message.
                        if (callaza_dtTable.Rows[0][0].ToString() == "0")
                        {
                            bool callaza_bBlokovany = false;
                            // The blocking test applies only when the result has a
                            // VYPOCET_BLOKOVANY column. The message shows the user code from the
                            // first blocked row, followed by the group database name in brackets.
                            if (callaza_dtTable.Columns.Contains("VYPOCET_BLOKOVANY"))
                            {
                                if (callaza_dtTable.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                                {
                                    callaza_bBlokovany = true;

                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDph_01");
                                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_dtTable.Select("VYPOCET_BLOKOVANY=1")[0]["VYPOCET_BLOKOVANY_UserCode"].ToString() + " (" + callaza_i_sDatabazaSKUP + ")");
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                                    callaza_i_bReturn = false;
                                }
                            }

                            if (!callaza_bBlokovany)
                            {
                                // The currency list is built only when no block was found. It is
                                // shown when any row has a non-empty FCCurrency, and the check
                                // then fails.
                                if (callaza_dtTable.Select("FCCurrency<>''").Length > 0)
                                {
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDph_02");
                                    int cnt = 0;
                                    // The loop lists rows in table order, whatever their
                                    // FCCurrency value, and shows at most ten. For example, twelve
                                    // rows give ten lines and then " ...", while exactly ten rows
                                    // give ten lines without it.
                                    foreach (DataRow callaza_dr in callaza_dtTable.Rows)
                                    {
                                        if (cnt == 10)
                                        {
                                            callaza_i_sErrMsg = callaza_i_sErrMsg + "\n\r ...";
                                            break;
                                        }

                                        callaza_i_sErrMsg = callaza_i_sErrMsg + "\n\r" + callaza_dr["FCCurrency"].ToString() + " " + CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_dr["Datum"].ToString());
                                        cnt++;
                                    }
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                    callaza_i_bReturn = false;
                                }
                            }
                        }
                        else
                        {
                            // Any status other than "0" stops the run before a procedure is
                            // called.
                            callaza_i_bReturn = false;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_dtTable.Rows[0][1].ToString(), 1, "", "", "");
                        }
                    }
                }
                #endregion

                // Reached with callaza_i_bReturn still true when group mode is off, when the check
                // query returned no rows, or when all checks passed.
                if (callaza_i_bReturn)
                {

                    // Counting what is added here: dph2005sk_1 ends with 11 arguments, dph2007sk_1
                    // with 12, dph2009sk_1, dph2009sk_2 and dph2010sk_1 with 13, and any other
                    // template with 12.
                    ArrayList callaza_alParams = new ArrayList();
                    callaza_alParams.Add(callaza_a_sDatumOdRRRRMMDD);
                    callaza_alParams.Add(callaza_a_sDatumDoRRRRMMDD);
                    callaza_alParams.Add(callaza_a_sZdanObdobie);
                    callaza_alParams.Add(callaza_a_sMesiacMM);
                    callaza_alParams.Add(callaza_a_sKvartal);
                    callaza_alParams.Add(callaza_a_sRokRRRR);
                    // The position of every parameter matters, because the stored procedure
                    // receives them in the order they are added. callaza_a_sStrana is included
                    // only for these older templates. Adding it for other templates, or dropping
                    // it here, would shift every following argument.
                    if (callaza_a_sTemplateDPH == "dph2005sk_1" || callaza_a_sTemplateDPH == "dph2007sk_1" || callaza_a_sTemplateDPH == "dph2009sk_1" || callaza_a_sTemplateDPH == "dph2009sk_2" || callaza_a_sTemplateDPH == "dph2010sk_1")
                    {
                        callaza_alParams.Add(callaza_a_sStrana);
                    }
                    // These four values are always present, right after the period values or after
                    // callaza_a_sStrana.
                    callaza_alParams.Add(callaza_a_sAktualizuj);
                    callaza_alParams.Add(callaza_a_sDruhPriznania);
                    callaza_alParams.Add(callaza_a_sPriznakDatumDokladu);
                    callaza_alParams.Add(callaza_a_sPriznakZaokruhlenia);
                    // This test uses the field through CALLAZA_p_TemplateDPH, while the tests
                    // around it use the parameter. CALLAZA_m_GenerujDanovePriznanie passes that
                    // field, so both hold the same name at this point.
                    if (this.CALLAZA_p_TemplateDPH != "dph2005sk_1")
                    {
                        callaza_alParams.Add(callaza_a_sPrepocetCM);
                    }

                    // Only dph2005sk_1 and dph2007sk_1 are called without the template name as an
                    // argument.
                    if (callaza_a_sTemplateDPH != "dph2005sk_1" && callaza_a_sTemplateDPH != "dph2007sk_1")
                    {
                        callaza_alParams.Add(callaza_a_sTemplateDPH);
                    }

                    // callaza_alParams is kept as the shared prefix for every call.
                    // callaza_alParams2 is a shallow copy of it that each call extends with its
                    // own trailing arguments.
                    ArrayList callaza_alParams2 = new ArrayList();
                    // The clone copies the list of references, and all entries here are strings,
                    // so extending the copy leaves callaza_alParams unchanged for the later calls.
                    callaza_alParams2 = (ArrayList)callaza_alParams.Clone();

                    // Templates that are not among the legacy ones take four extra arguments.
                    // These are the user signature, the time stamp, the form number joined with
                    // the user name, and an action code. The action code is "1" followed by
                    // callaza_sDodatocny, so it is "1" for a normal run and "10" when an imported
                    // prior return is being processed.
                    if (callaza_a_sTemplateDPH != "dph2005sk_1" && callaza_a_sTemplateDPH != "dph2007sk_1" && callaza_a_sTemplateDPH != "dph2009sk_1" && callaza_a_sTemplateDPH != "dph2009sk_2" && callaza_a_sTemplateDPH != "dph2010sk_1")
                    {
                        // The first call passes the user signature as text. The later calls pass
                        // an empty string in this position.
                        callaza_alParams2.Add(base.CALLAZA_p_SboCompany.UserSignature.ToString());
                        callaza_alParams2.Add(callaza_i_sCasovaZnacka);
                        callaza_alParams2.Add(String.Concat(callaza_i_iFormNumber.ToString(), ":", CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName));
                        callaza_alParams2.Add(String.Concat("1", callaza_sDodatocny));
                    }
                    // The database argument is the company database in group mode. Otherwise it is
                    // callaza_localDatabase, which this method never changes from string.Empty.
                    // For a non-legacy template the list now holds 17 entries.
                    callaza_alParams2.Add(this.callaza_i_bSkupinovaDPH ? base.CALLAZA_p_SboCompany.CompanyDB : callaza_localDatabase);

                    // Both dph2009sk_ variants call the same procedure, ending in dph2009sk_1. The
                    // legacy test that follows still excludes them because they are in its list.
                    if (callaza_a_sTemplateDPH.IndexOf("dph2009sk_") > -1)
                        callaza_a_sTemplateDPH = "dph2009sk_1";

                    // Every non-legacy template is sent to one of two generic procedures, so the
                    // template name it was chosen by survives only as an argument.
                    if (callaza_a_sTemplateDPH != "dph2005sk_1" && callaza_a_sTemplateDPH != "dph2007sk_1" && callaza_a_sTemplateDPH != "dph2009sk_1" && callaza_a_sTemplateDPH != "dph2009sk_2" && callaza_a_sTemplateDPH != "dph2010sk_1")
                    {
                        // For CZ, PL and SK templates, the currency of the template row decides
                        // the procedure. Equal to the local currency gives DPH_1, and different
                        // gives DPHCM_1. Any other country always gives DPH_1.
                        if (callaza_a_sStatSablony == "CZ" || callaza_a_sStatSablony == "PL" || callaza_a_sStatSablony == "SK")
                        {
                            if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony)
                            {
                                callaza_a_sTemplateDPH = "DPH_1";
                            }
                            else
                            {
                                callaza_a_sTemplateDPH = "DPHCM_1";
                            }
                        }
                        else { callaza_a_sTemplateDPH = "DPH_1"; }
                        // The branch is the last argument, and only the generic procedures get it,
                        // which brings their first call to 18 arguments.
                        callaza_alParams2.Add(callaza_a_sPobocka);
                    }

                    // The procedure name is "sp_" + namespace prefix + add-on code + "_" +
                    // template name, followed by the group suffix taken from
                    // callaza_i_sPodlaSkupinyDPH. That suffix stays empty unless it was set for
                    // dph2007sk_1.
                    CALLAZA_ResultSP callaza_srSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateDPH + this.callaza_i_sPodlaSkupinyDPH, callaza_alParams2, false);
                    // The procedure result is checked in order: a failed call first, then a block,
                    // then the currency list. Only when all three pass is any result kept.
                    if (callaza_srSP.CALLAZA_p_IsError == false)
                    {
                        //pokracujem vo vypocte
                        bool callaza_bBlokovany = false;
                        // Same blocking test as the check query. Here the database name is added
                        // to the message only in group mode, and the run fails through the else
                        // branch further down.
                        if (callaza_srSP.CALLAZA_p_ResultTable.Columns.Contains("VYPOCET_BLOKOVANY"))
                        {
                            if (callaza_srSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                            {
                                if (callaza_srSP.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                                {
                                    callaza_bBlokovany = true;

                                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDph_01");
                                    this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", callaza_srSP.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1")[0]["VYPOCET_BLOKOVANY_UserCode"].ToString() + (this.callaza_i_bSkupinovaDPH ? " (" + base.CALLAZA_p_SboCompany.CompanyDB + ")" : ""));
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                                }
                            }
                        }
                        if (!callaza_bBlokovany)
                        {

                            // Same currency list as after the check query. Here an empty result
                            // table is tested for explicitly before the Select runs.
                            if (callaza_srSP.CALLAZA_p_ResultTable.Rows.Count > 0 && callaza_srSP.CALLAZA_p_ResultTable.Select("FCCurrency<>''").Length > 0)
                            {
                                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDph_02");
                                int cnt = 0;
                                foreach (DataRow callaza_dr in callaza_srSP.CALLAZA_p_ResultTable.Rows)
                                {
                                    if (cnt == 10)
                                    {
                                        this.callaza_i_sErrMsg = this.callaza_i_sErrMsg + "\n\r ...";
                                        break;
                                    }

                                    this.callaza_i_sErrMsg = this.callaza_i_sErrMsg + "\n\r" + callaza_dr["FCCurrency"].ToString() + " " + CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_dr["Datum"].ToString());
                                    cnt++;
                                }
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                                this.callaza_i_bReturn = false;
                            }
                            else
                            {
                                // callaza_sDodatocny is "0" only for a supplementary return (CDP =
                                // "3") that has an imported file. In that case the prior return's
                                // XML is loaded into tables before the result is taken.
                                if (callaza_sDodatocny == "0")
                                {
                                    // The insert prefix comes from query 7 when the template
                                    // currency equals the local currency, and from query 8
                                    // otherwise. That is the same test that chose between DPH_1
                                    // and DPHCM_1.
                                    if (this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == this.callaza_i_sMenaSablony)
                                    {
                                        this.callaza_i_sInsertIntoXMLTable = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 7);
                                    }
                                    else
                                    {
                                        this.callaza_i_sInsertIntoXMLTable = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 8);
                                    }
                                    // Queries 9 to 14 are the insert templates for the record
                                    // tables Veta1 to Veta6. The time stamp and form number are
                                    // filled in now; callaza_Veta and the column placeholders are
                                    // filled in for each row.
                                    this.callaza_i_sInsertIntoXMLTable1 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 9);
                                    this.callaza_i_sInsertIntoXMLTable1 = this.callaza_i_sInsertIntoXMLTable1.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka).Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());
                                    this.callaza_i_sInsertIntoXMLTable2 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 10);
                                    this.callaza_i_sInsertIntoXMLTable2 = this.callaza_i_sInsertIntoXMLTable2.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka).Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());
                                    this.callaza_i_sInsertIntoXMLTable3 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 11);
                                    this.callaza_i_sInsertIntoXMLTable3 = this.callaza_i_sInsertIntoXMLTable3.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka).Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());
                                    this.callaza_i_sInsertIntoXMLTable4 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 12);
                                    this.callaza_i_sInsertIntoXMLTable4 = this.callaza_i_sInsertIntoXMLTable4.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka).Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());
                                    this.callaza_i_sInsertIntoXMLTable5 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 13);
                                    this.callaza_i_sInsertIntoXMLTable5 = this.callaza_i_sInsertIntoXMLTable5.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka).Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());
                                    this.callaza_i_sInsertIntoXMLTable6 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 14);
                                    this.callaza_i_sInsertIntoXMLTable6 = this.callaza_i_sInsertIntoXMLTable6.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka).Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());

                                    // The shared prefix gets the same time stamp and form number
                                    // as the record templates, so every imported row is tagged
                                    // with this generation.
                                    this.callaza_i_sInsertIntoXMLTable = this.callaza_i_sInsertIntoXMLTable.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka);
                                    this.callaza_i_sInsertIntoXMLTable = this.callaza_i_sInsertIntoXMLTable.Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());

                                    // DTDs are skipped and no resolver is set, so reading the
                                    // chosen file does not fetch any external resource.
                                    DataSet ds = new DataSet();
                                    XmlReaderSettings callaza_xmlSettings = new XmlReaderSettings();
                                    callaza_xmlSettings.DtdProcessing = DtdProcessing.Ignore;
                                    callaza_xmlSettings.XmlResolver = null;
                                    using (XmlReader callaza_xmlReader = XmlReader.Create(callaza_i_sFile, callaza_xmlSettings))
                                    {
                                        // DataSet.ReadXml infers one table per repeated element.
                                        // Only tables named Veta1 to Veta6 are imported, and any
                                        // other table in the file is skipped.
                                        ds.ReadXml(callaza_xmlReader);
                                    }
                                    // insert is overwritten for each Veta table. The second switch
                                    // uses it only for those same six names, so a value left over
                                    // from an earlier table is never used.
                                    String insert = "";
                                    foreach (DataTable dt in ds.Tables)
                                    {
                                        switch (dt.TableName)
                                        {
                                            case "Veta1": insert = callaza_i_sInsertIntoXMLTable1.Replace("callaza_Veta", dt.TableName); break;
                                            case "Veta2": insert = callaza_i_sInsertIntoXMLTable2.Replace("callaza_Veta", dt.TableName); break;
                                            case "Veta3": insert = callaza_i_sInsertIntoXMLTable3.Replace("callaza_Veta", dt.TableName); break;
                                            case "Veta4": insert = callaza_i_sInsertIntoXMLTable4.Replace("callaza_Veta", dt.TableName); break;
                                            case "Veta5": insert = callaza_i_sInsertIntoXMLTable5.Replace("callaza_Veta", dt.TableName); break;
                                            case "Veta6": insert = callaza_i_sInsertIntoXMLTable6.Replace("callaza_Veta", dt.TableName); break;
                                        }

                                        switch (dt.TableName)
                                        {
                                            case "Veta1": case "Veta2": case "Veta3": case "Veta4": case "Veta5": case "Veta6":
                                                foreach (DataRow dr in dt.Rows)
                                                {
                                                    // Each row starts again from the filled template, so
                                                    // placeholders replaced for one row do not carry
                                                    // over to the next.
                                                    String callaza_sInsertVeta = insert;
                                                    foreach (DataColumn dc in dt.Columns)
                                                    {
                                                        // Within the template, 'callaza_<column>' becomes
                                                        // the quoted column name and 'hod_<column>' becomes
                                                        // the SQL literal of the value. A placeholder with
                                                        // no matching XML column is left as it is.
                                                        callaza_sInsertVeta = callaza_sInsertVeta.Replace("'callaza_" + dc.ColumnName + "'", "'" + dc.ColumnName + "'");
                                                        callaza_sInsertVeta = callaza_sInsertVeta.Replace("'hod_" + dc.ColumnName + "'", CALLAZA_m_SqlHodnota(dr[dc.ColumnName]));
                                                    }
                                                    // Every row becomes its own SQL command: the shared
                                                    // prefix followed by the row's insert. A file with
                                                    // no Veta tables runs no command, and the procedure
                                                    // result is still used.
                                                    callaza_sInsertVeta = callaza_i_sInsertIntoXMLTable + callaza_sInsertVeta;
                                                    this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_sInsertVeta);
                                                }
                                                break;
                                        }
                                    }
                                }
                                // The first result is stored only after any import, and only when
                                // neither a block nor a currency list stopped the run.
                                callaza_i_dtResultDPH = callaza_srSP.CALLAZA_p_ResultTable;
                                // Only the generic procedures are called again. The second call
                                // passes an empty user signature, the form number as an integer,
                                // and action "2" + callaza_sDodatocny. Its result fills the second
                                // result table.
                                if (callaza_a_sTemplateDPH == "DPHCM_1" || callaza_a_sTemplateDPH == "DPH_1")
                                {
                                    // The list is rebuilt from the shared prefix rather than
                                    // appended to the first call's list. The second call again has
                                    // 18 arguments, but the form number goes in as an integer.
                                    callaza_alParams2.Clear();
                                    callaza_alParams2 = (ArrayList)callaza_alParams.Clone();
                                    callaza_alParams2.Add("");
                                    callaza_alParams2.Add(callaza_i_sCasovaZnacka);
                                    callaza_alParams2.Add(callaza_i_iFormNumber);
                                    callaza_alParams2.Add(String.Concat("2", callaza_sDodatocny));
                                    // This call passes the local database value even in group
                                    // mode, where the first call passed the company database.
                                    callaza_alParams2.Add(callaza_localDatabase);
                                    callaza_alParams2.Add(callaza_a_sPobocka);
                                    callaza_i_dtResultDPH2 = null;
                                    callaza_srSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateDPH + this.callaza_i_sPodlaSkupinyDPH, callaza_alParams2, false);
                                    if (callaza_srSP.CALLAZA_p_IsError == false)
                                    {
                                        callaza_i_dtResultDPH2 = callaza_srSP.CALLAZA_p_ResultTable;
                                        // The extra calls use callaza_i_sTemplateDPH because the
                                        // parameter now holds DPH_1 or DPHCM_1. The start date
                                        // "yyyy-MM-dd" loses its dashes and is parsed as an
                                        // integer, then compared with the cut-off. int.Parse
                                        // throws when the field is empty or not a date in that
                                        // form.
                                        if (callaza_a_sStatSablony == "CZ" && int.Parse(base.CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_ValueConverted.Replace("-", "")) < 20160101 && callaza_i_sTemplateDPH != "dph2010cz_1")
                                        {
                                            callaza_alParams2.Clear();
                                            callaza_alParams2 = (ArrayList)callaza_alParams.Clone();
                                            callaza_alParams2.Add("");
                                            callaza_alParams2.Add(callaza_i_sCasovaZnacka);
                                            callaza_alParams2.Add(callaza_i_iFormNumber);
                                            // Action "D" has no import suffix. Its table goes to
                                            // callaza_i_dtResultDPH3.
                                            callaza_alParams2.Add("D");
                                            callaza_alParams2.Add(callaza_localDatabase);
                                            callaza_alParams2.Add(callaza_a_sPobocka);
                                            callaza_i_dtResultDPH3 = null;
                                            callaza_srSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateDPH + this.callaza_i_sPodlaSkupinyDPH, callaza_alParams2, false);
                                            if (callaza_srSP.CALLAZA_p_IsError == false)
                                            {
                                                callaza_i_dtResultDPH3 = callaza_srSP.CALLAZA_p_ResultTable;

                                                callaza_alParams2.Clear();
                                                callaza_alParams2 = (ArrayList)callaza_alParams.Clone();
                                                callaza_alParams2.Add("");
                                                callaza_alParams2.Add(callaza_i_sCasovaZnacka);
                                                callaza_alParams2.Add(callaza_i_iFormNumber);
                                                // Action "O" runs only after the "D" call succeeded.
                                                // Its table goes to callaza_i_dtResultDPH4.
                                                callaza_alParams2.Add("O");
                                                callaza_alParams2.Add(callaza_localDatabase);
                                                callaza_alParams2.Add(callaza_a_sPobocka);
                                                callaza_i_dtResultDPH4 = null;
                                                callaza_srSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateDPH + this.callaza_i_sPodlaSkupinyDPH, callaza_alParams2, false);
                                                if (callaza_srSP.CALLAZA_p_IsError == false)
                                                {
                                                    callaza_i_dtResultDPH4 = callaza_srSP.CALLAZA_p_ResultTable;
                                                }
                                                else
                                                {
                                                    // A failure of either extra call sets
                                                    // callaza_i_bReturn to false but leaves the first
                                                    // and second results as they are.
                                                    callaza_i_bReturn = false;
                                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_srSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                                                }
                                            }
                                            else
                                            {
                                                callaza_i_bReturn = false;
                                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_srSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // This failure clears the first table's rows rather than
                                        // removing the table, so callaza_i_dtResultDPH stays
                                        // non-null.
                                        callaza_i_bReturn = false;
                                        // If the second call fails, the first result is emptied
                                        // but still kept, and callaza_i_bReturn is false. Callers
                                        // therefore check both the null test and the flag.
                                        callaza_i_dtResultDPH.Clear();
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_srSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Reached only for a block. Its message has already been shown, so no
                            // second box appears.
                            callaza_i_bReturn = false;
                        }
                    }
                    else
                    {
                        // A failed first procedure call shows the error text from the procedure
                        // result, and no result field is changed.
                        callaza_i_bReturn = false;
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_srSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception sets callaza_i_bReturn to false before it is rethrown. In a
                // background run, the catch in CALLAZA_m_GenerujDanovePriznanie then shows it.
                callaza_i_bReturn = false;
                throw ex;
            }
        }

        /// <summary>
        /// Turns one XML cell into an SQL literal for the row insert. Text that parses as an
        /// invariant decimal with an optional leading sign and a decimal point is returned without
        /// quotes. Anything else is quoted, with single quotes doubled. For example, "-12.50" stays
        /// -12.50, "1,5" becomes '1,5', and it's becomes 'it''s'.
        /// </summary>
        private static string CALLAZA_m_SqlHodnota(object callaza_a_oHodnota)
        {
            // DBNull and empty cells give an empty string here, which does not parse as a decimal
            // and so becomes ''.
            string callaza_sHodnota = callaza_a_oHodnota.ToString();
            decimal callaza_dCislo;
            // The style allows neither thousands separators, exponents nor surrounding spaces, so
            // "1 000" or " 5" is quoted as text.
            if (decimal.TryParse(callaza_sHodnota, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out callaza_dCislo))
            {
                return callaza_sHodnota;
            }
            return "'" + callaza_sHodnota.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Validates the form and finds the template row, then starts the calculation in the
        /// foreground or in the background. The parameter is not read, because the template name is
        /// taken from callaza_i_sTemplateDPH. The data supply is disposed and the status bar is
        /// cleared in every case.
        /// </summary>
        private void CALLAZA_m_GenerujZostavu(String callaza_a_sTemplateDPH)
        {
            String callaza_select = String.Empty;
            CALLAZA_DataSupply callaza_dsSablona = null;

            try
            {
                String callaza_sErrMsg;
                // When mandatory items are missing, the message written to callaza_sErrMsg by the
                // check is shown, and nothing else happens.
                if (this.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_sErrMsg))
                {
                    // The group suffix on the next lines is read from this query 2 row only when
                    // there is exactly one row and the template is dph2007sk_1.
                    callaza_dsSablona = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia2);
                    // The group suffix is read from U_CALLAZA_DPH1 only for dph2007sk_1. For other
                    // templates it keeps its earlier value.
                    if (callaza_dsSablona.CALLAZA_p_Rows.Count == 1 & callaza_i_sTemplateDPH == "dph2007sk_1")
                    {
                        String callaza_sDPH1 = callaza_dsSablona.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_DPH1"].CALLAZA_p_Value;
                        callaza_i_sPodlaSkupinyDPH = callaza_sDPH1;
                    }

                    // The template row is found by replacing callaza_parameter1 in query 1 with
                    // the chosen template name.
                    callaza_select = callaza_i_sSelectSablonaUdaje.Replace("callaza_parameter1", callaza_i_sTemplateDPH);
                    callaza_dsSablona = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_select);
                    // callaza_sErrMsg is replaced here so that the message for a missing or
                    // repeated template row is ready if the lookup does not give exactly one row.
                    callaza_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_01");
                    // The result form name is cleared first, so it is empty if the lookup fails,
                    // and CALLAZA_m_OpenForm then has no stale name to open.
                    callaza_i_sFormDPH = "";
                    if (callaza_dsSablona.CALLAZA_p_Rows.Count == 1)
                    {
                        // U_CALLAZA_FORM names the result form that CALLAZA_m_CreateForm opens
                        // after the run.
                        callaza_i_sFormDPH = callaza_dsSablona.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_FORM"].CALLAZA_p_Value.ToString();
                        // The number is raised before the calculation, so the procedures, the
                        // imported rows and the user-name argument all carry the new value.
                        callaza_i_iFormNumber++;
                        CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                        // Currency and country have to be read before the calculation, because
                        // CALLAZA_m_GetValuesDph uses them to choose the procedure and the insert
                        // prefix.
                        callaza_i_sMenaSablony = callaza_dsSablona.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_MENA"].CALLAZA_p_Value.ToString();
                        callaza_i_sStatSablony = callaza_dsSablona.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_KRAJ"].CALLAZA_p_Value.ToString();

                        // The mode is stored in a field because CALLAZA_m_GenerujDanovePriznanie,
                        // which the thread starts, takes no parameters and reads it from there.
                        callaza_i_bGenerovatVPozadi = (base.CALLAZA_p_Items["CALLAZA_HG"].CALLAZA_p_Value == "Y");
                        // In background mode, the calculation runs on an STA thread and the result
                        // form is opened later with CALLAZA_BO. In foreground mode it runs inline
                        // and opens the result right away.
                        if (callaza_i_bGenerovatVPozadi)
                        {
                            CALLAZA_m_GenerujDanovePriznanie0();
                        }
                        else
                        {
                            // In the foreground the open button stays disabled, because the result
                            // form is opened directly on success.
                            base.CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_m_GenerujDanovePriznanie();
                            // Both tests are needed: a refused run can leave a cleared or older
                            // table in callaza_i_dtResultDPH while callaza_i_bReturn is false.
                            if (callaza_i_dtResultDPH != null && callaza_i_bReturn == true)
                            {
                                CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_i_sFormDPH, this);
                            }
                        }

                    }
                    else
                    {
                        // Shown when the template lookup returns no row or more than one.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_sErrMsg, 1, "", "", "");
                    }
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                if (callaza_dsSablona != null) callaza_dsSablona.Dispose();
                // In background mode, this runs as soon as the thread has started, while the
                // calculation is still going.
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Opens the form named by callaza_i_sFormDPH with this form as its parent. Any error is
        /// rethrown with the form and method names in front of its message.
        /// </summary>
        private void CALLAZA_m_OpenForm()
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_i_sFormDPH, this);
            }
            catch (Exception ex)
            {
                // Only the message is carried into the new exception.
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + ex.Message);
            }
        }

        /// <summary>
        /// Starts the calculation on a new thread and returns at once. The UI event finishes while
        /// the thread keeps using the form's items.
        /// </summary>
        private void CALLAZA_m_GenerujDanovePriznanie0()
        {
            try
            {
                System.Threading.Thread callaza_thread = new System.Threading.Thread(new System.Threading.ThreadStart(this.CALLAZA_m_GenerujDanovePriznanie));
                // The apartment state has to be set before Start, or the call throws.
                callaza_thread.SetApartmentState(System.Threading.ApartmentState.STA);
                callaza_thread.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_GenerujDanovePriznanie0 :: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs the calculation with the current form values, both inline and as the background
        /// thread's body. It enables or disables the buttons around the run and handles a form that
        /// was closed during a background run.
        /// </summary>
        private void CALLAZA_m_GenerujDanovePriznanie()
        {
            // A local copy is taken because the finally block resets the field. The catch and
            // finally still need to know whether this run was in the background.
            bool callaza_bGenerovatVPozadi = this.callaza_i_bGenerovatVPozadi;
            try
            {
                if (callaza_bGenerovatVPozadi)
                {
                    // While a background run is going, both buttons are disabled so that no second
                    // run starts and no old result is opened. The generate button is enabled again
                    // in the finally block.
                    base.CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;
                    base.CALLAZA_p_Items["CALLAZA_BGZ"].CALLAZA_p_SboItem.Enabled = false;
                }

                // The date fields come back as "yyyy-MM-dd", so the dashes are stripped to give
                // the yyyyMMdd form the calculation expects. For example, "2024-04-01" becomes
                // "20240401". The fixed "2" is the document-date flag passed as
                // callaza_a_sPriznakDatumDokladu.
                CALLAZA_m_GetValuesDph(base.CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_ValueConverted.Replace("-", ""),
                                    base.CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_ValueConverted.Replace("-", ""),
                                    base.CALLAZA_p_Items["CALLAZA_COB"].CALLAZA_p_Value,
                                    base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value,
                                    base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value,
                                    base.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value,
                                    base.CALLAZA_p_Items["CALLAZA_CPS"].CALLAZA_p_Value,
                                    base.CALLAZA_p_Items["CALLAZA_HAKT"].CALLAZA_p_Value,
                                    base.CALLAZA_p_Items["CALLAZA_CDP"].CALLAZA_p_Value,
                                    "2",
                                    base.CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value,
                                    base.CALLAZA_p_Items["CALLAZA_HPCM"].CALLAZA_p_Value,
                                    callaza_i_sTemplateDPH,
                                    callaza_i_sStatSablony,
                                    base.CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_Value);

                // Only the background path enables the open button and shows the completion
                // message. The foreground path opens the result form in CALLAZA_m_GenerujZostavu
                // instead.
                if (callaza_bGenerovatVPozadi && callaza_i_dtResultDPH != null && callaza_i_bReturn == true)
                {
                    base.CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = true;
                    base.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_GenerujDanovePriznanie_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                }
            }
            catch (Exception ex)
            {
                // An "Invalid Form" error during a background run means the form is gone, so
                // CALLAZA_m_FormNull is called instead of showing a message.
                if (ex.Message.IndexOf("Invalid Form") > -1 && callaza_bGenerovatVPozadi)
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_FormNull(base.CALLAZA_p_SboForm);
                }
                else
                {
                    // Any other error is shown as a message box with the form name in front, and
                    // is not rethrown.
                    base.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_GenerujDanovePriznanie: " + ex.Message, 1, "", "", "");
                }
            }
            finally
            {
                // The generate button is enabled again, including after a failure, unless the form
                // was closed during a background run.
                this.callaza_i_bGenerovatVPozadi = false;
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                try
                {
                    // Enabling the button can fail when the form was closed during a background
                    // run.
                    base.CALLAZA_p_Items["CALLAZA_BGZ"].CALLAZA_p_SboItem.Enabled = true;
                }
                catch (Exception)
                {
                    // In the foreground the error is rethrown. In the background it is ignored,
                    // because the form has gone away.
                    if (!callaza_bGenerovatVPozadi)
                        throw;
                }
            }
        }

        /// <summary>
        /// Fills the date fields only when the year and either the quarter or the month are set.
        /// The quarter wins when both hold values, although CALLAZA_m_HandleCOB normally clears the
        /// one that is not in use.
        /// </summary>
        private void CALLAZA_m_SetObdobie()
        {
            try
            {
                if (base.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value != "")
                {
                    if (base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value != "" || base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value != "")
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
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds the first and last day of the selected month. DateTime.DaysInMonth gives the
        /// length: February of a leap year gives 29, so the end string is the year, then "02", then
        /// "29". The month value is joined as it is, so it must already have two digits, like "02".
        /// </summary>
        private void CALLAZA_m_SetMesacneObdobie()
        {
            try
            {
                String callaza_sDatum;
                int callaza_iPocetDni;

                //spocitava dni za konkretny mesiac
                callaza_iPocetDni = DateTime.DaysInMonth(int.Parse(base.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value), int.Parse(base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value));

                //datum od
                callaza_sDatum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(base.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value + "01");
                // The field is filled with the converted date, and the stored value is then read
                // back from the field rather than from callaza_sDatum.
                base.CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value = callaza_sDatum;
                callaza_i_sDatumOd = base.CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value;

                //datum do
                callaza_sDatum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(base.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value + callaza_iPocetDni);
                // The end date uses the day count from DaysInMonth, which is always two digits (28
                // to 31), so the string keeps eight characters.
                base.CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value = callaza_sDatum;
                callaza_i_sDatumDo = base.CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds the first and last day of the quarter from its number Q. The last month is Q×3,
        /// and the first month is Q×3−2.
        /// </summary>
        private void CALLAZA_m_SetKvartalneObdobie()
        {
            try
            {
                String callaza_sDatum, callaza_sPom = "";
                // int.Parse throws when the quarter is empty or not numeric. CALLAZA_m_SetObdobie
                // calls this method only when the quarter is not empty.
                int callaza_iQuarter = int.Parse(base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value);
                int callaza_iMesiac = callaza_iQuarter * 3;
                int callaza_iMesiacOd = callaza_iMesiac - 2;
                int callaza_iPocetDni;

                // For quarters 1 to 3, both months have one digit and get a leading "0". Quarter
                // 2, for example, gives months 4 to 6, so the start is the year followed by "0401"
                // and the end is the year followed by "0630". Quarter 4 gives months 10 and 12,
                // which need no padding.
                if (callaza_iQuarter < 4) { callaza_sPom = "0"; }

                //spocitava dni za posledny mesiac kvartalu
                callaza_iPocetDni = DateTime.DaysInMonth(int.Parse(base.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value), callaza_iMesiac);

                //datum od
                callaza_sDatum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(base.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + callaza_sPom + callaza_iMesiacOd + "01");
                // The day count comes from the quarter's last month, so the end date is that
                // month's last day.
                base.CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value = callaza_sDatum;
                callaza_i_sDatumOd = base.CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value;

                //datum do
                callaza_sDatum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(base.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + callaza_sPom + callaza_iMesiac + callaza_iPocetDni);
                base.CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value = callaza_sDatum;
                callaza_i_sDatumDo = base.CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sets up the month and quarter combos for the period type: "M" enables month and clears
        /// quarter, and "Q" does the reverse. The default month or quarter and, if the year is
        /// empty, the year come from the rows of the template list whose Popis equals the current
        /// template, and the last matching row wins. Other period values leave both combos as they
        /// are.
        /// </summary>
        private void CALLAZA_m_HandleCOB(bool callaza_a_bSablona)
        {
            String callaza_sCOB = base.CALLAZA_p_Items["CALLAZA_COB"].CALLAZA_p_Value;
            String callaza_sCOS = "";

            if (callaza_i_dtZoznamSablon.Rows.Count > 0)
            {
                foreach (DataRow callaza_drSablona in callaza_i_dtZoznamSablon.Select("Popis='" + callaza_i_sTemplateDPH + "'"))
                {
                    if (callaza_sCOB == "M")
                    {
                        callaza_sCOS = callaza_drSablona["CALLAZA_CM"].ToString();
                    }
                    else if (callaza_sCOB == "Q")
                    {
                        callaza_sCOS = callaza_drSablona["CALLAZA_CS"].ToString();
                    }

                    // The template's year is used only when the year combo is empty, so a year the
                    // user has chosen is kept.
                    if (base.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value == "")
                    {
                        base.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value = callaza_drSablona["CALLAZA_CR"].ToString();
                    }
                }
            }

            if (callaza_sCOB == "M")
            {
                base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value = String.Empty;
                base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = false;
                // The combo that is not used is no longer mandatory, so the mandatory check in
                // CALLAZA_m_GenerujZostavu does not ask for it.
                base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Mandatory = false;

                base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = callaza_sCOS;
                base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = true;
                base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Mandatory = true;
            }
            else if (callaza_sCOB == "Q")
            {
                base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = String.Empty;
                base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = false;
                base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Mandatory = false;

                base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value = callaza_sCOS;
                base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = true;
                base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Mandatory = true;
            }

            // With a default from the template, the date range is computed. Without one, the dates
            // are cleared so that no range from an earlier period type is left behind.
            if (callaza_sCOS != "")
            {
                CALLAZA_m_SetObdobie();
            }
            else
            {
                base.CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value = String.Empty;
                base.CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value = String.Empty;
                // Only a call from a template change clears and disables both combos. A user
                // change of the period type leaves the combo just enabled open for input.
                if (callaza_a_bSablona)
                {
                    base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value = String.Empty;
                    base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = false;
                    base.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Mandatory = false;

                    base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = String.Empty;
                    base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = false;
                    base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Mandatory = false;
                }
            }
        }

        /// <summary>
        /// Applies a newly selected template: it checks that the template is permitted, configures
        /// the dependent controls, and sets the period type from the template row. It returns false
        /// and restores callaza_i_sSablonaOld when the template is refused. Every row of the
        /// template list with a matching Popis is processed.
        /// </summary>
        private bool CALLAZA_m_HandleCSAB()
        {
            bool callaza_bReturn = true;
            try
            {
                this.callaza_i_sTemplateDPH = base.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value;
                if (this.callaza_i_dtZoznamSablon.Rows.Count > 0)
                {
                    // The filter is built by joining the template name into the expression. With
                    // no matching row, nothing is configured, and the method returns true.
                    foreach (DataRow callaza_drSablona in this.callaza_i_dtZoznamSablon.Select("Popis='" + this.callaza_i_sTemplateDPH + "'"))
                    {
                        string callaza_sStatSablony = callaza_drSablona["Stat"].ToString();
                        // A template is refused only when its currency differs from the local
                        // currency and the module "DPH" plus the template's country is not
                        // permitted. A template in local currency is always accepted.
                        if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency != callaza_drSablona["U_CALLAZA_MENA"].ToString() && !CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPH" + callaza_sStatSablony, false, true))
                        {
                            callaza_bReturn = false;
                            base.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = this.callaza_i_sSablonaOld;
                            this.callaza_i_sTemplateDPH = base.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value;
                        }
                        else
                        {
                            // CALLAZA_p_TemplateDPH returns the field that was just set from the
                            // combo, so this is the new template name.
                            String callaza_version = CALLAZA_p_TemplateDPH;
                            switch (callaza_version)
                            {
                                case "dph2005sk_1":
                                    base.CALLAZA_p_Items["CALLAZA_HPCM"].CALLAZA_p_SboItem.Enabled = false;
                                    break;
                                // For these three templates, the CALLAZA_HPCM check box keeps
                                // whatever enabled state the previous template left.
                                case "dph2010cz_1":
                                case "dph2011pl_1":
                                case "dph2011cz_1":
                                    break;
                                default:
                                    base.CALLAZA_p_Items["CALLAZA_HPCM"].CALLAZA_p_SboItem.Enabled = true;
                                    break;
                            }

                            // The group database is stored for every accepted template, even an
                            // empty one. The SK branch uses it to decide whether group mode is
                            // offered.
                            this.callaza_i_sDatabazaSKUP = callaza_drSablona["CALLAZA_SKDB"].ToString();

                            // The group check box takes its value from the template row even when
                            // the branches below hide it. CALLAZA_m_GetValuesDph reads that value
                            // regardless of visibility.
                            base.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = callaza_drSablona["CALLAZA_SKDPH"].ToString();
                            if (callaza_sStatSablony == "SK")
                            {
                                callaza_version = CALLAZA_p_TemplateDPH;
                                if (callaza_version == "dph2005sk_1" || callaza_version == "dph2007sk_1" || callaza_version == "dph2009sk_1" || callaza_version == "dph2009sk_2" || callaza_version == "dph2010sk_1" || callaza_version == "dph2011sk_1")
                                {
                                    base.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKDPH", false);
                                    base.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                                }
                                else
                                {
                                    // For the newer SK templates, group mode is offered only when
                                    // CALLAZA_p_CLCEx is "SK" and a group database is set.
                                    if (this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "SK" && this.callaza_i_sDatabazaSKUP != "")
                                    {
                                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKDPH", true);
                                        base.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = true;
                                    }
                                    else
                                    {
                                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKDPH", false);
                                        base.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                                    }
                                }

                                // The caption is rebuilt from the base text captured at load plus
                                // a suffix for SK templates, so switching templates does not stack
                                // suffixes.
                                base.CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_SboCheckBox.Caption = this.callaza_i_sCaptionHZAO + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_HandleCSAB_01");

                                // SK templates never use the import, so its flag, path and
                                // controls are reset together. Otherwise a path from an earlier CZ
                                // template would still reach CALLAZA_m_GetValuesDph.
                                this.callaza_i_bDodatocny = false;
                                base.CALLAZA_p_Items["CALLAZA_LFRV"].CALLAZA_p_SboItem.Visible = false;
                                base.CALLAZA_p_Items["CALLAZA_EFRV"].CALLAZA_p_Value = "";
                                this.callaza_i_sFile = "";
                                base.CALLAZA_m_SwitchItemEnable("CALLAZA_EFRV", false);
                                base.CALLAZA_p_Items["CALLAZA_EFRV"].CALLAZA_p_SboItem.Visible = false;
                                base.CALLAZA_p_Items["CALLAZA_BFRV"].CALLAZA_p_SboItem.Visible = false;
                            }
                            else
                            {
                                base.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKDPH", false);
                                base.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;

                                base.CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_SboCheckBox.Caption = this.callaza_i_sCaptionHZAO + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_HandleCSAB_02");
                               
                                // Outside CZ, the import controls are hidden and the path is
                                // cleared, in the same way as for SK.
                                if (callaza_sStatSablony != "CZ")
                                {
                                    this.callaza_i_bDodatocny = false;
                                    base.CALLAZA_p_Items["CALLAZA_LFRV"].CALLAZA_p_SboItem.Visible = false;
                                    base.CALLAZA_p_Items["CALLAZA_EFRV"].CALLAZA_p_Value = "";
                                    this.callaza_i_sFile = "";
                                    base.CALLAZA_m_SwitchItemEnable("CALLAZA_EFRV", false);
                                    base.CALLAZA_p_Items["CALLAZA_EFRV"].CALLAZA_p_SboItem.Visible = false;
                                    base.CALLAZA_p_Items["CALLAZA_BFRV"].CALLAZA_p_SboItem.Visible = false;
                                }
                                else
                                {
                                    callaza_version = CALLAZA_p_TemplateDPH;
                                    if (callaza_version == "dph2010cz_1" || callaza_version == "dph2011cz_1" || callaza_version == "dph2013cz_1")
                                    {
                                        this.callaza_i_bDodatocny = false;
                                        base.CALLAZA_p_Items["CALLAZA_LFRV"].CALLAZA_p_SboItem.Visible = false;
                                        base.CALLAZA_p_Items["CALLAZA_EFRV"].CALLAZA_p_Value = "";
                                        this.callaza_i_sFile = "";
                                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_EFRV", false);
                                        base.CALLAZA_p_Items["CALLAZA_EFRV"].CALLAZA_p_SboItem.Visible = false;
                                        base.CALLAZA_p_Items["CALLAZA_BFRV"].CALLAZA_p_SboItem.Visible = false;
                                    }
                                    else
                                    {
                                        // In the code shown here, this is the only place
                                        // callaza_i_bDodatocny becomes true. Whether the file
                                        // field is enabled still depends on the report type,
                                        // through CALLAZA_m_HandleCDP.
                                        this.callaza_i_bDodatocny = true;
                                        base.CALLAZA_p_Items["CALLAZA_LFRV"].CALLAZA_p_SboItem.Visible = true;
                                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_EFRV", true);
                                        base.CALLAZA_p_Items["CALLAZA_EFRV"].CALLAZA_p_SboItem.Visible = true;
                                        base.CALLAZA_p_Items["CALLAZA_BFRV"].CALLAZA_p_SboItem.Visible = true;
                                    }
                                }
                            }

                        }
                    }
                }
                // The period setup runs only for an accepted template. Passing true lets
                // CALLAZA_m_HandleCOB clear both combos when the template gives no default.
                if (callaza_bReturn && this.callaza_i_dtZoznamSablon.Rows.Count > 0)
                {
                    foreach (DataRow callaza_drSablona in this.callaza_i_dtZoznamSablon.Select("Popis='" + this.callaza_i_sTemplateDPH + "'"))
                    {
                        base.CALLAZA_p_Items["CALLAZA_COB"].CALLAZA_p_Value = callaza_drSablona["CALLAZA_COB"].ToString();
                        CALLAZA_m_HandleCOB(true);
                    }
                }
            }
            catch (Exception ex)
            {
                callaza_bReturn = false;
                // An exception rethrows after setting the local flag. The caller therefore never
                // receives the false value, and callaza_i_sSablonaOld is not restored.
                throw ex;
            }
            return callaza_bReturn;
        }

        /// <summary>
        /// Any value other than "Y", including an empty one, turns the flag off.
        /// </summary>
        private void CALLAZA_m_HandleHZAO(String callaza_a_sItemUID)
        {
            if (base.CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_Value == "Y")
            {
                callaza_i_bZaokruhlovanie = true;
            }
            else
            {
                callaza_i_bZaokruhlovanie = false;
            }
        }

        /// <summary>
        /// Same rule as CALLAZA_m_HandleHZAO, for the CALLAZA_HPCM check box.
        /// </summary>
        private void CALLAZA_m_HandleHPCM(String callaza_a_sItemUID)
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

        /// <summary>
        /// Reloads the report types from query 4 for the current template and selects the first
        /// entry by index. Any error is rethrown with the form and method names in front of its
        /// message.
        /// </summary>
        private void CALLAZA_m_SetDruhVykazu()
        {
            try
            {
                CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items["CALLAZA_CDP"].CALLAZA_p_SboComboBox, callaza_i_sSelectDruhVykazu.Replace("callaza_parameter1", callaza_i_sTemplateDPH), true);
                base.CALLAZA_p_Items["CALLAZA_CDP"].CALLAZA_p_SboComboBox.Select(0, BoSearchKey.psk_Index);
            }
            catch (Exception ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SetDruhVykazu :: " + ex.Message);
            }
        }

        /// <summary>
        /// Only report type "3" enables the file field and the browse button. Whether they are
        /// visible is decided by CALLAZA_m_HandleCSAB.
        /// </summary>
        private void CALLAZA_m_HandleCDP()
        {
            Boolean callaza_bPovolit = false;
            if (base.CALLAZA_p_Items["CALLAZA_CDP"].CALLAZA_p_Value == "3") { callaza_bPovolit = true; }
            else { callaza_bPovolit = false; }
            base.CALLAZA_m_SwitchItemEnable("CALLAZA_EFRV", callaza_bPovolit);
            base.CALLAZA_m_SwitchItemEnable("CALLAZA_BFRV", callaza_bPovolit);
        }

        /// <summary>
        /// Opens the file dialog on a new STA thread and returns before the user chooses a file.
        /// The apartment state is set before Start.
        /// </summary>
        private void CALLAZA_m_SetFile()
        {
            try
            {
                System.Threading.Thread callaza_thread = new System.Threading.Thread(new System.Threading.ThreadStart(this.CALLAZA_m_ThreadSetFile));
                callaza_thread.SetApartmentState(System.Threading.ApartmentState.STA);
                callaza_thread.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SetFile :: " + ex.Message);
            }
        }

        /// <summary>
        /// Lets the user pick the XML file to import, starting in the configured output directory.
        /// When no output directory is configured, it starts in the reports directory. The path
        /// goes to callaza_i_sFile and the CALLAZA_EFRV field, and callaza_i_bThread blocks closing
        /// the form until the method ends.
        /// </summary>
        private void CALLAZA_m_ThreadSetFile()
        {
            String callaza_sDir = string.Empty;
            try
            {
                callaza_i_bThread = true;
                //Dir. na ukladanie
                callaza_sDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                // An empty output directory setting falls back to the reports directory kept in
                // callaza_i_sInputDir. The suggested file name is a language text followed by
                // ".xml".
                if (callaza_sDir.Equals(string.Empty))
                {
                    callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_i_sInputDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_sDir))
                {
                    callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_sDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    // When the configured directory does not exist, no dialog opens. The message
                    // shows the directory in place of %par1%, and callaza_i_sFile keeps its
                    // earlier value.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_sDir), 1, "", "", "");
                }

                // The path is written back even when no dialog was shown, so the field always
                // matches callaza_i_sFile.
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EFRV", callaza_i_sFile);

            }
            catch (Exception ex)
            {
                // Errors in this thread are shown here and not rethrown, because no caller is
                // waiting for them.
                base.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFile :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // The flag is cleared in every case, so the form can be closed again even after an
                // error.
                callaza_i_bThread = false;
            }
        }

        #endregion
    }
}
