/*
 * Shows an SVDPH report from a parent CALLAZA_FDPSVDPH form and turns it into outputs: an FDF
 * print, an XML file, two document lists and a check of the VAT IDs in matrix CALLAZA_MS2. On load
 * it copies the parent's form number, timestamp, currency, template and result tables into its own
 * items and matrix. It also fills the placeholders of a SQL statement read from the form's XML
 * source. On close it runs that statement again with action 3. Button presses dispatch to the
 * output methods, and XML output and the ID check run on their own STA threads. The close handler
 * reads the flags callaza_i_bThread and callaza_i_bThreadOverenieICDPH, which those threads set,
 * to refuse a close or to stop the check.
 */
namespace CALLAZA.LEGVYKAZY
{
    using CALLAZA.Base;
    using CALLAZA.Base.Form;
    using CALLAZA.Base.ProgressBar;
    using CALLAZA.Base.VatService;
    using SAPbouiCOM;
    using System;
    using System.IO;
    using System.Collections;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing;

    public partial class CALLAZA_FDSVDPHCZ13 : CALLAZA.Base.Form.CALLAZA_Form
    {
		#region "Construcotr"

        /// <summary>
        /// Only prepares state; no form item is touched until CALLAZA_m_FormLoadEvent calls
        /// CALLAZA_m_LoadForm.
        /// </summary>
        public CALLAZA_FDSVDPHCZ13(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) :
            base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_sErrMsg = string.Empty;
            this.callaza_i_TemplateSVDPHDir = "";
            this.callaza_i_OutputFdfDir = "";
            this.callaza_i_sDatumOd = "";
            this.callaza_i_sDatumDo = "";
            this.callaza_i_sICDPH = "";
            // Passed as the encoding to CALLAZA_Vykazy when XML is generated; nothing else in this
            // form assigns it.
            this.callaza_i_sTypVystupu = "UTF8";
            this.callaza_i_sCasovaZnacka = "";
            this.callaza_i_sMenaSablony = "";
            // Row limit of matrix CALLAZA_MS2. CALLAZA_m_PrintSVDPH refuses to print above it, and
            // CALLAZA_m_NastavHodnoty splits the rows into two halves of callaza_i_iRowsCount / 2,
            // which is 20 at the value 40.
            this.callaza_i_iRowsCount = 40;
            // Holds the execute statement. Its placeholders are filled in stages by
            // CALLAZA_m_SettingFormSelects, CALLAZA_m_LoadForm and the close handler.
            this.callaza_i_sSelectExecSVDPH = "";
            this.callaza_i_sSelectKonstanty = "";

            // Must be set before the two setup calls, because CALLAZA_p_AddOn and the hiding
            // CALLAZA_p_Bussiness both read this field and CALLAZA_m_SettingFormSelects goes
            // through them.
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;

            // The parent goes first; CALLAZA_m_LoadForm reads it back through
            // CALLAZA_p_ParentFormFDPSVDPH.
            this.CALLAZA_m_SettingParentForms();
            this.CALLAZA_m_SettingFormSelects();
        }

        private void CALLAZA_m_SettingParentForms()
        {
            // The parent is used only when it is exactly the CALLAZA_FDPSVDPH form type; otherwise
            // the field stays null.
            if ((this.CALLAZA_p_ParentObject != null) && (this.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH"))
            {
                // Kept as a typed reference so its dates, template, result tables and flags can be
                // read directly.
                this.callaza_i_clsFDPSVDPH = (CALLAZA_FDPSVDPH)this.CALLAZA_p_ParentObject;
            }
        }

        private void CALLAZA_m_SettingFormSelects()
        {
            // Statement 1 of the form's SQL source. PrefixNamespaceAddOnCode is replaced at once
            // with prefix plus add-on code, e.g. prefix "P" and code "C" give "PC". The other
            // placeholders stay until load and close.
            this.callaza_i_sSelectExecSVDPH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            this.callaza_i_sSelectExecSVDPH = this.callaza_i_sSelectExecSVDPH.Replace("PrefixNamespaceAddOnCode", this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);

            // Statement 2 is used unchanged by CALLAZA_m_ThreadSaveToXML to load the constants for
            // the XML.
            this.callaza_i_sSelectKonstanty = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
        }
		#endregion "Construcotr"

		#region "Callaza_Property"
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Hides the base property with the add-on's business object, so every data call in this
        /// form goes through CALLAZA_p_AddOn.
        /// </summary>
        new public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        public CALLAZA_FDPSVDPH CALLAZA_p_ParentFormFDPSVDPH
        {
            get { return this.callaza_i_clsFDPSVDPH; }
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
        /// These three getters read converted item values on each call, so they give whatever the
        /// items hold at that moment.
        /// </summary>
        public string CALLAZA_p_Mesiac
        {
            get { return this.CALLAZA_p_Items.Item("CALLAZA_EZOM").CALLAZA_p_ValueConverted; }
        }

        public string CALLAZA_p_Kvartal
        {
            get { return this.CALLAZA_p_Items.Item("CALLAZA_EZOS").CALLAZA_p_ValueConverted; }
        }

        public string CALLAZA_p_Rok
        {
            get { return this.CALLAZA_p_Items.Item("CALLAZA_EZOR").CALLAZA_p_ValueConverted; }
        }

        public string CALLAZA_p_ICDPH
        {
            get { return this.callaza_i_sICDPH; }
        }

        public string CALLAZA_p_NazovFirmy
        {
            get { return this.CALLAZA_p_Items.Item("CALLAZA_ECN").CALLAZA_p_Value; }
        }

        public string CALLAZA_p_Adresa
        {
            // Joins five item values in the pattern "A B/C, D E". Empty items still leave their
            // separators, so five empty items give " /,  ".
            get { return this.CALLAZA_p_Items.Item("CALLAZA_EUL").CALLAZA_p_Value + " " +
                         this.CALLAZA_p_Items.Item("CALLAZA_ECULP").CALLAZA_p_Value + "/" +
                         this.CALLAZA_p_Items.Item("CALLAZA_ECUL").CALLAZA_p_Value + "," + " " +
                         this.CALLAZA_p_Items.Item("CALLAZA_EPSC").CALLAZA_p_Value + " " +
                         this.CALLAZA_p_Items.Item("CALLAZA_EMES").CALLAZA_p_Value; }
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

        private string CALLAZA_p_TypVystupu
        {
            // Gives "" when option item CALLAZA_OZDTV1 holds "1" and "E" for any other value. It
            // is passed as the output type to both document-list printers.
            get { return (this.CALLAZA_p_Items.Item("CALLAZA_OZDTV1").CALLAZA_p_Value == "1" ? "" : "E"); }
        }
		#endregion "Callaza_Property"
		
		#region "Callaza_Event"
        /// <summary>
        /// Raised once per checked ID by the verification thread. CALLAZA_m_ThreadOverenieICDPH
        /// attaches CALLAZA_m_OnOverenieICDPH for the run and detaches it in its finally block.
        /// </summary>
        public event CALLAZA.LEGVYKAZY.callaza_InsertingEventHandler callaza_Inserting;
		#endregion "Callaza_Event"
		
		#region "Callaza_Procedures"

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form's own loading runs before the base load handler.
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            // Any error here is swallowed and leaves BubbleEvent true, so the close goes ahead.
            try
            {
                // While the XML thread runs, the close is refused until that thread's finally
                // block clears callaza_i_bThread.
                if (this.callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
                else if (this.callaza_i_bThreadOverenieICDPH)
                {
                    // The ID check is not a reason to refuse. Clearing its flag makes the thread
                    // stop at its next check and skip its final form updates, and the close
                    // proceeds.
                    this.callaza_i_bThreadOverenieICDPH = false;
                }
            }
            catch
            {
            }
            //// volanie metody z baznej triedy
            if (BubbleEvent)
            {
                // The base handler runs only if the close was not refused; when refused,
                // BubbleEvent is already false.
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Works on a copy, so callaza_i_sSelectExecSVDPH keeps its _1 names and the
            // callaza_Akcia placeholder.
            string callaza_Execute = this.callaza_i_sSelectExecSVDPH;

            // On close the same statement is run with action 3. Here the procedure names are
            // turned back from the suffix _1 to _13 before running it, which fits the _1 names set
            // in CALLAZA_m_LoadForm.
            callaza_Execute = callaza_Execute.Replace("SVDPH_1\"", "SVDPH_13\"");
            // Both replacements need a double quote right after the name, so they only match where
            // the statement quotes the procedure name.
            callaza_Execute = callaza_Execute.Replace("SVDPHCM_1\"", "SVDPHCM_13\"");

            //// vykonanie procedury
            System.Data.DataTable callaza_DataTable = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_Execute.Replace("callaza_Akcia", "3"));
            
            //// volanie metody z baznej triedy
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

       /// <summary>
       /// Before the press is handled, the two folder buttons switch the form's pane level; any
       /// other item falls through.
       /// </summary>
       protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
       {
            try
            {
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
            catch (Exception exc)
            {
                // Errors are shown, not rethrown, and the finally block still calls the base
                // handler, which sets BubbleEvent.
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
            }
            finally
            {
               //// volanie metody z baznej triedy
               base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
       }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                // The four helper items are filled before CALLAZA_m_PrintSVDPH passes this form to
                // the FDF generator: the joined ID, the reordered date and the two half-sums of
                // the matrix.
                case "CALLAZA_BNH":
                    this.CALLAZA_m_NastavHodnoty("CALLAZA_EIC2", "");
                    this.CALLAZA_m_NastavHodnoty("CALLAZA_EDP2", "");
                    this.CALLAZA_m_NastavHodnoty("CALLAZA_EKSM21", "");
                    this.CALLAZA_m_NastavHodnoty("CALLAZA_EKSM22", "");
                    this.CALLAZA_m_PrintSVDPH();
                    break;

                case "CALLAZA_BD":
                    // The stored ID is cleared before the detail form opens. A double-click
                    // instead sets it from a matrix row.
                    this.callaza_i_sICDPH = ""; 
                    this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this, true);
                    break;

                case "CALLAZA_BZD":
                    this.CALLAZA_m_PrintZoznamDokladov();
                    break;

                case "CALLAZA_BXML":
                    this.CALLAZA_m_SaveToXML();
                    break;

                case "CALLAZA_BZPD":
                    this.CALLAZA_m_PrintZoznamPrepocDokladov();
                    break;

                case "CALLAZA_BOIC":
                    this.CALLAZA_m_OverenieICDPH();
                    break;
            }

            //// volanie metody z baznej triedy
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Row 0 is excluded, so only data rows open the detail form. The ID is Col1 and Col2
            // joined, e.g. "AB" and "123" give "AB123", and is exposed through CALLAZA_p_ICDPH.
            if ((pVal.ItemUID == "CALLAZA_MS2") && (pVal.Row > 0))
            {
                CALLAZA_Matrix callaza_Matrix = this.CALLAZA_p_Matrixes.Item("CALLAZA_MS2");
                this.callaza_i_sICDPH = callaza_Matrix.CALLAZA_m_GetCellValue("Col1", pVal.Row) + callaza_Matrix.CALLAZA_m_GetCellValue("Col2", pVal.Row); 
                this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this);
            }

           //// volanie metody z baznej triedy
           base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
       }


        /// <summary>
        /// Runs at form load. The parent is read straight away for form number, timestamp and
        /// currency, so the form expects to be opened from a CALLAZA_FDPSVDPH form.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icons are switched off for this form.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                
                // The progress bar is bound to item CALLAZA_EPB. CALLAZA_m_InitItems resets it,
                // and the Inserting event drives it.
                this.callaza_i_clsProgressBar = new CALLAZA_ProgressBar(this.CALLAZA_p_SboForm, "CALLAZA_EPB");

                this.callaza_i_iFormNumber = this.CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_FormNumber;

                this.callaza_i_sCasovaZnacka = this.CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_CasovaZnacka;

                this.callaza_i_sMenaSablony = this.CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_MenaSablony;

                // The parent's timestamp and form number fill their placeholders; e.g. form number
                // 7 puts the text 7 in place of callaza_FormNumber.
                this.callaza_i_sSelectExecSVDPH = this.callaza_i_sSelectExecSVDPH.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka);

                this.callaza_i_sSelectExecSVDPH = this.callaza_i_sSelectExecSVDPH.Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());

                // A template currency equal to the local currency picks procedure SVDPH_1 and
                // shows and enables CALLAZA_BZPD. Any other currency picks SVDPHCM_1 and hides and
                // disables it. The close handler renames exactly these two names.
                if (this.callaza_i_sMenaSablony == this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    this.callaza_i_sSelectExecSVDPH = this.callaza_i_sSelectExecSVDPH.Replace("callazaProcName", "SVDPH_1");
                    base.CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);
                    this.CALLAZA_p_Items.Item("CALLAZA_BZPD").CALLAZA_p_SboItem.Visible = true;        
                }
                else
                {
                    this.callaza_i_sSelectExecSVDPH = this.callaza_i_sSelectExecSVDPH.Replace("callazaProcName", "SVDPHCM_1");
                    this.CALLAZA_p_Items.Item("CALLAZA_BZPD").CALLAZA_p_SboItem.Visible = false;
                    base.CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);                
                }

                // The add-on's template and report directories are handed to the FDF and XML
                // generators.
                this.callaza_i_TemplateSVDPHDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                this.callaza_i_OutputFdfDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
       
                if (this.CALLAZA_p_ParentFormFDPSVDPH != null)
                {
                    this.callaza_i_sDatumOd = this.CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumOd;
                    this.callaza_i_sDatumDo = this.CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumDo;

                    // The parent's template value goes into CALLAZA_ESAB. The same value is used
                    // as the procedure name in the statement and in both list printers.
                    this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_TemplateSVDPH;

                    //nazov Procedury
                    this.callaza_i_sTemplateDPHNazovProc = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;

                    this.callaza_i_sSelectExecSVDPH = this.callaza_i_sSelectExecSVDPH.Replace("callaza_Sablona", this.callaza_i_sTemplateDPHNazovProc);

                    //nastavenie hodnot do poloziek
                    if ((this.CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH != null) && (this.CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows.Count > 0))
                    {
                        DataRow callaza_DataRow = this.CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows[0];
                        foreach (DataColumn callaza_DataColumn in this.CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Columns)
                        {
                            if (this.CALLAZA_p_Items.CALLAZA_m_Contains(callaza_DataColumn.ColumnName))
                            {
                                this.CALLAZA_p_Items.Item(callaza_DataColumn.ColumnName).CALLAZA_p_ValueConverted = callaza_DataRow[callaza_DataColumn.ColumnName].ToString();
                            }
                        }

                        //// naplnenie matrixu

                        CALLAZA_Matrix callaza_Matrix2 = this.CALLAZA_p_Matrixes.Item("CALLAZA_MS2");
                        // The form is frozen while the matrix is cleared and refilled from the
                        // parent's second result table, then unfrozen.
                        this.CALLAZA_p_SboForm.Freeze(true);
                        callaza_Matrix2.CALLAZA_m_Clear();
                        callaza_Matrix2.CALLAZA_m_SetMatrixFromDataTable(this.CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH2, true);
                        callaza_Matrix2.CALLAZA_m_SelectionModeAuto();
                        callaza_Matrix2.CALLAZA_m_Update();
                        this.CALLAZA_p_SboForm.Freeze(false);
                    }

                    // When the parent's CALLAZA_p_PrepocetCM is false, CALLAZA_BZPD is disabled
                    // even if the currency branch above enabled it.
                    if (!this.CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_PrepocetCM)
                    {
                        this.CALLAZA_p_Items.Item("CALLAZA_BZPD").CALLAZA_p_SboItem.Enabled = false;
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors are rethrown with the form and method name put in front, the pattern used
                // throughout this form.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + exc.Message);
            }
        }

        /// <summary>
        /// Fills the helper item named by callaza_a_sNastavit; any other name leaves every item
        /// unchanged.
        /// </summary>
        private void CALLAZA_m_NastavHodnoty(string callaza_a_sNastavit, string callaza_a_sHodnota)
        {
            string callaza_sDatum = "";
            decimal callaza_dSuma = 0;
            try
            {
                switch (callaza_a_sNastavit) 
                {
                    case "CALLAZA_EIC2":
                        // The caption of label CALLAZA_LIC is put in front of the value of
                        // CALLAZA_EIC.
                        this.CALLAZA_p_Items.Item(callaza_a_sNastavit).CALLAZA_p_Value = this.CALLAZA_p_Items.Item("CALLAZA_LIC").CALLAZA_p_SboStaticText.Caption + this.CALLAZA_p_Items.Item("CALLAZA_EIC").CALLAZA_p_Value;
                        break;
                    case "CALLAZA_EDP2":
                        callaza_sDatum = this.CALLAZA_p_Items.Item("CALLAZA_EDP").CALLAZA_p_ValueConverted;
                        // The converted date is taken as YYYYMMDD and rewritten as DDMMYYYY. Fewer
                        // than eight characters make Substring throw, which surfaces as the
                        // wrapped exception.
                        this.CALLAZA_p_Items.Item(callaza_a_sNastavit).CALLAZA_p_Value = callaza_sDatum.Substring(6, 2) + callaza_sDatum.Substring(4, 2) + callaza_sDatum.Substring(0, 4);
                        break;
                    case "CALLAZA_EKSM21":
                        // The matrix is printed as two halves of callaza_i_iRowsCount / 2 rows
                        // each. With 40 rows, rows 1-20 are summed into EKSM21 and rows 21-40 into
                        // EKSM22. The loop also stops at the real row count.
                        for (int i = 1; (i <= (this.callaza_i_iRowsCount / 2)) && (i <= this.CALLAZA_p_Matrixes.Item("CALLAZA_MS2").CALLAZA_m_RowsCount()); i++)
                            callaza_dSuma += this.CALLAZA_m_ParseDecimal(this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(this.CALLAZA_p_Matrixes.Item("CALLAZA_MS2").CALLAZA_m_GetCellValue("Col3", i)));
                        this.CALLAZA_p_Items.Item(callaza_a_sNastavit).CALLAZA_p_ValueConverted = callaza_dSuma.ToString();
                        break;
                    case "CALLAZA_EKSM22":
                        // Starts at row 21 when the limit is 40. With 25 rows it sums rows 21 to
                        // 25; with 15 rows the loop does not run and the item gets 0.
                        for (int i = (1 + this.callaza_i_iRowsCount / 2); (i <= this.callaza_i_iRowsCount) && (i <= this.CALLAZA_p_Matrixes.Item("CALLAZA_MS2").CALLAZA_m_RowsCount()); i++)
                            callaza_dSuma += this.CALLAZA_m_ParseDecimal(this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(this.CALLAZA_p_Matrixes.Item("CALLAZA_MS2").CALLAZA_m_GetCellValue("Col3", i)));
                        this.CALLAZA_p_Items.Item(callaza_a_sNastavit).CALLAZA_p_ValueConverted = callaza_dSuma.ToString();
                        break;
                }
            }
            catch (Exception e)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NastavHodnoty :: " + e.Message);
            }
        }

        private void CALLAZA_m_PrintSVDPH()
        {
            try
            {
                // The print is refused only above callaza_i_iRowsCount rows; exactly 40 rows still
                // print.
                if (this.CALLAZA_p_Matrixes.Item("CALLAZA_MS2").CALLAZA_m_RowsCount() > this.callaza_i_iRowsCount)
                {
                    //// tlac sa neuskutocni “Pocet riadkov matrixu nesmie prekrocit %par1% !”
                    this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_PrintSVDPH_01").Replace("%par1%", this.callaza_i_iRowsCount.ToString()), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                }
                else
                {
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    CALLAZA_Vykazy callaza_Vykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                    // Generates an FDF from this form's matrix with the template from
                    // CALLAZA_ESAB. It passes the template and output directories and the row
                    // limit.
                    callaza_Vykazy.CALLAZA_m_GenerujVykazZMatrixu(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, this.callaza_i_TemplateSVDPHDir, this.callaza_i_OutputFdfDir, this.callaza_i_iRowsCount, "", false);
                }
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintSVDPH :: " + exc.Message);
            }
            finally
            {
                // The status bar is cleared in every case, also after the refusal message.
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Returns as soon as the thread has started. The thread is not joined, so errors inside it
        /// never reach this catch.
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // The XML is built on a separate STA thread so the UI stays responsive.
                // callaza_i_bThread is set inside that thread to block closing the form.
                System.Threading.Thread callaza_Thread = new System.Threading.Thread(new System.Threading.ThreadStart(this.CALLAZA_m_ThreadSaveToXML));
                // The apartment state must be set before Start; a running thread's apartment
                // cannot be changed.
                callaza_Thread.SetApartmentState(System.Threading.ApartmentState.STA);
                callaza_Thread.Start();

            }
            catch (Exception e)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + e.Message);
            }

        }

        private void CALLAZA_m_ThreadSaveToXML()
        {
			try
			{
				this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_ThreadSaveToXML_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                // From here until the finally block, CALLAZA_m_FORM_CLOSE_BeforeActionTRUE refuses
                // to close the form.
                this.callaza_i_bThread = true;
                System.Data.DataTable callaza_Data = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectKonstanty);
                System.Data.DataSet callaza_DataSet = new System.Data.DataSet();

                // The schema path is schema directory + namespace prefix + template value + schema
                // extension; e.g. prefix "P", template "T" and extension ".xsd" give the directory
                // followed by "PT.xsd". ReadXmlSchema loads table structure only, no rows.
                callaza_DataSet.ReadXmlSchema(this.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + this.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                CALLAZA_Vykazy callaza_Vykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_Vykazy.CALLAZA_p_Encoding = this.callaza_i_sTypVystupu;

                // The generator gets the schema-shaped DataSet, the constants from statement 2 and
                // the UTF8 encoding set above.
                callaza_Vykazy.CALLAZA_m_GenerujXMLFromDataSet2(this, this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, this.callaza_i_TemplateSVDPHDir, this.callaza_i_OutputFdfDir, callaza_DataSet, callaza_Data, false, "");
            }
            catch (Exception exc)
            {
                // Errors are shown in a message box from this thread, since nothing waits on it to
                // rethrow to.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + exc.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Always cleared, so a failed run does not leave the form unable to close.
                this.callaza_i_bThread = false;
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }

        }

        /// <summary>
        /// Sets up the document-list printer from the template, CALLAZA_p_NazovFirmy,
        /// CALLAZA_p_Adresa, the parent's template state and the parent's run identifiers. It then
        /// prints for the date range taken at load.
        /// </summary>
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacSVDPHZoznamDokladov callaza_TlacSVDPHZoznamDokladov = new CALLAZA_TlacSVDPHZoznamDokladov(this.CALLAZA_p_Bussiness);

                callaza_TlacSVDPHZoznamDokladov.CALLAZA_p_Template = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;
                callaza_TlacSVDPHZoznamDokladov.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                callaza_TlacSVDPHZoznamDokladov.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
                // Read through the parent field directly; an error here is rethrown with this
                // method's name.
                callaza_TlacSVDPHZoznamDokladov.CALLAZA_p_StatSablony = this.callaza_i_clsFDPSVDPH.CALLAZA_p_StatSablony;

                callaza_TlacSVDPHZoznamDokladov.CALLAZA_p_FormNumber = this.callaza_i_iFormNumber;
                callaza_TlacSVDPHZoznamDokladov.CALLAZA_p_CasovaZnacka = this.callaza_i_sCasovaZnacka;
                callaza_TlacSVDPHZoznamDokladov.CALLAZA_p_MenaSablony = this.callaza_i_sMenaSablony;

                callaza_TlacSVDPHZoznamDokladov.CALLAZA_m_TlacZoznamDokladov(this.callaza_i_sDatumOd, this.callaza_i_sDatumDo, this.callaza_i_sTemplateDPHNazovProc, this.CALLAZA_p_TypVystupu, "");
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + exc.Message);
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Same flow as CALLAZA_m_PrintZoznamDokladov with the other printer class. Its button
        /// CALLAZA_BZPD is visible only for local-currency templates.
        /// </summary>
        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacSVDPHZoznamPrepocDokladov callaza_TlacSVDPHZoznamPrepocDokladov = new CALLAZA_TlacSVDPHZoznamPrepocDokladov(this.CALLAZA_p_Bussiness);

                callaza_TlacSVDPHZoznamPrepocDokladov.CALLAZA_p_Template = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;
                callaza_TlacSVDPHZoznamPrepocDokladov.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                callaza_TlacSVDPHZoznamPrepocDokladov.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
                callaza_TlacSVDPHZoznamPrepocDokladov.CALLAZA_p_StatSablony = this.callaza_i_clsFDPSVDPH.CALLAZA_p_StatSablony;

                callaza_TlacSVDPHZoznamPrepocDokladov.CALLAZA_p_FormNumber = this.callaza_i_iFormNumber;
                callaza_TlacSVDPHZoznamPrepocDokladov.CALLAZA_p_CasovaZnacka = this.callaza_i_sCasovaZnacka;
                callaza_TlacSVDPHZoznamPrepocDokladov.CALLAZA_p_MenaSablony = this.callaza_i_sMenaSablony;

                callaza_TlacSVDPHZoznamPrepocDokladov.CALLAZA_m_TlacZoznamPrepocDokladov(this.callaza_i_sDatumOd, this.callaza_i_sDatumDo, this.callaza_i_sTemplateDPHNazovProc, this.CALLAZA_p_TypVystupu, "");
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + exc.Message);
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Asks for confirmation first. MessageBox returns 1 for the first button, the yes text
        /// here, and only then does the check start.
        /// </summary>
        private void CALLAZA_m_OverenieICDPH()
        {
            try
            {
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
                this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", "\r\n");

                if (this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                {
                    // Must run before the thread starts: it assigns callaza_i_sboEPS, which
                    // CALLAZA_m_ProgressMessage writes to, and resets the progress bar.
                    this.CALLAZA_m_InitItems();

                    // The check runs on its own STA thread and this method returns at once.
                    System.Threading.Thread callaza_Thread = new System.Threading.Thread(new System.Threading.ThreadStart(this.CALLAZA_m_ThreadOverenieICDPH));
                    callaza_Thread.SetApartmentState(System.Threading.ApartmentState.STA);
                    callaza_Thread.Start();
                }
            }
            catch (Exception e)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH :: " + e.Message);
            }
        }

        private void CALLAZA_m_ThreadOverenieICDPH()
        {
            // Set before the try so that a close during the run can clear it; every later test of
            // this flag is a stop point.
            this.callaza_i_bThreadOverenieICDPH = true;
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                // Both buttons are disabled so neither another check nor XML output can start
                // during this run. They are enabled again in finally only if no close stopped the
                // run.
                this.CALLAZA_p_Items.Item("CALLAZA_BOIC").CALLAZA_p_SboItem.Enabled = false;
                this.CALLAZA_p_Items.Item("CALLAZA_BXML").CALLAZA_p_SboItem.Enabled = false;

                long callaza_lMaxValue = 0;
                long callaza_lCurrentValue = 0;
                ArrayList callaza_alIcDph = new ArrayList();
                System.Data.DataTable callaza_Data;

                string callaza_sNameMatrix = "CALLAZA_MS2";                
                Item callaza_Item = null;
                string callaza_sIcDph = "";

                bool callaza_bExistChybne = false;
                bool callaza_bExistOk = false;
                ArrayList callaza_alChybne = new ArrayList();
                // The output file name is built from the form name plus "_ICDPH_";
                // CALLAZA_m_SetPath finishes it with the txt extension. The name is shown to the
                // user before anything is written.
                string callaza_sOutputFile = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + this.CALLAZA_p_FormName + "_ICDPH_";
                callaza_sOutputFile = this.CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_sOutputFile, "txt");

                // The matrix rows come back as a DataTable. A null table skips the whole check and
                // leads to the nothing-checked message.
                callaza_Data = this.CALLAZA_p_Matrixes.Item(callaza_sNameMatrix).CALLAZA_m_GetRecords();

                if (callaza_Data != null)
                {
                    if (this.callaza_i_bThreadOverenieICDPH)
                    {
                        // Collects distinct, non-empty IDs that are not yet in the add-on's
                        // CALLAZA_p_PlatneICDPH list, so IDs confirmed by an earlier run are not
                        // sent to the service again.
                        foreach (System.Data.DataRow callaza_DataRow in callaza_Data.Rows)
                        {
                            callaza_sIcDph = callaza_DataRow["Col1"].ToString() + callaza_DataRow["Col2"].ToString();
                            if ((callaza_sIcDph != "") && (!(this.CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_sIcDph))) && (!(callaza_alIcDph.Contains(callaza_sIcDph))))
                                callaza_alIcDph.Add(callaza_sIcDph);

                        }
                    }

                    CALLAZA_VatService callaza_VatService = new CALLAZA.Base.VatService.CALLAZA_VatService();
                    string callaza_sDic = "";
                    string callaza_sIC = "";

                    // The list size is the progress maximum; e.g. 5 new IDs report progress 1/5 up
                    // to 5/5.
                    callaza_lMaxValue = callaza_alIcDph.Count;

                    CALLAZA_m_ProgressMessage(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"));

                    // Attached here and detached in finally with an equal delegate, so repeated
                    // runs do not stack handlers.
                    this.callaza_Inserting += new CALLAZA.LEGVYKAZY.callaza_InsertingEventHandler(this.CALLAZA_m_OnOverenieICDPH);

                    foreach (object objIcDph in callaza_alIcDph)
                    {
                        // Closing the form clears callaza_i_bThreadOverenieICDPH, so this check
                        // lets a close stop the loop between two service calls instead of
                        // finishing the whole list.
                        if (!this.callaza_i_bThreadOverenieICDPH)
                            break;

                        // IDs of two characters or fewer count as wrong without a service call.
                        // Longer ones are split after two characters, e.g. "AB123" into "AB" and
                        // "123", and passed to the VAT service.
                        if (objIcDph.ToString().Length > 2)
                        {
                            callaza_sDic = objIcDph.ToString().Substring(0, 2);
                            callaza_sIC = objIcDph.ToString().Substring(2, objIcDph.ToString().Length - 2);

                            // A confirmed ID goes into the list held by the add-on rather than by
                            // this form. A rejected one goes into callaza_alChybne for the
                            // optional file. The service's message lands in callaza_i_sErrMsg.
                            if (callaza_VatService.m_CheckVatService(callaza_sDic, callaza_sIC, out this.callaza_i_sErrMsg))
                            {
                                this.CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(objIcDph);
                            }
                            else
                            {
                                callaza_alChybne.Add(objIcDph);
                            }
                        }
                        else
                        {
                            callaza_alChybne.Add(objIcDph);
                        }

                        // Progress is reported after each ID, valid or not.
                        callaza_lCurrentValue++;
                        //// spustenie udalosti informujucej o prislusnych zmenach
                        CALLAZA_InsertingEventArgs callaza_EventArgs = new CALLAZA_InsertingEventArgs(callaza_lMaxValue, callaza_lCurrentValue);
                        this.CALLAZA_m_OnInserting(callaza_EventArgs);
                    }

                    // Colouring is skipped when a close has cleared the flag.
                    if (this.callaza_i_bThreadOverenieICDPH)
                    {
                    this.CALLAZA_p_SboForm.Freeze(true);
                    callaza_Item = this.CALLAZA_p_SboForm.Items.Item(callaza_sNameMatrix);
                    Matrix callaza_Matrix = (Matrix)callaza_Item.Specific;

                    callaza_sIcDph = "";

                    int callaza_iRGB = 0;
                    // DataTable rows count from 0 and matrix rows from 1, hence i + 1. Matrix
                    // columns 3 and 4 of each row that has an ID are coloured.
                    for (int i = 0; i < callaza_Data.Rows.Count; i++)
                    {
                        callaza_sIcDph = callaza_Data.Rows[i]["Col1"].ToString() + callaza_Data.Rows[i]["Col2"].ToString();
                        if (callaza_sIcDph != "")
                        {
                            if (!this.callaza_i_bThreadOverenieICDPH)
                                break;

                            // A row is valid when its ID is in the add-on list, which also holds
                            // IDs confirmed in earlier runs.
                            if (this.CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_sIcDph))
                            {
                                callaza_bExistOk = true;
                                // Colours are passed as R | G << 8 | B << 16; black gives 0 and
                                // red (255, 0, 0) gives 255.
                                callaza_iRGB = Color.Black.R | Color.Black.G << 8 | Color.Black.B << 16;
                                callaza_Matrix.CommonSetting.SetCellFontColor(i + 1, 3, callaza_iRGB);
                                callaza_Matrix.CommonSetting.SetCellFontColor(i + 1, 4, callaza_iRGB);
                            }
                            else
                            {
                                callaza_bExistChybne = true;
                                callaza_iRGB = Color.Red.R | Color.Red.G << 8 | Color.Red.B << 16;
                                callaza_Matrix.CommonSetting.SetCellFontColor(i + 1, 3, callaza_iRGB);
                                callaza_Matrix.CommonSetting.SetCellFontColor(i + 1, 4, callaza_iRGB);
                            }
                        }
                    }
                    }
                }

                // If every row with an ID is valid, a success message is shown. If any row is red,
                // saving the list is offered. If there is no ID at all, the nothing-checked
                // message is shown. After a close, none of them is shown.
                if ((!callaza_bExistChybne) && (callaza_bExistOk) && this.callaza_i_bThreadOverenieICDPH)
                {
                    //// Overenie skoncilo bez chyby
                    this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_02"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                }
                else if ((callaza_bExistChybne) && this.callaza_i_bThreadOverenieICDPH)
                {
                    //// Overenie skoncilo, chybny zoznam ICDPH je mozne ulozit do suboru
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");
                    this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    // %par2% shows the file path before the user decides whether the file is
                    // written.
                    this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par2%", callaza_sOutputFile);

                    if (this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                    {
                        //// Zapise zoznam neplatnych do textoveho suboru
                        this.CALLAZA_m_ZapisDoSuboruChybne(callaza_sOutputFile, callaza_alChybne);

                        //// Po ukonceni zapisu otvori textovy subor prislusnym editorom
                        try
                        {
                            // The path is quoted so spaces in it survive. A failure to start
                            // Notepad is ignored, because the file is already written.
                            System.Diagnostics.Process.Start("notepad.exe", string.Concat("\"", callaza_sOutputFile, "\""));
                        }
                        catch 
                        {
                        }
                    }
                }
                else if (this.callaza_i_bThreadOverenieICDPH)
                {
                    // Nebol overeny ziaden zaznam
                    this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_06"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");

                }
            }
            catch (Exception exc)
            {
                // Errors are shown here, since nothing waits on this thread.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH :: " + exc.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // When a close has already cleared the flag, the form and its items are left
                // alone. Otherwise the form is unfrozen, the flag reset and both buttons enabled
                // again.
                if (this.callaza_i_bThreadOverenieICDPH)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.callaza_i_bThreadOverenieICDPH = false;
                    this.CALLAZA_p_Items.Item("CALLAZA_BOIC").CALLAZA_p_SboItem.Enabled = true;
                    this.CALLAZA_p_Items.Item("CALLAZA_BXML").CALLAZA_p_SboItem.Enabled = true;
                }
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);

                this.callaza_Inserting -= new CALLAZA.LEGVYKAZY.callaza_InsertingEventHandler(this.CALLAZA_m_OnOverenieICDPH);
            }
        }

        /// <summary>
        /// Caches the status text item and empties it, restores the progress bar and clears
        /// CALLAZA_EPB before a new check.
        /// </summary>
        private void CALLAZA_m_InitItems()
        {
            try
            {
                this.callaza_i_sboEPS = (EditText)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific;
                this.callaza_i_sboEPS.String = "";

                this.callaza_i_clsProgressBar.CALLAZA_m_Restore();
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EPB", "");
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Runs on the checking thread, because CALLAZA_m_OnInserting calls handlers directly. It
        /// copies the event's maximum and current count into the progress bar and redraws it, and a
        /// full garbage collection follows every update.
        /// </summary>
        private void CALLAZA_m_OnOverenieICDPH(System.Object sender, CALLAZA.LEGVYKAZY.CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            try
            {
                this.callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
                this.callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
                this.callaza_i_clsProgressBar.CALLAZA_m_Refresh();
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                sender = null;
                System.GC.Collect();
            }
        }

        private void CALLAZA_m_ProgressMessage(string callaza_a_sMessage)
        {
            // Needs callaza_i_sboEPS as set by CALLAZA_m_InitItems.
            this.callaza_i_sboEPS.String = callaza_a_sMessage;
        }

        /// <summary>
        /// Writes one ID per line with StreamWriter's default UTF-8 encoding, replacing any
        /// existing file; an empty list gives an empty file. The writer is closed in finally even
        /// when a write fails.
        /// </summary>
        private void CALLAZA_m_ZapisDoSuboruChybne(string callaza_a_sOutputFile, System.Collections.ArrayList callaza_a_alChybne)
        {
            StreamWriter srOutputStream = null;
            string sRecord = "";

            try
            {
                srOutputStream = new StreamWriter(callaza_a_sOutputFile);
                for (int i = 0; i < callaza_a_alChybne.Count; i++)
                {
                    sRecord = callaza_a_alChybne[i].ToString();
                    //// Write record.
                    srOutputStream.WriteLine(sRecord);
                }
            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_m_ZapisDoSuboruChybne :: " + exc.Message);
            }
            finally
            {
                if (srOutputStream != null)
                {
                    srOutputStream.Close();
                }
            }
        }

        /// <summary>
        /// Does nothing when no handler is attached; otherwise handlers run on the calling thread
        /// with this form as sender.
        /// </summary>
        private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            if (this.callaza_Inserting != null)
                this.callaza_Inserting(this, callaza_EventArgs);
        }
		#endregion "Callaza_Procedures"
    }
}
