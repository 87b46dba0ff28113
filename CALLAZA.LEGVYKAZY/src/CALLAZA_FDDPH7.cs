/*
 * Drives a VAT return form that is opened from a CALLAZA_FDPDPH parent. On load it copies the
 * parent's dates, template name and first result row into the form items, snapshots every
 * "CALLAZA_EK" value and loads a formula table through a stored procedure. When the user edits a
 * "CALLAZA_EK" item, CALLAZA_m_PrepocetHodnot spreads the change in waves. Each formula row whose
 * ItemIN changed gets its tokens replaced, is run through CALLAZA_m_GetDataTable, and writes
 * OutValue and possibly a sign into its ItemOUT, which feeds the next wave. The snapshot is then
 * rebuilt so the next edit treats these values as "old", while buttons print FDF reports and
 * document lists or open a row-detail form.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;

using SAPbouiCOM;
using CALLAZA.Base.Form;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Dates and the conversion flag are copied from the parent once in CALLAZA_m_LoadForm, while
    /// the period values are read from the parent on every access.
    /// </summary>
    public class CALLAZA_FDDPH7 : CALLAZA.Base.Form.CALLAZA_Form
    {
        #region Class variables
        /// <summary>
        /// Snapshot of every "CALLAZA_EK" item's value as it was before the current edit. Formulas
        /// read it through the "old" tokens, and it is rebuilt after each recalculation.
        /// </summary>
        DataTable callaza_i_dtValuesItemsOld;
        /// <summary>
        /// Becomes true only after the formula stored procedure returns without error. While it is
        /// false, CALLAZA_m_PrepocetHodnot loads the table again before it recalculates.
        /// </summary>
        bool callaza_i_bValuesPtab = false;
        /// <summary>
        /// Formula rows from the stored procedure, using the columns ItemIN, ItemOUT, Vzorec,
        /// IDRiadku and Subst1 to Subst5. Each row maps one changed input item to one output item.
        /// Rows with an empty ItemIN run in a single final pass after the other waves settle.
        /// </summary>
        DataTable callaza_i_dtValuesPtab;
        /// <summary>
        /// Set only when the parent object is a CALLAZA_FDPDPH.
        /// </summary>
        CALLAZA_FDPDPH callaza_i_clsFDPDPH = null;
        CALLAZA_AddOn callaza_i_clsAddOn = null;
        /// <summary>
        /// The template and report directories are taken from the add-on on load and passed to the
        /// FDF report generator.
        /// </summary>
        string callaza_i_TemplateDphDir = "";
        string callaza_i_OutputFdfDir = "";
        /// <summary>
        /// The period bounds are copied from the parent on load and stay empty without a parent.
        /// Both document-list reports receive them.
        /// </summary>
        string callaza_i_sDatumOd = "";
        string callaza_i_sDatumDo = "";
        /// <summary>
        /// Holds the two-character row number of the last pressed "CALLAZA_BK" button.
        /// </summary>
        string callaza_i_sRiadok = "";
        /// <summary>
        /// Set to "Y" or "N" from the parent's conversion flag at load, and empty before that or
        /// without a parent. The plain document-list report receives it.
        /// </summary>
        string callaza_i_sPrepocetCM = "";
        #endregion

        #region Class constructor
        /// <summary>
        /// Keeps the add-on, which backs CALLAZA_p_AddOn and CALLAZA_p_Bussiness, and then resolves
        /// the typed parent.
        /// </summary>
        public CALLAZA_FDDPH7(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            CALLAZA_m_SettingParentForms();
        }

        #region Class methods
        private void CALLAZA_m_SettingParentForms()
        {
            if (this.CALLAZA_p_ParentObject != null)
            {
                // The parent is matched by full type name. Any other parent leaves
                // callaza_i_clsFDPDPH null, and the period, date and template members that read it
                // would then throw.
                switch (this.CALLAZA_p_ParentObject.GetType().FullName.ToString())
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH": callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)this.CALLAZA_p_ParentObject; break;
                }
            }
        }
        #endregion
        #endregion

        #region Class properties
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return this.callaza_i_clsAddOn; }
        }

        /// <summary>
        /// The business layer runs the formula stored procedure and the formula queries, and the
        /// report classes are built on it.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
        {
            get { return this.callaza_i_clsFDPDPH; }
        }

        public string CALLAZA_p_DatumOd
        {
            get { return this.callaza_i_sDatumOd; }
        }

        public string CALLAZA_p_DatumDo
        {
            get { return this.callaza_i_sDatumDo; }
        }

        public string CALLAZA_p_Riadok
        {
            get { return this.callaza_i_sRiadok; }
        }

        public string CALLAZA_p_PrepocetCM
        {
            get { return this.callaza_i_sPrepocetCM; }
        }

        public string CALLAZA_p_ZdanObdobie
        {
            get
            { return CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie; }
        }

        public string CALLAZA_p_Mesiac
        {
            get
            { return CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Mesiac; }
        }

        public string CALLAZA_p_Kvartal
        {
            get
            { return CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Kvartal; }
        }

        public string CALLAZA_p_Rok
        {
            get
            { return CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Rok; }
        }
        #endregion

        #region Event methods
        /// <summary>
        /// Form values and formulas are loaded before the base load handler runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// This is the before-action handler for presses. It switches panes, and for "CALLAZA_BK"
        /// buttons it records the row before opening the row-detail form. The base handler runs in
        /// finally, so BubbleEvent is assigned even after an exception has been shown.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH1": this.CALLAZA_p_SboForm.PaneLevel = 1; break;
                    case "CALLAZA_FDPH2": this.CALLAZA_p_SboForm.PaneLevel = 2; break;
                }

                // The two characters after the ten-character prefix are taken as the row number.
                // The row-detail form reads that row number through CALLAZA_p_Riadok.
                if (pVal.ItemUID.Length >= 10)
                {
                    if (pVal.ItemUID.Substring(0, 10) == "CALLAZA_BK")
                    {
                        // For example, "CALLAZA_BK07" gives "07". The row is stored before
                        // CALLAZA_m_CreateForm so that the new form, which receives this form as
                        // its parent, can read it.
                        this.callaza_i_sRiadok = pVal.ItemUID.Substring(10, 2);
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this);
                    }
                    else
                    {
                        // Any other UID of ten or more characters, such as "CALLAZA_FDPH1", clears
                        // the row. Shorter UIDs leave it unchanged.
                        this.callaza_i_sRiadok = "";
                    }
                }
            }
            catch (System.Exception clsEx)
            {
                // Errors from switching panes or opening the row-detail form are shown to the user
                // and are not rethrown.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsEx.Message, 1, "", "", "");
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// This after-action handler runs the print action of the pressed button and then the base
        /// handler.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BNH": CALLAZA_m_PrintDPH(); break;
                case "CALLAZA_BZD": CALLAZA_m_PrintZoznamDokladov(); break;
                case "CALLAZA_BZPD": CALLAZA_m_PrintZoznamPrepocDokladov(); break;
                // The confirmation fields are filled first, so they already hold their values when
                // the report generator receives this form.
                case "CALLAZA_BNHP": CALLAZA_m_NastaveniePrePotvrdenie(); CALLAZA_m_PrintPotvrdenie(); break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

            // Only edited "CALLAZA_EK" items start a recalculation. Validation without a change
            // only marks the item as changed.
            if (pVal.ItemUID.IndexOf("CALLAZA_EK", 0) > -1 && pVal.ItemChanged)
            {
                // A UID ending in "Z" is a sign item, which accepts only "+" or "-". Any other
                // entry is restored from the snapshot, where -1 means "-" and any other value
                // means "+". For example, typing "x" over a sign stored as -1 puts back "-". No
                // recalculation runs in that case, and ValueChanged is reset.
                if (pVal.ItemUID.IndexOf("Z", pVal.ItemUID.Length - 1, 1) > -1
                    && !this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("+")
                    && !this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("-"))
                {
                    this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted = (callaza_i_dtValuesItemsOld.Select("ItemUID='" + pVal.ItemUID + "'")[0]["Value"].ToString() == "-1" ? "-" : "+");
                    this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = false;
                }
                else
                {
                    // Numeric items and valid sign entries start the wave recalculation from this
                    // item.
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region Class metods
        /// <summary>
        /// Reads the parent's state into the form, then builds the snapshot and loads the formula
        /// table. Any exception is rethrown to the caller.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icons are switched off for this form.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (CALLAZA_p_ParentFormFDPDPH != null)
                {
                    // When the parent's rounding flag is off, the return cannot be printed. When
                    // the conversion flag is off, the converted-documents list cannot be printed.
                    if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie)
                    {
                        CALLAZA_p_Items["CALLAZA_BNH"].CALLAZA_p_SboItem.Enabled = false;
                    }

                    if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM)
                    {
                        CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Enabled = false;
                        callaza_i_sPrepocetCM = "N";
                    }
                    else
                    {
                        callaza_i_sPrepocetCM = "Y";
                    }

                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;

                    // "CALLAZA_ESAB" receives the parent's template name, and both FDF print
                    // methods read it back from this item.
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;

                    // Only the first result row is used. Each column whose name matches an item
                    // UID is copied into that item as converted text, and all other columns are
                    // ignored.
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
                    {
                        DataRow callaza_l_drRowData = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];

                        foreach (DataColumn dcColumn in callaza_l_drRowData.Table.Columns)
                        {
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(dcColumn.ColumnName))
                            {
                                CALLAZA_p_Items[dcColumn.ColumnName].CALLAZA_p_ValueConverted = callaza_l_drRowData[dcColumn.ColumnName].ToString();
                            }
                        }
                    }
                }

                // The snapshot must exist before CALLAZA_m_NacitanieHodnot fills it, and before
                // any validate event reads it.
                callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
                // Both columns are strings, so the sign values -1 and 1 written by
                // CALLAZA_m_NacitanieHodnot are stored as the text "-1" and "1".
                callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(string));
                callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(string));

                CALLAZA_m_NacitanieHodnot();

                // The formula table is loaded once per form. If loading fails, the user sees the
                // error text, and CALLAZA_m_PrepocetHodnot tries again.
                if (!callaza_i_bValuesPtab)
                {
                    CALLAZA_m_GetValuesPtab(CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH);
                }
            }
            catch (System.Exception clsEx)
            {
                throw clsEx;
            }
        }

        /// <summary>
        /// Runs "sp_" + namespace prefix + add-on code + "_DPH_Ptab" with the template as its only
        /// parameter. On success the result becomes the formula table and the loaded flag is set.
        /// On error the description is shown and both are left as they were, so a later
        /// recalculation calls this method again.
        /// </summary>
        private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
        {
            try
            {
                ArrayList callaza_l_arParams = new ArrayList();

                callaza_l_arParams.Add(callaza_a_sTemplateDPH);

                CALLAZA.Base.StoredProcs.CALLAZA_ResultSP callaza_l_rspResult = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab", callaza_l_arParams, false);

                if (!callaza_l_rspResult.CALLAZA_p_IsError)
                {
                    callaza_i_dtValuesPtab = callaza_l_rspResult.CALLAZA_p_ResultTable;

                    callaza_i_bValuesPtab = true;
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rspResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (System.Exception clsEx)
            {
                throw clsEx;
            }
        }

        /// <summary>
        /// Generates the VAT return as FDF from the template named in "CALLAZA_ESAB" and passes
        /// this form to the generator. A status bar notice is shown during the run and cleared in
        /// finally, even when the generator throws.
        /// </summary>
        private void CALLAZA_m_PrintDPH()
        {
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy clsCReports = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

                clsCReports.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf,
                                        this,
                                        this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value,
                                        callaza_i_TemplateDphDir,
                                        callaza_i_OutputFdfDir);
            }
            catch (System.Exception callaza_a_clsEx)
            {
                throw callaza_a_clsEx;
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Prints the document list for the copied period, using the parent's template, the
        /// conversion flag and the parent's period, month, quarter and year values.
        /// </summary>
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacDPHZoznamDokladov clsReport = new CALLAZA_TlacDPHZoznamDokladov(this.CALLAZA_p_Bussiness);

                clsReport.CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH, callaza_i_sPrepocetCM, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok);
            }
            catch (System.Exception callaza_a_clsEx)
            {
                throw callaza_a_clsEx;
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Works like CALLAZA_m_PrintZoznamDokladov but prints the list of converted documents, and
        /// it does not pass the conversion flag.
        /// </summary>
        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacDPHZoznamPrepocDokladov clsReport = new CALLAZA_TlacDPHZoznamPrepocDokladov(this.CALLAZA_p_Bussiness);

                clsReport.CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok);
            }
            catch (System.Exception callaza_a_clsEx)
            {
                throw callaza_a_clsEx;
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Works like CALLAZA_m_PrintDPH, but uses the template name from "CALLAZA_ESAB" followed
        /// by "_Potvrdenie".
        /// </summary>
        private void CALLAZA_m_PrintPotvrdenie()
        {
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy clsCReports = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

                clsCReports.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf,
                                        this,
                                        this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_Potvrdenie",
                                        callaza_i_TemplateDphDir,
                                        callaza_i_OutputFdfDir);
            }
            catch (System.Exception callaza_a_clsEx)
            {
                throw callaza_a_clsEx;
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Fills the derived confirmation fields from the entered ones, and must run before
        /// CALLAZA_m_PrintPotvrdenie.
        /// </summary>
        private void CALLAZA_m_NastaveniePrePotvrdenie()
        {
            try
            {
                this.CALLAZA_p_Items["CALLAZA_EULC"].CALLAZA_p_Value = string.Empty;
                // The values of "CALLAZA_EUL" and "CALLAZA_ECUL" are joined with one space, even
                // when either of them is empty.
                this.CALLAZA_p_Items["CALLAZA_EULC"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + this.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;

                this.CALLAZA_p_Items["CALLAZA_EZOB"].CALLAZA_p_Value = string.Empty;
                // When "CALLAZA_EZOM" is filled, "CALLAZA_EZOB" becomes that value plus "/" plus
                // "CALLAZA_EZOR". Otherwise it becomes a Roman numeral chosen by "CALLAZA_EZOS";
                // for example, "2" gives "II/" followed by "CALLAZA_EZOR". An "CALLAZA_EZOS" value
                // outside "1" to "4" leaves "CALLAZA_EZOB" empty.
                string callaza_l_sRok = "/" + this.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;
                if (!this.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value.Equals(string.Empty))
                {
                    this.CALLAZA_p_Items["CALLAZA_EZOB"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value + callaza_l_sRok;
                }
                else
                {
                    switch (this.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value)
                    {
                        case "1": this.CALLAZA_p_Items["CALLAZA_EZOB"].CALLAZA_p_Value = "I" + callaza_l_sRok; break;
                        case "2": this.CALLAZA_p_Items["CALLAZA_EZOB"].CALLAZA_p_Value = "II" + callaza_l_sRok; break;
                        case "3": this.CALLAZA_p_Items["CALLAZA_EZOB"].CALLAZA_p_Value = "III" + callaza_l_sRok; break;
                        case "4": this.CALLAZA_p_Items["CALLAZA_EZOB"].CALLAZA_p_Value = "IV" + callaza_l_sRok; break;
                    }
                }

                this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = string.Empty;
                // "CALLAZA_EICO" takes "CALLAZA_EIC" when it is filled, and otherwise
                // "CALLAZA_ERC".
                if (!this.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value.Equals(string.Empty))
                {
                    this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                }
                else
                {
                    this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_ERC"].CALLAZA_p_Value;
                }
            }
            catch (System.Exception callaza_a_clsEx)
            {
                throw callaza_a_clsEx;
            }
        }

        /// <summary>
        /// Rebuilds the snapshot from every item whose UID contains "CALLAZA_EK" anywhere, with one
        /// row per item. The recalculation reads rows by UID with [0], so an ItemIN or ItemOUT that
        /// is missing here throws. It runs on load and at the end of every recalculation.
        /// </summary>
        private void CALLAZA_m_NacitanieHodnot()
        {
            try
            {
                callaza_i_dtValuesItemsOld.Clear();

                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                foreach (CALLAZA.Base.Form.CALLAZA_Item callaza_l_itItem in this.CALLAZA_p_Items)
                {
                    if (callaza_l_itItem.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_EK") > -1)
                    {
                        DataRow callaza_l_drValueItemOld = callaza_i_dtValuesItemsOld.NewRow();

                        callaza_l_drValueItemOld["ItemUID"] = callaza_l_itItem.CALLAZA_p_SboItem.UniqueID;

                        if (callaza_l_itItem.CALLAZA_p_SboItem.UniqueID.EndsWith("Z"))
                        {
                            // A sign of "-" is stored as -1, and anything else, including an empty
                            // value, is stored as 1.
                            callaza_l_drValueItemOld["Value"] = (callaza_l_itItem.CALLAZA_p_ValueConverted == "-" ? -1 : 1);
                        }
                        else
                        {
                            callaza_l_drValueItemOld["Value"] = callaza_l_itItem.CALLAZA_p_ValueConverted;
                        }

                        callaza_i_dtValuesItemsOld.Rows.Add(callaza_l_drValueItemOld);
                    }
                }
            }
            catch (System.Exception callaza_a_clsEx)
            {
                throw callaza_a_clsEx;
            }
        }

        /// <summary>
        /// Returns the text unchanged after checking that it is null, empty, "+", "-" or a number
        /// in invariant format such as "1234.5". Any other text, including "1,234", makes
        /// Double.Parse throw, so it never reaches a formula.
        /// </summary>
        private static string CALLAZA_m_HodnotaVzorca(string callaza_a_sValue)
        {
            if (string.IsNullOrEmpty(callaza_a_sValue) || callaza_a_sValue.Equals("+") || callaza_a_sValue.Equals("-"))
            {
                return callaza_a_sValue;
            }

            Double.Parse(callaza_a_sValue, NumberStyles.Float, CultureInfo.InvariantCulture);
            return callaza_a_sValue;
        }

        /// <summary>
        /// Recalculates the items that depend on the edited item, following the formula table in
        /// breadth-first waves. The form is unfrozen in the catch block, and the exception is then
        /// rethrown.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            ArrayList callaza_l_arItemListIN = new ArrayList();
            ArrayList callaza_l_arItemListOUT = new ArrayList();
            string callaza_l_sItemUIDOUT = "";

            string callaza_l_sVzorec = string.Empty;
            string callaza_l_sOldValueOut = string.Empty;
            string callaza_l_sOldValueIn = string.Empty;
            string callaza_l_sOldZnamienkoINZ = string.Empty;
            string callaza_l_sOldValueOutZ = string.Empty;
            double callaza_l_dOutValue;
            bool callaza_l_bTarget = false;
            bool callaza_l_bFrozen = false;

            try
            {
                if (!callaza_i_bValuesPtab)
                {
                    CALLAZA_m_GetValuesPtab(CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH);
                }

                // A missing or empty formula table skips the recalculation, but the snapshot is
                // still rebuilt.
                if (callaza_i_dtValuesPtab != null && callaza_i_dtValuesPtab.Rows.Count > 0)
                {
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    // The form stays frozen while items are rewritten, and callaza_l_bFrozen tells
                    // the catch block whether to unfreeze it.
                    this.CALLAZA_p_SboForm.Freeze(true);
                    callaza_l_bFrozen = true;

                    callaza_l_arItemListIN.Add(callaza_a_sItemUID);

                    // Each pass handles one wave of changed items. The loop stops when a wave
                    // yields no changes and no ItemIN='' rows exist, or after the pass that ran
                    // those rows.
                    while (callaza_l_arItemListIN.Count > 0 && callaza_l_bTarget == false)
                    {
                        callaza_l_arItemListOUT.Clear();

                        foreach (object callaza_l_clsItemIN in callaza_l_arItemListIN)
                        {
                            // An empty entry means this pass runs the rows that have no input.
                            // Their outputs are still written, but the loop ends after this pass,
                            // so their changes start no further wave.
                            if (callaza_l_clsItemIN.ToString().Equals(string.Empty))
                            {
                                callaza_l_bTarget = true;
                            }

                            // The rows for this input are processed in IDRiadku order, and rows
                            // with an empty Vzorec are skipped.
                            foreach (DataRow callaza_l_drRow in callaza_i_dtValuesPtab.Select("ItemIN='" + callaza_l_clsItemIN.ToString() + "'", "IDRiadku"))
                            {
                                callaza_l_sItemUIDOUT = callaza_l_drRow["ItemOUT"].ToString();

                                if (!(callaza_l_drRow["Vzorec"].ToString().Equals(string.Empty)))
                                {
                                    callaza_l_sOldValueIn = string.Empty;
                                    callaza_l_sOldZnamienkoINZ = string.Empty;
                                    callaza_l_sOldValueOutZ = string.Empty;
                                    if (!callaza_l_clsItemIN.ToString().Equals(string.Empty))
                                    {
                                        callaza_l_sOldValueIn = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_clsItemIN.ToString() + "'")[0]["Value"].ToString();
                                    }
                                    callaza_l_sOldValueOut = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_sItemUIDOUT + "'")[0]["Value"].ToString();

                                    callaza_l_sVzorec = callaza_l_drRow["Vzorec"].ToString();

                                    // On the ItemIN='' pass the input tokens are left in the
                                    // formula exactly as written.
                                    if (!callaza_l_clsItemIN.ToString().Equals(string.Empty))
                                    {
                                        // Tokens are replaced longest first: "ItemINZold" before
                                        // "ItemINZ", "ItemINold" before "ItemIN", and "ItemOUTold"
                                        // before "ItemOUT". Otherwise the shorter token would
                                        // match the start of the longer one. Old signs come from
                                        // the snapshot as -1 or 1, and current signs come from the
                                        // item as "+" or "-".
                                        if (callaza_l_sVzorec.IndexOf("ItemINZold") > -1)
                                        {
                                            // The sign item of an input is the input UID with "Z"
                                            // appended, unless the UID already ends with a "Z".
                                            callaza_l_sOldZnamienkoINZ = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_clsItemIN.ToString() + (callaza_l_clsItemIN.ToString().EndsWith("Z") == false ? "Z" : "") + "'")[0]["Value"].ToString();
                                            callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINZold", CALLAZA_m_HodnotaVzorca(callaza_l_sOldZnamienkoINZ));
                                        }

                                        callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINold", CALLAZA_m_HodnotaVzorca(callaza_l_sOldValueIn));

                                        if (callaza_l_sVzorec.IndexOf("ItemINZ") > -1)
                                        {
                                            callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINZ", CALLAZA_m_HodnotaVzorca(this.CALLAZA_p_Items[callaza_l_clsItemIN.ToString() + (callaza_l_clsItemIN.ToString().EndsWith("Z") == false ? "Z" : "")].CALLAZA_p_ValueConverted));
                                        }
                                        callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemIN", CALLAZA_m_HodnotaVzorca(this.CALLAZA_p_Items[callaza_l_clsItemIN.ToString()].CALLAZA_p_ValueConverted));
                                    }

                                    // For example, "ItemOUTold + ItemIN - ItemINold", with the
                                    // input now 150, its snapshot value 100 and the output's
                                    // snapshot value 20, becomes "20 + 150 - 100".
                                    callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemOUTold", CALLAZA_m_HodnotaVzorca(callaza_l_sOldValueOut));
                                    callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemOUT", CALLAZA_m_HodnotaVzorca(this.CALLAZA_p_Items[callaza_l_sItemUIDOUT].CALLAZA_p_ValueConverted));

                                    // Up to five extra items are named in Subst1 to Subst5. A UID
                                    // followed by "Z" is replaced by that sign item's value plus
                                    // "1", so "-" becomes "-1" and "+" becomes "+1". This
                                    // replacement is done before the plain UID, because the UID is
                                    // the start of UID+"Z".
                                    for (int callaza_l_iI = 1; callaza_l_iI <= 5; callaza_l_iI++)
                                    {
                                        if (!callaza_l_drRow["Subst" + callaza_l_iI.ToString()].ToString().Equals(string.Empty))
                                        {
                                            if (callaza_l_sVzorec.IndexOf(callaza_l_drRow["Subst" + callaza_l_iI.ToString()].ToString() + "Z") > -1)
                                            {
                                                callaza_l_sVzorec = callaza_l_sVzorec.Replace(callaza_l_drRow["Subst" + callaza_l_iI.ToString()].ToString() + "Z", CALLAZA_m_HodnotaVzorca(this.CALLAZA_p_Items[callaza_l_drRow["Subst" + callaza_l_iI.ToString()].ToString() + "Z"].CALLAZA_p_ValueConverted) + "1");
                                            }

                                            callaza_l_sVzorec = callaza_l_sVzorec.Replace(callaza_l_drRow["Subst" + callaza_l_iI.ToString()].ToString(), CALLAZA_m_HodnotaVzorca(this.CALLAZA_p_Items[callaza_l_drRow["Subst" + callaza_l_iI.ToString()].ToString()].CALLAZA_p_ValueConverted));
                                        }
                                    }

                                    // The finished formula text is run through
                                    // CALLAZA_m_GetDataTable, and the OutValue, Message and
                                    // Znamienko columns are read from the first row.
                                    DataTable callaza_l_dtData = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sVzorec);

                                    // The output item's current value must parse as a number. It
                                    // is read before being overwritten, so that a change can be
                                    // detected.
                                    double callaza_l_dOldValueOut = Double.Parse(this.CALLAZA_p_Items[callaza_l_sItemUIDOUT].CALLAZA_p_ValueConverted);
                                    // If no result row comes back, the old value is kept, so
                                    // nothing is written or passed on.
                                    callaza_l_dOutValue = callaza_l_dtData.Rows.Count > 0 ? Double.Parse(callaza_l_dtData.Rows[0]["OutValue"].ToString()) : callaza_l_dOldValueOut;
                                    callaza_l_sOldValueOutZ = string.Empty;

                                    if (callaza_l_dtData.Rows.Count > 0)
                                    {
                                        // A non-empty Message is shown to the user, but the result
                                        // is still applied.
                                        if (!callaza_l_dtData.Rows[0]["Message"].ToString().Equals(string.Empty))
                                        {
                                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_dtData.Rows[0]["Message"].ToString(), 1, "", "", "");
                                        }

                                        this.CALLAZA_p_Items[callaza_l_sItemUIDOUT].CALLAZA_p_ValueConverted = callaza_l_dtData.Rows[0]["OutValue"].ToString();
                                        if (!callaza_l_dtData.Rows[0]["Znamienko"].ToString().Equals(string.Empty))
                                        {
                                            // The previous sign is kept so the code can tell
                                            // whether the sign item changed.
                                            callaza_l_sOldValueOutZ = this.CALLAZA_p_Items[callaza_l_sItemUIDOUT + "Z"].CALLAZA_p_ValueConverted;
                                            this.CALLAZA_p_Items[callaza_l_sItemUIDOUT + "Z"].CALLAZA_p_ValueConverted = callaza_l_dtData.Rows[0]["Znamienko"].ToString();
                                        }
                                    }


                                    // A changed number puts the output item into the next wave. If
                                    // only its sign changed, the sign item goes in instead, and
                                    // its own formula rows then use it as ItemIN. For example, an
                                    // old value of 100 and an OutValue of "100.0" compare equal,
                                    // so only a sign change would be passed on.
                                    if (!(callaza_l_dOldValueOut == callaza_l_dOutValue))
                                    {
                                        callaza_l_arItemListOUT.Add(callaza_l_sItemUIDOUT);
                                    }
                                    else if (callaza_l_dtData.Rows.Count > 0 && !callaza_l_dtData.Rows[0]["Znamienko"].ToString().Equals(string.Empty) && callaza_l_sOldValueOutZ != this.CALLAZA_p_Items[callaza_l_sItemUIDOUT + "Z"].CALLAZA_p_ValueConverted)
                                    {
                                        callaza_l_arItemListOUT.Add(callaza_l_sItemUIDOUT + "Z");
                                    }
                                }
                            }
                        }

                        callaza_l_arItemListIN.Clear();
                        // The next wave is a copy of this wave's outputs, and duplicates are kept,
                        // so an output that changed twice in one wave is processed twice.
                        callaza_l_arItemListIN = (ArrayList)callaza_l_arItemListOUT.Clone();

                        // Once the waves settle, the ItemIN='' rows get one final pass if the
                        // table has any.
                        if (callaza_l_arItemListIN.Count == 0 && callaza_l_bTarget == false && callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0)
                        {
                            callaza_l_arItemListIN.Add("");
                        }


                    }

                    // The form is unfrozen and refreshed so the rewritten values become visible.
                    this.CALLAZA_p_SboForm.Freeze(false);
                    callaza_l_bFrozen = false;
                    this.CALLAZA_p_SboForm.Update();
                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);

                }

                // The snapshot is rebuilt after every recalculation, even without a formula table,
                // so the next edit compares against the values as they are now.
                CALLAZA_m_NacitanieHodnot();

            }
            catch (System.Exception callaza_a_clsEx)
            {
                // The form is unfrozen only if this method froze it.
                if (callaza_l_bFrozen) { this.CALLAZA_p_SboForm.Freeze(false); }
                throw callaza_a_clsEx;
            }
        }
        #endregion
    }
}
