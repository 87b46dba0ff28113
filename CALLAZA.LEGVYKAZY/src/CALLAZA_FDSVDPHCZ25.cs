/*
 * Shows a loaded tax statement on a form with two matrices and lets the user print it, export it
 * to XML, print two document lists and check the partner IDs listed in the matrices. On load it
 * copies the stamp, form number, template, currency and period from the CALLAZA_FDPSVDPH parent,
 * fills the placeholders in the stored SQL text, and loads the parent's result tables into the
 * items and matrices. The XML export and the ID check each run on their own STA thread, and each
 * sets a boolean field while it runs. The close handler reads these fields to block closing or to
 * cancel the check. The ID check reports progress through the callaza_Inserting event into the
 * form's progress bar, colours the matrix cells by result and can write the failed IDs to a text
 * file.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Data;
using System.IO;
using System.Threading;
using System.Drawing;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.ProgressBar;
using CALLAZA.Base.VatService;
using DataColumn = System.Data.DataColumn;
using DataTable = System.Data.DataTable;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Hlavičkový formulár modulu Daňové výkazy
    /// </summary>
    public class CALLAZA_FDSVDPHCZ25 : CALLAZA_Form
    {
        #region Delegát, udalosť vyvolania exportu a kompenzácie exportu

        /// <summary>
        /// Raised only by CALLAZA_m_OnInserting during the ID check. This class attaches its own
        /// progress handler for the length of each check and removes it again in that check's
        /// finally block.
        /// </summary>
        public event callaza_InsertingEventHandler callaza_Inserting;

        #endregion

        #region Variables

        /// <summary>
        /// Setting parents forms
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Holds the text of the latest dialog message and, during the ID check, the error text
        /// returned by the service. Both uses write the same field, so its value is meaningful only
        /// right after the step that set it.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        private string callaza_i_TemplateSVDPHDir = "";
        private string callaza_i_OutputFdfDir = "";
        private string callaza_i_sTemplateDPHNazovProc;
        private string callaza_i_sDatumOd = "";
        private string callaza_i_sDatumDo = "";
        private string callaza_i_sICDPH = "";
        /// <summary>
        /// Passed as the encoding to CALLAZA_Vykazy for the XML export. Nothing in this class
        /// changes it.
        /// </summary>
        private string callaza_i_sTypVystupu = "UTF8";
        private string callaza_i_sCasovaZnacka = "";
        private string callaza_i_sMenaSablony = "";
        /// <summary>
        /// Row limit for CALLAZA_MS21. Printing is refused above it, and half of it (20) is where
        /// CALLAZA_m_NastavHodnoty splits the two Col3 subtotals.
        /// </summary>
        private int callaza_i_iRowsCountB = 40;
        /// <summary>
        /// Row limit for CALLAZA_MS22. The larger of the two limits, Math.Max(40, 45) = 45, is
        /// passed as the row count to the FDF generator.
        /// </summary>
        private int callaza_i_iRowsCountC = 45;
        /// <summary>
        /// True while the XML export thread runs. While it is set, the close handler refuses to
        /// close the form.
        /// </summary>
        private bool callaza_i_bThread;
        private int callaza_i_iFormNumber;
        /// <summary>
        /// True while the ID check thread runs. Closing the form sets it to false, and the thread
        /// treats that as a request to stop. The thread also clears it itself when it finishes
        /// without being cancelled.
        /// </summary>
        private bool callaza_i_bThreadOverenieICDPH;
        private CALLAZA_ProgressBar callaza_i_clsProgressBar;
        private SAPbouiCOM.EditText callaza_i_sboEPS;
        /// <summary>
        /// Set to 1 or 2 by the two document-list buttons before the child form is created, and
        /// exposed through CALLAZA_p_Pane. A double-click on a row leaves it at its last value.
        /// </summary>
        private int callaza_i_iPane;
        /// <summary>
        /// Set only when the parent object's runtime type is exactly CALLAZA_FDPSVDPH; otherwise it
        /// stays null. CALLAZA_m_LoadForm and both document-list prints read it and need it to be
        /// set.
        /// </summary>
        private CALLAZA_FDPSVDPH callaza_i_clsFDPSVDPH;

        /// <summary>
        /// Selects from SQl source file
        /// </summary>
        private string callaza_i_sSelectExecSVDPH = "";
        /// <summary>
        /// Statement number 2 from the SQL source file. It is used as loaded to read the constants
        /// table for the XML export, with no placeholder replaced by this class.
        /// </summary>
        private string callaza_i_sSelectKonstanty = "";

        #endregion

        #region Constructors

        /// <summary>
        /// CALLAZA_FDSVDPHCZ25 constructor
        /// </summary>
        /// <param name="callaza_a_clsAddOn"></param>
        /// <param name="callaza_a_sFormName"></param>
        /// <param name="callaza_a_ParentObject"></param>
        public CALLAZA_FDSVDPHCZ25(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // The add-on must be stored before the two setup calls, because CALLAZA_p_AddOn and
            // CALLAZA_p_Bussiness, which those calls use, read this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            CALLAZA_m_SettingParentForms();
            CALLAZA_m_SettingFormSelects();
        }
        #endregion

        #region Form methods

        #region Private

        /// <summary>
        /// Setting parents forms
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                string callaza_l_sObjectType = CALLAZA_p_ParentObject.GetType().FullName;
                // The comparison is made on the full type name string, so only that exact type is
                // accepted. Any other parent, including a type derived from it, leaves the field
                // null.
                if (callaza_l_sObjectType == "CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH")
                    callaza_i_clsFDPSVDPH = (CALLAZA_FDPSVDPH)CALLAZA_p_ParentObject;
            }
        }

        /// <summary>
        /// Setting form selects from sql source file
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            // Statement number 1 carries the placeholders that are filled here and in
            // CALLAZA_m_LoadForm, plus callaza_Akcia, which is filled only on a copy when the form
            // closes.
            callaza_i_sSelectExecSVDPH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            // The select placeholders are filled in two stages. The add-on prefix is set here. The
            // stamp, form number, procedure name and template are filled in CALLAZA_m_LoadForm, so
            // the statement cannot be run before the form has loaded.
            callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);

            callaza_i_sSelectKonstanty = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
        } 
        #endregion
        #endregion
        #region Properties

        /// <summary>
        /// AddOn
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Bussiness Logic methods
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                // The business object is read from the add-on on every access rather than cached
                // in this form.
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// Parent form FDPSVDPH
        /// </summary>
        public CALLAZA_FDPSVDPH CALLAZA_p_ParentFormFDPSVDPH
        {
            get
            {
                return callaza_i_clsFDPSVDPH;
            }
        }

        /// <summary>
        /// Datum od
        /// </summary>
        public string CALLAZA_p_DatumOd
        {
            get
            {
                return callaza_i_sDatumOd;
            }
        }

        /// <summary>
        /// Datum do
        /// </summary>
        public string CALLAZA_p_DatumDo
        {
            get
            {
                return callaza_i_sDatumDo;
            }
        }

        /// <summary>
        /// Mesiac
        /// </summary>
        public string CALLAZA_p_Mesiac
        {
            get
            {
                // Mesiac, Kvartal and Rok read the form items at the moment of the call, so they
                // return whatever the items hold then rather than values captured on load.
                return CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted;
            }
        }

        /// <summary>
        /// Kvartal
        /// </summary>
        public string CALLAZA_p_Kvartal
        {
            get
            {
                return CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted;
            }
        }

        /// <summary>
        /// Rok
        /// </summary>
        public string CALLAZA_p_Rok
        {
            get
            {
                return CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted;
            }
        }

        /// <summary>
        /// IC DPH
        /// </summary>
        public string CALLAZA_p_ICDPH
        {
            get
            {
                // Holds the ID chosen last. It is empty after either document-list button, or
                // holds the clicked row's Col1 and Col2 after a double-click on CALLAZA_MS21.
                return callaza_i_sICDPH;
            }
        }

        /// <summary>
        /// Nazov firmy
        /// </summary>
        public string CALLAZA_p_NazovFirmy
        {
            get
            {
                return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
            }
        }

        /// <summary>
        /// Adresa
        /// </summary>
        public string CALLAZA_p_Adresa
        {
            get
            {
                // Joins five items with fixed separators. For example, the values "A", "1", "2",
                // "900" and "B" give "A 1/2, 900 B". Empty items still leave their separators in
                // the result.
                return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECULP"].CALLAZA_p_Value + "/" + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + "," + " " + CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
            }
        }

        /// <summary>
        /// Casova znacka
        /// </summary>
        public string CALLAZA_p_CasovaZnacka
        {
            get
            {
                return callaza_i_sCasovaZnacka;
            }
        }

        /// <summary>
        /// Cislo sablony
        /// </summary>
        public int CALLAZA_p_FormNumber
        {
            get
            {
                // Copied from the parent in CALLAZA_m_LoadForm, so it is 0 before the form has
                // loaded.
                return callaza_i_iFormNumber;
            }
        }

        /// <summary>
        /// Mena sablony
        /// </summary>
        public string CALLAZA_p_MenaSablony
        {
            get
            {
                return callaza_i_sMenaSablony;
            }
        }

        /// <summary>
        /// Typ vystupu
        /// </summary>
        private string CALLAZA_p_TypVystupu
        {
            get
            {
                // Returns an empty string when option CALLAZA_OZDTV1 holds "1", and "E" for any
                // other value, including an empty one. The result is passed to both document-list
                // prints.
                if (CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "1")
                    return "";
                return "E";
            }
        }

        /// <summary>
        /// Cislo panela ( povodne VDPH 1, sucasne VDPH 1KH - doch.priznanie)
        /// </summary>
        public int CALLAZA_p_Pane
        {
            get
            {
                return callaza_i_iPane;
            }
        }
        #endregion

        #region Button Events

        /// <summary>
        /// CALLAZA_m_FormLoadEvent
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form is prepared before the base load handler runs, so the base sees the items
            // and matrices already filled.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// CALLAZA_m_FORM_CLOSE_BeforeActionTRUE
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing is allowed unless one of the checks below refuses it.
            BubbleEvent = true;
            try
            {
                // An export in progress blocks closing by setting BubbleEvent to false. A running
                // ID check is instead cancelled and the close goes ahead. Any exception in this
                // block is swallowed and leaves BubbleEvent true.
                if (callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
                else if (callaza_i_bThreadOverenieICDPH)
                {
                    callaza_i_bThreadOverenieICDPH = false;
                }
            }
            catch
            {
            }
            // The base handler runs only when closing is allowed. When closing is refused,
            // BubbleEvent stays false and the base is skipped.
            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// CALLAZA_m_FORM_CLOSE_BeforeActionFALSE
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Replace returns a new string, so the stored statement keeps its callaza_Akcia
            // placeholder unchanged.
            string callaza_l_sSelect = callaza_i_sSelectExecSVDPH;
            // Runs the stored statement with callaza_Akcia set to "3" when the form closes. The
            // result is not used here.
            DataTable callaza_l_dtResult = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect.Replace("callaza_Akcia", "3"));
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Buttons CALLAZA_FDPH1 and CALLAZA_FDPH2 switch the form between pane levels 1
                // and 2. Other items are only passed on to the base handler.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH1":
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FDPH2":
                        this.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                }
            }
            catch (Exception callaza_e_error)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_e_error.Message, 1, "", "", "");
            }
            finally
            {
                // Because this call is in finally, the base handler always runs and always sets
                // BubbleEvent, even after an error message has been shown.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            string callaza_l_sItemUID = pVal.ItemUID;

            switch (callaza_l_sItemUID)
            {
                case "CALLAZA_BNH":
                    // The four derived fields are filled before printing, because this form is
                    // handed to the report generator and the fields must hold current values when
                    // it reads them.
                    this.CALLAZA_m_NastavHodnoty("CALLAZA_EIC2", "");
                    this.CALLAZA_m_NastavHodnoty("CALLAZA_EDP2", "");
                    this.CALLAZA_m_NastavHodnoty("CALLAZA_EKSM21", "");
                    this.CALLAZA_m_NastavHodnoty("CALLAZA_EKSM22", "");


                    this.CALLAZA_m_PrintSVDPH();
                    break;
                case "CALLAZA_BD":
                    // The ID is cleared and the pane is set before the child form is created with
                    // this form as its parent object, so both values are already in place during
                    // creation.
                    callaza_i_sICDPH = "";
                    callaza_i_iPane = 1;
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this, true);
                    break;
                case "CALLAZA_BZD":
                    this.CALLAZA_m_PrintZoznamDokladov();
                    break;
                case "CALLAZA_BXML":
                    // Starts the export thread and returns at once; the export continues after
                    // this handler has finished.
                    this.CALLAZA_m_SaveToXML();
                    break;
                case "CALLAZA_BZPD":
                    this.CALLAZA_m_PrintZoznamPrepocDokladov();
                    break;
                case "CALLAZA_BOIC":
                    // Asks for confirmation first, then runs the check on its own thread.
                    this.CALLAZA_m_OverenieICDPH();
                    break;
                case "CALLAZA_BD2":
                    callaza_i_sICDPH = "";
                    // Same as CALLAZA_BD, but with pane 2.
                    callaza_i_iPane = 2;
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this, true);
                    break;
            }

            // The base handler runs after every branch. An exception thrown by a branch propagates
            // out of this method and skips it.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID == "CALLAZA_MS21")
            {
                // Matrix rows are numbered from 1, so a click reported with row 0 or less opens
                // nothing.
                if (pVal.Row > 0)
                {
                    CALLAZA_Matrix callaza_l_oMatica = CALLAZA_p_Matrixes["CALLAZA_MS21"];
                    // The ID is the clicked row's Col1 followed by Col2; for example, "AB" and
                    // "1234" give "AB1234". Unlike the buttons, this path does not change the pane
                    // field and passes no third argument to CALLAZA_m_CreateForm.
                    callaza_i_sICDPH = string.Concat(callaza_l_oMatica.CALLAZA_m_GetCellValue("Col1", pVal.Row), callaza_l_oMatica.CALLAZA_m_GetCellValue("Col2", pVal.Row));
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this);
                }
            }
            // The base handler runs for every double-click, on any item.
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region Special methods

        #region Private

        /// <summary>
        /// CALLAZA_m_LoadForm
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar switches are turned off for this form.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // The progress bar is bound to item CALLAZA_EPB and reused by every ID check.
                // CALLAZA_m_InitItems restores it before each run.
                this.callaza_i_clsProgressBar = new CALLAZA_ProgressBar(this.CALLAZA_p_SboForm, "CALLAZA_EPB");
                // This relies on the form being opened from CALLAZA_FDPSVDPH. With any other
                // parent, CALLAZA_p_ParentFormFDPSVDPH is null, and this throws, which is wrapped
                // below.
                callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_FormNumber;
                callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_CasovaZnacka;
                callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_MenaSablony;

                // callaza_Znacka, callaza_FormNumber, callazaProcName and callaza_Sablona are
                // textual placeholders. Each Replace acts once on the stored string, so
                // CALLAZA_m_LoadForm must run only once per form instance.
                callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

                // The currency test chooses the procedure name in the statement and whether button
                // CALLAZA_BZPD is shown. The local currency gives "SVDPH_1" and a visible, enabled
                // button; any other currency gives "SVDPHCM_1" and a hidden, disabled button.
                if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callazaProcName", "SVDPH_1");
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);
                    this.CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = true;
                }
                else
                {
                    callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callazaProcName", "SVDPHCM_1");
                    this.CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = false;
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                }

                // The template and report directories come from the add-on and are used by
                // printing and by the XML export.
                callaza_i_TemplateSVDPHDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                if (CALLAZA_p_ParentFormFDPSVDPH != null)
                {
                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumDo;

                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_TemplateSVDPH;
                    // The template value shown in CALLAZA_ESAB is also kept as the procedure name.
                    // That name fills the callaza_Sablona placeholder and is passed to both
                    // document-list prints.
                    callaza_i_sTemplateDPHNazovProc = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                    callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_Sablona", callaza_i_sTemplateDPHNazovProc);

                    //nastavenie prvej matrice
                    if (CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH != null && CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows.Count > 0)
                    {
                        // Only the first row of the parent's result is used. Each column whose
                        // name matches an item ID sets that item through its converted value, and
                        // columns with no such item are skipped.
                        DataRow callaza_l_dtr = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows[0];
                        foreach (DataColumn callaza_l_dc in CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Columns)
                        {
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_dc.ColumnName))
                                CALLAZA_p_Items[callaza_l_dc.ColumnName].CALLAZA_p_ValueConverted = callaza_l_dtr[callaza_l_dc.ColumnName].ToString();
                        }

                        CALLAZA_Matrix callaza_l_MatrixDPH_1 = CALLAZA_p_Matrixes["CALLAZA_MS21"];
                        // Freezing stops repaints while both matrices are cleared and refilled.
                        // CALLAZA_MS21 is filled from the parent's second table and CALLAZA_MS22
                        // from its third, but only when the first table has rows.
                        this.CALLAZA_p_SboForm.Freeze(true);
                        callaza_l_MatrixDPH_1.CALLAZA_m_Clear();
                        callaza_l_MatrixDPH_1.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH2, true);
                        callaza_l_MatrixDPH_1.CALLAZA_m_SelectionModeAuto();
                        callaza_l_MatrixDPH_1.CALLAZA_m_Update();

                        CALLAZA_Matrix callaza_l_MatrixDPH_3 = CALLAZA_p_Matrixes["CALLAZA_MS22"];
                        callaza_l_MatrixDPH_3.CALLAZA_m_Clear();
                        callaza_l_MatrixDPH_3.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH22, true);
                        callaza_l_MatrixDPH_3.CALLAZA_m_SelectionModeAuto();
                        callaza_l_MatrixDPH_3.CALLAZA_m_Update();

                        this.CALLAZA_p_SboForm.Freeze(false);
                    }

                    // This runs after the currency branch, so even in the local currency the
                    // button is disabled when the parent's CALLAZA_p_PrepocetCM is false.
                    if (!CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_PrepocetCM)
                        this.CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Enabled = false;
                }

            }
            catch (Exception callaza_e_error)
            {
                // The wrapper keeps only the message, prefixed with the form and method name.
                // CALLAZA_m_FormLoadEvent then does not reach the base load handler.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_e_error.Message);
            }
        }

        /// <summary>
        /// CALLAZA_m_NastavHodnoty
        /// </summary>
        /// <param name="callaza_a_sNastavit"></param>
        /// <param name="callaza_a_sHodnota"></param>
        private void CALLAZA_m_NastavHodnoty(string callaza_a_sNastavit, string callaza_a_sHodnota)
        {
            string callaza_l_sPom = "";
            // The sum starts at 0, so when the row range is empty, 0 is written.
            decimal callaza_l_eSuma = 0;
            try
            {
                switch (callaza_a_sNastavit)
                {
                    case "CALLAZA_EIC2":
                        // The result is the caption of label CALLAZA_LIC followed by the value of
                        // CALLAZA_EIC, with no separator between them.
                        this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_LIC"].CALLAZA_p_SboStaticText.Caption + this.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                        break;

                    case "CALLAZA_EDP2":
                        callaza_l_sPom = this.CALLAZA_p_Items["CALLAZA_EDP"].CALLAZA_p_ValueConverted;
                        // Reorders the converted value of CALLAZA_EDP by taking characters 6–7,
                        // then 4–5, then 0–3. An eight-digit year-month-day value therefore
                        // becomes day, month, year with no separators. A value shorter than eight
                        // characters makes Substring throw, which is wrapped below.
                        this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = callaza_l_sPom.Substring(6, 2) + callaza_l_sPom.Substring(4, 2) + callaza_l_sPom.Substring(0, 4);
                        break;

                    case "CALLAZA_EKSM21":
                        // Sums Col3 over the first half of the printable rows: rows 1 to 20 when
                        // callaza_i_iRowsCountB is 40, capped at the actual row count.
                        for (int callaza_i = 1; callaza_i <= this.CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_RowsCount() && callaza_i <= (callaza_i_iRowsCountB / 2); callaza_i++)
                        {
                            // Each cell text is first converted from the SAP number format to the
                            // SQL one and then parsed. The row indexes are 1-based matrix rows;
                            // for example, cells 10, 20 and 30 in rows 1 to 3 give a sum of 60.
                            callaza_l_eSuma += this.CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(this.CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_GetCellValue("Col3", callaza_i)));
                        }
                        this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_ValueConverted = callaza_l_eSuma.ToString();
                        break;

                    case "CALLAZA_EKSM22":
                        // Sums Col3 over the second half: rows 21 to 40 when callaza_i_iRowsCountB
                        // is 40. With 20 rows or fewer, the loop does not run and the sum is 0.
                        for (int callaza_i = (1 + (callaza_i_iRowsCountB / 2)); callaza_i <= this.CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_RowsCount() && callaza_i <= callaza_i_iRowsCountB; callaza_i++)
                        {
                            // With 25 rows, this branch sums rows 21 to 25 and the first branch
                            // sums rows 1 to 20. Rows above 40 are counted in neither, and
                            // printing refuses them.
                            callaza_l_eSuma += this.CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(this.CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_GetCellValue("Col3", callaza_i)));
                        }
                        this.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_ValueConverted = callaza_l_eSuma.ToString();
                        break;

                }
            }
            catch (Exception callaza_e_error)
            {
                // Any failure, such as a short date text or an unparsable cell, is rethrown with
                // only its message and the method name.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NastavHodnoty :: " + callaza_e_error.Message);
            }
        }

        /// <summary>
        /// Tlac
        /// </summary>
        private void CALLAZA_m_PrintSVDPH()
        {
            try
            {
                // Printing is refused when either matrix has more rows than the template holds (40
                // for CALLAZA_MS21, 45 for CALLAZA_MS22). The message shows only the CALLAZA_MS21
                // limit.
                if (CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_RowsCount() > callaza_i_iRowsCountB || CALLAZA_p_Matrixes["CALLAZA_MS22"].CALLAZA_m_RowsCount() > callaza_i_iRowsCountC)
                {
                    // The limit check happens before any status text is set, so a refusal shows
                    // only the message box. The finally block still clears the status bar.
                    this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_PrintSVDPH_01").Replace("%par1%", callaza_i_iRowsCountB.ToString()), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                }
                else
                {
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    // A new generator is created for each print.
                    CALLAZA_Vykazy callaza_l_clsGenerujVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

                    // This form is passed to the FDF generator together with the template named in
                    // CALLAZA_ESAB and both directories. The row count passed is Math.Max(40, 45),
                    // which is 45.
                    callaza_l_clsGenerujVykazy.CALLAZA_m_GenerujVykazZMatrixu(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir, Math.Max(callaza_i_iRowsCountB, callaza_i_iRowsCountC), "", false);
                }
            }
            catch (Exception callaza_e_error)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintSVDPH :: " + callaza_e_error.Message);
            }
            finally
            {
                // Runs on success, refusal and error alike, and clears the status text set above.
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Ulozenie do XML - SVDPH
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // The export runs on a separate thread, so this method returns at once and errors
                // in the export are shown by that thread. Only a failure to create or start the
                // thread reaches the catch below.
                Thread callaza_l_tThread = new Thread(new ThreadStart(this.CALLAZA_m_ThreadSaveToXML));
                // The apartment state has to be set before Start, because SetApartmentState cannot
                // change a thread that is already running.
                callaza_l_tThread.SetApartmentState(ApartmentState.STA);
                callaza_l_tThread.Start();
            }
            catch (Exception callaza_e_error)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + callaza_e_error.Message);
            }
        }

        /// <summary>
        /// CALLAZA_m_ThreadSaveToXML
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                // The status text is shown before the flag is set. Even if this call fails, the
                // finally block clears the flag.
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ThreadSaveToXML_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                // callaza_i_bThread blocks form closing for the length of the export. The finally
                // block always clears it.
                callaza_i_bThread = true;

                // The constants are read with the second statement, which needs no placeholder
                // from this form.
                DataTable callaza_l_dtConstant = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectKonstanty);

                DataSet callaza_l_dsSchema = new DataSet();
                // The schema path is the schema directory, the namespace prefix, the template name
                // from CALLAZA_ESAB and the schema extension, joined without separators.
                callaza_l_dsSchema.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                CALLAZA_Vykazy callaza_l_ClassVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callaza_l_ClassVykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;
                // The form itself, the template, both directories, the schema and the constants
                // are passed on for the XML generation.
                callaza_l_ClassVykazy.CALLAZA_m_GenerujXMLFromDataSet2(this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir, callaza_l_dsSchema, callaza_l_dtConstant, false, "");
            }
            catch (Exception callaza_e_error)
            {
                // Errors are shown in a message box on the export thread instead of being
                // rethrown, because an exception escaping a thread's start method would end the
                // process.
                this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + callaza_e_error.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Clearing the flag here lets the form close again, whether the export succeeded
                // or failed.
                callaza_i_bThread = false;
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Tlac - ZoznamDokladov
        /// </summary>
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                // Follows the same sequence as printing the statement: status text, print, then
                // the status bar is cleared in finally.
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_TlacSVDPHZoznamDokladov callaza_l_clsTlacSVDPHZoznamDokladov = new CALLAZA_TlacSVDPHZoznamDokladov(CALLAZA_p_Bussiness);
                callaza_l_clsTlacSVDPHZoznamDokladov.CALLAZA_p_Template = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_l_clsTlacSVDPHZoznamDokladov.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                callaza_l_clsTlacSVDPHZoznamDokladov.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
                // The template state is read straight from the parent field, so this print needs
                // the form to have been opened from CALLAZA_FDPSVDPH.
                callaza_l_clsTlacSVDPHZoznamDokladov.CALLAZA_p_StatSablony = callaza_i_clsFDPSVDPH.CALLAZA_p_StatSablony;
                callaza_l_clsTlacSVDPHZoznamDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_l_clsTlacSVDPHZoznamDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
                callaza_l_clsTlacSVDPHZoznamDokladov.CALLAZA_p_MenaSablony = callaza_i_sMenaSablony;
                // The period dates and the procedure name were captured in CALLAZA_m_LoadForm. The
                // output type is read from the CALLAZA_OZDTV1 option at the time of the click.
                callaza_l_clsTlacSVDPHZoznamDokladov.CALLAZA_m_TlacZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_TypVystupu, "");
            }
            catch (Exception callaza_e_error)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + callaza_e_error.Message);
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Tlac  - ZoznamPrepocitanychDokladov
        /// </summary>
        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                // Takes the same inputs as the plain document list but uses a different printing
                // class. It is reached only through button CALLAZA_BZPD, which loading hides or
                // disables in some cases.
                CALLAZA_TlacSVDPHZoznamPrepocDokladov callaza_l_clsTlacSVDPHZoznamPrepocDokladov = new CALLAZA_TlacSVDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);
                callaza_l_clsTlacSVDPHZoznamPrepocDokladov.CALLAZA_p_Template = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_l_clsTlacSVDPHZoznamPrepocDokladov.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                callaza_l_clsTlacSVDPHZoznamPrepocDokladov.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
                callaza_l_clsTlacSVDPHZoznamPrepocDokladov.CALLAZA_p_StatSablony = callaza_i_clsFDPSVDPH.CALLAZA_p_StatSablony;
                callaza_l_clsTlacSVDPHZoznamPrepocDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_l_clsTlacSVDPHZoznamPrepocDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
                callaza_l_clsTlacSVDPHZoznamPrepocDokladov.CALLAZA_p_MenaSablony = callaza_i_sMenaSablony;
                callaza_l_clsTlacSVDPHZoznamPrepocDokladov.CALLAZA_m_TlacZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_TypVystupu, "");
            }
            catch (Exception callaza_e_error)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + callaza_e_error.Message);
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// OverenieICDPH
        /// </summary>
        private void CALLAZA_m_OverenieICDPH()
        {
            try
            {
                // %par1% in the confirmation text is replaced with a line break.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

                // MessageBox returns the 1-based number of the button pressed, so 1 means the
                // first button, which carries the Yes text. Any other answer starts nothing.
                if (this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                {
                    // The progress text and bar are reset on the calling thread before the check
                    // thread starts. This also sets callaza_i_sboEPS, which
                    // CALLAZA_m_ProgressMessage needs.
                    this.CALLAZA_m_InitItems();
                    Thread callaza_l_tThread = new Thread(new ThreadStart(this.CALLAZA_m_ThreadOverenieICDPH));
                    // As with the export, the apartment state is set before Start.
                    callaza_l_tThread.SetApartmentState(ApartmentState.STA);
                    callaza_l_tThread.Start();
                }
            }
            catch (Exception callaza_e_error)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH :: " + callaza_e_error.Message);
            }
        }

        /// <summary>
        /// OverenieICDPH - Thread
        /// </summary>
        private void CALLAZA_m_ThreadOverenieICDPH()
        {
            // Holds the total number of IDs to check and the number checked so far. Both are
            // passed to the progress event after each ID.
            long callaza_l_lPocetKontrol = 0;
            long callaza_l_lPocetKontrolenych = 0;
            // Holds the distinct IDs to send to the service, collected from both matrices in
            // matrix order, then row order.
            ArrayList callaza_l_alICDPH = new ArrayList();
            DataTable callaza_l_dtRecords;
            string[] callaza_l_asMatrices = { "CALLAZA_MS21", "CALLAZA_MS22" };
            string callaza_l_sICDPH = "";
            // Three flags choose the final message. The first means a bad ID was coloured, the
            // second that a valid one was, and the long-named one that an ID could not be checked.
            bool callaza_l_bZlyICDPH = false;
            bool callaza_l_bInfo = false;
            bool callaza_l_bOveritelnykodNieJeNaMenovomZozname = false;
            // The first list holds IDs the service rejected and IDs too short to split. The second
            // holds IDs for which the service returned an error text.
            ArrayList callaza_l_alChybne = new ArrayList();
            ArrayList callaza_l_alNeoverene = new ArrayList();
            // The base name is built from the form name plus "_ICDPH_". CALLAZA_m_SetPath then
            // completes it with the "txt" extension.
            string callaza_l_sOutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + CALLAZA_p_FormName + "_ICDPH_";
            callaza_l_sOutputFile = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_l_sOutputFile, "txt");

            // Set before the try, so the finally block sees it even if the first status call
            // fails.
            callaza_i_bThreadOverenieICDPH = true;

            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                // Both buttons are disabled for the length of the check, so no second check or
                // export can be started from them. They are re-enabled in finally unless the check
                // was cancelled.
                this.CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = false;
                this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;

                for (int i = 0; i < callaza_l_asMatrices.Length; i++)
                {
                    // Each matrix is read as a DataTable with columns Col1, Col2 and, for
                    // CALLAZA_MS22, Col4.
                    callaza_l_dtRecords = CALLAZA_p_Matrixes[callaza_l_asMatrices[i]].CALLAZA_m_GetRecords();
                    if (callaza_l_dtRecords != null && callaza_i_bThreadOverenieICDPH)
                    {
                        foreach (DataRow callaza_dtr_row in callaza_l_dtRecords.Rows)
                        {
                            callaza_l_sICDPH = callaza_dtr_row["Col1"].ToString() + callaza_dtr_row["Col2"].ToString();
                            // An ID is queued only when it is not empty, not already in the
                            // add-on's list of valid IDs, not already queued and does not start
                            // with "EU". For example, "AB1234" appearing in three rows is queued
                            // once.
                            if (callaza_l_sICDPH != "" && !CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sICDPH) && !callaza_l_alICDPH.Contains(callaza_l_sICDPH) && !callaza_l_sICDPH.StartsWith("EU"))
                                callaza_l_alICDPH.Add(callaza_l_sICDPH);
                            if (callaza_l_asMatrices[i] == "CALLAZA_MS22")
                            {
                                callaza_l_sICDPH = callaza_dtr_row["Col1"].ToString() + callaza_dtr_row["Col4"].ToString();
                                // The Col1 + Col4 ID is also collected from CALLAZA_MS22. Values
                                // starting with "EU" are excluded here, so they are never sent to
                                // the service.
                                if (callaza_l_sICDPH != "" && !CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sICDPH) && !callaza_l_alICDPH.Contains(callaza_l_sICDPH) && !callaza_l_sICDPH.StartsWith("EU"))
                                    callaza_l_alICDPH.Add(callaza_l_sICDPH);
                            }
                        }
                    }
                }

                // With nothing to check, both the service loop and the colouring are skipped.
                if (callaza_l_alICDPH != null && callaza_l_alICDPH.Count > 0)
                {
                    // One service object is used for the whole loop.
                    CALLAZA_VatService callaza_l_clsVatService = new CALLAZA_VatService();
                    string callaza_l_sPredcislie = "";
                    string callaza_l_sCislo = "";
                    // The total is fixed before the loop, so a check stopped early leaves the bar
                    // short of its maximum.
                    callaza_l_lPocetKontrol = callaza_l_alICDPH.Count;
                    CALLAZA_m_ProgressMessage(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"));
                    // Progress is delivered through the callaza_Inserting event.
                    // CALLAZA_m_OnInserting raises it after each ID with the total count and the
                    // count done so far.
                    callaza_Inserting += new callaza_InsertingEventHandler(this.CALLAZA_m_OnOverenieICDPH);
                    foreach (object callaza_obj in callaza_l_alICDPH)
                    {
                        // callaza_i_bThreadOverenieICDPH acts as a cancel flag. Closing the form
                        // clears it, and the loop then stops before the next service call.
                        if (!callaza_i_bThreadOverenieICDPH) break;
                        // IDs of two characters or fewer cannot be split into a two-character
                        // prefix and a number. They are recorded as failed without a service call.
                        if (callaza_obj.ToString().Length > 2)
                        {
                            callaza_l_sPredcislie = callaza_obj.ToString().Substring(0, 2);
                            // For "AB1234", the prefix is "AB" and the number is "1234".
                            callaza_l_sCislo = callaza_obj.ToString().Substring(2, callaza_obj.ToString().Length - 2);

                            // The three outcomes depend on callaza_i_sErrMsg after the call. True
                            // means valid, and the ID is cached in the add-on-wide list for later
                            // checks. False with a message means the check could not be completed.
                            // False with an empty message means the ID is invalid. The message
                            // field is shared with the dialogs, so it must be read right after
                            // this call.
                            if (callaza_l_clsVatService.m_CheckVatService(callaza_l_sPredcislie, callaza_l_sCislo, out callaza_i_sErrMsg))
                            {
                                // The colouring below reads this list, so a newly valid ID is
                                // already coloured as valid in this same run.
                                CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(callaza_obj);
                            }
                            else if (callaza_i_sErrMsg != "")
                            {
                                callaza_l_alNeoverene.Add(callaza_obj);
                            }
                            else
                            {
                                callaza_l_alChybne.Add(callaza_obj);
                            }
                        }
                        else
                        {
                            callaza_l_alChybne.Add(callaza_obj);
                        }


                        // vypocitanie progressu
                        callaza_l_lPocetKontrolenych++;
                        // The count rises after every ID, whatever its outcome. With four IDs, the
                        // bar receives 1/4, 2/4, 3/4 and 4/4.
                        CALLAZA_InsertingEventArgs callaza_l_arg = new CALLAZA_InsertingEventArgs(callaza_l_lPocetKontrol, callaza_l_lPocetKontrolenych);
                        CALLAZA_m_OnInserting(callaza_l_arg);
                    }

                    // A cancelled check returns here without colouring or reporting. The finally
                    // block then leaves the buttons as they are, because the flag is false.
                    if (!callaza_i_bThreadOverenieICDPH)
                    {
                        return;
                    }

                    // The form stays frozen while the cells are coloured and is unfrozen in the
                    // finally block.
                    this.CALLAZA_p_SboForm.Freeze(true);
                    // This loop also stops when closing the form clears the flag.
                    for (int i = 0; i < callaza_l_asMatrices.Length && callaza_i_bThreadOverenieICDPH; i++)
                    {
                        callaza_l_dtRecords = CALLAZA_p_Matrixes[callaza_l_asMatrices[i]].CALLAZA_m_GetRecords();
                        if (callaza_l_dtRecords != null)
                        {
                            // The two matrices keep their ID parts in different columns.
                            // CALLAZA_MS21 colours columns 3 and 4, CALLAZA_MS22 colours columns 1
                            // and 2. Colour indexes are 1-based, unlike the DataTable row index j.
                            int callaza_l_iColumnDic = callaza_l_asMatrices[i] == "CALLAZA_MS21" ? 3 : 1;
                            int callaza_l_iColumnDiceu = callaza_l_asMatrices[i] == "CALLAZA_MS21" ? 4 : 2;
                            // The SAP matrix object is fetched because cell font colours are set
                            // through its CommonSetting.
                            SAPbouiCOM.Matrix callaza_l_oMatrix = (SAPbouiCOM.Matrix)this.CALLAZA_p_SboForm.Items.Item(callaza_l_asMatrices[i]).Specific;
                            callaza_l_sICDPH = "";
                            int callaza_l_iFontColor = 0;
                            // j is the DataTable row, and j + 1 is used as the 1-based matrix row.
                            for (int j = 0; j < callaza_l_dtRecords.Rows.Count; j++)
                            {
                                // Colouring walks all rows, not only the IDs sent to the service,
                                // so IDs found valid in an earlier check are coloured too.
                                callaza_l_sICDPH = callaza_l_dtRecords.Rows[j]["Col1"].ToString() + callaza_l_dtRecords.Rows[j]["Col2"].ToString();
                                if (callaza_l_sICDPH != "")
                                {
                                    // A cancel during colouring stops this matrix, and the outer
                                    // loop condition then stops the rest.
                                    if (!callaza_i_bThreadOverenieICDPH) break;
                                    // IDs are coloured in this order of precedence: first one in
                                    // the valid list, then one starting with "EU", then one in the
                                    // error list. Anything else counts as bad, including an ID the
                                    // service rejected or one too short to check.
                                    if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sICDPH))
                                    {
                                        callaza_l_bInfo = true;
                                        // The three components of Color.Black are all 0, so the OR
                                        // gives 0.
                                        callaza_l_iFontColor = Color.Black.R | Color.Black.G | Color.Black.B;
                                        callaza_l_oMatrix.CommonSetting.SetCellFontColor(j + 1, callaza_l_iColumnDic, callaza_l_iFontColor);
                                        callaza_l_oMatrix.CommonSetting.SetCellFontColor(j + 1, callaza_l_iColumnDiceu, callaza_l_iFontColor);
                                    }
                                    else if (callaza_l_sICDPH.StartsWith("EU"))
                                    {
                                        // ToWin32 packs the colour with red in the lowest byte,
                                        // which gives 16711680 for blue.
                                        callaza_l_iFontColor = ColorTranslator.ToWin32(Color.Blue);
                                        callaza_l_oMatrix.CommonSetting.SetCellFontColor(j + 1, callaza_l_iColumnDic, callaza_l_iFontColor);
                                        callaza_l_oMatrix.CommonSetting.SetCellFontColor(j + 1, callaza_l_iColumnDiceu, callaza_l_iFontColor);
                                    }
                                    else if (callaza_l_alNeoverene.Contains(callaza_l_sICDPH))
                                    {
                                        callaza_l_bOveritelnykodNieJeNaMenovomZozname = true;
                                        // A fixed colour value is used for IDs the service could
                                        // not check.
                                        callaza_l_iFontColor = 886527;
                                        callaza_l_oMatrix.CommonSetting.SetCellFontColor(j + 1, callaza_l_iColumnDic, callaza_l_iFontColor);
                                        callaza_l_oMatrix.CommonSetting.SetCellFontColor(j + 1, callaza_l_iColumnDiceu, callaza_l_iFontColor);
                                    }
                                    else
                                    {
                                        callaza_l_bZlyICDPH = true;
                                        // Color.Red has R 255 and G and B 0, so the OR gives 255.
                                        // In the same packing as the blue value above, that is
                                        // pure red.
                                        callaza_l_iFontColor = Color.Red.R | Color.Red.G | Color.Red.B;
                                        callaza_l_oMatrix.CommonSetting.SetCellFontColor(j + 1, callaza_l_iColumnDic, callaza_l_iFontColor);
                                        callaza_l_oMatrix.CommonSetting.SetCellFontColor(j + 1, callaza_l_iColumnDiceu, callaza_l_iFontColor);
                                    }
                                }
                                // In CALLAZA_MS22, a second ID is formed from Col1 + Col4. It is
                                // coloured separately in column 4, using the same precedence as
                                // the first ID.
                                if (callaza_l_asMatrices[i] == "CALLAZA_MS22")
                                {
                                    // The second ID is built from Col1 and Col4 and colours only
                                    // matrix column 4.
                                    callaza_l_sICDPH = callaza_l_dtRecords.Rows[j]["Col1"].ToString() + callaza_l_dtRecords.Rows[j]["Col4"].ToString();
                                    if (callaza_l_sICDPH != "")
                                    {
                                        if (!callaza_i_bThreadOverenieICDPH) break;
                                        if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sICDPH))
                                        {
                                            callaza_l_bInfo = true;
                                            callaza_l_iFontColor = Color.Black.R | Color.Black.G | Color.Black.B;
                                            callaza_l_oMatrix.CommonSetting.SetCellFontColor(j + 1, 4, callaza_l_iFontColor);
                                        }
                                        else if (callaza_l_sICDPH.StartsWith("EU"))
                                        {
                                            callaza_l_iFontColor = ColorTranslator.ToWin32(Color.Blue);
                                            callaza_l_oMatrix.CommonSetting.SetCellFontColor(j + 1, 4, callaza_l_iFontColor);
                                        }
                                        else if (callaza_l_alNeoverene.Contains(callaza_l_sICDPH))
                                        {
                                            callaza_l_bOveritelnykodNieJeNaMenovomZozname = true;
                                            callaza_l_iFontColor = 886527;
                                            callaza_l_oMatrix.CommonSetting.SetCellFontColor(j + 1, 4, callaza_l_iFontColor);
                                        }
                                        else
                                        {
                                            callaza_l_bZlyICDPH = true;
                                            callaza_l_iFontColor = Color.Red.R | Color.Red.G | Color.Red.B;
                                            callaza_l_oMatrix.CommonSetting.SetCellFontColor(j + 1, 4, callaza_l_iFontColor);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // There are four outcomes. If all coloured IDs are valid and at least one is
                // valid, the success message is shown. Any bad or unchecked ID leads to the
                // detailed question. If nothing is valid and nothing is bad, for example when
                // every ID was "EU" or already valid so colouring was skipped, message _06 is
                // shown. A cancelled check shows nothing.
                if (!callaza_l_bZlyICDPH && callaza_l_bInfo && callaza_i_bThreadOverenieICDPH && !callaza_l_bOveritelnykodNieJeNaMenovomZozname)
                {
                    this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_02"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                }
                else if ((callaza_l_bZlyICDPH || callaza_l_bOveritelnykodNieJeNaMenovomZozname) && callaza_i_bThreadOverenieICDPH)
                {
                    // %par3% and %par4% receive extra texts only when bad or unchecked IDs were
                    // found. %par1% becomes a line break and %par2% becomes the output file path.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");
                    if (callaza_l_bZlyICDPH)
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_07"));
                    else
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", "");

                    if (callaza_l_bOveritelnykodNieJeNaMenovomZozname)
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_08"));
                    else
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", "");

                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", callaza_l_sOutputFile);
                    if (this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                    {
                        // The file is written only when the user answers with the first button,
                        // and an existing file with that path is overwritten.
                        CALLAZA_m_ZapisDoSuboruDIC(callaza_l_sOutputFile, ref callaza_l_alChybne, ref callaza_l_alNeoverene);
                        try
                        {
                            // The path is quoted so that spaces survive. Any failure to start
                            // Notepad is ignored, because the file has already been written.
                            System.Diagnostics.Process.Start("notepad.exe", "\"" + callaza_l_sOutputFile + "\"");
                        }
                        catch
                        { }
                    }
                    // Clears the progress text set before the service loop. The other outcomes
                    // leave it in place.
                    CALLAZA_m_ProgressMessage("");
                }
                else
                {
                    if (callaza_i_bThreadOverenieICDPH)
                        this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_06"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                }
            }
            catch (Exception callaza_e_error)
            {
                this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH :: " + callaza_e_error.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // When the check was cancelled, the form is closing, so the buttons and the freeze
                // state are left untouched. Otherwise this block unfreezes the form, clears the
                // flag and re-enables both buttons.
                if (callaza_i_bThreadOverenieICDPH)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                    callaza_i_bThreadOverenieICDPH = false;
                    this.CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = true;
                    this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = true;
                }
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                // Removing the handler with a new delegate instance works, because delegates with
                // the same target and method compare equal. This keeps a later check from calling
                // the handler twice.
                callaza_Inserting -= new callaza_InsertingEventHandler(this.CALLAZA_m_OnOverenieICDPH);
            }
        }

        /// <summary>
        /// Inicializacia progress baru a textu
        /// </summary>
        private void CALLAZA_m_InitItems()
        {
            try
            {
                // Caches the CALLAZA_EPS edit text for CALLAZA_m_ProgressMessage and clears it.
                callaza_i_sboEPS = (SAPbouiCOM.EditText)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific;
                callaza_i_sboEPS.String = "";
                // The bar is restored and its item emptied before every check.
                callaza_i_clsProgressBar.CALLAZA_m_Restore();
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EPB", "");
            }
            catch (Exception callaza_e_error)
            {
                throw callaza_e_error;
            }
        }

        /// <summary>
        /// Handles VAT ID checking progress update
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="callaza_EventArgs">Progress arguments</param>
        private void CALLAZA_m_OnOverenieICDPH(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            try
            {
                // The maximum and current values come from the event arguments. For example, with
                // 4 IDs and 3 done, the bar is set to 3 of 4 and redrawn.
                callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
                callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
                callaza_i_clsProgressBar.CALLAZA_m_Refresh();
            }
            catch (Exception callaza_e_error)
            {
                throw callaza_e_error;
            }
            finally
            {
                sender = null;
                System.GC.Collect();
            }
        }

        /// <summary>
        /// Progres message
        /// </summary>
        /// <param name="callaza_a_sMessage">Message</param>
        private void CALLAZA_m_ProgressMessage(string callaza_a_sMessage)
        {
            // Requires CALLAZA_m_InitItems to have run first, because that is where this field is
            // set.
            callaza_i_sboEPS.String = callaza_a_sMessage;
        }

        /// <summary>
        /// Zapis do suboru chybne
        /// </summary>
        /// <param name="callaza_a_sOutputFile"></param>
        /// <param name="callaza_a_alChybne"></param>
        private void CALLAZA_m_ZapisDoSuboruChybne(string callaza_a_sOutputFile, ArrayList callaza_a_alChybne)
        {
            StreamWriter callaza_l_sw = null;
            try
            {
                // The StreamWriter constructor with a path creates the file or overwrites it. Each
                // entry is written on its own line, and the writer is closed in finally even when
                // a write fails.
                callaza_l_sw = new StreamWriter(callaza_a_sOutputFile);
                string callaza_l_sLine;
                for (int i = 0; i < callaza_a_alChybne.Count; i++)
                {
                    callaza_l_sLine = callaza_a_alChybne[i].ToString();
                    callaza_l_sw.WriteLine(callaza_l_sLine);
                }
            }
            catch (Exception err)
            {
                // Rethrown with only the message and the method name.
                throw new Exception("CALLAZA_m_ZapisDoSuboruChybne :: " + err.Message);
            }
            finally
            {
                if (callaza_l_sw != null)
                    callaza_l_sw.Close();
            }
        }

        /// <summary>
        /// Zapis do suboru neplatne a neoverene DIC
        /// </summary>
        /// <param name="callaza_a_sOutputFile"></param>
        /// <param name="callaza_a_alNeplatne"></param>
        /// <param name="callaza_a_alNeoverene"></param>
        private void CALLAZA_m_ZapisDoSuboruDIC(string callaza_a_sOutputFile, ref ArrayList callaza_a_alNeplatne, ref ArrayList callaza_a_alNeoverene)
        {
            StreamWriter callaza_l_sw = null;
            string callaza_l_sLine;
            try
            {
                callaza_l_sw = new StreamWriter(callaza_a_sOutputFile);
                // Each list gets its header line only when it has entries. With no unchecked IDs,
                // the file holds only the bad IDs under their header.
                if (callaza_a_alNeplatne.Count > 0)
                {
                    callaza_l_sLine = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_09");
                    callaza_l_sw.WriteLine(callaza_l_sLine);
                }
                for (int i = 0; i < callaza_a_alNeplatne.Count; i++)
                {
                    callaza_l_sLine = callaza_a_alNeplatne[i].ToString();
                    callaza_l_sw.WriteLine(callaza_l_sLine);
                }

                if (callaza_a_alNeoverene.Count > 0)
                {
                    callaza_l_sLine = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_10");
                    callaza_l_sw.WriteLine(callaza_l_sLine);
                }
                for (int i = 0; i < callaza_a_alNeoverene.Count; i++)
                {
                    callaza_l_sLine = callaza_a_alNeoverene[i].ToString();
                    callaza_l_sw.WriteLine(callaza_l_sLine);
                }
            }
            catch (Exception err)
            {
                throw new Exception("CALLAZA_m_ZapisDoSuboruICDPH :: " + err.Message);
            }
            finally
            {
                if (callaza_l_sw != null)
                    callaza_l_sw.Close();
            }
        }
        #endregion

        #region Protected

        /// <summary>
        /// Delegate invocation - prevolanie delegata pri statuse InsertingBegin
        /// </summary>
        /// <param name="callaza_EventArgs"></param>
        private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            // The event is raised only when at least one handler is attached. With none attached,
            // the progress report is skipped.
            if (callaza_Inserting != null)
                callaza_Inserting(this, callaza_EventArgs);
        }
        #endregion

        #endregion
    }
}
