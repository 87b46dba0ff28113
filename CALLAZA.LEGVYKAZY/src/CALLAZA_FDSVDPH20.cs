/*
 * Runs a summary form for intra-community VAT supplies that is opened as a child of a
 * CALLAZA_FDPSVDPH form. On load it copies that parent's period, template, timestamp, header
 * values and two result tables into its own items and matrices. One SQL statement from the form's
 * SQL source is filled in stages: the prefix in the constructor, then the timestamp, form number,
 * procedure and template names on load, then the database names and an action code when the form
 * closes. Buttons print the summary, print document lists, open a detail form, export XML and
 * check partners' VAT numbers against a VAT service. The export and the check each run on their
 * own STA thread, and two Boolean fields shared with the close handler either block closing or
 * tell the check to stop.
 */
using System;
using System.Data;
using System.Drawing;
using SAPbobsCOM;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.ProgressBar;
using CALLAZA.Base.Form;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Summary form for intra-community VAT supplies, opened from a CALLAZA_FDPSVDPH parent. It
    /// takes its period, template, timestamp and result tables from that parent, and offers
    /// printing, document lists, XML export and checking of partners' VAT numbers.
    /// </summary>
    public class CALLAZA_FDSVDPH20 : CALLAZA_Form
    {
        #region SuperGlobal Variables
        /// <summary>
        /// The add-on passed to the constructor. CALLAZA_p_AddOn returns it, and
        /// CALLAZA_p_Bussiness reaches the business layer through it, so it must be set before
        /// either property is read.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Template name copied from item CALLAZA_ESAB during load. Both document-list printouts
        /// receive it as their third argument.
        /// </summary>
        private String callaza_i_sTemplateDPHNazovProc;
        /// <summary>
        /// True only while CALLAZA_m_ThreadSaveToXML is running. The close handler refuses to close
        /// the form while it is set, so the export always runs to its end.
        /// </summary>
        private Boolean callaza_i_bThread;
        /// <summary>
        /// Form number taken from the parent during load. It fills callaza_FormNumber in the
        /// statement and is handed to both list printers.
        /// </summary>
        private Int32 callaza_i_iFormNumber;
        /// <summary>
        /// True when the CALLAZA_HSKDPH value copied from the parent is "Y". It decides whether the
        /// database combo box is filled and whether a second cleanup call runs at close.
        /// </summary>
        private Boolean callaza_i_bSkupinovaDPH;
        /// <summary>
        /// Set by the verification thread when it starts and cleared when it ends. The close
        /// handler also clears it; every loop in the thread checks it, so the run stops early and
        /// the final reset of the form is skipped.
        /// </summary>
        private Boolean callaza_i_bThreadOverenieICDPH;
        /// <summary>
        /// Created in CALLAZA_m_LoadForm over item CALLAZA_EPB and refreshed from the progress
        /// event while VAT numbers are checked.
        /// </summary>
        private CALLAZA_ProgressBar callaza_i_clsProgressBar;
        #endregion

        #region Item variables
        /// <summary>
        /// Status text box CALLAZA_EPS. It is bound only in CALLAZA_m_InitItems, so
        /// CALLAZA_m_ProgressMessage needs that call to have run first.
        /// </summary>
        private EditText callaza_i_sboEPS;
        #endregion

        #region Parent Objects variables
        /// <summary>
        /// Parent form, set only when the parent's type name matches exactly; otherwise it stays
        /// null.
        /// </summary>
        private CALLAZA_FDPSVDPH callaza_i_clsFDPSVDPH;
        /// <summary>
        /// Pane chosen by CALLAZA_BD (1) or CALLAZA_BD2 (2) just before the detail form is opened,
        /// and exposed through CALLAZA_p_Pane. A double-click on a row leaves it unchanged.
        /// </summary>
        private Int32 callaza_i_iPane;
        #endregion

        #region Vlastne premenne
        /// <summary>
        /// Shared text buffer. It holds the confirmation prompt, the error text the VAT service
        /// returns for each number, and the final report message, in that order during a check.
        /// </summary>
        private String callaza_i_sErrMsg = String.Empty;
        /// <summary>
        /// Template and report directories, read from the add-on during load and passed to every
        /// report generator.
        /// </summary>
        private String callaza_i_TemplateSVDPHDir = "";
        private String callaza_i_OutputFdfDir = "";
        private String callaza_i_sDatumOd = "";
        private String callaza_i_sDatumDo = "";
        /// <summary>
        /// VAT number for the detail form. It is Col1 + Col2 of a double-clicked CALLAZA_MS21 row,
        /// or empty when one of the detail buttons opens the form.
        /// </summary>
        private String callaza_i_sICDPH = "";
        /// <summary>
        /// Timestamp taken from the parent. It fills callaza_Znacka in the statement and is passed
        /// to both list printers.
        /// </summary>
        private String callaza_i_sCasovaZnacka = "";
        /// <summary>
        /// Currency of the template. When it equals the add-on's local currency, procedure SVDPH_1
        /// is used; otherwise SVDPHCM_1 is used and the group and recalculation controls are
        /// hidden.
        /// </summary>
        private String callaza_i_sMenaSablony = "";
        /// <summary>
        /// Group database name taken from the parent. It is offered in CALLAZA_CSKDB and used for
        /// the second cleanup call at close.
        /// </summary>
        private String callaza_i_sDatabazaSKUP = "";
        /// <summary>
        /// Statement text that is filled in stages. Placeholders filled in the constructor and
        /// during load change this field permanently. The database and action placeholders are
        /// filled only on local copies at close, so the stored text keeps them.
        /// </summary>
        private String callaza_i_sSelectExecSVDPH = "";
        #endregion

        #region Constructors
        /// <summary>
        /// The parent is resolved and the SQL template is loaded here. Values that depend on the
        /// parent's data are filled in later, in CALLAZA_m_LoadForm.
        /// </summary>
        public CALLAZA_FDSVDPH20(CALLAZA_AddOn callaza_a_clsAddOn, String callaza_a_sFormName, Object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Stored before the two calls below, because CALLAZA_m_SettingFormSelects reads
            // CALLAZA_p_AddOn, which returns this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Resolved here, ahead of CALLAZA_m_LoadForm, which reads the parent's values through
            // CALLAZA_p_ParentFormFDPSVDPH.
            CALLAZA_m_SettingParentForms();
            CALLAZA_m_SettingFormSelects();
        }
        #endregion

        #region Form Variables settings
        /// <summary>
        /// The parent is kept only when its exact type name is CALLAZA_FDPSVDPH. Any other parent
        /// leaves callaza_i_clsFDPSVDPH null.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                String callaza_l_sParentFullName = CALLAZA_p_ParentObject.GetType().FullName;
                // The comparison uses the full type name, so an object of a class derived from
                // CALLAZA_FDPSVDPH has a different name and does not match.
                if (callaza_l_sParentFullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH")
                {
                    callaza_i_clsFDPSVDPH = (CALLAZA_FDPSVDPH)CALLAZA_p_ParentObject;
                }
            }
        }
        #endregion

        #region Form SQL Selects settings
        private void CALLAZA_m_SettingFormSelects()
        {
            // Takes statement 1 from the form's SQL source file. The remaining placeholders
            // (callaza_Znacka, callaza_FormNumber, callazaProcName, callaza_Sablona,
            // callaza_DatabazaSKUP1/2, callaza_Akcia) are replaced step by step later.
            callaza_i_sSelectExecSVDPH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            // Replace works on the whole text, so every occurrence of PrefixNamespaceAddOnCode
            // becomes the add-on's namespace prefix followed directly by its code.
            callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
        }
        #endregion

        #region CALLAZA_Form Properties
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Business layer of the add-on, used here for SQL access, file paths and the captions of
        /// message-box buttons.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        public CALLAZA_FDPSVDPH CALLAZA_p_ParentFormFDPSVDPH
        {
            get { return callaza_i_clsFDPSVDPH; }
        }

        public String CALLAZA_p_DatumOd
        {
            get { return callaza_i_sDatumOd; }
        }

        public String CALLAZA_p_DatumDo
        {
            get { return callaza_i_sDatumDo; }
        }

        /// <summary>
        /// Month, quarter and year return the converted value of their items, while the company
        /// name and address below return the raw value.
        /// </summary>
        public String CALLAZA_p_Mesiac
        {
            get { return CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted; }
        }

        public String CALLAZA_p_Kvartal
        {
            get { return CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted; }
        }

        public String CALLAZA_p_Rok
        {
            get { return CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted; }
        }

        public String CALLAZA_p_ICDPH
        {
            get { return callaza_i_sICDPH; }
        }

        public String CALLAZA_p_NazovFirmy
        {
            get
            {
                return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
            }
        }

        public String CALLAZA_p_Adresa
        {
            get
            {
                // Joins street, number, postal code and town. For example, "Main", "5", "12345"
                // and "Town" give "Main 5, 12345 Town". Empty parts still leave their spaces and
                // the comma.
                return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + ","
                    + " " + CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_EOBEC"].CALLAZA_p_Value;
            }
        }

        public String CALLAZA_p_CasovaZnacka
        {
            get { return callaza_i_sCasovaZnacka; }
        }

        public Int32 CALLAZA_p_FormNumber
        {
            get { return callaza_i_iFormNumber; }
        }

        public String CALLAZA_p_MenaSablony
        {
            get { return callaza_i_sMenaSablony; }
        }

        public Boolean CALLAZA_p_SkupinovaDPH
        {
            get { return callaza_i_bSkupinovaDPH; }
        }

        public String CALLAZA_p_DatabazaSKUP
        {
            get { return callaza_i_sDatabazaSKUP; }
        }

        private String CALLAZA_p_TypVystupu
        {
            // Output type for the document lists: "" when option CALLAZA_OZDTV1 holds "1", and "E"
            // for any other value, including an empty one.
            get
            {
                if (CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "1")
                {
                    return "";
                }

                return "E";
            }
        }

        public Int32 CALLAZA_p_Pane
        {
            get { return callaza_i_iPane; }
        }
        #endregion

        #region CALLAZA_Form function overrides
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Runs before the base load handler, so items and matrices are already filled when the
            // base class finishes loading the form.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing is allowed by default and blocked only while the XML export is running.
            BubbleEvent = true;
            try
            {
                // The export thread cannot be interrupted, so the close is refused and the form
                // stays open.
                if (callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
                else if (callaza_i_bThreadOverenieICDPH)
                {
                    // A running check is not waited for. Clearing the flag makes the thread's
                    // loops stop at their next check, and the close goes ahead.
                    callaza_i_bThreadOverenieICDPH = false;
                }
            }
            catch { }
            
            if (BubbleEvent)
            {
                // The base handler runs only when closing is still allowed; otherwise BubbleEvent
                // stays false and the close is cancelled.
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Cleanup call with action "3" for the company database, built on a local copy. In
            // group mode both database placeholders get the company database; otherwise the second
            // one becomes empty.
            String callaza_l_sSelectExec = callaza_i_sSelectExecSVDPH.Replace("callaza_DatabazaSKUP1", CALLAZA_p_SboCompany.CompanyDB);
            callaza_l_sSelectExec = callaza_l_sSelectExec.Replace("callaza_DatabazaSKUP2", (callaza_i_bSkupinovaDPH ? CALLAZA_p_SboCompany.CompanyDB : ""));
            // The table returned by this call is discarded.
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectExec.Replace("callaza_Akcia", "3"));

            // In group mode the same call runs a second time with the group database in both
            // places.
            if (callaza_i_bSkupinovaDPH)
            {
                callaza_l_sSelectExec = callaza_i_sSelectExecSVDPH.Replace("callaza_DatabazaSKUP1", callaza_i_sDatabazaSKUP);
                callaza_l_sSelectExec = callaza_l_sSelectExec.Replace("callaza_DatabazaSKUP2", callaza_i_sDatabazaSKUP);
                CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectExec.Replace("callaza_Akcia", "3"));
            }

            // The base close handling runs only after the cleanup calls.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Tabs CALLAZA_FDPH1 and CALLAZA_FDPH2 switch the form pane. The base handler always runs,
        /// even if setting the pane fails.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Only the two tab items change the pane; any other item passes straight to the
                // base handler.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH1":
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FDPH2":
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                }
            }
            catch (Exception ex)
            {
                // An error is shown in a message box and not rethrown, so the finally block still
                // calls the base handler.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Dispatches button presses after the click has been processed. The base handler runs
            // afterwards for every item.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BNH":
                    CALLAZA_m_PrintSVDPH();
                    break;
                case "CALLAZA_BD":
                    // Both detail buttons clear the stored number and set the pane before opening
                    // CALLAZA_FZDSVDPH with this form as parent and true as the third argument.
                    callaza_i_sICDPH = "";
                    callaza_i_iPane = 1;
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this, true);
                    break;
                case "CALLAZA_BZD":
                    // Prints the list of documents for the period, using the database chosen in
                    // CALLAZA_CSKDB.
                    CALLAZA_m_PrintZoznamDokladov();
                    break;
                case "CALLAZA_BXML":
                    CALLAZA_m_SaveToXML();
                    break;
                case "CALLAZA_BZPD":
                    // Prints the list of recalculated documents. Its button is hidden for
                    // foreign-currency templates and disabled when the parent did no
                    // recalculation.
                    CALLAZA_m_PrintZoznamPrepocDokladov();
                    break;
                case "CALLAZA_BOIC":
                    // Asks for confirmation first. The check itself runs on its own thread.
                    CALLAZA_m_OverenieICDPH();
                    break;
                case "CALLAZA_BD2":
                    callaza_i_sICDPH = "";
                    callaza_i_iPane = 2;
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this, true);
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Row 0 is treated as no row here; only rows from 1 up open the detail form.
            if (pVal.ItemUID == "CALLAZA_MS21" && pVal.Row > 0)
            {
                CALLAZA_Matrix callaza_l_clsMatrix = CALLAZA_p_Matrixes["CALLAZA_MS21"];
                // Joins the two cells with no separator. For example, Col1 "AB" and Col2 "123"
                // give "AB123".
                callaza_i_sICDPH = callaza_l_clsMatrix.CALLAZA_m_GetCellValue("Col1", pVal.Row) + callaza_l_clsMatrix.CALLAZA_m_GetCellValue("Col2", pVal.Row);
                // Opened without the third argument, unlike the two detail buttons.
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this);
            }
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region Event Handlers
        #endregion

        #region Form Functions
        /// <summary>
        /// The placeholders must be replaced in the order shown, and only once per form. After each
        /// Replace the placeholder text is gone from callaza_i_sSelectExecSVDPH.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar switches are turned off for this form.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // The progress bar is created here, before any VAT check can start.
                callaza_i_clsProgressBar = new CALLAZA_ProgressBar(this.CALLAZA_p_SboForm, "CALLAZA_EPB");

                // The parent's values are read here, before the null check further down, so this
                // method needs a CALLAZA_FDPSVDPH parent to load.
                callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_FormNumber;
                callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_CasovaZnacka;
                callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_MenaSablony;

                // These two Replace calls change the stored statement permanently, so they must
                // run only once for each form.
                callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

                // The group VAT flag comes from the parent's item of the same UID; "Y" means group
                // mode and any other value does not.
                CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
                callaza_i_bSkupinovaDPH = (CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value == "Y" ? true : false);

                callaza_i_sDatabazaSKUP = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatabazaSKUP;

                // A template in local currency uses procedure SVDPH_1 and keeps the
                // recalculated-list button.
                if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callazaProcName", "SVDPH_1");

                    if (callaza_i_bSkupinovaDPH)
                    {
                        // Fills the combo box with the company database and then the group
                        // database, each with the same value and description.
                        CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(CALLAZA_p_SboCompany.CompanyDB, CALLAZA_p_SboCompany.CompanyDB);
                        CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_i_sDatabazaSKUP, callaza_i_sDatabazaSKUP);

                        CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.Select(0, BoSearchKey.psk_ByDescription);
                    }
                    else
                    {
                        // The group flag item is hidden only when no group database is known. The
                        // group-database label and combo box are hidden in every case in this
                        // branch.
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
                    // Foreign-currency templates use procedure SVDPHCM_1 and hide the group flag,
                    // the recalculated-list button and the group-database controls.
                    callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callazaProcName", "SVDPHCM_1");

                    CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;

                    CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);

                    CALLAZA_p_Items["CALLAZA_LSKDB"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboItem.Visible = false;
                }

                callaza_i_TemplateSVDPHDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // Dates, template and result tables are copied only when a parent is present.
                if (CALLAZA_p_ParentFormFDPSVDPH != null)
                {
                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumDo;

                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_TemplateSVDPH;
                    callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                    // The template name is both shown in CALLAZA_ESAB and placed into the
                    // statement as the procedure name.
                    callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_Sablona", callaza_i_sTemplateDPHNazovProc);

                    // With no result table the items and matrices are left unfilled.
                    if (CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH != null)
                    {
                        if (CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows.Count > 0)
                        {
                            // Only the first row of the result table is used.
                            System.Data.DataRow callaza_l_clsDataRow = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows[0];

                            // Each column whose name matches an item UID fills that item through
                            // its converted value; other columns are skipped. For example, a
                            // column named CALLAZA_EZOR would fill the item that CALLAZA_p_Rok
                            // reads.
                            foreach (System.Data.DataColumn callaza_l_clsColumn in CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Columns)
                            {
                                if (CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_clsColumn.ColumnName))
                                {
                                    CALLAZA_p_Items[callaza_l_clsColumn.ColumnName].CALLAZA_p_ValueConverted = callaza_l_clsDataRow[callaza_l_clsColumn.ColumnName].ToString();
                                }
                            }

                            CALLAZA_Matrix callaza_l_clsMatrix = CALLAZA_p_Matrixes["CALLAZA_MS21"];
                            // Both matrices are refilled while the form is frozen: CALLAZA_MS21
                            // from ResultSVDPH2 and CALLAZA_MS22 from ResultSVDPH22.
                            CALLAZA_p_SboForm.Freeze(true);
                            callaza_l_clsMatrix.CALLAZA_m_Clear();
                            callaza_l_clsMatrix.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH2, true);
                            callaza_l_clsMatrix.CALLAZA_m_SelectionModeAuto();
                            callaza_l_clsMatrix.CALLAZA_m_Update();

                            CALLAZA_Matrix callaza_l_clsMatrix22 = CALLAZA_p_Matrixes["CALLAZA_MS22"];
                            callaza_l_clsMatrix22.CALLAZA_m_Clear();
                            callaza_l_clsMatrix22.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH22, true);
                            callaza_l_clsMatrix22.CALLAZA_m_SelectionModeAuto();
                            callaza_l_clsMatrix22.CALLAZA_m_Update();
                            CALLAZA_p_SboForm.Freeze(false);
                        }

                        // This check runs even when the result table has no rows; the
                        // recalculated-list button is disabled when the parent reports no
                        // recalculation.
                        if (!CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_PrepocetCM)
                        {
                            CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Enabled = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrown with the form and method names as a prefix. Only the message text is
                // carried over into the new exception.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
        }

        private void CALLAZA_m_PrintSVDPH()
        {
            try
            {
                // A warning is shown in the status bar during generation and is cleared in the
                // finally block whether or not generation succeeds.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD",
                    "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                // Generates two outputs in save mode. With template "T", one is generated from the
                // form items under "T_1" and one from the matrices under "T_2".
                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callaza_l_clsVykazy.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save;
                callaza_l_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_1",
                                                    callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir);
                callaza_l_clsVykazy.CALLAZA_m_GenerujVykazZMatrixu(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_2",
                                                    callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir, 12);
            }
            catch (Exception ee)
            {
                // Wraps the error with the form and method names and passes it on to the caller.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintSVDPH :: " + ee.Message);
            }
            finally
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // Starts the export on a new STA thread and returns at once. Errors raised inside
                // the thread are shown there in a message box and never reach this caller.
                System.Threading.Thread callaza_l_thrThread = new System.Threading.Thread(CALLAZA_m_ThreadSaveToXML);
                callaza_l_thrThread.SetApartmentState(System.Threading.ApartmentState.STA);
                callaza_l_thrThread.Start();
            }
            catch (Exception ee)
            {
                // Only errors that occur while creating or starting the thread are caught here.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + ee.Message);
            }
        }

        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName,
                    "CALLAZA_m_ThreadSaveToXML_01"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                // Set after the status message is shown. From here until the finally block clears
                // it, the form cannot be closed.
                callaza_i_bThread = true;

                // The variable holds the quarter first and is reused further down for the label
                // caption.
                String callaza_l_sMesiacKvartal = CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
                switch (callaza_l_sMesiacKvartal)
                {
                    case "1":
                    case "2":
                    case "3":
                        // Quarters 1 to 3 become Roman numerals by repeating 'I'. For example, "3"
                        // becomes "III". Quarter "4" is set as "IV". Any other value leaves
                        // CALLAZA_EZOSR unchanged.
                        CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value = "".PadLeft(Int32.Parse(callaza_l_sMesiacKvartal), 'I');
                        break;
                    case "4":
                        CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value = "IV";
                        break;
                }

                // The year item for export is EZOR0 followed by EZOR with no separator. For
                // example, "A" and "B" give "AB".
                CALLAZA_p_Items["CALLAZA_EZOR4"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EZOR0"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;

                // The prefix step runs only when CALLAZA_ER has a value; otherwise CALLAZA_ER4
                // keeps whatever it held before.
                if (CALLAZA_p_Items["CALLAZA_ER"].CALLAZA_p_Value != "")
                {
                    // Uses the last two characters of the trimmed label caption as a prefix to the
                    // value in CALLAZA_ER. A caption shorter than two characters makes Substring
                    // throw.
                    callaza_l_sMesiacKvartal = CALLAZA_p_Items["CALLAZA_LR"].CALLAZA_p_SboStaticText.Caption.Trim();
                    callaza_l_sMesiacKvartal = callaza_l_sMesiacKvartal.Substring(callaza_l_sMesiacKvartal.Length - 2, 2);
                    // For example, caption "ABCD " is trimmed to "ABCD", keeps "CD", and with
                    // CALLAZA_ER "123" gives "CD123".
                    CALLAZA_p_Items["CALLAZA_ER4"].CALLAZA_p_Value = callaza_l_sMesiacKvartal + CALLAZA_p_Items["CALLAZA_ER"].CALLAZA_p_Value;
                }

                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // XML is built from the matrices, with the template name used as it is, without a
                // suffix.
                callaza_l_clsVykazy.CALLAZA_m_GenerujVykazZMatrixu2(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value,
                                                        callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir, 12);
            }
            catch (Exception ee)
            {
                // Errors are reported here because nothing outside the thread can catch them.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + ee.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Always cleared, so a failed export still lets the form close.
                callaza_i_bThread = false;
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD",
                    "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                // The printer gets the template, company name, address, the parent's template
                // country, the form number, the timestamp and the currency. It then prints for the
                // form's date range with the output type and the database selected in
                // CALLAZA_CSKDB.
                CALLAZA_TlacSVDPHZoznamDokladov callaza_l_clsZoznamDokladov = new CALLAZA_TlacSVDPHZoznamDokladov(CALLAZA_p_Bussiness);
                callaza_l_clsZoznamDokladov.CALLAZA_p_Template = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_l_clsZoznamDokladov.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                callaza_l_clsZoznamDokladov.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
                // Read straight from the parent field, so this needs the CALLAZA_FDPSVDPH parent.
                callaza_l_clsZoznamDokladov.CALLAZA_p_StatSablony = callaza_i_clsFDPSVDPH.CALLAZA_p_StatSablony;
                callaza_l_clsZoznamDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_l_clsZoznamDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
                callaza_l_clsZoznamDokladov.CALLAZA_p_MenaSablony = callaza_i_sMenaSablony;
                callaza_l_clsZoznamDokladov.CALLAZA_m_TlacZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc,
                    CALLAZA_p_TypVystupu, CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_Value);
            }
            catch (Exception ee)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + ee.Message);
            }
            finally
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD",
                    "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                // Same setup as the document list, but with the printer for recalculated
                // documents.
                CALLAZA_TlacSVDPHZoznamPrepocDokladov callaza_l_clsZoznamPrepocDokladov = new CALLAZA_TlacSVDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);
                callaza_l_clsZoznamPrepocDokladov.CALLAZA_p_Template = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_l_clsZoznamPrepocDokladov.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                callaza_l_clsZoznamPrepocDokladov.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
                callaza_l_clsZoznamPrepocDokladov.CALLAZA_p_StatSablony = callaza_i_clsFDPSVDPH.CALLAZA_p_StatSablony;
                callaza_l_clsZoznamPrepocDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_l_clsZoznamPrepocDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
                callaza_l_clsZoznamPrepocDokladov.CALLAZA_p_MenaSablony = callaza_i_sMenaSablony;
                callaza_l_clsZoznamPrepocDokladov.CALLAZA_m_TlacZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc,
                    CALLAZA_p_TypVystupu, CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_Value);
            }
            catch (Exception ee)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + ee.Message);
            }
            finally
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_OverenieICDPH()
        {
            try
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName,
                    "CALLAZA_m_OverenieICDPH_03");

                // %par1% in the prompt becomes a line break.
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

                // The check starts only when the first button (Yes) is chosen.
                if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "")
                    == 1)
                {
                    // Must run before the thread starts, because it binds the status box that
                    // CALLAZA_m_ProgressMessage writes to from the thread.
                    CALLAZA_m_InitItems();

                    System.Threading.Thread callaza_l_thrThread = new System.Threading.Thread(CALLAZA_m_ThreadOverenieICDPH);
                    callaza_l_thrThread.SetApartmentState(System.Threading.ApartmentState.STA);
                    callaza_l_thrThread.Start();
                }
            }
            catch (Exception ee)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH :: " + ee.Message);
            }
        }

        private void CALLAZA_m_ThreadOverenieICDPH()
        {
            // Set before the try block. The finally block clears it again unless a close has
            // already cleared it.
            callaza_i_bThreadOverenieICDPH = true;

            try
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName,
                    "CALLAZA_m_OverenieICDPH_04"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                // Both buttons stay disabled during the run and are enabled again in the finally
                // block when the run was not cancelled.
                CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;

                // Total number of VAT numbers to check, and how many have been checked so far.
                Int64 callaza_l_iPocet = 0;
                Int64 callaza_l_iPocitadlo = 0;

                // Distinct numbers that still need checking. Contains keeps each number in it only
                // once.
                System.Collections.ArrayList callaza_l_alICDPH = new System.Collections.ArrayList();

                String[] callaza_l_sMatrixes = { "CALLAZA_MS21", "CALLAZA_MS22" };
                String callaza_l_sICDPH = "";
                // Result flags for the final message. They are set only in the colouring phase
                // below.
                Boolean callaza_l_bChybneExist = false;
                Boolean callaza_l_bNeovereneExist = false;
                Boolean callaza_l_bPlatneExist = false;
                // Numbers the service rejected with an error text, and numbers that could not be
                // checked.
                System.Collections.ArrayList callaza_l_alPOSTAB = new System.Collections.ArrayList();
                System.Collections.ArrayList callaza_l_alNeoverene = new System.Collections.ArrayList();

                // Base path for the failure report. CALLAZA_m_SetPath completes it with the "txt"
                // extension.
                String callaza_l_sOutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + CALLAZA_p_FormName + "_ICDPH_";
                callaza_l_sOutputFile = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_l_sOutputFile, "txt");

                // Collection phase: gathers the numbers from both matrices into the list.
                for (Int32 callaza_l_iMatrix = 0; callaza_l_iMatrix < callaza_l_sMatrixes.Length; callaza_l_iMatrix++)
                {
                    System.Data.DataTable callaza_l_clsData = CALLAZA_p_Matrixes[callaza_l_sMatrixes[callaza_l_iMatrix]].CALLAZA_m_GetRecords();

                    // Matrices with no records are skipped. A cancel is noticed only here, once
                    // per matrix.
                    if (callaza_l_clsData != null && callaza_i_bThreadOverenieICDPH)
                    {
                        foreach (System.Data.DataRow callaza_l_clsRow in callaza_l_clsData.Rows)
                        {
                            // For example, Col1 "AB" and Col2 "123" give "AB123". An empty result
                            // means both cells are empty.
                            callaza_l_sICDPH = callaza_l_clsRow["Col1"].ToString() + callaza_l_clsRow["Col2"].ToString();

                            if (callaza_l_sICDPH != "")
                            {
                                // Numbers already in the add-on's set of valid numbers are not
                                // sent again, even from an earlier run or another form.
                                if (!CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sICDPH))
                                {
                                    if (!callaza_l_alICDPH.Contains(callaza_l_sICDPH))
                                    {
                                        callaza_l_alICDPH.Add(callaza_l_sICDPH);
                                    }
                                }
                            }

                            // Only CALLAZA_MS22 has a second number, made from Col1 + Col3.
                            // Numbers starting with "EU" are never sent to the service.
                            if (callaza_l_sMatrixes[callaza_l_iMatrix] == "CALLAZA_MS22")
                            {
                                callaza_l_sICDPH = callaza_l_clsRow["Col1"].ToString() + callaza_l_clsRow["Col3"].ToString();

                                if (callaza_l_sICDPH != "")
                                {
                                    if (!CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sICDPH))
                                    {
                                        if (!callaza_l_alICDPH.Contains(callaza_l_sICDPH))
                                        {
                                            if (!callaza_l_sICDPH.StartsWith("EU"))
                                            {
                                                callaza_l_alICDPH.Add(callaza_l_sICDPH);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // When nothing needs checking, both the service calls and the colouring are
                // skipped. No result flag is set, so the final branch shows message _06.
                if (callaza_l_alICDPH != null && callaza_l_alICDPH.Count > 0)
                {
                    CALLAZA.Base.VatService.CALLAZA_VatService callaza_l_clsVatService = new CALLAZA.Base.VatService.CALLAZA_VatService();
                    String callaza_l_sLoc = "";
                    String callaza_l_sVat = "";

                    // For example, 4 numbers make the progress run from 1/4 to 4/4.
                    callaza_l_iPocet = callaza_l_alICDPH.Count;

                    CALLAZA_m_ProgressMessage(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName,
                        "CALLAZA_m_OverenieICDPH_04"));

                    // The progress handler is attached only for this run and is detached in the
                    // finally block.
                    this.callaza_Inserting += new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);

                    foreach (Object callaza_l_sICDPHOverenie in callaza_l_alICDPH)
                    {
                        // A close stops the loop before the next service call.
                        if (!callaza_i_bThreadOverenieICDPH)
                        {
                            break;
                        }

                        // The first two characters are sent as the country and the rest as the
                        // number. For example, "AB123" gives "AB" and "123". A number of two
                        // characters or fewer is marked as unchecked without a call.
                        if (callaza_l_sICDPHOverenie.ToString().Length > 2)
                        {
                            callaza_l_sLoc = callaza_l_sICDPHOverenie.ToString().Substring(0, 2);
                            callaza_l_sVat = callaza_l_sICDPHOverenie.ToString().Substring(2, callaza_l_sICDPHOverenie.ToString().Length - 2);

                            if (callaza_l_clsVatService.m_CheckVatService(callaza_l_sLoc, callaza_l_sVat, out callaza_i_sErrMsg))
                            {
                                // A valid number goes into the add-on-wide set, which the
                                // colouring below and later runs read.
                                CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(callaza_l_sICDPHOverenie);
                            }
                            else
                            {
                                // A false result with an error text is a rejection; a false result
                                // with no text counts as unchecked.
                                if (callaza_i_sErrMsg != "")
                                {
                                    callaza_l_alPOSTAB.Add(callaza_l_sICDPHOverenie);
                                }
                                else
                                {
                                    callaza_l_alNeoverene.Add(callaza_l_sICDPHOverenie);
                                }
                            }
                        }
                        else
                        {
                            callaza_l_alNeoverene.Add(callaza_l_sICDPHOverenie);
                        }

                        callaza_l_iPocitadlo += 1;
                        CALLAZA_InsertingEventArgs callaza_l_clsInsertingArgs = new CALLAZA_InsertingEventArgs(callaza_l_iPocet, callaza_l_iPocitadlo);
                        // Raised after every number, whatever the result, so the progress bar
                        // reaches its maximum.
                        CALLAZA_m_OnInserting(callaza_l_clsInsertingArgs);
                    }

                    if (!callaza_i_bThreadOverenieICDPH)
                    {
                        // The finally block still runs; because the flag is cleared, it leaves the
                        // form frozen state and buttons alone.
                        return;
                    }

                    // The form is frozen for the colouring and unfrozen in the finally block only
                    // when the run was not cancelled.
                    CALLAZA_p_SboForm.Freeze(true);
                    
                    Int32 callaza_l_iColor;
                    // Colouring phase. Records are read again and the raw matrix is used. Data
                    // rows start at 0 and matrix rows at 1, hence i + 1.
                    for (Int32 callaza_l_iMatrix = 0; callaza_l_iMatrix < callaza_l_sMatrixes.Length && callaza_i_bThreadOverenieICDPH; callaza_l_iMatrix++)
                    {
                        System.Data.DataTable callaza_l_clsData = CALLAZA_p_Matrixes[callaza_l_sMatrixes[callaza_l_iMatrix]].CALLAZA_m_GetRecords();
                        if (callaza_l_clsData != null)
                        {
                            Matrix callaza_l_clsMatrix = (Matrix)CALLAZA_p_SboForm.Items.Item(callaza_l_sMatrixes[callaza_l_iMatrix]).Specific;
                            callaza_l_sICDPH = "";

                            for (Int32 callaza_l_i = 0; callaza_l_i < callaza_l_clsData.Rows.Count; callaza_l_i++)
                            {
                                callaza_l_sICDPH = callaza_l_clsData.Rows[callaza_l_i]["Col1"].ToString() + callaza_l_clsData.Rows[callaza_l_i]["Col2"].ToString();

                                if (callaza_l_sICDPH != "")
                                {
                                    if (!callaza_i_bThreadOverenieICDPH)
                                    {
                                        break;
                                    }

                                    //ICDPH v predvolenom stave
                                    if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sICDPH))
                                    {
                                        callaza_l_bPlatneExist = true;
                                        // A colour packs as R | G << 8 | B << 16, so black packs
                                        // to 0. Valid numbers get it in columns 3 and 4.
                                        callaza_l_iColor = Color.Black.R | Color.Black.G << 8 | Color.Black.B << 16;
                                        callaza_l_clsMatrix.CommonSetting.SetCellFontColor(callaza_l_i + 1, 3, callaza_l_iColor);
                                        callaza_l_clsMatrix.CommonSetting.SetCellFontColor(callaza_l_i + 1, 4, callaza_l_iColor);
                                    }
                                    else if (callaza_l_sICDPH.StartsWith("EU"))
                                    {
                                        // Packs to 255 << 16 = 16711680, the blue channel only. EU
                                        // numbers set none of the three result flags.
                                        callaza_l_iColor = 0 << 0 | 0 << 8 | 255 << 16;
                                        callaza_l_clsMatrix.CommonSetting.SetCellFontColor(callaza_l_i + 1, 3, callaza_l_iColor);
                                        callaza_l_clsMatrix.CommonSetting.SetCellFontColor(callaza_l_i + 1, 4, callaza_l_iColor);
                                    }
                                    //Zlé IČDPH
                                    else if (callaza_l_alPOSTAB.Contains(callaza_l_sICDPH))
                                    {
                                        callaza_l_bChybneExist = true;
                                        // Packs to 255 + 134 × 256 + 13 × 65536 = 886527. It marks
                                        // numbers the service rejected.
                                        callaza_l_iColor = 255 << 0 | 134 << 8 | 13 << 16;
                                        callaza_l_clsMatrix.CommonSetting.SetCellFontColor(callaza_l_i + 1, 3, callaza_l_iColor);
                                        callaza_l_clsMatrix.CommonSetting.SetCellFontColor(callaza_l_i + 1, 4, callaza_l_iColor);
                                    }
                                    //Neoverené IČDPH
                                    else
                                    {
                                        callaza_l_bNeovereneExist = true;
                                        // Red (255, 0, 0) packs to 255. Every number that is not
                                        // valid, not EU and not rejected lands here, including
                                        // those never sent.
                                        callaza_l_iColor = Color.Red.R | Color.Red.G << 8 | Color.Red.B << 16;
                                        callaza_l_clsMatrix.CommonSetting.SetCellFontColor(callaza_l_i + 1, 3, callaza_l_iColor);
                                        callaza_l_clsMatrix.CommonSetting.SetCellFontColor(callaza_l_i + 1, 4, callaza_l_iColor);
                                    }
                                }

                                // For CALLAZA_MS22 the second number is coloured on its own in
                                // column 5. An "EU" number here falls through to the red branch.
                                if (callaza_l_sMatrixes[callaza_l_iMatrix] == "CALLAZA_MS22")
                                {
                                    callaza_l_sICDPH = callaza_l_clsData.Rows[callaza_l_i]["Col1"].ToString() + callaza_l_clsData.Rows[callaza_l_i]["Col3"].ToString();

                                    if (callaza_l_sICDPH != "")
                                    {
                                        if (!callaza_i_bThreadOverenieICDPH)
                                        {
                                            break;
                                        }

                                        //ICDPH v predvolenom stave
                                        if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sICDPH))
                                        {
                                            callaza_l_bPlatneExist = true;
                                            callaza_l_iColor = Color.Black.R | Color.Black.G << 8 | Color.Black.B << 16;
                                            callaza_l_clsMatrix.CommonSetting.SetCellFontColor(callaza_l_i + 1, 5, callaza_l_iColor);
                                        }
                                        //Zlé IČDPH
                                        else if (callaza_l_alPOSTAB.Contains(callaza_l_sICDPH))
                                        {
                                            callaza_l_bChybneExist = true;
                                            callaza_l_iColor = 255 << 0 | 134 << 8 | 13 << 16;
                                            callaza_l_clsMatrix.CommonSetting.SetCellFontColor(callaza_l_i + 1, 5, callaza_l_iColor);
                                        }
                                        //Neoverené IČDPH
                                        else
                                        {
                                            callaza_l_bNeovereneExist = true;
                                            callaza_l_iColor = Color.Red.R | Color.Red.G << 8 | Color.Red.B << 16;
                                            callaza_l_clsMatrix.CommonSetting.SetCellFontColor(callaza_l_i + 1, 5, callaza_l_iColor);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // All found numbers valid and none rejected or unchecked: message _02. Rows with
                // only EU numbers set no flag, so they lead to message _06.
                if (callaza_l_bChybneExist == false && callaza_l_bPlatneExist && callaza_i_bThreadOverenieICDPH && !callaza_l_bNeovereneExist)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName,
                        "CALLAZA_m_OverenieICDPH_02"), 1, CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                }
                else if ((callaza_l_bChybneExist || callaza_l_bNeovereneExist) && callaza_i_bThreadOverenieICDPH)
                {
                    // Builds the report prompt. %par3% gets the unchecked text _07 or nothing,
                    // %par4% gets the rejected text _08 or nothing, %par1% a line break and %par2%
                    // the report path.
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName,
                        "CALLAZA_m_OverenieICDPH_01");

                    if (callaza_l_bNeovereneExist)
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_07"));
                    }
                    else
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", "");
                    }

                    if (callaza_l_bChybneExist)
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_08"));
                    }
                    else
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", "");
                    }

                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", callaza_l_sOutputFile);

                    if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "")
                        == 1)
                    {
                        // The file is written only on Yes. The unchecked list is passed as the
                        // first list and the rejected list as the second.
                        CALLAZA_m_ZapisDoSuboruICDPH(callaza_l_sOutputFile, ref callaza_l_alNeoverene, ref callaza_l_alPOSTAB);

                        try
                        {
                            // The report is opened in Notepad with its path in quotes. Any error
                            // starting it is ignored.
                            System.Diagnostics.Process.Start("notepad.exe", "\"" + callaza_l_sOutputFile + "\"");
                        }
                        catch { }
                    }

                    // The progress text is cleared only in this branch.
                    CALLAZA_m_ProgressMessage("");
                }
                else if (callaza_i_bThreadOverenieICDPH)
                {//Všetky IČDPH boli overené!
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName,
                        "CALLAZA_m_OverenieICDPH_06"), 1, CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                }
            }
            catch (Exception ee)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH :: " + ee.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // The reset runs only when the run was not cancelled; after a cancel the form is
                // closing.
                if (callaza_i_bThreadOverenieICDPH)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                    callaza_i_bThreadOverenieICDPH = false;
                    CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = true;
                }
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);

                // Detaches the progress handler on every way out, including the early return.
                this.callaza_Inserting -= new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);
            }
        }

        private void CALLAZA_m_InitItems()
        {
            try
            {
                // Binds the status box used by CALLAZA_m_ProgressMessage.
                callaza_i_sboEPS = (EditText)CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific;

                callaza_i_sboEPS.String = "";
                // Resets the progress bar and clears CALLAZA_EPB before a new run.
                callaza_i_clsProgressBar.CALLAZA_m_Restore();
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EPB", "");
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private void CALLAZA_m_OnOverenieICDPH(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            try
            {
                // Runs on the verification thread, since the event is raised there. It copies the
                // maximum and current values and then redraws the bar.
                callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
                callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
                callaza_i_clsProgressBar.CALLAZA_m_Refresh();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                sender = null;
                // Forces a garbage collection after every progress update.
                GC.Collect();
            }
        }

        private void CALLAZA_m_ProgressMessage(String callaza_a_sMessage)
        {
            // Writes through the box bound in CALLAZA_m_InitItems.
            callaza_i_sboEPS.String = callaza_a_sMessage;
        }

        private void CALLAZA_m_ZapisDoSuboruChybne(String callaza_a_sOutputFile, System.Collections.ArrayList callaza_a_alChybne)
        {
            System.IO.StreamWriter callaza_l_clsWriter = null;
            try
            {
                // The file is created or overwritten, and each element is written on its own line
                // through ToString.
                callaza_l_clsWriter = new System.IO.StreamWriter(callaza_a_sOutputFile);

                String callaza_l_sZaznam = "";
                for (Int32 callaza_l_i = 0; callaza_l_i < callaza_a_alChybne.Count; callaza_l_i++)
                {
                    callaza_l_sZaznam = callaza_a_alChybne[callaza_l_i].ToString();

                    callaza_l_clsWriter.WriteLine(callaza_l_sZaznam);
                }
            }
            catch (Exception ee)
            {
                throw new Exception("CALLAZA_m_ZapisDoSuboruChybne :: " + ee.Message);
            }
            finally
            {
                // The writer is closed even when writing fails.
                if (callaza_l_clsWriter != null)
                {
                    callaza_l_clsWriter.Close();
                }
            }
        }

        private void CALLAZA_m_ZapisDoSuboruICDPH(String callaza_a_sOutputFile, ref System.Collections.ArrayList callaza_a_alNeplatne,
            ref System.Collections.ArrayList callaza_a_alNeoverene)
        {
            System.IO.StreamWriter callaza_l_clsWriter = null;
            try
            {
                // The file is created or overwritten. If both lists are empty, an empty file
                // remains.
                callaza_l_clsWriter = new System.IO.StreamWriter(callaza_a_sOutputFile);

                String callaza_l_sZaznam = "";

                // Heading _09 is written only when the first list has entries, followed by one
                // line per entry.
                if (callaza_a_alNeplatne.Count > 0)
                {
                    callaza_l_sZaznam = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_09");
                    callaza_l_clsWriter.WriteLine(callaza_l_sZaznam);
                }

                for (Int32 callaza_l_i = 0; callaza_l_i < callaza_a_alNeplatne.Count; callaza_l_i++)
                {
                    callaza_l_sZaznam = callaza_a_alNeplatne[callaza_l_i].ToString();
                    callaza_l_clsWriter.WriteLine(callaza_l_sZaznam);
                }

                // Heading _10 is written only when the second list has entries, followed by one
                // line per entry.
                if (callaza_a_alNeoverene.Count > 0)
                {
                    callaza_l_sZaznam = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_10");
                    callaza_l_clsWriter.WriteLine(callaza_l_sZaznam);
                }

                for (Int32 callaza_l_i = 0; callaza_l_i < callaza_a_alNeoverene.Count; callaza_l_i++)
                {
                    callaza_l_sZaznam = callaza_a_alNeoverene[callaza_l_i].ToString();
                    callaza_l_clsWriter.WriteLine(callaza_l_sZaznam);
                }
            }
            catch (Exception ee)
            {
                throw new Exception("CALLAZA_m_ZapisDoSuboruICDPH :: " + ee.Message);
            }
            finally
            {
                if (callaza_l_clsWriter != null)
                {
                    callaza_l_clsWriter.Close();
                }
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Progress event for the VAT check. It is subscribed only while a check is running.
        /// </summary>
        public event callaza_InsertingEventHandler callaza_Inserting;

        private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            // With no subscribers the event is skipped, so raising it is harmless outside a check.
            if (callaza_Inserting != null)
            {
                callaza_Inserting(this, callaza_EventArgs);
            }
        }
        #endregion    
    }
}
