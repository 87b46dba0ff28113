/*
 * Shows two balance sheet grids (assets and liabilities) and an income statement grid, filled from
 * the result tables of the CALLAZA_FDPUZPOD parent that opened the form. On load it copies header
 * values and grid rows from the parent. It fetches rule tables through a stored procedure and uses
 * them to mark total rows, open input cells and hide one currency pair of columns. When a grid
 * cell changes, CALLAZA_m_PrepocetHodnot walks the cached rules pass by pass and re-sums every
 * dependent total, writing results back into the same grids it reads. Buttons start an XML import
 * or an XML export on STA worker threads guarded by callaza_i_bThread, or print synchronously
 * through CALLAZA_Vykazy. CALLAZA_m_NastavenieHodnot joins two-digit inputs into full years and
 * dates before export and splits them again after import, so the order of those calls matters.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base.Form;
using System.Data;
using CrystalDecisions;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Form class built on CALLAZA_Form. It overrides the base event hooks for load, item press,
    /// validate and close, and uses the base members CALLAZA_p_Items, CALLAZA_p_Matrixes,
    /// CALLAZA_p_SboForm and CALLAZA_p_ParentObject throughout. All state lives in private fields,
    /// and the rule tables among them are filled lazily and then reused by every recalculation
    /// until the form goes away.
    /// </summary>
    public class CALLAZA_FDUZPOD14 : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// The same add-on object that is passed to the base constructor. It is kept here so that
        /// the CALLAZA_p_AddOn and CALLAZA_p_Bussiness properties can expose it to this class and
        /// to CALLAZA_Vykazy through the form.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Scratch buffer for the last localized message fetched from CALLAZA_Lang. Each handler
        /// overwrites it right before it shows or stores the text, so its value between calls
        /// carries no meaning and nothing reads it later.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Set once CALLAZA_m_GetValuesPSU has loaded a rule table. While it stays false, the rules
        /// are fetched again on the next recalculation.
        /// </summary>
        private bool callaza_i_bValuesP = false;
        /// <summary>
        /// Copied from the parent's CALLAZA_p_Zaokruhlovanie in CALLAZA_m_LoadForm, and left false
        /// when there is no parent. While it is false, the CALLAZA_BNS press shows a message
        /// instead of loading, and CALLAZA_BPRNT asks for confirmation before printing.
        /// </summary>
        private bool callaza_i_bZaokruhlovanie = false;
        /// <summary>
        /// Full rule table returned for part "SUV". It stays null until CALLAZA_m_GetValuesPSU
        /// succeeds for that part, and a null here makes the next edit in either balance sheet grid
        /// try the fetch again.
        /// </summary>
        private System.Data.DataTable callaza_i_dtValuesPSU;
        /// <summary>
        /// Holds one row per distinct ItemOUT of the balance sheet rules. A grid row whose code
        /// appears here is a total row, and a total row stays read-only unless the parent allows
        /// updating total rows.
        /// </summary>
        private System.Data.DataTable callaza_i_dtDistinctPSU;
        /// <summary>
        /// Subsets of callaza_i_dtValuesPSU. Each keeps only the rules that have a source row in
        /// ItemINAkt1, ItemINAkt2 or ItemINPas5, so every sum loops only over its own rules.
        /// </summary>
        private System.Data.DataTable callaza_i_dtValuesAkt1;
        /// <summary>
        /// Filtered with ItemINAkt2 &lt;&gt; '' and read only when the edited column is 2, where
        /// each fired target is re-summed from ColSAE2 of its source rows.
        /// </summary>
        private System.Data.DataTable callaza_i_dtValuesAkt2;
        /// <summary>
        /// Read for every liabilities target, whichever column was edited. It holds only the rules
        /// whose ItemINPas5 names a source row, and that row may lie in either grid.
        /// </summary>
        private System.Data.DataTable callaza_i_dtValuesPas5;
        /// <summary>
        /// True while a worker thread is loading or exporting. The close handler refuses to close
        /// the form while it is set.
        /// </summary>
        private bool callaza_i_bThread;
        /// <summary>
        /// Assets grid wrapper, found by the UID CALLAZA_MSUVA during load. The recalculation
        /// writes a target code straight to assets row int.Parse(code), so the codes in ColSAC line
        /// up with the grid row numbers.
        /// </summary>
        private CALLAZA.Base.Form.CALLAZA_Matrix callaza_i_clsMatrixMSUVA;
        /// <summary>
        /// Liabilities grid wrapper, UID CALLAZA_MSUVP. The code in its first ColSPC cell is parsed
        /// as the global row number where liabilities start, and every liabilities row offset is
        /// derived from that value.
        /// </summary>
        private CALLAZA.Base.Form.CALLAZA_Matrix callaza_i_clsMatrixMSUVP;
        /// <summary>
        /// Set from the add-on's templates folder during load and passed unchanged to both print
        /// and XML export.
        /// </summary>
        private string callaza_i_TemplateDir = "";
        /// <summary>
        /// Set from the add-on's reports folder during load. It is the output folder for print and
        /// export, not the folder the import dialog opens in.
        /// </summary>
        private string callaza_i_OutputDir = "";
        /// <summary>
        /// Handed to CALLAZA_Vykazy as CALLAZA_p_Encoding for the XML export.
        /// </summary>
        private string callaza_i_sTypVystupu = "";

        /// <summary>
        /// Full rule table for part "VZS". As with its balance sheet counterpart, it stays null
        /// until fetched, and a null here makes the next income statement edit fetch it first.
        /// </summary>
        private System.Data.DataTable callaza_i_dtValuesPVZS;
        /// <summary>
        /// Holds one row per change of ItemOUT in the income statement rules. During load it tells
        /// income statement total rows apart from input rows, the same way the balance sheet
        /// distinct table does.
        /// </summary>
        private System.Data.DataTable callaza_i_dtDistinctPVZS;
        /// <summary>
        /// Subset of callaza_i_dtValuesPVZS holding the rows whose ItemIN is not empty, built by
        /// ImportRow into a schema clone.
        /// </summary>
        private System.Data.DataTable callaza_i_dtValuesVZS;
        /// <summary>
        /// Income statement grid wrapper, UID CALLAZA_MVZS. Its rule rows use the grid row numbers
        /// directly, with no offset.
        /// </summary>
        private CALLAZA.Base.Form.CALLAZA_Matrix callaza_i_clsMatrixMVZS;
        /// <summary>
        /// Parent form that opened this one. It supplies the template, the currency flags and the
        /// result tables, and it stays null when the form was opened from any other parent.
        /// </summary>
        private CALLAZA_FDPUZPOD callaza_i_clsFDPUZPOD;

        /// <summary>
        /// Stores the add-on and resolves the parent right away, so callaza_i_clsFDPUZPOD is
        /// already set, or definitely null, when the later load and event handlers run.
        /// </summary>
        public CALLAZA_FDUZPOD14(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            CALLAZA_m_SettingParentForms();
        }

        /// <summary>
        /// Keeps a reference to the parent only when it is exactly CALLAZA_FDPUZPOD. The comparison
        /// uses the full type name, so a derived type does not match.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (this.CALLAZA_p_ParentObject != null)
            {
                String callaza_l_sParentType = this.CALLAZA_p_ParentObject.GetType().FullName;
                if (callaza_l_sParentType == "CALLAZA.LEGVYKAZY.CALLAZA_FDPUZPOD")
                {
                    this.callaza_i_clsFDPUZPOD = (CALLAZA_FDPUZPOD)this.CALLAZA_p_ParentObject;
                }
            }
        }
        ///<summary>
        ///<para>Property: CALLAZA_p_AddOn</para>
        ///<para>Date: 2011/05/31</para>
        ///<para>Description: CALLAZA_AddOn this objects</para>
        ///</summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }
        ///<summary>
        ///<para>Property: CALLAZA_p_Bussiness</para>
        ///<para>Date: 2011/05/31</para>
        ///<para>Description: CALLAZA_Bussiness this objects</para>
        ///</summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; } }

        /// <summary>
        /// Fills the form first and then calls the base load handler, so whatever the base does on
        /// load sees the filled items and grids. An exception from CALLAZA_m_LoadForm leaves before
        /// the base handler is called.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// The folder buttons switch the pane before the event bubbles on. Any exception is shown
        /// to the user, and the base handler still runs from finally.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE
            (ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Pane levels 1 to 4 match the folder items CALLAZA_FUZ1 to CALLAZA_FUZ4. A press
                // on any other item leaves the pane unchanged and just passes through to the base
                // handler.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FUZ1":
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FUZ2":
                        this.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FUZ3":
                        this.CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                    case "CALLAZA_FUZ4":
                        this.CALLAZA_p_SboForm.PaneLevel = 4;
                        break;
                }
            }
            catch (Exception ex)
            {
                // Only the exception text is shown, with a single button. The finally block below
                // still runs, so the press goes on to the base handler.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                // BubbleEvent is an out parameter and is assigned only by this base call. Placing
                // the call in finally makes sure it is set on every path, including after an
                // exception.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// After a button press: the load button (CALLAZA_BNS) is refused while rounding is off.
        /// Printing is still allowed then, but only after the user answers Yes.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE
            (ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Runs after the press has been handled by the platform. The base call at the end
            // assigns BubbleEvent on every path that returns normally, including a refused load.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BNS":
                    if (!this.callaza_i_bZaokruhlovanie)
                    {
                        // The message is looked up under the key set CALLAZA_FDSUV rather than
                        // under CALLAZA_p_FormName, and the same key is reused for the print
                        // confirmation below.
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                        break;
                    }
                    // Only freezes the form and starts the worker thread. This handler returns
                    // before the user has picked a file or anything is loaded.
                    this.CALLAZA_m_LoadSuvaha();
                    break;

                case "CALLAZA_BXML":
                    // Joins the year and date fields first and then exports on a worker thread.
                    // This handler returns before the file is written.
                    this.CALLAZA_m_SaveToXML();
                    break;

                case "CALLAZA_BPRNT":
                    // Starts at 1 so the print runs without a prompt when rounding is on. When
                    // rounding is off, MessageBox returns the button index, and 1 means the first
                    // (Yes) button.
                    int callaza_l_iOption = 1;
                    if (!this.callaza_i_bZaokruhlovanie)
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        // Style 2 with Yes and No captions. Any result other than 1 skips printing
                        // silently.
                        callaza_l_iOption = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                    }
                    if (callaza_l_iOption == 1)
                    {
                        // Printing runs on the UI thread and blocks it until CALLAZA_Vykazy
                        // returns. An exception rethrown from it leaves this handler before the
                        // base call below.
                        this.CALLAZA_m_PrintSuvahaFDF();
                    }
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Any changed cell in one of the three grids (UIDs starting with CALLAZA_M) triggers a
        /// recalculation of the total rows that depend on it.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // ItemChanged limits this to cells whose value really changed. pVal.Row is the 1-based
            // grid row, and ColUID is the column UID whose last character selects the rule set
            // that is followed.
            if ((pVal.ItemUID.StartsWith("CALLAZA_M")) && (pVal.ItemChanged))
            {
                // An exception from the recalculation is rethrown with a prefix and leaves this
                // handler before the base call runs.
                this.CALLAZA_m_PrepocetHodnot(pVal.ItemUID, pVal.Row, pVal.ColUID);
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Closing is vetoed while a worker thread runs. The base handler is skipped in that case,
        /// so the veto stands.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing is allowed by default, and only a running worker thread flips this to false.
            BubbleEvent = true;
            try
            {
                if (this.callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
            }
            catch
            { }
            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        /// <summary>
        /// Sets up the form from the parent's results. It fills the header fields, loads the grids,
        /// decides which cells are editable, hides one of the two currency views, and optionally
        /// imports a file. Nothing beyond the first few steps happens when there is no parent.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // Passes false for all six toolbar switches of the base form before any other
                // setup.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // Both folders are read from the add-on once here and reused by every later print
                // and export from this form.
                this.callaza_i_TemplateDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                this.callaza_i_OutputDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                // Wrappers are looked up by item UID. These are the same UIDs that
                // CALLAZA_m_PrepocetHodnot switches on to pick its rule set.
                this.callaza_i_clsMatrixMSUVA = this.CALLAZA_p_Matrixes["CALLAZA_MSUVA"];
                this.callaza_i_clsMatrixMSUVP = this.CALLAZA_p_Matrixes["CALLAZA_MSUVP"];
                this.callaza_i_clsMatrixMVZS = this.CALLAZA_p_Matrixes["CALLAZA_MVZS"];
                // Everything below depends on the parent. Without it, the header fields, grids,
                // button states and captions keep their form defaults, and the pane is not reset.
                if (this.callaza_i_clsFDPUZPOD != null)
                {
                    // CALLAZA_ESAB receives the parent's template name. Print, XML export and the
                    // manual import later read it back from this field as their template argument.
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.callaza_i_clsFDPUZPOD.CALLAZA_p_Template;
                    this.callaza_i_bZaokruhlovanie = this.callaza_i_clsFDPUZPOD.CALLAZA_p_Zaokruhlovanie;
                    if (!this.callaza_i_bZaokruhlovanie)
                    {
                        // Zaokruhlovanie nie je v suvahe zapnute;
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_01");
                        // The message is written into CALLAZA_EOM2, and that field is then
                        // disabled together with CALLAZA_EUL, so the text is shown but the two
                        // fields cannot be changed.
                        this.CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value = this.callaza_i_sErrMsg;
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_EUL", false);
                    }
                    // The prefix text is fetched once here and then joined to the caption of
                    // whichever parent option button matches CALLAZA_p_iTypOdDo.
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_02");
                    // Values 1, 2 and 3 pick CALLAZA_OUCT, CALLAZA_ODOK and CALLAZA_ODPH. Any
                    // other value leaves CALLAZA_EODD unchanged, and the fetched prefix is then
                    // not used.
                    switch (this.callaza_i_clsFDPUZPOD.CALLAZA_p_iTypOdDo)
                    {
                        case 1:
                            this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = this.callaza_i_sErrMsg + this.callaza_i_clsFDPUZPOD.CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 2:
                            this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = this.callaza_i_sErrMsg + this.callaza_i_clsFDPUZPOD.CALLAZA_p_Items["CALLAZA_ODOK"].CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 3:
                            this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = this.callaza_i_sErrMsg + this.callaza_i_clsFDPUZPOD.CALLAZA_p_Items["CALLAZA_ODPH"].CALLAZA_p_SboOptionButton.Caption;
                            break;
                    }
                    // Tests the same parent flag as the block above, this time to set the
                    // CALLAZA_LZAO caption from a third message key.
                    if (!this.callaza_i_clsFDPUZPOD.CALLAZA_p_Zaokruhlovanie)
                    {
                        // Zaokruhlovanie nie je v suvahe zapnute;
                        this.CALLAZA_p_Items["CALLAZA_LZAO"].CALLAZA_p_SboStaticText.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_04");
                    }

                    // update Matrixes FROM selected CALLAZA_p_ResultSUV/VZS
                    if ((this.callaza_i_clsFDPUZPOD.CALLAZA_p_ResultSUV != null) && (this.callaza_i_clsFDPUZPOD.CALLAZA_p_ResultSUV.Rows.Count > 0))
                    {
                        // The rule tables are needed before editability is decided, because they
                        // tell total rows apart from input rows. They are fetched only when
                        // updates are allowed and not yet loaded.
                        if ((!this.callaza_i_bValuesP)&&(this.callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaPovolena)) 
                        {
                            this.CALLAZA_m_GetValuesPSU(this.callaza_i_clsFDPUZPOD.CALLAZA_p_Template, "SUV");
                            // One call for each part. callaza_i_bValuesP turns true only after
                            // both calls have succeeded, and a failed call leaves its own tables
                            // null for a later retry.
                            this.CALLAZA_m_GetValuesPSU(this.callaza_i_clsFDPUZPOD.CALLAZA_p_Template, "VZS");
                        }
                        // Only row 0 is read for the header fields. Later rows feed the grids
                        // only.
                        System.Data.DataRow callaza_l_dtResultSUV = this.callaza_i_clsFDPUZPOD.CALLAZA_p_ResultSUV.Rows[0];
                        // Header values come from the first result row. Only columns whose name
                        // matches an item on this form are copied.
                        foreach (System.Data.DataColumn callaza_l_dtClmName in callaza_l_dtResultSUV.Table.Columns)
                        {
                            if (this.CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_dtClmName.ColumnName))
                            {
                                // DBNull.ToString returns an empty string, so a null database
                                // value clears the matching form item.
                                this.CALLAZA_p_Items[callaza_l_dtClmName.ColumnName].CALLAZA_p_ValueConverted = callaza_l_dtResultSUV[callaza_l_dtClmName.ColumnName].ToString();
                            }
                        }
                        // Only rows with a non-empty code are shown, ordered by Riadok.
                        this.callaza_i_clsMatrixMSUVA.CALLAZA_m_SetMatrixFromDataRows(this.callaza_i_clsFDPUZPOD.CALLAZA_p_ResultSUV.Select("ColSAC<>''", "Riadok"), false);
                        // Matrix column indexes 4..9 are the six value columns of the assets grid.
                        // Each map value is that index plus one: J = 4 pairs with ColSAE1 (5), and
                        // J = 9 pairs with ColSAE8 (10).
                        int[] callaza_l_iColumn = { 4, 9 };
                        // Maps each value column UID to its matrix index plus one. The comparisons
                        // below therefore convert J + 1 to text before looking for a match.
                        System.Collections.Hashtable callaza_l_htColsMapSUV = new System.Collections.Hashtable();
                        callaza_l_htColsMapSUV.Add("ColSAE1", 5);
                        callaza_l_htColsMapSUV.Add("ColSAE2", 6);
                        callaza_l_htColsMapSUV.Add("ColSAE3", 7);
                        callaza_l_htColsMapSUV.Add("ColSAE7", 8);
                        callaza_l_htColsMapSUV.Add("ColSAE4", 9);
                        callaza_l_htColsMapSUV.Add("ColSAE8", 10);
                        // Cells are only ever opened here, never closed. With updates not allowed,
                        // every value cell keeps the editability the form definition gave it.
                        if (this.callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaPovolena)
                        {
                            for (int I = 1; I <= this.callaza_i_clsMatrixMSUVA.CALLAZA_m_RowsCount(); I++)
                            {
                                // True means that the row's code is a rule target, that is a total
                                // row. Only a false value, or the parent flag "Y", lets the cells
                                // of the row open.
                                bool bEnableable = false;
                                // With no distinct table, for example when updates were allowed
                                // but the procedure call failed and left it null, every row counts
                                // as an input row and opens.
                                if (this.callaza_i_dtDistinctPSU != null && this.callaza_i_dtDistinctPSU.Rows.Count > 0)
                                {
                                    string sSUV = this.callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValue("ColSAC", I);
                                    // The code is put straight into the filter text. A code
                                    // containing an apostrophe would break the expression.
                                    if (this.callaza_i_dtDistinctPSU.Select("ItemOUT ='" + sSUV + "'").Length != 0)
                                        bEnableable = true;
                                }
                                // ak je v sumacnom riadku akruàlna hodnota taky povolime updatne...
                                if (!bEnableable || this.callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                {
                                    // J spans matrix column indexes 4 to 9, the six value columns
                                    // of the assets grid, and is used as the column argument of
                                    // SetCellEditable.
                                    for (int J = callaza_l_iColumn[0]; J <= callaza_l_iColumn[1]; J++)
                                    {
                                        // With "Y", every value cell of the row opens, the
                                        // converted ColSAE3 and ColSAE7 included, whether the row
                                        // is a total or an input.
                                        if (this.callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                            callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.CommonSetting.SetCellEditable(I, J, true);
                                        else
                                        {
                                            // Without the total-row flag, the converted columns
                                            // ColSAE3 and ColSAE7 (J = 6 and 7) stay read-only,
                                            // because they are derived from columns 1 and 2 on
                                            // every change.
                                            string callaza_l_sJ = (J + 1).ToString();
                                            // Example: J = 6 gives "7", which equals the ColSAE3
                                            // map value, so that cell stays closed. J = 7 gives
                                            // "8", the ColSAE7 value, and stays closed too. J = 4,
                                            // 5, 8 and 9 open.
                                            if ((callaza_l_sJ != callaza_l_htColsMapSUV["ColSAE3"].ToString()) &&
                                                (callaza_l_sJ != callaza_l_htColsMapSUV["ColSAE7"].ToString()))
                                                callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.CommonSetting.SetCellEditable(I, J, true);
                                        }
                                    }
                                }
                            }
                        }
                        // With only one currency flag set, its column pair widens to 190 and the
                        // other pair's width drops to 0, which hides it. With both flags set, no
                        // width changes here.
                        for (int J = callaza_l_iColumn[0]; J <= callaza_l_iColumn[1]; J++)
                        {
                            // J + 1 as text is compared with the map values, the same conversion
                            // the editability loop above uses.
                            string callaza_l_sJ = (J + 1).ToString();
                            if (this.callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                            {
                                if ((callaza_l_sJ == callaza_l_htColsMapSUV["ColSAE3"].ToString()) || (callaza_l_sJ == callaza_l_htColsMapSUV["ColSAE4"].ToString()))
                                {
                                    // J = 6 ("7") shows ColSAE3 with ColSAE7 as its hidden
                                    // partner. J = 8 ("9") shows ColSAE4 and hides ColSAE8. Other
                                    // J values fail the test above and change nothing.
                                    SAPbouiCOM.Column callaza_l_colDisplay = callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sJ == callaza_l_htColsMapSUV["ColSAE3"].ToString() ? "ColSAE3" : "ColSAE4");
                                    SAPbouiCOM.Column callaza_l_colHidden = callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sJ == callaza_l_htColsMapSUV["ColSAE3"].ToString() ? "ColSAE7" : "ColSAE8");
                                    // Widths change only when the other flag is off. With both
                                    // flags set, both column pairs keep their form widths.
                                    if (!this.callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                                    {
                                        callaza_l_colDisplay.Width = 190;
                                        callaza_l_colHidden.Width = 0;
                                    }
                                }
                            }
                            if (this.callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                            {
                                if ((callaza_l_sJ == callaza_l_htColsMapSUV["ColSAE7"].ToString()) || (callaza_l_sJ == callaza_l_htColsMapSUV["ColSAE8"].ToString()))
                                {
                                    // Mirrors the block above: J = 7 ("8") shows ColSAE7 and hides
                                    // ColSAE3, and J = 9 ("10") shows ColSAE8 and hides ColSAE4.
                                    SAPbouiCOM.Column callaza_l_colDisplay = callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sJ == callaza_l_htColsMapSUV["ColSAE7"].ToString() ? "ColSAE7" : "ColSAE8");
                                    SAPbouiCOM.Column callaza_l_colHidden = callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sJ == callaza_l_htColsMapSUV["ColSAE7"].ToString() ? "ColSAE3" : "ColSAE4");
                                    if (!this.callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                                    {
                                        callaza_l_colDisplay.Width = 190;
                                        callaza_l_colHidden.Width = 0;
                                    }
                                }
                            }
                        }

                        // The liabilities grid uses value columns 4..7 (ColSPE5, 9, 6, A). All of
                        // them become editable on input rows, with no column held back.
                        this.callaza_i_clsMatrixMSUVP.CALLAZA_m_SetMatrixFromDataRows(this.callaza_i_clsFDPUZPOD.CALLAZA_p_ResultSUV.Select("ColSPC<>''", "Riadok"), false);
                        // Matrix indexes 4 to 7 pair with map values 5 to 8: index 4 with ColSPE5,
                        // 5 with ColSPE9, 6 with ColSPE6 and 7 with ColSPEA.
                        int[] callaza_l_iColumnP = { 4, 7 };
                        System.Collections.Hashtable callaza_l_htColsMapSUVp = new System.Collections.Hashtable();
                        callaza_l_htColsMapSUVp.Add("ColSPE5", 5);
                        callaza_l_htColsMapSUVp.Add("ColSPE9", 6);
                        callaza_l_htColsMapSUVp.Add("ColSPE6", 7);
                        callaza_l_htColsMapSUVp.Add("ColSPEA", 8);
                        if (this.callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaPovolena)
                        {
                            // Total rows are recognised from the balance sheet distinct table, the
                            // same one used on the assets side, because liabilities targets are
                            // ItemOUT values of the SUV rules as well.
                            for (int I = 1; I <= this.callaza_i_clsMatrixMSUVP.CALLAZA_m_RowsCount(); I++)
                            {
                                bool bEnableable = false;
                                if (this.callaza_i_dtDistinctPSU != null && this.callaza_i_dtDistinctPSU.Rows.Count > 0)
                                {
                                    string sSUV = this.callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValue("ColSPC", I);
                                    if (this.callaza_i_dtDistinctPSU.Select("ItemOUT ='" + sSUV + "'").Length != 0)
                                        bEnableable = true;
                                }
                                // ak je v sumacnom riadku akruàlna hodnota taky povolime updatne...
                                if (!bEnableable || this.callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                {
                                    for (int J = callaza_l_iColumnP[0]; J <= callaza_l_iColumnP[1]; J++)
                                    {
                                                // Unlike the assets grid, no column is held back
                                                // here, even when total rows are not updatable.
                                                callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix.CommonSetting.SetCellEditable(I, J, true);
                                    }
                                }
                            }
                        }
                        // With CALLAZA_p_FiremnaMena alone, ColSPE5 and ColSPE6 are shown and
                        // ColSPE9 and ColSPEA hidden. CALLAZA_p_SystemovaMena alone does the
                        // reverse.
                        for (int J = callaza_l_iColumnP[0]; J <= callaza_l_iColumnP[1]; J++)
                        {
                            string callaza_l_sJ = (J + 1).ToString();
                            if (this.callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                            {
                                if ((callaza_l_sJ == callaza_l_htColsMapSUVp["ColSPE5"].ToString()) || (callaza_l_sJ == callaza_l_htColsMapSUVp["ColSPE6"].ToString()))
                                {
                                    // J = 4 ("5") shows ColSPE5 and hides ColSPE9. J = 6 ("7")
                                    // shows ColSPE6 and hides ColSPEA.
                                    SAPbouiCOM.Column callaza_l_colDisplay = callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sJ == callaza_l_htColsMapSUVp["ColSPE5"].ToString() ? "ColSPE5" : "ColSPE6");
                                    SAPbouiCOM.Column callaza_l_colHidden = callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sJ == callaza_l_htColsMapSUVp["ColSPE5"].ToString() ? "ColSPE9" : "ColSPEA");
                                    if (!this.callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                                    {
                                        // Each liabilities column is 305 wide when it is the only
                                        // one shown, against 190 on the assets side.
                                        callaza_l_colDisplay.Width = 305;
                                        callaza_l_colHidden.Width = 0;
                                    }
                                }
                            }
                            if (this.callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                            {
                                if ((callaza_l_sJ == callaza_l_htColsMapSUVp["ColSPE9"].ToString()) || (callaza_l_sJ == callaza_l_htColsMapSUVp["ColSPEA"].ToString()))
                                {
                                    // Mirrors the block above: J = 5 ("6") shows ColSPE9 and hides
                                    // ColSPE5, and J = 7 ("8") shows ColSPEA and hides ColSPE6.
                                    SAPbouiCOM.Column callaza_l_colDisplay = callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sJ == callaza_l_htColsMapSUVp["ColSPE9"].ToString() ? "ColSPE9" : "ColSPEA");
                                    SAPbouiCOM.Column callaza_l_colHidden = callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sJ == callaza_l_htColsMapSUVp["ColSPE9"].ToString() ? "ColSPE5" : "ColSPE6");
                                    if (!this.callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                                    {
                                        callaza_l_colDisplay.Width = 305;
                                        callaza_l_colHidden.Width = 0;
                                    }
                                }
                            }
                        }

                        // The income statement is filtered from CALLAZA_p_ResultVZS, not from
                        // ResultSUV. It is still loaded only when ResultSUV has rows.
                        this.callaza_i_clsMatrixMVZS.CALLAZA_m_SetMatrixFromDataRows(this.callaza_i_clsFDPUZPOD.CALLAZA_p_ResultVZS.Select("ColZSC<>''", "Riadok"), false);
                        // Indexes 4 to 7 map to ColZSE1, ColZSE3, ColZSE2 and ColZSE4 in that
                        // order. The company pair is therefore at indexes 4 and 6, and the system
                        // pair at 5 and 7.
                        int[] callaza_l_iColumnZS = { 4, 7 };
                        System.Collections.Hashtable callaza_l_htColsMapVZS = new System.Collections.Hashtable();
                        callaza_l_htColsMapVZS.Add("ColZSE1", 5);
                        callaza_l_htColsMapVZS.Add("ColZSE3", 6);
                        callaza_l_htColsMapVZS.Add("ColZSE2", 7);
                        callaza_l_htColsMapVZS.Add("ColZSE4", 8);
                        if (this.callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaPovolena)
                        {
                            for (int I = 1; I <= this.callaza_i_clsMatrixMVZS.CALLAZA_m_RowsCount(); I++)
                            {
                                bool bEnableable = false;
                                // Income statement totals are recognised from their own distinct
                                // table, callaza_i_dtDistinctPVZS.
                                if (this.callaza_i_dtDistinctPVZS != null && this.callaza_i_dtDistinctPVZS.Rows.Count > 0)
                                {
                                    string sVZS = this.callaza_i_clsMatrixMVZS.CALLAZA_m_GetCellValue("ColZSC", I);
                                    if (this.callaza_i_dtDistinctPVZS.Select("ItemOUT ='" + sVZS + "'").Length != 0)
                                        bEnableable = true;
                                }
                                // ak je v sumacnom riadku akruàlna hodnota taky povolime updatne...
                                if (!bEnableable || this.callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                {
                                    for (int J = callaza_l_iColumnZS[0]; J <= callaza_l_iColumnZS[1]; J++)
                                    {
                                        // All four value cells of an input row open, as on the
                                        // liabilities side.
                                        callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.CommonSetting.SetCellEditable(I, J, true);
                                    }
                                }
                            }
                        }
                        // ColZSE1 and ColZSE2 form the pair shown with CALLAZA_p_FiremnaMena, and
                        // ColZSE3 and ColZSE4 the pair shown with CALLAZA_p_SystemovaMena. Widths
                        // change only when one flag is set alone.
                        for (int J = callaza_l_iColumnZS[0]; J <= callaza_l_iColumnZS[1]; J++)
                        {
                            string callaza_l_sJ = (J + 1).ToString();
                            if (this.callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                            {
                                if ((callaza_l_sJ == callaza_l_htColsMapVZS["ColZSE1"].ToString()) || (callaza_l_sJ == callaza_l_htColsMapVZS["ColZSE2"].ToString()))
                                {
                                    // J = 4 ("5") shows ColZSE1 and hides ColZSE3. J = 6 ("7")
                                    // shows ColZSE2 and hides ColZSE4.
                                    SAPbouiCOM.Column callaza_l_colDisplay = callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sJ == callaza_l_htColsMapVZS["ColZSE1"].ToString() ? "ColZSE1" : "ColZSE2");
                                    SAPbouiCOM.Column callaza_l_colHidden = callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sJ == callaza_l_htColsMapVZS["ColZSE1"].ToString() ? "ColZSE3" : "ColZSE4");
                                    if (!this.callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                                    {
                                        callaza_l_colDisplay.Width = 305;
                                        callaza_l_colHidden.Width = 0;
                                    }
                                }
                            }
                            if (this.callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                            {
                                if ((callaza_l_sJ == callaza_l_htColsMapVZS["ColZSE3"].ToString()) || (callaza_l_sJ == callaza_l_htColsMapVZS["ColZSE4"].ToString()))
                                {
                                    // J = 5 ("6") shows ColZSE3 and hides ColZSE1. J = 7 ("8")
                                    // shows ColZSE4 and hides ColZSE2.
                                    SAPbouiCOM.Column callaza_l_colDisplay = callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sJ == callaza_l_htColsMapVZS["ColZSE3"].ToString() ? "ColZSE3" : "ColZSE4");
                                    SAPbouiCOM.Column callaza_l_colHidden = callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.Columns.Item(callaza_l_sJ == callaza_l_htColsMapVZS["ColZSE3"].ToString() ? "ColZSE1" : "ColZSE2");
                                    if (!this.callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                                    {
                                        callaza_l_colDisplay.Width = 305;
                                        callaza_l_colHidden.Width = 0;
                                    }
                                }
                            }
                        }
                    }
                    // Loading and XML export are turned off when the system currency is shown or
                    // rounding is off. Printing is turned off for the system currency only.
                    if (this.callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena || !this.callaza_i_clsFDPUZPOD.CALLAZA_p_Zaokruhlovanie)
                    {
                        // These buttons are disabled whether or not ResultSUV had rows. The load
                        // button is switched off through its SBO item, and XML export through
                        // CALLAZA_m_SwitchItemEnable.
                        this.CALLAZA_p_Items["CALLAZA_BNS"].CALLAZA_p_SboItem.Enabled = false;
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_BXML", false);
                    }

                    if (this.callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                    {
                        // Printing stays enabled when only the Zaokruhlovanie flag is off. The
                        // press handler then asks for confirmation instead.
                        this.CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
                    }
                    // The header captions follow the same currency choice as the grid columns.
                    // With a single currency, its captions are moved left and widened to cover the
                    // space of the hidden pair.
                    if (this.callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena && this.callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                    {
                        // With both flags set, all eight caption items become visible and keep
                        // their form positions and widths.
                        this.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;
                    }
                    else
                    {
                        if (this.callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                        {
                            // With CALLAZA_p_SystemovaMena alone, only the captions ending in 2
                            // are shown. The captions ending in 1 keep whatever visibility the
                            // form definition gave them.
                            this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;
                            // resize columns...
                            this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Left - 95;
                            this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Width = 188;
                            this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Left - 95;
                            this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Width = 188;
                            this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Left - 153;
                            this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Width = 304;
                            this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Left - 153;
                            this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Width = 304;
                        }
                        if (this.callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                        {
                            // With CALLAZA_p_FiremnaMena alone, the captions ending in 1 are
                            // widened in place without moving, because their columns come first in
                            // each pair.
                            this.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Visible = true;

                            this.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Width = 188;
                            this.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Width = 188;
                            this.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Width = 304;
                            this.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Width = 304;
                        }
                    }
                    // A file chosen on the parent is imported straight away. The import input
                    // suffix depends on CALLAZA_p_UdajePO: "3" gives _PP, "4" gives _AP, and any
                    // other value imports nothing.
                    if (!this.callaza_i_clsFDPUZPOD.CALLAZA_p_File.Equals(string.Empty))
                    {
                        switch (this.callaza_i_clsFDPUZPOD.CALLAZA_p_UdajePO)
                        {
                            case "3":
                                // Runs synchronously on this thread after the grids, editability
                                // and widths are set, so the imported values land in grids that
                                // are already prepared.
                                this.CALLAZA_m_LoadSuvahaVV("PP");
                                break;
                            case "4":
                                this.CALLAZA_m_LoadSuvahaVV("AP");
                                break;
                            default:
                                break;
                        }
                    }
                    // An empty CALLAZA_p_Stredisko leaves CALLAZA_EOM1 as it is.
                    if (this.callaza_i_clsFDPUZPOD.CALLAZA_p_Stredisko != "")
                    {
                        // This key is looked up under this form's own name, unlike the
                        // CALLAZA_FDSUV keys used above.
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_LoadForm_01");
                        // Appends the cost centre description to the existing CALLAZA_EOM1 text,
                        // so a second load would append it again.
                        this.CALLAZA_p_Items["CALLAZA_EOM1"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_EOM1"].CALLAZA_p_Value
                            + this.callaza_i_sErrMsg + this.callaza_i_clsFDPUZPOD.CALLAZA_p_StrediskoPopis;
                    }
                    // The form ends on the first pane, whatever pane the import may have switched
                    // to.
                    this.CALLAZA_p_SboForm.PaneLevel = 1;
                }
            }
            catch (Exception ex)
            {
                // Errors are rethrown with the form and method name prefixed, which keeps the
                // failing step visible in the message.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
        }
        /// <summary>
        /// Runs the rules procedure for one part of the form. callaza_a_sCast is "SUV" for the
        /// balance sheet or "VZS" for the income statement, and the resulting tables are cached on
        /// the form. Columns by position: [2] target row (ItemOUT), [3] operator "+" or "-", [4]
        /// and [5] source rows for columns 1 and 2 (ItemINAkt1 and ItemINAkt2), [6] source row for
        /// liabilities (ItemINPas5).
        /// </summary>
        private void CALLAZA_m_GetValuesPSU(string callaza_a_sTemplateSuvaha, string callaza_a_sCast)
        {
            try
            {
                System.Collections.ArrayList callaza_l_alValues = new System.Collections.ArrayList();
                // Parameters are passed by position: the template name first, then the part code.
                callaza_l_alValues.Add(callaza_a_sTemplateSuvaha);
                callaza_l_alValues.Add(callaza_a_sCast);
                // The procedure name is built from the add-on prefix and code, so it must exist
                // under that exact name in the company database.
                CALLAZA_ResultSP callaza_l_clsResultSP = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_UZPOD_Ptab_SK", callaza_l_alValues, false);
                // On a procedure error, the user sees its description and every cached table stays
                // as it was, so a null table is fetched again on the next edit in its grid.
                if (!callaza_l_clsResultSP.CALLAZA_p_IsError)
                {
                    switch (callaza_a_sCast)
                    {
                        case "SUV":
                            // The procedure's result table is kept as returned. The derived tables
                            // below are schema clones filled with ImportRow, so each holds its own
                            // copies of the rows.
                            this.callaza_i_dtValuesPSU = callaza_l_clsResultSP.CALLAZA_p_ResultTable;
                            // Clone copies only the schema, which gives an empty table with the
                            // same columns, ready for ImportRow.
                            this.callaza_i_dtDistinctPSU = this.callaza_i_dtValuesPSU.Clone();
                            // Select with no filter returns all rows in table order. The grouping
                            // loop below depends on that order.
                            DataRow[] callaza_l_dtRowPsu = this.callaza_i_dtValuesPSU.Select();
                            string callaza_l_sOut = "";
                            // A row is kept only when its target differs from the previous row's
                            // target. This yields truly distinct targets only if the procedure
                            // returns rows grouped by ItemOUT.
                            for (int I = 0; I < callaza_l_dtRowPsu.Length; I++)
                            {
                                // Example: targets 10, 10, 12, 10 keep the first 10, then 12, then
                                // the second 10, because each row is compared only with the target
                                // kept just before it.
                                if (callaza_l_sOut != callaza_l_dtRowPsu[I].ItemArray[2].ToString())
                                {
                                    this.callaza_i_dtDistinctPSU.ImportRow(callaza_l_dtRowPsu[I]);
                                    callaza_l_sOut = callaza_l_dtRowPsu[I].ItemArray[2].ToString();
                                }
                            }

                            this.callaza_i_dtValuesAkt1 = this.callaza_i_dtValuesPSU.Clone();
                            // A DataTable filter treats a null value as failing the <> comparison,
                            // so rows whose ItemINAkt1 is null are left out together with the
                            // empty ones.
                            callaza_l_dtRowPsu = this.callaza_i_dtValuesPSU.Select("ItemINAkt1 <> ''");
                            for (int I = 0; I < callaza_l_dtRowPsu.Length; I++)
                            {
                                this.callaza_i_dtValuesAkt1.ImportRow(callaza_l_dtRowPsu[I]);
                            }
                            this.callaza_i_dtValuesAkt2 = this.callaza_i_dtValuesPSU.Clone();
                            callaza_l_dtRowPsu = this.callaza_i_dtValuesPSU.Select("ItemINAkt2 <> ''");
                            for (int I = 0; I < callaza_l_dtRowPsu.Length; I++)
                            {
                                this.callaza_i_dtValuesAkt2.ImportRow(callaza_l_dtRowPsu[I]);
                            }
                            this.callaza_i_dtValuesPas5 = this.callaza_i_dtValuesPSU.Clone();
                            callaza_l_dtRowPsu = this.callaza_i_dtValuesPSU.Select("ItemINPas5 <> ''");
                            for (int I = 0; I < callaza_l_dtRowPsu.Length; I++)
                            {
                                this.callaza_i_dtValuesPas5.ImportRow(callaza_l_dtRowPsu[I]);
                            }
                            break;

                        case "VZS":
                            // The VZS part follows the same pattern with its own tables and leaves
                            // every SUV table untouched.
                            this.callaza_i_dtValuesPVZS = callaza_l_clsResultSP.CALLAZA_p_ResultTable;
                            this.callaza_i_dtDistinctPVZS = this.callaza_i_dtValuesPVZS.Clone();
                            DataRow[] callaza_l_aOtherRows = this.callaza_i_dtValuesPVZS.Select();
                            string callaza_l_sOutOth = "";
                            for (int I = 0; I < callaza_l_aOtherRows.Length; I++)
                            {
                                if (callaza_l_sOutOth != callaza_l_aOtherRows[I].ItemArray[2].ToString())
                                {
                                    this.callaza_i_dtDistinctPVZS.ImportRow(callaza_l_aOtherRows[I]);
                                    callaza_l_sOutOth = callaza_l_aOtherRows[I].ItemArray[2].ToString();
                                }
                            }
                            this.callaza_i_dtValuesVZS = this.callaza_i_dtValuesPVZS.Clone();
                            // Income statement rules have a single source column, ItemIN, in place
                            // of the two asset sources and the liabilities source.
                            callaza_l_aOtherRows = this.callaza_i_dtValuesPVZS.Select("ItemIN <> ''");
                            for (int I = 0; I < callaza_l_aOtherRows.Length; I++)
                            {
                                this.callaza_i_dtValuesVZS.ImportRow(callaza_l_aOtherRows[I]);
                            }
                            break;
                    }
                    // Marked as loaded once both parts have loaded. Until then each part is loaded
                    // on the first edit in its matrix.
                    this.callaza_i_bValuesP = this.callaza_i_dtValuesPSU != null && this.callaza_i_dtValuesPVZS != null;
                }
                else
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");

            }
            catch (Exception ex)
            {
                // The new exception carries the original message with a prefix but not the
                // original exception object.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPSU :: " + ex.Message);
            }
        }
        /// <summary>
        /// Prints the figures into the filled-in form template from the template and output
        /// folders. The status bar text is always cleared afterwards, even on failure.
        /// </summary>
        private void CALLAZA_m_PrintSuvahaFDF()
        {
            try
            {
                // The status text is fetched under the CALLAZA_LOAD key set rather than this
                // form's, with a warning style, and it stays visible until the finally block
                // clears it.
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(
                    CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium,
                    SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                // A new CALLAZA_Vykazy is built for each print. Printing sets CALLAZA_p_TypVykazu2
                // to save1, where the XML export sets save.
                CALLAZA_Vykazy clVyk = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                clVyk.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save1;
                // The form itself is passed together with the template from CALLAZA_ESAB and both
                // folders. The last argument is the CALLAZA_CTVJ value, where the XML export
                // passes an empty string.
                clVyk.CALLAZA_m_GenerujVykazZMatrixu4(CALLAZA_Vykazy.callaza_TypVykazu.fdf,
                    this,
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value,
                    this.callaza_i_TemplateDir,
                    this.callaza_i_OutputDir,
                    true,
                    false,
                    this.CALLAZA_p_Items["CALLAZA_CTVJ"].CALLAZA_p_Value);
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintSuvahaFDF :: " + ex.Message);
            }
            finally
            {
                // An empty text with bmt_Short clears whatever the status bar showed, on success
                // and on failure alike.
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
            return;
        }
        /// <summary>
        /// The UI thread freezes the form and starts the worker. The freeze is lifted in the
        /// worker's finally, not here. The thread uses STA because the file dialog needs a
        /// single-threaded apartment.
        /// </summary>
        private void CALLAZA_m_LoadSuvaha()
        {
            try
            {
                // The freeze is taken on the UI thread before the worker starts, and the worker's
                // finally releases it.
                this.CALLAZA_p_SboForm.Freeze(true);
                // The worker runs CALLAZA_m_ThreadLoadSuvaha. The thread is never joined, so this
                // method returns as soon as the thread has started.
                System.Threading.Thread callaza_l_thrLoadSuv = new System.Threading.Thread(CALLAZA_m_ThreadLoadSuvaha);
                callaza_l_thrLoadSuv.SetApartmentState(System.Threading.ApartmentState.STA);
                callaza_l_thrLoadSuv.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvaha :: " + ex.Message);
            }
        }

        /// <summary>
        /// Asks the user for an XML file and loads it into the form. With no output folder
        /// configured, the dialog opens in the reports folder. A configured folder that does not
        /// exist only produces a message, and then nothing is loaded.
        /// </summary>
        private void CALLAZA_m_ThreadLoadSuvaha()
        {
            // Both start empty. A file name that is still empty after the directory branches means
            // that nothing is loaded.
            string callaza_l_sDir = string.Empty;
            string callaza_l_sFileName = string.Empty;
            try
            {
                // Set first, so the close handler refuses to close the form from the moment the
                // worker begins.
                this.callaza_i_bThread = true;
                // An empty output folder opens the dialog in the reports folder, an existing one
                // opens it there, and any other value only produces the message.
                callaza_l_sDir = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                if (callaza_l_sDir.Equals(string.Empty))
                {
                    // The dialog's second argument is a localized text with ".xml" appended, and
                    // "xml" is passed as the extension filter.
                    callaza_l_sFileName = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sDir))
                {
                    // A trailing backslash is appended to the configured folder before it is
                    // handed to the dialog.
                    callaza_l_sFileName = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sDir + @"\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                    // The placeholder %par1% in the localized text is replaced with the folder
                    // path that does not exist.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg.Replace("%par1%", callaza_l_sDir), 1, "", "", "");
                }
                // An empty result skips the load, and the finally block still runs its UI cleanup.
                if (!callaza_l_sFileName.Equals(string.Empty))
                {
                    // Switches to the first pane and focuses CALLAZA_ESAB before loading. Without
                    // this the load targets the form while another pane is active.
                    this.CALLAZA_p_Items["CALLAZA_FUZ1"].CALLAZA_m_Click();
                    // CALLAZA_ESAB is enabled so that it can take the click. The finally block
                    // disables it again.
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = true;
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_m_Click();
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName,
                        "CALLAZA_m_LoadSuvaha_01"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                    CALLAZA_Vykazy clVyk = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                    // The plain template from CALLAZA_ESAB is the input here, where the automatic
                    // import appends _PP or _AP. The last argument names ucPod1Suvaha.
                    clVyk.CALLAZA_m_LoadVykaz2x(this,
                        this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value,
                        callaza_l_sFileName,
                        "", "ucPod1Suvaha");
                    // Splits the loaded full years and dd.mm.yyyy dates back into the two-digit
                    // fields shown on the form.
                    this.CALLAZA_m_NastavenieHodnot(false);
                }
            }
            catch (Exception ex)
            {
                // Errors go to a message box, because no caller on this thread could catch a
                // rethrown exception. The finally block still runs afterwards.
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadSuvaha :: " + ex.Message, 1,
                this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Cleared before the UI cleanup steps, so closing is allowed again even if one of
                // those later steps throws.
                this.callaza_i_bThread = false;
                this.CALLAZA_p_SboForm.Freeze(false);
                // Clicking CALLAZA_EICO moves focus off CALLAZA_ESAB so that it can be disabled
                // again.
                this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
                this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;
                // Update redraws the form once the freeze is lifted and the focus has moved.
                this.CALLAZA_p_SboForm.Update();
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Imports the parent's file with input "&lt;template&gt;_&lt;PP or AP&gt;". Unlike the
        /// manual load, it runs on the calling thread.
        /// </summary>
        private void CALLAZA_m_LoadSuvahaVV(string callaza_a_sVstup)
        {
            // Built before the try, so a failure here is not wrapped with this method's name.
            // Example: template "ABC" with "PP" gives "ABC_PP".
            string callaza_l_sInput = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_" + callaza_a_sVstup;

            try
            {
                // The file path comes straight from the parent, with no dialog and no folder
                // check.
                string callaza_l_sFileName = this.callaza_i_clsFDPUZPOD.CALLAZA_p_File;

                // The pane switch happens before the freeze and before the load, and this import
                // has no worker-thread flag.
                this.CALLAZA_p_Items["CALLAZA_FUZ1"].CALLAZA_m_Click();
                this.CALLAZA_p_SboForm.Freeze(true);
                CALLAZA_Vykazy clVyk = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                clVyk.CALLAZA_m_LoadVykaz2x(this,
                    callaza_l_sInput,
                    callaza_l_sFileName,
                    "", "ucPod1Suvaha");
            }

            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvahaVV :: " + ex.Message);
            }
            finally
            {
                // The freeze is lifted even when the load fails, before the rethrown exception
                // leaves this method.
                this.CALLAZA_p_SboForm.Freeze(false);
                // refresh ConAll sap objektu 
                this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
                this.CALLAZA_p_SboForm.Update();
            }
        }

        /// <summary>
        /// Recalculates every total that depends on the edited cell, in passes. Pass one takes the
        /// edited row. Each later pass takes the target rows written in the pass before. The loop
        /// stops only when a pass finds no dependent totals, so the rules must not form a cycle.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID, int callaza_a_iRow, string callaza_a_sCol)
        {
            // Source rows of the current pass. The first pass holds an int, and later passes hold
            // ItemOUT strings. Both kinds are compared with rule cells through ToString.
            System.Collections.ArrayList callaza_l_alRow = new System.Collections.ArrayList();
            // Targets collected during a pass. It is cleared at the start of each pass and copied
            // into callaza_l_alRow at its end.
            System.Collections.ArrayList callaza_l_alRow2 = new System.Collections.ArrayList();

            // The column is identified by the last character of its UID: "ColSAE3" gives "3", and
            // "ColSPEA" gives "A".
            string callaza_l_sCol = callaza_a_sCol.Substring((callaza_a_sCol.Length - 1), 1);
            // Source index 1 or 2 for the column 1 and 2 rules. ItemArray[3 + index] then reads
            // rule column 4 or 5.
            int callaza_l_iItem = 0;

            string callaza_l_sVal = "";
            string callaza_l_sRows = "";
            // The last handled target for assets rules and, in the next variable, for liabilities
            // rules. They are kept apart so one source row can feed both kinds of target in the
            // same pass.
            string callaza_l_sGFNames = "";
            string callaza_l_sGFNames2 = "";
            double callaza_l_dHod = 0.0;
            string callaza_l_sCell = string.Empty;
            // True only while this method holds a freeze. The finally block reads it to release
            // the freeze after an exception.
            bool callaza_l_bLockUI = false;
            string callaza_l_sSUVA = "";
            // Column UID prefixes. A one-character suffix completes each UID, for example "ColSAE"
            // + "3" gives ColSAE3.
            string callaza_l_sColSAE = "ColSAE";
            string callaza_l_sColSPE = "ColSPE";
            string callaza_l_sColZSE = "ColZSE";

            // Holds single values: first the column 1 minus column 2 difference, and later each
            // liabilities source value before its operator is applied.
            double callaza_l_Value = 0.0;
            // Row numbers in the rules run across both balance sheet grids. This is the global
            // number of the first liabilities row. For global row g >= this value, the liabilities
            // grid row is g - value + 1. For example, if the liabilities grid starts at 80, global
            // row 85 is grid row 6. The lookup also runs for income statement edits, and int.Parse
            // throws if that cell is not a number.
            int callaza_l_iRowInPasiva = int.Parse(this.callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValue("ColSPC", 1));
            try
            {
                // The lazy fetch runs only while the two parts are not both loaded, and only for
                // the part of the edited grid whose table is still null.
                if (!this.callaza_i_bValuesP)
                {
                    switch (callaza_a_sItemUID)
                    {
                        case "CALLAZA_MSUVA":
                        case "CALLAZA_MSUVP":
                            if (this.callaza_i_dtValuesPSU == null)
                                this.CALLAZA_m_GetValuesPSU(this.callaza_i_clsFDPUZPOD.CALLAZA_p_Template, "SUV"); // template PSU
                            break;

                        case "CALLAZA_MVZS":
                            if (this.callaza_i_dtValuesPVZS == null)
                                this.CALLAZA_m_GetValuesPSU(this.callaza_i_clsFDPUZPOD.CALLAZA_p_Template, "VZS"); // template PVZS
                            break;
                    }
                }
                // A grid UID other than the three handled below does nothing beyond the fetch
                // step.
                switch (callaza_a_sItemUID)
                {
                    case "CALLAZA_MSUVA":
                    case "CALLAZA_MSUVP":
                        // A null or empty rule table skips the recalculation, the freeze and the
                        // status text altogether.
                        if (this.callaza_i_dtValuesPSU != null && this.callaza_i_dtValuesPSU.Rows.Count > 0)
                        {
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(
                                CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), SAPbouiCOM.BoMessageTime.bmt_Medium,
                                SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                            // The form stays frozen while the passes write cells, and it is
                            // unfrozen and updated once at the end.
                            this.CALLAZA_p_SboForm.Freeze(true);
                            callaza_l_bLockUI = true;
                            if (callaza_a_sItemUID == "CALLAZA_MSUVA")
                            {
                                // "ColSAE" with the trailing E trimmed, plus "C", gives the code
                                // column ColSAC. The same applies to ColSPC below.
                                callaza_l_sSUVA = this.callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValue(callaza_l_sColSAE.TrimEnd(new char[1] { 'E' }) + "C", callaza_a_iRow);
                                // Assets grid rows already carry global row numbers, so the edited
                                // row is queued unchanged.
                                callaza_l_alRow.Add(callaza_a_iRow);
                            }
                            else
                            {
                                callaza_l_sSUVA = this.callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValue(callaza_l_sColSPE.TrimEnd(new char[1] { 'E' }) + "C", callaza_a_iRow);
                                // Liabilities rows are converted to global numbering before they
                                // are queued. Liabilities grid row 3 with a start of 80 becomes
                                // 82.
                                callaza_l_alRow.Add(callaza_a_iRow + callaza_l_iRowInPasiva - 1);
                            }
                            // When column 1 or 2 of an input row changes, the converted column is
                            // recomputed as column 1 minus column 2, for example 1000 - 250 = 750.
                            // The result goes to column 3 for the company currency and to column 7
                            // otherwise. Both reads come from the assets grid even when the edit
                            // was in the liabilities grid.
                            if (((callaza_l_sCol == "1") || (callaza_l_sCol == "2"))
                                    && (this.callaza_i_dtValuesPSU.Select("ItemOUT='" + callaza_l_sSUVA + "'").Length == 0))
                            {
                                // Both cells of the edited row are read back after the change, so
                                // the difference includes the value just typed.
                                callaza_l_Value = this.CALLAZA_m_ParseDouble(
                                    this.callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_l_sColSAE + "1", callaza_a_iRow))
                                    - this.CALLAZA_m_ParseDouble(this.callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(callaza_l_sColSAE + "2", callaza_a_iRow));

                                // The double is turned into text with ToString and then converted
                                // from SQL to SAP number text before it is written.
                                string callaza_l_sIUO = this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_Value.ToString());

                                if (this.callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                                    this.callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(callaza_l_sColSAE + "3", callaza_a_iRow, callaza_l_sIUO);
                                else
                                    this.callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(callaza_l_sColSAE + "7", callaza_a_iRow, callaza_l_sIUO);
                            }
                            // Breadth-first propagation. The targets of this pass are collected in
                            // callaza_l_alRow2 and become the next pass's sources.
                            while (callaza_l_alRow.Count > 0)
                            {
                                // Targets are collected afresh for each pass.
                                callaza_l_alRow2.Clear();
                                // Each entry is compared by its text, so the int from the first
                                // pass and the strings from later passes match rule cells in the
                                // same way.
                                foreach (object callaza_l_iRow in callaza_l_alRow)
                                {
                                    callaza_l_dHod = 0.0;
                                    // Reset for each source row. It skips a target that repeats on
                                    // consecutive rules, so one total is written once per source
                                    // row, provided the rules are grouped by target.
                                    callaza_l_sGFNames = "";
                                    callaza_l_sGFNames2 = "";
                                    // The edited column decides which rule columns are followed
                                    // for the whole chain, in every pass and not only the first.
                                    switch (callaza_l_sCol)
                                    {
                                        case "1":
                                        case "2":
                                            // The value is 1 or 2: ItemArray[3 + 1] is ItemINAkt1
                                            // and ItemArray[3 + 2] is ItemINAkt2.
                                            callaza_l_iItem = Convert.ToInt16(callaza_l_sCol);
                                            foreach (DataRow callaza_l_dtRowPSUtk in this.callaza_i_dtValuesPSU.Rows)
                                            {
                                                // A rule fires when its source column for the edited
                                                // column (index 4 or 5) names this row. The target
                                                // is then re-summed from all of its rules, not
                                                // adjusted by a difference, so the result does not
                                                // depend on the previous total.
                                                if ((callaza_l_dtRowPSUtk.ItemArray[3 + callaza_l_iItem].ToString() != "") &&
                                                    (callaza_l_iRow.ToString() == callaza_l_dtRowPSUtk.ItemArray[3 + callaza_l_iItem].ToString()) &&
                                                    (callaza_l_dtRowPSUtk.ItemArray[2].ToString() != callaza_l_sGFNames))
                                                {
                                                    // Remembering the target skips the next rule rows
                                                    // for the same target, which would only compute the
                                                    // same sum again.
                                                    callaza_l_sGFNames = callaza_l_dtRowPSUtk.ItemArray[2].ToString();
                                                    callaza_l_sVal = callaza_l_dtRowPSUtk.ItemArray[2].ToString();
                                                    // Queued so that the next pass finds totals that
                                                    // depend on this one. A target fed by two source
                                                    // rows of the same pass is queued and re-summed
                                                    // twice, each time from the current cell values.
                                                    callaza_l_alRow2.Add(callaza_l_sVal);
                                                    callaza_l_dHod = 0;
                                                    switch (callaza_l_sCol)
                                                    {
                                                        case "1":
                                                            // All Akt1 rules of this target are summed, not only
                                                            // the rule that fired. Example: rules for target 20
                                                            // of +11, +12 and -13, with cells of 100, 50 and 30,
                                                            // give 100 + 50 - 30 = 120.
                                                            foreach (DataRow callaza_l_dtRowPSUValAkt1 in this.callaza_i_dtValuesAkt1.Rows)
                                                            {
                                                                if (callaza_l_dtRowPSUValAkt1.ItemArray[2].ToString() == callaza_l_dtRowPSUtk.ItemArray[2].ToString())
                                                                {
                                                                    // ItemArray[4] is the ItemINAkt1 source row, and the
                                                                    // same number is the grid row read below.
                                                                    callaza_l_sRows = callaza_l_dtRowPSUValAkt1.ItemArray[3 + callaza_l_iItem].ToString();
                                                                    switch (callaza_l_dtRowPSUValAkt1.ItemArray[3].ToString()) // operator + alebo -
                                                                    {
                                                                        // An operator other than + or - leaves the sum
                                                                        // unchanged.
                                                                        case "+":
                                                                            callaza_l_dHod = callaza_l_dHod + this.CALLAZA_m_ParseDouble(this.callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(
                                                                                callaza_l_sColSAE + callaza_l_iItem.ToString(), Int32.Parse(callaza_l_sRows)));
                                                                            break;
                                                                        case "-":
                                                                            callaza_l_dHod = callaza_l_dHod - this.CALLAZA_m_ParseDouble(this.callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(
                                                                                callaza_l_sColSAE + callaza_l_iItem.ToString(), Int32.Parse(callaza_l_sRows)));
                                                                            break;
                                                                    }
                                                                }
                                                            }
                                                            break;
                                                        case "2":
                                                            // The same sum over the Akt2 rules, reading ColSAE2
                                                            // at each source row.
                                                            foreach (DataRow callaza_l_dtRowPSUValAkt2 in this.callaza_i_dtValuesAkt2.Rows)
                                                            {
                                                                if (callaza_l_dtRowPSUValAkt2.ItemArray[2].ToString() == callaza_l_dtRowPSUtk.ItemArray[2].ToString())
                                                                {
                                                                    callaza_l_sRows = callaza_l_dtRowPSUValAkt2.ItemArray[3 + callaza_l_iItem].ToString();
                                                                    switch (callaza_l_dtRowPSUValAkt2.ItemArray[3].ToString()) // operator + alebo -
                                                                    {
                                                                        case "+":
                                                                            callaza_l_dHod = callaza_l_dHod + this.CALLAZA_m_ParseDouble(this.callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(
                                                                                callaza_l_sColSAE + callaza_l_iItem.ToString(), Int32.Parse(callaza_l_sRows)));
                                                                            break;
                                                                        case "-":
                                                                            callaza_l_dHod = callaza_l_dHod - this.CALLAZA_m_ParseDouble(this.callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(
                                                                                callaza_l_sColSAE + callaza_l_iItem.ToString(), Int32.Parse(callaza_l_sRows)));
                                                                            break;
                                                                    }
                                                                }
                                                            }
                                                            break;
                                                    }
                                                    // Writes the new column 1 or 2 total. Its converted
                                                    // column (3 or 7) is then re-summed from the
                                                    // ItemINAkt1 sources, whichever column was edited.
                                                    this.callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(callaza_l_sColSAE + callaza_l_sCol, int.Parse(callaza_l_sVal), this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dHod.ToString()));
                                                    callaza_l_dHod = 0.0;
                                                    // With CALLAZA_p_FiremnaMena the converted total
                                                    // goes to column 3, otherwise to column 7, the same
                                                    // place the column 1 minus column 2 step writes to.
                                                    string callaza_l_sCol2 = string.Empty;
                                                    if (this.callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena) // firemna mena, zobrazit prevod do systemovej meny
                                                    {
                                                        callaza_l_sCol2 = "3";
                                                    }
                                                    else // ak zaroven systemova mena, zobrazit prevod do firemnej meny
                                                    {
                                                        callaza_l_sCol2 = "7";
                                                    }
                                                    // Example: rules for target 20 of +11 and -13, with
                                                    // converted values of 750 and 200, give 550 in row
                                                    // 20.
                                                    foreach (DataRow callaza_l_dtRowPSUValAkt1 in this.callaza_i_dtValuesAkt1.Rows)
                                                    {
                                                        if (callaza_l_dtRowPSUValAkt1["ItemOUT"].ToString() == callaza_l_dtRowPSUtk.ItemArray[2].ToString())
                                                        {
                                                            callaza_l_sRows = callaza_l_dtRowPSUValAkt1["ItemINAkt1"].ToString();
                                                            switch (callaza_l_dtRowPSUValAkt1.ItemArray[3].ToString()) // operator + alebo -
                                                            {
                                                                case "+":
                                                                    callaza_l_dHod = callaza_l_dHod + this.CALLAZA_m_ParseDouble(this.callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(
                                                                        callaza_l_sColSAE + callaza_l_sCol2, Int32.Parse(callaza_l_sRows)));
                                                                    break;
                                                                case "-":
                                                                    callaza_l_dHod = callaza_l_dHod - this.CALLAZA_m_ParseDouble(this.callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(
                                                                        callaza_l_sColSAE + callaza_l_sCol2, Int32.Parse(callaza_l_sRows)));
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                    // The target code is parsed and used directly as the
                                                    // assets grid row, so target 20 is written to grid
                                                    // row 20.
                                                    this.callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(callaza_l_sColSAE + callaza_l_sCol2, int.Parse(callaza_l_sVal), this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dHod.ToString()));
                                                }
                                                // The same source row can also feed a liabilities
                                                // total through ItemINPas5. The target is written
                                                // into the liabilities grid, in column 5 for the
                                                // company currency and column 9 otherwise.
                                                if ((callaza_l_dtRowPSUtk.ItemArray[6].ToString() != "") &&
                                                    (callaza_l_iRow.ToString() == callaza_l_dtRowPSUtk.ItemArray[6].ToString()) &&
                                                    (callaza_l_dtRowPSUtk.ItemArray[2].ToString() != callaza_l_sGFNames2))
                                                {
                                                    callaza_l_sGFNames2 = callaza_l_dtRowPSUtk.ItemArray[2].ToString();
                                                    // The liabilities target column follows the currency
                                                    // flag: column 5 with CALLAZA_p_FiremnaMena, and
                                                    // column 9 otherwise.
                                                    if (this.callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena) // firemna mena, zobrazit prevod do systemovej meny
                                                    {
                                                        callaza_l_sCell = "5";
                                                    }
                                                    else // ak zaroven systemova mena, zobrazit prevod do firemnej meny
                                                    {
                                                        callaza_l_sCell = "9";
                                                    }
                                                    callaza_l_sVal = callaza_l_dtRowPSUtk.ItemArray[2].ToString();
                                                    // Queued like an assets target, so liabilities
                                                    // totals that depend on it are re-summed in the next
                                                    // pass.
                                                    callaza_l_alRow2.Add(callaza_l_sVal);
                                                    callaza_l_dHod = 0;
                                                    foreach (DataRow callaza_l_dtRowPSUValPas5 in this.callaza_i_dtValuesPas5.Rows)
                                                    {
                                                        // Reset for each rule row. Only a row with a
                                                        // matching target assigns and uses it.
                                                        callaza_l_Value = 0.0;
                                                        if (callaza_l_dtRowPSUValPas5.ItemArray[2].ToString() == callaza_l_dtRowPSUtk.ItemArray[2].ToString())
                                                        {
                                                            callaza_l_sRows = callaza_l_dtRowPSUValPas5.ItemArray[6].ToString();

                                                            // A source row numbered below the liabilities start
                                                            // is read from the assets grid's converted column.
                                                            // Any other source row is read from the liabilities
                                                            // grid after conversion to its own row number.
                                                            if (Convert.ToInt16(callaza_l_dtRowPSUValPas5.ItemArray[6].ToString()) < callaza_l_iRowInPasiva)
                                                            {
                                                                // Asset-side sources are read from the converted
                                                                // column chosen by the same currency flag, so a
                                                                // liabilities total in column 5 sums column 3 values
                                                                // and one in column 9 sums column 7 values.
                                                                if (this.callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena) // firemna mena, zobrazit prevod do systemovej meny
                                                                {
                                                                    callaza_l_Value = this.CALLAZA_m_ParseDouble(this.callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(
                                                                        callaza_l_sColSAE + "3", Int32.Parse(callaza_l_sRows)));
                                                                }
                                                                else // ak zaroven systemova mena, zobrazit prevod do firemnej meny
                                                                {
                                                                    callaza_l_Value = this.CALLAZA_m_ParseDouble(this.callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(
                                                                        callaza_l_sColSAE + "7", Int32.Parse(callaza_l_sRows)));
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Example: with liabilities starting at 80, source
                                                                // row 85 is read from liabilities grid row 6, in
                                                                // column 5 or 9.
                                                                callaza_l_Value = this.CALLAZA_m_ParseDouble(this.callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValueConverted(
                                                                        callaza_l_sColSPE + callaza_l_sCell, Int32.Parse(callaza_l_sRows) - callaza_l_iRowInPasiva + 1));
                                                            }


                                                            switch (callaza_l_dtRowPSUValPas5.ItemArray[3].ToString()) // operator + alebo -
                                                            {
                                                                case "+":
                                                                    callaza_l_dHod = callaza_l_dHod + callaza_l_Value;
                                                                    break;
                                                                case "-":
                                                                    callaza_l_dHod = callaza_l_dHod - callaza_l_Value;
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                    // The target is written at liabilities row target -
                                                    // start + 1, so target 90 with a start of 80 lands
                                                    // on row 11.
                                                    this.callaza_i_clsMatrixMSUVP.CALLAZA_m_SetCellValue(callaza_l_sColSPE + callaza_l_sCell, int.Parse(callaza_l_sVal) - callaza_l_iRowInPasiva + 1, this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dHod.ToString()));
                                                    callaza_l_dHod = 0.0;
                                                }
                                            }
                                            break;
                                        case "3":
                                        case "7":
                                        case "4":
                                        case "8":
                                            // Edits in converted columns 3, 7, 4 and 8 propagate
                                            // only through ItemINAkt1 sources (index 4) and sum
                                            // the same column of the assets grid.
                                            foreach (DataRow callaza_l_dtRowPSUtk in this.callaza_i_dtValuesPSU.Rows)
                                            {
                                                // Only ItemINAkt1 rules are followed here. Rules
                                                // whose source is only in ItemINAkt2 do not react to
                                                // edits in these columns.
                                                if ((callaza_l_dtRowPSUtk.ItemArray[4].ToString() != "") &&
                                                    (callaza_l_iRow.ToString() == callaza_l_dtRowPSUtk.ItemArray[4].ToString()) && ((callaza_l_dtRowPSUtk.ItemArray[2].ToString() != callaza_l_sGFNames)))
                                                {
                                                    callaza_l_sGFNames = callaza_l_dtRowPSUtk.ItemArray[2].ToString();
                                                    callaza_l_sVal = callaza_l_dtRowPSUtk.ItemArray[2].ToString();
                                                    callaza_l_alRow2.Add(callaza_l_sVal);
                                                    callaza_l_dHod = 0;
                                                    foreach (DataRow callaza_l_dtRowPSUValAkt1 in this.callaza_i_dtValuesAkt1.Rows)
                                                    {
                                                        if (callaza_l_dtRowPSUValAkt1.ItemArray[2].ToString() == callaza_l_dtRowPSUtk.ItemArray[2].ToString())
                                                        {
                                                            // The sum reads the same column that was edited, so
                                                            // an edit in column 4 sums ColSAE4 of every Akt1
                                                            // source of the target.
                                                            callaza_l_sRows = callaza_l_dtRowPSUValAkt1.ItemArray[4].ToString();
                                                            switch (callaza_l_dtRowPSUValAkt1.ItemArray[3].ToString()) // operator + alebo -
                                                            {
                                                                case "+":
                                                                    callaza_l_dHod = callaza_l_dHod + this.CALLAZA_m_ParseDouble(this.callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(
                                                                        callaza_l_sColSAE + callaza_l_sCol, Int32.Parse(callaza_l_sRows)));
                                                                    break;
                                                                case "-":
                                                                    callaza_l_dHod = callaza_l_dHod - this.CALLAZA_m_ParseDouble(this.callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(
                                                                        callaza_l_sColSAE + callaza_l_sCol, Int32.Parse(callaza_l_sRows)));
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                    // Overwrites the total in the edited column at row
                                                    // int.Parse(target).
                                                    this.callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(callaza_l_sColSAE + callaza_l_sCol, int.Parse(callaza_l_sVal), this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dHod.ToString()));
                                                    callaza_l_dHod = 0.0;
                                                }
                                                if ((callaza_l_dtRowPSUtk.ItemArray[6].ToString() != "") &&
                                                    (callaza_l_iRow.ToString() == callaza_l_dtRowPSUtk.ItemArray[6].ToString()) &&
                                                    (callaza_l_dtRowPSUtk.ItemArray[2].ToString() != callaza_l_sGFNames2))
                                                {
                                                    callaza_l_sGFNames2 = callaza_l_dtRowPSUtk.ItemArray[2].ToString();
                                                    // Maps the assets column to its liabilities
                                                    // counterpart: 3 to 5, 7 to 9, 4 to 6, and 8 to A.
                                                    switch (callaza_l_sCol)
                                                    {
                                                        case "3":
                                                            callaza_l_sCell = "5";
                                                            break;
                                                        case "7":
                                                            callaza_l_sCell = "9";
                                                            break;
                                                        case "4":
                                                            callaza_l_sCell = "6";
                                                            break;
                                                        case "8":
                                                            callaza_l_sCell = "A";
                                                            break;
                                                    }
                                                    callaza_l_sVal = callaza_l_dtRowPSUtk.ItemArray[2].ToString();
                                                    callaza_l_alRow2.Add(callaza_l_sVal);
                                                    callaza_l_dHod = 0;
                                                    foreach (DataRow callaza_l_dtRowPSUValPas5 in this.callaza_i_dtValuesPas5.Rows)
                                                    {
                                                        callaza_l_Value = 0.0;
                                                        if (callaza_l_dtRowPSUValPas5.ItemArray[2].ToString() == callaza_l_dtRowPSUtk.ItemArray[2].ToString())
                                                        {
                                                            callaza_l_sRows = callaza_l_dtRowPSUValPas5.ItemArray[6].ToString();
                                                            // Asset-side sources use the edited assets column
                                                            // itself. Liabilities-side sources use the mapped
                                                            // liabilities column at their converted row.
                                                            if (Convert.ToInt16(callaza_l_dtRowPSUValPas5.ItemArray[6].ToString()) < callaza_l_iRowInPasiva)
                                                            {
                                                                callaza_l_Value = this.CALLAZA_m_ParseDouble(this.callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(
                                                                     callaza_l_sColSAE + callaza_l_sCol, Int32.Parse(callaza_l_sRows)));
                                                            }
                                                            else
                                                            {
                                                                callaza_l_Value = this.CALLAZA_m_ParseDouble(this.callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValueConverted(
                                                                        callaza_l_sColSPE + callaza_l_sCell, Int32.Parse(callaza_l_sRows) - callaza_l_iRowInPasiva + 1));
                                                            }
                                                            switch (callaza_l_dtRowPSUValPas5.ItemArray[3].ToString()) // operator + alebo -
                                                            {
                                                                case "+":
                                                                    callaza_l_dHod = callaza_l_dHod + callaza_l_Value;
                                                                    break;
                                                                case "-":
                                                                    callaza_l_dHod = callaza_l_dHod - callaza_l_Value;
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                    // Written into the mapped liabilities column, at the
                                                    // liabilities grid row derived from the target code.
                                                    this.callaza_i_clsMatrixMSUVP.CALLAZA_m_SetCellValue(callaza_l_sColSPE + callaza_l_sCell, int.Parse(callaza_l_sVal) - callaza_l_iRowInPasiva + 1, this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dHod.ToString()));
                                                    callaza_l_dHod = 0.0;
                                                }
                                            }
                                            break;
                                        case "5":
                                        case "6":
                                        case "9":
                                        case "A":
                                            // A liabilities edit propagates only through
                                            // ItemINPas5 rules. A source on the assets side is
                                            // read from the mapped assets column: 5 from 3, 6 from
                                            // 4, 9 from 7, and A from 8.
                                            foreach (DataRow callaza_l_dtRowPSUValPas5 in this.callaza_i_dtValuesPas5.Rows)
                                            {
                                                // Matching starts from liabilities rules only, so an
                                                // edit here never changes an assets total.
                                                if ((callaza_l_dtRowPSUValPas5.ItemArray[6].ToString() != "") &&
                                                    (callaza_l_iRow.ToString() == callaza_l_dtRowPSUValPas5.ItemArray[6].ToString()) &&
                                                    (callaza_l_dtRowPSUValPas5.ItemArray[2].ToString() != callaza_l_sGFNames2))
                                                {
                                                    // Only callaza_l_sGFNames2 is used in this branch,
                                                    // because it produces no assets target.
                                                    callaza_l_sGFNames2 = callaza_l_dtRowPSUValPas5.ItemArray[2].ToString();
                                                    callaza_l_sVal = callaza_l_dtRowPSUValPas5.ItemArray[2].ToString();
                                                    callaza_l_alRow2.Add(callaza_l_sVal);
                                                    callaza_l_dHod = 0;
                                                    // The inner loop re-sums every Pas5 rule of this
                                                    // target, wherever its source row lies.
                                                    foreach (DataRow callaza_l_dtRowPSUValPas52 in this.callaza_i_dtValuesPas5.Rows)
                                                    {
                                                        callaza_l_Value = 0.0;
                                                        if (callaza_l_dtRowPSUValPas52.ItemArray[2].ToString() == callaza_l_dtRowPSUValPas5.ItemArray[2].ToString())
                                                        {
                                                            callaza_l_sRows = callaza_l_dtRowPSUValPas52.ItemArray[6].ToString();
                                                            if (Convert.ToInt16(callaza_l_dtRowPSUValPas52.ItemArray[6].ToString()) < callaza_l_iRowInPasiva)
                                                            {
                                                                switch (callaza_l_sCol)
                                                                {
                                                                    case "5":
                                                                        callaza_l_Value = this.CALLAZA_m_ParseDouble(this.callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(
                                                                        callaza_l_sColSAE + "3", Int32.Parse(callaza_l_sRows)));
                                                                        break;
                                                                    case "6":
                                                                        callaza_l_Value = this.CALLAZA_m_ParseDouble(this.callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(
                                                                        callaza_l_sColSAE + "4", Int32.Parse(callaza_l_sRows)));
                                                                        break;
                                                                    case "9":
                                                                        callaza_l_Value = this.CALLAZA_m_ParseDouble(this.callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(
                                                                        callaza_l_sColSAE + "7", Int32.Parse(callaza_l_sRows)));
                                                                        break;
                                                                    case "A":
                                                                        callaza_l_Value = this.CALLAZA_m_ParseDouble(this.callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(
                                                                        callaza_l_sColSAE + "8", Int32.Parse(callaza_l_sRows)));
                                                                        break;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Liabilities sources read the edited column itself,
                                                                // at their liabilities grid row.
                                                                callaza_l_Value = this.CALLAZA_m_ParseDouble(this.callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValueConverted(
                                                                     callaza_l_sColSPE + callaza_l_sCol, Int32.Parse(callaza_l_sRows) - callaza_l_iRowInPasiva + 1));
                                                            }
                                                            switch (callaza_l_dtRowPSUValPas52.ItemArray[3].ToString()) // operator + alebo -
                                                            {
                                                                case "+":
                                                                    callaza_l_dHod = callaza_l_dHod + callaza_l_Value;
                                                                    break;
                                                                case "-":
                                                                    callaza_l_dHod = callaza_l_dHod - callaza_l_Value;
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                    // The target is written in the edited liabilities
                                                    // column, at the converted row.
                                                    this.callaza_i_clsMatrixMSUVP.CALLAZA_m_SetCellValue(callaza_l_sColSPE + callaza_l_sCol, int.Parse(callaza_l_sVal) - callaza_l_iRowInPasiva + 1, this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dHod.ToString()));
                                                    callaza_l_dHod = 0.0;
                                                }
                                            }
                                            break;
                                    }
                                }
                                callaza_l_alRow.Clear();
                                // The next pass starts from a copy of this pass's targets. A pass
                                // that finds no targets leaves the copy empty and ends the while
                                // loop.
                                callaza_l_alRow = (System.Collections.ArrayList)callaza_l_alRow2.Clone();
                            }
                            // The freeze is lifted here on success. The finally block lifts it
                            // only when an exception left callaza_l_bLockUI set.
                            this.CALLAZA_p_SboForm.Freeze(false);
                            callaza_l_bLockUI = false;
                            // Update repaints the grids once after all passes.
                            this.CALLAZA_p_SboForm.Update();
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
                        }
                        break;
                    case "CALLAZA_MVZS":
                        // Runs only with a loaded, non-empty income statement rule table.
                        // Otherwise the edit changes nothing else.
                        if (this.callaza_i_dtValuesPVZS != null && this.callaza_i_dtValuesPVZS.Rows.Count > 0)
                        {
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(
                                CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), SAPbouiCOM.BoMessageTime.bmt_Medium,
                                SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                            this.CALLAZA_p_SboForm.Freeze(true);
                            callaza_l_bLockUI = true;
                            // Income statement rows are queued exactly as edited, with no offset.
                            callaza_l_alRow.Add(callaza_a_iRow);
                            while (callaza_l_alRow.Count > 0)
                            {
                                callaza_l_alRow2.Clear();
                                foreach (object callaza_l_iRow in callaza_l_alRow)
                                {
                                    callaza_l_dHod = 0.0;
                                    callaza_l_sGFNames = "";
                                    callaza_l_sGFNames2 = "";
                                    // Income statement rules use only column [4] as the source
                                    // row. The edited column is summed in the same column of the
                                    // income statement grid, and row numbers are the grid rows
                                    // themselves.
                                    foreach (DataRow callaza_l_dtRowPVZStk in this.callaza_i_dtValuesPVZS.Rows)
                                    {
                                        if ((callaza_l_iRow.ToString() == callaza_l_dtRowPVZStk.ItemArray[4].ToString()) && (callaza_l_dtRowPVZStk.ItemArray[2].ToString() != callaza_l_sGFNames))
                                        {
                                            callaza_l_sGFNames = callaza_l_dtRowPVZStk.ItemArray[2].ToString();
                                            callaza_l_sVal = callaza_l_dtRowPVZStk.ItemArray[2].ToString();
                                            // The target string is queued so the next pass follows
                                            // totals built on this one.
                                            callaza_l_alRow2.Add(callaza_l_dtRowPVZStk.ItemArray[2].ToString());
                                            callaza_l_dHod = 0;
                                            foreach (DataRow callaza_l_dtRowPVZSVal in this.callaza_i_dtValuesPVZS.Rows)
                                            {
                                                if (callaza_l_dtRowPVZSVal.ItemArray[2].ToString() == callaza_l_dtRowPVZStk.ItemArray[2].ToString())
                                                {
                                                    callaza_l_sRows = callaza_l_dtRowPVZSVal.ItemArray[4].ToString();
                                                    switch (callaza_l_dtRowPVZSVal.ItemArray[3].ToString()) // operator + alebo -
                                                    {
                                                        case "+":
                                                            // Reads the edited column at each source row, for
                                                            // example "ColZSE" + "2" gives ColZSE2.
                                                            callaza_l_dHod = callaza_l_dHod + this.CALLAZA_m_ParseDouble(this.callaza_i_clsMatrixMVZS.CALLAZA_m_GetCellValueConverted(callaza_l_sColZSE + callaza_l_sCol, Int32.Parse(callaza_l_sRows)));
                                                            break;
                                                        case "-":
                                                            callaza_l_dHod = callaza_l_dHod - this.CALLAZA_m_ParseDouble(this.callaza_i_clsMatrixMVZS.CALLAZA_m_GetCellValueConverted(callaza_l_sColZSE + callaza_l_sCol, Int32.Parse(callaza_l_sRows)));
                                                            break;
                                                    }
                                                }
                                            }
                                            // Written to grid row int.Parse(target) in the edited
                                            // column.
                                            this.callaza_i_clsMatrixMVZS.CALLAZA_m_SetCellValue(callaza_l_sColZSE + callaza_l_sCol, int.Parse(callaza_l_sVal), this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dHod.ToString()));
                                            callaza_l_dHod = 0.0;
                                        }
                                    }
                                }
                                callaza_l_alRow.Clear();
                                callaza_l_alRow = (System.Collections.ArrayList)callaza_l_alRow2.Clone();
                            }
                            this.CALLAZA_p_SboForm.Freeze(false);
                            callaza_l_bLockUI = false;
                            this.CALLAZA_p_SboForm.Update();
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // The wrapped exception leaves only after the finally block below has run.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + ex.Message);
            }
            finally
            {
                // Releases a freeze that an exception left in place, so the form does not stay
                // frozen.
                if (callaza_l_bLockUI)
                    this.CALLAZA_p_SboForm.Freeze(false);
            }
        }

        /// <summary>
        /// The display fields are rebuilt on the UI thread before the worker starts, so the export
        /// reads the full years and dates.
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                this.CALLAZA_m_NastavenieHodnot(true);
                // The worker is STA like the import thread and is never joined, so the button
                // handler returns while the export is still running.
                System.Threading.Thread callaza_l_thrWork = new System.Threading.Thread(CALLAZA_m_ThreadSaveToXML);
                callaza_l_thrWork.SetApartmentState(System.Threading.ApartmentState.STA);
                callaza_l_thrWork.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + ex.Message);
            }
            return;
        }

        /// <summary>
        /// Runs on a worker thread, so errors are shown in a message box instead of being rethrown
        /// where no caller could catch them.
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                // Set while the export runs, so the close handler refuses to close the form.
                this.callaza_i_bThread = true;
                CALLAZA_Vykazy clVyk = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                // save selects the export mode, where print uses save1.
                clVyk.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save;
                // The encoding comes from callaza_i_sTypVystupu.
                clVyk.CALLAZA_p_Encoding = this.callaza_i_sTypVystupu;

                // Produces xml1 output with the same template and folders as print. The two flags
                // are both false here and the final argument is empty.
                clVyk.CALLAZA_m_GenerujVykazZMatrixu4(CALLAZA_Vykazy.callaza_TypVykazu.xml1,
                    this,
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value,
                    this.callaza_i_TemplateDir,
                    this.callaza_i_OutputDir,
                    false, false, "");
            }
            catch (Exception ex)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + ex.Message, 1,
                this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Cleared in finally, so a failed export still lets the form close.
                this.callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// With true, it joins the label captions and the two-digit inputs into full years and
        /// dd.mm.yyyy dates. With false, it splits them back. A field that does not have the
        /// expected length is left as it is.
        /// </summary>
        private void CALLAZA_m_NastavenieHodnot(bool callaza_a_bSetEditTexty)
        {
            try
            {
                if (callaza_a_bSetEditTexty)
                {
                    // Each year field joins its label caption with the two-digit input. For
                    // example, a caption "20" and an input "14" give "2014".
                    this.CALLAZA_p_Items["CALLAZA_ER"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_LR"].CALLAZA_p_SboStaticText.Caption +
                        this.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EROO"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_LROO"].CALLAZA_p_SboStaticText.Caption +
                        this.CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EROD"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_LROD"].CALLAZA_p_SboStaticText.Caption +
                        this.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ERPO"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_LRPO"].CALLAZA_p_SboStaticText.Caption +
                        this.CALLAZA_p_Items["CALLAZA_CRPO"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_ERPD"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_LRPD"].CALLAZA_p_SboStaticText.Caption +
                        this.CALLAZA_p_Items["CALLAZA_CRPD"].CALLAZA_p_Value;
                    // Dates join day, month and year with dots. Day "31", month "12", caption "20"
                    // and year "14" give "31.12.2014".
                    this.CALLAZA_p_Items["CALLAZA_EDATZ"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_CDZ"].CALLAZA_p_Value + "." + this.CALLAZA_p_Items["CALLAZA_CMZ"].CALLAZA_p_Value + "." +
                        this.CALLAZA_p_Items["CALLAZA_LRZ"].CALLAZA_p_SboStaticText.Caption + this.CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value;
                    this.CALLAZA_p_Items["CALLAZA_EDATS"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_CDS"].CALLAZA_p_Value + "." + this.CALLAZA_p_Items["CALLAZA_CMS"].CALLAZA_p_Value + "." +
                        this.CALLAZA_p_Items["CALLAZA_LRS"].CALLAZA_p_SboStaticText.Caption + this.CALLAZA_p_Items["CALLAZA_CRS"].CALLAZA_p_Value;
                }
                else
                {
                    // Scratch copy of the date being split.
                    string callaza_l_sHod = "";
                    // A year of any length other than four, an empty one included, leaves the
                    // two-digit field untouched.
                    if (this.CALLAZA_p_Items["CALLAZA_ER"].CALLAZA_p_Value.Length == 4)
                    {
                        // A four-character year keeps its last two digits: "2014" gives "14".
                        this.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_ER"].CALLAZA_p_Value.Substring(2, 2);
                    }
                    if (this.CALLAZA_p_Items["CALLAZA_EROO"].CALLAZA_p_Value.Length == 4)
                    {
                        this.CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_EROO"].CALLAZA_p_Value.Substring(2, 2);
                    }
                    if (this.CALLAZA_p_Items["CALLAZA_EROD"].CALLAZA_p_Value.Length == 4)
                    {
                        this.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_EROD"].CALLAZA_p_Value.Substring(2, 2);
                    }
                    if (this.CALLAZA_p_Items["CALLAZA_ERPO"].CALLAZA_p_Value.Length == 4)
                    {
                        this.CALLAZA_p_Items["CALLAZA_CRPO"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_ERPO"].CALLAZA_p_Value.Substring(2, 2);
                    }
                    if (this.CALLAZA_p_Items["CALLAZA_ERPD"].CALLAZA_p_Value.Length == 4)
                    {
                        this.CALLAZA_p_Items["CALLAZA_CRPD"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_ERPD"].CALLAZA_p_Value.Substring(2, 2);
                    }
                    // Expects dd.mm.yyyy. For example, "31.12.2014" gives day "31", month "12" and
                    // year "14" (characters 8 and 9).
                    if (this.CALLAZA_p_Items["CALLAZA_EDATZ"].CALLAZA_p_Value.Length == 10)
                    {
                        callaza_l_sHod = this.CALLAZA_p_Items["CALLAZA_EDATZ"].CALLAZA_p_Value;
                        this.CALLAZA_p_Items["CALLAZA_CDZ"].CALLAZA_p_Value = callaza_l_sHod.Substring(0, 2);
                        this.CALLAZA_p_Items["CALLAZA_CMZ"].CALLAZA_p_Value = callaza_l_sHod.Substring(3, 2);
                        this.CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value = callaza_l_sHod.Substring(8, 2);
                    }
                    // Same split for CALLAZA_EDATS. A value of any other length leaves
                    // CALLAZA_CDS, CALLAZA_CMS and CALLAZA_CRS unchanged.
                    if (this.CALLAZA_p_Items["CALLAZA_EDATS"].CALLAZA_p_Value.Length == 10)
                    {
                        callaza_l_sHod = this.CALLAZA_p_Items["CALLAZA_EDATS"].CALLAZA_p_Value;
                        this.CALLAZA_p_Items["CALLAZA_CDS"].CALLAZA_p_Value = callaza_l_sHod.Substring(0, 2);
                        this.CALLAZA_p_Items["CALLAZA_CMS"].CALLAZA_p_Value = callaza_l_sHod.Substring(3, 2);
                        this.CALLAZA_p_Items["CALLAZA_CRS"].CALLAZA_p_Value = callaza_l_sHod.Substring(8, 2);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown rather than rethrown, so CALLAZA_m_SaveToXML still starts the
                // export after a failed join.
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_NastavenieHodnot :: " + ex.Message, 1,
                this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            return;
        }
    }
}
