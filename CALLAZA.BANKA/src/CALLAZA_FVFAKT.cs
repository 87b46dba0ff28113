/*
 * Lets the user filter documents into a matrix, tick rows and hand the ticked rows back to the
 * calling CALLAZA_FDFAKT form as a DataTable. The constructor loads four SQL templates from the
 * form's XML source. CALLAZA_m_LoadForm sets up the customer filter as combo boxes when the
 * U_WELRILIO_FPM setting has a value, and as Choose From List edits when it is empty.
 * CALLAZA_m_FillMatrix puts the header filters into the template's placeholders and fills the
 * matrix, and ticking rows keeps a running total in CALLAZA_ESUM. CALLAZA_BNEXT writes the ticked
 * rows into the parent's DocList, sets its FVFAKTSelected flag and closes; the close handler
 * clears DocList when that flag is not set.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using SAPbouiCOM;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.Form;
using CALLAZA.Base;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_FVFAKT : CALLAZA_Form
    {
        // Fields of the form (the state its constructor and event handlers keep).
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Parent form whose DocList, FVFAKTSelected and FVFAKTActivated this form writes; it stays
        /// null unless the parent is a CALLAZA_FDFAKT.
        /// </summary>
        private CALLAZA_FDFAKT callaza_i_clsFDFAKT;
        /// <summary>
        /// Wrapper of the form's first matrix, assigned in CALLAZA_m_LoadForm; the link, click,
        /// button and marked-record code all read it, so they depend on the load having succeeded.
        /// </summary>
        private CALLAZA_Matrix callaza_i_clsMatrix;
        /// <summary>
        /// Choose From Lists on the customer edits; they are created only when the U_WELRILIO_FPM
        /// setting is empty.
        /// </summary>
        private SAPbouiCOM.ChooseFromList callaza_i_sboCFL_ODB1, callaza_i_sboCFL_ODB2;
        private Matrix callaza_i_sboMatrix;
        /// <summary>
        /// callaza_i_sFPM holds the U_WELRILIO_FPM setting read at load, and an empty value means
        /// the CFL mode is active; the four select strings are SQL templates that carry
        /// callaza_parameterN placeholders.
        /// </summary>
        private string callaza_i_sFPM, callaza_i_sSelectFPM, callaza_i_sSelectMatrixFilt, callaza_i_sSelectMatrixFiltFOZD, callaza_i_sSelectOCRG;

        public CALLAZA_FVFAKT(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) :
             base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Every text field starts as an empty string, so the comparisons with "" in
            // CALLAZA_m_LoadForm and CALLAZA_m_FillMatrix never see null before the load has run.
            callaza_i_sFormName = "CALLAZA_FVFAKT";
            callaza_i_sErrMsg = String.Empty;
            callaza_i_sFPM = "";
            callaza_i_sSelectMatrixFilt = "";
            callaza_i_sSelectMatrixFiltFOZD = "";
            callaza_i_sSelectFPM = "";
            callaza_i_sSelectOCRG = "";

            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The link back to the calling form is set only when the parent is a CALLAZA_FDFAKT.
            // Otherwise callaza_i_clsFDFAKT stays unset, and LoadForm and close then fail inside
            // their try blocks.
            if ((callaza_a_ParentObject != null) && (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_FDFAKT")) {
                this.callaza_i_clsFDFAKT = (CALLAZA_FDFAKT)CALLAZA_p_ParentObject;
            }

            // Query 1 is the default matrix select and query 2 the one used when U_WELRILIO_FOZD
            // is "Y"; query 91 fills the customer combos and query 92 the group combo. They are
            // read once, and later code works on Replace copies, so the templates keep their
            // placeholders for every new fill.
            callaza_i_sSelectMatrixFilt = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectMatrixFiltFOZD = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectFPM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 91);
            callaza_i_sSelectOCRG = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 92);
        }

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                // Read through the add-on on every access, so it reflects whatever business object
                // the add-on holds at that moment.
                return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }


        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form's own setup runs first and the base load handling runs after it.
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try {
                if (pVal.ItemChanged) {
                    // Matrix items (CALLAZA_M...) are not flagged as changed, only header fields.
                    if (!pVal.ItemUID.StartsWith("CALLAZA_M")) {
                        this.CALLAZA_p_Items.get_Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;
                    }
                }

                // A combo choice is copied into the data source of the matching edit, so
                // CALLAZA_CODB1 feeds CALLAZA_EODB1; CALLAZA_m_FillMatrix reads only the EODB
                // edits, and this is how it sees the customer in combo mode.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_CODB1":
                    case "CALLAZA_CODB2":
                        string sValue = this.CALLAZA_p_Items.get_Item(pVal.ItemUID).CALLAZA_p_SboUserDataSource.ValueEx;
                        this.CALLAZA_p_Items.get_Item(pVal.ItemUID.Replace("CALLAZA_C", "CALLAZA_E")).CALLAZA_p_SboUserDataSource.ValueEx = sValue;
                        break;

                    default:
						break;
                }
            }
			catch {}

			// The base handler runs even after a swallowed error, so BubbleEvent is always set by
			// the base class.
			base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try {
                IChooseFromListEvent oCFL = (IChooseFromListEvent)pVal;
                string sCFL_ID = oCFL.ChooseFromListUID;
                ChooseFromList oCFL1 = CALLAZA_p_SboForm.ChooseFromLists.Item(sCFL_ID);
                SAPbouiCOM.DataTable oDataTable = oCFL.SelectedObjects;

                // When there is no selected-objects table, the data source is left unchanged.
                if (oDataTable != null)
                {
                    try {
                        // sCFL_E is computed but not used. The chosen CardCode goes into the user
                        // data source named by swapping the CFL prefix, so CALLAZA_CFL_ODB1 maps
                        // to S_CALLAZA_ODB1.
                        string sCFL_E = oCFL1.UniqueID.Replace("_CFL_", "_E");
                        string sCFL_S = oCFL1.UniqueID.Replace("CALLAZA_CFL_", "S_CALLAZA_");
                        // Only the first selected row's CardCode is taken, even if the list
                        // returned several.
                        string sValue = oDataTable.GetValue("CardCode", 0).ToString();
                        this.CALLAZA_p_SboForm.DataSources.UserDataSources.Item(sCFL_S).ValueEx = sValue;
                    }
                    catch (Exception ex)
                    {
                        String errorMessage = ex.Message;
                    }
                }
            }
			catch {}

			base.CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try {
                // Only the Col3 link on a data row reacts, because row 0 is the column title.
                if ((pVal.ItemUID == "CALLAZA_MDOC") && (pVal.Row > 0) && (pVal.ColUID == "Col3"))
                {
                    string sObject = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("Col4U", pVal.Row);
                    string sValue = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("Col3U", pVal.Row);
                    BoLinkedObject iObjectType;
                    // The object type comes from Col4U. For example, "14" opens a credit memo and
                    // "165" a correction invoice, while any other value, empty included, opens an
                    // invoice.
                    switch (sObject)
                    {
                        case "14":
                            iObjectType = BoLinkedObject.lf_InvoiceCreditMemo; 
                            break;

                        case "165":
                            iObjectType = BoLinkedObject.lf_CorrectionInvoice;
                            break;

                        default:
                            iObjectType = BoLinkedObject.lf_Invoice;
                            break;
                    }

                    // The document key from Col3U goes into CALLAZA_EDEB first. Then CALLAZA_NDEB
                    // is linked to the chosen object type and clicked as a link, so the document
                    // opens through the form's own link item; the three steps must stay in this
                    // order.
                    CALLAZA_p_Items.get_Item("CALLAZA_EDEB").CALLAZA_p_ValueConverted = sValue;
                    CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, "CALLAZA_NDEB", iObjectType);
                    CALLAZA_p_Items.get_Item("CALLAZA_NDEB").CALLAZA_p_SboItem.Click(BoCellClickType.ct_Linked);
                }
            }
			catch {}

			base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try {
                // A click on a tick cell of a data row recomputes the total of all ticked rows,
                // not just the clicked one.
                if ((pVal.Row > 0) && (pVal.ItemUID == "CALLAZA_MDOC") && (pVal.ColUID == "Col2"))
                {
                    decimal dSUMTotal = this.CALLAZA_m_GetSelectedDocTotals();
                    CALLAZA_p_Items.get_Item("CALLAZA_ESUM").CALLAZA_p_ValueConverted = dSUMTotal.ToString();
                }
            }
			catch {}

			base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_BFIL":
                        // Rebuilds the matrix from the current header filters and resets the shown
                        // total to zero.
                        this.CALLAZA_m_FillMatrix();
                        break;

                    case "CALLAZA_BALL":
                    case "CALLAZA_BNON":
                        // Only rows whose tick differs are written, and the form is frozen while
                        // all rows change. The total is recomputed once after the loop, then the
                        // form is unfrozen and redrawn.
                        if (callaza_i_sboMatrix.RowCount > 0) {
                            this.CALLAZA_p_SboForm.Freeze(true);
                            for (int i = 1; i <= callaza_i_sboMatrix.RowCount; i++) {
                                bool bValue = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("Col2", i) == "Y";
                                if (pVal.ItemUID == "CALLAZA_BALL") {
                                    if (!bValue) {
                                        callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col2", i, "Y");
                                    }
                                }
                                else {
                                    if (bValue) {
                                        callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col2", i, "N");
                                    }
                                }
                            }
                            decimal dSUMTotal = this.CALLAZA_m_GetSelectedDocTotals();
                            CALLAZA_p_Items.get_Item("CALLAZA_ESUM").CALLAZA_p_ValueConverted = dSUMTotal.ToString();

                            this.CALLAZA_p_SboForm.Freeze(false);
                            this.CALLAZA_p_SboForm.Update();
                        }
                        break;

                    case "CALLAZA_BNEXT":
                        // A non-zero total is the test for a selection. Ticked rows whose amounts
                        // cancel out, such as 100 and -100, are treated as nothing selected and
                        // show the error message.
                        if ((callaza_i_sboMatrix.RowCount > 0) && (this.CALLAZA_m_GetSelectedDocTotals() != 0)) {
                            this.CALLAZA_m_FillOutDocList();
                        }
                        else {
                            // The message text is looked up by add-on code, form name and message
                            // key.
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        break;

                    default:
                        break;
                }
			}
			catch {}

			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
			// The base close handling runs first. After it, the parent's DocList is dropped unless
			// CALLAZA_m_FillOutDocList set FVFAKTSelected before closing, so any other way of
			// closing returns no list.
			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);

            try {
                if (!callaza_i_clsFDFAKT.CALLAZA_p_FVFAKTSelected)
                {
                    callaza_i_clsFDFAKT.CALLAZA_p_DocList = null;
                }
            }
            catch {}
        }

        
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icons are switched off for this form.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // The parent's activation flag is reset here. If there is no parent this throws,
                // and the catch below shows the message, which skips the rest of the setup.
                callaza_i_clsFDFAKT.CALLAZA_p_FVFAKTActivated = false;
                callaza_i_sFPM = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_FPM"].ToString();

                // FPM mode hides the customer edits, ties the labels to the combos and fills both
                // combos from query 91, with callaza_parameter1 replaced by the FPM value.
                // CALLAZA_HFPM is ticked, so CALLAZA_m_FillMatrix adds the Pym filter.
                if (callaza_i_sFPM != "")
                {
                    this.CALLAZA_p_Items.get_Item("CALLAZA_EODB1").CALLAZA_p_SboItem.Visible = false;
                    this.CALLAZA_p_Items.get_Item("CALLAZA_EODB2").CALLAZA_p_SboItem.Visible = false;
                    this.CALLAZA_p_Items.get_Item("CALLAZA_LODB1").CALLAZA_p_SboItem.LinkTo = "CALLAZA_CODB1";
                    this.CALLAZA_p_Items.get_Item("CALLAZA_LODB2").CALLAZA_p_SboItem.LinkTo = "CALLAZA_CODB2";

                    string sSelect = callaza_i_sSelectFPM.Replace("callaza_parameter1", callaza_i_sFPM);
                    this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items.get_Item("CALLAZA_CODB1").CALLAZA_p_SboComboBox, sSelect, false);
                    this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items.get_Item("CALLAZA_CODB2").CALLAZA_p_SboComboBox, sSelect, false);

                    this.CALLAZA_p_Items.get_Item("CALLAZA_HFPM").CALLAZA_p_SboCheckBox.Checked = true;
                }
                else
                {
                    // CFL mode hides the combos and attaches a list of business partners (object
                    // "2") to each edit, limited to CardType "C". Its UIDs follow the CALLAZA_CFL_
                    // pattern that the choose-from-list handler maps to S_CALLAZA_ data sources.
                    this.CALLAZA_p_Items.get_Item("CALLAZA_CODB1").CALLAZA_p_SboItem.Visible = false;
                    this.CALLAZA_p_Items.get_Item("CALLAZA_CODB2").CALLAZA_p_SboItem.Visible = false;

                    callaza_i_sboCFL_ODB1 = base.CALLAZA_m_SetCFL_Item(this.CALLAZA_p_SboForm, "CALLAZA_EODB1", "CALLAZA_CFL_ODB1", "2", "CardCode",
                                                               BoConditionOperation.co_EQUAL, "CardType", "C");
                    callaza_i_sboCFL_ODB2 = base.CALLAZA_m_SetCFL_Item(this.CALLAZA_p_SboForm, "CALLAZA_EODB2", "CALLAZA_CFL_ODB2", "2", "CardCode",
                                                               BoConditionOperation.co_EQUAL, "CardType", "C");

                    this.CALLAZA_p_Items.get_Item("CALLAZA_HFPM").CALLAZA_p_SboCheckBox.Checked = false;
                }
                // The customer group combo is filled from query 92 in both modes.
                this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items.get_Item("CALLAZA_CSKUP").CALLAZA_p_SboComboBox, callaza_i_sSelectOCRG, false);

                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ELC", CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);

                // The form's first matrix is taken as the document matrix that every other method
                // reads.
                callaza_i_clsMatrix = CALLAZA_p_Matrixes.get_Item(0);
                callaza_i_sboMatrix = callaza_i_clsMatrix.CALLAZA_p_SboMatrix;

                
                // Titles of columns Col3 to Col11 become sortable only when the add-on's
                // Functionality88 switch is on.
                if (CALLAZA_p_AddOn.CALLAZA_p_Functionality88) {
                    callaza_i_sboMatrix.Columns.Item("Col3").TitleObject.Sortable = true;
                    callaza_i_sboMatrix.Columns.Item("Col4").TitleObject.Sortable = true;
                    callaza_i_sboMatrix.Columns.Item("Col5").TitleObject.Sortable = true;
                    callaza_i_sboMatrix.Columns.Item("Col6").TitleObject.Sortable = true;
                    callaza_i_sboMatrix.Columns.Item("Col7").TitleObject.Sortable = true;
                    callaza_i_sboMatrix.Columns.Item("Col8").TitleObject.Sortable = true;
                    callaza_i_sboMatrix.Columns.Item("Col9").TitleObject.Sortable = true;
                    callaza_i_sboMatrix.Columns.Item("Col10").TitleObject.Sortable = true;
                    callaza_i_sboMatrix.Columns.Item("Col11").TitleObject.Sortable = true;
                }
            }
            catch (Exception ex)
            {
                // Any setup failure, including a missing parent or setting, ends the load and is
                // shown to the user.
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }
        private void CALLAZA_m_FillMatrix()
        {
            try
            {
                // Single quotes in the header values are doubled before they go into the SQL text;
                // the group value is not passed through the escape.
                string sDatUct1 = CALLAZA_m_EscapeSqlText(this.CALLAZA_p_Items.get_Item("CALLAZA_EDUC1").CALLAZA_p_ValueConverted);
                string sDatUct2 = CALLAZA_m_EscapeSqlText(this.CALLAZA_p_Items.get_Item("CALLAZA_EDUC2").CALLAZA_p_ValueConverted);
                string sDatSpl1 = CALLAZA_m_EscapeSqlText(this.CALLAZA_p_Items.get_Item("CALLAZA_EDSP1").CALLAZA_p_ValueConverted);
                string sDatSpl2 = CALLAZA_m_EscapeSqlText(this.CALLAZA_p_Items.get_Item("CALLAZA_EDSP2").CALLAZA_p_ValueConverted);
                string sOdb1 = CALLAZA_m_EscapeSqlText(this.CALLAZA_p_Items.get_Item("CALLAZA_EODB1").CALLAZA_p_ValueConverted);
                string sOdb2 = CALLAZA_m_EscapeSqlText(this.CALLAZA_p_Items.get_Item("CALLAZA_EODB2").CALLAZA_p_ValueConverted);
                string sSkup = this.CALLAZA_p_Items.get_Item("CALLAZA_CSKUP").CALLAZA_p_ValueConverted;

                // Each placeholder gets its own filter: parameter5 on S_DatUct, parameter1 on
                // S_DatSpl, parameter6 on Pym, parameter2 on S_CC, parameter3 on GroupCode and
                // parameter4 the local currency. A placeholder missing from a template leaves
                // Replace with nothing to change, so that filter is dropped without notice.
                string sSelect1 = callaza_i_sSelectMatrixFilt;
                // When U_WELRILIO_FOZD is "Y", the alternative select (XML query 2) is used. Both
                // selects must carry the same placeholders.
                if (CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_FOZD"].ToString() == "Y") {
                    sSelect1 = callaza_i_sSelectMatrixFiltFOZD;
                }

                string sFilter = CALLAZA_m_GetRangeFilter("\"S_DatUct\"", "'", sDatUct1, sDatUct2);
                sSelect1 = sSelect1.Replace("callaza_parameter5", sFilter);

                sFilter = CALLAZA_m_GetRangeFilter("\"S_DatSpl\"", "'", sDatSpl1, sDatSpl2);
                sSelect1 = sSelect1.Replace("callaza_parameter1", sFilter);

                // The Pym filter applies only when the FPM setting has a value and CALLAZA_HFPM is
                // still ticked, so unticking it lists documents of every Pym.
                if (callaza_i_sFPM != "" && this.CALLAZA_p_Items.get_Item("CALLAZA_HFPM").CALLAZA_p_SboCheckBox.Checked) {
                    sFilter = "\"Pym\"=N'" + CALLAZA_m_EscapeSqlText(callaza_i_sFPM) + "'";
                }
                else {
                    sFilter = "1=1";
                }
                sSelect1 = sSelect1.Replace("callaza_parameter6", sFilter);

                sFilter = CALLAZA_m_GetRangeFilter("\"S_CC\"", "N'", sOdb1, sOdb2);
                sSelect1 = sSelect1.Replace("callaza_parameter2", sFilter);

                // The group code goes in without quotes, so "100" gives "GroupCode"=100, and an
                // empty combo gives 1=1.
                sFilter = (sSkup != "") ? "\"GroupCode\"=" + sSkup : "1=1";
                sSelect1 = sSelect1.Replace("callaza_parameter3", sFilter);
                sSelect1 = sSelect1.Replace("callaza_parameter4", CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);

                try {
                    // The finished SQL is written to a new file named with the current second, for
                    // example FAKT_20240101120000.log. A failed write only shows a message, and
                    // the fill still goes on.
                    string sLogFileName = "FAKT_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".log";
                    System.IO.StreamWriter w;
                    w = new System.IO.StreamWriter(CALLAZA_p_AddOn.CALLAZA_p_LogsDirectoryPath + sLogFileName, false, Encoding.Default);
                    w.WriteLine(sSelect1);
                    w.Flush();
                    w.Close();
                    w.Dispose();
                }
                catch (Exception ex)
                {
                    CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
                }

                // The old rows and the shown total are cleared before the fill, so earlier ticks
                // and sums do not survive a new filter.
                callaza_i_clsMatrix.CALLAZA_m_Clear();
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ESUM", 0);

                // The form stays frozen during the fill, and the finally block unfreezes it even
                // when the fill throws.
                this.CALLAZA_p_SboForm.Freeze(true);
                callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataSupply(sSelect1);
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                this.CALLAZA_p_SboForm.Freeze(false);
            }
        }
        /// <summary>
        /// Builds an inclusive range condition, or 1=1 when both ends are empty. The closing quote
        /// is always a plain ', so the prefix "N'" gives N'value'. For example, ("\"S_CC\"", "N'",
        /// "C1", "") gives "S_CC"&gt;=N'C1' with the column in double quotes.
        /// </summary>
        private static string CALLAZA_m_GetRangeFilter(string callaza_a_sColumn, string callaza_a_sQuote, string callaza_a_sFrom, string callaza_a_sTo)
        {
            if (callaza_a_sFrom != "" && callaza_a_sTo != "") {
                return callaza_a_sColumn + ">=" + callaza_a_sQuote + callaza_a_sFrom + "' AND " + callaza_a_sColumn + "<=" + callaza_a_sQuote + callaza_a_sTo + "'";
            }
            if (callaza_a_sFrom != "") {
                return callaza_a_sColumn + ">=" + callaza_a_sQuote + callaza_a_sFrom + "'";
            }
            if (callaza_a_sTo != "") {
                return callaza_a_sColumn + "<=" + callaza_a_sQuote + callaza_a_sTo + "'";
            }
            return "1=1";
        }
        private static string CALLAZA_m_EscapeSqlText(string callaza_a_sValue)
        {
            // Doubles each single quote, so O'Neil becomes O''Neil, and returns null when given
            // null.
            return (callaza_a_sValue == null) ? null : callaza_a_sValue.Replace("'", "''");
        }
        private decimal CALLAZA_m_GetSelectedDocTotals()
        {
            decimal dTotal = 0;
            try {
                // Col2 holds the tick boxes and Col7U the amounts, and the cells of the two
                // columns are paired by row.
                Cells cells1 = callaza_i_sboMatrix.Columns.Item("Col2").Cells;
                Cells cells2 = callaza_i_sboMatrix.Columns.Item("Col7U").Cells;

                // The row counter is 1-based to match Cells.Item. For example, if rows 1 and 3 are
                // ticked with 100.50 and 20, the total is 120.50.
                int row = 0; 
                foreach (Cell cell in cells1)
                {
                    row++;
                    CheckBox oCheckBox1 = (CheckBox)(cell.Specific);
                    if (oCheckBox1.Checked == true)
                    {
                        EditText edittext = (EditText)cells2.Item(row).Specific;
                        dTotal += CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(edittext.Value);
                    }
                }
            }
            catch {}

            return dTotal;
        }
        private void CALLAZA_m_FillOutDocList() {
            try {
                // The ticked rows are copied, the list and the flag are set on the parent, and
                // only then is the form closed. The close handler checks the flag, so closing
                // first would drop the list.
                DataTable oTable = CALLAZA_m_GetMarkedRecords(callaza_i_clsMatrix, "Col2", "Y");
                callaza_i_clsFDFAKT.CALLAZA_p_DocList = oTable;
                callaza_i_clsFDFAKT.CALLAZA_p_FVFAKTSelected = true;

                CALLAZA_p_SboForm.Close();
            }
            catch (Exception ex) {
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }
        private DataTable CALLAZA_m_GetMarkedRecords(CALLAZA_Matrix callaza_a_clsMatrix, string callaza_a_sMarkColumn, string callaza_a_sMarkValue) {
            DataTable oTable = new DataTable();

            try {
                SAPbouiCOM.Matrix oMatrix = callaza_a_clsMatrix.CALLAZA_p_SboMatrix;
                // An empty matrix returns a table with no columns. A matrix with rows but no marks
                // returns the columns with no rows.
                int iRow = oMatrix.RowCount;
                if (iRow > 0) {
                    CALLAZA_ColumnMtx oColMark = callaza_a_clsMatrix.CALLAZA_p_ColumnsMtx.get_Item(callaza_a_sMarkColumn);
                    ArrayList alMarkedRows = new ArrayList();

                    for (int i = 1; i <= iRow; i++) {
                        // GetLineData loads row i into the matrix's bound data sources, so the
                        // mark column's converted value then belongs to that row.
                        oMatrix.GetLineData(i);
                        if (oColMark.CALLAZA_p_ValueConverted == callaza_a_sMarkValue)
                            alMarkedRows.Add(i);
                    }

                    oTable = CALLAZA_m_GetMarkedRecords(callaza_a_clsMatrix, alMarkedRows);
                }
                return oTable;
            }
            catch (Exception ex) {
                // Errors go up to the caller; CALLAZA_m_FillOutDocList catches them and shows the
                // message, and the form stays open.
                throw ex;
            }
        }
        /// <summary>
        /// Builds one DataTable column per matrix column, keyed by alias with the UID as caption.
        /// It then copies each listed row in the order given. Rows are read through
        /// callaza_i_sboMatrix, not the passed-in matrix. The two are the same only for the form's
        /// own matrix.
        /// </summary>
        private DataTable CALLAZA_m_GetMarkedRecords(CALLAZA_Matrix callaza_a_clsMatrix, ArrayList callaza_a_alMarkedRows) {
            DataTable oTable = new DataTable();

            try {
                CALLAZA_ColumnsMtx oColumns = callaza_a_clsMatrix.CALLAZA_p_ColumnsMtx;
                foreach (CALLAZA_ColumnMtx oColumn in oColumns) {
                    DataColumn col = oTable.Columns.Add(oColumn.CALLAZA_p_ColumnAlias);
                    col.Caption = oColumn.CALLAZA_p_ColumnUID;
                }

                SAPbouiCOM.Matrix oMatrix = callaza_a_clsMatrix.CALLAZA_p_SboMatrix;
                foreach (int i in callaza_a_alMarkedRows) {
                    // GetLineData loads the listed row into the bound data sources, and each
                    // column's converted value is then stored under its alias.
                    callaza_i_sboMatrix.GetLineData(i);
                    DataRow row = oTable.NewRow();
                    oTable.Rows.Add(row);
                    foreach (CALLAZA_ColumnMtx oColumn in oColumns) {
                        row[oColumn.CALLAZA_p_ColumnAlias] = oColumns.get_Item(oColumn).CALLAZA_p_ValueConverted;
                    }
                }
            }
            catch (Exception ex) {
                throw ex;
            }
            
            return oTable;
        }

    }
}
