/*
 * Takes over a parent CALLAZA_FDPDPH form's header data and computed box values when the form
 * loads, and fills a prepared SQL statement with that parent's stamp, form number and a procedure
 * name. It keeps a snapshot of every CALLAZA_EK box. Each edit to a return box runs
 * CALLAZA_m_PrepocetHodnot, which follows the formula table round by round, runs each substituted
 * formula as a query, writes the results into dependent boxes and then retakes the snapshot. Print
 * buttons split box values into print fields and pass the form to CALLAZA_Vykazy or the list
 * printers. XML export runs on its own thread, behind a flag that blocks closing, and closing runs
 * the prepared statement once more with action code 3.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Threading;

using CALLAZA.Base.Form;
using SAPbouiCOM;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Detail form for the VAT return opened from CALLAZA_FDPDPH. It takes over that form's
    /// computed results, lets the user edit box values with dependent boxes recalculated by stored
    /// formulas, and produces the printed return, document lists, the confirmation and the XML
    /// export.
    /// </summary>
    public class CALLAZA_FDDPH11 : CALLAZA_Form
    {
        #region [Global Variables]

        /// <summary>
        /// Kept here so CALLAZA_p_AddOn and CALLAZA_p_Bussiness can reach the add-on. The
        /// constructor sets it before any other call that needs it.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Built only in CALLAZA_m_KontrolaHodnot, from a language text followed by the
        /// mandatory-field message of CALLAZA_OPD.
        /// </summary>
        private string callaza_i_sErrMsg = String.Empty;

        /// <summary>
        /// Both directories are copied from the add-on in CALLAZA_m_LoadForm and passed unchanged
        /// to every CALLAZA_Vykazy call.
        /// </summary>
        private string callaza_i_TemplateDphDir = "";
        private string callaza_i_OutputFdfDir = "";
        /// <summary>
        /// Either "" or "ANSI", set by the two option buttons. It is used both as the template
        /// suffix and as the encoding handed to the XML generator.
        /// </summary>
        private string callaza_i_sTypVystupu = "";
        /// <summary>
        /// The template name as read back from CALLAZA_ESAB at load. It is the parameter of the
        /// _DPH_Ptab procedure, the procedure argument of both list printers, and the base of the
        /// confirmation template name.
        /// </summary>
        private string callaza_i_sTemplateDPHNazovProc;
        private string callaza_i_sCasovaZnacka = "";
        private string callaza_i_sMenaSablony = "";
        private string callaza_i_sDatumOd = "";
        private string callaza_i_sDatumDo = "";
        /// <summary>
        /// Two characters cut from a pressed CALLAZA_BK button ID, or empty after any other long
        /// item ID is pressed.
        /// </summary>
        private string callaza_i_sRiadok = "";
        /// <summary>
        /// "Y" or "N", taken from the parent's recalculation switch and passed to the document
        /// list.
        /// </summary>
        private string callaza_i_sPrepocetCM = "";
        private string callaza_i_sZdanObdob = "";
        /// <summary>
        /// Holds placeholders until CALLAZA_m_LoadForm fills them. Only the action token is still
        /// present when the form closes.
        /// </summary>
        private string callaza_i_sSelectExecDPHCM = "";
        /// <summary>
        /// Number of decimal digits kept when box values are split for printing. It is 2 when the
        /// parent rounds, and otherwise the company's TotalsAccuracy setting.
        /// </summary>
        private int callaza_i_iTotalsAccuracy;
        private int callaza_i_iFormNumber;
        /// <summary>
        /// True while the XML export thread runs. The close handler reads it to cancel closing.
        /// </summary>
        private bool callaza_i_bThread;

        /// <summary>
        /// Snapshot of every CALLAZA_EK box taken before an edit. Sign boxes (ending in "Z") are
        /// stored as -1 or 1, and the others as their converted text. The formulas read the "old"
        /// placeholders from here, so the snapshot must be retaken only after a recalculation
        /// finishes.
        /// </summary>
        private DataTable callaza_i_dtValuesItemsOld;

        /// <summary>
        /// Set to true only after a successful load of the formula table, and never set back to
        /// false.
        /// </summary>
        private bool callaza_i_bValuesPtab;
        /// <summary>
        /// Formula table from the _DPH_Ptab procedure. Each row links an input box (ItemIN) to an
        /// output box (ItemOUT) with a SQL formula, and may list up to five further boxes in
        /// Subst1..Subst5. It is loaded once per form, and callaza_i_bValuesPtab keeps it from
        /// loading again.
        /// </summary>
        private DataTable callaza_i_dtValuesPtab;

        /// <summary>
        /// Set only when the parent's full type name matches. CALLAZA_m_LoadForm reads it before
        /// its own null check, so the form expects to be opened from CALLAZA_FDPDPH.
        /// </summary>
        private CALLAZA_FDPDPH callaza_i_clsFDPDPH;

        #endregion


        /// <summary>
        /// The base constructor runs first. The add-on must be stored before
        /// CALLAZA_m_SettingFormSelects, because that method reaches the business object through
        /// CALLAZA_p_AddOn.
        /// </summary>
        public CALLAZA_FDDPH11(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) 
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;

            CALLAZA_m_SettingParentForms();

            CALLAZA_m_SettingFormSelects();
        }

        private void CALLAZA_m_SettingParentForms()
        {
            // The parent is recognised only by its full type name. Any other parent leaves
            // callaza_i_clsFDPDPH null.
            if (CALLAZA_p_ParentObject != null)
            {
                // The comparison is exact. A type derived from CALLAZA_FDPDPH has a different full
                // name, so it would not be recognised.
                string sTypFormu = CALLAZA_p_ParentObject.GetType().FullName;

                switch (sTypFormu)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH":
                        this.callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)CALLAZA_p_ParentObject;
                        break;
                }
            }
        }

        private void CALLAZA_m_SettingFormSelects()
        {
            // The first statement from the form's SQL file holds placeholders. The add-on prefix
            // is filled in here, the stamp, form number and procedure name in CALLAZA_m_LoadForm,
            // and the action code at close. The later replacements rely on the tokens still being
            // present at that point.
            this.callaza_i_sSelectExecDPHCM = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);

            // The same prefix-and-code combination also builds the stored procedure name in
            // CALLAZA_m_GetValuesPtab.
            this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace("PrefixNamespaceAddOnCode", this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
        }

        #region [Properties]

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return this.callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Every SQL call in this form goes through this business object of the add-on.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
        {
            get
            {
                return this.callaza_i_clsFDPDPH;
            }
        }
 

        /// <summary>
        /// This property and the period and recalculation properties below return copies taken from
        /// the parent in CALLAZA_m_LoadForm. Before the load they are empty strings.
        /// </summary>
        public string CALLAZA_p_DatumOd
        {
            get
            {
                return this.callaza_i_sDatumOd;
            }
        }

        public string CALLAZA_p_DatumDo
        {
            get
            {
                return this.callaza_i_sDatumDo;
            }
        }

        public string CALLAZA_p_Riadok
        {
            get
            {
                return this.callaza_i_sRiadok;
            }
        }

        public string CALLAZA_p_PrepocetCM
        {
            get
            {
                return this.callaza_i_sPrepocetCM;
            }
        }

        public string CALLAZA_p_ZdanObdobie
        {
            get
            {
                return this.callaza_i_sZdanObdob;
            }
        }

        /// <summary>
        /// The month, quarter and year are read live from the boxes' converted values, so they
        /// reflect any edits made on the form.
        /// </summary>
        public string CALLAZA_p_Mesiac
        {
            get
            {
                return this.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted;
            }
        }

        public string CALLAZA_p_Kvartal
        {
            get
            {
                return this.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted;
            }
        }

        public string CALLAZA_p_Rok
        {
            get
            {
                return this.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted;
            }
        }

        /// <summary>
        /// The company name uses the raw value, while the period boxes above use the converted
        /// value.
        /// </summary>
        public string CALLAZA_p_NazovFirmy
        {
            get
            {
                return this.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
            }
        }

        /// <summary>
        /// With the street, number, postcode and town boxes holding A, B, C and D, the result is "A
        /// B, C D".
        /// </summary>
        public string CALLAZA_p_Adresa
        {
            get
            {
                return this.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + this.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + ","
               + " " + this.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + this.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
            }
        }

        public string CALLAZA_p_CasovaZnacka
        {
            get
            {
                return this.callaza_i_sCasovaZnacka;
            }
        }

        public int CALLAZA_p_FormNumber
        {
            get
            {
                return this.callaza_i_iFormNumber;
            }
        }

        /// <summary>
        /// Compared with the add-on's local currency at load to choose the procedure name and
        /// whether CALLAZA_BZPD is shown.
        /// </summary>
        public string CALLAZA_p_MenaSablony
        {
            get
            {
                return this.callaza_i_sMenaSablony;
            }
        }

        #endregion


        #region [Events]

        /// <summary>
        /// The form's data is loaded before the base load event runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// The result of the statement is discarded. The call depends on the stamp, form number and
        /// procedure placeholders having been filled at load.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectExecDPHCM.Replace("callaza_Akcia", "3"));

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Any exception is shown in a message box. The base handler runs in finally, so
        /// BubbleEvent is always set by the base handler.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    // These two buttons switch the visible pane.
                    case "CALLAZA_FDPH1":
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FDPH2":
                        this.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                }

                // The row number is taken from the two characters after the prefix. CALLAZA_FZDDPH
                // then reads it through CALLAZA_p_Riadok, and any other pressed item with an ID
                // this long clears it.
                if (pVal.ItemUID.Length >= 10)
                {
                    // For example, "CALLAZA_BK07" gives "07". An ID of exactly 10 or 11 characters
                    // that starts with the prefix makes Substring throw, and the catch below shows
                    // that error as a message box.
                    if (pVal.ItemUID.Substring(0, 10) == "CALLAZA_BK")
                    {
                        this.callaza_i_sRiadok = pVal.ItemUID.Substring(10, 2);
                        // The row must be stored before this call, because the child form is given
                        // this form as its parent and reads the row from it.
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this, true);
                    }
                    else
                    {
                        this.callaza_i_sRiadok = "";
                    }
                }            
            }
            catch (Exception callaza_a_clsExc)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_a_clsExc.Message, 1, "", "", "");
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                // The mandatory check runs first. The print boxes are filled before the print
                // call, which receives this form.
                case "CALLAZA_BNH":
                    if (CALLAZA_m_KontrolaHodnot())
                    {
                        CALLAZA_m_NaplnItemsLevel3();

                        CALLAZA_m_PrintDPH();
                    }
                    break;
                case "CALLAZA_BZD":
                    CALLAZA_m_PrintZoznamDokladov();
                    break;
                case "CALLAZA_BZPD":
                    CALLAZA_m_PrintZoznamPrepocDokladov();
                    break;
                // The confirmation has no mandatory check. It first sets the address and ID boxes,
                // then fills boxes 28 to 33, then prints.
                case "CALLAZA_BNHP":
                    CALLAZA_m_NastaveniePrePotvrdenie();
                    CALLAZA_m_NaplnItemsLevel3Potvrdenie();
                    CALLAZA_m_PrintPotvrdenie();
                    break;
                // The export only starts the worker thread, so this handler returns before the
                // file is written.
                case "CALLAZA_BXML":
                    if (CALLAZA_m_KontrolaHodnot())
                    {
                        CALLAZA_m_SaveToXML();
                    }
                    break;
                case "CALLAZA_OUTF8":
                    // An empty output type means UTF-8. It also selects the template without a
                    // suffix in CALLAZA_m_ThreadSaveToXML.
                    this.callaza_i_sTypVystupu = "";
                    break;
                case "CALLAZA_OANSI":
                    this.callaza_i_sTypVystupu = "ANSI";
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Every validated item is marked as changed, even when it is not a return box.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

            // Only edits to return boxes (CALLAZA_EK...) that really changed the value start a
            // recalculation.
            if (pVal.ItemUID.IndexOf("CALLAZA_EK", 0) > -1 && pVal.ItemChanged)
            {
                // A sign box (its ID ends in "Z") that holds neither "+" nor "-" is reset from the
                // snapshot and no recalculation runs. The snapshot stores signs as the text "-1"
                // or "1". For example, "x" typed into a sign box whose snapshot value is "-1"
                // turns back into "-".
                if (pVal.ItemUID.IndexOf("Z", pVal.ItemUID.Length - 1, 1) > -1
                    && !this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("+")
                    && !this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("-"))
                {
                    this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted = this.callaza_i_dtValuesItemsOld.Select("ItemUID='" + pVal.ItemUID + "'")[0]["Value"].ToString() == "-1" ? "-" : "+";
                    this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = false;
                }
                else
                {
                    // Valid sign edits and all other box edits start the recalculation from the
                    // edited box.
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// While the export thread runs, the close is cancelled, and the base handler runs only
        /// when closing is allowed.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            
            try
            {
                if (this.callaza_i_bThread)
                {
                    BubbleEvent = false;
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

        #endregion


        #region [Methods]

        /// <summary>
        /// The parent's values are copied first, because the placeholders, the currency choice and
        /// the box values all depend on them.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All toolbar icons are switched off for this form.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                this.callaza_i_iFormNumber = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_FormNumber;
                this.callaza_i_sCasovaZnacka = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_CasovaZnacka;

                this.callaza_i_sMenaSablony = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_MenaSablony;

                // The stamp and form number come from the parent so that the close statement works
                // with the same data set.
                this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka);
                this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());

                // In case of "CM" currencies is PROC_DPHCM_1 selected and "Zoznam prepoč. dokladov" doesn't exist
                if (this.callaza_i_sMenaSablony == this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    // With the local currency the procedure is "DPH_1" and CALLAZA_BZPD is shown
                    // and enabled. Otherwise it is "DPHCM_1" and the button is hidden. The button
                    // can still be disabled further down when the parent does not recalculate.
                    this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPH_1");
                    base.CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);
                    this.CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = true;
                }
                else
                {
                    this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPHCM_1");
                    this.CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = false;
                    base.CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                }
                
                DataRow dtResultRow = null;

                this.callaza_i_TemplateDphDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                this.callaza_i_OutputFdfDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (this.CALLAZA_p_ParentFormFDPDPH != null)
                {
                    // Without rounding, the accuracy comes from the company setting and the XML
                    // button is disabled. int.Parse throws on a non-numeric setting, and the catch
                    // below wraps that error.
                    if (!this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie)
                    {
                        string sTotalsAccuracy = "";
                        this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref sTotalsAccuracy);
                        this.callaza_i_iTotalsAccuracy = int.Parse(sTotalsAccuracy);
                        this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                    }
                    else
                    {
                        this.callaza_i_iTotalsAccuracy = 2;
                    }

                    // Without recalculation, the recalculated-list button is disabled and "N" is
                    // passed to the document list.
                    if (!this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM)
                    {
                        this.CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Enabled = false;
                        this.callaza_i_sPrepocetCM = "N";
                    }
                    else
                    {
                        this.callaza_i_sPrepocetCM = "Y";
                    }

                    this.callaza_i_sDatumOd = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;

                    // The template is shown in CALLAZA_ESAB. The print and XML methods read it
                    // back from that box, while the procedure name keeps this copy.
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
                    this.callaza_i_sTemplateDPHNazovProc = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    
                    this.callaza_i_sZdanObdob = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;

                    // Only the first row is used. Each column whose name equals an item ID is
                    // copied into that item, and other columns are ignored.
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
                    {
                        dtResultRow = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];

                        foreach (DataColumn dcColumn in dtResultRow.Table.Columns)
                        {
                            if (this.CALLAZA_p_Items.CALLAZA_m_Contains(dcColumn.ColumnName))
                            {
                                this.CALLAZA_p_Items[dcColumn.ColumnName].CALLAZA_p_ValueConverted = dtResultRow[dcColumn.ColumnName].ToString();
                            }
                        }
                    }
                }

                // The snapshot table must exist before CALLAZA_m_NacitanieHodnot, which clears and
                // fills it.
                this.callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
                this.callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(string));
                this.callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(string));

                // The snapshot is taken before the second result set below is applied. Until the
                // first recalculation retakes it, the old values of boxes overwritten there are
                // the first set's values.
                CALLAZA_m_NacitanieHodnot();

                // If the formula table fails to load, an error box is shown.
                // CALLAZA_m_PrepocetHodnot then tries again on the next edit.
                if (!this.callaza_i_bValuesPtab)
                {
                    CALLAZA_m_GetValuesPtab(this.callaza_i_sTemplateDPHNazovProc);
                }

                if (this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null && this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count > 0)
                {                   
                    // Row 0 is used only to reach its table, so every row of the second set is
                    // read.
                    dtResultRow = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows[0];

                    // Each row of the second result set carries a box number in Kolonka and a
                    // value in Hodnota. The value goes into CALLAZA_EK plus that number, and
                    // replaces whatever the first set put there. Numbers without a matching box
                    // are skipped.
                    foreach (DataRow drRow in dtResultRow.Table.Rows)
                    {
                        if (this.CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_EK" + drRow["Kolonka"].ToString()))
                        {
                            this.CALLAZA_p_Items["CALLAZA_EK" + drRow["Kolonka"].ToString()].CALLAZA_p_ValueConverted = drRow["Hodnota"].ToString();
                        }
                    }
                }
            }
            catch (Exception callaza_a_clsExc)
            {
                // Only the message goes into the new exception, prefixed with the form and method
                // name. Every method below wraps its errors in the same way.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_a_clsExc.Message);
            }
        }

        /// <summary>
        /// Runs sp_&lt;prefix&gt;&lt;code&gt;_DPH_Ptab with the template name as its only
        /// parameter. On error it shows the description and leaves both the flag and the table
        /// unchanged.
        /// </summary>
        private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
        {
            try
            {
                ArrayList alParams = new ArrayList();
                alParams.Add(callaza_a_sTemplateDPH);

                CALLAZA.Base.StoredProcs.CALLAZA_ResultSP callaza_l_clsResultSP = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab", alParams, false);

                if (!callaza_l_clsResultSP.CALLAZA_p_IsError)
                {
                    this.callaza_i_dtValuesPtab = callaza_l_clsResultSP.CALLAZA_p_ResultTable;
                    this.callaza_i_bValuesPtab = true;
                }
                else
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception callaza_a_clsExc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPtab :: " + callaza_a_clsExc.Message);
            }
        }

        /// <summary>
        /// A status text is shown while the fdf is saved from the template in CALLAZA_ESAB. The
        /// finally block clears it even when generation fails.
        /// </summary>
        private void CALLAZA_m_PrintDPH()
        {
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy clsVykaz = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                clsVykaz.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save;
                clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, this.callaza_i_TemplateDphDir, this.callaza_i_OutputFdfDir);
            }
            catch (Exception callaza_a_clsExc)
            {
                // The wrapped message names CALLAZA_m_ThreadPrintDPH, not this method, so errors
                // from this method appear under that name.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadPrintDPH :: " + callaza_a_clsExc.Message);
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// The list is built from the form's header, dates and period. The state "SK" and the
        /// currency "EUR" are passed as fixed values.
        /// </summary>
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacDPHZoznamDokladov clsZoznam = new CALLAZA_TlacDPHZoznamDokladov(this.CALLAZA_p_Bussiness);

                clsZoznam.CALLAZA_p_TemplateDPH = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                clsZoznam.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                clsZoznam.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
                clsZoznam.CALLAZA_p_StatSablony = "SK";
                clsZoznam.CALLAZA_p_FormNumber = this.callaza_i_iFormNumber;
                clsZoznam.CALLAZA_p_CasovaZnacka = this.callaza_i_sCasovaZnacka;

                clsZoznam.CALLAZA_m_TlacDPHZoznamDokladov(this.callaza_i_sDatumOd, this.callaza_i_sDatumDo, this.callaza_i_sTemplateDPHNazovProc, this.callaza_i_sPrepocetCM, this.CALLAZA_p_ZdanObdobie, this.CALLAZA_p_Mesiac,
                    this.CALLAZA_p_Kvartal, this.CALLAZA_p_Rok, "EUR", "");
            }
            catch (Exception callaza_a_clsExc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + callaza_a_clsExc.Message);
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// This method differs from the document list above only in its printer class, and it
        /// passes no recalculation flag.
        /// </summary>
        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacDPHZoznamPrepocDokladov clsZoznam = new CALLAZA_TlacDPHZoznamPrepocDokladov(this.CALLAZA_p_Bussiness);

                clsZoznam.CALLAZA_p_TemplateDPH = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                clsZoznam.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                clsZoznam.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
                clsZoznam.CALLAZA_p_StatSablony = "SK";
                clsZoznam.CALLAZA_p_FormNumber = this.callaza_i_iFormNumber;
                clsZoznam.CALLAZA_p_CasovaZnacka = this.callaza_i_sCasovaZnacka;

                clsZoznam.CALLAZA_m_TlacDPHZoznamPrepocDokladov(this.callaza_i_sDatumOd, this.callaza_i_sDatumDo, this.callaza_i_sTemplateDPHNazovProc, this.CALLAZA_p_ZdanObdobie, this.CALLAZA_p_Mesiac,
                   this.CALLAZA_p_Kvartal, this.CALLAZA_p_Rok, "EUR", "");
            }
            catch (Exception callaza_a_clsExc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + callaza_a_clsExc.Message);
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_PrintPotvrdenie()
        {
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy clsVykaz = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                clsVykaz.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save;
                // The confirmation template is the procedure name plus "_Potvrdenie". For example,
                // template "T" gives "T_Potvrdenie".
                clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, this.callaza_i_sTemplateDPHNazovProc + "_Potvrdenie", this.callaza_i_TemplateDphDir, this.callaza_i_OutputFdfDir);
            }
            catch (Exception callaza_a_clsExc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintPotvrdenie :: " + callaza_a_clsExc.Message);
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Prepares the two confirmation boxes. CALLAZA_EULC gets the street and number joined by a
        /// space. CALLAZA_EICO gets CALLAZA_EIC, or CALLAZA_ERC when CALLAZA_EIC is empty.
        /// </summary>
        private void CALLAZA_m_NastaveniePrePotvrdenie()
        {
            try
            {
                this.CALLAZA_p_Items["CALLAZA_EULC"].CALLAZA_p_Value = String.Empty;
                this.CALLAZA_p_Items["CALLAZA_EULC"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + this.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;

                this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = String.Empty;

                if (!this.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value.Equals(String.Empty))
                {
                    this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                }
                else
                {
                    this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_ERC"].CALLAZA_p_Value;
                }
            }
            catch (Exception callaza_a_clsExc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NastaveniePrePotvrdenie :: " + callaza_a_clsExc.Message);
            }
        }

        /// <summary>
        /// Rebuilds the snapshot from scratch, so boxes removed from the form drop out and no row
        /// is duplicated.
        /// </summary>
        private void CALLAZA_m_NacitanieHodnot()
        {
            try
            {
                this.callaza_i_dtValuesItemsOld.Clear();

                this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                DataRow drNewRow;
                foreach (CALLAZA_Item clsItem in this.CALLAZA_p_Items)
                {
                    // The test matches the prefix anywhere in the ID, not only at its start.
                    if (clsItem.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_EK") > -1)
                    {
                        drNewRow = this.callaza_i_dtValuesItemsOld.NewRow();

                        drNewRow["ItemUID"] = clsItem.CALLAZA_p_SboItem.UniqueID;

                        // Any ID ending with "Z" is treated as a sign box. A "-" is stored as -1,
                        // and everything else as 1.
                        if (clsItem.CALLAZA_p_SboItem.UniqueID.EndsWith("Z"))
                        {
                            // The integer is stored in a string column as the text "-1" or "1".
                            // The sign-box reset in the validate handler compares against that
                            // text.
                            drNewRow["Value"] = clsItem.CALLAZA_p_ValueConverted == "-" ? -1 : 1;
                        }
                        else
                        {
                            drNewRow["Value"] = clsItem.CALLAZA_p_ValueConverted;
                        }                     

                        this.callaza_i_dtValuesItemsOld.Rows.Add(drNewRow);
                    }
                }
            }
            catch (Exception callaza_a_clsExc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NacitanieHodnot :: " + callaza_a_clsExc.Message);
            }
        }

        /// <summary>
        /// Spreads an edit through the formula table in rounds. Each round runs the rows whose
        /// ItemIN is in the current list, in IDRiadku order. Every output whose value or sign
        /// changes goes into the next round's list. For example, an edit to CALLAZA_EK01 runs the
        /// rows with that input. If they change CALLAZA_EK03, the next round runs the rows with
        /// input CALLAZA_EK03, and so on until a round changes nothing.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            // alItemsInChecked lists the boxes to propagate in the current round, and
            // alItemsOutChecked collects the boxes changed during it.
            ArrayList alItemsInChecked = new ArrayList();
            ArrayList alItemsOutChecked = new ArrayList();

            string sItemOUT = "";

            string sVzorec = string.Empty;
            string sINValueChanged = string.Empty;
            string sINZValueChanged = string.Empty;
            string sOUTValueChanged = string.Empty;
            string sValueNew = string.Empty;

            double dValueNew;

            // Becomes true when the final pass, for rows with an empty ItemIN, starts. The loop
            // stops after that round.
            bool bVzorecExists2Times = false;
            // Records whether the form is frozen, so the catch block unfreezes it only in that
            // case.
            bool bZmrazeny = false;

            try
            {
                // A load that failed earlier is tried again on every edit.
                if (!this.callaza_i_bValuesPtab)
                {
                    CALLAZA_m_GetValuesPtab(this.callaza_i_sTemplateDPHNazovProc);
                }

                // Without formula rows nothing is recalculated, but the snapshot is still retaken
                // below.
                if (this.callaza_i_dtValuesPtab != null && this.callaza_i_dtValuesPtab.Rows.Count > 0)
                {
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                    this.CALLAZA_p_SboForm.Freeze(true);
                    bZmrazeny = true;

                    alItemsInChecked.Add(callaza_a_sItemUID);

                    while (alItemsInChecked.Count > 0 && !bVzorecExists2Times)
                    {
                        alItemsOutChecked.Clear();

                        foreach (object oRowItemIN in alItemsInChecked)
                        {
                            // An empty entry is the final-pass marker added below, not a box ID.
                            if (oRowItemIN.ToString().Equals(string.Empty))
                            {
                                bVzorecExists2Times = true;
                            }

                            foreach (DataRow drValuesPtab in this.callaza_i_dtValuesPtab.Select("ItemIN='" + oRowItemIN.ToString() + "'", "IDRiadku"))
                            {
                                sItemOUT = drValuesPtab["ItemOUT"].ToString();

                                // Rows with an empty formula are skipped.
                                if (!drValuesPtab["Vzorec"].ToString().Equals(string.Empty))
                                {
                                    sINValueChanged = string.Empty;
                                    sINZValueChanged = string.Empty;
                                    sOUTValueChanged = string.Empty;
                                    
                                    if (!oRowItemIN.ToString().Equals(string.Empty))
                                    {
                                        // Every box named by a formula row must be in the
                                        // snapshot. Otherwise [0] throws and the recalculation
                                        // stops with the wrapped message.
                                        sINValueChanged = this.callaza_i_dtValuesItemsOld.Select("ItemUID='" + oRowItemIN.ToString() + "'")[0]["Value"].ToString();
                                    }

                                    sOUTValueChanged = this.callaza_i_dtValuesItemsOld.Select("ItemUID='" + sItemOUT + "'")[0]["Value"].ToString();

                                    // Longer placeholders are replaced before their prefixes:
                                    // ItemINZold, then ItemINold, then ItemINZ, then ItemIN.
                                    // Replacing "ItemIN" first would also change the start of the
                                    // longer names.
                                    sVzorec = drValuesPtab["Vzorec"].ToString();

                                    if (!oRowItemIN.ToString().Equals(string.Empty))
                                    {
                                        if (sVzorec.IndexOf("ItemINZold") > -1)
                                        {
                                            // The input's sign box is the input ID plus "Z",
                                            // unless the input already ends in "Z". For example,
                                            // CALLAZA_EK05 gives CALLAZA_EK05Z, and CALLAZA_EK05Z
                                            // stays unchanged.
                                            sINZValueChanged = this.callaza_i_dtValuesItemsOld.Select("ItemUID='" + oRowItemIN.ToString() + (oRowItemIN.ToString().EndsWith("Z") == false ? "Z" : "") + "'")[0]["Value"].ToString();

                                            sVzorec = sVzorec.Replace("ItemINZold", CALLAZA_m_HodnotaDoVzorca(sINZValueChanged));
                                        }

                                        sVzorec = sVzorec.Replace("ItemINold", CALLAZA_m_HodnotaDoVzorca(sINValueChanged));


                                        // The current sign is inserted as the text "+" or "-".
                                        if (sVzorec.IndexOf("ItemINZ") > -1)
                                        {
                                            sVzorec = sVzorec.Replace("ItemINZ", CALLAZA_m_HodnotaDoVzorca(this.CALLAZA_p_Items[oRowItemIN.ToString() + (oRowItemIN.ToString().EndsWith("Z") == false ? "Z" : "")].CALLAZA_p_ValueConverted));
                                        }
                                        sVzorec = sVzorec.Replace("ItemIN", CALLAZA_m_HodnotaDoVzorca(this.CALLAZA_p_Items[oRowItemIN.ToString()].CALLAZA_p_ValueConverted));
                                    }

                                    // The output placeholders are also replaced in the final pass,
                                    // where no input values exist. ItemOUTold goes first for the
                                    // same prefix reason as above.
                                    sVzorec = sVzorec.Replace("ItemOUTold", CALLAZA_m_HodnotaDoVzorca(sOUTValueChanged));
                                    sVzorec = sVzorec.Replace("ItemOUT", CALLAZA_m_HodnotaDoVzorca(this.CALLAZA_p_Items[sItemOUT].CALLAZA_p_ValueConverted));

                                    // Each non-empty Subst column names a further box. "<name>Z"
                                    // becomes the sign box's value followed by "1", so "-" gives
                                    // "-1" and "+" gives "+1" as a factor. It is replaced before
                                    // the plain name, which is its prefix.
                                    for (int callaza_i = 1; callaza_i <= 5; callaza_i++)
                                    {
                                        if (!drValuesPtab["Subst" + callaza_i.ToString()].ToString().Equals(string.Empty))
                                        {
                                            if (sVzorec.IndexOf(drValuesPtab["Subst" + callaza_i.ToString()].ToString() + "Z") > -1)
                                            {
                                                sVzorec = sVzorec.Replace(drValuesPtab["Subst" + callaza_i.ToString()].ToString() + "Z", CALLAZA_m_HodnotaDoVzorca(this.CALLAZA_p_Items[drValuesPtab["Subst" + callaza_i.ToString()].ToString() + "Z"].CALLAZA_p_ValueConverted) + "1");
                                            }

                                            sVzorec = sVzorec.Replace(drValuesPtab["Subst" + callaza_i.ToString()].ToString(), CALLAZA_m_HodnotaDoVzorca(this.CALLAZA_p_Items[drValuesPtab["Subst" + callaza_i.ToString()].ToString()].CALLAZA_p_ValueConverted));
                                        }
                                    }
      
                                    // The substituted formula runs as a query. Its first row
                                    // supplies the OutValue, Message and Znamienko columns.
                                    DataTable dtValues = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sVzorec);
                                    
                                    // The old value is parsed under the current culture. An empty
                                    // output box makes double.Parse throw, which ends the
                                    // recalculation.
                                    double dValueOld = double.Parse(this.CALLAZA_p_Items[sItemOUT].CALLAZA_p_ValueConverted); 
                                    // When the query returns no rows, the new value equals the old
                                    // one and the box is left as it is.
                                    dValueNew = dtValues.Rows.Count > 0 ? double.Parse(dtValues.Rows[0]["OutValue"].ToString()) : dValueOld; 

                                    sValueNew = string.Empty;
                                    if (dtValues.Rows.Count > 0)
                                    {
                                        // A non-empty Message is shown, and the value is still
                                        // written.
                                        if (!dtValues.Rows[0]["Message"].ToString().Equals(string.Empty))
                                        {
                                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(dtValues.Rows[0]["Message"].ToString(), 1, "", "", "");
                                        }

                                        this.CALLAZA_p_Items[sItemOUT].CALLAZA_p_ValueConverted = dtValues.Rows[0]["OutValue"].ToString();

                                        // A non-empty Znamienko replaces the output's sign box.
                                        // The previous sign is kept to detect a change of sign
                                        // alone.
                                        if (!dtValues.Rows[0]["Znamienko"].ToString().Equals(String.Empty))
                                        {
                                            sValueNew = this.CALLAZA_p_Items[sItemOUT + "Z"].CALLAZA_p_ValueConverted;
                                            this.CALLAZA_p_Items[sItemOUT + "Z"].CALLAZA_p_ValueConverted = dtValues.Rows[0]["Znamienko"].ToString();
                                        }
                                    }
                                    
                                    // A changed number queues the output box. If only the sign
                                    // changed, the sign box is queued instead. For example, 100
                                    // stays 100 but "+" becomes "-", so the "…Z" box is queued.
                                    if (dValueOld != dValueNew)
                                    {
                                        alItemsOutChecked.Add(sItemOUT);
                                    }
                                    else if (dtValues.Rows.Count > 0 && !dtValues.Rows[0]["Znamienko"].ToString().Equals(String.Empty) && sValueNew != this.CALLAZA_p_Items[sItemOUT + "Z"].CALLAZA_p_ValueConverted)
                                    {
                                        alItemsOutChecked.Add(sItemOUT + "Z");
                                    }

                                }
                            }
                        }

                        alItemsInChecked.Clear();
                        
                        // Klonovanie
                        alItemsInChecked = (ArrayList)alItemsOutChecked.Clone();

                        // When a round changes nothing and the final pass has not run yet, the
                        // empty marker is added once so that rows without an input run last.
                        if (alItemsInChecked.Count == 0 && !bVzorecExists2Times && this.callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0)
                        {
                            alItemsInChecked.Add("");
                        }
                    }
                    // The form is unfrozen and redrawn once, after all rounds.
                    this.CALLAZA_p_SboForm.Freeze(false);
                    bZmrazeny = false;

                    this.CALLAZA_p_SboForm.Update();
                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
                }

                // This call also runs when no formula table exists, so the next edit compares
                // against the edited value.
                CALLAZA_m_NacitanieHodnot();
            }
            catch (Exception callaza_a_clsExc)
            {
                // The form is unfrozen before rethrowing, so it does not stay frozen after a
                // failed formula.
                if (bZmrazeny) this.CALLAZA_p_SboForm.Freeze(false);
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + callaza_a_clsExc.Message);
            }
        }

        /// <summary>
        /// Returns the text unchanged when it is empty, "+", "-" or an invariant-culture float.
        /// Anything else throws FormatException. For example, "12.5" and "1e3" pass, but "12,5"
        /// throws, because NumberStyles.Float allows no group separator. Only these forms reach the
        /// formula text.
        /// </summary>
        private string CALLAZA_m_HodnotaDoVzorca(string callaza_a_sValue)
        {
            double dValue;

            if (String.IsNullOrEmpty(callaza_a_sValue) || callaza_a_sValue == "+" || callaza_a_sValue == "-"
                || double.TryParse(callaza_a_sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
            {
                return callaza_a_sValue;
            }

            throw new FormatException("Invalid numeric value: " + callaza_a_sValue);
        }

        /// <summary>
        /// Fills the print boxes for return boxes 01 to 37 from their converted values.
        /// </summary>
        private void CALLAZA_m_NaplnItemsLevel3()
        {
            string sPart1, sPart2;

            try
            {
                string sValue;
                string sMinus = "";

                // Boxes 01-37 are padded to two digits, so "CALLAZA_EK05" feeds "CALLAZA_E051"
                // (whole part) and "CALLAZA_E052" (decimals). Decimals are cut, not rounded, to
                // TotalsAccuracy. For example, with accuracy 2 and a split into "123" and "456",
                // the boxes get "123" and "45".
                for (int callaza_i = 1; callaza_i <= 37; callaza_i++)
                {
                    sValue = this.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_i, 2);

                    // The business object splits the value into a whole part and a decimal part.
                    this.CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(this.CALLAZA_p_Items["CALLAZA_EK" + sValue].CALLAZA_p_ValueConverted, out sPart1, out sPart2);
                    // Zistenie záporného čísla
                    sMinus = "";

                    // An empty whole part becomes "0" and a lone "-" becomes "-0". "-0" does not
                    // count as zero in the test below.
                    sPart1 = sPart1 == "" || sPart1 == "-" ? sPart1 + "0" : sPart1;

                    // A zero value clears the print boxes.
                    if (sPart1 != "0" || sPart2 != "0")
                    {
                        this.CALLAZA_p_Items["CALLAZA_E" + sValue + "1"].CALLAZA_p_ValueConverted = sMinus + sPart1;
                        this.CALLAZA_p_Items["CALLAZA_E" + sValue + "2"].CALLAZA_p_ValueConverted = sPart2.Substring(0, sPart2.Length < this.callaza_i_iTotalsAccuracy ? sPart2.Length : this.callaza_i_iTotalsAccuracy);
                    }
                    else
                    {
                        this.CALLAZA_p_Items["CALLAZA_E" + sValue + "1"].CALLAZA_p_ValueConverted = "";
                        this.CALLAZA_p_Items["CALLAZA_E" + sValue + "2"].CALLAZA_p_ValueConverted = "";
                    }
                }
                
            }
            catch (Exception callaza_a_clsExc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NaplnItemsLevel3 :: " + callaza_a_clsExc.Message);
            }
        }

        /// <summary>
        /// Handles boxes 28 to 33, which are two-digit numbers already. Each one becomes a single
        /// text with a comma separator. For example, parts "1234" and "567" with accuracy 2 give
        /// "1234,56".
        /// </summary>
        private void CALLAZA_m_NaplnItemsLevel3Potvrdenie()
        {
            string sPart1, sPart2;

            try
            {
                for (int callaza_i = 28; callaza_i <= 33; callaza_i++)
                {
                    string sValue = callaza_i.ToString();

                    this.CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(this.CALLAZA_p_Items["CALLAZA_EK" + sValue].CALLAZA_p_ValueConverted, out sPart1, out sPart2);

                    // Zistenie záporného čísla
                    sPart1 = sPart1 == "" || sPart1 == "-" ? sPart1 + "0" : sPart1;

                    // When both parts are exactly "0", the single print box is cleared.
                    if (sPart1 != "0" || sPart2 != "0")
                    {
                        this.CALLAZA_p_Items["CALLAZA_E" + sValue + "1"].CALLAZA_p_ValueConverted = sPart1 + "," + sPart2.Substring(0, sPart2.Length < this.callaza_i_iTotalsAccuracy ? sPart2.Length : this.callaza_i_iTotalsAccuracy);
                    }
                    else
                    {
                        this.CALLAZA_p_Items["CALLAZA_E" + sValue + "1"].CALLAZA_p_ValueConverted = "";
                    }
                }

            }
            catch (Exception callaza_a_clsExc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NaplnItemsLevel3Potvrdenie :: " + callaza_a_clsExc.Message);
            }
        }

        /// <summary>
        /// Only starts the thread. CALLAZA_m_ThreadSaveToXML reports any errors that occur after
        /// the start.
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            Thread objThread;

            try
            {
                objThread = new Thread(new ThreadStart(CALLAZA_m_ThreadSaveToXML));
                // The export runs on its own single-threaded-apartment thread, so the UI event
                // returns at once. callaza_i_bThread blocks closing until it ends.
                objThread.SetApartmentState(ApartmentState.STA);
                objThread.Start();
            }
            catch (Exception callaza_a_clsExc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + callaza_a_clsExc.Message);
            }
        }

        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                this.callaza_i_bThread = true;

                // With UTF-8 the template is the CALLAZA_ESAB value itself, and with ANSI "_ANSI"
                // is appended. For example, "T" gives "T" or "T_ANSI".
                string callaza_l_sTemplateFile = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + (this.callaza_i_sTypVystupu != "" ? "_" : "") + this.callaza_i_sTypVystupu;

                CALLAZA_Vykazy clsVykaz = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                clsVykaz.CALLAZA_p_Encoding = this.callaza_i_sTypVystupu;

                // The XML is generated from the same form and directories as the printed return.
                clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this, callaza_l_sTemplateFile, this.callaza_i_TemplateDphDir, this.callaza_i_OutputFdfDir, "", true, false);
            }
            catch (Exception callaza_a_clsExc)
            {
                // Errors are shown here rather than thrown, because nothing above this thread
                // would catch them, and an unhandled exception on a thread ends the process.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + callaza_a_clsExc.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Cleared in finally, so closing is allowed again after a failed export as well.
                this.callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// Checks only that CALLAZA_OPD is filled. It returns false and shows a message when that
        /// box is empty.
        /// </summary>
        private bool CALLAZA_m_KontrolaHodnot()
        {
            bool callaza_l_bReturn = true;

            try
            {
                if (this.CALLAZA_p_Items["CALLAZA_OPD"].CALLAZA_p_Value == "")
                {
                    callaza_l_bReturn = false;

                    this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
                    this.callaza_i_sErrMsg += this.CALLAZA_p_Items["CALLAZA_OPD"].CALLAZA_p_MandatoryErrMsg;
                    this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception callaza_a_clsExc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + callaza_a_clsExc.Message);
            }

            return callaza_l_bReturn;
        }

        #endregion
    }
}
