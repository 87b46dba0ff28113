/*
 * Drives a parameter form whose selections become arguments to database stored procedures, and
 * whose result tables are then read by a follow-up form. Loading reads SQL texts by index from the
 * form's XML source, fills the combos and defaults the year and, when only one settings row
 * exists, the template. Changing the template, period type, month, quarter or year runs handlers
 * that set enabled, visible and mandatory state and recompute the from/to dates. The generate
 * button checks mandatory items, finds the registered follow-up form for the template, then runs
 * the stored-procedure sequence either inline or on a separate STA thread, keeping up to four
 * result tables that the public properties expose. A file picker on its own STA thread fills the
 * file path, and the flag it sets stops the form from closing while it runs.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;
using System.IO;
using CALLAZA.Base.DataSupply;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Fields hold state shared by the event handlers and the generation run; the read-only
    /// properties expose that state to the form created by CALLAZA_m_CreateForm, which receives
    /// this instance as its second argument.
    /// </summary>
    public class CALLAZA_FDPDPH : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// Also the route to CALLAZA_p_Bussiness, so it must be set before anything that reads that
        /// property.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Main result table, taken from the first stored-procedure call. A non-null value together
        /// with callaza_i_bReturn == true is the condition for opening the follow-up form.
        /// </summary>
        private DataTable callaza_i_dtResultDPH = null;
        /// <summary>
        /// Second result table; filled only when the procedure name resolves to DPH_1 or DPHCM_1,
        /// from a call whose action code is "2" plus the optional file suffix.
        /// </summary>
        private DataTable callaza_i_dtResultDPH2 = null;
        /// <summary>
        /// Third result table, from the call with action code "D"; filled only for CZ templates
        /// other than dph2010cz_1 whose from-date is below the cutoff tested in
        /// CALLAZA_m_GetValuesDph.
        /// </summary>
        private DataTable callaza_i_dtResultDPH3 = null;
        /// <summary>
        /// Fourth result table, from the call with action code "O"; it runs under the same
        /// conditions as the third and only after the third has succeeded.
        /// </summary>
        private DataTable callaza_i_dtResultDPH4 = null;
        /// <summary>
        /// Incremented each time generation finds a registered template. The procedures receive it
        /// either as "number:user name" or as the bare number, alongside the time stamp.
        /// </summary>
        private int callaza_i_iFormNumber = 0;
        /// <summary>
        /// Filled once during load by CALLAZA_m_ZistiCasovuZnacku; sent to every procedure call and
        /// substituted into the XML insert statement.
        /// </summary>
        private string callaza_i_sCasovaZnacka = "";
        /// <summary>
        /// Current CALLAZA_CSAB value. It decides which parameters are sent, which procedure name
        /// is built and which template-list rows the handlers match.
        /// </summary>
        private string callaza_i_sTemplateDPH = "";
        /// <summary>
        /// Suffix appended to every procedure name. It is set only when exactly one settings row
        /// exists and the template is dph2007sk_1, from column U_CALLAZA_DPH1; otherwise it is an
        /// empty string.
        /// </summary>
        private string callaza_i_sPodlaSkupinyDPH = "";
        /// <summary>
        /// Mirrors the CALLAZA_HZAO checkbox through CALLAZA_m_HandleHZAO.
        /// </summary>
        private bool callaza_i_bZaokruhlovanie = false;
        /// <summary>
        /// Mirrors the CALLAZA_HPCM checkbox through CALLAZA_m_HandleHPCM.
        /// </summary>
        private bool callaza_i_bPrepocetCM = false;
        /// <summary>
        /// Holds the template value from before a combo change, so a rejected template can be put
        /// back; cleared once the change has been handled.
        /// </summary>
        private string callaza_i_sSablonaOld = "";
        /// <summary>
        /// Template currency from U_CALLAZA_MENA. Comparing it with the local currency chooses
        /// between DPH_1 and DPHCM_1 and between insert statements 7 and 8.
        /// </summary>
        private string callaza_i_sMenaSablony = "";
        /// <summary>
        /// Template country from U_CALLAZA_KRAJ, loaded during generation. CALLAZA_m_HandleCSAB
        /// works from the list's own "Stat" column instead.
        /// </summary>
        private string callaza_i_sStatSablony = "";
        /// <summary>
        /// Loaded once during load; the handlers filter it with a "Popis" filter equal to the
        /// current template to read per-template defaults.
        /// </summary>
        private DataTable callaza_i_dtZoznamSablon;
        /// <summary>
        /// Shared buffer for localized messages; placeholders such as %par1% are replaced in it
        /// before it is shown.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Taken from column CALLAZA_SKDB of the template row. It is substituted into the group
        /// pre-check SQL and shown in the blocked-calculation message, and it must be non-empty for
        /// the group checkbox to appear on SK templates.
        /// </summary>
        private string callaza_i_sDatabazaSKUP = "";
        /// <summary>
        /// Checkbox caption as it was right after load. Each template change appends its suffix to
        /// this base rather than to the current caption, so suffixes do not pile up.
        /// </summary>
        private string callaza_i_sCaptionHZAO = "";
        /// <summary>
        /// Read from CALLAZA_HSKDPH at the start of every calculation; when true, the group
        /// pre-check runs and the company database is passed as a parameter.
        /// </summary>
        private bool callaza_i_bSkupinovaDPH = false;
        /// <summary>
        /// True only for CZ templates outside the three excluded ones. It shows the file controls
        /// and enables the missing-file guard and the XML upload.
        /// </summary>
        private bool callaza_i_bDodatocny = false;
        /// <summary>
        /// Reports directory used as the dialog's start folder when no output directory is
        /// configured.
        /// </summary>
        private string callaza_i_sInputDir = "";
        /// <summary>
        /// Path of the chosen XML file, set by the dialog thread or when CALLAZA_EFRV is edited by
        /// hand, and read whole during calculation.
        /// </summary>
        private string callaza_i_sFile = "";
        /// <summary>
        /// Display-format period start, written by the month and quarter period setters.
        /// </summary>
        private string callaza_i_sDatumOd = "";
        /// <summary>
        /// Display-format period end, written by the month and quarter period setters.
        /// </summary>
        private string callaza_i_sDatumDo = "";
        /// <summary>
        /// True while the file-dialog thread runs; CALLAZA_m_FORM_CLOSE_BeforeActionTRUE refuses to
        /// close the form meanwhile.
        /// </summary>
        private bool callaza_i_bThread = false;
        /// <summary>
        /// Value of CALLAZA_HG at generation time. The generation method copies it into a local at
        /// entry because its finally block resets this field.
        /// </summary>
        private bool callaza_i_bGenerovatVPozadi = false;
        /// <summary>
        /// Follow-up form id taken from U_CALLAZA_FORM; reused by the open-form button after a
        /// background run.
        /// </summary>
        private string callaza_i_sFormDPH = "";
        /// <summary>
        /// Outcome of the last calculation; every blocked, currency-warning or error path sets it
        /// to false.
        /// </summary>
        private bool callaza_i_bReturn = true;
        
        #region Select statements
        /// <summary>
        /// SQL texts read by index from the form's XML source; their placeholders are replaced with
        /// String.Replace before each run.
        /// </summary>
        private string callaza_i_sSelectNastavenia = "";
        private string callaza_i_sSelectSablonaUdaje = "";
        private string callaza_i_sSelectNastavenia2 = "";
        private string callaza_i_sSelectZoznamSablon = "";
        private string callaza_i_sSelectDruhVykazu = "";
        private string callaza_i_sSelectExecSPDPH = "";
        private string callaza_i_sSelectZoznamPobociek = "";
        /// <summary>
        /// Not read at construction; loaded from index 7 or 8 only when a supplemental XML file is
        /// uploaded.
        /// </summary>
        private string callaza_i_sInsertIntoXMLTable = "";
        #endregion
        
        /// <summary>
        /// The add-on is stored before CALLAZA_m_SettingFormSelects runs, because that method
        /// reaches the business object through this field.
        /// </summary>
        public CALLAZA_FDPDPH(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            CALLAZA_m_SettingFormSelects();
        }

        /// <summary>
        /// Reads indexes 0 to 6 in a fixed order; each index must match the order of statements in
        /// the XML source, otherwise a field would hold the wrong SQL.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            this.callaza_i_sSelectNastavenia = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 0);
            this.callaza_i_sSelectSablonaUdaje = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            this.callaza_i_sSelectNastavenia2 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
            this.callaza_i_sSelectZoznamSablon = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
            this.callaza_i_sSelectDruhVykazu = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
            this.callaza_i_sSelectExecSPDPH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 5);
            this.callaza_i_sSelectZoznamPobociek = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 6);
        }

        #region CALLAZA_FDPDPL Properties

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return this.callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Resolved through the add-on each time it is read, not cached.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }
        /// <summary>
        /// Result tables stay null until a calculation reaches the corresponding call; later calls
        /// reset only their own table to null first.
        /// </summary>
        public DataTable CALLAZA_p_ResultDPH
        {
            get { return this.callaza_i_dtResultDPH; }
        }
        public DataTable CALLAZA_p_ResultDPH2
        {
            get { return this.callaza_i_dtResultDPH2; }
        }
        public DataTable CALLAZA_p_ResultDPH3
        {
            get { return this.callaza_i_dtResultDPH3; }
        }
        public DataTable CALLAZA_p_ResultDPH4
        {
            get { return this.callaza_i_dtResultDPH4; }
        }
        public string CALLAZA_p_TemplateDPH
        {
            get { return this.callaza_i_sTemplateDPH; }
        }
        public bool CALLAZA_p_Zaokruhlovanie
        {
            get { return this.callaza_i_bZaokruhlovanie; }
        }
        public bool CALLAZA_p_PrepocetCM
        {
            get { return this.callaza_i_bPrepocetCM; }
        }
        public string CALLAZA_p_DatumOd
        {
            get { return this.callaza_i_sDatumOd; }
        }
        public string CALLAZA_p_DatumDo
        {
            get { return this.callaza_i_sDatumDo; }
        }
        /// <summary>
        /// Period properties read the form items at access time through their converted values, so
        /// they follow later user edits.
        /// </summary>
        public string CALLAZA_p_ZdanObdobie
        {
            get { return this.CALLAZA_p_Items["CALLAZA_COB"].CALLAZA_p_ValueConverted; }
        }
        public string CALLAZA_p_Mesiac
        {
            get { return this.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_ValueConverted; }
        }
        public string CALLAZA_p_Kvartal
        {
            get { return this.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_ValueConverted; }
        }
        public string CALLAZA_p_Rok
        {
            get { return this.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_ValueConverted; }
        }
        public string CALLAZA_p_CasovaZnacka
        {
            get { return this.callaza_i_sCasovaZnacka; }
        }
        public int CALLAZA_p_FormNumber
        {
            get { return this.callaza_i_iFormNumber; }
        }
        public string CALLAZA_p_MenaSablony
        {
            get { return this.callaza_i_sMenaSablony; }
        }
        /// <summary>
        /// Returns the raw combo value, not the converted one; "3" is the value the
        /// supplemental-file logic checks.
        /// </summary>
        public string CALLAZA_p_DruhVykazu
        {
            get { return this.CALLAZA_p_Items["CALLAZA_CDP"].CALLAZA_p_Value; }
        }
        public string CALLAZA_p_StatSablony
        {
            get { return this.callaza_i_sStatSablony; }
        }
        public string CALLAZA_p_DatabazaSKUP
        {
            get { return this.callaza_i_sDatabazaSKUP; }
        }
        public bool CALLAZA_p_Dodatocny
        {
            get { return this.callaza_i_bDodatocny; }
        }
        #endregion

        /// <summary>
        /// The form is filled before the base load handler runs, so base logic sees the loaded
        /// values.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        /// <summary>
        /// Records the template value before the combo changes, so CALLAZA_m_HandleCSAB can restore
        /// it if it rejects the new choice.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_CSAB":
                    {
                        this.callaza_i_sSablonaOld = this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
                        break;
                    }
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Runs after a combo selection and only acts when the value really changed. A rejected
        /// template sets BubbleEvent to false, and the base handler is then skipped.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            if (pVal.ItemChanged)
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_COB":
                        {
                            CALLAZA_m_HandleCOB(false);
                            break;
                        }
                    case "CALLAZA_CM":
                    case "CALLAZA_CS":
                    case "CALLAZA_CR":
                        {
                            CALLAZA_m_SetObdobie();
                            break;
                        }
                    case "CALLAZA_CSAB":
                        {
                            if (pVal.ItemChanged)
                            {
                                if (CALLAZA_m_HandleCSAB())
                                {
                                    CALLAZA_m_SetDruhVykazu();
                                }
                                else
                                {
                                    BubbleEvent = false;
                                }
                            }

                            this.callaza_i_sSablonaOld = "";
                            break;
                        }
                    case "CALLAZA_CDP":
                        {
                            CALLAZA_m_HandleCDP();
                            break;
                        }
                }
            }

            // The base handler runs only while the event is still allowed to bubble.
            if (BubbleEvent)
                base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                // Generation starts with 1 meaning proceed; the guard below can reset it to 0.
                case "CALLAZA_BGZ": // Generuj zostavu
                    {
                        int iGenerujZostavu = 1;

                        // In supplemental mode with kind "3", a file is required, so generation is
                        // refused and a message shown while the path is empty.
                        if (this.callaza_i_bDodatocny && this.CALLAZA_p_Items["CALLAZA_CDP"].CALLAZA_p_Value == "3" && this.callaza_i_sFile == "")
                        {
                            iGenerujZostavu = 0;
                            this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                            CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                        }

                        if (iGenerujZostavu == 1)
                        {
                            CALLAZA_m_GenerujZostavu(this.callaza_i_sTemplateDPH);
                        }
                        break;
                    }
                case "CALLAZA_HZAO": // Zaokruhlenie sucty
                    {
                        CALLAZA_m_HandleHZAO(pVal.ItemUID);
                        break;
                    }
                case "CALLAZA_HPCM": // Prepocet cudzej meny na LocalCurrency
                    {
                        CALLAZA_m_HandleHPCM(pVal.ItemUID);
                        break;
                    }
                case "CALLAZA_BO": // Otvor formular
                    {
                        CALLAZA_m_OpenForm();
                        break;
                    }
                case "CALLAZA_BFRV": // Vyber suboru
                    {
                        CALLAZA_m_SetFile();
                        break;
                    }
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Every validated item is marked as changed so its value is always picked up; a typed path
        /// in CALLAZA_EFRV is copied into the field the upload reads.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true; // chcem, aby sa vo vsetkych pripadoch videla hodnota

            if (pVal.ItemChanged)
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_EFRV":
                        {
                            this.callaza_i_sFile = this.CALLAZA_p_Items["CALLAZA_EFRV"].CALLAZA_p_Value;
                            break;
                        }
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Closing is cancelled while the file-dialog thread runs, since that thread still writes
        /// into this form when it finishes.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                if (this.callaza_i_bThread)
                    BubbleEvent = false;
            }
            catch { }
            
            if (BubbleEvent)
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        #region Form Private Methods
        /// <summary>
        /// The load order matters: settings and combos are filled first, then the template list and
        /// time stamp. Defaults follow, the optional single template is applied, and field
        /// visibility is set last.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            CALLAZA_DataSupply callaza_lclDtSup = null;

            try
            {
                // Toolbar buttons are all switched off for this form.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(this.callaza_i_sSelectNastavenia); // nacita do formu ciselniky
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);
                // The form is put into update mode after the refresh.
                this.CALLAZA_p_SboForm.Mode = SAPbouiCOM.BoFormMode.fm_UPDATE_MODE;

                this.callaza_i_dtZoznamSablon = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectZoznamSablon);
                CALLAZA_p_Bussiness.CALLAZA_m_ZistiCasovuZnacku(ref this.callaza_i_sCasovaZnacka);
                // Month and quarter stay disabled until a period type is chosen in CALLAZA_COB.
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = false;

                // Rounding defaults to on and the flag is synchronized at once; the caption is
                // captured after this so it becomes the base for template suffixes.
                CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value = "Y"; // iniciacia zaokruhlovania sumy DPH zo zaklandu
                this.CALLAZA_m_HandleHZAO("CALLAZA_HZAO");
                this.callaza_i_sCaptionHZAO = this.CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_SboCheckBox.Caption;

                // Only synchronizes the flag with whatever value the data supply loaded; no
                // default is forced.
                this.CALLAZA_m_HandleHPCM("CALLAZA_HPCM"); // iniciacia prepoctu cudzej meny zo zaklandu

                // The year defaults to the first four characters of the current date string, which
                // the call returns with the year first.
                this.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false).Substring(0, 4);

                // ak je len jedna sablona - nastavi sa vo formulari
                callaza_lclDtSup = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(this.callaza_i_sSelectNastavenia2);
                // A template is preselected only when the settings query returns exactly one row
                // with a non-empty template name; the same handlers a user change would trigger
                // then run.
                if (callaza_lclDtSup.CALLAZA_p_Rows.Count == 1)
                {
                    string callaza_lcl_sSablonaPopis = callaza_lclDtSup.CALLAZA_p_Rows[0].CALLAZA_p_Columns["NazovSablony"].CALLAZA_p_Value;

                    if (callaza_lcl_sSablonaPopis != "")
                    {
                        this.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = callaza_lcl_sSablonaPopis;
                        CALLAZA_m_HandleCSAB();
                        CALLAZA_m_SetDruhVykazu();
                    }
                }

                // Poradie spracovania
                this.CALLAZA_p_Items["CALLAZA_CPS"].CALLAZA_p_Value = "2";
                this.CALLAZA_m_SwitchItemEnable("CALLAZA_CPS", false);
                this.CALLAZA_p_Items["CALLAZA_CPS"].CALLAZA_p_SboItem.Visible = false;
                this.CALLAZA_p_Items["CALLAZA_LPS"].CALLAZA_p_SboItem.Visible = false;

                // The branch combo gets a blank first entry ahead of the database list, so
                // choosing no branch passes an empty branch parameter.
                if (this.CALLAZA_p_Bussiness.CALLAZA_m_EnableBranches())
                {
                    this.CALLAZA_p_Items["CALLAZA_LPOB"].CALLAZA_p_SboItem.Visible = true;
                    this.CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_SboItem.Visible = true;
                    this.CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_SboComboBox.ValidValues.Add("", CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "ComboBox", "ValidValues_01"));
                    this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectZoznamPobociek, false);
                }
                else 
                {
                    this.CALLAZA_p_Items["CALLAZA_LPOB"].CALLAZA_p_SboItem.Visible = false;
                    this.CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_SboItem.Visible = false;
                }

                this.callaza_i_sInputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // Brings the file field's enabled state into line with the initial report kind.
                this.CALLAZA_m_HandleCDP();

                return;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The data supply is disposed in every case, including when an exception is
                // rethrown.
                if (callaza_lclDtSup != null)
                    callaza_lclDtSup.Dispose();
            }
        }

        /// <summary>
        /// Runs the whole calculation. An optional group pre-check comes first, then the parameter
        /// lists are built and the main procedure runs, with blocked and currency checks on its
        /// result. An optional XML upload follows, then up to three further calls. The outcome is
        /// left in callaza_i_bReturn and the result tables.
        /// </summary>
        private void CALLAZA_m_GetValuesDph(string callaza_a_sDatumOdRRRRMMDD, string callaza_a_sDatumDoRRRRMMDD, string callaza_a_sZdanObdobie, string callaza_a_sMesiacMM, string callaza_a_sKvartal, string callaza_a_sRokRRRR, string callaza_a_sStrana, string callaza_a_sAktualizuj, string callaza_a_sDruhPriznania, string callaza_a_sPriznakDatumDokladu, string callaza_a_sPriznakZaokruhlenia, string callaza_a_sPrepocetCM, string callaza_a_sTemplateDPH, string callaza_a_sStatSablony, string callaza_a_sPobocka)
        {
            string sResult = "";
            // Reset first, so any failure path below can set it to false and callers see only this
            // run's outcome.
            this.callaza_i_bReturn = true;

            try
            {
                string sDodatocFile = "";
                // With a file in supplemental kind "3", suffix "0" is appended to action codes,
                // turning "1" into "10" and "2" into "20", and the XML upload below is triggered.
                if (this.callaza_i_bDodatocny)
                {
                    if (this.CALLAZA_p_Items["CALLAZA_CDP"].CALLAZA_p_Value == "3" && this.callaza_i_sFile != "")
                    {
                        sDodatocFile = "0"; // dodatocny suhrn vo forme, ale do databazy sa zapise
                    }
                }


                // Group mode is read from the checkbox on every run, not from the template row.
                this.callaza_i_bSkupinovaDPH = this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value == "Y" ? true : false;
                if (this.callaza_i_bSkupinovaDPH)
                {
                    // Every placeholder in the group SQL is replaced by plain text substitution;
                    // the form number is sent as "number:user name" and the action code as "1".
                    string sSelect = this.callaza_i_sSelectExecSPDPH.Replace("callaza_DatabazaSKUP", this.callaza_i_sDatabazaSKUP);
                    sSelect = sSelect.Replace("callaza_DatumOd", callaza_a_sDatumOdRRRRMMDD);
                    sSelect = sSelect.Replace("callaza_DatumDo", callaza_a_sDatumDoRRRRMMDD);
                    sSelect = sSelect.Replace("callaza_ZdanObdobie", callaza_a_sZdanObdobie);
                    sSelect = sSelect.Replace("callaza_Mesiac", callaza_a_sMesiacMM);
                    sSelect = sSelect.Replace("callaza_Kvartal", callaza_a_sKvartal);
                    sSelect = sSelect.Replace("callaza_Rok", callaza_a_sRokRRRR);
                    sSelect = sSelect.Replace("callaza_Aktualizuj", callaza_a_sAktualizuj);
                    sSelect = sSelect.Replace("callaza_DruhPriznania", callaza_a_sDruhPriznania);
                    sSelect = sSelect.Replace("callaza_PrizDatum", callaza_a_sPriznakDatumDokladu);
                    sSelect = sSelect.Replace("callaza_ZaokSucty", callaza_a_sPriznakZaokruhlenia);
                    sSelect = sSelect.Replace("callaza_PrepocetFC", callaza_a_sPrepocetCM);
                    sSelect = sSelect.Replace("callaza_Sablona", callaza_a_sTemplateDPH);
                    sSelect = sSelect.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka);
                    sSelect = sSelect.Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString() + ":" + this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
                    sSelect = sSelect.Replace("callaza_Akcia", "1");
                    sSelect = sSelect.Replace("callaza_Pobocka", callaza_a_sPobocka);

                    DataTable dtResult = null;
                    this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect, ref dtResult, false, this.CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);

                    // An empty result leaves callaza_i_bReturn true, so the main procedure still
                    // runs.
                    if (dtResult.Rows.Count > 0)
                    {
                        // A first column of "0" means the check passed its first stage; any other
                        // value is treated as an error, and the second column is shown as the
                        // message.
                        if (dtResult.Rows[0][0].ToString() == "0")
                        {
                            bool bVypocetBlok = false;
                            // The calculation is blocked if any row has VYPOCET_BLOKOVANY = 1; the
                            // message names the user code of the first such row and the group
                            // database in parentheses.
                            if (dtResult.Columns.Contains("VYPOCET_BLOKOVANY") && dtResult.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                            {
                                bVypocetBlok = true;
                                this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDph_01");
                                this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", dtResult.Select("VYPOCET_BLOKOVANY=1")[0]["VYPOCET_BLOKOVANY_UserCode"].ToString() + " (" + this.callaza_i_sDatabazaSKUP + ")");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                                this.callaza_i_bReturn = false;
                            }

                            // Only when not blocked, rows with a non-empty FCCurrency stop the run
                            // with a list. Lines come from the table rows in order, at most ten,
                            // then " ..." if an eleventh row exists; for 12 rows, rows 0 to 9 are
                            // listed and then " ...".
                            if (bVypocetBlok == false && dtResult.Select("FCCurrency<>''").Length > 0)
                            {
                                this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDph_02");
                                int icnt = 0;
                                foreach (DataRow dr in dtResult.Rows)
                                {
                                    if (icnt == 10)
                                    {
                                        this.callaza_i_sErrMsg += "\n\r" + " ...";
                                        break;
                                    }
                                    this.callaza_i_sErrMsg += "\n\r" + dr["FCCurrency"].ToString() + " " + this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(dr["Datum"].ToString());
                                    icnt++;
                                }
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                                this.callaza_i_bReturn = false;
                            }
                        }
                        else
                        {
                            this.callaza_i_bReturn = false;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(dtResult.Rows[0][1].ToString(), 1, "", "", "");
                        }
                    }
                }

                // Parameters are added by position, so their order must match the procedure
                // signatures exactly.
                if (this.callaza_i_bReturn)
                {
                    //
                    // Parametre pre Stored Procedure
                    //
                    ArrayList alParams = new ArrayList();
                    alParams.Add(callaza_a_sDatumOdRRRRMMDD);
                    alParams.Add(callaza_a_sDatumDoRRRRMMDD);
                    alParams.Add(callaza_a_sZdanObdobie);
                    alParams.Add(callaza_a_sMesiacMM);
                    alParams.Add(callaza_a_sKvartal);
                    alParams.Add(callaza_a_sRokRRRR);

                    // The side parameter is sent only for the five older templates named here.
                    if (callaza_a_sTemplateDPH == "dph2005sk_1" || callaza_a_sTemplateDPH == "dph2007sk_1" || callaza_a_sTemplateDPH == "dph2009sk_1" || callaza_a_sTemplateDPH == "dph2009sk_2" || callaza_a_sTemplateDPH == "dph2010sk_1")
                        alParams.Add(callaza_a_sStrana); // pridana strana ako parameter, pre priznanie s menou > 5 miest

                    alParams.Add(callaza_a_sAktualizuj);
                    alParams.Add(callaza_a_sDruhPriznania);
                    alParams.Add(callaza_a_sPriznakDatumDokladu);
                    alParams.Add(callaza_a_sPriznakZaokruhlenia);
                    // The two oldest templates get no template-name parameter, and dph2005sk_1
                    // also gets no currency-conversion flag.
                    if (this.CALLAZA_p_TemplateDPH != "dph2005sk_1")
                        alParams.Add(callaza_a_sPrepocetCM);
                    if (callaza_a_sTemplateDPH != "dph2005sk_1" && callaza_a_sTemplateDPH != "dph2007sk_1") // v starych jeden parameter nebol dopisany
                        alParams.Add(callaza_a_sTemplateDPH);

                    // alParams stays the shared base list; each call gets its own clone, so
                    // additions for one call never leak into the next.
                    ArrayList alParams2 = new ArrayList();
                    alParams2 = (ArrayList)alParams.Clone();

                    // Newer templates also receive the user signature, time stamp, "number:user
                    // name" and the action code "1" plus the optional suffix.
                    if (!(callaza_a_sTemplateDPH == "dph2005sk_1" || callaza_a_sTemplateDPH == "dph2007sk_1" || callaza_a_sTemplateDPH == "dph2009sk_1" || callaza_a_sTemplateDPH == "dph2009sk_2" || callaza_a_sTemplateDPH == "dph2010sk_1"))
                    {
                        alParams2.Add(this.CALLAZA_p_SboCompany.UserSignature.ToString());
                        alParams2.Add(this.callaza_i_sCasovaZnacka);
                        alParams2.Add(this.callaza_i_iFormNumber.ToString() + ":" + this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
                        alParams2.Add("1" + sDodatocFile);
                    }

                    // In group mode the current company database is appended; otherwise sResult,
                    // which remains an empty string, is appended.
                    alParams2.Add(callaza_i_bSkupinovaDPH ? this.CALLAZA_p_SboCompany.CompanyDB : sResult);

                    // Any dph2009sk_ variant runs the same procedure; "dph2009sk_2" becomes
                    // "dph2009sk_1" for the name built below.
                    if (callaza_a_sTemplateDPH.IndexOf("dph2009sk_") > -1)
                        callaza_a_sTemplateDPH = "dph2009sk_1";

                    // For newer templates the procedure is chosen by country and currency. CZ, PL
                    // or SK with template currency equal to local currency gives DPH_1, a
                    // different currency gives DPHCM_1, and other countries give DPH_1. The name
                    // is "sp_" + prefix + add-on code + "_" + that name + the suffix field, and
                    // the branch is appended as the last parameter.
                    if (!(callaza_a_sTemplateDPH == "dph2005sk_1" || callaza_a_sTemplateDPH == "dph2007sk_1" || callaza_a_sTemplateDPH == "dph2009sk_1" || callaza_a_sTemplateDPH == "dph2009sk_2" || callaza_a_sTemplateDPH == "dph2010sk_1"))
                    {
                        if (callaza_a_sStatSablony == "CZ" || callaza_a_sStatSablony == "PL" || callaza_a_sStatSablony == "SK")
                        {
                            if (this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == this.callaza_i_sMenaSablony)
                            {
                                callaza_a_sTemplateDPH = "DPH_1";
                            }
                            else
                            {
                                callaza_a_sTemplateDPH = "DPHCM_1";
                            }
                        }
                        else
                        {
                            callaza_a_sTemplateDPH = "DPH_1";
                        }

                        alParams2.Add(callaza_a_sPobocka);
                    }

                    //
                    // Spustenie Stored Procedure
                    //
                    CALLAZA.Base.StoredProcs.CALLAZA_ResultSP callaza_lclDtSPDph = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateDPH + this.callaza_i_sPodlaSkupinyDPH, alParams2, false);

                    //
                    // Spracovanie Rowsetu
                    //
                    if (!(callaza_lclDtSPDph.CALLAZA_p_IsError))
                    {
                        // The main result gets the same blocked check as the group pre-check. Here
                        // the company database appears in the message only in group mode, and the
                        // else branch further down marks the run as failed.
                        bool bVypocetBlok = false;

                        if (callaza_lclDtSPDph.CALLAZA_p_ResultTable.Columns.Contains("VYPOCET_BLOKOVANY") && callaza_lclDtSPDph.CALLAZA_p_ResultTable.Rows.Count > 0 && callaza_lclDtSPDph.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                        {
                            bVypocetBlok = true;
                            this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDph_01");
                            this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", callaza_lclDtSPDph.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1")[0]["VYPOCET_BLOKOVANY_UserCode"].ToString() +
                                                                                    (this.callaza_i_bSkupinovaDPH ? " (" + this.CALLAZA_p_SboCompany.CompanyDB + ")" : ""));
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                        }

                        if (bVypocetBlok == false)
                        {
                            // A non-empty currency column again stops the run with a list of at
                            // most ten rows followed by " ...".
                            if (callaza_lclDtSPDph.CALLAZA_p_ResultTable.Rows.Count > 0 && callaza_lclDtSPDph.CALLAZA_p_ResultTable.Select("FCCurrency<>''").Length > 0)
                            {
                                this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDph_02");
                                int icnt = 0;
                                foreach (DataRow dr in callaza_lclDtSPDph.CALLAZA_p_ResultTable.Rows)
                                {
                                    if (icnt == 10) 
                                    {
                                        this.callaza_i_sErrMsg += "\n\r" + " ...";
                                        break;
                                    }
                                    this.callaza_i_sErrMsg += "\n\r" + dr["FCCurrency"].ToString() + " " + this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(dr["Datum"].ToString());
                                    icnt++;
                                }
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                                this.callaza_i_bReturn = false;
                            }
                            else
                            {
                                // With a supplemental file, the statement is chosen by currency
                                // (index 7 for local, 8 otherwise), and time stamp and bare form
                                // number are filled in. The XML declaration is removed and single
                                // quotes are doubled, so the content fits inside a SQL string
                                // literal.
                                if (sDodatocFile == "0")
                                {
                                    if (this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == this.callaza_i_sMenaSablony)
                                    {
                                        this.callaza_i_sInsertIntoXMLTable = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 7);
                                    }
                                    else
                                    {
                                        this.callaza_i_sInsertIntoXMLTable = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 8);
                                    }

                                    this.callaza_i_sInsertIntoXMLTable = this.callaza_i_sInsertIntoXMLTable.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka);
                                    this.callaza_i_sInsertIntoXMLTable = this.callaza_i_sInsertIntoXMLTable.Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());

                                    StreamReader oReader = new StreamReader(this.callaza_i_sFile);
                                    string sFileXMLContent = oReader.ReadToEnd();
                                    sFileXMLContent = sFileXMLContent.Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", "");
                                    sFileXMLContent = sFileXMLContent.Replace("'", "''");
                                    string sUpdateDataForDodatocny = this.callaza_i_sInsertIntoXMLTable.Replace("callaza_FileXMLContent", sFileXMLContent);
                                    // The upload runs before the second call, so procedures called
                                    // with action code "20" can use the stored XML.
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sUpdateDataForDodatocny);
                                }


                                // Stored before the secondary calls; if the second call fails,
                                // this table's rows are cleared.
                                this.callaza_i_dtResultDPH = callaza_lclDtSPDph.CALLAZA_p_ResultTable;

                                // The second call repeats the base list, then adds an empty
                                // string, the time stamp and the bare form number without the user
                                // name, followed by "2" plus suffix, the empty sResult and the
                                // branch.
                                if (callaza_a_sTemplateDPH == "DPHCM_1" || callaza_a_sTemplateDPH == "DPH_1")
                                {
                                    alParams2.Clear();
                                    alParams2 = (ArrayList)alParams.Clone();
                                    alParams2.Add("");
                                    alParams2.Add(this.callaza_i_sCasovaZnacka);
                                    alParams2.Add(this.callaza_i_iFormNumber);
                                    alParams2.Add("2" + sDodatocFile);
                                    alParams2.Add(sResult);
                                    alParams2.Add(callaza_a_sPobocka);

                                    this.callaza_i_dtResultDPH2 = null;
                                    callaza_lclDtSPDph = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateDPH + this.callaza_i_sPodlaSkupinyDPH, alParams2, false);

                                    //
                                    // Spracovanie Rowsetu
                                    //
                                    if (!(callaza_lclDtSPDph.CALLAZA_p_IsError))
                                    {
                                        this.callaza_i_dtResultDPH2 = callaza_lclDtSPDph.CALLAZA_p_ResultTable;
                                        // The third and fourth calls run only for CZ templates
                                        // whose from-date, parsed from the converted value as an
                                        // integer, is below the cutoff constant; dph2010cz_1 is
                                        // skipped.
                                        if (callaza_a_sStatSablony == "CZ" && (Int32.Parse(this.CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_ValueConverted) < 20160101))
                                        {
                                            if (this.CALLAZA_p_TemplateDPH != "dph2010cz_1")
                                            {
                                                // The third call's list matches the second's, except
                                                // that the action code is the fixed "D" with no file
                                                // suffix.
                                                alParams2.Clear();
                                                alParams2 = (ArrayList)alParams.Clone();
                                                alParams2.Add("");
                                                alParams2.Add(this.callaza_i_sCasovaZnacka);
                                                alParams2.Add(this.callaza_i_iFormNumber);
                                                alParams2.Add("D");
                                                alParams2.Add(sResult);
                                                alParams2.Add(callaza_a_sPobocka);

                                                this.callaza_i_dtResultDPH3 = null;
                                                callaza_lclDtSPDph = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateDPH + this.callaza_i_sPodlaSkupinyDPH, alParams2, false);

                                                //
                                                // Spracovanie Rowsetu
                                                //
                                                if (!(callaza_lclDtSPDph.CALLAZA_p_IsError))
                                                {
                                                    this.callaza_i_dtResultDPH3 = callaza_lclDtSPDph.CALLAZA_p_ResultTable;
                                                }
                                                else
                                                {
                                                    this.callaza_i_bReturn = false;
                                                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lclDtSPDph.CALLAZA_p_ErrorDescription, 1, "", "", "");
                                                    // Returning here keeps the first two tables;
                                                    // callaza_i_bReturn false prevents the follow-up
                                                    // form from opening.
                                                    return;
                                                }

                                                // The fourth call is the same again with action code
                                                // "O"; a failure returns with the first three tables
                                                // kept.
                                                alParams2.Clear();
                                                alParams2 = (ArrayList)alParams.Clone();
                                                alParams2.Add("");
                                                alParams2.Add(this.callaza_i_sCasovaZnacka);
                                                alParams2.Add(this.callaza_i_iFormNumber);
                                                alParams2.Add("O");
                                                alParams2.Add(sResult);
                                                alParams2.Add(callaza_a_sPobocka);

                                                this.callaza_i_dtResultDPH4 = null;
                                                callaza_lclDtSPDph = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateDPH + this.callaza_i_sPodlaSkupinyDPH, alParams2, false);

                                                //
                                                // Spracovanie Rowsetu
                                                //
                                                if (!(callaza_lclDtSPDph.CALLAZA_p_IsError))
                                                {
                                                    this.callaza_i_dtResultDPH4 = callaza_lclDtSPDph.CALLAZA_p_ResultTable;
                                                }
                                                else
                                                {
                                                    this.callaza_i_bReturn = false;
                                                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lclDtSPDph.CALLAZA_p_ErrorDescription, 1, "", "", "");
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // If the second call fails, the main table is emptied but
                                        // not set to null; the false flag is what stops the
                                        // follow-up form.
                                        this.callaza_i_bReturn = false;
                                        this.callaza_i_dtResultDPH.Clear();
                                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lclDtSPDph.CALLAZA_p_ErrorDescription, 1, "", "", "");
                                        return;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Reached when the main result was blocked; the message has already
                            // been shown.
                            this.callaza_i_bReturn = false;
                        }
                    }
                    else
                    {
                        // Main procedure error: its description is shown and no table is replaced.
                        this.callaza_i_bReturn = false;
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lclDtSPDph.CALLAZA_p_ErrorDescription, 1, "", "", "");
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // The flag is cleared before rethrowing, so the generation caller does not open a
                // form from stale results.
                this.callaza_i_bReturn = false;
                throw ex;
            }
        }
        /// <summary>
        /// Checks mandatory items, then looks up the template registration. Exactly one row is
        /// required; its form id, currency and country are stored and the form number is
        /// incremented. The calculation then runs inline, opening the follow-up form on success, or
        /// in the background, where the open button later serves that purpose.
        /// </summary>
        private void CALLAZA_m_GenerujZostavu(string callaza_a_sTemplateDPH)
        {
            string callaza_lcl_sSelect = string.Empty;
            CALLAZA_DataSupply callaza_lclDtSup = null;

            try
            {
                //
                // Test nevyplnenych povinnych poloziek
                //
                string callaza_lcl_sResult = "";
                // On failure the out parameter holds the message shown in the last else branch.
                if (this.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_lcl_sResult))
                {
                    callaza_lclDtSup = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(this.callaza_i_sSelectNastavenia2);
                    // Both conditions are evaluated; the procedure-name suffix is set only for
                    // dph2007sk_1 with a single settings row.
                    if (callaza_lclDtSup.CALLAZA_p_Rows.Count == 1 & this.callaza_i_sTemplateDPH == "dph2007sk_1")
                    {
                        this.callaza_i_sPodlaSkupinyDPH = callaza_lclDtSup.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_DPH1"].CALLAZA_p_Value;
                    }

                    callaza_lcl_sSelect = this.callaza_i_sSelectSablonaUdaje.Replace("callaza_parameter1", callaza_a_sTemplateDPH);
                    callaza_lclDtSup = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_lcl_sSelect);
                    // The message is prepared in advance for the case where the template lookup
                    // does not return exactly one row.
                    callaza_lcl_sResult = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_01");

                    this.callaza_i_sFormDPH = "";
                    if (callaza_lclDtSup.CALLAZA_p_Rows.Count == 1) // zaregistrovana sablona s priznanim
                    {
                        this.callaza_i_sFormDPH = callaza_lclDtSup.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_FORM"].CALLAZA_p_Value.ToString();

                        this.callaza_i_iFormNumber++;
                        this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                        this.callaza_i_sMenaSablony = callaza_lclDtSup.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_MENA"].CALLAZA_p_Value.ToString();
                        this.callaza_i_sStatSablony = callaza_lclDtSup.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_KRAJ"].CALLAZA_p_Value.ToString();

                        this.callaza_i_bGenerovatVPozadi = this.CALLAZA_p_Items["CALLAZA_HG"].CALLAZA_p_Value == "Y" ? true : false;
                        // In background mode this method returns as soon as the thread starts, and
                        // its finally block clears the status bar while the calculation is still
                        // running.
                        if (this.callaza_i_bGenerovatVPozadi)
                        {
                            CALLAZA_m_GenerujDanovePriznanie0();
                        }
                        else
                        {
                            // Inline mode disables the open button, since the form is opened
                            // directly below when the run succeeds.
                            this.CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;
                            this.CALLAZA_m_GenerujDanovePriznanie();

                            if (this.callaza_i_dtResultDPH != null && this.callaza_i_bReturn)
                            {
                                CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_i_sFormDPH, this);
                            }
                        }
                    }
                    else
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lcl_sResult, 1, "", "", "");
                    }
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lcl_sResult, 1, "", "", "");
                }
                return;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (callaza_lclDtSup != null)
                    callaza_lclDtSup.Dispose();

                // Runs on every path, including after a rethrow.
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short);
            }
        }

        /// <summary>
        /// Opens the form id stored by the last generation; this lets the user open the results
        /// after a background run.
        /// </summary>
        private void CALLAZA_m_OpenForm()
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm(this.callaza_i_sFormDPH, this);
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + ex.Message);
            }
        }

        /// <summary>
        /// Starts the calculation on a new thread and does not wait for it. SetApartmentState must
        /// be called before Start, and sets the thread to STA.
        /// </summary>
        private void CALLAZA_m_GenerujDanovePriznanie0()
        {
            try
            {
                Thread thGeneratePriz = new Thread(new ThreadStart(CALLAZA_m_GenerujDanovePriznanie));
                thGeneratePriz.SetApartmentState(ApartmentState.STA);
                thGeneratePriz.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GenerujDanovePriznanie0 :: " + ex.Message);
            }
        }
        /// <summary>
        /// The background flag is copied at entry because the finally block resets the field. In
        /// background mode both buttons stay disabled during the run, and the open button is
        /// re-enabled only on success.
        /// </summary>
        private void CALLAZA_m_GenerujDanovePriznanie()
        {
            bool bGeneratedOnBackground = this.callaza_i_bGenerovatVPozadi;

            try
            {
                if (bGeneratedOnBackground)
                {
                CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_BGZ"].CALLAZA_p_SboItem.Enabled = false;
                }

                // Dates are passed with hyphens removed, so a converted value in the form
                // YYYY-MM-DD becomes YYYYMMDD. The document-date flag is the fixed "2", and the
                // side argument comes from the hidden processing-order combo.
                this.CALLAZA_m_GetValuesDph(
                    this.CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_ValueConverted.Replace("-", ""), 
                    this.CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_ValueConverted.Replace("-", ""), 
                    this.CALLAZA_p_Items["CALLAZA_COB"].CALLAZA_p_Value, 
                    this.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value, 
                    this.CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value, 
                    this.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value, 
                    this.CALLAZA_p_Items["CALLAZA_CPS"].CALLAZA_p_Value, 
                    this.CALLAZA_p_Items["CALLAZA_HAKT"].CALLAZA_p_Value, 
                    this.CALLAZA_p_Items["CALLAZA_CDP"].CALLAZA_p_Value, 
                    "2",
                    this.CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value, 
                    this.CALLAZA_p_Items["CALLAZA_HPCM"].CALLAZA_p_Value, 
                    this.callaza_i_sTemplateDPH, 
                    this.callaza_i_sStatSablony,
                    this.CALLAZA_p_Items["CALLAZA_CPOB"].CALLAZA_p_Value);

                // A background run announces success with a message box because the user is no
                // longer waiting on the button handler.
                if (bGeneratedOnBackground && this.callaza_i_dtResultDPH != null && this.callaza_i_bReturn)
                {
                    CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GenerujDanovePriznanie_01"), 
                                                    1, 
                                                    this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                }
            }
            catch (Exception ex)
            {
                // An "Invalid Form" error during a background run means the form went away while
                // the thread worked; the form reference is then released through
                // CALLAZA_m_FormNull instead of showing an error.
                if (!(ex.Message.IndexOf("Invalid Form") > -1 && bGeneratedOnBackground))
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_GenerujDanovePriznanie: " + ex.Message, 1, "", "", "");
                else
                    this.CALLAZA_p_Bussiness.CALLAZA_m_FormNull(this.CALLAZA_p_SboForm);

                return;
            }
            finally
            {
                // Resets background mode so the next generation starts inline unless the checkbox
                // is read as set again.
                this.callaza_i_bGenerovatVPozadi = false;

                try
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short);
                    this.CALLAZA_p_Items["CALLAZA_BGZ"].CALLAZA_p_SboItem.Enabled = true;
                }
                catch (Exception ex)
                {
                    // In background mode, "Invalid Form" while restoring the UI is swallowed; any
                    // other error is rethrown.
                    if (!(ex.Message.IndexOf("Invalid Form") > -1 && bGeneratedOnBackground))
                        throw;
                }
            }
        }

        /// <summary>
        /// Needs a year. When both quarter and month are filled the quarter wins; with neither, the
        /// dates are left unchanged.
        /// </summary>
        private void CALLAZA_m_SetObdobie()
        {
            try
            {
                if (CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value != "")
                {
                    if (CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value != "" || CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value != "")
                    {
                        if (CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value != "")
                            CALLAZA_m_SetKvartalneObdobie();
                        else if (CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value != "")
                            CALLAZA_m_SetMesacneObdobie();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// The month value is concatenated as it stands, so it must already be two digits. For
        /// month "02" of a leap year DaysInMonth gives 29, and the end date is built from year +
        /// "02" + "29".
        /// </summary>
        private void CALLAZA_m_SetMesacneObdobie()
        {
            try
            {
                string sDate;
                int iDays = DateTime.DaysInMonth(Int32.Parse(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value), Int32.Parse(CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value));

                sDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value + "01");
                CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value = sDate;
                this.callaza_i_sDatumOd = CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value;

                sDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value + iDays.ToString());
                CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value = sDate;
                this.callaza_i_sDatumDo = CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Quarter n covers months 3n-2 to 3n, with a "0" prefix for quarters 1 to 3. Quarter 2
        /// gives months "04" to "06" and ends on day 30; quarter 4 gives "10" to "12" with no
        /// prefix and ends on day 31.
        /// </summary>
        private void CALLAZA_m_SetKvartalneObdobie()
        {
            try
            {
                string sDate;
                string sNula = "";

                int iKvartal = Int32.Parse(CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value);
                int iMesiacDo = iKvartal * 3;
                int iMesiacOd = iMesiacDo - 2;

                if (iKvartal < 4)
                {
                    sNula = "0";
                }
                int iDays = DateTime.DaysInMonth(Int32.Parse(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value), iMesiacDo);

                sDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + sNula + iMesiacOd.ToString() + "01");
                CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value = sDate;
                this.callaza_i_sDatumOd = CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value;

                sDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value + sNula + iMesiacDo.ToString() + iDays.ToString());
                CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value = sDate;
                this.callaza_i_sDatumDo = CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Applies the period type. "M" enables and requires the month, while "Q" does the same for
        /// the quarter, clearing the other. Defaults come from the template's list row, and the
        /// year is filled only if empty. With a default the dates are recomputed, otherwise
        /// cleared; when called on a template change, both month and quarter are also disabled.
        /// </summary>
        private void CALLAZA_m_HandleCOB(bool callaza_a_bSablona)
        {
            string sdiCOB = CALLAZA_p_Items["CALLAZA_COB"].CALLAZA_p_Value;
            string sCOB = "";

            if (this.callaza_i_dtZoznamSablon.Rows.Count > 0)
            {
                // With several matching rows the last one wins. For a period type other than "M"
                // or "Q" no default is taken, so the dates are cleared below.
                foreach (DataRow dr in this.callaza_i_dtZoznamSablon.Select("Popis='" + this.callaza_i_sTemplateDPH + "'"))
                {
                    if (sdiCOB == "M")
                        sCOB = dr["CALLAZA_CM"].ToString();
                    else if (sdiCOB == "Q")
                        sCOB = dr["CALLAZA_CS"].ToString();

                    if (CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value == "")
                        CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value = dr["CALLAZA_CR"].ToString();
                }
            }

            if (sdiCOB == "M")
            {
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value = string.Empty;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Mandatory = false;

                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = sCOB;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = true;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Mandatory = true;
            }
            else if (sdiCOB == "Q")
            {
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = string.Empty;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Mandatory = false;

                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Value = sCOB;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_SboItem.Enabled = true;
                CALLAZA_p_Items["CALLAZA_CS"].CALLAZA_p_Mandatory = true;
            }

            if (sCOB != "")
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
        /// Validates and applies a template choice. A currency different from local currency
        /// requires permission for module "DPH" + country; otherwise the old value is restored and
        /// false returned. An accepted template sets the conversion checkbox, group database, group
        /// checkbox visibility, caption suffix and supplemental-file controls, then applies its
        /// default period type.
        /// </summary>
        private bool CALLAZA_m_HandleCSAB()
        {
            bool result = true;
            try
            {
                this.callaza_i_sTemplateDPH = CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value;

                if (this.callaza_i_dtZoznamSablon.Rows.Count > 0)
                {
                    foreach (DataRow dr in this.callaza_i_dtZoznamSablon.Select("Popis='" + this.callaza_i_sTemplateDPH + "'"))
                    {
                        string statSablony = dr["Stat"].ToString();

                        if (this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency != dr["U_CALLAZA_MENA"].ToString() && !this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPH" + statSablony, false, true))
                        {
                            result = false;
                            // The template field is restored from the remembered value and then
                            // re-read, so later steps run against the old template.
                            CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = this.callaza_i_sSablonaOld;
                            this.callaza_i_sTemplateDPH = CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value;
                        }
                        else
                        {
                            // Conversion stays disabled for dph2005sk_1, matching that template's
                            // missing conversion parameter. Three templates keep whatever state
                            // the checkbox already has, and all others enable it.
                            switch (this.CALLAZA_p_TemplateDPH)
                            {
                                case "dph2005sk_1":
                                    this.CALLAZA_p_Items["CALLAZA_HPCM"].CALLAZA_p_SboItem.Enabled = false;
                                    break;
                                case "dph2010cz_1":
                                    break;
                                case "dph2011pl_1":
                                    break;
                                case "dph2011cz_1":
                                    break;
                                default:
                                    this.CALLAZA_p_Items["CALLAZA_HPCM"].CALLAZA_p_SboItem.Enabled = true;
                                    break;
                            }

                            this.callaza_i_sDatabazaSKUP = dr["CALLAZA_SKDB"].ToString();
                            this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = dr["CALLAZA_SKDPH"].ToString();

                            // SK templates never use supplemental files. The group checkbox
                            // appears only for newer SK templates when the add-on's CLCEx is "SK"
                            // and a group database is set.
                            if (statSablony == "SK")
                            {
                                switch (CALLAZA_p_TemplateDPH)
                                {
                                    case "dph2005sk_1":
                                    case "dph2007sk_1":
                                    case "dph2009sk_1":
                                    case "dph2009sk_2":
                                    case "dph2010sk_1":
                                    case "dph2011sk_1":
                                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKDPH", false);
                                        this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                                        break;
                                    default:
                                        if (this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "SK" && this.callaza_i_sDatabazaSKUP != "")
                                        {
                                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKDPH", true);
                                            this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = true;
                                        }
                                        else
                                        {
                                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKDPH", false);
                                            this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                                        }
                                        break;
                                }

                                // Suffix _01 is used for SK templates and _02 for all others, each
                                // appended to the caption captured at load.
                                this.CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_SboCheckBox.Caption = this.callaza_i_sCaptionHZAO + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_HandleCSAB_01");
                                this.callaza_i_bDodatocny = false;

                                this.CALLAZA_p_Items["CALLAZA_LFRV"].CALLAZA_p_SboItem.Visible = false;
                                this.CALLAZA_p_Items["CALLAZA_EFRV"].CALLAZA_p_Value = "";
                                this.callaza_i_sFile = "";
                                this.CALLAZA_m_SwitchItemEnable("CALLAZA_EFRV", false);
                                this.CALLAZA_p_Items["CALLAZA_EFRV"].CALLAZA_p_SboItem.Visible = false;
                                this.CALLAZA_p_Items["CALLAZA_BFRV"].CALLAZA_p_SboItem.Visible = false;
                            }
                            else
                            {
                                this.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKDPH", false);
                                this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                                this.CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_SboCheckBox.Caption = this.callaza_i_sCaptionHZAO + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_HandleCSAB_02");

                                // Non-SK, non-CZ templates hide the file controls and clear any
                                // chosen path.
                                if (statSablony != "CZ")
                                {
                                    this.callaza_i_bDodatocny = false;

                                    this.CALLAZA_p_Items["CALLAZA_LFRV"].CALLAZA_p_SboItem.Visible = false;
                                    this.CALLAZA_p_Items["CALLAZA_EFRV"].CALLAZA_p_Value = "";
                                    this.callaza_i_sFile = "";
                                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_EFRV", false);
                                    this.CALLAZA_p_Items["CALLAZA_EFRV"].CALLAZA_p_SboItem.Visible = false;
                                    this.CALLAZA_p_Items["CALLAZA_BFRV"].CALLAZA_p_SboItem.Visible = false;
                                }
                                else
                                {
                                    // Among CZ templates the three listed hide the file controls;
                                    // every other CZ template switches supplemental mode on.
                                    switch (this.CALLAZA_p_TemplateDPH)
                                    {
                                        case "dph2010cz_1":
                                        case "dph2011cz_1":
                                        case "dph2013cz_1":
                                            this.callaza_i_bDodatocny = false;

                                            this.CALLAZA_p_Items["CALLAZA_LFRV"].CALLAZA_p_SboItem.Visible = false;
                                            this.CALLAZA_p_Items["CALLAZA_EFRV"].CALLAZA_p_Value = "";
                                            this.callaza_i_sFile = "";
                                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_EFRV", false);
                                            this.CALLAZA_p_Items["CALLAZA_EFRV"].CALLAZA_p_SboItem.Visible = false;
                                            this.CALLAZA_p_Items["CALLAZA_BFRV"].CALLAZA_p_SboItem.Visible = false;
                                            break;
                                        default:
                                            this.callaza_i_bDodatocny = true;
                                            this.CALLAZA_p_Items["CALLAZA_LFRV"].CALLAZA_p_SboItem.Visible = true;
                                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_EFRV", true);
                                            this.CALLAZA_p_Items["CALLAZA_EFRV"].CALLAZA_p_SboItem.Visible = true;
                                            this.CALLAZA_p_Items["CALLAZA_BFRV"].CALLAZA_p_SboItem.Visible = true;
                                            break;
                                    }

                                }
                            }
                        }
                    }
                }

                // The period type is applied only for an accepted template, and after the
                // supplemental settings, using the row of the template that finally stands.
                if (result == true && this.callaza_i_dtZoznamSablon.Rows.Count > 0)
                {
                    foreach (DataRow dr in this.callaza_i_dtZoznamSablon.Select("Popis='" + this.callaza_i_sTemplateDPH + "'"))
                    {
                        CALLAZA_p_Items["CALLAZA_COB"].CALLAZA_p_Value = dr["CALLAZA_COB"].ToString();
                        CALLAZA_m_HandleCOB(true);
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                throw ex;
            }
            return result;
        }

        private void CALLAZA_m_HandleHZAO(string callaza_a_sItemUID)
        {
            if (this.CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_Value == "Y")
            {
                this.callaza_i_bZaokruhlovanie = true;
            }
            else
            {
                this.callaza_i_bZaokruhlovanie = false;
            }
        }
        private void CALLAZA_m_HandleHPCM(string callaza_a_sItemUID)
        {
            if (this.CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_Value == "Y")
            {
                this.callaza_i_bPrepocetCM = true;
            }
            else
            {
                this.callaza_i_bPrepocetCM = false;
            }
        }

        /// <summary>
        /// Reloads the report-kind combo for the current template and selects its first entry by
        /// index, so the kind always resets after a template change.
        /// </summary>
        private void CALLAZA_m_SetDruhVykazu()
        {
            try
            {
                this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items["CALLAZA_CDP"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectDruhVykazu.Replace("callaza_parameter1", this.callaza_i_sTemplateDPH), true);
                this.CALLAZA_p_Items["CALLAZA_CDP"].CALLAZA_p_SboComboBox.Select(0, SAPbouiCOM.BoSearchKey.psk_Index);
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SetDruhVykazu :: " + ex.Message);
            }
        }
        /// <summary>
        /// Kind "3" enables the file field and browse button; other kinds disable them without
        /// clearing an already chosen path.
        /// </summary>
        private void CALLAZA_m_HandleCDP()
        {
            bool enabled = false;

            if (CALLAZA_p_Items["CALLAZA_CDP"].CALLAZA_p_Value == "3") // dodatocny suhrn
            {
                enabled = true;
            }
            else
            {
                enabled = false;
            }

            CALLAZA_m_SwitchItemEnable("CALLAZA_EFRV", enabled);
            CALLAZA_m_SwitchItemEnable("CALLAZA_BFRV", enabled);
        }
        /// <summary>
        /// The file dialog runs on its own STA thread, whose apartment state is set before Start.
        /// </summary>
        private void CALLAZA_m_SetFile()
        {
            try
            {
                Thread thGetFile = new Thread(new ThreadStart(CALLAZA_m_ThreadSetFile));
                thGetFile.SetApartmentState(ApartmentState.STA);
                thGetFile.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SetFile :: " + ex.Message);
            }
        }
        /// <summary>
        /// Sets the close-blocking flag for the duration of the dialog. With no output directory
        /// configured the dialog opens in the reports directory; with an existing one it opens
        /// there. A missing directory only shows a message and leaves the path unchanged. The path
        /// is then written into CALLAZA_EFRV.
        /// </summary>
        private void CALLAZA_m_ThreadSetFile()
        {
            string sOutputDir = string.Empty;

            try
            {
                this.callaza_i_bThread = true;

                sOutputDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                if (sOutputDir.Equals(string.Empty))
                    this.callaza_i_sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.callaza_i_sInputDir, CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                else
                {
                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sOutputDir))
                        this.callaza_i_sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(sOutputDir, CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                    else
                    {
                        this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg.Replace("%par1%", sOutputDir), 1, "", "", "");
                    }
                }

                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EFRV", this.callaza_i_sFile);

                return;
            }
            catch (Exception ex)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFile :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                return;
            }
            finally
            {
                // Cleared on every path, so the form can be closed again even after a dialog
                // error.
                this.callaza_i_bThread = false;
            }
        }
        #endregion
    }
}
