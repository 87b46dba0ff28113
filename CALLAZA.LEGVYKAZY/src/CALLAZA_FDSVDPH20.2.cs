/*
 * Drives a form that takes its data from a parent CALLAZA_FDPSVDPH form. On load it copies the
 * parent's values, first result row and two result tables into its items and matrices, and
 * completes an SQL command template that the constructor loads and the close handler runs. Buttons
 * print through CALLAZA_Vykazy and two list printers, or open CALLAZA_FZDSVDPH child forms. Other
 * buttons start one of two STA worker threads: an XML export, or an identifier check through
 * CALLAZA_VatService that colours matrix cells. The close handler shares two flags with these
 * threads: one cancels a close during export, the other is cleared to stop the check.
 */
using System;
using System.Data;
using System.Collections;
using System.Threading;

using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.VatService;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDSVDPH20 : CALLAZA_Form
    {
        #region Definicia Delegate a Event pre CALLAZA_Inserting

        /// <summary>
        /// Raised by CALLAZA_m_OnInserting once for each identifier checked in
        /// CALLAZA_m_ThreadOverenieICDPH. The check subscribes CALLAZA_m_OnOverenieICDPH only for
        /// its own run, so the progress bar follows the count and position. The event is raised on
        /// the worker thread, so handlers run there too.
        /// </summary>
        public event callaza_InsertingEventHandler callaza_Inserting;

        #endregion

        #region Konstruktory

        /// <summary>
        /// Stores the add-on, resolves the parent and loads the SQL template, and touches no items.
        /// Items are filled later in CALLAZA_m_LoadForm, which runs from CALLAZA_m_FormLoadEvent.
        /// </summary>
        public CALLAZA_FDSVDPH20(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            #region Inicializacia globalnych premennych

            // Strings start empty rather than null, so later Replace calls and comparisons, such
            // as the group-database check in CALLAZA_m_LoadForm, get a string to work on.
            callaza_i_sErrMsg = string.Empty;
            callaza_i_TemplateSVDPHDir = "";
            callaza_i_OutputFdfDir = "";
            callaza_i_sDatumOd = "";
            callaza_i_sDatumDo = "";
            callaza_i_sICDPH = "";
            callaza_i_sCasovaZnacka = "";
            callaza_i_sMenaSablony = "";
            callaza_i_sDatabazaSKUP = "";
            callaza_i_sSelectExecSVDPH = "";

            #endregion

            // Must be stored before the two calls below, because CALLAZA_m_SettingFormSelects
            // reaches the business layer through CALLAZA_p_AddOn, which returns this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            CALLAZA_m_SettingParentForms();
            CALLAZA_m_SettingFormSelects();
        }

        /// <summary>
        /// Keeps a typed reference to the parent only when its runtime type name matches exactly. A
        /// parent of any other type, or a subclass, leaves callaza_i_clsFDPSVDPH unset, yet
        /// CALLAZA_m_LoadForm reads from it at once.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH")
                {
                    callaza_i_clsFDPSVDPH = (CALLAZA_FDPSVDPH)CALLAZA_p_ParentObject;
                }
            }
        }

        /// <summary>
        /// Loads SQL command number 1 from the form's SQL source file. CALLAZA_m_LoadForm later
        /// fills callaza_Znacka, callaza_FormNumber, callazaProcName and callaza_Sablona.
        /// callaza_DatabazaSKUP1, callaza_DatabazaSKUP2 and callaza_Akcia stay in the field and are
        /// filled only on copies at close.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            callaza_i_sSelectExecSVDPH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            // Every occurrence of the placeholder becomes prefix plus code joined without a
            // separator; prefix "P" and code "C" give "PC".
            callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
        }

        #endregion

        #region CALLAZA_Properties

        public CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; } }
        public CALLAZA_FDPSVDPH CALLAZA_p_ParentFormFDPSVDPH { get { return callaza_i_clsFDPSVDPH; } }
        public string CALLAZA_p_DatumOd { get { return callaza_i_sDatumOd; } }
        public string CALLAZA_p_DatumDo { get { return callaza_i_sDatumDo; } }
        /// <summary>
        /// The period values are read through CALLAZA_p_ValueConverted, while the company name and
        /// the address parts below use the raw CALLAZA_p_Value.
        /// </summary>
        public string CALLAZA_p_Mesiac { get { return CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted; } }
        public string CALLAZA_p_Kvartal { get { return CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted; } }
        public string CALLAZA_p_Rok { get { return CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted; } }
        public string CALLAZA_p_ICDPH { get { return callaza_i_sICDPH; } }
        public string CALLAZA_p_NazovFirmy { get { return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; } }
        /// <summary>
        /// Joins four items as "EUL ECUL, EPSC EOBEC", so the values A, 1, P and C give "A 1, P C".
        /// The separators are always added, so four empty items still give " ,  ".
        /// </summary>
        public string CALLAZA_p_Adresa { get { return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + ", " + CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_EOBEC"].CALLAZA_p_Value; } }
        public string CALLAZA_p_CasovaZnacka { get { return callaza_i_sCasovaZnacka; } }
        public int CALLAZA_p_FormNumber { get { return callaza_i_iFormNumber; } }
        public string CALLAZA_p_MenaSablony { get { return callaza_i_sMenaSablony; } }
        public bool CALLAZA_p_SkupinovaDPH { get { return callaza_i_bSkupinovaDPH; } }
        public string CALLAZA_p_DatabazaSKUP { get { return callaza_i_sDatabazaSKUP; } }
        /// <summary>
        /// Returns an empty string when option item CALLAZA_OZDTV1 holds "1", and "E" for any other
        /// value, including empty. Both list printers receive it as their output type.
        /// </summary>
        private string CALLAZA_p_TypVystupu { get { return (CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "1" ? @"" : @"E"); } }
        /// <summary>
        /// Set to 1 by CALLAZA_BD or 2 by CALLAZA_BD2 just before the child form is created with
        /// this form as its parent, so the child can read which button opened it.
        /// </summary>
        public int CALLAZA_p_Pane { get { return callaza_i_iPane; } }

        #endregion

        #region CALLAZA_Override_Event

        /// <summary>
        /// This form's data is loaded before the base load handler runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Runs before a close. While the XML export thread runs, the close is cancelled.
        /// Otherwise, if the identifier check is running, its flag is cleared: the worker's loops
        /// stop at their next test and the summary is skipped, while the close goes ahead. Any
        /// exception here is swallowed, so it cannot block the close.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                // Set only inside CALLAZA_m_ThreadSaveToXML and cleared in its finally block.
                if (callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
                else if (callaza_i_bThreadOverenieICDPH)
                {
                    // This is the only place outside the worker that clears the flag; the worker
                    // polls it in every phase.
                    callaza_i_bThreadOverenieICDPH = false;
                }
            }
            catch { }

            // The base handler sees only closes that were not cancelled above.
            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Runs after the close. Executes the finished SQL command with action value 3: first for
        /// the company database, then, in group mode, for the group database in both slots. Each
        /// run builds a local copy, so the field keeps its placeholders for the second run. The
        /// returned tables are not used.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            string callaza_Select = callaza_i_sSelectExecSVDPH.Replace("callaza_DatabazaSKUP1", CALLAZA_p_SboCompany.CompanyDB);
            // Outside group mode the second database slot is replaced with an empty string.
            callaza_Select = callaza_Select.Replace("callaza_DatabazaSKUP2", (callaza_i_bSkupinovaDPH ? CALLAZA_p_SboCompany.CompanyDB : ""));
            // Changes the procedure name set at load from SVDPH_1 to SVDPH_13, and SVDPHCM_1 to
            // SVDPHCM_13. The match includes the closing quote, so only the whole name changes.
            // "SVDPH_1" plus a quote never matches inside "SVDPHCM_1", so the two replacements are
            // independent.
            callaza_Select = callaza_Select.Replace(@"SVDPH_1""", @"SVDPH_13""");
            callaza_Select = callaza_Select.Replace(@"SVDPHCM_1""", @"SVDPHCM_13""");
            // The action placeholder is replaced only in the string passed to the call, not in
            // callaza_Select.
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_Select.Replace("callaza_Akcia", "3"));

            if (callaza_i_bSkupinovaDPH)
            {
                // The group run starts again from the field, with the group database name in both
                // slots.
                callaza_Select = callaza_i_sSelectExecSVDPH.Replace("callaza_DatabazaSKUP1", callaza_i_sDatabazaSKUP);
                callaza_Select = callaza_Select.Replace("callaza_DatabazaSKUP2", callaza_i_sDatabazaSKUP);
                CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_Select.Replace("callaza_Akcia", "3"));
            }

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// The pane buttons set the SAPbouiCOM PaneLevel before the press is processed. Errors are
        /// shown in a message box. The base handler runs in finally, so BubbleEvent is assigned on
        /// every path.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    #region Pane Navigacne buttony

                    case "CALLAZA_FDPH1":
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;

                    case "CALLAZA_FDPH2":
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;

                    #endregion
                }
            }
            catch (System.Exception ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Handles action buttons after the press. The base handler runs after every press,
        /// including presses of items not listed here.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                #region Akcie Item

                case "CALLAZA_BNH":
                    CALLAZA_m_PrintSVDPH();
                    break;

                case "CALLAZA_BD":
                    // Cleared so the child form, which gets this form as parent, sees no
                    // identifier left from an earlier double-click; CALLAZA_BD2 does the same.
                    callaza_i_sICDPH = "";
                    callaza_i_iPane = 1;
                    // The third argument is true on both button paths; the double-click path calls
                    // the two-argument overload.
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this, true);
                    break;

                case "CALLAZA_BZD":
                    CALLAZA_m_PrintZoznamDokladov();
                    break;

                // Only starts the export thread; the handler returns while the export still runs.
                case "CALLAZA_BXML":
                    CALLAZA_m_SaveToXML();
                    break;

                case "CALLAZA_BZPD":
                    CALLAZA_m_PrintZoznamPrepocDokladov();
                    break;

                // Shows a confirmation first; the check starts only on the first button.
                case "CALLAZA_BOIC":
                    CALLAZA_m_OverenieICDPH();
                    break;

                case "CALLAZA_BD2":
                    callaza_i_sICDPH = "";
                    callaza_i_iPane = 2;
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this, true);
                    break;

                #endregion
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// A double-click on a data row of CALLAZA_MS21 opens CALLAZA_FZDSVDPH for that row's
        /// identifier. Row 0 is the column header in SAPbouiCOM item events, so it is skipped.
        /// </summary>
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID.Equals("CALLAZA_MS21"))
            {
                if (pVal.Row > 0)
                {
                    CALLAZA_Matrix matrix = CALLAZA_p_Matrixes[pVal.ItemUID];

                    object CALLAZA_NazovPolozky = matrix.CALLAZA_m_GetCellValue("Col1", pVal.Row);
                    object CALLAZA_CisloPolozky = matrix.CALLAZA_m_GetCellValue("Col2", pVal.Row);

                    // string.Concat joins the Col1 and Col2 values, and a null cell adds an empty
                    // string. "AB" and "123" give "AB123", the same key format the identifier
                    // check builds.
                    callaza_i_sICDPH = string.Concat(CALLAZA_NazovPolozky, CALLAZA_CisloPolozky);

                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this);
                }
            }

            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region Formularove procedury

        /// <summary>
        /// Fills the form from its parent. It reads the parent's form number, timestamp and
        /// template currency before the parent null check further down, so it needs the parent
        /// resolved in the constructor. Any failure is rethrown with the form name prefixed.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // Switches off all six toolbar icons for this form.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // The progress bar is bound to item CALLAZA_EPB. CALLAZA_m_InitItems resets it and
                // CALLAZA_m_OnOverenieICDPH drives it.
                this.callaza_i_clsProgressBar = new CALLAZA.Base.ProgressBar.CALLAZA_ProgressBar(this.CALLAZA_p_SboForm, "CALLAZA_EPB");

                callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_FormNumber;
                callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_CasovaZnacka;
                callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_MenaSablony;

                // Fills the timestamp and form-number placeholders in the field itself, so the
                // close handler's copies already carry them.
                callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

                CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
                // Only the exact value "Y" turns group mode on. The flag decides the combo box
                // setup below and whether the close handler runs the command a second time.
                callaza_i_bSkupinovaDPH = (CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value == "Y" ? true : false);
                callaza_i_sDatabazaSKUP = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatabazaSKUP;

                // A template whose currency equals the local currency uses procedure SVDPH_1 and
                // may offer a choice of database. Any other currency uses SVDPHCM_1 and hides the
                // group controls and the CALLAZA_BZPD button.
                if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callazaProcName", @"SVDPH_1");

                    if (callaza_i_bSkupinovaDPH)
                    {
                        // The combo box gets two entries, company database then group database,
                        // each with value equal to description. Selecting index 0 picks the
                        // company database, and that selection is what the list printers receive.
                        CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(CALLAZA_p_SboCompany.CompanyDB, CALLAZA_p_SboCompany.CompanyDB);
                        CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_i_sDatabazaSKUP, callaza_i_sDatabazaSKUP);
                        CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.Select(0, SAPbouiCOM.BoSearchKey.psk_Index);
                    }
                    else
                    {
                        // The group checkbox stays visible when a group database name exists even
                        // though group mode is off; only an empty name hides it.
                        if (callaza_i_sDatabazaSKUP == "")
                        {
                            CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                        }
                        CALLAZA_p_Items["CALLAZA_LSKDB"].CALLAZA_p_SboItem.Visible = false;
                        CALLAZA_m_SwitchItemEnable("CALLAZA_CSKDB", false);
                        CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboItem.Visible = false;
                    }
                }
                else
                {
                    callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callazaProcName", @"SVDPHCM_1");
                    CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                    CALLAZA_p_Items["CALLAZA_LSKDB"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboItem.Visible = false;
                }

                // Print and XML outputs read templates from the add-on's templates directory and
                // write to its reports directory.
                callaza_i_TemplateSVDPHDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (CALLAZA_p_ParentFormFDPSVDPH != null)
                {
                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumDo;
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_TemplateSVDPH;
                    // The template value from the parent is also put into callaza_Sablona and
                    // passed to both list printers as the procedure name.
                    callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_Sablona", callaza_i_sTemplateDPHNazovProc);

                    if (CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH != null)
                    {
                        if (CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows.Count > 0)
                        {
                            // Only the first row of the parent's result is used, and nothing is
                            // copied when it has no rows.
                            DataRow callaza_Record = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows[0];
                            foreach (DataColumn callaza_Column in CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Columns)
                            {
                                if (CALLAZA_p_Items.CALLAZA_m_Contains(callaza_Column.ColumnName))
                                {
                                    // A column is copied only when an item with the same ID exists
                                    // on this form; a column named CALLAZA_EZOR fills item
                                    // CALLAZA_EZOR. Columns without a matching item are ignored.
                                    CALLAZA_p_Items[callaza_Column.ColumnName].CALLAZA_p_ValueConverted = callaza_Record[callaza_Column.ColumnName].ToString();
                                }
                            }

                            CALLAZA_Matrix matrix = CALLAZA_p_Matrixes["CALLAZA_MS21"];
                            // Freeze stops redrawing while both matrices are cleared and refilled
                            // from the parent's second and third result tables.
                            CALLAZA_p_SboForm.Freeze(true);
                            matrix.CALLAZA_m_Clear();
                            matrix.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH2, true);
                            matrix.CALLAZA_m_SelectionModeAuto();
                            matrix.CALLAZA_m_Update();

                            CALLAZA_Matrix matrix2 = CALLAZA_p_Matrixes["CALLAZA_MS22"];
                            matrix2.CALLAZA_m_Clear();
                            matrix2.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH22, true);
                            matrix2.CALLAZA_m_SelectionModeAuto();
                            matrix2.CALLAZA_m_Update();
                            CALLAZA_p_SboForm.Freeze(false);
                        }

                        // CALLAZA_BZPD is disabled when the parent reports CALLAZA_p_PrepocetCM as
                        // false.
                        if (!CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_PrepocetCM)
                        {
                            CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Enabled = false;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
        }

        /// <summary>
        /// Uses CALLAZA_Vykazy in save mode to produce two fdf outputs. Errors are rethrown
        /// wrapped, and the status text is cleared in finally.
        /// </summary>
        private void CALLAZA_m_PrintSVDPH()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                clsVykazy.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save;
                // The first output uses template ESAB + "_1" and is filled from this form;
                // template "T" gives "T_1".
                clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_1", callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir);
                // The second output uses ESAB + "_2" and is filled from the matrices, with the
                // argument 12.
                clsVykazy.CALLAZA_m_GenerujVykazZMatrixu(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_2", callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir, 12);
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintSVDPH :: " + ex.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Returns as soon as the thread starts. Only failures in creating or starting the thread
        /// are rethrown here; errors in the export itself are handled on the thread.
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            Thread SaveToXMLThread;

            try
            {
                // The export runs on its own STA thread so the UI event returns at once.
                // callaza_i_bThread is set inside the thread, so a close arriving before the
                // thread starts is not blocked.
                SaveToXMLThread = new Thread(new ThreadStart(CALLAZA_m_ThreadSaveToXML));
                SaveToXMLThread.SetApartmentState(System.Threading.ApartmentState.STA);
                SaveToXMLThread.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs on the export thread. It sets callaza_i_bThread so closes are cancelled, fills
        /// derived items, then writes XML with CALLAZA_m_GenerujVykazZMatrixu2 using template ESAB
        /// without a suffix and the argument 12. Errors go to a message box. Finally clears the
        /// flag and the status text.
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_ThreadSaveToXML_01"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                callaza_i_bThread = true;
                string callaza_DruhRadka = CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
                // Writes CALLAZA_EZOS as Roman numerals into CALLAZA_EZOSR. "".PadLeft(n, 'I')
                // gives "I", "II" and "III" for 1 to 3, and 4 is written as "IV". Any other value
                // leaves CALLAZA_EZOSR unchanged.
                switch (callaza_DruhRadka)
                {
                    case "1":
                        CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value = "".PadLeft(1, 'I');
                        break;
                    case "2":
                        CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value = "".PadLeft(2, 'I');
                        break;
                    case "3":
                        CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value = "".PadLeft(3, 'I');
                        break;
                    case "4":
                        CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value = "IV";
                        break;
                }

                // The year field is prefixed with the value of CALLAZA_EZOR0 before export.
                CALLAZA_p_Items["CALLAZA_EZOR4"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EZOR0"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;

                // When CALLAZA_ER has a value, CALLAZA_ER4 gets the last two characters of label
                // CALLAZA_LR's trimmed caption followed by that value. A caption ending in "AB"
                // and the value "7" give "AB7".
                if (CALLAZA_p_Items["CALLAZA_ER"].CALLAZA_p_Value != "")
                {
                    callaza_DruhRadka = CALLAZA_p_Items["CALLAZA_LR"].CALLAZA_p_SboStaticText.Caption.Trim();
                    // A caption shorter than two characters makes Substring throw, and the catch
                    // below reports it.
                    callaza_DruhRadka = callaza_DruhRadka.Substring(callaza_DruhRadka.Length - 2, 2);
                    CALLAZA_p_Items["CALLAZA_ER4"].CALLAZA_p_Value = callaza_DruhRadka + CALLAZA_p_Items["CALLAZA_ER"].CALLAZA_p_Value;
                }

                CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // Runs after the derived items are set, so the XML is built from their new values.
                clsVykazy.CALLAZA_m_GenerujVykazZMatrixu2(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir, 12);
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThread = false;
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Prints the document list through CALLAZA_TlacSVDPHZoznamDokladov. It sets template,
        /// company name, address, the parent's CALLAZA_p_StatSablony, form number, timestamp and
        /// template currency, then passes the period, the template procedure name, the output type
        /// and the selected database. It reads callaza_i_clsFDPSVDPH directly, so it needs the
        /// parent.
        /// </summary>
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                CALLAZA_TlacSVDPHZoznamDokladov TlacSVDPH = new CALLAZA_TlacSVDPHZoznamDokladov(CALLAZA_p_Bussiness);
                TlacSVDPH.CALLAZA_p_Template = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                TlacSVDPH.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                TlacSVDPH.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
                TlacSVDPH.CALLAZA_p_StatSablony = callaza_i_clsFDPSVDPH.CALLAZA_p_StatSablony;
                TlacSVDPH.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                TlacSVDPH.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
                TlacSVDPH.CALLAZA_p_MenaSablony = callaza_i_sMenaSablony;
                // The database argument is the CALLAZA_CSKDB selection, which holds a choice only
                // in group mode.
                TlacSVDPH.CALLAZA_m_TlacZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, this.CALLAZA_p_TypVystupu, CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_Value);
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + ex.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Same sequence as the document list, using CALLAZA_TlacSVDPHZoznamPrepocDokladov. Its
        /// button is hidden for foreign-currency templates and disabled when the parent's
        /// CALLAZA_p_PrepocetCM is false.
        /// </summary>
        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                CALLAZA_TlacSVDPHZoznamPrepocDokladov TlacSVDPH = new CALLAZA_TlacSVDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);
                TlacSVDPH.CALLAZA_p_Template = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                TlacSVDPH.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                TlacSVDPH.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
                TlacSVDPH.CALLAZA_p_StatSablony = callaza_i_clsFDPSVDPH.CALLAZA_p_StatSablony;
                TlacSVDPH.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                TlacSVDPH.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
                TlacSVDPH.CALLAZA_p_MenaSablony = callaza_i_sMenaSablony;
                TlacSVDPH.CALLAZA_m_TlacZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, this.CALLAZA_p_TypVystupu, CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_Value);
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + ex.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Asks for confirmation in a two-button box, with %par1% replaced by a line break. Only
        /// the first button, return value 1, starts the check.
        /// </summary>
        private void CALLAZA_m_OverenieICDPH()
        {
            try
            {
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

                if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                {
                    // Must run before the thread starts, because the worker writes progress text
                    // to the edit text this call caches.
                    CALLAZA_m_InitItems();
                    Thread bgrThread = new Thread(new ThreadStart(CALLAZA_m_ThreadOverenieICDPH));
                    bgrThread.SetApartmentState(System.Threading.ApartmentState.STA);
                    bgrThread.Start();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH :: " + ex.Message);
            }
        }

        /// <summary>
        /// Identifier check worker on its own STA thread. It collects unique unchecked keys from
        /// both matrices, checks each through CALLAZA_VatService while raising progress events,
        /// colours the cells by outcome, then reports. The flag is set first and polled throughout,
        /// so clearing it from the close handler ends each phase.
        /// </summary>
        private void CALLAZA_m_ThreadOverenieICDPH()
        {
            callaza_i_bThreadOverenieICDPH = true;

            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                // The check and XML buttons stay disabled for the whole run. Finally re-enables
                // them only when the run was not stopped.
                CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;

                long callaza_longCount = 0, callaza_longPos = 0;
                ArrayList callaza_alICDPH = new ArrayList();

                // Both matrices are scanned for the Col1+Col2 key; CALLAZA_MS22 also supplies a
                // second key from Col1+Col3.
                string[] callaza_sMaticove = { "CALLAZA_MS21", "CALLAZA_MS22" };
                DataTable callaza_dtVylistica;
                SAPbouiCOM.Item callaza_itXML = null;
                string callaza_sRiadokICDPH = "";
                bool callaza_bNeplatne = false, callaza_bNeoverene = false, callaza_bPlatne = false;
                ArrayList callaza_alNeplatne = new ArrayList();
                ArrayList callaza_alNeoverene = new ArrayList();
                // The report path is CALLAZA_m_SetPath's result for the prefix reports directory +
                // form name + "_ICDPH_" and the extension txt. It is computed up front so the
                // summary message can name it.
                string callaza_sPathXML = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + CALLAZA_p_FormName + "_ICDPH_";
                callaza_sPathXML = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_sPathXML, "txt");

                for (int i = 0; i < callaza_sMaticove.Length; i++)
                {
                    // A matrix whose CALLAZA_m_GetRecords returns null is skipped, as is every
                    // matrix once the run is stopped.
                    callaza_dtVylistica = this.CALLAZA_p_Matrixes[callaza_sMaticove[i]].CALLAZA_m_GetRecords();

                    if ((callaza_dtVylistica != null) && (callaza_i_bThreadOverenieICDPH))
                    {
                        foreach (DataRow callaza_drRiadok in callaza_dtVylistica.Rows)
                        {
                            callaza_sRiadokICDPH = callaza_drRiadok["Col1"].ToString() + callaza_drRiadok["Col2"].ToString();

                            // Skips empty keys, keys already in the add-on's CALLAZA_p_PlatneICDPH
                            // and keys already queued, so each key is checked at most once per
                            // run. "AB1" in both matrices is queued once.
                            if ((callaza_sRiadokICDPH != "") && (!CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_sRiadokICDPH)) && (!callaza_alICDPH.Contains(callaza_sRiadokICDPH)))
                            {
                                callaza_alICDPH.Add(callaza_sRiadokICDPH);
                            }

                            if (callaza_sMaticove[i] == "CALLAZA_MS22")
                            {
                                // The Col1+Col3 key of CALLAZA_MS22 is queued under the same
                                // rules, except that keys starting with "EU" are never queued.
                                callaza_sRiadokICDPH = callaza_drRiadok["Col1"].ToString() + callaza_drRiadok["Col3"].ToString();
                                if ((callaza_sRiadokICDPH != "") && (!CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_sRiadokICDPH)) && (!callaza_alICDPH.Contains(callaza_sRiadokICDPH)) && (!callaza_sRiadokICDPH.StartsWith("EU")))
                                {
                                    callaza_alICDPH.Add(callaza_sRiadokICDPH);
                                }
                            }
                        }
                    }
                }

                // When nothing is queued, for example because every key was already valid from an
                // earlier run, checking and colouring are skipped. No outcome flag is set, so the
                // last branch shows message _06.
                if ((callaza_alICDPH != null) && (callaza_alICDPH.Count > 0))
                {
                    CALLAZA_VatService callaza_Checker = new CALLAZA_VatService();
                    string callaza_sCountryCode = "";
                    string callaza_sVatNumber = "";

                    callaza_longCount = callaza_alICDPH.Count;
                    CALLAZA_m_ProgressMessage(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"));
                    // Subscribed here and removed in finally. The removal uses a new delegate for
                    // the same method and target, which equals this one, and it does nothing if
                    // this line was never reached.
                    this.callaza_Inserting += new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);

                    foreach (object callaza_enicdph in callaza_alICDPH)
                    {
                        // Tested before each key, so a stop takes effect after the current service
                        // call returns.
                        if (false == callaza_i_bThreadOverenieICDPH)
                        {
                            break;
                        }

                        // A key longer than two characters splits into a two-character country
                        // code and the rest: "AB123" gives "AB" and "123". Shorter keys go
                        // straight to the invalid list without a call.
                        if (callaza_enicdph.ToString().Length > 2)
                        {
                            callaza_sCountryCode = callaza_enicdph.ToString().Substring(0, 2);
                            callaza_sVatNumber = callaza_enicdph.ToString().Substring(2, callaza_enicdph.ToString().Length - 2);

                            // The checker returns its error text through out into
                            // callaza_i_sErrMsg. True adds the key to the add-on's valid list, so
                            // later runs skip it. False with an error text counts as not verified;
                            // false with an empty text counts as invalid.
                            if (callaza_Checker.m_CheckVatService(callaza_sCountryCode, callaza_sVatNumber, out this.callaza_i_sErrMsg))
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(callaza_enicdph);
                            }
                            else if (this.callaza_i_sErrMsg != "")
                            {
                                callaza_alNeoverene.Add(callaza_enicdph);
                            }
                            else
                            {
                                callaza_alNeplatne.Add(callaza_enicdph);
                            }
                        }
                        else
                        {
                            callaza_alNeplatne.Add(callaza_enicdph);
                        }

                        callaza_longPos++;
                        // Progress is raised after each key whatever the outcome, so five keys
                        // report 1/5 up to 5/5.
                        CALLAZA_InsertingEventArgs callaza_evt = new CALLAZA_InsertingEventArgs(callaza_longCount, callaza_longPos);
                        CALLAZA_m_OnInserting(callaza_evt);
                    }

                    // A stop during checking skips colouring and the summary; the finally block
                    // still runs.
                    if (false == callaza_i_bThreadOverenieICDPH)
                    {
                        return;
                    }

                    // Redrawing is suspended during colouring. Finally unfreezes the form only
                    // when the run was not stopped.
                    CALLAZA_p_SboForm.Freeze(true);

                    int colorcell;
                    SAPbouiCOM.Matrix callaza_sboMatrix;

                    // Colours are set for every row, not only queued keys, from the cached valid
                    // list and this run's not-verified list.
                    for (int m = 0; m < callaza_sMaticove.Length && callaza_i_bThreadOverenieICDPH; m++)
                    {
                        callaza_dtVylistica = this.CALLAZA_p_Matrixes[callaza_sMaticove[m]].CALLAZA_m_GetRecords();
                        if (callaza_dtVylistica != null)
                        {
                            callaza_itXML = CALLAZA_p_SboForm.Items.Item(callaza_sMaticove[m]);
                            callaza_sboMatrix = ((SAPbouiCOM.Matrix)(callaza_itXML.Specific));
                            callaza_sRiadokICDPH = "";

                            for (int j = 0; j < callaza_dtVylistica.Rows.Count; j++)
                            {
                                callaza_sRiadokICDPH = callaza_dtVylistica.Rows[j]["Col1"].ToString() + callaza_dtVylistica.Rows[j]["Col2"].ToString();
                                if (callaza_sRiadokICDPH != "")
                                {
                                    // The break leaves only the row loop; the matrix loop's own
                                    // condition then ends the scan.
                                    if (false == callaza_i_bThreadOverenieICDPH)
                                    {
                                        break;
                                    }

                                    if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_sRiadokICDPH))
                                    {
                                        callaza_bPlatne = true;
                                        // SAPbouiCOM takes a colour as R | G << 8 | B << 16, so
                                        // black gives 0 and red (255, 0, 0) gives 255. Matrix rows
                                        // are 1-based, hence j + 1. The Col1+Col2 key colours
                                        // columns 3 and 4.
                                        colorcell = System.Drawing.Color.Black.R | System.Drawing.Color.Black.G << 8 | System.Drawing.Color.Black.B << 16;
                                        callaza_sboMatrix.CommonSetting.SetCellFontColor(j + 1, 3, colorcell);
                                        callaza_sboMatrix.CommonSetting.SetCellFontColor(j + 1, 4, colorcell);
                                    }
                                    else if (callaza_sRiadokICDPH.StartsWith("EU"))
                                    {
                                        // A Col1+Col2 key starting with "EU" that is not in the
                                        // valid list is drawn blue and sets no flag, so it never
                                        // changes the summary.
                                        colorcell = System.Drawing.Color.Blue.R | System.Drawing.Color.Blue.G << 8 | System.Drawing.Color.Blue.B << 16;
                                        callaza_sboMatrix.CommonSetting.SetCellFontColor(j + 1, 3, colorcell);
                                        callaza_sboMatrix.CommonSetting.SetCellFontColor(j + 1, 4, colorcell);
                                    }
                                    else if (callaza_alNeoverene.Contains(callaza_sRiadokICDPH))
                                    {
                                        callaza_bNeoverene = true;
                                        // The components 255, 134 and 13, packed the same way,
                                        // give the colour for keys the service could not verify.
                                        colorcell = 255 | 134 << 8 | 13 << 16;
                                        callaza_sboMatrix.CommonSetting.SetCellFontColor(j + 1, 3, colorcell);
                                        callaza_sboMatrix.CommonSetting.SetCellFontColor(j + 1, 4, colorcell);
                                    }
                                    else
                                    {
                                        // A key that is neither valid nor not verified is drawn
                                        // red and marks the run as having invalid entries.
                                        callaza_bNeplatne = true;
                                        colorcell = System.Drawing.Color.Red.R | System.Drawing.Color.Red.G << 8 | System.Drawing.Color.Red.B << 16;
                                        callaza_sboMatrix.CommonSetting.SetCellFontColor(j + 1, 3, colorcell);
                                        callaza_sboMatrix.CommonSetting.SetCellFontColor(j + 1, 4, colorcell);
                                    }
                                }

                                // For CALLAZA_MS22 the Col1+Col3 key colours column 5, tested in
                                // the order valid, not verified, otherwise invalid.
                                if (callaza_sMaticove[m] == "CALLAZA_MS22")
                                {
                                    callaza_sRiadokICDPH = callaza_dtVylistica.Rows[j]["Col1"].ToString() + callaza_dtVylistica.Rows[j]["Col3"].ToString();
                                    if (callaza_sRiadokICDPH != "")
                                    {
                                        if (false == callaza_i_bThreadOverenieICDPH)
                                        {
                                            break;
                                        }

                                        if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_sRiadokICDPH))
                                        {
                                            callaza_bPlatne = true;
                                            colorcell = System.Drawing.Color.Black.R | System.Drawing.Color.Black.G << 8 | System.Drawing.Color.Black.B << 16;
                                            callaza_sboMatrix.CommonSetting.SetCellFontColor(j + 1, 5, colorcell);
                                        }
                                        else if (callaza_alNeoverene.Contains(callaza_sRiadokICDPH))
                                        {
                                            callaza_bNeoverene = true;
                                            colorcell = 255 | 134 << 8 | 13 << 16;
                                            callaza_sboMatrix.CommonSetting.SetCellFontColor(j + 1, 5, colorcell);
                                        }
                                        else
                                        {
                                            callaza_bNeplatne = true;
                                            colorcell = System.Drawing.Color.Red.R | System.Drawing.Color.Red.G << 8 | System.Drawing.Color.Red.B << 16;
                                            callaza_sboMatrix.CommonSetting.SetCellFontColor(j + 1, 5, colorcell);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The all-valid message needs at least one valid cell, no invalid or not-verified
                // cell, and a run that was not stopped.
                if ((!callaza_bNeplatne) && (callaza_bPlatne) && (callaza_i_bThreadOverenieICDPH) && (!callaza_bNeoverene))
                {
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_02"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                }
                else if (((callaza_bNeplatne) || (callaza_bNeoverene)) && (callaza_i_bThreadOverenieICDPH))
                {
                    // Message _01 gets its %par3% and %par4% parts from texts _07 and _08, or has
                    // them blanked. %par1% becomes a line break and %par2% the report path.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");

                    if (callaza_bNeplatne)
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_07"));
                    }
                    else
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", "");
                    }

                    if (callaza_bNeoverene)
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_08"));
                    }
                    else
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", "");
                    }

                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", callaza_sPathXML);

                    // On the first button, the invalid and not-verified lists are written to the
                    // report file, which is then opened in Notepad.
                    if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                    {
                        CALLAZA_m_ZapisDoSuboruICDPH(callaza_sPathXML, ref callaza_alNeplatne, ref callaza_alNeoverene);
                        try
                        {
                            // The path is quoted so spaces in it stay one argument; a failure to
                            // start Notepad is ignored.
                            System.Diagnostics.Process.Start("notepad.exe", "\"" + callaza_sPathXML + "\"");
                        }
                        catch
                        {
                        }
                    }

                    CALLAZA_m_ProgressMessage("");
                }
                else if (callaza_i_bThreadOverenieICDPH)
                {
                    // Reached when no outcome flag is set, for example when nothing was queued.
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_06"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                }
            }
            catch (Exception ex)
            {
                // Errors on this worker thread are shown in a message box, since there is no
                // caller to catch them.
                CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // The form is unfrozen, the flag reset and the buttons re-enabled only when the
                // run was not stopped, since a stop means the form is closing. The status text is
                // cleared and the handler removed in every case.
                if (callaza_i_bThreadOverenieICDPH)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                    callaza_i_bThreadOverenieICDPH = false;

                    CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = true;
                }
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
                this.callaza_Inserting -= new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);
            }
        }

        #endregion

        #region Uzivatelske procedury

        /// <summary>
        /// Caches edit text CALLAZA_EPS in callaza_i_sboEPS for CALLAZA_m_ProgressMessage and
        /// clears it. Also restores the progress bar and empties item CALLAZA_EPB. Errors are
        /// rethrown.
        /// </summary>
        private void CALLAZA_m_InitItems()
        {
            try
            {
                this.callaza_i_sboEPS = ((SAPbouiCOM.EditText)(this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific));
                this.callaza_i_sboEPS.String = "";
                this.callaza_i_clsProgressBar.CALLAZA_m_Restore();
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EPB", "");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Runs on the worker thread once for each checked key. Copies the maximum and current
        /// values from the event arguments into the progress bar and redraws it, then requests a
        /// full garbage collection.
        /// </summary>
        private void CALLAZA_m_OnOverenieICDPH(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            try
            {
                this.callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
                this.callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
                this.callaza_i_clsProgressBar.CALLAZA_m_Refresh();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                sender = null;
                GC.Collect();
            }
        }

        /// <summary>
        /// Writes to the edit text cached by CALLAZA_m_InitItems; the field is unset until that
        /// method has run.
        /// </summary>
        private void CALLAZA_m_ProgressMessage(string callaza_a_sMessage)
        {
            this.callaza_i_sboEPS.String = callaza_a_sMessage;
        }

        /// <summary>
        /// Writes each entry's ToString on its own line and closes the writer in finally, even on
        /// failure. Errors are rethrown with the method name prefixed.
        /// </summary>
        private void CALLAZA_m_ZapisDoSuboruChybne(string callaza_a_sOutputFile, ArrayList callaza_a_alChybne)
        {
            System.IO.StreamWriter callaza_outfile = null;

            try
            {
                // StreamWriter with a path replaces any existing file content.
                callaza_outfile = new System.IO.StreamWriter(callaza_a_sOutputFile);
                string callaza_sLine;

                for (int i = 0; i < callaza_a_alChybne.Count; i++)
                {
                    callaza_sLine = callaza_a_alChybne[i].ToString();
                    callaza_outfile.WriteLine(callaza_sLine);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("CALLAZA_m_ZapisDoSuboruChybne :: " + ex.Message);
            }
            finally
            {
                if (callaza_outfile != null) callaza_outfile.Close();
            }
        }

        /// <summary>
        /// Writes header _09 followed by the invalid keys, then header _10 followed by the
        /// not-verified keys. Each header is written only when its list has entries, so with only
        /// not-verified keys the file starts with header _10. The lists are passed by ref but never
        /// replaced.
        /// </summary>
        private void CALLAZA_m_ZapisDoSuboruICDPH(string callaza_a_sOutputFile, ref ArrayList callaza_a_alNeplatne, ref ArrayList callaza_a_alNeoverene)
        {
            System.IO.StreamWriter callaza_outfile = null;

            try
            {
                callaza_outfile = new System.IO.StreamWriter(callaza_a_sOutputFile);
                string callaza_sLine;

                if (callaza_a_alNeplatne.Count > 0)
                {
                    callaza_sLine = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_09");
                    callaza_outfile.WriteLine(callaza_sLine);
                }

                for (int i = 0; i < callaza_a_alNeplatne.Count; i++)
                {
                    callaza_sLine = callaza_a_alNeplatne[i].ToString();
                    callaza_outfile.WriteLine(callaza_sLine);
                }

                if (callaza_a_alNeoverene.Count > 0)
                {
                    callaza_sLine = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_10");
                    callaza_outfile.WriteLine(callaza_sLine);
                }

                for (int i = 0; i < callaza_a_alNeoverene.Count; i++)
                {
                    callaza_sLine = callaza_a_alNeoverene[i].ToString();
                    callaza_outfile.WriteLine(callaza_sLine);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("CALLAZA_m_ZapisDoSuboruICDPH :: " + ex.Message);
            }
            finally
            {
                if (callaza_outfile != null) callaza_outfile.Close();
            }
        }

        /// <summary>
        /// Raises callaza_Inserting with this form as sender, only when at least one handler is
        /// subscribed.
        /// </summary>
        private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            if (callaza_Inserting != null) 
            {
                callaza_Inserting(this, callaza_EventArgs);
            }
        }

        #endregion

    }
}
