/*
 * Runs a form with two matrices, MSUVA and MSUVP, filled from the result table of a parent
 * CALLAZA_FDPROZCZ form, and keeps their sum rows current while the user edits cells. The load
 * step copies settings from the parent, fills text edits and matrices, decides which cells are
 * editable and which currency columns are visible, and may load values from a file the parent
 * names. A mapping table from a stored procedure, split into per-input tables, drives
 * CALLAZA_m_PrepocetHodnot, which walks from a changed cell to the rows summed from it. Buttons
 * print through CALLAZA_Vykazy or load from and save to XML on STA worker threads, and
 * callaza_i_bThread keeps the form from closing while such a thread runs.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Windows.Forms;

namespace CALLAZA.EVDEREN
{
    /// <summary>
    /// Most of the work depends on a parent of type CALLAZA_FDPROZCZ. Without one, the load step
    /// only sets the toolbar icons, the two directories and the matrix references, and the pane
    /// level is left as it was.
    /// </summary>
    public class CALLAZA_FDROZCZ18 : CALLAZA.Base.Form.CALLAZA_Form
    {
        #region Private Declarations

        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Scratch text reused for any localized string fetched from CALLAZA_Lang, labels included,
        /// not only error messages. Each use overwrites it first.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;

        /// <summary>
        /// Set only by a successful CALLAZA_m_GetValuesPSU. While it is false, the next matrix edit
        /// fetches the mapping again.
        /// </summary>
        private bool callaza_i_bValuesP;               // T - data pre prepocet boli nacitane  F - data neboli nacitane
        /// <summary>
        /// Copied from the parent at load. When false, the print button asks for confirmation and
        /// the load step locks EOM2 and EUL.
        /// </summary>
        private bool callaza_i_bZaokruhlovanie;         // F - bez zaokruhlenia  T -  so zaokruhlenim
        /// <summary>
        /// Null until the mapping loads. The distinct and per-input tables below are clones of its
        /// schema, so all of them share the same column positions and names.
        /// </summary>
        private DataTable callaza_i_dtValuesPSU;        // T - mapovacia tabulka pre suvahu
        private DataTable callaza_i_dtDistinctPSU;      // T - datatable pre mapovacie riadky suvahy
        private DataTable callaza_i_dtValuesAkt1;       // T - datatable pre mapovacie riadky aktivy 1
        private DataTable callaza_i_dtValuesAkt2;       // T - datatable pre mapovacie riadky aktivy 2
        private DataTable callaza_i_dtValuesPas5;       // T - datatable pre mapovacie riadky pasiva 5

        /// <summary>
        /// Both directories are taken from the add-on at load and passed unchanged to the print and
        /// XML save calls.
        /// </summary>
        private string callaza_i_TemplateDir = "";
        private string callaza_i_OutputDir = "";
        /// <summary>
        /// Set true at the start and false in the finally block of both worker threads. The close
        /// handler reads it on the UI thread.
        /// </summary>
        private bool callaza_i_bThread;

        private string callaza_i_sTypVystupu = "";

        private CALLAZA.Base.Form.CALLAZA_Matrix callaza_i_clsMatrixMSUVA;               // matrix aktiv 
        private CALLAZA.Base.Form.CALLAZA_Matrix callaza_i_clsMatrixMSUVP;               // matrix pasiv 
        /// <summary>
        /// Stays null unless CALLAZA_m_SettingParentForms recognizes the parent. The recalculation
        /// and the file load read it directly.
        /// </summary>
        private CALLAZA_FDPROZCZ callaza_i_clsFDPROZCZ;                                    // parent form
        #endregion Private Declarations

        /// <summary>
        /// The add-on is kept with its derived type and also passed to the base constructor, cast
        /// to the base add-on type, together with the parent object that
        /// CALLAZA_m_SettingParentForms reads back.
        /// </summary>
        public CALLAZA_FDROZCZ18(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            CALLAZA_m_SettingParentForms();
        }
        private void CALLAZA_m_SettingParentForms()
        {
            if (base.CALLAZA_p_ParentObject != null)
            {
                string ParentFormType = base.CALLAZA_p_ParentObject.GetType().FullName;
                // The match is on the exact full type name, so a class derived from
                // CALLAZA_FDPROZCZ is not recognized, and any other parent leaves the field null.
                switch (ParentFormType)
                {
                    case "CALLAZA.EVDEREN.CALLAZA_FDPROZCZ":
                        callaza_i_clsFDPROZCZ = (CALLAZA_FDPROZCZ)base.CALLAZA_p_ParentObject;
                        break;
                }
            }
        }
        /// <summary>
        /// Returns the add-on given to the constructor. CALLAZA_p_Bussiness below reads the
        /// business object through it on every access.
        /// </summary>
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
                return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // This form's own items are filled before the base load handler runs.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        /// <summary>
        /// Folder buttons CALLAZA_F1 to F3 set the pane level before the press is handled. Errors
        /// are shown in a message box. Because BubbleEvent is an out parameter, the base call in
        /// finally is what assigns it, even after an error.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_F1":
                        base.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;

                    case "CALLAZA_F2":
                        base.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;

                    case "CALLAZA_F3":
                        base.CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                }
            }
            catch (Exception errMsg)
            {
                // Errors from the pane switch are shown, not rethrown.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(errMsg.Message);
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        /// <summary>
        /// After a press, CALLAZA_BPRNT prints, CALLAZA_BXML saves to XML and CALLAZA_BNS loads
        /// from XML. Other items only reach the base handler, which assigns BubbleEvent.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BPRNT":
                    {
                        // Starts at 1 so that, when callaza_i_bZaokruhlovanie is true, printing
                        // goes ahead without a question.
                        int iMessageResult = 1;

                        // Without rounding the user must confirm before printing. Only the first
                        // button (Yes) continues.
                        if (!callaza_i_bZaokruhlovanie)
                        {
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                            // The second argument makes the second button, No, the default.
                            // MessageBox returns the 1-based number of the pressed button.
                            iMessageResult = base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                        }

                        if (iMessageResult == 1)
                        {
                            CALLAZA_m_PrintSuvahaFDF();
                        }                    

                    }

                    break;
                case "CALLAZA_BXML":
                    {
                        // Both the save and the load start worker threads, so these calls return
                        // before the work is done.
                        CALLAZA_m_SaveToXML();
                    }
                    break;

                case "CALLAZA_BNS":
                    {
                        CALLAZA_m_LoadSuvaha();
                    }
                    break;
            }


            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Recalculation runs only for matrix items, whose UID prefix is CALLAZA_M, and only
            // when the value changed, so leaving a cell untouched does no work.
            if (pVal.ItemUID.StartsWith("CALLAZA_M") && pVal.ItemChanged)
            {
                // An exception from the recalculation leaves this handler before the base call,
                // wrapped with the recalculation's method name.
                CALLAZA_m_PrepocetHodnot(pVal.ItemUID, pVal.Row, pVal.ColUID);
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Closing is blocked while an XML load or save thread runs, because that thread still uses
        /// the form's items.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {

            BubbleEvent = true;
            try
            {
                if (callaza_i_bThread)
                {
                    // Cancels the close. Once the worker thread clears the flag in its finally
                    // block, the form can be closed again.
                    BubbleEvent = false;
                }
            }
            catch
            {

            }
            if (BubbleEvent)
            {
                // The base close handler is reached only when this form did not cancel the close,
                // and it may still cancel it through BubbleEvent.
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        #region Private Methods

        /// <summary>
        /// Reads everything from the parent: template name, the Zaokruhlovanie flag, the period
        /// label, the result table, editing rules and currency flags, plus an optional file to
        /// load. Any exception is rethrown with only its message, prefixed by the form and method
        /// name.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                //toolbar                
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                callaza_i_TemplateDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // load matrixov
                callaza_i_clsMatrixMSUVA = base.CALLAZA_p_Matrixes["CALLAZA_MSUVA"];
                callaza_i_clsMatrixMSUVP = base.CALLAZA_p_Matrixes["CALLAZA_MSUVP"];

                // Everything from here to the pane switch at the end needs the parent form.
                if (callaza_i_clsFDPROZCZ != null)
                {
                    // ESAB shows the template name that print, XML load and XML save read back
                    // later.
                    base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDPROZCZ.CALLAZA_p_Template;

                    #region Zakladne definicie z fmroz parent formu
                    //zaokruhlovanie
                    callaza_i_bZaokruhlovanie = callaza_i_clsFDPROZCZ.CALLAZA_p_Zaokruhlovanie;
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        // Without Zaokruhlovanie, EOM2 shows a localized note and is locked
                        // together with EUL, so neither can be edited.
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_01");
                        base.CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value = callaza_i_sErrMsg;
                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_EUL", false);
                    }

                    //label - Obdobie od-do
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_02");
                    // The localized prefix is followed by the caption of the parent's option
                    // button picked by CALLAZA_p_iTypOdDo. Any value other than 1, 2 or 3 leaves
                    // EODD unchanged.
                    switch (callaza_i_clsFDPROZCZ.CALLAZA_p_iTypOdDo)
                    {
                        case 1:
                            base.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + ((SAPbouiCOM.OptionBtn)callaza_i_clsFDPROZCZ.CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_p_SboOptionButton).Caption;
                            break;
                        case 2:
                            base.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + ((SAPbouiCOM.OptionBtn)callaza_i_clsFDPROZCZ.CALLAZA_p_Items["CALLAZA_ODOK"].CALLAZA_p_SboOptionButton).Caption;
                            break;
                        case 3:
                            base.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + ((SAPbouiCOM.OptionBtn)callaza_i_clsFDPROZCZ.CALLAZA_p_Items["CALLAZA_ODPH"].CALLAZA_p_SboOptionButton).Caption;
                            break;
                    }

                    if (!callaza_i_clsFDPROZCZ.CALLAZA_p_Zaokruhlovanie)
                    {
                        // The LZAO caption is cleared under the same condition that set
                        // callaza_i_bZaokruhlovanie to false above.
                        base.CALLAZA_p_Items["CALLAZA_LZAO"].CALLAZA_p_SboStaticText.Caption = "";
                    }

                    // Text edits are filled only from the first result row, and only for columns
                    // whose name matches an item UID on this form.
                    if (callaza_i_clsFDPROZCZ.CALLAZA_p_ResultSUV != null && callaza_i_clsFDPROZCZ.CALLAZA_p_ResultSUV.Rows.Count > 0)
                    {
                        // The mapping is fetched here only once and only when updating is allowed.
                        // Otherwise the recalculation loads it on the first matrix edit.
                        if (!callaza_i_bValuesP && callaza_i_clsFDPROZCZ.CALLAZA_p_AktualizaciaPovolena)
                        {
                            CALLAZA_m_GetValuesPSU(callaza_i_clsFDPROZCZ.CALLAZA_p_Template);
                        }

                        // nacitam DataRow iba pre Textedity
                        DataRow drTempSUV = callaza_i_clsFDPROZCZ.CALLAZA_p_ResultSUV.Rows[0];
                        // After the text edits, both matrices are filled from the same result
                        // table. Rows with a nonempty ColSAC go to MSUVA and rows with a nonempty
                        // ColSPC go to MSUVP, both sorted by Riadok, so one result row can feed
                        // both.
                        foreach (DataColumn dcSUV in drTempSUV.Table.Columns)
                        {
                            if (base.CALLAZA_p_Items.CALLAZA_m_Contains(dcSUV.ColumnName))
                            {
                                base.CALLAZA_p_Items[dcSUV.ColumnName].CALLAZA_p_ValueConverted = drTempSUV[dcSUV.ColumnName].ToString();
                            }
                        }

                        //Aktiva
                        callaza_i_clsMatrixMSUVA.CALLAZA_m_SetMatrixFromDataRows(callaza_i_clsFDPROZCZ.CALLAZA_p_ResultSUV.Select("ColSAC<>''", "Riadok"));
                        // The asset columns editable or resized are CommonSetting indexes 4 to 9.
                        // htColumns maps each UID to its index plus one.
                        int[] iColumns = new int[] { 4, 9 };
                        Hashtable htColumns = new Hashtable();

                        htColumns.Add("ColSAE1", 5);
                        htColumns.Add("ColSAE2", 6);
                        htColumns.Add("ColSAE3", 7);
                        htColumns.Add("ColSAE7", 8);
                        htColumns.Add("ColSAE4", 9);
                        htColumns.Add("ColSAE8", 10);

                        // Without CALLAZA_p_AktualizaciaPovolena this loop is skipped and no cell
                        // is made editable here.
                        if (callaza_i_clsFDPROZCZ.CALLAZA_p_AktualizaciaPovolena)
                        {
                            // Matrix rows are 1-based. A row is made editable when it is not a
                            // computed sum row, or when editing of sum rows is enabled ("Y").
                            for (int i = 1; i <= callaza_i_clsMatrixMSUVA.CALLAZA_m_RowsCount(); i++)
                            {

                                // Without a loaded mapping every row counts as a non-sum row, so
                                // with updating allowed all rows of these columns become editable.
                                bool blnPocitajRiadok = false;
                                if (callaza_i_dtDistinctPSU != null && callaza_i_dtDistinctPSU.Rows.Count > 0)
                                {
                                    string sCC = callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValue("ColSAC", i);
                                    // The cell value is placed in the filter without escaping. A
                                    // quote in ColSAC would break the Select expression.
                                    DataRow[] drModif = callaza_i_dtDistinctPSU.Select("ItemOUT ='" + sCC + "'");
                                    if (drModif.Length != 0)
                                    {
                                        blnPocitajRiadok = true;
                                    }
                                }

                                if (!blnPocitajRiadok || callaza_i_clsFDPROZCZ.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                {
                                    // x runs over the CommonSetting column indexes 4 to 9
                                    // inclusive, six columns in all.
                                    for (int x = iColumns[0]; x <= iColumns[1]; x++)
                                    {
                                        // With "Y" every one of the six columns is made editable,
                                        // the net columns included.
                                        if (callaza_i_clsFDPROZCZ.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                            ((SAPbouiCOM.Matrix)callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix).CommonSetting.SetCellEditable(i, x, true);
                                        else
                                        {
                                            // The CommonSetting column index x is 0-based against
                                            // the hashtable numbers. x = 6 is compared as "7",
                                            // which is ColSAE3. Without sum-row editing, the net
                                            // columns 3 and 7 stay read-only because they are
                                            // computed.
                                            int iCol = x + 1;
                                            string sColNo = iCol.ToString();
                                            if (sColNo != htColumns["ColSAE3"].ToString() && sColNo != htColumns["ColSAE7"].ToString())
                                                ((SAPbouiCOM.Matrix)callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix).CommonSetting.SetCellEditable(i, x, true);
                                        }
                                    }

                                }
                            }
                        }

                        // When only one currency is active, its net column is widened and the
                        // other currency column is collapsed to zero width.
                        for (int x = iColumns[0]; x <= iColumns[1]; x++)
                        {
                            int iCol = x + 1;
                            string sColNo = iCol.ToString();

                            // Example: x = 8 gives "9", the number of ColSAE4, so ColSAE4 and its
                            // pair ColSAE8 are fetched. With only CALLAZA_p_FiremnaMena on,
                            // ColSAE4 gets width 190 and ColSAE8 width 0.
                            if (callaza_i_clsFDPROZCZ.CALLAZA_p_FiremnaMena)
                            {
                                if (sColNo == htColumns["ColSAE3"].ToString() || sColNo == htColumns["ColSAE4"].ToString())
                                {
                                    SAPbouiCOM.Column matrixColumn = ((SAPbouiCOM.Matrix)callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix).Columns.Item(sColNo == htColumns["ColSAE3"].ToString() ? "ColSAE3" : "ColSAE4");
                                    SAPbouiCOM.Column matrixColumnS = ((SAPbouiCOM.Matrix)callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix).Columns.Item(sColNo == htColumns["ColSAE3"].ToString() ? "ColSAE7" : "ColSAE8");
                                    if (!callaza_i_clsFDPROZCZ.CALLAZA_p_SystemovaMena)
                                    {
                                        matrixColumn.Width = 190;
                                        matrixColumnS.Width = 0;
                                    }
                                }
                            }

                            // This is the mirror case: with only CALLAZA_p_SystemovaMena on,
                            // ColSAE7 and ColSAE8 get width 190, and ColSAE3 and ColSAE4 width 0.
                            // With both flags on, or both off, no width changes.
                            if (callaza_i_clsFDPROZCZ.CALLAZA_p_SystemovaMena)
                            {
                                if (sColNo == htColumns["ColSAE7"].ToString() || sColNo == htColumns["ColSAE8"].ToString())
                                {
                                    SAPbouiCOM.Column matrixColumnS = ((SAPbouiCOM.Matrix)callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix).Columns.Item(sColNo == htColumns["ColSAE7"].ToString() ? "ColSAE7" : "ColSAE8");
                                    SAPbouiCOM.Column matrixColumn = ((SAPbouiCOM.Matrix)callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix).Columns.Item(sColNo == htColumns["ColSAE7"].ToString() ? "ColSAE3" : "ColSAE4");
                                    if (!callaza_i_clsFDPROZCZ.CALLAZA_p_FiremnaMena)
                                    {
                                        matrixColumnS.Width = 190;
                                        matrixColumn.Width = 0;
                                    }
                                }
                            }
                        }

                        //Pasiva
                        callaza_i_clsMatrixMSUVP.CALLAZA_m_SetMatrixFromDataRows(callaza_i_clsFDPROZCZ.CALLAZA_p_ResultSUV.Select("ColSPC<>''", "Riadok"));
                        // The liability columns are indexes 4 to 7, which are ColSPE5, 9, 6 and A.
                        iColumns = new int[] { 4, 7 };
                        htColumns = new Hashtable();

                        htColumns.Add("ColSPE5", 5);
                        htColumns.Add("ColSPE9", 6);
                        htColumns.Add("ColSPE6", 7);
                        htColumns.Add("ColSPEA", 8);

                        // The same editing rule as for MSUVA applies, using the MSUVP row-number
                        // column ColSPC.
                        if (callaza_i_clsFDPROZCZ.CALLAZA_p_AktualizaciaPovolena)
                        {
                            for (int i = 1; i <= callaza_i_clsMatrixMSUVP.CALLAZA_m_RowsCount(); i++)
                            {

                                bool blnPocitajRiadok = false;
                                if (callaza_i_dtDistinctPSU != null && callaza_i_dtDistinctPSU.Rows.Count > 0)
                                {
                                    string sCC = callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValue("ColSPC", i);
                                    DataRow[] drModif = callaza_i_dtDistinctPSU.Select("ItemOUT ='" + sCC + "'");
                                    if (drModif.Length != 0)
                                    {
                                        blnPocitajRiadok = true;
                                    }
                                }

                                if (!blnPocitajRiadok || callaza_i_clsFDPROZCZ.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                {
                                    // Unlike the MSUVA loop, no column is kept read-only here:
                                    // when a row qualifies, all four columns 4 to 7 become
                                    // editable.
                                    for (int x = iColumns[0]; x <= iColumns[1]; x++)
                                    {
                                        ((SAPbouiCOM.Matrix)callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix).CommonSetting.SetCellEditable(i, x, true);
                                    }
                                }
                            }
                        }

                        // The same width rule as for MSUVA applies, with ColSPE5/ColSPE9 and
                        // ColSPE6/ColSPEA as the pairs and 305 as the wide width. Example: x = 6
                        // gives "7", which is ColSPE6, paired with ColSPEA.
                        for (int x = iColumns[0]; x <= iColumns[1]; x++)
                        {
                            int iCol = x + 1;
                            string sColNo = iCol.ToString();

                            if (callaza_i_clsFDPROZCZ.CALLAZA_p_FiremnaMena)
                            {
                                if (sColNo == htColumns["ColSPE5"].ToString() || sColNo == htColumns["ColSPE6"].ToString())
                                {
                                    SAPbouiCOM.Column matrixColumn = ((SAPbouiCOM.Matrix)callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix).Columns.Item(sColNo == htColumns["ColSPE5"].ToString() ? "ColSPE5" : "ColSPE6");
                                    SAPbouiCOM.Column matrixColumnS = ((SAPbouiCOM.Matrix)callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix).Columns.Item(sColNo == htColumns["ColSPE5"].ToString() ? "ColSPE9" : "ColSPEA");
                                    if (!callaza_i_clsFDPROZCZ.CALLAZA_p_SystemovaMena)
                                    {
                                        matrixColumn.Width = 305;
                                        matrixColumnS.Width = 0;
                                    }
                                }
                            }

                            if (callaza_i_clsFDPROZCZ.CALLAZA_p_SystemovaMena)
                            {
                                if (sColNo == htColumns["ColSPE9"].ToString() || sColNo == htColumns["ColSPEA"].ToString())
                                {
                                    SAPbouiCOM.Column matrixColumnS = ((SAPbouiCOM.Matrix)callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix).Columns.Item(sColNo == htColumns["ColSPE9"].ToString() ? "ColSPE9" : "ColSPEA");
                                    SAPbouiCOM.Column matrixColumn = ((SAPbouiCOM.Matrix)callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix).Columns.Item(sColNo == htColumns["ColSPE9"].ToString() ? "ColSPE5" : "ColSPE6");
                                    if (!callaza_i_clsFDPROZCZ.CALLAZA_p_FiremnaMena)
                                    {
                                        matrixColumnS.Width = 305;
                                        matrixColumn.Width = 0;
                                    }
                                }
                            }
                        }
                    }

                    // Loading from XML and exporting to XML are disabled in system currency or
                    // without rounding. Printing is disabled only in system currency.
                    if (callaza_i_clsFDPROZCZ.CALLAZA_p_SystemovaMena || !callaza_i_clsFDPROZCZ.CALLAZA_p_Zaokruhlovanie)
                    {
                        base.CALLAZA_p_Items["CALLAZA_BNS"].CALLAZA_p_SboItem.Enabled = false;
                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_BXML", false);
                    }
                    if (callaza_i_clsFDPROZCZ.CALLAZA_p_SystemovaMena)
                    {
                        base.CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
                    }

                    // Header items ending in 1 go with CALLAZA_p_FiremnaMena and those ending in 2
                    // with CALLAZA_p_SystemovaMena. With both flags on, all eight are shown at
                    // their designed place and size.
                    if (callaza_i_clsFDPROZCZ.CALLAZA_p_FiremnaMena && callaza_i_clsFDPROZCZ.CALLAZA_p_SystemovaMena)
                    {
                        base.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;
                    }
                    else
                    {
                        if (callaza_i_clsFDPROZCZ.CALLAZA_p_SystemovaMena)
                        {
                            base.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;

                            // With system currency alone, the system-currency header items move
                            // left over the space left by the hidden firm-currency items and widen
                            // to cover both.
                            base.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Left - 95;
                            base.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Width = 188;
                            base.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Left - 95;
                            base.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Width = 188;
                            base.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Left - 153;
                            base.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Width = 304;
                            base.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Left - 153;
                            base.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Width = 304;
                        }
                        if (callaza_i_clsFDPROZCZ.CALLAZA_p_FiremnaMena)
                        {
                            base.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Visible = true;

                            // With CALLAZA_p_FiremnaMena alone, the items ending in 1 keep their
                            // position and are only widened, to the same widths as the moved items
                            // above.
                            base.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Width = 188;
                            base.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Width = 188;
                            base.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Width = 304;
                            base.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Width = 304;
                        }

                    }

                    // Values from a file chosen in the parent form load automatically. UdajePO "3"
                    // and "4" pick the "_PP" or "_AP" template variant. Other values load nothing.
                    if (!callaza_i_clsFDPROZCZ.CALLAZA_p_File.Equals(string.Empty))
                    {
                        switch (callaza_i_clsFDPROZCZ.CALLAZA_p_UdajePO)
                        {
                            case "3":
                                {
                                    CALLAZA_m_LoadSuvahaVV("PP");
                                }
                                break;
                            case "4":
                                {
                                    CALLAZA_m_LoadSuvahaVV("AP");
                                }
                                break;

                            
                        }
                    }
                    #endregion

                    // Pane 1 is shown at the end of the load. This line sits inside the parent
                    // check.
                    base.CALLAZA_p_SboForm.PaneLevel = 1;
                }
            }
            catch (Exception errMsg)
            {
                // Any load error is rethrown with only its message, prefixed by the form and
                // method name.
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + errMsg.Message);
            }
        }
        /// <summary>
        /// Loads the mapping for the given template through the stored procedure and splits it into
        /// per-purpose tables. This sets callaza_i_bValuesP only on success, and on a procedure
        /// error it shows a message box and leaves the tables null.
        /// </summary>
        private void CALLAZA_m_GetValuesPSU(string callaza_a_sTemplateSuvaha)
        {
            try
            {
                ArrayList callaza_i_arParams = new ArrayList();
                // The template name is the procedure's only parameter.
                callaza_i_arParams.Add(callaza_a_sTemplateSuvaha);

                CALLAZA_ResultSP clsResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_ROZ_Ptab_CZ", callaza_i_arParams);
                if (!clsResultSP.CALLAZA_p_IsError)
                {
                    callaza_i_dtValuesPSU = clsResultSP.CALLAZA_p_ResultTable;
                    // callaza_i_dtDistinctPSU keeps the first row of each run of equal output-row
                    // values (column 2). It is distinct only if the result is grouped by that
                    // column.
                    callaza_i_dtDistinctPSU = callaza_i_dtValuesPSU.Clone();
                    DataRow[] drRows = callaza_i_dtValuesPSU.Select();
                    string val = "";
                    for (int i = 0; i < drRows.Length; i++)
                    {
                        // val starts empty, so the first row is imported unless its output row is
                        // empty. Example: output rows 10, 10, 12, 10 import three rows, for 10, 12
                        // and 10.
                        if (val != drRows[i].ItemArray[2].ToString())
                        {
                            callaza_i_dtDistinctPSU.ImportRow(drRows[i]);
                            val = drRows[i].ItemArray[2].ToString();
                        }
                    }
                    // Akt1, Akt2 and Pas5 hold only the mapping rows that have an input for that
                    // purpose. An empty string means no input.
                    callaza_i_dtValuesAkt1 = callaza_i_dtValuesPSU.Clone();
                    // Rows whose ItemINAkt1 is DBNull do not satisfy <> '' either, so they are
                    // left out like empty ones.
                    drRows = callaza_i_dtValuesPSU.Select("ItemINAkt1 <> ''");
                    for (int i = 0; i < drRows.Length; i++)
                    {
                        callaza_i_dtValuesAkt1.ImportRow(drRows[i]);
                    }

                    callaza_i_dtValuesAkt2 = callaza_i_dtValuesPSU.Clone();
                    drRows = callaza_i_dtValuesPSU.Select("ItemINAkt2 <> ''");
                    for (int i = 0; i < drRows.Length; i++)
                    {
                        callaza_i_dtValuesAkt2.ImportRow(drRows[i]);
                    }

                    callaza_i_dtValuesPas5 = callaza_i_dtValuesPSU.Clone();
                    drRows = callaza_i_dtValuesPSU.Select("ItemINPas5 <> ''");
                    for (int i = 0; i < drRows.Length; i++)
                    {
                        callaza_i_dtValuesPas5.ImportRow(drRows[i]);
                    }

                    callaza_i_bValuesP = true;
                }
                else
                {
                    // On failure callaza_i_bValuesP stays false, so the next edit in either matrix
                    // runs the procedure again and shows the error again.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsResultSP.CALLAZA_p_ErrorDescription);
                }
            }
            catch (Exception errMsg)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPSU :: " + errMsg.Message);
            }
        }

        /// <summary>
        /// Shows a short status text and asks CALLAZA_Vykazy for the fdf output in save2 mode,
        /// built from this form. The status bar is cleared in finally, also after an error.
        /// </summary>
        private void CALLAZA_m_PrintSuvahaFDF()
        {
            try
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy clsCALLAZA_Vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // The mode is set before the generate call. The XML save sets save instead.
                clsCALLAZA_Vykazy.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save2;
                // Spaces are removed from the template name before it is used as the report key.
                // The same applies in the XML load and save.
                clsCALLAZA_Vykazy.CALLAZA_m_GenerujVykazZMatrixu4(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value.Replace(" ", ""), callaza_i_TemplateDir, callaza_i_OutputDir, false, false);

            }
            catch (Exception errMsg)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrintSuvahaFDF :: " + errMsg.Message);
            }
            finally
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText("");
            }
        }


        /// <summary>
        /// Nacitanie udajov do Suvahy zo vstupneho suboru .xml
        /// 1. vyber filtra 
        /// 2. Load suvaha
        /// 3. nastavenie hodnot EM  premennych do textEditov
        /// </summary>
        private void CALLAZA_m_LoadSuvaha()
        {
            try
            {

                base.CALLAZA_p_SboForm.Freeze(true);
                // The file dialog needs an STA thread, so the load runs on a separate thread. The
                // form is frozen here and unfrozen in that thread's finally block.
                Thread callaza_l_thrProcess = new Thread(CALLAZA_m_ThreadLoadSuvaha);
                // SetApartmentState has to be called before Start, because the apartment cannot be
                // changed once the thread runs.
                callaza_l_thrProcess.SetApartmentState(ApartmentState.STA);
                // Start returns at once, so the press handler finishes while the worker thread is
                // still showing the dialog.
                callaza_l_thrProcess.Start();
            }
            catch (Exception errMsg)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvaha :: " + errMsg.Message);
            }
        }
        private void CALLAZA_m_ThreadLoadSuvaha()
        {
            string sOrigPath = string.Empty;
            // sPath stays empty unless a dialog returns a path, and an empty path skips the load.
            string sPath = string.Empty;
            try
            {
                callaza_i_bThread = true;
                // The business object's output directory is the preferred start folder. A
                // backslash is appended to it when it is passed to the dialog.
                sOrigPath = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                // With no output directory set, the dialog opens in the reports directory. A
                // directory that is set but does not exist shows a message and loads nothing.
                if (sOrigPath.Equals(string.Empty))
                {
                    sPath = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sOrigPath))
                {
                    sPath = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(sOrigPath + "\\", CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                    // The localized text holds the %par1% placeholder, which is replaced here with
                    // the directory that was not found.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", sOrigPath));
                }
                
                if (!sPath.Equals(string.Empty))
                {
                    // Moves to pane 1 and gives focus to the template field before loading, and
                    // ESAB is enabled so it can take the click.
                    base.CALLAZA_p_Items["CALLAZA_F1"].CALLAZA_m_Click();                    
                    base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = true;
                    base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_m_Click();

                    // The status text stays while the load runs, and the finally block clears it.
                    base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_LoadSuvaha_01"), SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                    // 1. load suvaha
                    CALLAZA_Vykazy clsCALLAZA_Vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                    // Reads the file into this form using the ESAB template name stripped of
                    // spaces. CALLAZA_m_LoadSuvahaVV passes the same empty fourth argument and
                    // "ucPod1Suvaha".
                    clsCALLAZA_Vykazy.CALLAZA_m_LoadVykaz2x(this, base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value.Replace(" ", ""), sPath, "", "ucPod1Suvaha");

                    // After the load, the four-digit years and the dd.mm.yyyy dates are split back
                    // into their two-digit combo parts.
                    CALLAZA_m_NastavenieHodnot(false);                  // textedity z miestnych premennych
                }

            }
            catch (Exception errMsg)
            {
                // This runs on the worker thread, where no handler of the form can catch it, so the
                // error is shown in a message box.
                base.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadSuvaha :: " + errMsg.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                // The flag is cleared first, so closing is allowed again even if the cleanup below
                // throws.
                callaza_i_bThread = false;
                base.CALLAZA_p_SboForm.Freeze(false);
                // Focus goes to another item before ESAB is disabled, because the item with focus
                // cannot be disabled.
                base.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
                base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;
                // Update redraws the form with the changes made while it was frozen.
                base.CALLAZA_p_SboForm.Update();
                base.CALLAZA_p_SboApplication.StatusBar.SetText("");
            }
        }

        /// <summary>
        /// Loads the file named by the parent into the template variant with the given suffix, on
        /// the calling thread and without a dialog. Unlike the threaded load, it neither sets
        /// callaza_i_bThread nor splits years and dates back into the combos.
        /// </summary>
        private void CALLAZA_m_LoadSuvahaVV(string callaza_a_sVstup) {

            
            string callaza_a_sTemplataSuvahaVV = base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value.Replace(" ", "");  
            // The template name gets the input suffix, for example "SUV" with "PP" becomes
            // "SUV_PP".
            callaza_a_sTemplataSuvahaVV = callaza_a_sTemplataSuvahaVV + "_" + callaza_a_sVstup;

            try
            {

                // The load step calls this method only when the parent's CALLAZA_p_File is
                // nonempty.
                string callaza_c_sFilePath = callaza_i_clsFDPROZCZ.CALLAZA_p_File;

                base.CALLAZA_p_Items["CALLAZA_F1"].CALLAZA_m_Click();

                base.CALLAZA_p_SboForm.Freeze(true);
                CALLAZA_Vykazy clsCALLAZA_Vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                clsCALLAZA_Vykazy.CALLAZA_m_LoadVykaz2x(this, callaza_a_sTemplataSuvahaVV, callaza_c_sFilePath, "", "ucPod1Suvaha");

            }
            catch (Exception errMsg)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvahaVV :: " + errMsg.Message);
            }
            finally
            {
                // The form is unfrozen and focus is moved to EICO whether or not the load
                // succeeded.
                base.CALLAZA_p_SboForm.Freeze(false);
                base.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
                base.CALLAZA_p_SboForm.Update();
            }
        }



        /// <summary>
        /// Recalculates the dependent sum rows after one cell changes, walking up the mapping as a
        /// breadth-first cascade. Each pass sums the rows whose source row is in the current list,
        /// and the rows it wrote become the list for the next pass. The loop ends when a pass
        /// writes no further sum row.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID, int callaza_a_iRow, string callaza_a_sCol)
        {
            // callaza_arRiadky holds the global row numbers to follow in the current pass, and
            // callaza_arCiselniky gathers the output rows written during that pass.
            ArrayList callaza_arRiadky = new ArrayList();
            ArrayList callaza_arCiselniky = new ArrayList();  // uchovanie hodnot pre dalsi sumacny riadok

            // Only the last character of the column UID is used as the column key, from "1" to "9"
            // or "A". ColSAE3 and ColSPE5 therefore differ only in the branch that reads them.
            string sCol = callaza_a_sCol.Substring(callaza_a_sCol.Length - 1, 1);
            int i = 0;

            string sColSum = "";
            string sRiadokPov = "";
            string sRiadokSum = "";
            string sValue = "";
            double dbSum = 0;

            string sValueOUT = "";
            string sValueOUTL = "";

            string sColumn = String.Empty;

            bool control = false;

            string sSAE = "ColSAE";
            string sSPE = "ColSPE";

            // Scratch value: first the net difference of the edited row, later each single input
            // read for a Pas5 sum.
            double callaza_i_dbRezanie = 0;
            // Row numbers in the mapping are global. Asset rows use their own number as the matrix
            // row index, while liability rows start at the number held in the first liability row.
            // For example, if the first ColSPC is 80, global row 85 is liability matrix row 85 -
            // 80 + 1 = 6. This parse runs before the try block, so an empty or non-numeric first
            // cell throws without the method-name prefix.
            int iFromSPC = Int32.Parse(callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValue("ColSPC", 1));

            try
            {

                // The mapping is loaded lazily when the load step skipped it, which happens when
                // updating was not allowed at load.
                if (!callaza_i_bValuesP)
                {
                    // The mapping is fetched only for the two matrices. A failed fetch leaves it
                    // missing, and the check below then skips the recalculation.
                    if (callaza_a_sItemUID == "CALLAZA_MSUVA" || callaza_a_sItemUID == "CALLAZA_MSUVP")
                    {
                        CALLAZA_m_GetValuesPSU(callaza_i_clsFDPROZCZ.CALLAZA_p_Template);
                    }
                }

                // prepocet hodnot pasiva/ aktiva
                if (callaza_a_sItemUID == "CALLAZA_MSUVA" || callaza_a_sItemUID == "CALLAZA_MSUVP")
                {
                    // When the stored procedure returned no rows, nothing is recalculated and the
                    // form is never frozen.
                    if (callaza_i_dtValuesPSU != null && callaza_i_dtValuesPSU.Rows.Count > 0)
                    {
                        base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                        base.CALLAZA_p_SboForm.Freeze(true);
                        control = true;
                        
                        if (callaza_a_sItemUID == "CALLAZA_MSUVA")
                        {
                            // TrimEnd drops the trailing E, so "ColSAE" gives "ColSA" + "C" =
                            // "ColSAC", the row-number column. MSUVP gets "ColSPC" the same way.
                            sColumn = sSAE.TrimEnd(new char[] { 'E' }) + "C";

                            // Here sRiadokSum holds the global row number of the edited row. Only
                            // the ItemOUT test below uses it before the loop reuses the variable.
                            sRiadokSum = callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValue(sColumn, callaza_a_iRow);
                            callaza_arRiadky.Add(callaza_a_iRow);
                        }
                        else
                        {
                            sColumn = sSPE.TrimEnd(new char[] { 'E' }) + "C";

                            sRiadokSum = callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValue(sColumn, callaza_a_iRow);
                            // The liability row is turned into its global number so it can be
                            // matched against the mapping's output-row columns. For example, with
                            // a first ColSPC of 80, matrix row 6 becomes 85.
                            callaza_arRiadky.Add(callaza_a_iRow + iFromSPC - 1);
                        }

                        // Applies only to an edited asset row that is not itself a computed sum
                        // row, that is, one absent from ItemOUT. Its net value is column 1 minus
                        // column 2, written to column 3 for firm currency or to column 7
                        // otherwise. For example, 1000 in column 1 and 300 in column 2 give 700.
                        if ((sCol == "1" || sCol == "2") && callaza_i_dtValuesPSU.Select("ItemOUT='" + sRiadokSum + "'").Length == 0)
                        {
                            callaza_i_dbRezanie = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sSAE + "1", callaza_a_iRow)) - CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sSAE + "2", callaza_a_iRow));

                            if (callaza_i_clsFDPROZCZ.CALLAZA_p_FiremnaMena)
                                callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(sSAE + "3", callaza_a_iRow, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_i_dbRezanie.ToString()));
                            else
                                callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(sSAE + "7", callaza_a_iRow, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_i_dbRezanie.ToString()));
                        }

                        // This loop does not terminate if the mapping makes a sum row feed itself,
                        // directly or in a cycle.
                        while (callaza_arRiadky.Count > 0)
                        {
                            // Cleared at the start of every pass so it holds only this pass's
                            // outputs.
                            callaza_arCiselniky.Clear();

                            // Mapping column 2 is the output row, column 3 the sign, columns 4 and
                            // 5 the inputs for asset columns 1 and 2, and column 6 the input for
                            // the liability sum. These indexes follow the SELECT order of the
                            // stored procedure.
                            foreach (object iRiadok in callaza_arRiadky)
                            {
                                // vynulovanie
                                dbSum = 0;
                                // sRiadokPov and sRiadokSum are reset for each followed row, so
                                // the skipping of repeated outputs works only within the scan for
                                // one row.
                                sRiadokPov = "";
                                sRiadokSum = "";

                                //--------------------------------------------------------------
                                switch (sCol)
                                {
                                    case "1":
                                    case "2":
                                        // Example: for sCol "2", i is 2, so mapping position 5 is
                                        // matched against the row and ColSAE2 cells are summed.
                                        i = Convert.ToInt16(sCol);
                                        foreach (DataRow drValues1 in callaza_i_dtValuesPSU.Rows)
                                        {
                                            if (drValues1.ItemArray[3 + i].ToString() != "")
                                            {
                                                // The comparison with sRiadokPov skips repeated
                                                // mapping rows for the same output only when those
                                                // rows are adjacent. This relies on the result being
                                                // ordered by output row.
                                                if (iRiadok.ToString() == drValues1.ItemArray[3 + i].ToString() && drValues1.ItemArray[2].ToString() != sRiadokPov)
                                                {
                                                    sRiadokPov = drValues1.ItemArray[2].ToString();
                                                    sValue = drValues1.ItemArray[2].ToString();
                                                    callaza_arCiselniky.Add(sValue);
                                                    // item5 Riadky1
                                                    // najprv aktualizacia tych z dokladov
                                                    dbSum = 0;

                                                    switch (sCol)
                                                    {
                                                        // Sums every Akt1 row with the same output row: "+"
                                                        // adds and "-" subtracts the ColSAE1 cell of its
                                                        // input row, and any other sign adds nothing.
                                                        // Example: inputs of +500 and -200 give 300 for the
                                                        // output row.
                                                        case "1":

                                                            // vypocet pre azkt1
                                                            foreach (DataRow drValuesAkt1 in callaza_i_dtValuesAkt1.Rows)
                                                            {
                                                                if (drValuesAkt1.ItemArray[2].ToString() == drValues1.ItemArray[2].ToString())
                                                                {
                                                                    sValueOUT = drValuesAkt1.ItemArray[3 + i].ToString();
                                                                    switch (drValuesAkt1.ItemArray[3].ToString())
                                                                    {
                                                                        case "+":
                                                                            dbSum += CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sSAE + i, Int32.Parse(sValueOUT)));
                                                                            break;
                                                                        case "-":
                                                                            dbSum -= CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sSAE + i, Int32.Parse(sValueOUT)));
                                                                            break;
                                                                    }
                                                                }
                                                            }
                                                            break;
                                                        // The same sum is taken over the Akt2 rows, reading
                                                        // ColSAE2 at each ItemINAkt2 input row.
                                                        case "2":
                                                            // vypocet pre azkt2
                                                            foreach (DataRow drValuesAkt2 in callaza_i_dtValuesAkt2.Rows)
                                                            {
                                                                if (drValuesAkt2.ItemArray[2].ToString() == drValues1.ItemArray[2].ToString())
                                                                {
                                                                    sValueOUT = drValuesAkt2.ItemArray[3 + i].ToString();
                                                                    switch (drValuesAkt2.ItemArray[3].ToString())
                                                                    {
                                                                        case "+":
                                                                            dbSum += CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sSAE + i, Int32.Parse(sValueOUT)));
                                                                            break;
                                                                        case "-":
                                                                            dbSum -= CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sSAE + i, Int32.Parse(sValueOUT)));
                                                                            break;
                                                                    }
                                                                }
                                                            }

                                                            break;

                                                    }
                                                    // zapis do hlavnej suvahy
                                                    callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(sSAE + sCol, Int32.Parse(sValue), CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dbSum.ToString()));
                                                    dbSum = 0;
                                                    // akt1
                                                    if (callaza_i_clsFDPROZCZ.CALLAZA_p_FiremnaMena)
                                                        sColSum = "3";
                                                    else
                                                        sColSum = "7";
                                                    // After the column 1 or 2 total, the net column (3
                                                    // or 7) of the same sum row is rebuilt from its
                                                    // ItemINAkt1 inputs.
                                                    foreach (DataRow drValuesAkt1 in callaza_i_dtValuesAkt1.Rows)
                                                    {
                                                        // This loop reads the columns by name, ItemOUT and
                                                        // ItemINAkt1, where the rest of the method uses
                                                        // positions 2 and 4 for the same data, so the names
                                                        // and positions must keep agreeing.
                                                        if (drValuesAkt1["ItemOUT"].ToString() == drValues1.ItemArray[2].ToString())
                                                        {
                                                            sValueOUT = drValuesAkt1["ItemINAkt1"].ToString();
                                                            switch (drValuesAkt1.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    dbSum += CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sSAE + sColSum, Int32.Parse(sValueOUT)));
                                                                    break;
                                                                case "-":
                                                                    dbSum -= CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sSAE + sColSum, Int32.Parse(sValueOUT)));
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                    // The net total uses the values already in the
                                                    // inputs' net columns. The edited row's own net
                                                    // value was refreshed before the loop.
                                                    callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(sSAE + sColSum, Int32.Parse(sValue), CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dbSum.ToString()));
                                                }
                                            }


                                            // Independently of the branch above, the same mapping
                                            // row can name this row as a Pas5 input. The resulting
                                            // sum goes to ColSPE5 for CALLAZA_p_FiremnaMena, or to
                                            // ColSPE9 otherwise.
                                            if (drValues1.ItemArray[6].ToString() != "")
                                            {
                                                if (iRiadok.ToString() == drValues1.ItemArray[6].ToString() && drValues1.ItemArray[2].ToString() != sRiadokSum)
                                                {
                                                    sRiadokSum = drValues1.ItemArray[2].ToString();

                                                    if (callaza_i_clsFDPROZCZ.CALLAZA_p_FiremnaMena)
                                                        sColumn = "5";
                                                    else
                                                        sColumn = "9";

                                                    sValue = drValues1.ItemArray[2].ToString();
                                                    callaza_arCiselniky.Add(sValue);
                                                    dbSum = 0;
                                                    // item5 Riadky1
                                                    // vypocet pre idtValuesPas5 cez dbSum
                                                    foreach (DataRow drValuesSUMPas5 in callaza_i_dtValuesPas5.Rows)
                                                    {
                                                        callaza_i_dbRezanie = 0;
                                                        if (drValuesSUMPas5.ItemArray[2].ToString() == drValues1.ItemArray[2].ToString())
                                                        {
                                                            sValueOUTL = drValuesSUMPas5.ItemArray[6].ToString();



                                                            // Pas5 inputs below the first liability row number
                                                            // come from the asset matrix's net column, and the
                                                            // others come from the liability matrix with the row
                                                            // offset applied.
                                                            if (Convert.ToInt16(drValuesSUMPas5.ItemArray[6].ToString()) < iFromSPC)
                                                            {
                                                                if (callaza_i_clsFDPROZCZ.CALLAZA_p_FiremnaMena)
                                                                    callaza_i_dbRezanie = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sSAE + "3", Int32.Parse(sValueOUTL)));
                                                                else
                                                                    callaza_i_dbRezanie = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sSAE + "7", Int32.Parse(sValueOUTL)));

                                                            }
                                                            else
                                                            {
                                                                callaza_i_dbRezanie = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValueConverted(sSPE + sColumn, Int32.Parse(sValueOUTL) - iFromSPC + 1));
                                                            }

                                                            switch (drValuesSUMPas5.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    dbSum += callaza_i_dbRezanie;
                                                                    break;
                                                                case "-":
                                                                    dbSum -= callaza_i_dbRezanie;
                                                                    break;


                                                            }
                                                        }
                                                    }
                                                    // Offset example: with a first ColSPC of 80, output
                                                    // row 92 is written to liability matrix row 13.
                                                    callaza_i_clsMatrixMSUVP.CALLAZA_m_SetCellValue(sSPE + sColumn, Int32.Parse(sValue) - iFromSPC + 1, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dbSum.ToString()));
                                                    dbSum = 0;

                                                }
                                            }

                                        }
                                        break;

                                    case "3":
                                    case "7":
                                    case "4":
                                    case "8":
                                        // For columns 3, 4, 7 and 8, the ItemINAkt1 position (4)
                                        // defines the links, so these columns are summed along the
                                        // same mapping as column 1.
                                        foreach (DataRow drValuesPas1 in callaza_i_dtValuesPSU.Rows)
                                        {
                                            if (drValuesPas1.ItemArray[4].ToString() != "")
                                            {
                                                if (iRiadok.ToString() == drValuesPas1.ItemArray[4].ToString() && drValuesPas1.ItemArray[2].ToString() != sRiadokPov)
                                                {
                                                    sRiadokPov = drValuesPas1.ItemArray[2].ToString();
                                                    sValue = drValuesPas1.ItemArray[2].ToString();
                                                    callaza_arCiselniky.Add(sValue);

                                                    // najprv aktualizacia tych z dokladov
                                                    dbSum = 0;
                                                    // item3 Riadky1 AKT 
                                                    foreach (DataRow drValuesAkt1 in callaza_i_dtValuesAkt1.Rows)
                                                    {
                                                        if (drValuesAkt1.ItemArray[2].ToString() == drValuesPas1.ItemArray[2].ToString())
                                                        {
                                                            sValueOUT = drValuesAkt1.ItemArray[4].ToString();
                                                            switch (drValuesAkt1.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    // The sum is taken in the edited column itself, for
                                                                    // example ColSAE4 when a ColSAE4 cell changed.
                                                                    dbSum += CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sSAE + sCol, Int32.Parse(sValueOUT)));
                                                                    break;
                                                                case "-":
                                                                    dbSum -= CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sSAE + sCol, Int32.Parse(sValueOUT)));
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                    callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(sSAE + sCol, Int32.Parse(sValue), CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dbSum.ToString()));
                                                    dbSum = 0;
                                                }
                                            }

                                            if (drValuesPas1.ItemArray[6].ToString() != "")
                                            {
                                                if (iRiadok.ToString() == drValuesPas1.ItemArray[6].ToString() && drValuesPas1.ItemArray[2].ToString() != sRiadokSum)
                                                {
                                                    sRiadokSum = drValuesPas1.ItemArray[2].ToString();
                                                    // Maps each asset net column to the liability column
                                                    // fed by it: 3 to 5 and 7 to 9 for the current
                                                    // period, 4 to 6 and 8 to A for the prior one.
                                                    switch (sCol)
                                                    {
                                                        case "3":
                                                            sColumn = "5";
                                                            break;
                                                        case "7":
                                                            sColumn = "9";
                                                            break;
                                                        case "4":
                                                            sColumn = "6";
                                                            break;
                                                        case "8":
                                                            sColumn = "A";
                                                            break;
                                                    }

                                                    sValue = drValuesPas1.ItemArray[2].ToString();
                                                    callaza_arCiselniky.Add(sValue);
                                                    dbSum = 0;
                                                    // item3 Riadky1 PAS 
                                                    foreach (DataRow drValuesSUMPas5 in callaza_i_dtValuesPas5.Rows)
                                                    {
                                                        callaza_i_dbRezanie = 0;

                                                        if (drValuesSUMPas5.ItemArray[2].ToString() == drValuesPas1.ItemArray[2].ToString())
                                                        {
                                                            sValueOUTL = drValuesSUMPas5.ItemArray[6].ToString();

                                                            // Asset-side inputs here come from the edited MSUVA
                                                            // column itself, while the column 1 and 2 branch
                                                            // always reads the net column.
                                                            if (Convert.ToInt16(drValuesSUMPas5.ItemArray[6].ToString()) < iFromSPC)
                                                            {
                                                                callaza_i_dbRezanie = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sSAE + sCol, Int32.Parse(sValueOUTL)));
                                                            }
                                                            else
                                                            {
                                                                callaza_i_dbRezanie = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValueConverted(sSPE + sColumn, Int32.Parse(sValueOUTL) - iFromSPC + 1));
                                                            }
                                                            switch (drValuesSUMPas5.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    dbSum += callaza_i_dbRezanie;
                                                                    break;
                                                                case "-":
                                                                    dbSum -= callaza_i_dbRezanie;
                                                                    break;

                                                            }
                                                        }
                                                    }
                                                    // The total goes into the mapped MSUVP column at the
                                                    // output row less the offset.
                                                    callaza_i_clsMatrixMSUVP.CALLAZA_m_SetCellValue(sSPE + sColumn, Int32.Parse(sValue) - iFromSPC + 1, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dbSum.ToString()));

                                                    dbSum = 0;
                                                }
                                            }
                                        }
                                        break;
                                    // For an MSUVP edit only the Pas5 links count, and the edited
                                    // column letter is both read and written on the MSUVP side.
                                    case "5":
                                    case "6":
                                    case "9":
                                    case "A":
                                        // for each in idtValuesPas5
                                        foreach (DataRow drValues in callaza_i_dtValuesPas5.Rows)
                                        {
                                            if (drValues.ItemArray[6].ToString() != "")
                                            {
                                                if (iRiadok.ToString() == drValues.ItemArray[6].ToString() && drValues.ItemArray[2].ToString() != sRiadokSum)
                                                {
                                                    sRiadokSum = drValues.ItemArray[2].ToString();
                                                    sValue = drValues.ItemArray[2].ToString();
                                                    callaza_arCiselniky.Add(sValue);
                                                    dbSum = 0;
                                                    // pre daneho Item5Ciselnik mam sOut najprv sSUM
                                                    foreach (DataRow drValuesMSUVPSum in callaza_i_dtValuesPas5.Rows)
                                                    {
                                                        callaza_i_dbRezanie = 0;

                                                        if (drValuesMSUVPSum.ItemArray[2].ToString() == drValues.ItemArray[2].ToString())
                                                        {
                                                            sValueOUT = drValuesMSUVPSum.ItemArray[6].ToString();

                                                            // For a liability column edit, asset-side inputs are
                                                            // read from the matching asset net column: 5 reads
                                                            // 3, 6 reads 4, 9 reads 7, and A reads 8.
                                                            if (Convert.ToInt16(drValuesMSUVPSum.ItemArray[6].ToString()) < iFromSPC)
                                                            {
                                                                switch (sCol)
                                                                {
                                                                    case "5":
                                                                        callaza_i_dbRezanie = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sSAE + "3", Int32.Parse(sValueOUT)));
                                                                        break;
                                                                    case "6":
                                                                        callaza_i_dbRezanie = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sSAE + "4", Int32.Parse(sValueOUT)));
                                                                        break;
                                                                    case "9":
                                                                        callaza_i_dbRezanie = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sSAE + "7", Int32.Parse(sValueOUT)));
                                                                        break;
                                                                    case "A":
                                                                        callaza_i_dbRezanie = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sSAE + "8", Int32.Parse(sValueOUT)));
                                                                        break;


                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Example: sCol "A", a first ColSPC of 80 and input
                                                                // row 90 read ColSPEA at matrix row 90 - 80 + 1 =
                                                                // 11.
                                                                callaza_i_dbRezanie = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValueConverted(sSPE + sCol, Int32.Parse(sValueOUT) - iFromSPC + 1));
                                                            }
                                                            switch (drValuesMSUVPSum.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    dbSum += callaza_i_dbRezanie;
                                                                    break;
                                                                case "-":
                                                                    dbSum -= callaza_i_dbRezanie;
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                    callaza_i_clsMatrixMSUVP.CALLAZA_m_SetCellValue(sSPE + sCol, Int32.Parse(sValue) - iFromSPC + 1, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dbSum.ToString()));
                                                    dbSum = 0;
                                                }
                                            }
                                        }
                                        break;
                                }
                            }
                            // The rows written in this pass become the inputs for the next pass.
                            // When the list is empty, the cascade stops.
                            callaza_arRiadky.Clear();
                            callaza_arRiadky = (ArrayList)callaza_arCiselniky.Clone();
                        }

                        // Unfreezes at once on the success path. The finally block repeats this
                        // only when an exception happened before control was reset.
                        if (control)
                        {
                            base.CALLAZA_p_SboForm.Freeze(false);
                        }

                        control = false;
                        base.CALLAZA_p_SboForm.Update();
                        base.CALLAZA_p_SboApplication.StatusBar.SetText("");
                    }
                }
            }
            catch (Exception errMsg)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + errMsg.Message);
            }
            finally
            {
                if (control)
                {
                    base.CALLAZA_p_SboForm.Freeze(false);
                }
            }
        }

        /// <summary>
        /// Ulozi udaje zo suvahy do xml
        /// 1.nastavit premenne do xml hodnot - v miestnych premennych 
        /// 2.vytvorit report
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // Runs on the UI thread before the export thread, so the combined text edits are
                // complete when the export reads them.
                CALLAZA_m_NastavenieHodnot(true);                                // premenne do texteditov
                // Unlike the load, the save does not freeze the form.
                Thread callaza_l_thrProcess = new Thread(CALLAZA_m_ThreadSaveToXML);
                callaza_l_thrProcess.SetApartmentState(ApartmentState.STA);
                callaza_l_thrProcess.Start();
            }
            catch (Exception errMsg)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + errMsg.Message);
            }
        }
        private void CALLAZA_m_ThreadSaveToXML()
        {

            // callaza_i_bThread blocks closing until the export finishes. An error is shown in a
            // message box with a single button whose caption comes from CALLAZA_p_MessageCancel.
            try
            {
                callaza_i_bThread = true;
                CALLAZA_Vykazy clsCALLAZA_Vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // The XML output uses save mode with xml1, while printing uses save2 with fdf.
                clsCALLAZA_Vykazy.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save;
                // callaza_i_sTypVystupu is never assigned here, so the export always receives an
                // empty encoding.
                clsCALLAZA_Vykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;
                clsCALLAZA_Vykazy.CALLAZA_m_GenerujVykazZMatrixu4(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this, base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value.Replace(" ", ""), callaza_i_TemplateDir, callaza_i_OutputDir, false, false);
            }
            catch (Exception errMsg)
            {
                base.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + errMsg.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// With true, combos and label prefixes are joined into the text edits that the export
        /// reads. With false, text edits loaded from a file are split back into the combos. Errors
        /// are shown in a message box, not thrown, so the caller continues.
        /// </summary>
        private void CALLAZA_m_NastavenieHodnot(bool callaza_a_bSetEditTexty)
        {
            try
            {
                if (callaza_a_bSetEditTexty)
                {
                    // The label caption supplies the century prefix and the combo the last two
                    // digits. For example, "20" and "24" give "2024".
                    base.CALLAZA_p_Items["CALLAZA_ER"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_LR"].CALLAZA_p_SboStaticText.Caption + base.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_EROO"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_LROO"].CALLAZA_p_SboStaticText.Caption + base.CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_EROD"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_LROD"].CALLAZA_p_SboStaticText.Caption + base.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_ERPO"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_LRPO"].CALLAZA_p_SboStaticText.Caption + base.CALLAZA_p_Items["CALLAZA_CRPO"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_ERPD"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_LRPD"].CALLAZA_p_SboStaticText.Caption + base.CALLAZA_p_Items["CALLAZA_CRPD"].CALLAZA_p_Value;
                    // The dates are assembled as dd.mm. followed by the label prefix and the
                    // two-digit year, for example "05.03.2024".
                    base.CALLAZA_p_Items["CALLAZA_EDATZ"].CALLAZA_p_Value = base.CALLAZA_p_Items["CALLAZA_CDZ"].CALLAZA_p_Value + "."
                                                              + base.CALLAZA_p_Items["CALLAZA_CMZ"].CALLAZA_p_Value + "."
                                                              + CALLAZA_p_Items["CALLAZA_LRZ"].CALLAZA_p_SboStaticText.Caption + base.CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value;
                    base.CALLAZA_p_Items["CALLAZA_EDATS"].CALLAZA_p_Value = base.CALLAZA_p_Items["CALLAZA_CDS"].CALLAZA_p_Value + "."
                                                                + base.CALLAZA_p_Items["CALLAZA_CMS"].CALLAZA_p_Value + "."
                                                                + CALLAZA_p_Items["CALLAZA_LRS"].CALLAZA_p_SboStaticText.Caption + base.CALLAZA_p_Items["CALLAZA_CRS"].CALLAZA_p_Value;

                }
                else
                {
                    string sValue = "";

                    // This reverses the step above. Only a four-character year is split, and its
                    // last two digits go back to the combo.
                    if (base.CALLAZA_p_Items["CALLAZA_ER"].CALLAZA_p_Value.Length == 4)
                    {
                        base.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value = base.CALLAZA_p_Items["CALLAZA_ER"].CALLAZA_p_Value.Substring(2, 2);
                    }
                    if (base.CALLAZA_p_Items["CALLAZA_EROO"].CALLAZA_p_Value.Length == 4)
                    {
                        base.CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value = base.CALLAZA_p_Items["CALLAZA_EROO"].CALLAZA_p_Value.Substring(2, 2);
                    }
                    if (base.CALLAZA_p_Items["CALLAZA_EROD"].CALLAZA_p_Value.Length == 4)
                    {
                        base.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value = base.CALLAZA_p_Items["CALLAZA_EROD"].CALLAZA_p_Value.Substring(2, 2);
                    }
                    if (base.CALLAZA_p_Items["CALLAZA_ERPO"].CALLAZA_p_Value.Length == 4)
                    {
                        base.CALLAZA_p_Items["CALLAZA_CRPO"].CALLAZA_p_Value = base.CALLAZA_p_Items["CALLAZA_ERPO"].CALLAZA_p_Value.Substring(2, 2);
                    }
                    if (base.CALLAZA_p_Items["CALLAZA_ERPD"].CALLAZA_p_Value.Length == 4)
                    {
                        base.CALLAZA_p_Items["CALLAZA_CRPD"].CALLAZA_p_Value = base.CALLAZA_p_Items["CALLAZA_ERPD"].CALLAZA_p_Value.Substring(2, 2);
                    }

                    // Only a ten-character dd.mm.yyyy value is split, into the day from positions
                    // 0–1, the month from 3–4 and the year from 8–9.
                    if (base.CALLAZA_p_Items["CALLAZA_EDATZ"].CALLAZA_p_Value.Length == 10)
                    {
                        sValue = base.CALLAZA_p_Items["CALLAZA_EDATZ"].CALLAZA_p_Value;
                        base.CALLAZA_p_Items["CALLAZA_CDZ"].CALLAZA_p_Value = sValue.Substring(0, 2);
                        base.CALLAZA_p_Items["CALLAZA_CMZ"].CALLAZA_p_Value = sValue.Substring(3, 2);
                        // Only the two-digit year goes back to the combo. On save, the century
                        // comes from the LRZ caption, not from the loaded date.
                        base.CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value = sValue.Substring(8, 2);
                    }
                    if (base.CALLAZA_p_Items["CALLAZA_EDATS"].CALLAZA_p_Value.Length == 10)
                    {
                        sValue = base.CALLAZA_p_Items["CALLAZA_EDATS"].CALLAZA_p_Value;
                        base.CALLAZA_p_Items["CALLAZA_CDS"].CALLAZA_p_Value = sValue.Substring(0, 2);
                        base.CALLAZA_p_Items["CALLAZA_CMS"].CALLAZA_p_Value = sValue.Substring(3, 2);
                        base.CALLAZA_p_Items["CALLAZA_CRS"].CALLAZA_p_Value = sValue.Substring(8, 2);
                    }
                }
            }
            catch (Exception errMsg)
            {
                // Shown on whichever thread called it: the load thread calls with false, and the
                // save calls with true on the UI thread.
                base.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_NastavenieHodnot :: " + errMsg.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
        }
        #endregion Private Methods
    }
}
