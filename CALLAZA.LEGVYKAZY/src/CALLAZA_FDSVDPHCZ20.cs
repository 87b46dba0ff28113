/*
 * Takes a VAT summary already computed by a parent form and turns it into outputs. On load it
 * copies period, timestamp, form number, template name and result tables from the parent. It fills
 * the form fields and the two partner matrices CALLAZA_MS21 and CALLAZA_MS22, and fills the
 * placeholders of a stored SQL text step by step. Buttons print the summary, print document lists,
 * open a detail form, export XML on a worker thread, or check partner tax numbers against a VAT
 * service on a second worker thread that colours matrix cells and can write a text report. Two
 * flags shared with the close handler keep the form open during the export and stop the check when
 * the form closes.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using System.Threading;
using SAPbouiCOM;
using System.IO;
using CALLAZA.Base.ProgressBar;
using System.Diagnostics;
using DataColumn = System.Data.DataColumn;
using DataTable = System.Data.DataTable;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Form class built on the shared base form. It expects a parent of type CALLAZA_FDPSVDPH, from
    /// which CALLAZA_m_LoadForm reads all period and result data.
    /// </summary>
    public class CALLAZA_FDSVDPHCZ20 : Base.Form.CALLAZA_Form
    {
        #region Member Variables

        /// <summary>
        /// Add-on that created the form. Every property below reaches paths, services and the
        /// business layer through it.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Scratch text written by the UI thread for the confirmation dialog and by the check
        /// thread as the VAT service's out parameter and the final message. Both threads use the
        /// same field.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Template name read back from CALLAZA_ESAB at load. It fills the callaza_Sablona
        /// placeholder and is passed as the procedure name to both document-list printers.
        /// </summary>
        private string callaza_i_sTemplateDPHNazovProc;

        #region Priecinky sablon a vystupov
        /// <summary>
        /// Template folder and output folder, both copied from the add-on at load and passed to the
        /// FDF print and the XML export.
        /// </summary>
        private string callaza_i_TemplateSVDPHDir = "";
        private string callaza_i_OutputFdfDir = "";
        #endregion

        /// <summary>
        /// Period bounds copied from the parent form at load. They go unchanged to both
        /// document-list printers.
        /// </summary>
        private string callaza_i_sDatumOd = "";
        private string callaza_i_sDatumDo = "";
        /// <summary>
        /// Tax number of the partner chosen for the detail form. The two detail buttons set it
        /// empty; a double-click sets it to Col1 plus Col2 of the clicked row.
        /// </summary>
        private string callaza_i_sICDPH = "";
        /// <summary>
        /// Passed as CALLAZA_p_Encoding to the XML generator. Nothing in this form changes it.
        /// </summary>
        private string callaza_i_sTypVystupu = "UTF8"; // CP1250 alebo UTF8				
        /// <summary>
        /// Timestamp, form number and template currency are taken from the parent at load, written
        /// into the SQL text and copied to both document-list printers.
        /// </summary>
        private string callaza_i_sCasovaZnacka = "";
        private string callaza_i_sMenaSablony = "";

        /// <summary>
        /// Row limits checked before printing: 40 for CALLAZA_MS21 and 45 for CALLAZA_MS22. The
        /// value 40 also splits CALLAZA_MS21 into two halves for the subtotals in
        /// CALLAZA_m_NastavHodnoty.
        /// </summary>
        private int callaza_i_iRowsCount = 40;
        private int callaza_i_iRowsCountC = 45;
        /// <summary>
        /// True while the XML export thread runs. While it is set, the close handler refuses to
        /// close the form.
        /// </summary>
        private bool callaza_i_bThread;
        /// <summary>
        /// True while the tax-number check runs. When the close handler clears it, the worker stops
        /// at its next check of the flag and skips its final messages.
        /// </summary>
        private bool callaza_i_bThreadOverenieICDPH;
        private int callaza_i_iFormNumber;

        /// <summary>
        /// Progress bar bound to item CALLAZA_EPB. It is created in CALLAZA_m_LoadForm, reset by
        /// CALLAZA_m_InitItems and moved by CALLAZA_m_OnOverenieICDPH.
        /// </summary>
        private CALLAZA.Base.ProgressBar.CALLAZA_ProgressBar callaza_i_clsProgressBar;
        /// <summary>
        /// Status text item CALLAZA_EPS. It is assigned only in CALLAZA_m_InitItems, so
        /// CALLAZA_m_ProgressMessage depends on that call having run first.
        /// </summary>
        private SAPbouiCOM.EditText callaza_i_sboEPS;
        /// <summary>
        /// SQL text from entry 1 of the form's SQL source. Its placeholders are filled in three
        /// stages: in the constructor, at load, and at close, where callaza_Akcia becomes 3.
        /// </summary>
        private string callaza_i_sSelectExecSVDPH = "";
        /// <summary>
        /// SQL text from entry 2. The XML export thread runs it unchanged to get its input data.
        /// </summary>
        private string callaza_i_sSelectKonstanty = "";
        /// <summary>
        /// Pane number, 1 or 2, set by the two detail buttons just before the detail form opens. It
        /// is exposed through CALLAZA_p_Pane.
        /// </summary>
        private int callaza_i_iPane;
        private CALLAZA_FDPSVDPH callaza_i_clsFDPSVDPH;

        #endregion


        #region Form Event Handlers

        /// <summary>
        /// The add-on is stored before the two setup calls. CALLAZA_m_SettingFormSelects reaches
        /// the business layer through CALLAZA_p_AddOn, which reads this field.
        /// </summary>
        public CALLAZA_FDSVDPHCZ20(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject
            ) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            CALLAZA_m_SettingParentForms();
            CALLAZA_m_SettingFormSelects();
        }

        /// <summary>
        /// Runs once in the constructor. Its cast is the only place that sets
        /// callaza_i_clsFDPSVDPH, which every parent-based property and printer call depends on.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                string callaza_cParentObject;
                callaza_cParentObject = CALLAZA_p_ParentObject.GetType().FullName;
                // The parent is recognised only by its full type name. Any other parent leaves
                // callaza_i_clsFDPSVDPH null, and CALLAZA_m_LoadForm then fails on it.
                if (callaza_cParentObject == "CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH")
                {
                    callaza_i_clsFDPSVDPH = (CALLAZA_FDPSVDPH)CALLAZA_p_ParentObject;
                }
            }
        }

        /// <summary>
        /// Loads both SQL texts once per form instance. The numbers 1 and 2 pick which statement of
        /// the SQL source file is returned.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            callaza_i_sSelectExecSVDPH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            // The placeholder is replaced here once. The stamp, form number, procedure name and
            // template placeholders are filled later in CALLAZA_m_LoadForm, because those values
            // come from the parent form.
            callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);

            callaza_i_sSelectKonstanty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
        }

        #endregion

        #region Properties


        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Business-layer helper reached through the add-on. It is used for queries, number
        /// conversion, paths and message button texts.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        public LEGVYKAZY.CALLAZA_FDPSVDPH CALLAZA_p_ParentFormFDPSVDPH
        {
            get { return callaza_i_clsFDPSVDPH; }
        }

        public string CALLAZA_p_DatumOd
        {
            get { return callaza_i_sDatumOd; }
        }

        public string CALLAZA_p_DatumDo
        {
            get { return callaza_i_sDatumDo; }
        }

        /// <summary>
        /// Month, quarter and year are read from the converted values of CALLAZA_EZOM, CALLAZA_EZOS
        /// and CALLAZA_EZOR each time they are asked for, so they follow the current form contents.
        /// The report generators are handed this form instance.
        /// </summary>
        public string CALLAZA_p_Mesiac
        {
            get { return CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted; }
        }

        public string CALLAZA_p_Kvartal
        {
            get { return CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted; }
        }

        public string CALLAZA_p_Rok
        {
            get { return CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted; }
        }

        public string CALLAZA_p_ICDPH
        {
            get { return callaza_i_sICDPH; }
        }

        public string CALLAZA_p_NazovFirmy
        {
            get { return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; }
        }

        /// <summary>
        /// Joins five item values in the form "A B/C, D E". For example, the values X, 1, 2, 3 and
        /// Y give "X 1/2, 3 Y". The result is passed to both document-list printers.
        /// </summary>
        public string CALLAZA_p_Adresa
        {
            get { return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECULP"].CALLAZA_p_Value + "/" + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + "," + " "
                      + CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value; }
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

        /// <summary>
        /// Output type passed to both document-list printers. It is the empty string when option
        /// CALLAZA_OZDTV1 holds "1", and "E" for any other value.
        /// </summary>
        private string CALLAZA_p_TypVystupu
        {
            get
            {
                if (CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "1")
                {
                    return "";
                }
                else
                {
                    return "E";
                }
            }
        }

        /// <summary>
        /// Pane set by the last detail button press. A double-click on the matrix does not change
        /// it.
        /// </summary>
        public int CALLAZA_p_Pane
        {
            get { return callaza_i_iPane; }
        }

        #endregion

        #region Event Handlers		


        /// <summary>
        /// Loads the parent data first, then lets the base class finish its own load handling.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Runs before a close. While the export thread runs, the close is cancelled. Otherwise a
        /// running check is told to stop by clearing its flag, and the close goes on. The base
        /// handler is skipped when the close is cancelled, since its out parameter would overwrite
        /// the false value.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                if (callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
                else
                    if (callaza_i_bThreadOverenieICDPH)
                {
                    callaza_i_bThreadOverenieICDPH = false;
                }
            }
            catch
            {
            }

            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// After the close, runs the SVDPH statement with callaza_Akcia replaced by 3, then lets
        /// the base class finish. All other placeholders in that text were filled at load.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            string callaza_sSqlQuery;
            DataTable callaza_lDataTable;

            callaza_sSqlQuery = callaza_i_sSelectExecSVDPH;
            callaza_sSqlQuery = callaza_sSqlQuery.Replace("callaza_Akcia", "3");
            callaza_lDataTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_sSqlQuery);
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// The two folder buttons switch the form to pane 1 or 2. The base handler runs in finally,
        /// so BubbleEvent is assigned even after an error has been shown in a message box.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {

            try
            {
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
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Dispatches button presses after the click. Print, list and detail actions run on the UI
        /// thread. The XML export and the tax-number check start their own threads and return at
        /// once.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BNH":

                    // The derived fields must be refilled before printing, because the print reads
                    // them from the form; the second argument is ignored by every case of
                    // CALLAZA_m_NastavHodnoty.
                    CALLAZA_m_NastavHodnoty("CALLAZA_EIC2", "");
                    CALLAZA_m_NastavHodnoty("CALLAZA_EDP2", "");
                    CALLAZA_m_NastavHodnoty("CALLAZA_EKSM21", "");
                    CALLAZA_m_NastavHodnoty("CALLAZA_EKSM22", "");
                    CALLAZA_m_PrintSVDPH();
                    break;

                // Both detail buttons clear the chosen tax number and record the pane before
                // opening CALLAZA_FZDSVDPH with this form as parent and the extra argument true.
                // They differ only in the pane number.
                case "CALLAZA_BD":
                    callaza_i_sICDPH = "";
                    callaza_i_iPane = 1;
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this, true);
                    break;

                case "CALLAZA_BZD":
                    CALLAZA_m_PrintZoznamDokladov();
                    break;

                case "CALLAZA_BXML":
                    CALLAZA_m_SaveToXML();
                    break;

                case "CALLAZA_BZPD":
                    CALLAZA_m_PrintZoznamPrepocDokladov();
                    break;

                // Only starts the check after a confirmation dialog; the work itself runs on a
                // separate thread.
                case "CALLAZA_BOIC":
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

        /// <summary>
        /// A double-click on a data row of CALLAZA_MS21 (rows count from 1) opens the detail form
        /// for the tax number made of Col1 and Col2 of that row. The form is opened without the
        /// extra argument the buttons pass.
        /// </summary>
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID == "CALLAZA_MS21" && pVal.Row > 0)
            {
                Base.Form.CALLAZA_Matrix callaza_lMatrix;
                callaza_lMatrix = CALLAZA_p_Matrixes["CALLAZA_MS21"];
                callaza_i_sICDPH = callaza_lMatrix.CALLAZA_m_GetCellValue("Col1", pVal.Row) + callaza_lMatrix.CALLAZA_m_GetCellValue("Col2", pVal.Row);
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this);
            }
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Switches off the toolbar icons, binds the progress bar, then takes the stamp, form
        /// number and template currency from the parent and writes them into the SQL text. Field
        /// values, matrices and button states follow.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                callaza_i_clsProgressBar = new CALLAZA.Base.ProgressBar.CALLAZA_ProgressBar(CALLAZA_p_SboForm, "CALLAZA_EPB");

                callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_FormNumber;

                callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_CasovaZnacka;


                callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_MenaSablony;

                // Each Replace changes every occurrence of its placeholder, so a later call finds
                // none left to replace.
                callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

                // When the template currency equals the local currency, the SVDPH_1 procedure is
                // used and the CALLAZA_BZPD button is shown and enabled. For any other currency,
                // SVDPHCM_1 is used and the button is hidden and disabled.
                if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callazaProcName", "SVDPH_1");
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);
                    CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = true;
                }
                else
                {
                    callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callazaProcName", "SVDPHCM_1");
                    CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                }

                callaza_i_TemplateSVDPHDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (CALLAZA_p_ParentFormFDPSVDPH != null)
                {

                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumDo;
                    // The template name is written into CALLAZA_ESAB first and then read back, so
                    // callaza_i_sTemplateDPHNazovProc and the SQL placeholder hold whatever the
                    // item stores.
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_TemplateSVDPH;

                    callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                    callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_Sablona", callaza_i_sTemplateDPHNazovProc);

                    if (CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH != null)
                    {
                        if (CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows.Count > 0)
                        {
                            // Only the first result row is used. Each column whose name matches an
                            // item ID sets that item's converted value, and columns without a
                            // matching item are skipped. For example, a column named CALLAZA_EDP
                            // would fill item CALLAZA_EDP.
                            DataRow row = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows[0];

                            foreach (DataColumn callaza_lColumn in CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Columns)
                            {
                                if (CALLAZA_p_Items.CALLAZA_m_Contains(callaza_lColumn.ColumnName))
                                {
                                    CALLAZA_p_Items[callaza_lColumn.ColumnName].CALLAZA_p_ValueConverted = row[callaza_lColumn.ColumnName].ToString();
                                }
                            }

                            CALLAZA.Base.Form.CALLAZA_Matrix callaza_lMatrix1;
                            callaza_lMatrix1 = CALLAZA_p_Matrixes["CALLAZA_MS21"];
                            // The form is frozen while both matrices are cleared and refilled from
                            // the parent's second and third tables. This happens only when the
                            // first table has at least one row.
                            CALLAZA_p_SboForm.Freeze(true);
                            callaza_lMatrix1.CALLAZA_m_Clear();
                            callaza_lMatrix1.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH2, true);
                            callaza_lMatrix1.CALLAZA_m_SelectionModeAuto();
                            callaza_lMatrix1.CALLAZA_m_Update();

                            CALLAZA.Base.Form.CALLAZA_Matrix callaza_lMatrix2;
                            callaza_lMatrix2 = CALLAZA_p_Matrixes["CALLAZA_MS22"];
                            callaza_lMatrix2.CALLAZA_m_Clear();
                            callaza_lMatrix2.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH22, true);
                            callaza_lMatrix2.CALLAZA_m_SelectionModeAuto();
                            callaza_lMatrix2.CALLAZA_m_Update();
                            CALLAZA_p_SboForm.Freeze(false);
                        }
                    }

                    // Even with local currency, CALLAZA_BZPD is disabled when the parent reports
                    // CALLAZA_p_PrepocetCM as false.
                    if (!CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_PrepocetCM)
                    {
                        CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Enabled = false;
                    }

                }
            }
            catch (Exception ex)
            {
                // Errors are rethrown with the form and method name placed before the original
                // message, the same pattern the other UI-thread methods use.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
        }

        /// <summary>
        /// Refills one derived field chosen by item ID. An ID not listed in the switch changes
        /// nothing.
        /// </summary>
        private void CALLAZA_m_NastavHodnoty(string callaza_a_sNastavit, string callaza_a_sHodnota)
        {
            string callaza_sValue = "";
            decimal callaza_dTaxBase = 0;
            try
            {
                switch (callaza_a_sNastavit)
                {
                    case "CALLAZA_EIC2":
                        // CALLAZA_EIC2 becomes the caption of label CALLAZA_LIC followed by the
                        // value of CALLAZA_EIC.
                        CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_LIC"].CALLAZA_p_SboStaticText.Caption + CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                        break;

                    case "CALLAZA_EDP2":
                        // Reorders an eight-character converted value by character positions 6-7,
                        // 4-5 and 0-3. For "12345678" the result is "78563412". A shorter value
                        // makes Substring throw, and the error is rethrown below.
                        callaza_sValue = CALLAZA_p_Items["CALLAZA_EDP"].CALLAZA_p_ValueConverted;
                        CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = callaza_sValue.Substring(6, 2) + callaza_sValue.Substring(4, 2) + callaza_sValue.Substring(0, 4);
                        break;

                    case "CALLAZA_EKSM21":
                        // The first page of the partner matrix covers rows 1 to
                        // callaza_i_iRowsCount / 2; with 40 that is rows 1 to 20. The loop also
                        // stops at the matrix's actual row count, so a shorter matrix leaves the
                        // sum at 0 or partial.
                        for (int callaza_l_Index = 1; callaza_l_Index <= CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_RowsCount() && callaza_l_Index <= callaza_i_iRowsCount / 2; callaza_l_Index++)
                        {
                            // Each Col3 cell is converted from SAP number format to SQL format
                            // before parsing. Each of the two cases starts its own sum at 0,
                            // because the local total is new for every call.
                            callaza_dTaxBase += CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_GetCellValue("Col3", callaza_l_Index)));
                        }
                        CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_ValueConverted = callaza_dTaxBase.ToString();
                        break;

                    case "CALLAZA_EKSM22":
                        // The second subtotal continues where the first stopped: with 40 it sums
                        // rows 21 to 40 of the same CALLAZA_MS21 matrix, never CALLAZA_MS22.
                        for (int callaza_l_Index = callaza_i_iRowsCount / 2 + 1; callaza_l_Index <= CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_RowsCount() && callaza_l_Index <= callaza_i_iRowsCount; callaza_l_Index++)
                        {
                            callaza_dTaxBase += CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_GetCellValue("Col3", callaza_l_Index)));
                        }
                        CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_ValueConverted = callaza_dTaxBase.ToString();
                        break;

                }
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NastavHodnoty :: " + ex.Message);
            }
        }

        /// <summary>
        /// Prints the summary as FDF from the CALLAZA_ESAB template. The generator gets this form
        /// and a row capacity of Math.Max(40, 45) = 45. The status bar is cleared in finally,
        /// whether the print succeeded, was refused or failed.
        /// </summary>
        private void CALLAZA_m_PrintSVDPH()
        {
            try
            {
                // Printing is refused when either matrix has more rows than the form can take: 40
                // rows for CALLAZA_MS21 and 45 for CALLAZA_MS22. The message fills %par1% only
                // with the first limit.
                if (CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_RowsCount() > callaza_i_iRowsCount || CALLAZA_p_Matrixes["CALLAZA_MS22"].CALLAZA_m_RowsCount() > callaza_i_iRowsCountC)
                {
                    CALLAZA_p_SboApplication.MessageBox(Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_PrintSVDPH_01").Replace("%par1%", callaza_i_iRowsCount.ToString()),
                        1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                }
                else
                {
                    CALLAZA_p_SboApplication.StatusBar.SetText(Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD",
                        "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                    // The report object is created on the business layer. It reads field and
                    // matrix values through the form instance it is given.
                    CALLAZA_Vykazy callaza_lVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                    callaza_lVykazy.CALLAZA_m_GenerujVykazZMatrixu(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value,
                        callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir, Math.Max(callaza_i_iRowsCount, callaza_i_iRowsCountC), "", false);
                }

            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintSVDPH :: " + ex.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Starts the export and returns at once. This catch covers only creating and starting the
        /// thread; errors inside the thread are handled by the thread itself.
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // STA apartment is set for the worker thread. The export runs off the UI thread,
                // and callaza_i_bThread blocks closing the form until it ends.
                Thread callaza_tXML = new Thread(new ThreadStart(CALLAZA_m_ThreadSaveToXML));
                callaza_tXML.SetApartmentState(ApartmentState.STA);
                callaza_tXML.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + ex.Message);
            }
        }

        /// <summary>
        /// Worker body of the XML export. It runs the constants query and loads the XML schema. The
        /// schema path joins the schema folder, namespace prefix, template name and schema
        /// extension. Schema and data then go to the generator.
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ThreadSaveToXML_01"),
                    SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                callaza_i_bThread = true;

                DataTable callaza_InputData;
                DataSet callaza_SchemaDs;
                callaza_InputData = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectKonstanty);
                callaza_SchemaDs = new DataSet();
                callaza_SchemaDs.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                CALLAZA_Vykazy callaza_lVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callaza_lVykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu; //CP1250 alebo UTF8
                // The generator gets both folders, the loaded schema and the query result. The
                // encoding set on the line above governs the output text.
                callaza_lVykazy.CALLAZA_m_GenerujXMLFromDataSet2(this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir, callaza_SchemaDs, callaza_InputData, false, "");
            }
            catch (Exception ex)
            {
                // No caller waits on this thread, so errors are shown here in a message box
                // instead of being rethrown.
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // The busy flag is cleared in every outcome, so the form can close again after a
                // failed export.
                callaza_i_bThread = false;
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Copies the template, company name, address, CALLAZA_p_StatSablony from the parent, form
        /// number, stamp and currency into a document-list printer. It then prints for the stored
        /// period with the template procedure name and the output type.
        /// </summary>
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD",
                        "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacSVDPHZoznamDokladov callaza_lSvdph = new CALLAZA_TlacSVDPHZoznamDokladov(CALLAZA_p_Bussiness);

                callaza_lSvdph.CALLAZA_p_Template = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_lSvdph.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                callaza_lSvdph.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                callaza_lSvdph.CALLAZA_p_StatSablony = callaza_i_clsFDPSVDPH.CALLAZA_p_StatSablony;
                callaza_lSvdph.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_lSvdph.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
                callaza_lSvdph.CALLAZA_p_MenaSablony = callaza_i_sMenaSablony;

                // Both period bounds come from the parent at load, so the list covers the same
                // period as the summary.
                callaza_lSvdph.CALLAZA_m_TlacZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_TypVystupu, "");

            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + ex.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Same steps as CALLAZA_m_PrintZoznamDokladov, but with
        /// CALLAZA_TlacSVDPHZoznamPrepocDokladov. It is reached through CALLAZA_BZPD, which load
        /// may hide or disable.
        /// </summary>
        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD",
                        "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacSVDPHZoznamPrepocDokladov callaza_lSvdph = new CALLAZA_TlacSVDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);

                callaza_lSvdph.CALLAZA_p_Template = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_lSvdph.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                callaza_lSvdph.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                callaza_lSvdph.CALLAZA_p_StatSablony = callaza_i_clsFDPSVDPH.CALLAZA_p_StatSablony;
                callaza_lSvdph.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_lSvdph.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
                callaza_lSvdph.CALLAZA_p_MenaSablony = callaza_i_sMenaSablony;

                callaza_lSvdph.CALLAZA_m_TlacZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_TypVystupu, "");

            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + ex.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Asks for confirmation first. %par1% in the text becomes a line break, and only answer 1,
        /// the Yes button, starts the check. CALLAZA_m_InitItems runs on the UI thread before the
        /// worker starts, because the worker writes progress through the status item that call
        /// binds.
        /// </summary>
        private void CALLAZA_m_OverenieICDPH()
        {
            try
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");


                if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo,
                    "") == 1)
                {
                    CALLAZA_m_InitItems();

                    Thread callaza_tXML = new Thread(new ThreadStart(CALLAZA_m_ThreadOverenieICDPH));
                    callaza_tXML.SetApartmentState(ApartmentState.STA);
                    callaza_tXML.Start();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH :: " + ex.Message);
            }
        }

        /// <summary>
        /// Checks partner tax numbers in three phases: it collects numbers from both matrices,
        /// sends each new one to the VAT service, then colours the matrix cells and reports. Valid
        /// numbers join the add-on's shared list, and the others go to a local invalid or
        /// unverified list. Each phase reads callaza_i_bThreadOverenieICDPH, so closing the form
        /// stops the work.
        /// </summary>
        private void CALLAZA_m_ThreadOverenieICDPH()
        {
            callaza_i_bThreadOverenieICDPH = true;
            long callaza_lPocetPriz = 0, callaza_lIndex = 0;
            ArrayList callaza_alICDPH = new ArrayList();
            DataTable callaza_dtRecords;
            // Both the collecting and the colouring phase walk the matrices in this order.
            string[] callaza_sPole = { "CALLAZA_MS21", "CALLAZA_MS22" };
            string callaza_sICDPH = "";
            bool callaza_bPlatne = false, callaza_bNeplatne = false, callaza_NeoverenaStatus = false;

            //Vypis do vystupneho suboru
            ArrayList callaza_alNeplatne = new ArrayList();
            ArrayList callaza_alNeoverene = new ArrayList();

            string callaza_sOutputFile;

            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, 
                    "CALLAZA_m_OverenieICDPH_04"), SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                // Both buttons stay disabled until the finally block re-enables them, so a second
                // check or an export cannot start during a check.
                CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;

                // The report path starts from the reports folder and form name, and
                // CALLAZA_m_SetPath finishes it with the txt extension. It is built before any
                // check, so the result message can name it.
                callaza_sOutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + CALLAZA_p_FormName + "_ICDPH_";
                callaza_sOutputFile = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_sOutputFile, "txt");

                for (int i = 0; i < callaza_sPole.Length; i++)
                {
                    // A null record table or a cleared flag skips the matrix entirely.
                    callaza_dtRecords = CALLAZA_p_Matrixes[callaza_sPole[i]].CALLAZA_m_GetRecords();
                    if (callaza_dtRecords != null && callaza_i_bThreadOverenieICDPH)
                    {
                        for (int n = 0; n < callaza_dtRecords.Rows.Count; n++)
                        {
                            callaza_sICDPH = callaza_dtRecords.Rows[n]["Col1"].ToString() + callaza_dtRecords.Rows[n]["Col2"].ToString();
                            // A number goes into the lookup list once, and only if it is not
                            // already known as valid. CALLAZA_p_PlatneICDPH lives on the add-on,
                            // so valid numbers are cached across forms and are never sent to the
                            // service twice.
                            if (callaza_sICDPH != "" && !CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_sICDPH) &&
                                !callaza_alICDPH.Contains(callaza_sICDPH))
                            {
                                callaza_alICDPH.Add(callaza_sICDPH);
                            }
                            if (callaza_sPole[i] == "CALLAZA_MS22")
                            {
                                // CALLAZA_MS22 rows hold a second number in Col4, combined with
                                // the Col1 prefix. Numbers starting with "EU" are not sent to the
                                // service.
                                callaza_sICDPH = callaza_dtRecords.Rows[n]["Col1"].ToString() + callaza_dtRecords.Rows[n]["Col4"].ToString();
                                if (callaza_sICDPH != "" && !CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_sICDPH) &&
                                    !callaza_alICDPH.Contains(callaza_sICDPH) && !callaza_sICDPH.StartsWith("EU"))
                                {
                                    callaza_alICDPH.Add(callaza_sICDPH);
                                }
                            }
                        }
                    }
                }

                // An empty list skips the service, the progress bar and the colouring, for example
                // when every number is already in the valid list. All three status flags then stay
                // false, and the result falls to the last message branch.
                if (callaza_alICDPH != null && callaza_alICDPH.Count > 0)
                {
                    CALLAZA.Base.VatService.CALLAZA_VatService callaza_PlatneICDPH = new CALLAZA.Base.VatService.CALLAZA_VatService();

                    string callaza_sPredCislo = "", callaza_sCislo = "";

                    //Zobrazeni progress baru
                    callaza_lPocetPriz = callaza_alICDPH.Count;
                    // The progress text and handler are set only when there is something to check.
                    // The handler is removed in finally either way.
                    CALLAZA_m_ProgressMessage(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"));
                    //Handler pro Progress Bar
                    callaza_Inserting += new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);


                    foreach (object callaza_ICDPH in callaza_alICDPH)
                    {
                        if (!callaza_i_bThreadOverenieICDPH)
                        {
                            break;
                        }

                        //Overeni DIC
                        if (callaza_ICDPH.ToString().Length > 2)
                        {
                            // Each number is split into a two-character prefix and the rest, so
                            // "AB123" is sent as "AB" and "123". Numbers of two characters or
                            // fewer are counted as invalid without a call.
                            callaza_sPredCislo = callaza_ICDPH.ToString().Substring(0, 2);
                            callaza_sCislo = callaza_ICDPH.ToString().Substring(2, callaza_ICDPH.ToString().Length - 2);
                            // On success the number is added to the add-on list, which both the
                            // colouring below and later checks consult.
                            if (callaza_PlatneICDPH.m_CheckVatService(callaza_sPredCislo, callaza_sCislo, out callaza_i_sErrMsg))
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(callaza_ICDPH);
                            }
                            else
                            {
                                // A failed check with an error text means the service could not
                                // answer, so the number counts as unverified, not invalid. The
                                // shared callaza_i_sErrMsg field carries that text.
                                if (callaza_i_sErrMsg != "")
                                {
                                    callaza_alNeoverene.Add(callaza_ICDPH);
                                }
                                else
                                {
                                    callaza_alNeplatne.Add(callaza_ICDPH);
                                }
                            }
                        }
                        else
                        {
                            callaza_alNeplatne.Add(callaza_ICDPH);
                        }

                        //Provedeni pro ProgressBar neboli inkrementu
                        callaza_lIndex++;

                        // After each number, progress is reported as the current index over the
                        // total. With four numbers the bar moves through 1/4, 2/4, 3/4 and 4/4.
                        // The event reaches CALLAZA_m_OnOverenieICDPH through the subscription
                        // above.
                        CALLAZA_InsertingEventArgs callaza_lEventArgs = new CALLAZA_InsertingEventArgs(callaza_lPocetPriz, callaza_lIndex);
                        CALLAZA_m_OnInserting(callaza_lEventArgs);
                    }


                    // A stop during the service calls returns before colouring. The finally block
                    // then finds the flag cleared and leaves the buttons and the freeze state
                    // alone.
                    if (!callaza_i_bThreadOverenieICDPH)
                    {
                        return;
                    }

                    // The form stays frozen through all colouring and is unfrozen in finally only
                    // when the check was not stopped.
                    CALLAZA_p_SboForm.Freeze(true);
                    int callaza_lColor;
                    DataTable callaza_lRecords;
                    for (int i1 = 0; i1 < callaza_sPole.Length && callaza_i_bThreadOverenieICDPH; i1++)
                    {
                        // Records are read again here, so each cell is coloured from the current
                        // matrix contents.
                        callaza_lRecords = CALLAZA_p_Matrixes[callaza_sPole[i1]].CALLAZA_m_GetRecords();
                        if (callaza_lRecords != null)
                        {
                            int callaza_lCol1, callaza_lCol2;
                            // Colour columns are 3 and 4 in CALLAZA_MS21 but 1 and 2 in
                            // CALLAZA_MS22, while the key is always read from Col1 and Col2. The
                            // cell colour index therefore does not follow the record column names.
                            callaza_lCol1 = (callaza_sPole[i1] == "CALLAZA_MS21" ? 3 : 1);
                            callaza_lCol2 = (callaza_sPole[i1] == "CALLAZA_MS21" ? 4 : 2);
                            // Colours are set on the raw SAP matrix, whose rows count from 1, so
                            // record row i is matrix row i + 1.
                            SAPbouiCOM.Matrix callaza_lMatrix = (SAPbouiCOM.Matrix)CALLAZA_p_SboForm.Items.Item(callaza_sPole[i1]).Specific;
                            callaza_sICDPH = "";
                            for (int i = 0; i < callaza_lRecords.Rows.Count; i++)
                            {
                                callaza_sICDPH = callaza_lRecords.Rows[i]["Col1"].ToString() + callaza_lRecords.Rows[i]["Col2"].ToString();
                                if (callaza_sICDPH != "")
                                {
                                    if (!callaza_i_bThreadOverenieICDPH)
                                    {
                                        // Leaving the loop stops colouring the current matrix,
                                        // and the outer loop's flag check stops the next one.
                                        break;
                                    }
                                    // Membership in the add-on list decides valid. A number
                                    // verified in an earlier check on any form is therefore shown
                                    // as valid without a new call.
                                    if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_sICDPH))
                                    {
                                        callaza_bPlatne = true;
                                        // The expression ORs the R, G and B bytes of the colour.
                                        // It gives 0 for black, and 255 for red, since red has R
                                        // 255 and G and B 0.
                                        callaza_lColor = System.Drawing.Color.Black.R | System.Drawing.Color.Black.G | System.Drawing.Color.Black.B;
                                        callaza_lMatrix.CommonSetting.SetCellFontColor(i + 1, callaza_lCol1, callaza_lColor);
                                        callaza_lMatrix.CommonSetting.SetCellFontColor(i + 1, callaza_lCol2, callaza_lColor);
                                    }
                                    else
                                    {
                                        // Numbers starting with "EU" are never verified and get
                                        // their own colour. In CALLAZA_MS21 they are never queued,
                                        // because only CALLAZA_MS22 column 4 is filtered on this
                                        // prefix, so there the check result is not used.
                                        if (callaza_sICDPH.StartsWith("EU"))
                                        {
                                            // The EU and unverified colours are fixed numeric
                                            // values used as they stand.
                                            callaza_lColor = 16711680;
                                            callaza_lMatrix.CommonSetting.SetCellFontColor(i + 1, callaza_lCol1, callaza_lColor);
                                            callaza_lMatrix.CommonSetting.SetCellFontColor(i + 1, callaza_lCol2, callaza_lColor);
                                        }
                                        else if (callaza_alNeoverene.Contains(callaza_sICDPH))
                                        {
                                            // Any of the three status flags set during colouring
                                            // decides which final message appears.
                                            callaza_NeoverenaStatus = true;
                                            callaza_lColor = 886527;
                                            callaza_lMatrix.CommonSetting.SetCellFontColor(i + 1, callaza_lCol1, callaza_lColor);
                                            callaza_lMatrix.CommonSetting.SetCellFontColor(i + 1, callaza_lCol2, callaza_lColor);
                                        }
                                        else
                                        {
                                            callaza_bNeplatne = true;
                                            callaza_lColor = System.Drawing.Color.Red.R | System.Drawing.Color.Red.G | System.Drawing.Color.Red.B;
                                            callaza_lMatrix.CommonSetting.SetCellFontColor(i + 1, callaza_lCol1, callaza_lColor);
                                            callaza_lMatrix.CommonSetting.SetCellFontColor(i + 1, callaza_lCol2, callaza_lColor);
                                        }
                                    }
                                }
                                // For CALLAZA_MS22, the second number (Col1 plus Col4) follows the
                                // same colour rules, but only matrix column 4 is coloured.
                                if (callaza_sPole[i1] == "CALLAZA_MS22")
                                {
                                    callaza_sICDPH = callaza_lRecords.Rows[i]["Col1"].ToString() + callaza_lRecords.Rows[i]["Col4"].ToString();
                                    if (callaza_sICDPH != "")
                                    {
                                        if (!callaza_i_bThreadOverenieICDPH)
                                        {
                                            // This break leaves the row loop of the current
                                            // matrix, not only this check.
                                            break;
                                        }
                                        if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_sICDPH))
                                        {
                                            callaza_bPlatne = true;
                                            callaza_lColor = System.Drawing.Color.Black.R | System.Drawing.Color.Black.G | System.Drawing.Color.Black.B;
                                            callaza_lMatrix.CommonSetting.SetCellFontColor(i + 1, 4, callaza_lColor);
                                        }
                                        else
                                        {
                                            if (callaza_sICDPH.StartsWith("EU"))
                                            {
                                                callaza_lColor = 16711680;
                                                callaza_lMatrix.CommonSetting.SetCellFontColor(i + 1, 4, callaza_lColor);
                                            }
                                            else if (callaza_alNeoverene.Contains(callaza_sICDPH))
                                            {
                                                callaza_NeoverenaStatus = true;
                                                callaza_lColor = 886527;
                                                callaza_lMatrix.CommonSetting.SetCellFontColor(i + 1, 4, callaza_lColor);
                                            }
                                            else
                                            {
                                                callaza_bNeplatne = true;
                                                callaza_lColor = System.Drawing.Color.Red.R | System.Drawing.Color.Red.G | System.Drawing.Color.Red.B;
                                                callaza_lMatrix.CommonSetting.SetCellFontColor(i + 1, 4, callaza_lColor);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The success message needs at least one valid cell and no invalid or unverified
                // ones. Any invalid or unverified cell leads to the report offer. Everything else,
                // such as nothing to check or only EU-prefixed numbers missing from the valid
                // list, gives message 06. A stopped check shows none of these.
                if (!callaza_bNeplatne && callaza_bPlatne && callaza_i_bThreadOverenieICDPH && !callaza_NeoverenaStatus)
                {
                    CALLAZA_p_SboApplication.MessageBox(Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, 
                        "CALLAZA_m_OverenieICDPH_02"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                }
                else if ((callaza_bNeplatne || callaza_NeoverenaStatus) && callaza_i_bThreadOverenieICDPH)
                {
                    // The message template holds %par1% to %par4%: line breaks, the report path,
                    // and texts 07 and 08, which appear only for invalid and for unverified
                    // numbers.
                    callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");

                    if (callaza_bNeplatne)
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%",
                            Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_07"));
                    }
                    else
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", "");
                    }

                    if (callaza_NeoverenaStatus)
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%",
                            Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_08"));
                    }
                    else
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", "");
                    }                    

                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", callaza_sOutputFile);

                    if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo,
                        "") == 1)
                    {
                        // Answer 1 writes both lists to the report and tries to open it in
                        // Notepad. A failure to start Notepad is ignored, and the file stays
                        // written.
                        CALLAZA_m_ZapisDoSuboruDIC(callaza_sOutputFile, ref callaza_alNeplatne, ref callaza_alNeoverene);
                        try
                        {
                            Process.Start("notepad.exe", "\"" + callaza_sOutputFile + "\"");
                        }
                        catch
                        {
                        }
                    }

                    // The progress text is cleared only in this branch. After the other messages
                    // it keeps its last value until the next check resets it.
                    CALLAZA_m_ProgressMessage("");
                }
                else if (callaza_i_bThreadOverenieICDPH)
                {
                    CALLAZA_p_SboApplication.MessageBox(Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName,
                        "CALLAZA_m_OverenieICDPH_06"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                }
            }
            catch (Exception ex)
            {
                // As on the export thread, errors are shown in a message box, since no caller
                // waits for this thread.
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Only a check that ended with the flag still set unfreezes the form, clears the
                // flag and re-enables both buttons. A check stopped by a close skips this. The
                // status bar is cleared and the progress handler removed in every case.
                if (callaza_i_bThreadOverenieICDPH)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                    callaza_i_bThreadOverenieICDPH = false;
                    CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = true;

                }

                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
                callaza_Inserting -= new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);
            }
        }


        /// <summary>
        /// Binds and clears the status item, restores the progress bar and empties CALLAZA_EPB
        /// before a new check.
        /// </summary>
        private void CALLAZA_m_InitItems()
        {
            try
            {
                callaza_i_sboEPS = (SAPbouiCOM.EditText)CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific;
                callaza_i_sboEPS.String = "";
                callaza_i_clsProgressBar.CALLAZA_m_Restore();
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EPB", "");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Progress handler. It copies the maximum and current value from the event to the bar and
        /// redraws it. It runs on the checking thread once per number and forces a garbage
        /// collection each time.
        /// </summary>
        private void CALLAZA_m_OnOverenieICDPH(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            try
            {
                callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
                callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
                callaza_i_clsProgressBar.CALLAZA_m_Refresh();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                sender = null;
                #region Memory Collection

                GC.Collect();
                #endregion
            }

            return;
        }

        /// <summary>
        /// Writes the text to CALLAZA_EPS; an empty string clears it.
        /// </summary>
        private void CALLAZA_m_ProgressMessage(string callaza_a_sMessage)
        {
            callaza_i_sboEPS.String = callaza_a_sMessage;
        }

        /// <summary>
        /// Writes each list item's text on its own line, replacing any existing file at that path.
        /// The writer is closed in finally even after an error.
        /// </summary>
        private void CALLAZA_m_ZapisDoSuboruChybne(string callaza_a_sOutputFile, ArrayList callaza_a_alChybne)
        {
            StreamWriter callaza_swReader = null;
            try
            {
                callaza_swReader = new StreamWriter(callaza_a_sOutputFile);
                string callaza_sLine;
                for (int n = 0; n < callaza_a_alChybne.Count; n++)
                {
                    callaza_sLine = callaza_a_alChybne[n].ToString();
                    callaza_swReader.WriteLine(callaza_sLine);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("CALLAZA_m_ZapisDoSuboruChybne :: " + ex.Message);
            }
            finally
            {
                if (callaza_swReader != null)
                {
                    callaza_swReader.Close();
                }
            }
        }


        /// <summary>
        /// Writes the invalid numbers under header text 09, then the unverified ones under header
        /// text 10. A header appears only when its list has items, so with both lists empty the
        /// file is created empty. An existing file at the path is overwritten.
        /// </summary>
        private void CALLAZA_m_ZapisDoSuboruDIC(string callaza_a_sOutputFile, ref ArrayList callaza_a_alNeplatne, ref ArrayList callaza_a_alNeoverene)
        {
            StreamWriter callaza_swReader = null;
            try
            {
                callaza_swReader = new StreamWriter(callaza_a_sOutputFile);

                string callaza_sLine;

                if (callaza_a_alNeplatne.Count > 0)
                {
                    callaza_sLine = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_09");
                    callaza_swReader.WriteLine(callaza_sLine);
                }

                for (int n = 0; n < callaza_a_alNeplatne.Count; n++)
                {
                    callaza_sLine = callaza_a_alNeplatne[n].ToString();
                    callaza_swReader.WriteLine(callaza_sLine);
                }

                if (callaza_a_alNeoverene.Count > 0)
                {
                    callaza_sLine = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_10");
                    callaza_swReader.WriteLine(callaza_sLine);
                }

                for (int n = 0; n < callaza_a_alNeoverene.Count; n++)
                {
                    callaza_sLine = callaza_a_alNeoverene[n].ToString();
                    callaza_swReader.WriteLine(callaza_sLine);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("CALLAZA_m_ZapisDoSuboruICDPH :: " + ex.Message);
            }
            finally
            {
                if (callaza_swReader != null)
                {
                    callaza_swReader.Close();
                }
            }
        }
        #endregion

        #region CALLAZA_Inserting Event

        /// <summary>
        /// Progress event raised once per checked number. This form subscribes to it only for the
        /// length of a check.
        /// </summary>
        public event callaza_InsertingEventHandler callaza_Inserting;

        /// <summary>
        /// Raises the event only when a handler is subscribed; with none, the call does nothing.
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
