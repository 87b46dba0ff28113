/*
 * Drives an SAP Business One form where payee rows are typed into the CALLAZA_MFakt matrix,
 * checked, stored under one series allocated by a stored procedure, and passed to
 * CALLAZA_m_CreateFileToBank, with optional report printing or PDF export. CALLAZA_m_LoadForm must
 * run first: it reads the parent CALLAZA_FVPZP form's parameters and sets the format code,
 * currency flags, column visibility and note length that later handlers and validators read.
 * Pressing item 3 runs validation, storage, file creation and reports in that order, and a failed
 * step deletes the series rows. Report threads read shared fields, so each print call waits for
 * the previous thread.
 */
namespace CALLAZA.BANKA
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Drawing;
    using System.Threading;

    using CALLAZA.Base;
    using CALLAZA.Base.Form;
    using CALLAZA.Base.StoredProcs;

    using SAPbobsCOM;
    using SAPbouiCOM;

    /// <summary>
    /// Class:  CALLAZA_FDPZP
    /// </summary>
    public partial class CALLAZA_FDPZP : CALLAZA_Form
    {
        // Fields of the form (the state its constructor and event handlers keep).
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Parent form. It is set only when the parent object's runtime type is exactly
        /// CALLAZA.BANKA.CALLAZA_FVPZP. Otherwise it stays null, and CALLAZA_m_LoadForm, which
        /// reads its CALLAZA_p_FormParams, fails inside its own catch and shows the exception
        /// message.
        /// </summary>
        private CALLAZA_FVPZP callaza_i_clsFVPZP;
        /// <summary>
        /// Wrapper for the payee matrix, assigned in CALLAZA_m_LoadForm together with
        /// callaza_i_sboMatrixFakt, which is the SAP matrix taken from this wrapper's
        /// CALLAZA_p_SboMatrix. Both stay null until the form has loaded.
        /// </summary>
        private CALLAZA_Matrix callaza_i_clsMatrixFakt;
        /// <summary>
        /// Choose-from-list attached to column Col2 in CALLAZA_m_LoadForm; its selections arrive in
        /// CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE under the UID CALLAZA_CFL_KOD.
        /// </summary>
        private SAPbouiCOM.ChooseFromList callaza_i_sboCFL_KOD;
        /// <summary>
        /// Distinct card codes for one series. The item-3 handler fills it only when the _bPAS
        /// setting is on, makes one export file per row and releases the table in that block's
        /// finally.
        /// </summary>
        private System.Data.DataTable _dtRptExport;
        /// <summary>
        /// callaza_i_htRptParams is rebuilt by each print call and read by the report thread.
        /// callaza_i_htStr holds FormCodeO, BankCode, FormCodeI and CurrType, each added once in
        /// CALLAZA_m_LoadForm.
        /// </summary>
        private Hashtable callaza_i_htRptParams, callaza_i_htStr;
        private Matrix callaza_i_sboMatrixFakt;
        /// <summary>
        /// Last report thread started. Both print methods wait for it to end before they change the
        /// shared report fields it reads.
        /// </summary>
        private Thread callaza_i_tPrintThread;
        /// <summary>
        /// Set in CALLAZA_m_LoadForm. callaza_i_bZahrMet is true only for CurrType Z and
        /// callaza_i_bVseobMet only for G, and either one moves account entry from Col4 to Col4_1.
        /// _bVerifyIBAN is true only when the parent supplies an IBAN date and Col4_1 is visible.
        /// </summary>
        private bool _bDlhyVarSym, _bPAS, _bVerifyIBAN, callaza_i_bPA, callaza_i_bPrPap, callaza_i_bVseobMet, callaza_i_bZahrMet;
        /// <summary>
        /// _iColorR and _iColorB are the font-color numbers that the cell color calls compare and
        /// set, and _iColumnIBAN is the numeric index of Col4_1, or -1. _iPoznMaxLength caps the
        /// Col11 text length. callaza_i_iMatrixRowFakt is the row last clicked in Col0, and 0 means
        /// none.
        /// </summary>
        private int _iColorB, _iColorR, _iColumnIBAN, _iPoznMaxLength, callaza_i_iMatrixRowFakt;
        /// <summary>
        /// Matrix UID that every matrix-related handler here compares against before it acts.
        /// </summary>
        private const string callaza_i_sMatrixFakt = "CALLAZA_MFakt";
        /// <summary>
        /// callaza_i_sStrOut is the format code built in CALLAZA_m_LoadForm as FormCodeO plus O
        /// (K01 gives K01O), and it drives every format switch. callaza_i_sSeries is the series
        /// returned by the allocation procedure. It stays empty when nothing was stored, which the
        /// cleanup code tests before deleting.
        /// </summary>
        private string _sDatumIBAN, _sRptExportFile, _sRptExportFileAvizo, callaza_i_sDSpl, callaza_i_sEndCFL, callaza_i_sMenuCALLAZA_1292,
           callaza_i_sMenuCALLAZA_1293, callaza_i_sMet, callaza_i_sOkamzP, callaza_i_sRptLocation, callaza_i_sRptName, callaza_i_sSeries, callaza_i_sStr,
           callaza_i_sStrOut;

        /// <summary>
        /// SQL templates read in the constructor. Their placeholders, such as callaza_parameter1,
        /// are filled by plain text substitution before each run.
        /// </summary>
        string callaza_i_sSelectForm = "";
        string callaza_i_sSelectValidMe2 = "";
        string callaza_i_sSelectValidPartner = "";
        string callaza_i_sSelectDeleteBABO1 = "";
        string callaza_i_sSelectInsertBABO1 = "";
        string callaza_i_sSelectCurrType = "";
        /// <summary>
        /// Charge templates keyed by format code. LoadForm substitutes callaza_i_sStrOut into them
        /// for formats that show Col9.
        /// </summary>
        string callaza_i_sSelectVV_Charges = "";
        string callaza_i_sSelectVV_Charges_Dflt = "";
        string callaza_i_sSelectVV_BankyT = "";
        string callaza_i_sSelectVV_Banky = "";


        /// <param name="callaza_a_clsAddOn">The callaza a c ls add on.</param>
        /// <param name="callaza_a_sFormName">The callaza a s form name.</param>
        /// <param name="callaza_a_ParentObject">The callaza a parent object.</param>
        public CALLAZA_FDPZP(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // The name is fixed after the base constructor runs, so the CALLAZA_Lang lookups keyed
            // by callaza_i_sFormName find this form's messages whatever name the caller passed.
            callaza_i_sFormName = "CALLAZA_FDPZP";
            callaza_i_sErrMsg = string.Empty;
            callaza_i_sMenuCALLAZA_1292 = "";
            callaza_i_sMenuCALLAZA_1293 = "";
            callaza_i_sDSpl = "";
            callaza_i_sMet = "";
            callaza_i_sStr = "";
            callaza_i_sStrOut = "";
            callaza_i_sSeries = "";
            callaza_i_sOkamzP = "";
            callaza_i_htStr = new Hashtable();
            callaza_i_sRptName = "";
            callaza_i_sRptLocation = "";
            _sRptExportFile = "";
            _sRptExportFileAvizo = "";
            callaza_i_htRptParams = new Hashtable();
            _sDatumIBAN = "";
            // -1 marks the IBAN column as not found. CALLAZA_m_LoadForm replaces it only when IBAN
            // checking gets enabled.
            _iColumnIBAN = -1;
            // Bitwise OR of the three channels: red gives 255 | 0 | 0 = 255, and black gives 0 | 0
            // | 0 = 0. These are the numbers the cell font color calls compare and write.
            _iColorR = System.Drawing.Color.Red.R | System.Drawing.Color.Red.G | System.Drawing.Color.Red.B;
            _iColorB = System.Drawing.Color.Black.R | System.Drawing.Color.Black.G | System.Drawing.Color.Black.B;
            callaza_i_sEndCFL = "";
            // The add-on is stored before the templates are loaded, because CALLAZA_p_Bussiness
            // reads it.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The null check is made on the argument, but the type test reads
            // CALLAZA_p_ParentObject from the base class. The comparison matches the full type
            // name exactly, so a subclass of CALLAZA_FVPZP would not be taken.
            if ((callaza_a_ParentObject != null) && (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_FVPZP"))
            {
                callaza_i_clsFVPZP = (CALLAZA_FVPZP)CALLAZA_p_ParentObject;
            }

            // Templates are fetched once here by their number in CALLAZA_p_SqlSourceFileName.
            // Later handlers only substitute parameters into these strings.
            callaza_i_sSelectForm = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectValidMe2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectValidPartner = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectDeleteBABO1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 9);
            callaza_i_sSelectInsertBABO1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 11);
            callaza_i_sSelectCurrType = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 16);
            callaza_i_sSelectVV_Charges = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 91);
            callaza_i_sSelectVV_Charges_Dflt = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 92);
            callaza_i_sSelectVV_BankyT = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 93);
            callaza_i_sSelectVV_Banky = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 94);
        }




        /// <summary>
        /// Gets the p_ add on.
        /// </summary>
        /// <value>The p_ add on.</value>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Gets the p_ bussiness.
        /// </summary>
        /// <value>The p_ bussiness.</value>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                // Delegates to the add-on, so it works only after the constructor has stored
                // callaza_i_clsAddOn.
                return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// Sets the end C FLs.
        /// </summary>
        /// <value>The end C FLs.</value>
        public string CALLAZA_p_EndCFLs
        {
            set
            {
                // Other code sets this marker. The form-activate handler acts once when it equals
                // 10001 and then clears it.
                callaza_i_sEndCFL = value;
            }
        }


        #region User Functions

        /// <summary>
        /// DFXs the m_ form load event.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // CALLAZA_m_LoadForm catches its own exceptions, so the base load handling still runs
            // when the setup fails.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// DFXs the m_ RIG h_ CLIC k_ before action TRUE.
        /// </summary>
        /// <param name="ContextMenuInfo">The context menu info.</param>
        /// <param name="BubbleEvent">if set to <c>true</c> [bubble event].</param>
        protected override void CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref ContextMenuInfo ContextMenuInfo, out bool BubbleEvent)
        {
            // Entries are offered only outside find mode, and only for a right-click on Col0, the
            // column that CALLAZA_m_DeleteUserMatrixRow renumbers with row numbers.
            if ((CALLAZA_p_SboForm.Mode != SAPbouiCOM.BoFormMode.fm_FIND_MODE) &&
                (ContextMenuInfo.ColUID == "Col0") &&
                (ContextMenuInfo.ItemUID == callaza_i_sMatrixFakt))
            {
                // The delete entry needs a real row: the clicked row must exist and its Col3 must
                // be non-empty. Example: with 3 rows and a right-click on row 2 whose Col3 is
                // filled, CALLAZA_1293 is added.
                if ((callaza_i_sboMatrixFakt.RowCount > 0) && 
                    (ContextMenuInfo.Row <= callaza_i_sboMatrixFakt.RowCount) &&
                    (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrixFakt, "Col3", ContextMenuInfo.Row)!=""))
                {
                    CALLAZA_m_CreateContextMenu("CALLAZA_1293", callaza_i_sMenuCALLAZA_1293, true);
                }

                // The add entry appears only when the matrix is empty or its last row already has
                // Col3 filled, so this menu never stacks a second blank row behind an empty last
                // row.
                if ((callaza_i_sboMatrixFakt.RowCount == 0) ||
                    (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrixFakt, "Col3", callaza_i_sboMatrixFakt.RowCount) != ""))
                {
                    CALLAZA_m_CreateContextMenu("CALLAZA_1292", callaza_i_sMenuCALLAZA_1292, true);
                }
            }

            // This override never assigns BubbleEvent itself; the base call assigns the out
            // parameter.
            base.CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref ContextMenuInfo, out BubbleEvent);
        }

        /// <summary>
        /// DFXs the m_ RIG h_ CLIC k_ before action FALSE.
        /// </summary>
        /// <param name="ContextMenuInfo">The context menu info.</param>
        /// <param name="BubbleEvent">if set to <c>true</c> [bubble event].</param>
        protected override void CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref ContextMenuInfo ContextMenuInfo, out bool BubbleEvent)
        {
            // Both custom entries are removed after each right-click on the matrix, so the next
            // right-click rebuilds them from the current row state.
            if (ContextMenuInfo.ItemUID == callaza_i_sMatrixFakt)
            {
                CALLAZA_m_RemoveContextMenu("CALLAZA_1292");
                CALLAZA_m_RemoveContextMenu("CALLAZA_1293");
            }

            base.CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref ContextMenuInfo, out BubbleEvent);
        }

        /// <summary>
        /// DFXs the m_ row delete_ before action TRUE.
        /// </summary>
        /// <param name="callaza_a_sboForm">The callaza a sbo form.</param>
        /// <param name="pVal">The p val.</param>
        /// <param name="BubbleEvent">if set to <c>true</c> [bubble event].</param>
        protected override void CALLAZA_m_RowDelete_BeforeActionTRUE(ref Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent)
        {
            // The custom deletion removes the row saved by the Col0 click handler, not a row taken
            // from the menu event.
            if (callaza_a_sboForm.Settings.MatrixUID == callaza_i_sMatrixFakt)
            {
                CALLAZA_m_DeleteUserMatrixRow();
            }

            base.CALLAZA_m_RowDelete_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// DFXs the m_ row add_ before action TRUE.
        /// </summary>
        /// <param name="callaza_a_sboForm">The callaza a sbo form.</param>
        /// <param name="pVal">The p val.</param>
        /// <param name="BubbleEvent">if set to <c>true</c> [bubble event].</param>
        protected override void CALLAZA_m_RowAdd_BeforeActionTRUE(ref Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent)
        {
            // The out parameter must be assigned before the test below reads it. Nothing in
            // between changes it, so the base handler runs unless CALLAZA_m_AddEmptyUserMatrixRow
            // throws.
            BubbleEvent = true;

            if (callaza_a_sboForm.Settings.MatrixUID == callaza_i_sMatrixFakt)
            {
                CALLAZA_m_AddEmptyUserMatrixRow();
            }

            if (BubbleEvent)
            {
                base.CALLAZA_m_RowAdd_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// DFXs the m_ FOR m_ ACTIVATE_ before action FALSE.
        /// </summary>
        /// <param name="pVal">The p val.</param>
        /// <param name="BubbleEvent">if set to <c>true</c> [bubble event].</param>
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Base handling runs first. Everything after it is wrapped so that a failure here
            // never escapes the activate event.
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
            try
            {
                // With the marker at 10001, a row is added and focus moves into the row that was
                // last before it: Col5 if that row already has a Col10 value, otherwise Col10.
                // Example: 2 rows with Col10 filled on row 2 give row 3 added and a click on row
                // 2's Col5.
                if (callaza_i_sEndCFL == "10001")
                {
                    try
                    {
                        string sCountry = "";
                        if (callaza_i_sboMatrixFakt.RowCount > 0)
                        {
                            sCountry = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col10", callaza_i_sboMatrixFakt.RowCount);
                        }
                        callaza_i_sboMatrixFakt.AutoResizeColumns();
                        callaza_i_clsMatrixFakt.CALLAZA_m_AddRow();
                        if (sCountry != "")
                        {
                            callaza_i_sboMatrixFakt.Columns.Item("Col5").Cells.Item(callaza_i_sboMatrixFakt.RowCount-1).Click();
                        }
                        else
                        {
                            callaza_i_sboMatrixFakt.Columns.Item("Col10").Cells.Item(callaza_i_sboMatrixFakt.RowCount-1).Click();
                        }

                    }
                    catch { }
                    // The marker is cleared after the inner catch, so this step runs once even if
                    // adding the row failed.
                    callaza_i_sEndCFL = "";
                }
            }
            catch { }
        }

        /// <summary>
        /// DFXs the m_ FOR m_ RESIZ e_ before action FALSE.
        /// </summary>
        /// <param name="pVal">The p val.</param>
        /// <param name="BubbleEvent">if set to <c>true</c> [bubble event].</param>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Column widths change with the form, so the sum field is moved to stay under
                // Col8.
                callaza_i_sboMatrixFakt.AutoResizeColumns();
                CALLAZA_m_ArrangeESUM();
            }
            catch { }
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// DFXs the m_ CHOOS e_ FRO m_ LIS t_ before action FALSE.
        /// </summary>
        /// <param name="pVal">The p val.</param>
        /// <param name="BubbleEvent">if set to <c>true</c> [bubble event].</param>
        protected override void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            IChooseFromListEvent oCFLEvento = (IChooseFromListEvent)pVal;
            string sCFL_ID;
            sCFL_ID = oCFLEvento.ChooseFromListUID;
            IChooseFromList oCFL;
            oCFL = CALLAZA_p_SboForm.ChooseFromLists.Item(sCFL_ID);
            SAPbouiCOM.DataTable oDataTable = oCFLEvento.SelectedObjects;
            try
            {
                if (sCFL_ID == "CALLAZA_CFL_KOD")
                {
                    // A null selection writes nothing. Only row 0 of the selection is read, so
                    // picking several partners fills the row from the first.
                    if (oDataTable != null)
                    {
                        // CardCode goes to Col2 and CardName to Col3. Other handlers treat a row
                        // as filled when its Col3 is non-empty.
                        string sCardCode = oDataTable.GetValue("CardCode", 0).ToString();
                        if (callaza_i_sboMatrixFakt.RowCount == pVal.Row) CALLAZA_p_CallerForm = this;
                        try
                        {
                            callaza_i_clsMatrixFakt.CALLAZA_m_SetCellValue("Col3", pVal.Row, oDataTable.GetValue("CardName", 0).ToString());
                            callaza_i_clsMatrixFakt.CALLAZA_m_SetCellValue("Col2", pVal.Row, sCardCode);
                            string sBankKeyC = oDataTable.GetValue("BankCode", 0).ToString().Trim();
                            string sAccountC = oDataTable.GetValue("DflAccount", 0).ToString().Trim();
                            string sContryC = oDataTable.GetValue("BankCountr", 0).ToString().Trim();
                            string sAcctIBAN = oDataTable.GetValue("DflIBAN", 0).ToString().Trim();
                            // Col10 gets the bank code and bank country joined by a pipe; for
                            // example, bank AB and country XY give AB|XY.
                            string sNewValue = sBankKeyC + "|" + sContryC;

                            // Under CurrType Z or G the IBAN goes to Col4_1; otherwise the default
                            // account goes to Col4. In both cases Col10 is written only when that
                            // account value is non-empty, so a partner without one leaves the
                            // row's bank and account cells unchanged.
                            if(callaza_i_bZahrMet || callaza_i_bVseobMet)
                            {
                                if (sAcctIBAN != "")
                                {
                                    callaza_i_clsMatrixFakt.CALLAZA_m_SetCellValue("Col10", pVal.Row, sNewValue);
                                    callaza_i_clsMatrixFakt.CALLAZA_m_SetCellValue("Col4_1", pVal.Row, sAcctIBAN);
                                }
                            }
                            else
                            {
                                if (sAccountC != "")
                                {
                                    callaza_i_clsMatrixFakt.CALLAZA_m_SetCellValue("Col10", pVal.Row, sNewValue);
                                    callaza_i_clsMatrixFakt.CALLAZA_m_SetCellValue("Col4", pVal.Row, sAccountC);
                                }
                            }
                        }
                        catch { }
                        finally
                        {
                            // The matrix item is refreshed in finally, so values written before a
                            // failing SetCellValue still show.
                            CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrixFakt).Update();
                        }
                    }
                }
            }
            catch { }
            base.CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// DFXs the m_ LOS t_ FOCUS_ before action FALSE.
        /// </summary>
        /// <param name="pVal">The p val.</param>
        /// <param name="BubbleEvent">if set to <c>true</c> [bubble event].</param>
        protected override void CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Only positive row numbers, which are data rows, trigger the total update or row
                // adding.
                if ((pVal.Row > 0) && (pVal.ItemUID == callaza_i_sMatrixFakt))
                {
                    switch (pVal.ColUID)
                    {
                        case "Col8":
                            // Leaving an amount cell sums every Col8 cell and writes the total to
                            // CALLAZA_ESUM, converted from SQL number format to SAP display
                            // format.
                            decimal dTotal = CALLAZA_m_GetSelectedInvoicesValue();
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESUM", CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dTotal.ToString()));

                            break;
                        case "Col3":
                            // Filling Col3 on the last row appends a blank row and moves focus to
                            // Col10 of the row just filled, which is RowCount-1 after the add.
                            if ((pVal.Row == callaza_i_sboMatrixFakt.RowCount) && (callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col3", pVal.Row) != ""))
                            {
                                callaza_i_sboMatrixFakt.AutoResizeColumns();
                                callaza_i_clsMatrixFakt.CALLAZA_m_AddRow();
                                callaza_i_sboMatrixFakt.Columns.Item("Col10").Cells.Item(callaza_i_sboMatrixFakt.RowCount-1).Click();
                            }
                            break;
                    }
                }
            }
            catch { }

            base.CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// DFXs the m_ CLIC k_ before action TRUE.
        /// </summary>
        /// <param name="pVal">The p val.</param>
        /// <param name="BubbleEvent">if set to <c>true</c> [bubble event].</param>
        protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Only clicks in Col0 record a row, and that row is the one
                // CALLAZA_m_DeleteUserMatrixRow deletes.
                if ((pVal.ItemUID == callaza_i_sMatrixFakt) && (pVal.Row > 0) && (pVal.ColUID == "Col0"))
                {
                    callaza_i_iMatrixRowFakt = pVal.Row;
                }
            }
            catch { }

            base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// DFXs the m_ ITE m_ PRESSE d_ before action FALSE.
        /// </summary>
        /// <param name="pVal">The p val.</param>
        /// <param name="BubbleEvent">if set to <c>true</c> [bubble event].</param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    // Item 3 runs the submit sequence: total, row-count check, method check, row
                    // validation, storage, confirmation, file creation, reports, then cleanup or
                    // close.
                    case "3":
                        decimal dTotal = CALLAZA_m_GetSelectedInvoicesValue();
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESUM", CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dTotal.ToString()));

                        bool bOK = true;
                        // bNotEmpty is true when there are no rows or the last row's Col3 is
                        // blank. Example: 1 row with blank Col3 gives true, and 1 < 2, so the
                        // message appears. 1 row with Col3 filled gives false, and 1 < 1 is false,
                        // so the check passes.
                        bool bNotEmpty = (callaza_i_sboMatrixFakt.RowCount == 0) || (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrixFakt, "Col3", callaza_i_sboMatrixFakt.RowCount) == "");
                        if ((bNotEmpty && (callaza_i_sboMatrixFakt.RowCount < 2)) ||
                            (!bNotEmpty && (callaza_i_sboMatrixFakt.RowCount < 1)))
                        {
                            bOK = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_02");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }

                        // The method from CALLAZA_EMET is checked even when the row-count test has
                        // already failed, so both messages can appear on one press.
                        if (!CALLAZA_m_SpecificValidationM(CALLAZA_p_Items[("CALLAZA_EMET")].CALLAZA_p_ValueConverted))
                            bOK = false;

                        if (bOK)
                        {
                            // The blank trailing row is dropped first, so it is neither reported
                            // as missing data nor stored.
                            if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrixFakt, "Col3", callaza_i_sboMatrixFakt.RowCount) == "")
                            {
                                callaza_i_sboMatrixFakt.DeleteRow(callaza_i_sboMatrixFakt.RowCount);
                            }

                            ArrayList alErrors = new ArrayList();
                            int iInvalidIBAN = 0;
                            for (int iRow = 1; iRow <= callaza_i_sboMatrixFakt.RowCount; iRow++)
                            {
                                // Cells turned red by an earlier press are set back to black;
                                // CALLAZA_m_ProcessEnabled turns them red again if they still
                                // fail.
                                if (_bVerifyIBAN)
                                {
                                    if (callaza_i_sboMatrixFakt.CommonSetting.GetCellFontColor(iRow, _iColumnIBAN) == _iColorR)
                                    {
                                        callaza_i_sboMatrixFakt.CommonSetting.SetCellFontColor(iRow, _iColumnIBAN, _iColorB);
                                    }
                                }

                                // Each row appends its messages to alErrors, and iInvalidIBAN
                                // counts only the IBAN-check failures among them.
                                CALLAZA_m_ProcessEnabled(iRow, ref alErrors, ref iInvalidIBAN);
                            }

                            // IBAN failures on their own only warn. With 3 errors of which 2 are
                            // IBAN ones, message 04 appears, then message 03 lists all 3 and stops
                            // the press. With 2 errors that are both IBAN ones, only message 04
                            // appears, bOK stays true and storage goes on.
                            if (alErrors.Count > 0)
                            {
                                if (iInvalidIBAN > 0)
                                {
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_04");
                                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", _sDatumIBAN).
                                        Replace("%par2%", "\r\n");
                                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }

                                if ((alErrors.Count - iInvalidIBAN) > 0)
                                {
                                    // bOK false skips storage entirely, so
                                    // CALLAZA_m_PrepareDataToBank is not called on this press.
                                    bOK = false;
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_03");
                                    foreach (string sError in alErrors)
                                        callaza_i_sErrMsg += sError;
                                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            
                        }
                        if (bOK)
                        {
                            // When the check returns false, its out message is shown in the else
                            // branch below and nothing is stored.
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_i_sErrMsg))
                            {
                                // Storage runs before the confirmation question, so answering No
                                // later deletes the rows just stored under callaza_i_sSeries.
                                if (CALLAZA_m_PrepareDataToBank())
                                {
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                                    if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                                    {
                                        string sPrefix = "";
                                        // C04O and C05O need an account prefix. Example:
                                        // CALLAZA_EUCET 12-3456/7890 is cut at the slash to
                                        // 12-3456, the part after the dash gives 3456, and padding
                                        // gives 0000003456. A value without a slash makes
                                        // Substring throw, which lands in the outer catch.
                                        if (callaza_i_sStrOut == "C04O" || callaza_i_sStrOut == "C05O")
                                        {
                                            sPrefix = CALLAZA_p_Items[("CALLAZA_EUCET")].CALLAZA_p_ValueConverted;
                                            sPrefix = sPrefix.Substring(0, sPrefix.IndexOf("/"));
                                            if (sPrefix.IndexOf("-") > -1)
                                                sPrefix = sPrefix.Substring(sPrefix.IndexOf("-") + 1);
                                            sPrefix = sPrefix.PadLeft(10, '0');
                                        }

                                        bool bLongPozn;
                                        // bLongPozn is an out flag from the file builder. Together
                                        // with bOK, it decides below whether the stored rows are
                                        // deleted and whether the form stays open.
                                        bOK = CALLAZA_p_Bussiness.CALLAZA_m_CreateFileToBank(callaza_i_sMet,
                                            callaza_i_clsFVPZP.CALLAZA_p_FormParams["CALLAZA_HGRP"].ToString() == "Y",
                                            "PZP",
                                            callaza_i_sStrOut,
                                            callaza_i_sSeries,
                                            sPrefix, out bLongPozn);

                                        // Payee reports run only with HGRP Y, the HPA flag on and
                                        // a successful file. _bPAS chooses between one export per
                                        // card code and one report with an empty card code.
                                        if ((callaza_i_clsFVPZP.CALLAZA_p_FormParams["CALLAZA_HGRP"].ToString() == "Y") && callaza_i_bPA & bOK)
                                        {
                                            _sRptExportFile = "";
                                            if (_bPAS)
                                            {
                                                try
                                                {
                                                    // @Series is replaced by the raw series text.
                                                    // DISTINCT on the card code gives one row per payee,
                                                    // and the BNAS_TAKOP of row 0 picks one file-name
                                                    // prefix for all exports.
                                                    string sSqlPlatAvizoList = "SELECT DISTINCT \"U_WELRILIO_CardCode\",U_WELRILIO_TAKOP AS BNAS_TAKOP FROM \"@WELRILIO_BABO1\" ,\"@WELRILIO_BNAS\" WHERE \"U_WELRILIO_Series\"=@Series ORDER BY 1";
                                                    _dtRptExport = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSqlPlatAvizoList.Replace("@Series", callaza_i_sSeries));
                                                    if (_dtRptExport != null && _dtRptExport.Rows.Count > 0)
                                                    {
                                                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_06");
                                                        CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Warning);

                                                        _sRptExportFileAvizo = "";
                                                        if (_dtRptExport.Rows[0]["BNAS_TAKOP"].ToString() == "Y") _sRptExportFileAvizo = "AdviceOfPay";
                                                        else _sRptExportFileAvizo = "PlatAvizo";

                                                        string sExportFile = "";
                                                        foreach (DataRow oRowCardCode in _dtRptExport.Rows)
                                                        {
                                                            // Example: series 15, card code C001 and prefix
                                                            // PlatAvizo give the reports directory path followed
                                                            // by PlatAvizo_15_C001.pdf. Each call waits for the
                                                            // previous report thread, so the exports run one
                                                            // after another.
                                                            sExportFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + _sRptExportFileAvizo + "_" + callaza_i_sSeries.ToString() + "_" + oRowCardCode[0].ToString() + ".pdf";
                                                            CALLAZA_m_TlacPlatAviza(callaza_i_sSeries, oRowCardCode[0].ToString(), sExportFile);
                                                        }

                                                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_05");
                                                        // The closing message shows the wildcard pattern of
                                                        // the written files and their count, which equals
                                                        // the number of distinct card codes.
                                                        callaza_i_sErrMsg += CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + _sRptExportFileAvizo + "_" + callaza_i_sSeries.ToString() + "_*.pdf";
                                                        callaza_i_sErrMsg += " (" + _dtRptExport.Rows.Count.ToString() + ")";
                                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    callaza_i_sErrMsg = ex.Message;
                                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                                }
                                                finally
                                                {
                                                    // The table is released and the status bar cleared
                                                    // whether the export succeeded or failed.
                                                    CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(_dtRptExport);
                                                    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                                                }
                                            }
                                            else
                                            {
                                                // Non-export case: a single report with an empty
                                                // card code and an empty export path.
                                                CALLAZA_m_TlacPlatAviza(callaza_i_sSeries, "", "");
                                            }
                                        }
                                        // This report starts after the payee reports and waits for
                                        // the last of them through its Join.
                                        if (callaza_i_bPrPap & bOK)
                                        {
                                            CALLAZA_m_TlacPrikaz(callaza_i_sSeries);
                                        }

                                        // The stored rows are kept and the form closed only when
                                        // the file was created and bLongPozn is false. Otherwise
                                        // the series rows are deleted and the form stays open.
                                        if (bLongPozn || !bOK)
                                        {
                                            //Vymaz PreBankPaymentOrderAdvice
                                            if (callaza_i_sSeries != "")
                                            {
                                                // callaza_parameter1 takes the series, and the
                                                // literal 0 goes into callaza_parameter2, here and
                                                // in the two other deletion spots.
                                                string sSQLquery = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter1", callaza_i_sSeries);
                                                sSQLquery = sSQLquery.Replace("callaza_parameter2", "0");
                                                CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSQLquery);
                                            }
                                        }
                                        else
                                        {
                                            CALLAZA_p_SboForm.Close();
                                        }
                                    }
                                    else
                                    {
                                        //Vymaz PreBankPaymentOrderAdvice
                                        if (callaza_i_sSeries != "")
                                        {
                                            // Reached when the user declines the confirmation
                                            // after storage; the rows just stored are deleted.
                                            string sSQLquery = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter1", callaza_i_sSeries);
                                            sSQLquery = sSQLquery.Replace("callaza_parameter2", "0");
                                            CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSQLquery);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                        break;
                    case "4": //Cancel
                        CALLAZA_p_SboForm.Close();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception in the submit path shows its message and deletes the rows of the
                // current series. An empty series skips the delete.
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
                if (callaza_i_sSeries != "")
                {
                    string sSQLquery = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter1", callaza_i_sSeries);
                    sSQLquery = sSQLquery.Replace("callaza_parameter2", "0");
                    CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSQLquery);
                }
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion
        #region Functions

        /// <summary>
        /// DFXs the m_ load form.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {

                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                string sSQLQuery;

                string sLocalCurrencyCode = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;

                // The parent supplies the method, the date later written as both DueDate and
                // DateReq, the HOkaP flag and two Y/N print flags. The two remaining flags come
                // from the business settings.
                callaza_i_sMet = callaza_i_clsFVPZP.CALLAZA_p_FormParams["CALLAZA_CMET"].ToString();
                callaza_i_sDSpl = callaza_i_clsFVPZP.CALLAZA_p_FormParams["CALLAZA_EDSPL"].ToString();
                callaza_i_sOkamzP = callaza_i_clsFVPZP.CALLAZA_p_FormParams["CALLAZA_HOkaP"].ToString();
                callaza_i_bPrPap = callaza_i_clsFVPZP.CALLAZA_p_FormParams["CALLAZA_HPRP"].ToString() == "Y";
                callaza_i_bPA = callaza_i_clsFVPZP.CALLAZA_p_FormParams["CALLAZA_HPA"].ToString() == "Y";
                _bPAS = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_TAS"].ToString() == "Y";
                _bDlhyVarSym = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_DVS"].ToString() == "Y";

                // The data query gets the method and the CMEN parameter. CALLAZA_ESTR is read only
                // after the data supply is loaded and positioned on its first record.
                sSQLQuery = callaza_i_sSelectForm.Replace("callaza_parameter1", callaza_i_sMet);
                sSQLQuery = sSQLQuery.Replace("callaza_parameter2", callaza_i_clsFVPZP.CALLAZA_p_FormParams["CALLAZA_CMEN"].ToString());

                CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(sSQLQuery);
                CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

                callaza_i_sStr = CALLAZA_p_Items[("CALLAZA_ESTR")].CALLAZA_p_ValueConverted;

                // CALLAZA_ESTR must hold at least two ;-separated parts, the format code and the
                // bank code. Example: K01;1234 gives FormCodeO K01, BankCode 1234 and
                // callaza_i_sStrOut K01O. Fewer parts throw and end the load in the catch.
                string[] aStr = callaza_i_sStr.Split(';');

                // Hashtable.Add throws on a duplicate key, so this method can run only once per
                // form instance.
                callaza_i_htStr.Add("FormCodeO", aStr[0]);
                callaza_i_htStr.Add("BankCode", aStr[1]);
                callaza_i_htStr.Add("FormCodeI", "");

                callaza_i_sStrOut = "";
                callaza_i_sStrOut += callaza_i_htStr["FormCodeO"].ToString();
                callaza_i_sStrOut += "O";

                // CurrType is looked up by format code and bank code. Z and G each set one
                // currency flag; any other value, an empty result included, clears both.
                string sSQLQuery2 = callaza_i_sSelectCurrType.Replace("callaza_parameter1", callaza_i_sStrOut);
                sSQLQuery2 = sSQLQuery2.Replace("callaza_parameter2", callaza_i_htStr["BankCode"].ToString());
                string sCurrType = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSQLQuery2);

                callaza_i_htStr.Add("CurrType", sCurrType);

                if (sCurrType == "Z")
                {
                    callaza_i_bZahrMet = true;
                    callaza_i_bVseobMet = false;
                }
                else if(sCurrType == "G")
                {
                    callaza_i_bZahrMet = false;
                    callaza_i_bVseobMet = true;
                }
                else
                {
                    callaza_i_bZahrMet = false;
                    callaza_i_bVseobMet = false;
                }

                callaza_i_clsMatrixFakt = CALLAZA_p_Matrixes[(callaza_i_sMatrixFakt)];
                callaza_i_sboMatrixFakt = callaza_i_clsMatrixFakt.CALLAZA_p_SboMatrix;

                // The matrix is cleared before Col10 gets its valid values and before the first
                // row is added.
                callaza_i_clsMatrixFakt.CALLAZA_m_Clear();

                // Col10 is a combo whose choices come from the bank query;
                // CALLAZA_m_PrepareDataToBank later reads its Selected.Value.
                sSQLQuery = callaza_i_sSelectVV_Banky;
                CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrixFakt, "Col10", sSQLQuery, false);

                SAPbouiCOM.Column sboColumnCF = callaza_i_sboMatrixFakt.Columns.Item("Col9");
                // Formats in the first group hide the Col9 charges column. Those in the second
                // group show it and load its choices from the charges query. Codes in neither
                // group leave Col9 as the form defines it.
                switch (callaza_i_sStrOut)
                {
                    case "K01O":
                    case "G01O":
                    case "V01O":
                    case "M01O":
                    case "M03O":
                    case "A01O":
                    case "C01O":
                    case "D01O":
                    case "C04O":
                    case "P01O":
                        sboColumnCF.Visible = false;
                        break;

                    case "G02O":
                    case "G03O":
                    case "V02O":
                    case "M02O":
                    case "M04O":
                    case "C02O":
                    case "D02O":
                    case "C03O":
                    case "S01O":
                    case "C05O":
                    case "S02O":
                    case "G04O":
                    case "C06O":
                    case "C07O":
                    case "S03O":
                    case "A02O":
                    case "S04O":
                    case "B01O":
                    case "M05O":
                        sboColumnCF.Visible = true;
                        sSQLQuery = callaza_i_sSelectVV_Charges.Replace("callaza_parameter", callaza_i_sStrOut);
                        CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrixFakt, "Col9", sSQLQuery, false);
                        sSQLQuery = callaza_i_sSelectVV_Charges_Dflt.Replace("callaza_parameter", callaza_i_sStrOut);
                        // For the charge group, the setting-based _bDlhyVarSym is overwritten: it
                        // is true only for M04O with p_DlhyVarSym on. It feeds the Col5 check in
                        // CALLAZA_m_ProcessEnabled.
                        _bDlhyVarSym = (callaza_i_sStrOut == "M04O") && CALLAZA_p_Bussiness.p_DlhyVarSym;
                        break;
                }
                // Exactly one of Col4 and Col4_1 is visible: Col4 when neither currency flag is
                // set, and Col4_1 otherwise.
                callaza_i_sboMatrixFakt.Columns.Item("Col4").Visible = !callaza_i_bZahrMet && !callaza_i_bVseobMet;
                callaza_i_sboMatrixFakt.Columns.Item("Col4_1").Visible = ! callaza_i_sboMatrixFakt.Columns.Item("Col4").Visible;

                // Sets the longest allowed Col11 text: 35 for most formats, 20 for D01O and 24 for
                // P01O. Any other code, M05O included, gets 0 and Col11 is hidden.
                // CALLAZA_m_ProcessEnabled then flags any non-empty Col11.
                switch (callaza_i_sStrOut)
                {
                    case "K01O":
                    case "G01O":
                    case "G02O":
                    case "G03O":
                    case "V01O":
                    case "V02O":
                    case "M01O":
                    case "M03O":
                    case "M02O":
                    case "M04O":
                    case "A01O":
                    case "A02O":
                    case "C01O":
                    case "C02O":
                    case "D02O":
                    case "C03O":
                    case "S01O":
                    case "C04O":
                    case "C05O":
                    case "S02O":
                    case "G04O":
                    case "C06O":
                    case "C07O":
                    case "S03O":
                    case "S04O":
                    case "B01O":
                        _iPoznMaxLength = 35;
                        break;
                    case "D01O":
                        _iPoznMaxLength = 20;
                        break;
                    case "P01O":
                        _iPoznMaxLength = 24;
                        break;
                    default:
                        _iPoznMaxLength = 0;
                        callaza_i_sboMatrixFakt.Columns.Item("Col11").Visible = false;
                        break;
                }

                callaza_i_sboMatrixFakt.AutoResizeColumns();
                
                // Col2 gets a choose-from-list with a CardCode NOT NULL condition; its picks are
                // handled under the UID CALLAZA_CFL_KOD.
                callaza_i_sboCFL_KOD = CALLAZA_m_SetCFL_Column(CALLAZA_p_SboForm, 
                    callaza_i_sMatrixFakt,
                    "Col2",
                    "CALLAZA_CFL_KOD",
                    "2",
                    "CardCode", BoConditionOperation.co_NOT_NULL,
                    "CardCode");

                // One blank row is added and its Col3 clicked, so entry can start at once.
                callaza_i_clsMatrixFakt.CALLAZA_m_AddRow();
                callaza_i_sboMatrixFakt.Columns.Item("Col3").Cells.Item(1).Click();

                // The two context-menu captions are loaded here; until this point they are the
                // empty strings set by the constructor.
                callaza_i_sMenuCALLAZA_1292 = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01");
                callaza_i_sMenuCALLAZA_1293 = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_02");

                // IBAN checking is turned on only when the parent gives a non-empty date and
                // Col4_1 is visible. _iColumnIBAN then holds the numeric index that the cell color
                // calls take in place of a UID.
                _sDatumIBAN = callaza_i_clsFVPZP.p_DatumIBAN;
                if (_sDatumIBAN != "")
                {
                    for (int i = 0; i < callaza_i_sboMatrixFakt.Columns.Count; i++)
                    {
                        if (callaza_i_sboMatrixFakt.Columns.Item(i).UniqueID == "Col4_1")
                        {
                            if (callaza_i_sboMatrixFakt.Columns.Item("Col4_1").Visible == false)
                            {
                                break;
                            }
                            _iColumnIBAN = i;
                            _bVerifyIBAN = true;
                            break;
                        }
                    }
                }

                if (!CALLAZA_p_SboForm.Selected)
                {
                    CALLAZA_p_SboForm.Select();
                }
                // After the form is selected, it is set to OK mode.
                CALLAZA_m_ModeOk();
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }
        }

        /// <summary>
        /// DFXs the m_ arrang e_ ESUM.
        /// </summary>
        private void CALLAZA_m_ArrangeESUM()
        {
            try
            {
                // CALLAZA_ESUM is sized to Col8 and placed at its left edge. That edge is the
                // matrix left plus the widths of Col0, Col1, Col2, Col3, Col10, the visible
                // account column, Col5, Col6 and Col7.
                CALLAZA_p_Items[("CALLAZA_ESUM")].CALLAZA_p_SboItem.Width = callaza_i_sboMatrixFakt.Columns.Item("Col8").Width;

                int iLeft;

                iLeft = callaza_i_clsMatrixFakt.CALLAZA_p_SboItem.Left + 
                        callaza_i_sboMatrixFakt.Columns.Item("Col0").Width +
                        callaza_i_sboMatrixFakt.Columns.Item("Col1").Width +
                        callaza_i_sboMatrixFakt.Columns.Item("Col2").Width +
                        callaza_i_sboMatrixFakt.Columns.Item("Col3").Width +
                        callaza_i_sboMatrixFakt.Columns.Item("Col10").Width +
                        callaza_i_sboMatrixFakt.Columns.Item((callaza_i_bZahrMet || callaza_i_bVseobMet)? "Col4_1" : "Col4").Width +
                        callaza_i_sboMatrixFakt.Columns.Item("Col5").Width +
                        callaza_i_sboMatrixFakt.Columns.Item("Col6").Width +
                        callaza_i_sboMatrixFakt.Columns.Item("Col7").Width;

                // If the field would overflow the client area, it is pinned 5 units from the right
                // edge. Example: client width 800, field width 100 and computed left 750 give 855
                // > 800, so left becomes 800 - 100 - 5 = 695.
                if (((iLeft + CALLAZA_p_Items[("CALLAZA_ESUM")].CALLAZA_p_SboItem.Width)+5) > CALLAZA_p_SboForm.ClientWidth)
                {
                    iLeft = CALLAZA_p_SboForm.ClientWidth - CALLAZA_p_Items[("CALLAZA_ESUM")].CALLAZA_p_SboItem.Width-5;
                }

                CALLAZA_p_Items[("CALLAZA_ESUM")].CALLAZA_p_SboItem.Left = iLeft;
            }
            catch { }
        }

        /// <summary>
        /// DFXs the m_ proces s_ enabled.
        /// </summary>
        /// <param name="callaza_a_iRow">The callaza a i row.</param>
        /// <param name="callaza_a_alErrors">The callaza a al errors.</param>
        /// <param name="a_iInvalidIBAN">The count of invalid IBANs.</param>
        private void CALLAZA_m_ProcessEnabled(int callaza_a_iRow, ref ArrayList callaza_a_alErrors, ref int a_iInvalidIBAN)
        {

            try
            {
                // Each failed check adds one text of the form newline, #row, message, so the
                // item-3 handler can list the failures of all rows at once.
                string sRC = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col3", callaza_a_iRow).Trim();

                if (sRC == "")
                    callaza_a_alErrors.Add("\n#" + callaza_a_iRow.ToString() + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessEnabled_01"));

                sRC = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col10", callaza_a_iRow).Trim();
                if (sRC == "")
                    callaza_a_alErrors.Add("\n#" + callaza_a_iRow.ToString() + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessEnabled_10"));

                // Under either currency flag only Col4_1 is required. Otherwise Col4 is required
                // and must also pass CALLAZA_m_CheckModulo11 on the prefix and account parsed from
                // it.
                if (callaza_i_bZahrMet || callaza_i_bVseobMet)
                {
                    sRC = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col4_1", callaza_a_iRow).Trim();
                    if (sRC == "")
                        callaza_a_alErrors.Add("\n#" + callaza_a_iRow.ToString() + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessEnabled_02"));
                }
                else
                {
                    sRC = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col4", callaza_a_iRow).Trim();
                    if (sRC == "")
                        callaza_a_alErrors.Add("\n#" + callaza_a_iRow.ToString() + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessEnabled_03"));
                    else
                    {
                        if (CALLAZA_p_Bussiness.CALLAZA_m_CheckModulo11(CALLAZA_p_Bussiness.CALLAZA_m_GetPrefixAndAccountFromComplex(sRC)) == false)
                        {
                            callaza_a_alErrors.Add("\n#" + callaza_a_iRow.ToString() + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessEnabled_04"));
                        }
                    }
                }



                // Col5 is always checked with length 10, and _bDlhyVarSym is passed through. Col6
                // (length 4) and Col7 (length 10) are optional: their messages appear only when
                // the value is non-empty. That test runs after the call, on sRC as the by-ref call
                // left it.
                sRC = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5", callaza_a_iRow).Trim();
                if (CALLAZA_p_Bussiness.CALLAZA_m_IsVariableSymbolValid(ref sRC, 10, false, _bDlhyVarSym) == false)
                    callaza_a_alErrors.Add("\n#" + callaza_a_iRow.ToString() + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessEnabled_05"));

                sRC = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col6", callaza_a_iRow).Trim();
                if ((CALLAZA_p_Bussiness.CALLAZA_m_IsVariableSymbolValid(ref sRC, 4, false, false) == false) && (sRC.Trim()!=""))
                    callaza_a_alErrors.Add("\n#" + callaza_a_iRow.ToString() + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessEnabled_06"));

                sRC = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col7", callaza_a_iRow).Trim();
                if ((CALLAZA_p_Bussiness.CALLAZA_m_IsVariableSymbolValid(ref sRC, 10, false, false) == false) && (sRC.Trim() != ""))
                    callaza_a_alErrors.Add("\n#" + callaza_a_iRow.ToString() + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessEnabled_07"));

                // The Col8 text is converted to SQL number format and parsed; a zero or negative
                // amount is reported.
                decimal doNumber = base.CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col8", callaza_a_iRow)));
                if (doNumber <= 0)
                    callaza_a_alErrors.Add("\n#" + callaza_a_iRow.ToString() + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessEnabled_08"));

                // The limit comes from CALLAZA_m_LoadForm, and the message's %par1% is replaced by
                // it.
                sRC = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col11", callaza_a_iRow).Trim();
                if (sRC.Length > _iPoznMaxLength)
                    callaza_a_alErrors.Add("\n#" + callaza_a_iRow.ToString() + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessEnabled_11").Replace("%par1%", _iPoznMaxLength.ToString()));


                // Col9 is required for exactly the formats whose Col9 column CALLAZA_m_LoadForm
                // made visible.
                switch (callaza_i_sStrOut)
                {
                    case "K01O":
                    case "G01O":
                    case "V01O":
                    case "M01O":
                    case "M03O":
                    case "A01O":
                    case "C01O":
                    case "D01O":
                    case "C04O":
                    case "P01O":
                        break;
                    case "G02O":
                    case "G03O":
                    case "V02O":
                    case "M02O":
                    case "M04O":
                    case "C02O":
                    case "D02O":
                    case "C03O":
                    case "S01O":
                    case "C05O":
                    case "S02O":
                    case "G04O":
                    case "C06O":
                    case "C07O":
                    case "S03O":
                    case "A02O":
                    case "S04O":
                    case "B01O":
                    case "M05O":
                        sRC = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col9", callaza_a_iRow).Trim();
                        if (sRC == "")
                            callaza_a_alErrors.Add("\n#" + callaza_a_iRow.ToString() + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessEnabled_09"));
                        break;
                }

                CALLAZA_m_SpecificValidation(callaza_a_iRow, ref callaza_a_alErrors);

                // With IBAN checking on, m_ObuValidation gets the Col2 value, the Col4_1 value and
                // the parent's IBAN date. A non-empty result counts as an IBAN failure, and
                // bColorIBAN decides whether the cell turns red.
                string sObuValidationError = "";
                if (_bVerifyIBAN)
                {
                    string sBankKey = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col2", callaza_a_iRow);
                    string sAcct = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col4_1", callaza_a_iRow);
                    bool bColorIBAN = false;
                    sObuValidationError = CALLAZA_p_Bussiness.m_ObuValidation(sBankKey, sAcct, _sDatumIBAN, ref bColorIBAN);
                    if (sObuValidationError != "")
                    {
                        a_iInvalidIBAN ++;
                        callaza_a_alErrors.Add("\n#" + callaza_a_iRow.ToString() + sObuValidationError);
                        if (bColorIBAN)
                        {
                            callaza_i_sboMatrixFakt.CommonSetting.SetCellFontColor(callaza_a_iRow, _iColumnIBAN, _iColorR);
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
        /// DFXs the m_ specifi c_ validation.
        /// </summary>
        /// <param name="callaza_a_iRow">The callaza a i row.</param>
        /// <param name="callaza_a_alErrors">The callaza a al errors.</param>
        private void CALLAZA_m_SpecificValidation(int callaza_a_iRow, ref ArrayList callaza_a_alErrors)
        {
            try
            {
                ArrayList alErrors = new ArrayList();

                string sResult = "";

                // The partner query runs only under a currency flag or for C06O, with the Col10
                // value and its single quotes doubled.
                if (callaza_i_bZahrMet || callaza_i_bVseobMet || callaza_i_sStrOut == "C06O")
                {
                    string sPartner = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col10", callaza_a_iRow);
                    string sSQLQueryPartner = callaza_i_sSelectValidPartner.Replace("callaza_parameter1", sPartner.Replace("'", "''"));
                    sResult = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSQLQueryPartner);
                }

                // S01O, S02O, C06O and S03O require a non-empty query result. For the three S
                // codes the query runs only under a currency flag; without one, sResult stays
                // empty and the message is always added.
                switch (callaza_i_sStrOut)
                {
                    case "K01O":
                    case "G01O":
                    case "V01O":
                    case "M01O":
                    case "M03O":
                    case "A01O":
                    case "C01O":
                    case "D01O":
                    case "C04O":
                        break;
                    case "S01O":
                    case "S02O":
                    case "C06O":
                    case "S03O":
                        if (sResult == "")
                            alErrors.Add("CALLAZA_m_SpecificValidation_01");

                        break;
                }

                // Message keys are turned into text here and prefixed with the row, like the other
                // row messages.
                if (alErrors.Count > 0)
                {
                    foreach (string sError in alErrors)
                    {
                        callaza_a_alErrors.Add("\n#" + callaza_a_iRow.ToString() + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, sError));
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;    
            }
        }

        /// <summary>
        /// DFXs the m_ specifi c_ validatio n_ M.
        /// </summary>
        /// <param name="callaza_a_sMet">The callaza a S met.</param>
        private bool CALLAZA_m_SpecificValidationM(string callaza_a_sMet)
        {
            // Returns false, after showing a message, when the method has no validation row or any
            // format rule fails. All failed rules are joined into one message headed by key 01.
            bool bResult = true;
            System.Data.DataTable dtValid = null;
            string sErrMsg;
            try
            {
                ArrayList alErrors = new ArrayList();
               
                string callaza_a_sSelectValid = "";

                // The CALLAZA_EMET method code fills the template's parameter, and row 0 of the
                // result supplies the swift and iban columns.
                callaza_a_sSelectValid = callaza_i_sSelectValidMe2.Replace("callaza_parameter", callaza_a_sMet); 

                dtValid = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectValid);
                if (dtValid != null && dtValid.Rows.Count > 0)
                {
                    // Rules per format: the first group needs nothing. M02O, M04O, D02O, C03O,
                    // C06O, C07O and M05O need swift. S01O to S04O need swift, iban and form
                    // currency EUR. P01O needs iban and EUR. Codes in no case pass.
                    switch (callaza_i_sStrOut)
                    {
                        case "K01O":
                        case "G01O":
                        case "V01O":
                        case "M01O":
                        case "M03O":
                        case "A01O":
                        case "A02O":
                        case "C01O":
                        case "D01O":
                        case "G02O":
                        case "G03O":
                        case "V02O":
                        case "C02O":
                        case "C04O":
                        case "C05O":
                        case "G04O":
                        case "B01O":
                            break;
                        case "M02O":
                        case "M04O":
                        case "D02O":
                        case "C03O":
                        case "C06O":
                        case "C07O":
                        case "M05O":
                            if (dtValid.Rows[0]["swift"].ToString() == "") alErrors.Add("CALLAZA_m_SpecificValidationM_02");
                            break;
                        case "S01O":
                        case "S02O":
                        case "S03O":
                        case "S04O":
                            if (dtValid != null && dtValid.Rows.Count > 0)
                            {
                                if (dtValid.Rows[0]["swift"].ToString() == "") alErrors.Add("CALLAZA_m_SpecificValidationM_02");
                                if (dtValid.Rows[0]["iban"].ToString() == "") alErrors.Add("CALLAZA_m_SpecificValidationM_03");
                                if (CALLAZA_p_Items[("CALLAZA_EMEN")].CALLAZA_p_ValueConverted != "EUR") alErrors.Add("CALLAZA_m_SpecificValidationM_05");
                            }
                            else
                            {
                                bResult = false;
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SpecificValidationM_04");
                                CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                            break;
                        case "P01O":
                            if (dtValid != null && dtValid.Rows.Count > 0)
                            {
                                if (dtValid.Rows[0]["iban"].ToString() == "") alErrors.Add("CALLAZA_m_SpecificValidationM_03");
                                if (CALLAZA_p_Items[("CALLAZA_EMEN")].CALLAZA_p_ValueConverted != "EUR") alErrors.Add("CALLAZA_m_SpecificValidationM_05");
                            }
                            else
                            {
                                bResult = false;
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SpecificValidationM_04");
                                CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                            break;
                    }
                }
                else
                {
                    // No row for the method stops the press with message 04 before any format rule
                    // is checked.
                    bResult = false;
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SpecificValidationM_04");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }

                if (alErrors.Count > 0)
                {
                    bResult = false;
                    sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SpecificValidationM_01");
                    foreach (string sError in alErrors)
                    {
                        sErrMsg = sErrMsg + "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, sError);
                    }
                    CALLAZA_p_SboApplication.MessageBox(sErrMsg, 1, "", "", "");
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The table is released on every path, the rethrow included.
                CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(dtValid);
            }
            return bResult;

        }

        /// <summary>
        /// DFXs the m_ gt sel inv value.
        /// </summary>
        /// <returns>System.Decimal.</returns>
        private decimal CALLAZA_m_GetSelectedInvoicesValue()
        {
            // Sums Col8 over all rows. An exception ends the loop, and the total gathered so far
            // is returned. Example: rows of 100 and 20 give 120.
            decimal callaza_a_Total = new decimal();
            try
            {
                SAPbouiCOM.Cells oCells = callaza_i_sboMatrixFakt.Columns.Item("Col8").Cells;

                for (int iRow = 1; iRow <= callaza_i_sboMatrixFakt.RowCount; iRow++)
                {
                    // Each cell is read as an EditText through Specific and parsed with
                    // CALLAZA_m_ParseDecimal.
                    SAPbouiCOM.EditText oTextBox = (SAPbouiCOM.EditText)(oCells.Item(iRow).Specific);
                    callaza_a_Total = callaza_a_Total + CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(oTextBox.Value);
                }
            }
            catch { }

            return callaza_a_Total;
        }

        /// <summary>
        /// DFXs the m_ prepar e_ data to bank.
        /// </summary>
        /// <returns><c>true</c> if the payment rows were stored, <c>false</c> otherwise.</returns>
        private bool CALLAZA_m_PrepareDataToBank()
        {
            bool bResult = false;

            try
            {
                bool bReply = true;
                // Mena is the format's CurrType. mCurr is T when the form currency equals the
                // local currency, otherwise Z. Example: local EUR and form USD give mCurr Z; with
                // CurrType T the user is asked (message 04), and No stops storage. CurrType G
                // never prompts.
                string Mena = callaza_i_htStr["CurrType"].ToString();
                string mCurr;


                if (CALLAZA_p_Items[("CALLAZA_EMEN")].CALLAZA_p_ValueConverted == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    mCurr = "T";
                }
                else
                {
                    mCurr = "Z";
                }

                if (mCurr != Mena && Mena == "T")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_PrepareDataToBank_04");
                    bReply = (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1);
                }
                else if (mCurr != Mena && Mena == "Z")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_PrepareDataToBank_03");
                    bReply = (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1);
                }

                if (!bReply)
                {
                    return bResult;
                }

                int iGrouped;
                // HGRP Y writes 1 into every row's Grouped value, and anything else writes 0.
                if (callaza_i_clsFVPZP.CALLAZA_p_FormParams["CALLAZA_HGRP"].ToString() == "Y")
                {
                    iGrouped = 1;
                }
                else
                {
                    iGrouped = 0;
                }

                string sCurrC = CALLAZA_p_Items["CALLAZA_EMEN"].CALLAZA_p_ValueConverted;
                // The ordering account is the method's account number, then /, then the bank code
                // from CALLAZA_ESTR. Whether the format is M04O is passed to the account lookup.
                string sAcctK = CALLAZA_p_Bussiness.CALLAZA_m_GetAccountNumber(callaza_i_sMet, callaza_i_sStrOut == "M04O") + "/" + callaza_i_htStr["BankCode"].ToString();
                string sSql, sPartnerBankKey, sPartnerBankAccount;
                // These rows carry no source document, so type XX and document number and entry 0
                // are written.
                string sInvType = "XX";
                string sDocNum = "0";
                string sDocEntry = "0";
                int iUserSign = CALLAZA_p_SboCompany.UserSignature;
                string sDateCur = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                string sAccount, sIBAN, sVarSym, sSpecSym, sSpecSign, sDateReq, sPozn, sCharges, sRefNum;
                string sInstP = (callaza_i_sOkamzP == "Y") ? "1" : "0";

                bReply = true;
                ArrayList alStatements = new ArrayList();

                // One INSERT text per row is built now with callaza_parameter(Series) still in it,
                // because the series is known only after the allocation procedure runs.
                for (int iRow = 1; iRow <= callaza_i_sboMatrixFakt.RowCount; iRow++)
                {
                    sPartnerBankKey = ((SAPbouiCOM.EditText)(callaza_i_sboMatrixFakt.Columns.Item("Col2").Cells.Item(iRow).Specific)).String;
                    sPartnerBankAccount = CALLAZA_p_Bussiness.CALLAZA_m_GetStringAsSqlString(((SAPbouiCOM.EditText)(callaza_i_sboMatrixFakt.Columns.Item("Col3").Cells.Item(iRow).Specific)).String);
                    // Col10 is read through its combo's Selected.Value; CALLAZA_m_ProcessEnabled
                    // has already required that cell to be non-empty.
                    string sPartnerBankCuntryCode = ((SAPbouiCOM.ComboBox)(callaza_i_sboMatrixFakt.Columns.Item("Col10").Cells.Item(iRow).Specific)).Selected.Value;
                    sAccount = ((SAPbouiCOM.EditText)(callaza_i_sboMatrixFakt.Columns.Item("Col4").Cells.Item(iRow).Specific)).String;
                    sIBAN = ((SAPbouiCOM.EditText)(callaza_i_sboMatrixFakt.Columns.Item("Col4_1").Cells.Item(iRow).Specific)).String;
                    // The variable symbol is padded and cut to exactly 10 characters: 123 becomes
                    // 0000000123, and a 12-character text keeps its first 10. RefNum keeps the raw
                    // Col5 text.
                    sVarSym = ((SAPbouiCOM.EditText)(callaza_i_sboMatrixFakt.Columns.Item("Col5").Cells.Item(iRow).Specific)).String.PadLeft(10, '0');
                    sVarSym = sVarSym.Substring(0, 10);
                    sRefNum = ((SAPbouiCOM.EditText)(callaza_i_sboMatrixFakt.Columns.Item("Col5").Cells.Item(iRow).Specific)).String.ToString();
                    // Col6 is zero-padded to 4 and Col7 to 10, so an empty Col6 becomes 0000.
                    sSpecSym = ((SAPbouiCOM.EditText)(callaza_i_sboMatrixFakt.Columns.Item("Col6").Cells.Item(iRow).Specific)).String.PadLeft(4, '0');
                    sSpecSign = ((SAPbouiCOM.EditText)(callaza_i_sboMatrixFakt.Columns.Item("Col7").Cells.Item(iRow).Specific)).String.PadLeft(10, '0');
                    string sDocTotal = ((SAPbouiCOM.EditText)(callaza_i_sboMatrixFakt.Columns.Item("Col8").Cells.Item(iRow).Specific)).String;
                    // Charges come from Col9 only when LoadForm showed that column; otherwise an
                    // empty string is stored.
                    if(callaza_i_sboMatrixFakt.Columns.Item("Col9").Visible)
                        sCharges= ((SAPbouiCOM.ComboBox)(callaza_i_sboMatrixFakt.Columns.Item("Col9").Cells.Item(iRow).Specific)).Selected.Value;
                    else sCharges = "";
                    sDateReq = callaza_i_sDSpl;
                    sPozn = ((SAPbouiCOM.EditText)(callaza_i_sboMatrixFakt.Columns.Item("Col11").Cells.Item(iRow).Specific)).String;

                    sSql = callaza_i_sSelectInsertBABO1;

                    // Each placeholder ends in ), so callaza_parameter(Amount) cannot match inside
                    // callaza_parameter(AmountS), and neither can (Account) inside (AccountF) or
                    // (Date) inside (DateReq). Text values get their single quotes doubled; the
                    // Col3 value went through CALLAZA_m_GetStringAsSqlString instead.
                    sSql = sSql.Replace("callaza_parameter(CardCode)", sPartnerBankKey.Replace("'", "''"))
                               .Replace("callaza_parameter(CardName)", sPartnerBankAccount)
                               .Replace("callaza_parameter(VarSym)", sVarSym.Replace("'", "''"))
                               .Replace("callaza_parameter(ConsSym)", sSpecSym.Replace("'", "''"))
                               .Replace("callaza_parameter(SpecSym)", sSpecSign.Replace("'", "''"))
                               .Replace("callaza_parameter(BankCode)", sPartnerBankCuntryCode.Replace("'", "''"))
                               .Replace("callaza_parameter(Account)", sAccount.Replace("'", "''"))
                               .Replace("callaza_parameter(DocCur)", sCurrC)
                               .Replace("callaza_parameter(DocNum)", sDocNum)
                               .Replace("callaza_parameter(Amount)", CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(sDocTotal))
                               .Replace("callaza_parameter(AmountS)", CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(sDocTotal))
                               .Replace("callaza_parameter(InvType)", sInvType)
                               .Replace("callaza_parameter(Grouped)", iGrouped.ToString())
                               .Replace("callaza_parameter(AccountF)", sAcctK)
                               .Replace("callaza_parameter(DueDate)", sDateReq)
                               .Replace("callaza_parameter(Charges)", sCharges.Replace("'", "''"))
                               .Replace("callaza_parameter(DocEntry)", sDocEntry)
                               .Replace("callaza_parameter(UserSign)", iUserSign.ToString())
                               .Replace("callaza_parameter(Date)", sDateCur)
                               .Replace("callaza_parameter(PayMethCod)", callaza_i_sMet)
                               .Replace("callaza_parameter(IBAN)", sIBAN.Replace("'", "''"))
                               .Replace("callaza_parameter(DateReq)", callaza_i_sDSpl)
                               .Replace("callaza_parameter(Pozn)", sPozn.Replace("'", "''"))
                               .Replace("callaza_parameter(RefNum)", sRefNum.Replace("'", "''"))
                               .Replace("callaza_parameter(InstP)",sInstP);
                               
                    alStatements.Add(sSql);
                }

                // The series is cleared before allocation, so every early return leaves it empty
                // and the caller's delete code does not run for a series without stored rows.
                callaza_i_sSeries = "";
                ArrayList alParams = new ArrayList();
                // The procedure gets the number of rows to allocate. Its first result row carries
                // CALLAZA_LogErrCode: 0 means success, and the series is then read; any other
                // value means CALLAZA_ErrMsg is read.
                alParams.Add(alStatements.Count);

                CALLAZA_ResultSP rsSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure(("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_AllocateBABO1"),
                        alParams);

                if (rsSP.CALLAZA_p_IsError)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(rsSP.CALLAZA_p_ErrorMsg, 1, "", "", "");
                    return bResult;
                }

                if (rsSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                {
                    if (rsSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrCode"].ToString() == "0")
                    {
                        callaza_i_sSeries = rsSP.CALLAZA_p_ResultTable.Rows[0]["series"].ToString();
                    }
                    else
                    {
                        callaza_i_sErrMsg = rsSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_ErrMsg"].ToString();
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        return bResult;
                    }
                }


                // An empty result table or an empty series stops here with false and no message.
                if (callaza_i_sSeries == "") return bResult;

                // All inserts run in one company transaction. The first failing statement rolls
                // all of them back, clears the series and shows the error.
                CALLAZA_p_SboCompany.StartTransaction();

                foreach (string stmt in alStatements)
                {

                    sSql = stmt.Replace("callaza_parameter(Series)", callaza_i_sSeries);

                    if (CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSql, ref callaza_i_sErrMsg) == false)
                    {
                        callaza_i_sSeries = "";
                        CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        return bResult;
                    }
                }

                CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);

                bResult = true;
            }
            catch (Exception ex)
            {
                
                callaza_i_sSeries = "";
                // Rollback runs only when the exception struck inside the open transaction.
                if (CALLAZA_p_SboCompany.InTransaction)
                {
                    CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
                }

                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            return bResult;
        }

        /// <summary>
        /// DFXs the m_ add empty user matrix row.
        /// </summary>
        private void CALLAZA_m_AddEmptyUserMatrixRow()
        {
            SAPbouiCOM.Matrix sboMatrix = callaza_i_sboMatrixFakt;
            CALLAZA_Matrix callaza_clsMatrix = callaza_i_clsMatrixFakt;
            try
            {
                // The new row is the last one, so the click at RowCount lands in its Col3.
                callaza_clsMatrix.CALLAZA_m_AddRow();
                sboMatrix.Columns.Item("Col3").Cells.Item(callaza_i_sboMatrixFakt.RowCount).Click();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// DFXs the m_ delet e_ user matrix row.
        /// </summary>
        private void CALLAZA_m_DeleteUserMatrixRow()
        {
            SAPbouiCOM.Matrix sboMatrix = callaza_i_sboMatrixFakt;
            string callaza_a_sMatrixUID = callaza_i_sMatrixFakt;
            // The row comes from the last Col0 click. 0 means no row was chosen, and then only a
            // message is shown.
            int callaza_a_iRow = callaza_i_iMatrixRowFakt;
            if (callaza_a_iRow > 0)
            {
                try
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(sboMatrix, "Col3", callaza_a_iRow) != "")
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeleteMatrixRow_01");

                        if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,
                            2,
                            CALLAZA_p_Bussiness.CALLAZA_p_MessageOK,
                            CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel,
                            "") == 1)
                        {
                            // After the deletion, Col0 is renumbered from the deleted position on.
                            // Example: deleting row 2 of 4 leaves 3 rows, and rows 2 and 3 get the
                            // texts 2 and 3.
                            callaza_i_sboMatrixFakt.DeleteRow(callaza_a_iRow);
                            for (int i = callaza_a_iRow; i <= sboMatrix.RowCount; i++)
                            {
                                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(sboMatrix, "Col0", i, i.ToString());
                            }
                            CALLAZA_p_SboForm.Items.Item(callaza_a_sMatrixUID).Update();
                            // Outside add mode, the form switches to update mode after a deletion.
                            if (CALLAZA_p_SboForm.Mode != BoFormMode.fm_ADD_MODE)
                            {
                                CALLAZA_m_ModeUpdate();
                            }
                        }
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeleteMatrixRow_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            else
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeleteMatrixRow_02");
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
            // The selection and the saved row are reset on every path, so the next deletion needs
            // a new Col0 click.
            sboMatrix.ClearSelections();
            callaza_i_iMatrixRowFakt = 0;
        }

        /// <summary>
        /// DFXs the m_ tlac prikaz.
        /// </summary>
        private void CALLAZA_m_TlacPrikaz(string callaza_a_sSeries)
        {
            try
            {
                // Join blocks until the previous report thread ends, because the fields set below
                // are the ones that thread reads.
                if (callaza_i_tPrintThread != null)
                {
                    callaza_i_tPrintThread.Join();
                }

                // The export path is cleared so a path left by a payee export is not reused. The
                // report name is PrikazZ under either currency flag and PrikazT otherwise.
                _sRptExportFile = "";

                callaza_i_sRptName = "";
                callaza_i_sRptLocation = "";
                callaza_i_htRptParams = new Hashtable();

                // Report parameters: the company database as Schema@, the series and the messages
                // language.
                callaza_i_htRptParams.Add("Schema@", CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
                callaza_i_htRptParams.Add("Series", callaza_a_sSeries);
                callaza_i_htRptParams.Add("Lng", CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);
                
                if (callaza_i_bZahrMet || callaza_i_bVseobMet) callaza_i_sRptName = "PrikazZ";
                else callaza_i_sRptName = "PrikazT";

                // SetApartmentState must be called before Start. The thread runs
                // CALLAZA_m_ThreadTlac with the fields just set.
                callaza_i_tPrintThread = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
                callaza_i_tPrintThread.SetApartmentState(ApartmentState.STA);
                callaza_i_tPrintThread.Start();
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + ex.Message);
            }
        }

        /// <summary>
        /// DFXs the m_ tlac pli a_ avizo.
        /// </summary>
        private void CALLAZA_m_TlacPlatAviza(string callaza_a_sSeries, string a_sCardCode, string a_sRptExportFile)
        {
            try
            {
                // Polls once a second until the previous report thread ends, so the settings for
                // one card code's export are never overwritten by the next.
                if (callaza_i_tPrintThread != null)
                {
                    while (callaza_i_tPrintThread.IsAlive)
                    {
                        Thread.Sleep(1000);
                    }
                }

                // Adds CardCode to the usual parameters. The caller passes an empty card code and
                // an empty export path in the non-export case.
                callaza_i_sRptName = "PlatAvizo";
                callaza_i_sRptLocation = "";
                _sRptExportFile = a_sRptExportFile;

                callaza_i_htRptParams = new Hashtable();

                callaza_i_htRptParams.Add("Schema@", CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
                callaza_i_htRptParams.Add("Series", callaza_a_sSeries);
                callaza_i_htRptParams.Add("Lng", CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);
                callaza_i_htRptParams.Add("CardCode", a_sCardCode);

                callaza_i_tPrintThread = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
                callaza_i_tPrintThread.SetApartmentState(ApartmentState.STA);
                callaza_i_tPrintThread.Start();
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + ex.Message);
            }
        }

        /// <summary>
        /// DFXs the m_ thread tlac.
        /// </summary>
        private void CALLAZA_m_ThreadTlac()
        {
            // Runs on the report thread and reads callaza_i_sRptName, callaza_i_sRptLocation,
            // callaza_i_htRptParams and _sRptExportFile when called, so those fields must not
            // change until the thread ends.
            CALLAZA_ReportView oReportView = null;
            try
            {
                oReportView = new CALLAZA_ReportView(CALLAZA_p_AddOn);
                oReportView.CALLAZA_m_ShowReport(callaza_i_sRptName, callaza_i_sRptLocation, callaza_i_htRptParams, _sRptExportFile);
            }
            catch (Exception ex)
            {
                // The message box is itself guarded, so a failure there cannot end the thread with
                // an unhandled exception.
                try
                {
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + ex.Message);
                }
                catch { }
            }
            finally
            {
                if (oReportView != null)
                {
                    oReportView = null;
                }
            }
        }


        #endregion

    }
}
