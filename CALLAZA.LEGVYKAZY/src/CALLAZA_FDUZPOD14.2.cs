/*
 * Drives a statement form with three matrices: balance-sheet assets, balance-sheet liabilities,
 * and profit and loss. They are filled from result tables held by a parent form of one specific
 * type. On load, the parent's tables, flags and captions set the values, the editable cells, the
 * visible currency columns and the enabled buttons. Editing a matrix cell recalculates every
 * dependent sum row from cached formula tables that a stored procedure returns. Printing runs on
 * the UI thread. XML export and import run on STA threads that set a shared flag, and the flag
 * keeps the form from closing.
 */
using System;
using System.Collections;
using System.Threading;
using CALLAZA.Base.DBMngr;
using CALLAZA.LEGVYKAZY.Prints;
using CALLAZA.Base;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base.Tools;
using SAPbouiCOM;
using System.IO;
using System.Data;               

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDUZPOD14 : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// Starts the message, template directory, output directory and output type fields as empty
        /// strings and keeps the add-on for the properties below. The output type is later passed
        /// as the encoding of the XML export. The parent is resolved last, after the base
        /// constructor has stored it, so CALLAZA_p_ParentObject is already set when it is checked.
        /// </summary>
        public CALLAZA_FDUZPOD14(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sErrMsg = string.Empty;
            callaza_i_TemplateDir = "";
            callaza_i_OutputDir = "";
            callaza_i_sTypVystupu = "";
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            CALLAZA_m_SettingParentForms();
        }
        /// <summary>
        /// The check compares the exact full type name, so an object of a class derived from
        /// CALLAZA_FDPUZPOD does not match and is ignored like any other parent.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            // The parent is used only when it is exactly that form type. Otherwise the field stays
            // null and loading skips all filling.
            if (base.CALLAZA_p_ParentObject != null && base.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPUZPOD")
                callaza_i_clsFDPUZPOD = (CALLAZA_FDPUZPOD)base.CALLAZA_p_ParentObject;
        }
        /// <summary>
        /// Returns the add-on passed to the constructor. Every language lookup, message box and
        /// directory path in this form goes through it.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }
        /// <summary>
        /// Reads the business object through the add-on on every access instead of caching it, so
        /// it always reflects the add-on's current instance.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }
        /// <summary>
        /// The form is filled before the base load handler runs. An exception from the fill is
        /// thrown again with the form-name prefix, and the base handler is then not reached.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        /// <summary>
        /// Before a folder button takes effect, the matching pane level is set. Form items bound to
        /// a pane are shown only at that pane level. The base handler runs in the finally block on
        /// every path and receives BubbleEvent by reference, so it can still cancel the event.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                // Each folder UID CALLAZA_FUZn selects pane n, for n from 1 to 4. Any other item
                // leaves the pane unchanged.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FUZ1":
                        base.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FUZ2":
                        base.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FUZ3":
                        base.CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                    case "CALLAZA_FUZ4":
                        base.CALLAZA_p_SboForm.PaneLevel = 4;
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors are reported in a message box rather than thrown, so a failure here never
                // stops the base handler or the event.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }
            finally { base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, ref BubbleEvent); }
        }
        /// <summary>
        /// After-action dispatch for the print, XML export and load buttons. This handler has no
        /// try block, so an exception thrown by any of the three methods leaves it with its
        /// form-name prefix, and the base handler is then skipped.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BPRNT":
                    // Without rounding, printing asks for confirmation first and goes ahead only
                    // when the first button is chosen.
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        // The confirmation text is looked up under the fixed form key
                        // CALLAZA_FDSUV rather than under this form's own name.
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        // The box has button 2 as the default, with yes and no captions from the
                        // business object. The return value is the number of the chosen button, so
                        // "yes" returns 1.
                        int iRes = base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                        // Any answer other than the first button, including closing the box, ends
                        // the case without printing.
                        if (iRes != 1)
                            break;
                    }
                    // Printing runs synchronously on the UI thread, unlike the load and export
                    // paths, which start threads.
                    CALLAZA_m_PrintSuvahaFDF();
                    break;
                // The export starts its own thread and returns at once, so this event finishes
                // before the file is written.
                case "CALLAZA_BXML":
                    CALLAZA_m_SaveToXML();
                    break;
                // The load also returns at once. The form stays frozen until the load thread ends.
                case "CALLAZA_BNS":
                    CALLAZA_m_LoadSuvaha();
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, ref BubbleEvent);
        }

        /// <summary>
        /// Runs only after the value has been committed. Recalculation therefore reads the new
        /// value from the matrix, not the old one.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            // Only changed cells in matrices, whose UIDs start with "CALLAZA_M", trigger
            // recalculation.
            if (pVal.ItemUID.StartsWith("CALLAZA_M") && (pVal.ItemChanged))
                CALLAZA_m_PrepocetHodnot(pVal.ItemUID, pVal.Row, pVal.ColUID);
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, ref BubbleEvent);
        }
        /// <summary>
        /// Cancels the close while a load or export thread is running by returning BubbleEvent
        /// false. The base close handler is then not called at all. The empty catch only guards the
        /// flag check. No message explains the cancelled close.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                // The form cannot close while a background load or save thread is running.
                if(callaza_i_bThread)
                    BubbleEvent = false;
            }
            catch
            {
            }
            if (BubbleEvent)
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, ref BubbleEvent);
        }
        /// <summary>
        /// Fills the form from its parent in a fixed order: toolbar, directories, matrix wrappers,
        /// header fields, matrix rows, editability, currency column widths, button states, optional
        /// file load and cost centre text. Any exception is thrown again as a plain Exception whose
        /// message has the form and method name prefixed.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icon switches are passed as false for this form.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Both directories are copied once here. Print and export read the copies, so
                // later changes in the add-on do not reach an open form.
                callaza_i_TemplateDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // The three matrix wrappers are cached in fields. The recalculation and the
                // editability setup work only through these fields, so they must be assigned
                // before either runs.
                callaza_i_clsMatrixMSUVA = base.CALLAZA_p_Matrixes.Item("CALLAZA_MSUVA");
                callaza_i_clsMatrixMSUVP = base.CALLAZA_p_Matrixes.Item("CALLAZA_MSUVP");
                callaza_i_clsMatrixMVZS = base.CALLAZA_p_Matrixes.Item("CALLAZA_MVZS");

                // Without a parent form of the expected type, nothing is filled and the matrices
                // stay empty.
                if (callaza_i_clsFDPUZPOD != null)
                {
                    // The template code is copied into CALLAZA_ESAB. Print, export and both load
                    // paths read the template from this item, not from the parent.
                    base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = callaza_i_clsFDPUZPOD.CALLAZA_p_Template;

                    // The flag is kept in a field because the print button handler checks it long
                    // after loading.
                    callaza_i_bZaokruhlovanie = callaza_i_clsFDPUZPOD.CALLAZA_p_Zaokruhlovanie;
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        // Without rounding, an explanatory text is written into CALLAZA_EOM2. That
                        // field and CALLAZA_EUL are then disabled so the user cannot change them.
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_01");
                        base.CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value = callaza_i_sErrMsg;
                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_EUL", false);
                    }
                    
                    // The looked-up text is a prefix. The caption of the option button chosen on
                    // the parent is appended to it. For period type 1 the caption comes from
                    // CALLAZA_OUCT, for 2 from CALLAZA_ODOK and for 3 from CALLAZA_ODPH. Any other
                    // type leaves CALLAZA_EODD as the form defines it.
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_02");
                    switch (callaza_i_clsFDPUZPOD.CALLAZA_p_iTypOdDo)
                    {
                        case 1:
                            base.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value =
                                callaza_i_sErrMsg + callaza_i_clsFDPUZPOD.CALLAZA_p_Items.Item("CALLAZA_OUCT").CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 2:
                            base.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value =
                                callaza_i_sErrMsg + callaza_i_clsFDPUZPOD.CALLAZA_p_Items.Item("CALLAZA_ODOK").CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 3:
                            base.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value =
                                callaza_i_sErrMsg + callaza_i_clsFDPUZPOD.CALLAZA_p_Items.Item("CALLAZA_ODPH").CALLAZA_p_SboOptionButton.Caption;
                            break;
                    }

                    // Reads the parent's rounding flag again. It holds the same value as the field
                    // set above, and here it only changes the label caption.
                    if (!callaza_i_clsFDPUZPOD.CALLAZA_p_Zaokruhlovanie)
                    {
                        base.CALLAZA_p_Items.Item("CALLAZA_LZAO").CALLAZA_p_SboStaticText.Caption = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_04");
                    }

                    // Everything down to the end of this block needs a non-empty balance-sheet
                    // result. Without one, the matrices stay empty, but the button and field
                    // visibility rules below still apply.
                    if ((callaza_i_clsFDPUZPOD.CALLAZA_p_ResultSUV != null) && (callaza_i_clsFDPUZPOD.CALLAZA_p_ResultSUV.Rows.Count > 0))
                    {
                        // With updates allowed, both formula parts are loaded up front because
                        // they decide which cells may be edited below.
                        if (!callaza_i_bValuesP && callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaPovolena)
                        {
                            // Loading both parts here sets the loaded flag when both succeed.
                            // Later edits then skip the lazy loading step in the recalculation.
                            CALLAZA_m_GetValuesPSU(callaza_i_clsFDPUZPOD.CALLAZA_p_Template, "SUV");
                            CALLAZA_m_GetValuesPSU(callaza_i_clsFDPUZPOD.CALLAZA_p_Template, "VZS");
                        }

                        //Nacitanie suvahy z TAB-u
                        DataRow dtRow1 = callaza_i_clsFDPUZPOD.CALLAZA_p_ResultSUV.Rows[0];
                        // Header values come from the first result row only. Each column whose
                        // name equals an item UID on this form is written to that item. Columns
                        // with no matching item are ignored, so the column names in the result
                        // must match the item UIDs.
                        foreach (System.Data.DataColumn dtRow1Col in dtRow1.Table.Columns)
                        {
                            if (base.CALLAZA_p_Items.CALLAZA_m_Contains(dtRow1Col.ColumnName))
                                base.CALLAZA_p_Items.Item(dtRow1Col.ColumnName).CALLAZA_p_ValueConverted = dtRow1[dtRow1Col.ColumnName].ToString();
                        }
                        // Only rows that have a code in the matrix code column are shown, ordered
                        // by the statement row number.
                        callaza_i_clsMatrixMSUVA.CALLAZA_m_SetMatrixFromDataRows(callaza_i_clsFDPUZPOD.CALLAZA_p_ResultSUV.Select("ColSAC<>''", "Riadok"));

                       //Riadkovy prepocet aktuálnych hodnot
                        int[] dtInt1 = {4,9};
                        // Each value is the matrix column index plus one. It is compared below
                        // with (index + 1) as a string. For example, column index 4 gives "5",
                        // which matches ColSAE1, and index 6 gives "7", which matches ColSAE3. The
                        // asset columns used are indexes 4 to 9, six columns in all.
                        Hashtable dtSapCol1 = new Hashtable();
                        dtSapCol1.Add("ColSAE1", 5);
                        dtSapCol1.Add("ColSAE2", 6);
                        dtSapCol1.Add("ColSAE3", 7);
                        dtSapCol1.Add("ColSAE7", 8);
                        dtSapCol1.Add("ColSAE4", 9);
                        dtSapCol1.Add("ColSAE8", 10);

                        //Povolenie editacia hodnot v prípade aktualizácie
                        if(callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaPovolena)
                        {
                            // Matrix rows are 1-based, so the loop runs from 1 to the row count
                            // inclusive.
                            for (int i = 1; i <= callaza_i_clsMatrixMSUVA.CALLAZA_m_RowsCount(); i++)
                            {
                                // bAkt marks a sum row. It stays false when no formula table is
                                // loaded, so every row counts as an ordinary row then.
                                bool bAkt = false;
                                if (callaza_i_dtDistinctPSU != null && callaza_i_dtDistinctPSU.Rows.Count > 0)
                                {
                                    string sValue = callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValue("ColSAC", i);
                                    // A row counts as a sum row when its code appears as an output
                                    // in the formula table. Sum rows stay read-only unless editing
                                    // of sum rows is switched on with "Y".
                                    if (callaza_i_dtDistinctPSU.Select("ItemOUT ='"+sValue+"'").Length > 0)
                                        bAkt = true;
                                }

                                // Ordinary rows always get editable cells in this block. Sum rows
                                // get them only when sum-row editing is set to "Y".
                                if(!bAkt || callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                    for (int y = dtInt1[0]; y <= dtInt1[1]; y++)
                                    {
                                        if(callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                            callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.CommonSetting.SetCellEditable(i, y, true);
                                        else
                                        {
                                            // Outside sum-row mode, the two net columns ColSAE3
                                            // and ColSAE7 stay read-only because they are computed
                                            // from columns 1 and 2 on validation.
                                            string sRiadok = (y + 1).ToString();
                                            // For example, y = 6 gives "7", which equals ColSAE3's
                                            // value, and y = 7 gives "8", which equals ColSAE7's
                                            // value, so both are skipped. Columns 4, 5, 8 and 9
                                            // become editable.
                                            if ((sRiadok != dtSapCol1["ColSAE3"].ToString()) && (sRiadok != dtSapCol1["ColSAE7"].ToString()))
                                                callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.CommonSetting.SetCellEditable(i, y, true);
                                        }
                                    }
                            }
                        }

                        //Nastavenie firemna/systemova mena SUV
                        for (int i = dtInt1[0]; i <= dtInt1[1]; i++)
                        {
                            // Only company currency: each company column is widened to 190 and its
                            // system-currency partner is hidden with width 0. Only system
                            // currency: the reverse. Both: all widths stay as the form defines
                            // them. For example, i = 9 gives "10", so ColSAE4 is the company
                            // column and ColSAE8 its partner.
                            string sRiadok = (i + 1).ToString();
                            if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                            {
                                if ((sRiadok == dtSapCol1["ColSAE3"].ToString()) || (sRiadok == dtSapCol1["ColSAE4"].ToString()))
                                {
                                    Column clmFir = callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.Columns.Item((sRiadok == dtSapCol1["ColSAE3"].ToString()) ? "ColSAE3" : "ColSAE4");
                                    Column clmSys = callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.Columns.Item((sRiadok == dtSapCol1["ColSAE3"].ToString()) ? "ColSAE7" : "ColSAE8");
                                    if (!callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                                    {
                                        clmFir.Width = 190;
                                        clmSys.Width = 0;
                                    }
                                }
                            }
                            // In this branch clmFir holds the system-currency column and clmSys
                            // the company one. The system column is widened and the company column
                            // hidden.
                            if (callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                            {
                                if ((sRiadok == dtSapCol1["ColSAE7"].ToString()) || (sRiadok == dtSapCol1["ColSAE8"].ToString()))
                                {
                                    Column clmFir = callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.Columns.Item((sRiadok == dtSapCol1["ColSAE7"].ToString()) ? "ColSAE7" : "ColSAE8");
                                    Column clmSys = callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.Columns.Item((sRiadok == dtSapCol1["ColSAE7"].ToString()) ? "ColSAE3" : "ColSAE4");
                                    if (!callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                                    {
                                        clmFir.Width = 190;
                                        clmSys.Width = 0;
                                    }
                                }
                            }
                        }
                        
                        //Nacitanie pasiv z TAB-u
                        callaza_i_clsMatrixMSUVP.CALLAZA_m_SetMatrixFromDataRows(callaza_i_clsFDPUZPOD.CALLAZA_p_ResultSUV.Select("ColSPC<>''", "Riadok"));

                        //Riadkovy prepocet aktuálnych hodnot
                        int[] dtInt2 = { 4, 7 };
                        // Liabilities use column indexes 4 to 7 with the same index-plus-one
                        // values: ColSPE5 and ColSPE6 are company currency, ColSPE9 and ColSPEA
                        // system currency. Unlike the assets, every one of these columns becomes
                        // editable. No net column is excluded, because liabilities have no net
                        // value computed on validation.
                        Hashtable dtSapCol2 = new Hashtable();
                        dtSapCol2.Add("ColSPE5", 5);
                        dtSapCol2.Add("ColSPE9", 6);
                        dtSapCol2.Add("ColSPE6", 7);
                        dtSapCol2.Add("ColSPEA", 8);

                        //Povolenie editacia hodnot v prípade aktualizácie
                        if (callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaPovolena)
                        {
                            // Sum rows are found the same way as for assets, by the code in ColSPC
                            // appearing as an output in the balance-sheet formula table.
                            for (int i = 1; i <= callaza_i_clsMatrixMSUVP.CALLAZA_m_RowsCount(); i++)
                            {
                                bool bAkt = false;
                                if (callaza_i_dtDistinctPSU != null && callaza_i_dtDistinctPSU.Rows.Count > 0)
                                {
                                    string sValue = callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValue("ColSPC", i);
                                    if (callaza_i_dtDistinctPSU.Select("ItemOUT ='" + sValue + "'").Length > 0)
                                        bAkt = true;
                                }

                                // When allowed, all four value columns of the row are made
                                // editable at once.
                                if (!bAkt || callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                    for (int y = dtInt2[0]; y <= dtInt2[1]; y++)
                                        callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix.CommonSetting.SetCellEditable(i, y, true);
                            }
                        }

                        //Nastavenie firemna/systemova mena PSU
                        for (int i = dtInt2[0]; i <= dtInt2[1]; i++)
                        {
                            // The widths follow the same rule as the assets but use 305. For
                            // example, i = 4 gives "5", so ColSPE5 is widened and ColSPE9 hidden
                            // when only company currency is used.
                            string sRiadok = (i + 1).ToString();
                            if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                            {
                                if ((sRiadok == dtSapCol2["ColSPE5"].ToString()) || (sRiadok == dtSapCol2["ColSPE6"].ToString()))
                                {
                                    Column clmFir = callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix.Columns.Item((sRiadok == dtSapCol2["ColSPE5"].ToString()) ? "ColSPE5" : "ColSPE6");
                                    Column clmSys = callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix.Columns.Item((sRiadok == dtSapCol2["ColSPE5"].ToString()) ? "ColSPE9" : "ColSPEA");
                                    if (!callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                                    {
                                        clmFir.Width = 305;
                                        clmSys.Width = 0;
                                    }
                                }
                            }
                            if (callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                            {
                                if ((sRiadok == dtSapCol2["ColSPE9"].ToString()) || (sRiadok == dtSapCol2["ColSPEA"].ToString()))
                                {
                                    Column clmFir = callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix.Columns.Item((sRiadok == dtSapCol2["ColSPE9"].ToString()) ? "ColSPE9" : "ColSPEA");
                                    Column clmSys = callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix.Columns.Item((sRiadok == dtSapCol2["ColSPE9"].ToString()) ? "ColSPE5" : "ColSPE6");
                                    if (!callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                                    {
                                        clmFir.Width = 305;
                                        clmSys.Width = 0;
                                    }
                                }
                            }
                        }
                        
                        //Nacitanie vysledovky z TAB-u
                        callaza_i_clsMatrixMVZS.CALLAZA_m_SetMatrixFromDataRows(callaza_i_clsFDPUZPOD.CALLAZA_p_ResultVZS.Select("ColZSC<>''", "Riadok"));

                        //Riadkovy prepocet aktuálnych hodnot
                        int[] dtInt3 = { 4, 7 };
                        // Profit and loss uses column indexes 4 to 7: ColZSE1 and ColZSE2 are
                        // company currency, ColZSE3 and ColZSE4 system currency. Its rows come
                        // from the parent's profit and loss result, filtered on a non-empty ColZSC
                        // and ordered by Riadok.
                        Hashtable dtSapCol3 = new Hashtable();
                        dtSapCol3.Add("ColZSE1", 5);
                        dtSapCol3.Add("ColZSE3", 6);
                        dtSapCol3.Add("ColZSE2", 7);
                        dtSapCol3.Add("ColZSE4", 8);

                        //Povolenie editacia hodnot v prípade aktualizácie
                        if (callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaPovolena)
                        {
                            // Sum rows here are judged against the profit and loss distinct table,
                            // which the "VZS" load fills.
                            for (int i = 1; i <= callaza_i_clsMatrixMVZS.CALLAZA_m_RowsCount(); i++)
                            {
                                bool bAkt = false;
                                if (callaza_i_dtDistinctPVZS != null && callaza_i_dtDistinctPVZS.Rows.Count > 0)
                                {
                                    string sValue = callaza_i_clsMatrixMVZS.CALLAZA_m_GetCellValue("ColZSC", i);
                                    if (callaza_i_dtDistinctPVZS.Select("ItemOUT ='" + sValue + "'").Length > 0)
                                        bAkt = true;
                                }

                                if (!bAkt || callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                    for (int y = dtInt3[0]; y <= dtInt3[1]; y++)
                                        callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.CommonSetting.SetCellEditable(i, y, true);
                            }
                        }

                        //Nastavenie firemna/systemova mena VZS
                        for (int i = dtInt3[0]; i <= dtInt3[1]; i++)
                        {
                            // For example, i = 5 gives "6", which matches ColZSE3. That system
                            // column is widened to 305 when company currency is off, and ColZSE1
                            // is hidden.
                            string sRiadok = (i + 1).ToString();
                            if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                            {
                                if ((sRiadok == dtSapCol3["ColZSE1"].ToString()) || (sRiadok == dtSapCol3["ColZSE2"].ToString()))
                                {
                                    Column clmFir = callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.Columns.Item((sRiadok == dtSapCol3["ColZSE1"].ToString()) ? "ColZSE1" : "ColZSE2");
                                    Column clmSys = callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.Columns.Item((sRiadok == dtSapCol3["ColZSE1"].ToString()) ? "ColZSE3" : "ColZSE4");
                                    if (!callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                                    {
                                        clmFir.Width = 305;
                                        clmSys.Width = 0;
                                    }
                                }
                            }
                            if (callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                            {
                                if ((sRiadok == dtSapCol3["ColZSE3"].ToString()) || (sRiadok == dtSapCol3["ColZSE4"].ToString()))
                                {
                                    Column clmFir = callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.Columns.Item((sRiadok == dtSapCol3["ColZSE3"].ToString()) ? "ColZSE3" : "ColZSE4");
                                    Column clmSys = callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.Columns.Item((sRiadok == dtSapCol3["ColZSE3"].ToString()) ? "ColZSE1" : "ColZSE2");
                                    if (!callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                                    {
                                        clmFir.Width = 305;
                                        clmSys.Width = 0;
                                    }
                                }
                            }
                        }

                    }
  
                    //Nastavenie systemova/firemna mena
                    if (callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena || !callaza_i_clsFDPUZPOD.CALLAZA_p_Zaokruhlovanie)
                    {
                        // Load and export are disabled when system currency is shown or rounding
                        // is off. Printing is disabled only for system currency. With company
                        // currency alone and rounding on, all three buttons keep the state the
                        // form gives them.
                        base.CALLAZA_p_Items.Item("CALLAZA_BNS").CALLAZA_p_SboItem.Enabled = false;
                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_BXML", false);
                    }
                    if (callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                        base.CALLAZA_p_Items.Item("CALLAZA_BPRNT").CALLAZA_p_SboItem.Enabled = false;

                    // The eight CALLAZA_EMxx fields come in pairs, one for company and one for
                    // system currency, for each of the four matrix areas. Both currencies show all
                    // eight at their form positions.
                    if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena && callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                    {
                        base.CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Visible = true; //PSU as
                        base.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Visible = true; //PSU as
                        base.CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Visible = true; //PSU pas
                        base.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Visible = true; //PSU pas
                        base.CALLAZA_p_Items.Item("CALLAZA_EM51").CALLAZA_p_SboItem.Visible = true; //VZS1
                        base.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Visible = true; //VZS1
                        base.CALLAZA_p_Items.Item("CALLAZA_EM61").CALLAZA_p_SboItem.Visible = true; //VZS2
                        base.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Visible = true; //VZS2
                    }
                    else
                    {
                        // With system currency only, the second field of each pair moves left by
                        // 95 (balance sheet) or 153 (profit and loss) and widens to 188 or 304, so
                        // it takes the space of the hidden first field. With company currency
                        // only, the first fields stay in place and widen to the same sizes.
                        if (callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                        {
                            base.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Visible = true; //PSU as
                            base.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Visible = true; //PSU pas
                            base.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Visible = true; //VZS1
                            base.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Visible = true; //VZS2

                            //Posun položiek
                            base.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Left - 95;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Width = 188;

                            base.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Left - 95;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Width = 188;

                            base.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Left - 153;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Width = 304;

                            base.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Left - 153;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Width = 304;
                        }
                        if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                        {
                            base.CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Visible = true; //PSU as
                            base.CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Visible = true; //PSU pas
                            base.CALLAZA_p_Items.Item("CALLAZA_EM51").CALLAZA_p_SboItem.Visible = true; //VZS1
                            base.CALLAZA_p_Items.Item("CALLAZA_EM61").CALLAZA_p_SboItem.Visible = true; //VZS2

                            base.CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Width = 188;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Width = 188;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM51").CALLAZA_p_SboItem.Width = 304;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM61").CALLAZA_p_SboItem.Width = 304;
                        }
                    }

                    //ak je definovany subor pre load_vykaz1, tak ho nacitaj
                    if (!callaza_i_clsFDPUZPOD.CALLAZA_p_File.Equals(string.Empty))
                    {
                       // A parent file is loaded only for data variant "3" as "PP" or "4" as "AP".
                       // Any other variant ignores the file. The load runs synchronously here,
                       // after the matrices are filled, so the file values overwrite the parent's
                       // values.
                       switch (callaza_i_clsFDPUZPOD.CALLAZA_p_UdajePO)
                        {
                            case "3":
                                CALLAZA_m_LoadSuvahaVV("PP");
                                break;
                            case "4":
                                CALLAZA_m_LoadSuvahaVV("AP");
                                break;
                        }
                    }

                    //Nacitanie stredoska z parent formy
                    if (callaza_i_clsFDPUZPOD.CALLAZA_p_Stredisko != "")
                    {
                        // This text is looked up under the form's own name, unlike the earlier
                        // CALLAZA_FDSUV lookups. It is appended with += to whatever CALLAZA_EOM1
                        // already holds.
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_LoadForm_01");
                        base.CALLAZA_p_Items.Item("CALLAZA_EOM1").CALLAZA_p_Value += callaza_i_sErrMsg + callaza_i_clsFDPUZPOD.CALLAZA_p_StrediskoPopis;
                    }

                    // The first pane is shown at the end so the form always opens on the assets
                    // tab.
                    base.CALLAZA_p_SboForm.PaneLevel = 1;
                }
            }

            catch (Exception e)
            {
                // The inner exception is replaced by a new plain Exception. Only the message
                // survives, with "form name.CALLAZA_m_LoadForm :: " prefixed.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + e.Message);
            }
        }
        /// <summary>
        /// Loads the formula table for one part of the statement, "SUV" for the balance sheet or
        /// "VZS" for profit and loss, through a stored procedure named from the add-on prefix and
        /// code. It also splits the table into filtered copies. If the procedure returns an error,
        /// a message is shown and the cached tables and flag stay as they were.
        /// </summary>
        private void CALLAZA_m_GetValuesPSU(string callaza_a_sTemplateSuvaha, string callaza_a_sCast)
        {
            try
            {
                // The procedure receives the template first and the part second, in this order.
                ArrayList callaza_ls_arPrmtr = new ArrayList();
                DataRow[] callaza_ls_Rows;
                string callaza_ls_sLastValue = "";
                callaza_ls_arPrmtr.Add(callaza_a_sTemplateSuvaha);
                callaza_ls_arPrmtr.Add(callaza_a_sCast);
                
                // The procedure name is built at run time as "sp_" plus the add-on prefix plus the
                // add-on code plus "_UZPOD_Ptab_SK". The same procedure serves both parts, and the
                // second parameter chooses between them.
                CALLAZA_ResultSP callaza_ls_Result = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_UZPOD_Ptab_SK", callaza_ls_arPrmtr);
                if (!callaza_ls_Result.CALLAZA_p_IsError)
                {
                    switch (callaza_a_sCast)
                    {
                        case "SUV":
                            // The full table is kept as returned. The recalculation reads
                            // ItemArray positions 2 to 6 and the named columns ItemOUT,
                            // ItemINAkt1, ItemINAkt2 and ItemINPas5, so the procedure must return
                            // them in this layout.
                            callaza_i_dtValuesPSU = callaza_ls_Result.CALLAZA_p_ResultTable;
                            // The distinct table keeps the first row of each run of equal output
                            // rows, ItemArray[2]. It removes only adjacent duplicates, so it
                            // depends on the procedure returning rows grouped by output row.
                            callaza_i_dtDistinctPSU = callaza_i_dtValuesPSU.Clone();
                            // Select with no filter returns every row. The distinct copy below is
                            // built by walking them in that order.
                            callaza_ls_Rows = callaza_i_dtValuesPSU.Select();
                            for (int callaza_ls_x1 = 0; callaza_ls_x1 < callaza_ls_Rows.Length; callaza_ls_x1++)
                            {
                                if (callaza_ls_sLastValue != callaza_ls_Rows[callaza_ls_x1].ItemArray[2].ToString())
                                {
                                    callaza_i_dtDistinctPSU.ImportRow(callaza_ls_Rows[callaza_ls_x1]);
                                    callaza_ls_sLastValue = callaza_ls_Rows[callaza_ls_x1].ItemArray[2].ToString();
                                }
                            }

                            // Each filtered copy holds only the formulas that have an input in
                            // that column. The recalculation can then scan a shorter table per
                            // column.
                            callaza_i_dtValuesAkt1 = callaza_i_dtValuesPSU.Clone();
                            // Rows with an empty ItemINAkt1 are left out of this copy. The "<> ''"
                            // filter does not match rows whose value is DBNull, so those are left
                            // out as well.
                            callaza_ls_Rows = callaza_i_dtValuesPSU.Select("ItemINAkt1 <> ''");
                            for (int callaza_ls_x1 = 0; callaza_ls_x1 < callaza_ls_Rows.Length; callaza_ls_x1++)
                                callaza_i_dtValuesAkt1.ImportRow(callaza_ls_Rows[callaza_ls_x1]);
                            
                            callaza_i_dtValuesAkt2 = callaza_i_dtValuesPSU.Clone();
                            callaza_ls_Rows = callaza_i_dtValuesPSU.Select("ItemINAkt2 <> ''");
                            for (int callaza_ls_x1 = 0; callaza_ls_x1 < callaza_ls_Rows.Length; callaza_ls_x1++)
                                callaza_i_dtValuesAkt2.ImportRow(callaza_ls_Rows[callaza_ls_x1]);
                            
                            callaza_i_dtValuesPas5 = callaza_i_dtValuesPSU.Clone();
                            callaza_ls_Rows = callaza_i_dtValuesPSU.Select("ItemINPas5 <> ''");
                            for (int callaza_ls_x1 = 0; callaza_ls_x1 < callaza_ls_Rows.Length; callaza_ls_x1++)
                                callaza_i_dtValuesPas5.ImportRow(callaza_ls_Rows[callaza_ls_x1]);
                            break;
                        case "VZS":
                            // Profit and loss formulas get their own full and distinct tables. The
                            // recalculation walks the full table, and the load step checks sum
                            // rows against the distinct one.
                            callaza_i_dtValuesPVZS = callaza_ls_Result.CALLAZA_p_ResultTable;
                            callaza_i_dtDistinctPVZS = callaza_i_dtValuesPVZS.Clone();
                            callaza_ls_Rows = callaza_i_dtValuesPVZS.Select();
                            for (int callaza_ls_x1 = 0; callaza_ls_x1 < callaza_ls_Rows.Length; callaza_ls_x1++)
                            {
                                if (callaza_ls_sLastValue != callaza_ls_Rows[callaza_ls_x1].ItemArray[2].ToString())
                                {
                                    callaza_i_dtDistinctPVZS.ImportRow(callaza_ls_Rows[callaza_ls_x1]);
                                    callaza_ls_sLastValue = callaza_ls_Rows[callaza_ls_x1].ItemArray[2].ToString();
                                }
                            }
                                
                            // This copy keeps only profit and loss formulas with a non-empty
                            // ItemIN.
                            callaza_i_dtValuesVZS = callaza_i_dtValuesPVZS.Clone();
                            callaza_ls_Rows = callaza_i_dtValuesPVZS.Select("ItemIN <> ''");
                            for (int callaza_ls_x1 = 0; callaza_ls_x1 < callaza_ls_Rows.Length; callaza_ls_x1++)
                                callaza_i_dtValuesVZS.ImportRow(callaza_ls_Rows[callaza_ls_x1]);
                            break;
                    }
                    // The flag is set once both parts have loaded. Until then each part is loaded
                    // lazily on the first edit in its matrix.
                    callaza_i_bValuesP = callaza_i_dtValuesPSU != null && callaza_i_dtValuesPVZS != null;
                }
                else
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_ls_Result.CALLAZA_p_ErrorDescription);
            }
            catch (Exception e)
            {
                // The message gets the form and method prefix. A failed procedure call does not
                // get here, because it is shown in a message box instead.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPSU :: " + e.Message);
            }
        }
        /// <summary>
        /// Builds the print through a new report object. It uses the save1 report mode and the fdf
        /// type, and passes this form so the values are read from its matrices and items. It also
        /// passes the template in CALLAZA_ESAB, the two cached directories and the value of
        /// CALLAZA_CTVJ. The status bar is cleared in the finally block, so the warning text
        /// disappears even when generation fails.
        /// </summary>
        private void CALLAZA_m_PrintSuvahaFDF()
        {
            try
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_Vykazy callaza_a_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callaza_a_clsVykazy.CALLAZA_p_TypVykazu2 = LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu2.save1;
                callaza_a_clsVykazy.CALLAZA_m_GenerujVykazZMatrixu4(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir, true, false, base.CALLAZA_p_Items.Item("CALLAZA_CTVJ").CALLAZA_p_Value);
            }
            catch (Exception e)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrintSuvahaFDF :: " + e.Message);
            }
            finally { base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None); }
        }
        /// <summary>
        /// Returns as soon as the thread starts. Freezing and unfreezing therefore happen on
        /// different threads: here and in the thread's finally block.
        /// </summary>
        private void CALLAZA_m_LoadSuvaha()
        {
            try
            {
                // The form stays frozen until the thread's finally block unfreezes it.
                base.CALLAZA_p_SboForm.Freeze(true);
                Thread ts = null;
                // The thread has no handle kept after this method, so nothing waits for it or
                // joins it. Its progress is visible only through the close-blocking flag.
                ts = new System.Threading.Thread(CALLAZA_m_ThreadLoadSuvaha);
                // STA is needed because the file dialog opened in the thread uses COM.
                ts.SetApartmentState(System.Threading.ApartmentState.STA);  // nastavenie vyplývajúce z toho, že sa bude otvárať File Dialog, ktorý je cez olebtvárky
                ts.Start();
            }
            catch (Exception e)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvaha :: " + e.Message);
            }
        }
        /// <summary>
        /// Sets the close-blocking flag, gets a file through a dialog, loads it into the form and
        /// rebuilds the split date fields. Every path ends in the finally block, which clears the
        /// flag, unfreezes and refreshes the form. Errors are shown in a message box because
        /// nothing on this thread would catch them.
        /// </summary>
        private void CALLAZA_m_ThreadLoadSuvaha()
        {
            string sFileDirectory = string.Empty;
            string callaza_ls_sFile = string.Empty;
            
            try
            {
                callaza_i_bThread = true;
                // An empty string from this call means no output directory is configured.
                sFileDirectory = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                // With no configured output directory, the dialog starts in the reports directory.
                // A configured directory that does not exist shows a message and opens no dialog.
                if (sFileDirectory.Equals(string.Empty))
                    callaza_ls_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                else
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sFileDirectory))
                        callaza_ls_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(sFileDirectory + "\\", CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        // The placeholder %par1% in the message is replaced with the directory
                        // that was not found.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", sFileDirectory));
                    }
                }

                // An empty file name means the dialog was cancelled or never opened. Loading is
                // skipped, but the finally block still runs and unfreezes the form.
                if (!callaza_ls_sFile.Equals(string.Empty))
                {
                    // The first pane is selected and the template field is enabled before loading
                    // so the loader can fill it. The field is disabled again in the finally block.
                    base.CALLAZA_p_Items.Item("CALLAZA_FUZ1").CALLAZA_m_Click();
                    base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = true;
                    base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_m_Click();
                    base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_LoadSuvaha_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    // Unlike the load on form open, this passes the unsuffixed template in
                    // CALLAZA_ESAB and the chosen file, with an empty third argument and
                    // "ucPod1Suvaha".
                    new CALLAZA.LEGVYKAZY.CALLAZA_Vykazy(this.CALLAZA_p_Bussiness).CALLAZA_m_LoadVykaz2x(this, base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_ls_sFile, "", "ucPod1Suvaha");
                    // The split date and year fields are rebuilt from the loaded full values.
                    CALLAZA_m_NastavenieHodnot(false);
                }
            }
            catch (Exception e)
            {
                // The box shows one button with the cancel caption, and the exception message
                // carries the form and method prefix.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadSuvaha :: " + e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally 
            {
                // The flag is cleared first so the form can be closed again even if a later step
                // in this block throws.
                callaza_i_bThread = false;
                base.CALLAZA_p_SboForm.Freeze(false);
                // CALLAZA_EICO is clicked before CALLAZA_ESAB is disabled, so ESAB no longer has
                // focus when it is disabled.
                base.CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();
                base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = false;
                base.CALLAZA_p_SboForm.Update();
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }
        /// <summary>
        /// Loads the parent's file during form load, on the calling thread and without a dialog.
        /// Because it is called from CALLAZA_m_LoadForm, a failure here gets two prefixes: first
        /// this method's, then the load method's.
        /// </summary>
        private void CALLAZA_m_LoadSuvahaVV(string callaza_a_sVstup)
        {
            // The template key gets the input variant suffix, for example "_PP", so a
            // variant-specific template is loaded.
            string callaza_ls_sNacitanieSuv = base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_" + callaza_a_sVstup;
            try
            {
                // The file path comes straight from the parent. Its emptiness is checked by the
                // caller, not here.
                string callaza_ls_sFile = callaza_i_clsFDPUZPOD.CALLAZA_p_File;
                // The first pane is selected before the form is frozen.
                base.CALLAZA_p_Items.Item("CALLAZA_FUZ1").CALLAZA_m_Click();
                base.CALLAZA_p_SboForm.Freeze(true);
                new CALLAZA.LEGVYKAZY.CALLAZA_Vykazy(this.CALLAZA_p_Bussiness).CALLAZA_m_LoadVykaz2x(this,callaza_ls_sNacitanieSuv, callaza_ls_sFile, "", "ucPod1Suvaha");
            }
            catch (Exception e)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvahaVV :: " + e.Message);
            }
            finally 
            { 
                // The finally block unfreezes, moves focus to CALLAZA_EICO and refreshes the form
                // whether or not the load succeeded.
                base.CALLAZA_p_SboForm.Freeze(false);
                base.CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();
                base.CALLAZA_p_SboForm.Update();
            }
        }
        /// <summary>
        /// Recalculates every sum row that depends, directly or through other sums, on the edited
        /// cell. It walks up the dependency tree one level per pass of the do-while loop. Each pass
        /// takes the rows changed in the previous pass and finds the output rows that list them as
        /// inputs. It rewrites those outputs and queues them for the next pass. The loop ends when
        /// a pass produces no new output rows, so a cycle in the formula table would never end.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID, int callaza_a_iRow, string callaza_a_sCol)
        {
            // arlRows holds the rows to process in the current pass, and arlRowsNew collects the
            // output rows found in it. The first pass holds the edited row as an int, later passes
            // hold output rows as strings. Every comparison uses ToString, so both kinds match the
            // table values.
            ArrayList arlRows = new ArrayList();
            ArrayList arlRowsNew = new ArrayList();
            // Only the last character of the edited column UID is used, for example "1" from
            // "ColSAE1" or "A" from "ColSPEA". It selects the branch below and the column to sum.
            // Column UIDs must therefore differ in their final character within each matrix.
            string callaza_ls_sValue = callaza_a_sCol.Substring(callaza_a_sCol.Length - 1, 1);
            int callaza_ls_i = 0;
            string callaza_ls_ss = string.Empty;
            string callaza_ls_idk = "";
            string callaza_ls_sConvert = "";
            
            double callaza_ls_x1 = 0;
            
            string callaza_ls_idPas = "";
            string callaza_ls_sLastValuePas = "";

            // Records whether this call froze the form, so the finally block unfreezes it only in
            // that case.
            bool bFreeze = false;
            
            string callaza_ls_sLastValue = "";
            // Column UIDs are built by appending a one-character suffix to these prefixes. For
            // example, "ColSAE" + "3" gives "ColSAE3". TrimEnd('E') + "C" turns "ColSAE" into
            // "ColSAC", the row code column.
            string callaza_ls_sCelaPasivaColumn = "ColSAE";
            string callaza_ls_sCelaPSUPasivaColumn = "ColSPE";
            string callaza_ls_sCelaVyvzsColumn = "ColZSE";
            double callaza_ls_dSum;

            // The first row number in the liabilities matrix splits the shared row numbering.
            // Statement rows numbered below it live in the assets matrix at the same index. Rows
            // at or above it live in the liabilities matrix at index (row - this number + 1). For
            // example, if this value is 80, statement row 85 is liabilities matrix row 6. The
            // value is read before the try block, so a non-numeric first cell throws without the
            // form-name prefix.
            int callaza_ls_iPSURowNumber = int.Parse(callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValue("ColSPC", 1));

            try
            {
                //Naplnenie polí vypoctov
                if (!callaza_i_bValuesP)
                {
                    // Only the part the edited matrix needs is loaded, and only if it is not
                    // loaded yet. A failed load leaves the table null, and the check below then
                    // skips the recalculation.
                    switch (callaza_a_sItemUID)
                    {
                        case "CALLAZA_MSUVA":
                        case "CALLAZA_MSUVP":
                            if (callaza_i_dtValuesPSU == null)
                                CALLAZA_m_GetValuesPSU(callaza_i_clsFDPUZPOD.CALLAZA_p_Template, "SUV");
                            break;
                        case "CALLAZA_MVZS":
                            if (callaza_i_dtValuesPVZS == null)
                                CALLAZA_m_GetValuesPSU(callaza_i_clsFDPUZPOD.CALLAZA_p_Template, "VZS");
                            break;
                    }
                }

                switch (callaza_a_sItemUID)
                {
                    case "CALLAZA_MSUVA":
                    case "CALLAZA_MSUVP":
                        // With no balance-sheet formulas, nothing is recalculated and the form is
                        // never frozen.
                        if (callaza_i_dtValuesPSU != null && callaza_i_dtValuesPSU.Rows.Count > 0)
                        {
                            base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                            base.CALLAZA_p_SboForm.Freeze(true);
                            bFreeze = true;

                            if (callaza_a_sItemUID == "CALLAZA_MSUVA")
                            {
                                // The code of the edited row is read so the check below can tell
                                // whether the row is itself a sum output.
                                callaza_ls_sConvert = callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValue(callaza_ls_sCelaPasivaColumn.TrimEnd('E') + "C", callaza_a_iRow);
                                arlRows.Add(callaza_a_iRow);
                            }
                            else
                            {
                                callaza_ls_sConvert = callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValue(callaza_ls_sCelaPSUPasivaColumn.TrimEnd('E') + "C", callaza_a_iRow);
                                // The liabilities row is turned into the shared statement row
                                // number so it can match the input-row columns of the formula
                                // table.
                                arlRows.Add(callaza_a_iRow + (callaza_ls_iPSURowNumber - 1));
                            }

                            // For an edited column 1 or 2 on a row that is not itself a sum row,
                            // the net value is stored as column 1 minus column 2. It goes into
                            // column 3 for company currency, otherwise into column 7. For example,
                            // 1000 in column 1 and 250 in column 2 give 750.
                            if ((callaza_ls_sValue == "1" || callaza_ls_sValue == "2") && callaza_i_dtValuesPSU.Select("ItemOUT='"+callaza_ls_sConvert+"'").Length == 0)
                            {
                                callaza_ls_x1 = base.CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_ls_sCelaPasivaColumn + "1", callaza_a_iRow)) - base.CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_ls_sCelaPasivaColumn + "2", callaza_a_iRow));
                                if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                                    callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(callaza_ls_sCelaPasivaColumn + "3", callaza_a_iRow, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_ls_x1.ToString()));
                                else
                                    callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(callaza_ls_sCelaPasivaColumn + "7", callaza_a_iRow, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_ls_x1.ToString()));
                            }
                            
                            // Every pass handles all rows queued so far, which are one level of
                            // the formula tree. The first pass starts from the edited row.
                            do
                            {
                                arlRowsNew.Clear();
                                // In the formula rows, ItemArray[2] is the output row,
                                // ItemArray[3] is the sign "+" or "-", ItemArray[3 + i] is the
                                // input row for asset column i, and ItemArray[6] is the input row
                                // for the liabilities column. A sign other than "+" or "-" adds
                                // nothing.
                                foreach (object obj in arlRows)
                                {
                                    // The last-output trackers are reset for each queued row, so
                                    // consecutive-duplicate skipping never carries over from one
                                    // input row to the next.
                                    callaza_ls_x1 = 0;
                                    callaza_ls_sLastValue = "";
                                    callaza_ls_sLastValuePas = "";
                                    switch (callaza_ls_sValue)
                                    {
                                        case "1":
                                        case "2":
                                            // The column number selects the input position: "1"
                                            // reads ItemArray[4] and "2" reads ItemArray[5],
                                            // because 3 + 1 = 4 and 3 + 2 = 5.
                                            callaza_ls_i = Convert.ToInt16(callaza_ls_sValue);
                                            foreach (DataRow dtRow in callaza_i_dtValuesPSU.Rows)
                                            {
                                                // Formula rows with no input for this column are
                                                // skipped, and so is the asset part of a row that
                                                // feeds only liabilities.
                                                if (dtRow.ItemArray[3 + callaza_ls_i].ToString() != "")
                                                {
                                                    // Comparing with the last output row only skips
                                                    // consecutive duplicates. Each output row is then
                                                    // recalculated once per pass only when the formula
                                                    // rows for the same output arrive next to each
                                                    // other.
                                                    if (obj.ToString() == dtRow.ItemArray[3 + callaza_ls_i].ToString() && (dtRow.ItemArray[2].ToString() != callaza_ls_sLastValue))
                                                    {
                                                        callaza_ls_sLastValue = dtRow.ItemArray[2].ToString();
                                                        callaza_ls_idk = dtRow.ItemArray[2].ToString();
                                                        arlRowsNew.Add(callaza_ls_idk);
                                                        // The sum is rebuilt from all inputs of this output
                                                        // row, not adjusted by the edited difference. The
                                                        // result is therefore correct no matter what the
                                                        // cell held before.
                                                        callaza_ls_x1 = 0;
                                                        switch (callaza_ls_sValue)
                                                        {
                                                            case "1":
                                                                // For example, formula rows (10, +, 11), (10, +, 12)
                                                                // and (10, -, 13) with column 1 values 500, 300 and
                                                                // 100 give 500 + 300 - 100 = 700 in row 10. Input
                                                                // row numbers are used directly as asset matrix row
                                                                // indexes.
                                                                foreach (DataRow dtPSValue in callaza_i_dtValuesAkt1.Rows)
                                                                {
                                                                    if (dtPSValue.ItemArray[2].ToString() == dtRow.ItemArray[2].ToString())
                                                                    {
                                                                        callaza_ls_idPas = dtPSValue.ItemArray[3 + callaza_ls_i].ToString();
                                                                        switch (dtPSValue.ItemArray[3].ToString())
                                                                        {
                                                                            case "+":
                                                                                callaza_ls_x1 += base.CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_ls_sCelaPasivaColumn + callaza_ls_i.ToString(), Int32.Parse(callaza_ls_idPas)));
                                                                                break;
                                                                            case "-":
                                                                                callaza_ls_x1 -= base.CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_ls_sCelaPasivaColumn + callaza_ls_i.ToString(), Int32.Parse(callaza_ls_idPas)));
                                                                                break;
                                                                        }
                                                                    }
                                                                }
                                                                break;
                                                            case "2":
                                                                // Column 2 sums use the copy filtered on ItemINAkt2,
                                                                // so only formulas with a column 2 input count
                                                                // toward the result.
                                                                foreach (DataRow dtPSValue in callaza_i_dtValuesAkt2.Rows)
                                                                {
                                                                    if (dtPSValue.ItemArray[2].ToString() == dtRow.ItemArray[2].ToString())
                                                                    {
                                                                        callaza_ls_idPas = dtPSValue.ItemArray[3 + callaza_ls_i].ToString();
                                                                        switch (dtPSValue.ItemArray[3].ToString())
                                                                        {
                                                                            case "+":
                                                                                callaza_ls_x1 += base.CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_ls_sCelaPasivaColumn + callaza_ls_i.ToString(), Int32.Parse(callaza_ls_idPas)));
                                                                                break;
                                                                            case "-":
                                                                                callaza_ls_x1 -= base.CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_ls_sCelaPasivaColumn + callaza_ls_i.ToString(), Int32.Parse(callaza_ls_idPas)));
                                                                                break;
                                                                        }
                                                                    }
                                                                }
                                                                break;
                                                        }
                                                        // The output row number from the formula table is
                                                        // used directly as the asset matrix row index.
                                                        callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(callaza_ls_sCelaPasivaColumn + callaza_ls_sValue, Int32.Parse(callaza_ls_idk), CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_ls_x1.ToString()));
                                                            
                                                        // After column 1 or 2 is summed, the net column of
                                                        // the same output row is rebuilt from the net values
                                                        // of its inputs. This keeps column 3 or 7 consistent
                                                        // with the new gross and correction values.
                                                        callaza_ls_x1 = 0;
                                                        if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                                                            callaza_ls_ss = "3";
                                                        else
                                                            callaza_ls_ss = "7";
                                                        // The inputs of the net sum always come from the
                                                        // column 1 formula rows, read by name through
                                                        // ItemOUT and ItemINAkt1, whichever of columns 1 and
                                                        // 2 was edited.
                                                        foreach (DataRow dtPSValue in callaza_i_dtValuesAkt1.Rows)
                                                        {
                                                            if (dtPSValue["ItemOUT"].ToString() == dtRow.ItemArray[2].ToString())
                                                            {
                                                                callaza_ls_idPas = dtPSValue["ItemINAkt1"].ToString();
                                                                switch (dtPSValue.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        callaza_ls_x1 += base.CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_ls_sCelaPasivaColumn + callaza_ls_ss, Int32.Parse(callaza_ls_idPas)));
                                                                        break;
                                                                    case "-":
                                                                        callaza_ls_x1 -= base.CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_ls_sCelaPasivaColumn + callaza_ls_ss, Int32.Parse(callaza_ls_idPas)));
                                                                        break;
                                                                }
                                                            }
                                                        }
                                                        callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(callaza_ls_sCelaPasivaColumn + callaza_ls_ss, Int32.Parse(callaza_ls_idk), CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_ls_x1.ToString()));
                                                    }
                                                }
                                                // The same input row can also feed a liabilities sum
                                                // through ItemArray[6]. Such results are written
                                                // into the liabilities matrix with the row offset,
                                                // and they are also queued for the next pass.
                                                if (dtRow.ItemArray[6].ToString() != "")
                                                {
                                                    // Each output row is queued for the next pass in the
                                                    // asset part, the liabilities part or both, so a row
                                                    // matched in both parts is queued twice in the same
                                                    // pass.
                                                    if (obj.ToString() == dtRow.ItemArray[6].ToString() && (dtRow.ItemArray[2].ToString() != callaza_ls_sLastValuePas))
                                                    {
                                                        callaza_ls_sLastValuePas = dtRow.ItemArray[2].ToString();
                                                        if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                                                            callaza_ls_ss = "5";
                                                        else
                                                            callaza_ls_ss = "9";

                                                        callaza_ls_idk = dtRow.ItemArray[2].ToString();
                                                        arlRowsNew.Add(callaza_ls_idk);
                                                        callaza_ls_x1 = 0;
                                                        // All liabilities formulas for this output are
                                                        // summed, not only the one that matched.
                                                        // callaza_ls_dSum is reset for every row, so a row
                                                        // for a different output adds 0.
                                                        foreach (DataRow dtPSValue in callaza_i_dtValuesPas5.Rows)
                                                        {
                                                            callaza_ls_dSum = 0;
                                                            if (dtPSValue.ItemArray[2].ToString() == dtRow.ItemArray[2].ToString())
                                                            {
                                                                callaza_ls_idPas = dtPSValue.ItemArray[6].ToString();
                                                                // Inputs below the liabilities start row are read
                                                                // from the asset net column. Inputs at or above it
                                                                // are read from the liabilities column.
                                                                if (Convert.ToInt16(dtPSValue.ItemArray[6].ToString()) < callaza_ls_iPSURowNumber)
                                                                {
                                                                    // Asset inputs feed the liabilities sum from the net
                                                                    // column of the active currency: 3 for company, 7
                                                                    // otherwise.
                                                                    if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                                                                        callaza_ls_dSum = base.CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_ls_sCelaPasivaColumn + "3", Int32.Parse(callaza_ls_idPas)));
                                                                    else
                                                                        callaza_ls_dSum = base.CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_ls_sCelaPasivaColumn + "7", Int32.Parse(callaza_ls_idPas)));
                                                                }
                                                                else
                                                                    callaza_ls_dSum = base.CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValueConverted(callaza_ls_sCelaPSUPasivaColumn + callaza_ls_ss, Int32.Parse(callaza_ls_idPas) - callaza_ls_iPSURowNumber + 1));
                                                                switch (dtPSValue.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        callaza_ls_x1 += callaza_ls_dSum;
                                                                        break;
                                                                    case "-":
                                                                        callaza_ls_x1 -= callaza_ls_dSum;
                                                                        break;
                                                                }
                                                            }
                                                        }
                                                        // The output row is converted to a liabilities
                                                        // matrix index. For example, with a start row of 80,
                                                        // statement row 80 is liabilities row 1.
                                                        callaza_i_clsMatrixMSUVP.CALLAZA_m_SetCellValue(callaza_ls_sCelaPSUPasivaColumn + callaza_ls_ss, Int32.Parse(callaza_ls_idk) - callaza_ls_iPSURowNumber + 1, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_ls_x1.ToString()));
                                                            
                                                        callaza_ls_x1 = 0;
                                                    }
                                                }
                                            }
                                            break;
                                        case "3":
                                        case "7":
                                        case "4":
                                        case "8":
                                            // Columns 3, 7, 4 and 8 all take their asset input
                                            // from ItemArray[4] and their formulas from the column
                                            // 1 copy. Only the column suffix read and written
                                            // changes.
                                            foreach (DataRow dtRow in callaza_i_dtValuesPSU.Rows)
                                            {
                                                if (dtRow.ItemArray[4].ToString() != "")
                                                {
                                                    if (obj.ToString() == dtRow.ItemArray[4].ToString() && (dtRow.ItemArray[2].ToString() != callaza_ls_sLastValue))
                                                    {
                                                        callaza_ls_sLastValue = dtRow.ItemArray[2].ToString();
                                                        callaza_ls_idk = dtRow.ItemArray[2].ToString();
                                                        arlRowsNew.Add(callaza_ls_idk);
                                                        callaza_ls_x1 = 0;
                                                        foreach (DataRow dtPSValue in callaza_i_dtValuesAkt1.Rows)
                                                        {
                                                            if (dtPSValue.ItemArray[2].ToString() == dtRow.ItemArray[2].ToString())
                                                            {
                                                                callaza_ls_idPas = dtPSValue.ItemArray[4].ToString();
                                                                switch (dtPSValue.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        // Inputs and output use the edited column's own
                                                                        // suffix. A change in column 4 therefore
                                                                        // recalculates only column 4 sums.
                                                                        callaza_ls_x1 += base.CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_ls_sCelaPasivaColumn + callaza_ls_sValue, Int32.Parse(callaza_ls_idPas)));
                                                                        break;
                                                                    case "-":
                                                                        callaza_ls_x1 -= base.CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_ls_sCelaPasivaColumn + callaza_ls_sValue, Int32.Parse(callaza_ls_idPas)));
                                                                        break;
                                                                }
                                                            }
                                                        }
                                                        callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(callaza_ls_sCelaPasivaColumn + callaza_ls_sValue, Int32.Parse(callaza_ls_idk), CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_ls_x1.ToString()));
                                                            
                                                        callaza_ls_x1 = 0;
                                                    }
                                                }
                                                if (dtRow.ItemArray[6].ToString() != "")
                                                {
                                                    if (obj.ToString() == dtRow.ItemArray[6].ToString() && dtRow.ItemArray[2].ToString() != callaza_ls_sLastValuePas)
                                                    {
                                                        callaza_ls_sLastValuePas = dtRow.ItemArray[2].ToString();
                                                        // Each asset column maps to its liabilities
                                                        // counterpart by a fixed pairing: 3 to 5, 7 to 9, 4
                                                        // to 6 and 8 to A.
                                                        switch (callaza_ls_sValue)
                                                        {
                                                            case "3":
                                                                callaza_ls_ss = "5";
                                                                break;
                                                            case "7":
                                                                callaza_ls_ss = "9";
                                                                break;
                                                            case "4":
                                                                callaza_ls_ss = "6";
                                                                break;
                                                            case "8":
                                                                callaza_ls_ss = "A";
                                                                break;
                                                        }
                                                        
                                                        callaza_ls_idk = dtRow.ItemArray[2].ToString();
                                                        arlRowsNew.Add(callaza_ls_idk);
                                                        callaza_ls_x1 = 0;
                                                        foreach (DataRow dtPSValue in callaza_i_dtValuesPas5.Rows)
                                                        {
                                                            callaza_ls_dSum = 0;
                                                            if (dtPSValue.ItemArray[2].ToString() == dtRow.ItemArray[2].ToString())
                                                            {
                                                                callaza_ls_idPas = dtPSValue.ItemArray[6].ToString();
                                                                // Asset inputs below the liabilities start row are
                                                                // read from the edited asset column itself, not from
                                                                // a fixed net column as in the column 1 and 2
                                                                // branch.
                                                                if (Convert.ToInt16(dtPSValue.ItemArray[6].ToString()) < callaza_ls_iPSURowNumber)
                                                                    callaza_ls_dSum = base.CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_ls_sCelaPasivaColumn + callaza_ls_sValue, Int32.Parse(callaza_ls_idPas)));
                                                                else
                                                                    callaza_ls_dSum = base.CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValueConverted(callaza_ls_sCelaPSUPasivaColumn + callaza_ls_ss, Int32.Parse(callaza_ls_idPas) - callaza_ls_iPSURowNumber + 1));
                                                                switch (dtPSValue.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        callaza_ls_x1 += callaza_ls_dSum;
                                                                        break;
                                                                    case "-":
                                                                        callaza_ls_x1 -= callaza_ls_dSum;
                                                                        break;
                                                                }
                                                            }
                                                        }
                                                        callaza_i_clsMatrixMSUVP.CALLAZA_m_SetCellValue(callaza_ls_sCelaPSUPasivaColumn + callaza_ls_ss, Int32.Parse(callaza_ls_idk) - callaza_ls_iPSURowNumber + 1, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_ls_x1.ToString()));
                                                            
                                                        callaza_ls_x1 = 0;
                                                    }
                                                }
                                            }
                                            break;
                                        case "5":
                                        case "6":
                                        case "9":
                                        case "A":
                                            // A liabilities edit can only feed other liabilities
                                            // sums, so only the Pas5 formula rows are scanned.
                                            foreach (DataRow dtRow in callaza_i_dtValuesPas5.Rows)
                                            {
                                                if (dtRow.ItemArray[6].ToString() != "")
                                                {
                                                    if (obj.ToString() == dtRow.ItemArray[6].ToString() && (dtRow.ItemArray[2].ToString() != callaza_ls_sLastValuePas))
                                                    {
                                                        callaza_ls_sLastValuePas = dtRow.ItemArray[2].ToString();

                                                        callaza_ls_idk = dtRow.ItemArray[2].ToString();
                                                        arlRowsNew.Add(callaza_ls_idk);
                                                        callaza_ls_x1 = 0;
                                                        foreach (DataRow dtPSValue in callaza_i_dtValuesPas5.Rows)
                                                        {
                                                            callaza_ls_dSum = 0;
                                                            if (dtPSValue.ItemArray[2].ToString() == dtRow.ItemArray[2].ToString())
                                                            {
                                                                callaza_ls_idPas = dtPSValue.ItemArray[6].ToString();
                                                                // Inputs below the liabilities start row are asset
                                                                // rows, read at their statement number as the asset
                                                                // matrix index.
                                                                if (Convert.ToInt16(dtPSValue.ItemArray[6].ToString()) < callaza_ls_iPSURowNumber)
                                                                {
                                                                    // Inputs that are asset rows take the asset column
                                                                    // paired with the edited liabilities column: 5 takes
                                                                    // 3, 6 takes 4, 9 takes 7 and A takes 8.
                                                                    switch (callaza_ls_sValue)
                                                                    {
                                                                        case "5":
                                                                            callaza_ls_dSum = base.CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_ls_sCelaPasivaColumn + "3", Int32.Parse(callaza_ls_idPas)));
                                                                            break;
                                                                        case "6":
                                                                            callaza_ls_dSum = base.CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_ls_sCelaPasivaColumn + "4", Int32.Parse(callaza_ls_idPas)));
                                                                            break;
                                                                        case "9":
                                                                            callaza_ls_dSum = base.CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_ls_sCelaPasivaColumn + "7", Int32.Parse(callaza_ls_idPas)));
                                                                            break;
                                                                        case "A":
                                                                            callaza_ls_dSum = base.CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_ls_sCelaPasivaColumn + "8", Int32.Parse(callaza_ls_idPas)));
                                                                            break;
                                                                    }
                                                                }
                                                                else
                                                                    callaza_ls_dSum = base.CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValueConverted(callaza_ls_sCelaPSUPasivaColumn + callaza_ls_sValue, Int32.Parse(callaza_ls_idPas) - callaza_ls_iPSURowNumber + 1));
                                                                switch (dtPSValue.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        callaza_ls_x1 += callaza_ls_dSum;
                                                                        break;
                                                                    case "-":
                                                                        callaza_ls_x1 -= callaza_ls_dSum;
                                                                        break;
                                                                }
                                                            }
                                                        }
                                                        // The result is written to the same liabilities
                                                        // column that was edited.
                                                        callaza_i_clsMatrixMSUVP.CALLAZA_m_SetCellValue(callaza_ls_sCelaPSUPasivaColumn + callaza_ls_sValue, Int32.Parse(callaza_ls_idk) - callaza_ls_iPSURowNumber + 1, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_ls_x1.ToString()));
                                                            
                                                        callaza_ls_x1 = 0;
                                                    }
                                                }
                                            }
                                            break;
                                    }
                                }

                                // The rows produced in this pass become the input of the next
                                // pass.
                                arlRows.Clear();
                                // A clone is needed because arlRowsNew is cleared at the start of
                                // the next pass. If arlRows pointed to the same list, that clear
                                // would also empty the rows being processed.
                                arlRows = (ArrayList)arlRowsNew.Clone();
                            }
                            while (arlRows.Count > 0);

                            // Reached only when the loop ends normally. On an exception the
                            // finally block does the unfreeze, but the status text is left as it
                            // was.
                            base.CALLAZA_p_SboForm.Freeze(false);
                            bFreeze = false;
                            base.CALLAZA_p_SboForm.Update();
                            base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                        }
                        break;
                    // The profit and loss matrix has its own formulas. Input and output rows are
                    // both in this matrix, so no row offset is applied.
                    case "CALLAZA_MVZS":
                        if (callaza_i_dtValuesPVZS != null && callaza_i_dtValuesPVZS.Rows.Count > 0)
                        {
                            base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                            base.CALLAZA_p_SboForm.Freeze(true);
                            bFreeze = true;
                            // Profit and loss rows are indexed by statement row number, so the
                            // edited row is queued as it is.
                            arlRows.Add(callaza_a_iRow);

                            do
                            {
                                arlRowsNew.Clear();
                                foreach (Object obj in arlRows)
                                {
                                    callaza_ls_sLastValue = "";
                                    // This branch walks the full profit and loss table, not a
                                    // filtered copy. Rows without an input for ItemArray[4] simply
                                    // never match.
                                    foreach (DataRow dtRow in callaza_i_dtValuesPVZS.Rows)
                                    {
                                        // ItemArray[4] holds the input row for profit and loss
                                        // formulas. ItemArray[2] is the output row, the same as
                                        // for the balance sheet.
                                        if (obj.ToString() == dtRow.ItemArray[4].ToString() && dtRow.ItemArray[2].ToString() != callaza_ls_sLastValue)
                                        {
                                            callaza_ls_sLastValue = dtRow.ItemArray[2].ToString();
                                            callaza_ls_idk = dtRow.ItemArray[2].ToString();
                                            arlRowsNew.Add(dtRow.ItemArray[2].ToString());
                                            callaza_ls_x1 = 0;
                                            foreach (DataRow dtPSValue in callaza_i_dtValuesPVZS.Rows)
                                            {
                                                if (dtPSValue.ItemArray[2].ToString() == dtRow.ItemArray[2].ToString())
                                                {
                                                    callaza_ls_idPas = dtPSValue.ItemArray[4].ToString();
                                                    switch (dtPSValue.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            // Each column is summed on its own with the edited
                                                            // column's suffix. An edit in ColZSE1 updates only
                                                            // ColZSE1 sums.
                                                            callaza_ls_x1 += base.CALLAZA_m_ParseDouble(callaza_i_clsMatrixMVZS.CALLAZA_m_GetCellValueConverted(callaza_ls_sCelaVyvzsColumn + callaza_ls_sValue, Int32.Parse(callaza_ls_idPas)));
                                                            break;
                                                        case "-":
                                                            callaza_ls_x1 -= base.CALLAZA_m_ParseDouble(callaza_i_clsMatrixMVZS.CALLAZA_m_GetCellValueConverted(callaza_ls_sCelaVyvzsColumn + callaza_ls_sValue, Int32.Parse(callaza_ls_idPas)));
                                                            break;
                                                    }
                                                }
                                            }
                                            callaza_i_clsMatrixMVZS.CALLAZA_m_SetCellValue(callaza_ls_sCelaVyvzsColumn + callaza_ls_sValue, Int32.Parse(callaza_ls_idk), CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_ls_x1.ToString()));
                                            
                                            callaza_ls_x1 = 0;
                                        }
                                    }
                                }

                                arlRows.Clear();
                                arlRows = (ArrayList)arlRowsNew.Clone();
                            }
                            while (arlRows.Count > 0);

                            base.CALLAZA_p_SboForm.Freeze(false);
                            bFreeze = false;
                            base.CALLAZA_p_SboForm.Update();
                            base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);   
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // The inner exception is replaced, keeping only its message with the form and
                // method prefix. It then reaches the validate handler, which has no try block.
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + e.Message);
            }
            finally
            {
                // The form is unfrozen again if an exception left it frozen, so the UI does not
                // stay locked after a failed recalculation.
                if (bFreeze)
                    base.CALLAZA_p_SboForm.Freeze(false);
            }
        }
        /// <summary>
        /// The join step runs first on the UI thread, so the export reads full year and date texts.
        /// Errors in the join are shown, not thrown, so the export thread still starts after a
        /// failed join.
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // The full date and year fields are built from their parts on this thread before
                // the export thread starts.
                CALLAZA_m_NastavenieHodnot(true);
                Thread ts = null;
                ts = new System.Threading.Thread(CALLAZA_m_ThreadSaveToXML);
                // STA is set here too, even though the export thread opens no dialog in this
                // method.
                ts.SetApartmentState(System.Threading.ApartmentState.STA);  // nastavenie vyplývajúce z toho, že sa bude otvárať File Dialog, ktorý je cez olebtvárky
                ts.Start();
            }
            catch (Exception e)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + e.Message);
            }
        }
        /// <summary>
        /// Unlike the load thread, this one does not freeze the form, so the form stays usable
        /// during export, though it cannot be closed while the flag is set.
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                callaza_i_bThread = true;
                new CALLAZA.LEGVYKAZY.CALLAZA_Vykazy(this.CALLAZA_p_Bussiness)
                {
                    // The save mode and the output type field, passed as the encoding, configure
                    // the report object before the xml1 report is generated from this form's
                    // matrices.
                    CALLAZA_p_TypVykazu2 = CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu2.save,
                    CALLAZA_p_Encoding = callaza_i_sTypVystupu
                }
                .CALLAZA_m_GenerujVykazZMatrixu4(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this, base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir, false, false, "");
            }
            catch (Exception e)
            {
                // The error is shown here rather than thrown because no caller on this thread
                // would catch it.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Clearing the flag in the finally block lets the form close again even after a
                // failed export.
                callaza_i_bThread = false;
            }
        }
        /// <summary>
        /// true joins the label prefix and the two-digit parts into full year and date texts. false
        /// splits the full texts back into parts. Four-character years give their last two digits,
        /// for example "2023" gives "23". Ten-character dates in the form dd.mm.yyyy give the day,
        /// the month and the last two digits of the year. Values of other lengths leave the parts
        /// unchanged.
        /// </summary>
        private void CALLAZA_m_NastavenieHodnot(bool callaza_a_bSetEditTexty)
        {
            // Errors are reported in a message box and not thrown, so neither caller is
            // interrupted by a failure here.
            try
            {
                string callaza_ls_Date;
                if (callaza_a_bSetEditTexty)
                {
                    // Each full year is the label caption followed by the short value. For
                    // example, a label "20" and the value "23" give "2023".
                    base.CALLAZA_p_Items.Item("CALLAZA_ER").CALLAZA_p_Value = base.CALLAZA_p_Items.Item("CALLAZA_LR").CALLAZA_p_SboStaticText.Caption + base.CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value;
                    base.CALLAZA_p_Items.Item("CALLAZA_EROO").CALLAZA_p_Value = base.CALLAZA_p_Items.Item("CALLAZA_LROO").CALLAZA_p_SboStaticText.Caption + base.CALLAZA_p_Items.Item("CALLAZA_CROO").CALLAZA_p_Value;
                    base.CALLAZA_p_Items.Item("CALLAZA_EROD").CALLAZA_p_Value = base.CALLAZA_p_Items.Item("CALLAZA_LROD").CALLAZA_p_SboStaticText.Caption + base.CALLAZA_p_Items.Item("CALLAZA_CROD").CALLAZA_p_Value;
                    base.CALLAZA_p_Items.Item("CALLAZA_ERPO").CALLAZA_p_Value = base.CALLAZA_p_Items.Item("CALLAZA_LRPO").CALLAZA_p_SboStaticText.Caption + base.CALLAZA_p_Items.Item("CALLAZA_CRPO").CALLAZA_p_Value;
                    base.CALLAZA_p_Items.Item("CALLAZA_ERPD").CALLAZA_p_Value = base.CALLAZA_p_Items.Item("CALLAZA_LRPD").CALLAZA_p_SboStaticText.Caption + base.CALLAZA_p_Items.Item("CALLAZA_CRPD").CALLAZA_p_Value;
                    // A date is built as day.month.year, with the year taken from the label
                    // caption plus the short year. For example, "05", "03", label "20" and "23"
                    // give "05.03.2023".
                    base.CALLAZA_p_Items.Item("CALLAZA_EDATZ").CALLAZA_p_Value = base.CALLAZA_p_Items.Item("CALLAZA_CDZ").CALLAZA_p_Value + "." + base.CALLAZA_p_Items.Item("CALLAZA_CMZ").CALLAZA_p_Value + "." + base.CALLAZA_p_Items.Item("CALLAZA_LRZ").CALLAZA_p_SboStaticText.Caption + base.CALLAZA_p_Items.Item("CALLAZA_CRZ").CALLAZA_p_Value;
                    base.CALLAZA_p_Items.Item("CALLAZA_EDATS").CALLAZA_p_Value = base.CALLAZA_p_Items.Item("CALLAZA_CDS").CALLAZA_p_Value + "." + base.CALLAZA_p_Items.Item("CALLAZA_CMS").CALLAZA_p_Value + "." + base.CALLAZA_p_Items.Item("CALLAZA_LRS").CALLAZA_p_SboStaticText.Caption + base.CALLAZA_p_Items.Item("CALLAZA_CRS").CALLAZA_p_Value;
                }
                else
                {
                    // Only values of exactly four characters are split. For example, "2023" gives
                    // "23". Shorter or longer values leave the short field unchanged.
                    if (base.CALLAZA_p_Items.Item("CALLAZA_ER").CALLAZA_p_Value.Length == 4)
                        base.CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value = base.CALLAZA_p_Items.Item("CALLAZA_ER").CALLAZA_p_Value.Substring(2, 2);
                    if (base.CALLAZA_p_Items.Item("CALLAZA_EROO").CALLAZA_p_Value.Length == 4)
                        base.CALLAZA_p_Items.Item("CALLAZA_CROO").CALLAZA_p_Value = base.CALLAZA_p_Items.Item("CALLAZA_EROO").CALLAZA_p_Value.Substring(2, 2);
                    if (base.CALLAZA_p_Items.Item("CALLAZA_EROD").CALLAZA_p_Value.Length == 4)
                        base.CALLAZA_p_Items.Item("CALLAZA_CROD").CALLAZA_p_Value = base.CALLAZA_p_Items.Item("CALLAZA_EROD").CALLAZA_p_Value.Substring(2, 2);
                    if (base.CALLAZA_p_Items.Item("CALLAZA_ERPO").CALLAZA_p_Value.Length == 4)
                        base.CALLAZA_p_Items.Item("CALLAZA_CRPO").CALLAZA_p_Value = base.CALLAZA_p_Items.Item("CALLAZA_ERPO").CALLAZA_p_Value.Substring(2, 2);
                    if (base.CALLAZA_p_Items.Item("CALLAZA_ERPD").CALLAZA_p_Value.Length == 4)
                        base.CALLAZA_p_Items.Item("CALLAZA_CRPD").CALLAZA_p_Value = base.CALLAZA_p_Items.Item("CALLAZA_ERPD").CALLAZA_p_Value.Substring(2, 2);
                    if (base.CALLAZA_p_Items.Item("CALLAZA_EDATZ").CALLAZA_p_Value.Length == 10)
                    {
                        // Fixed positions are used: characters 0–1 are the day, 3–4 the month and
                        // 8–9 the last two year digits. For example, "05.03.2023" gives "05", "03"
                        // and "23".
                        callaza_ls_Date = base.CALLAZA_p_Items.Item("CALLAZA_EDATZ").CALLAZA_p_Value;
                        base.CALLAZA_p_Items.Item("CALLAZA_CDZ").CALLAZA_p_Value = callaza_ls_Date.Substring(0, 2);
                        base.CALLAZA_p_Items.Item("CALLAZA_CMZ").CALLAZA_p_Value = callaza_ls_Date.Substring(3, 2);
                        base.CALLAZA_p_Items.Item("CALLAZA_CRZ").CALLAZA_p_Value = callaza_ls_Date.Substring(8, 2);
                    }
                    if (base.CALLAZA_p_Items.Item("CALLAZA_EDATS").CALLAZA_p_Value.Length == 10)
                    {
                        callaza_ls_Date = base.CALLAZA_p_Items.Item("CALLAZA_EDATS").CALLAZA_p_Value;
                        base.CALLAZA_p_Items.Item("CALLAZA_CDS").CALLAZA_p_Value = callaza_ls_Date.Substring(0, 2);
                        base.CALLAZA_p_Items.Item("CALLAZA_CMS").CALLAZA_p_Value = callaza_ls_Date.Substring(3, 2);
                        base.CALLAZA_p_Items.Item("CALLAZA_CRS").CALLAZA_p_Value = callaza_ls_Date.Substring(8, 2);
                    }
                }
            }
            catch (Exception e)
            {
                // The message has the form and method prefix and one cancel-captioned button.
                base.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_NastavenieHodnot :: " + e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
        }
    }
}
