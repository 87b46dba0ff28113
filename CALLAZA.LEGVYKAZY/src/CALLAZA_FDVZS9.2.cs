/*
 * Shows and edits a form of values computed by a parent CALLAZA_FDPVZS form, inside a SAP Business
 * One add-on. On load it copies the first row of the parent's result table into form items with
 * the same names. It also sets which value fields are enabled, visible and how wide, based on the
 * parent's currency and rounding flags. Editing a value field recalculates the dependent sum
 * fields from a formula table that a stored procedure returns; the table is loaded once and
 * cached. Print runs on the event thread. Save, load and the VV save run on background threads,
 * and a shared flag blocks closing the form while they run.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;
using System.Windows.Forms;

using SAPbouiCOM;

using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Most behaviour depends on a parent of type CALLAZA_FDPVZS. Without one, loading only
    /// disables the toolbar icons and stores the directories.
    /// </summary>
    public class CALLAZA_FDVZS9 : CALLAZA_Form
    {
        #region Premenne

        #region Objekty
        #endregion

        #region String
        /// <summary>
        /// Shared buffer for localized messages fetched from CALLAZA_Lang. Both the event thread
        /// and the load worker thread write it, and each use overwrites the previous text.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Template directory, copied from the add-on in CALLAZA_m_LoadForm and passed to every
        /// CALLAZA_Vykazy call; it is empty until the form has loaded.
        /// </summary>
        private string callaza_i_TemplateDir = "";
        /// <summary>
        /// Output directory from the add-on's reports path, passed with the template directory to
        /// CALLAZA_Vykazy. The load thread uses its own local variable of the same name instead.
        /// </summary>
        private string callaza_i_OutputDir = "";

        #endregion

        #region int
        #endregion

        #region bool
        /// <summary>
        /// Copied from the parent on load and false without a parent. When false, printing first
        /// asks for confirmation, and the save and load buttons are disabled.
        /// </summary>
        private bool callaza_i_bZaokruhlovanie;
        /// <summary>
        /// Set true at the start of each worker thread and reset in its finally block; the close
        /// handler reads it to refuse closing.
        /// </summary>
        private bool callaza_i_bThread;
        /// <summary>
        /// Becomes true only after the formula stored procedure succeeds. While false, each
        /// recalculation calls the procedure again, so a failed call is retried on the next edit.
        /// </summary>
        private bool callaza_i_bValuesPVZS;
        #endregion

        #region double
        #endregion

        #region date
        #endregion

        #region Datove typy
        #endregion

        #region CALLAZA Objekty
        /// <summary>
        /// Typed reference to the add-on, kept so that the add-on's members are reachable without
        /// casting.
        /// </summary>
        private CALLAZA.LEGVYKAZY.CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Set only when the parent object is exactly a CALLAZA_FDPVZS; otherwise it stays null and
        /// CALLAZA_m_LoadForm skips filling the form.
        /// </summary>
        private CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS callaza_i_clsFDPVZS;
        #endregion

        #region Zoznamy
        #endregion

        #region Datove Zdroje
        #endregion

        #region DataTable
        /// <summary>
        /// Formula rows from the stored procedure. By position, index 2 is the target item name,
        /// index 3 the sign "+" or "-", and index 4 the component item name, all without the
        /// trailing column index.
        /// </summary>
        private DataTable callaza_i_dtValuesPVZS;
        /// <summary>
        /// Same schema as the formula table, but only the first row of each run of equal target
        /// names; CALLAZA_m_LoadForm uses it to spot sum rows.
        /// </summary>
        private DataTable callaza_i_dtDistinctPVZS;
        #endregion

        #endregion

        #region Inicializacny konstruktor
        /// <summary>
        /// The base constructor receives the add-on, form name and parent first. The parent is then
        /// resolved here, so it is known before the form-load event fills the form.
        /// </summary>
        public CALLAZA_FDVZS9(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Must run after the base constructor, because it reads CALLAZA_p_ParentObject, which
            // the base stores.
            CALLAZA_m_SettingParentForms();
        }

        private void CALLAZA_m_SettingParentForms()
        {
            // The type check compares the full type name as a string, so a subclass of
            // CALLAZA_FDPVZS would not match and the parent field would stay null.
            if(this.CALLAZA_p_ParentObject != null)
            {
                if(this.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS")
                {
                    this.callaza_i_clsFDPVZS = (CALLAZA_FDPVZS)this.CALLAZA_p_ParentObject;
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Exposes the typed add-on reference stored by the constructor.
        /// </summary>
        public CALLAZA.LEGVYKAZY.CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return this.callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Passes through to the add-on's business object, which runs stored procedures and is
        /// given to every CALLAZA_Vykazy instance.
        /// </summary>
        public CALLAZA.LEGVYKAZY.CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Null when the form was opened without a CALLAZA_FDPVZS parent.
        /// </summary>
        public CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS CALLAZA_p_ParentFormFDPVZS
        {
            get { return this.callaza_i_clsFDPVZS; }
        }
        #endregion

        #region CALLAZA_m_FormLoadEvent()
        /// <summary>
        /// Fills the form before the base load handling runs. If CALLAZA_m_LoadForm throws, the
        /// exception leaves here and the base handler is not called.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }
        #endregion

        #region CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        /// <summary>
        /// Before a click is processed, maps the four folder items to pane levels 1 to 4; any other
        /// item leaves the pane unchanged.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FS1":
                        base.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FS2":
                        base.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FS3":
                        base.CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                    case "CALLAZA_FS4":
                        base.CALLAZA_p_SboForm.PaneLevel = 4;
                        break;
                }
            }
            catch (Exception callaza_Error)
            {
                // A failure while switching panes is only shown in a message box, so the event
                // still reaches the base handler.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_Error.Message, 1, "", "", "");
            }
            finally
            {
                // Called in finally so the out parameter BubbleEvent is always assigned by the
                // base, even after an error.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        #endregion

        #region CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        /// <summary>
        /// Handles button clicks after SAP has processed them: print, save, load, and save of the
        /// VV variant.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BPRNT":
                    // Starts at 1 so that, when rounding is on, printing proceeds without asking.
                    int callaza_i_iMessage = 1;

                    if(!callaza_i_bZaokruhlovanie)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");

                        // The SAP message box returns the number of the pressed button; only the
                        // first button (Yes) leads to printing, and choosing No returns 2 and
                        // skips it.
                        callaza_i_iMessage = base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                    }

                    if(callaza_i_iMessage == 1)
                    {
                        // Runs on the event thread, and errors are rethrown with the form name.
                        // They then leave this handler before the base call below.
                        CALLAZA_m_PrintVykazZSFDF();
                    }
                    break;
                case "CALLAZA_BUS":
                    // Returns at once; the XML save runs on a separate thread.
                    this.CALLAZA_m_SaveVykazZS();
                    break;
                case "CALLAZA_BNS":
                    // Returns at once; choosing a file and loading it run on a separate thread.
                    this.CALLAZA_m_LoadVykazZS();
                    break;
                case "CALLAZA_BUPO":
                    // Returns at once; the save with the "_VV" template name runs on a separate
                    // thread.
                    this.CALLAZA_m_SaveVykazZSVV();
                    break;

            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Only value fields (UIDs containing "CALLAZA_E0") trigger a recalculation, and only
            // when the value actually changed.
            if (pVal.ItemUID.IndexOf("CALLAZA_E0",0) > -1)
            {
                if (pVal.ItemChanged)
                {
                    // The UID is passed because its last character selects the column whose sums
                    // are recalculated.
                    this.CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Defaults to allowing the close; only a running worker thread changes it.
            BubbleEvent = true;

            //Zablokovanie zatvorenia okna, ak bezi thread
            try
            {
                // While a background save or load runs, closing is refused. The worker threads
                // clear the flag only after their last use of the form's items.
                if (callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
            }
            catch { }

            if (BubbleEvent)
            {
                // The base is consulted only when no thread blocks the close, and it can still
                // refuse by setting BubbleEvent itself.
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        #endregion

        #region Metody
        /// <summary>
		/// Metóda na naèítanie formulára
		/// </summary>
        private void CALLAZA_m_LoadForm()
        {
            // Fills the form from the parent. It shows the template name, the rounding note and
            // the period text, and loads the formula table when updates are allowed. It then
            // copies the first result row into matching items and sets enablement, visibility and
            // width of the value columns from the currency flags. Finally it may load saved VV
            // data. Any error is rethrown with the form and method name prefixed.
            try
            {
                // Passes false for all six toolbar switches the base offers.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                this.callaza_i_TemplateDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                this.callaza_i_OutputDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if(this.CALLAZA_p_ParentFormFDPVZS != null)
                {
                    // The template name shown here is read later by print, save and load. It is
                    // locked against edits, and only the load thread enables it for a moment.
                    base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS;
                    base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = false;

                    callaza_i_bZaokruhlovanie = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie;
                    if(!callaza_i_bZaokruhlovanie)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_01");

                        // Without rounding, a localized note is written into "CALLAZA_EOM2", and
                        // that field and "CALLAZA_EUL" are disabled.
                        base.CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value = callaza_i_sErrMsg;

                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_EUL", false);
                    }

                    // The period text is this localized prefix plus the caption of the parent's
                    // option button chosen by CALLAZA_p_iTypOdDo. Values other than 1, 2 or 3
                    // leave "CALLAZA_EODD" unchanged.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_02");
                    switch (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_iTypOdDo)
                    {
                        case 1:
                            base.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_OUCT").CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 2:
                            base.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_ODOK").CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 3:
                            base.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_ODPH").CALLAZA_p_SboOptionButton.Caption;
                            break;
                    }

                    //Ak sa nezaokruhluje, tak sa v spodnej caste vykresli popisok 
                    if(!this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
                    {
                        base.CALLAZA_p_Items.Item("CALLAZA_LZAO").CALLAZA_p_SboStaticText.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_04");
                    }

                    // Everything below needs at least one result row; only row 0 is ever read.
                    if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS != null && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows.Count > 0)
                    {
                        // The formula table is fetched only when the parent allows updates.
                        // Otherwise the distinct table stays null, and the branch that enables
                        // non-sum fields enables nothing.
                        if (!callaza_i_bValuesPVZS)
                        {
                            if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)
                            {
                                this.CALLAZA_m_GetValuesPVZS(this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
                            }
                        }

                        DataRow callaza_i_dr = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows[0];

                        foreach (DataColumn callaza_i_dc in callaza_i_dr.Table.Columns)
                        {
                            // Columns without an item of the same UID on this form are skipped, so
                            // the result table may carry extra columns.
                            if (base.CALLAZA_p_Items.CALLAZA_m_Contains(callaza_i_dc.ColumnName))
                            {
                                // The value is written through the converted-value property as the
                                // cell's string form; a DBNull cell becomes an empty string.
                                base.CALLAZA_p_Items.Item(callaza_i_dc.ColumnName).CALLAZA_p_ValueConverted = callaza_i_dr[callaza_i_dc.ColumnName].ToString();

                                // Only value fields continue; other matched items just receive
                                // their value.
                                if(callaza_i_dc.ColumnName.IndexOf("CALLAZA_E0", 0) > -1)
                                {
                                    if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)
                                    {
                                        if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                        {
                                            // With "Y" every value field, sum rows included, is
                                            // enabled.
                                            base.CALLAZA_p_Items.Item(callaza_i_dc.ColumnName).CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
                                        }
                                        else if (callaza_i_dtDistinctPVZS != null && callaza_i_dtDistinctPVZS.Rows.Count > 0)
                                        {
                                            // A field counts as a sum row when its name without
                                            // the column index appears as an ItemOUT in the distinct
                                            // table. Such fields stay disabled unless the parent
                                            // allows editing sum rows ("Y"), so computed totals
                                            // are not overwritten by hand. If the table is empty
                                            // or null, no value field gets enabled in this branch.
                                            if (callaza_i_dtDistinctPVZS.Select("ItemOUT ='" + callaza_i_dc.ColumnName.Substring(0, callaza_i_dc.ColumnName.Length - 1) + "'").Length == 0)
                                            {
                                                // Example: column "CALLAZA_E013" gives the base name
                                                // "CALLAZA_E01". The field is enabled only when no
                                                // distinct row has ItemOUT equal to "CALLAZA_E01".
                                                base.CALLAZA_p_Items.Item(callaza_i_dc.ColumnName).CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
                                            }
                                        }
                                    }

                                    // Visibility is set whether or not updates are allowed.
                                    // Company-currency values are in the columns whose names end
                                    // in 1 and 2.
                                    if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                                    {
                                        //Hodnoty vo firemnej mene
                                        switch (callaza_i_dc.ColumnName.Substring(callaza_i_dc.ColumnName.Length - 1, 1))
                                        {
                                            case "1":
                                            case "2":
                                                base.CALLAZA_p_Items.Item(callaza_i_dc.ColumnName).CALLAZA_p_SboItem.Visible = true;

                                                if (!this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                                                {
                                                    // When company currency is the only one shown, its
                                                    // columns are widened to 180.
                                                    base.CALLAZA_p_Items.Item(callaza_i_dc.ColumnName).CALLAZA_p_SboItem.Width = 180;
                                                }

                                                break;
                                        }
                                    }

                                    // System-currency values are in the columns whose names end in
                                    // 3 and 4. If company currency is not shown as well, they are
                                    // moved 93 to the left and widened to 180. With both flags
                                    // set, all four columns are visible at their designed position
                                    // and width.
                                    if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                                    {
                                        //Hodnoty v systemovej mene
                                        switch (callaza_i_dc.ColumnName.Substring(callaza_i_dc.ColumnName.Length - 1, 1))
                                        {
                                            case "3":
                                                base.CALLAZA_p_Items.Item(callaza_i_dc.ColumnName).CALLAZA_p_SboItem.Visible = true;

                                                if (!this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                                                {
                                                    base.CALLAZA_p_Items.Item(callaza_i_dc.ColumnName).CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items.Item(callaza_i_dc.ColumnName).CALLAZA_p_SboItem.Left - 93;
                                                    base.CALLAZA_p_Items.Item(callaza_i_dc.ColumnName).CALLAZA_p_SboItem.Width = 180;
                                                }

                                                break;
                                            case "4":
                                                base.CALLAZA_p_Items.Item(callaza_i_dc.ColumnName).CALLAZA_p_SboItem.Visible = true;

                                                if (!this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                                                {
                                                    base.CALLAZA_p_Items.Item(callaza_i_dc.ColumnName).CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items.Item(callaza_i_dc.ColumnName).CALLAZA_p_SboItem.Left - 93;
                                                    base.CALLAZA_p_Items.Item(callaza_i_dc.ColumnName).CALLAZA_p_SboItem.Width = 180;
                                                }

                                                break;
                                        }
                                    }
                                }
                            }
                        }

                        // Save, load and VV-save are available only for company currency with
                        // rounding on.
                        if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena || !this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
                        {
                            base.CALLAZA_p_Items.Item("CALLAZA_BUPO").CALLAZA_p_SboItem.Enabled = false;
                            base.CALLAZA_p_Items.Item("CALLAZA_BUS").CALLAZA_p_SboItem.Enabled = false;
                            base.CALLAZA_p_Items.Item("CALLAZA_BNS").CALLAZA_p_SboItem.Enabled = false;
                        }

                        if(this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                        {
                            // Printing is disabled whenever system-currency values are shown, even
                            // if company currency is shown as well.
                            base.CALLAZA_p_Items.Item("CALLAZA_BPRNT").CALLAZA_p_SboItem.Enabled = false;
                        }

                        // The four "CALLAZA_EM" items follow the same flags: all four for both
                        // currencies, the "2" items for system currency, and the "1" items for
                        // company currency, the latter widened to 180.
                        if(this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                        {
                            base.CALLAZA_p_Items.Item("CALLAZA_EM11").CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM12").CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM21").CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items.Item("CALLAZA_EM22").CALLAZA_p_SboItem.Visible = true;
                        }
                        else
                        {
                            if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                            {
                                base.CALLAZA_p_Items.Item("CALLAZA_EM12").CALLAZA_p_SboItem.Visible = true;
                                base.CALLAZA_p_Items.Item("CALLAZA_EM22").CALLAZA_p_SboItem.Visible = true;
                            }

                            if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                            {
                                base.CALLAZA_p_Items.Item("CALLAZA_EM11").CALLAZA_p_SboItem.Visible = true;
                                base.CALLAZA_p_Items.Item("CALLAZA_EM21").CALLAZA_p_SboItem.Visible = true;

                                //Pri firemnej mene moze byt vsako len jedna mena, preto je sirka na 180
                                base.CALLAZA_p_Items.Item("CALLAZA_EM11").CALLAZA_p_SboItem.Width = 180;
                                base.CALLAZA_p_Items.Item("CALLAZA_EM21").CALLAZA_p_SboItem.Width = 180;
                            }
                        }

                        // When the parent's CALLAZA_p_UdajePO is "3" and its CALLAZA_p_File is not
                        // empty, that value is loaded into the form with the "_VV" template.
                        if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_UdajePO == "3")
                        {
                            if (!this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File.Equals(String.Empty))
                            {
                                this.CALLAZA_m_LoadVykazZSVV();
                            }
                        }

                        // Whatever folder the loading steps clicked, the form opens on the first
                        // pane.
                        base.CALLAZA_p_SboForm.PaneLevel = 1;
                    }
                }
            }
            catch(Exception callaza_e)
            {
                // Only the message of the inner exception is kept, prefixed with the form and
                // method name.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_e.Message);
            }
        }

        /// <summary>
        /// Metóda na naèítanie hodnôt z priamych vzorcov PVZS
        /// </summary>
        /// <param name="callaza_a_sTemplateVZS"></param>
        private void CALLAZA_m_GetValuesPVZS(string callaza_a_sTemplateVZS)
        {
            // Runs the formula stored procedure for the given template name. It keeps the full
            // result and builds the distinct-target table from it, then marks the formula table as
            // loaded. On a procedure error it only shows the error, and both tables and the flag
            // keep their earlier values.
            try
            {
                ArrayList callaza_i_alParams = new ArrayList();
                DataRow[] callaza_i_dr;
                string callaza_i_sHelp = "";

                callaza_i_alParams.Add(callaza_a_sTemplateVZS);

                // The procedure name is "sp_" plus the add-on's namespace prefix and code plus a
                // fixed suffix. The template name is its only parameter.
                CALLAZA_ResultSP callaza_i_rsSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_vykazZiSt2003sk_1_Ptab" , callaza_i_alParams, false);

                if (!callaza_i_rsSP.CALLAZA_p_IsError)
                {
                    callaza_i_dtValuesPVZS = callaza_i_rsSP.CALLAZA_p_ResultTable;

                    // DataTable.Clone copies the columns but no rows, so the distinct table starts
                    // empty with the same schema.
                    callaza_i_dtDistinctPVZS = callaza_i_dtValuesPVZS.Clone();

                    callaza_i_dr = callaza_i_dtValuesPVZS.Select();

                    for (int i = 0; i < callaza_i_dr.Length; i++)
                    {
                        // Each row is compared only with the previous kept target. Example:
                        // targets A, A, B, A give distinct rows A, B, A. Because callaza_i_sHelp
                        // starts empty, a first row with an empty target would be skipped.
                        if (callaza_i_sHelp != callaza_i_dr[i].ItemArray[2].ToString())
                        {
                            callaza_i_dtDistinctPVZS.ImportRow(callaza_i_dr[i]);
                            callaza_i_sHelp = callaza_i_dr[i].ItemArray[2].ToString();
                        }
                    }

                    callaza_i_bValuesPVZS = true;
                }
                else
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_rsSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception callaza_e)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPVZS :: " + callaza_e.Message);
            }
            finally { }
        }

        /// <summary>
        /// Metóda na tlaè VZS z FDF
        /// </summary>
        private void CALLAZA_m_PrintVykazZSFDF()
        {
            try
            {
                // The status text stays up while CALLAZA_Vykazy generates the output, which blocks
                // the event thread for that time.
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy callaza_i_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

                // Generates the fdf type for this form, using the template name shown in
                // "CALLAZA_ESAB" and both directories.
                callaza_i_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, this.callaza_i_TemplateDir, this.callaza_i_OutputDir);
            }
            catch (Exception callaza_e)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintVykazZSFDF :: " + callaza_e.Message);
            }
            finally
            {
                // Clears the status bar whether generation succeeded or failed.
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Metóda na ulozenie VZS
        /// </summary>
        private void CALLAZA_m_SaveVykazZS()
        {
            try
            {
                // The work runs off the event thread so the SAP client is not blocked while the
                // XML is generated.
                Thread callaza_Thread = new Thread(new ThreadStart(this.CALLAZA_m_ThreadSaveVykazZS));
                // The apartment state has to be set before Start; .NET does not allow changing it
                // on a started thread.
                callaza_Thread.SetApartmentState(ApartmentState.STA);
                callaza_Thread.Start();
            }
            catch (Exception callaza_Error)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveVykazZS :: " + callaza_Error.Message);
            }
        }

        /// <summary>
        /// Metóda na ulozenie VZS v threade
        /// </summary>
        private void CALLAZA_m_ThreadSaveVykazZS()
        {
            try
            {
                // Set inside the worker thread, so the form can be closed only after this line has
                // run.
                callaza_i_bThread = true;

                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_SaveVykazZS_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy callaza_i_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

                // Generates the xml type for this form with the template from "CALLAZA_ESAB" and
                // the stored directories, plus extra arguments "", true and false.
                callaza_i_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, this.callaza_i_TemplateDir, this.callaza_i_OutputDir, "", true, false);

            }
            catch (Exception callaza_Error)
            {
                // Errors are shown here because nothing else catches exceptions on this thread,
                // and an unhandled exception on a worker thread ends the process.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveVykazZS :: " + callaza_Error.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Reset in finally so a failed save does not leave the form impossible to close.
                callaza_i_bThread = false;

                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Metóda na ulozenie XML zo ziskanych hodnot VV
        /// </summary>
        private void CALLAZA_m_SaveVykazZSVV()
        {
            try
            {
                Thread callaza_Thread = new Thread(new ThreadStart(this.CALLAZA_m_ThreadSaveVykazZSVV));
                callaza_Thread.SetApartmentState(ApartmentState.STA);
                callaza_Thread.Start();
            }
            catch (Exception callaza_Error)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveVykazZSVV :: " + callaza_Error.Message);
            }
        }

        /// <summary>
        /// Metóda na ulozenie XML zo ziskanych hodnot VV v threade
        /// </summary>
        private void CALLAZA_m_ThreadSaveVykazZSVV()
        {
            // The template name is the shown one with "_VV" appended; for example "T1" becomes
            // "T1_VV". It is read before the flag is set.
            string callaza_i_sTemplateVZSVV = base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";
            try
            {
                callaza_i_bThread = true;

                CALLAZA_Vykazy callaza_i_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

                // Same xml generation as the plain save but with the "_VV" template name, and no
                // status text is shown.
                callaza_i_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, callaza_i_sTemplateVZSVV, this.callaza_i_TemplateDir, this.callaza_i_OutputDir, "", true, false);
            }
            catch (Exception callaza_Error)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveVykazZSVV :: " + callaza_Error.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Only the thread flag is reset; this save writes no status text that would need
                // clearing.
                callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// Metóda na naèítanie VZS zo súboru
        /// </summary>
        private void CALLAZA_m_LoadVykazZS()
        {
            try
            {
                Thread callaza_Thread = new Thread(new ThreadStart(this.CALLAZA_m_ThreadLoadVykazZS));
                callaza_Thread.SetApartmentState(ApartmentState.STA);
                callaza_Thread.Start();
            }
            catch (Exception callaza_Error)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadVykazZS :: " + callaza_Error.Message);
            }
        }

        /// <summary>
        /// Metóda na naèítanie VZS zo súboru v threade
        /// </summary>
        private void CALLAZA_m_ThreadLoadVykazZS()
        {
            // Stays empty when no file is chosen or the directory is missing, and then nothing is
            // loaded.
            string callaza_i_sTemplateName = string.Empty;
            // This local hides the field of the same name, so the field keeps the add-on's reports
            // path.
            string callaza_i_OutputDir = string.Empty;

            try
            {
                callaza_i_bThread = true;

                // An empty output directory from the business object starts the dialog in the
                // add-on's reports directory. A set but non-existent directory shows a message
                // with "%par1%" replaced by the path, and no dialog opens.
                callaza_i_OutputDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                if (callaza_i_OutputDir.Equals(string.Empty))
                {
                    // The dialog receives a start path, a localized name with ".xml" appended, and
                    // the extension "xml".
                    callaza_i_sTemplateName = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_i_OutputDir))
                    {
                        callaza_i_sTemplateName = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_i_OutputDir + "\\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_i_OutputDir), 1, "", "", "");
                    }
                }

                if (!callaza_i_sTemplateName.Equals(String.Empty))
                {
                    // The template field is enabled and clicked so it can hold focus while values
                    // are loaded. The finally block moves focus to "CALLAZA_EICO" before disabling
                    // it again, because an item that has focus cannot be disabled.
                    base.CALLAZA_p_Items.Item("CALLAZA_FS1").CALLAZA_m_Click();

                    base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = true;
                    base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_m_Click();

                    // The warning stays in the status bar until the finally block clears it.
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadVykazZS_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    CALLAZA_Vykazy callaza_i_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

                    // Loads the chosen file into this form with the template name shown in
                    // "CALLAZA_ESAB".
                    callaza_i_clsVykazy.CALLAZA_m_LoadVykaz(this, base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_sTemplateName);
                }
            }
            catch (Exception callaza_Error)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadVykazZS :: " + callaza_Error.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // The nested try makes sure the thread flag is cleared even if moving focus,
                // disabling or updating the form throws.
                try
                {
                    base.CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();
                    // Locks the template name again once focus has moved to "CALLAZA_EICO".
                    base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = false;
                    base.CALLAZA_p_SboForm.Update();
                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
                finally
                {
                    callaza_i_bThread = false;
                }
            }
        }

        /// <summary>
        /// Metóda na naèítanie ulozenej VZS vo VV
        /// </summary>
        private void CALLAZA_m_LoadVykazZSVV()
        {
            // Loads the parent's CALLAZA_p_File value into the form with the "_VV" template. It
            // runs on the event thread during form load while the form is frozen.
            string callaza_i_sTemplateVZSVV = base.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";
            try
            {
                String callaza_i_sData = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File;

                // Selects the first folder before freezing, so the later writes go to a form
                // showing pane 1.
                base.CALLAZA_p_Items.Item("CALLAZA_FS1").CALLAZA_m_Click();

                base.CALLAZA_p_SboForm.Freeze(true);

                CALLAZA_Vykazy callaza_i_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

                callaza_i_clsVykazy.CALLAZA_m_LoadVykaz(this, callaza_i_sTemplateVZSVV, callaza_i_sData);
            }
            catch (Exception callaza_Error)
            {
                 // CALLAZA_m_LoadForm catches this and wraps it again, so the user sees
                 // "form.CALLAZA_m_LoadForm :: form.CALLAZA_m_LoadVykazZSVV :: message".
                 throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadVykazZSVV :: " + callaza_Error.Message);
            }
            finally
            {
                // Freeze(false) runs even if the failure came before Freeze(true). Focus then
                // moves to "CALLAZA_EICO" and the form is redrawn.
                this.CALLAZA_p_SboForm.Freeze(false);
                base.CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();
                base.CALLAZA_p_SboForm.Update();
            }
        }

        /// <summary>
        /// Metóda na prepoèítanie summašných riadkov VZS
        /// </summary>
        /// <param name="callaza_a_sItemUID"></param>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            // Recalculates sum fields breadth-first. The first round takes the edited UID, finds
            // every target whose components match it, and sets each target to the signed sum of
            // its components in the same column. Those targets become the inputs of the next
            // round, so sums of sums update. The loop stops in the first round that finds no
            // target.
            ArrayList callaza_i_sListIn = new ArrayList();
            ArrayList callaza_i_sListOut = new ArrayList();

            // The last character of the UID picks the value column (for example "1" in
            // "CALLAZA_E011"). It is appended to every component and target name below, so all
            // lookups stay in the column that was edited.
            string callaza_i_sIndex = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
            string callaza_i_sPolozkaP = "";
            string callaza_i_sPolozkaC = "";
            double callaza_i_dHodnota = 0;
            string callaza_i_sItemOUT = "";
            // Tracks whether the form is still frozen, so the finally block unfreezes only after
            // an early exit.
            bool callaza_i_bFreeze = false;

            try
            {
                // The formula table is loaded on first use if CALLAZA_m_LoadForm did not load it.
                if (!callaza_i_bValuesPVZS)
                {
                    this.CALLAZA_m_GetValuesPVZS(this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
                }

                // With no formula table or an empty one, nothing is recalculated and the form is
                // not frozen.
                if (callaza_i_dtValuesPVZS != null)
                {
                    if (callaza_i_dtValuesPVZS.Rows.Count > 0)
                    {
                        this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                        // The form is frozen while many fields are rewritten. If an exception
                        // escapes the loop, the finally block releases the freeze.
                        base.CALLAZA_p_SboForm.Freeze(true);
                        callaza_i_bFreeze = true;

                        callaza_i_sListIn.Add(callaza_a_sItemUID);

                        // Each pass handles one level of targets; an edit with no matching
                        // component ends after the first pass.
                        while (callaza_i_sListIn.Count > 0)
                        {
                            callaza_i_sListOut.Clear();

                            foreach (object callaza_i_Item in callaza_i_sListIn)
                            {
                                // Reset for each input so the first target row found for that
                                // input is always computed.
                                callaza_i_sItemOUT = "";

                                foreach (DataRow callaza_i_Row in callaza_i_dtValuesPVZS.Rows)
                                {
                                    // The match is a substring test: a row counts when its
                                    // component name (column 4) occurs anywhere inside the edited
                                    // item UID. For example, component "CALLAZA_E01" matches the
                                    // UID "CALLAZA_E011", because the UID is the component name
                                    // plus the one-character column index.
                                    if (callaza_i_Item.ToString().IndexOf(callaza_i_Row.ItemArray[4].ToString()) > -1)
                                    {
                                        // Consecutive rows of the same target are skipped, so each
                                        // run of rows for a target is computed once per input.
                                        if (callaza_i_Row.ItemArray[2].ToString() != callaza_i_sItemOUT)
                                        {
                                            callaza_i_sItemOUT = callaza_i_Row.ItemArray[2].ToString();

                                            // The target UID gets the edited column's index; for
                                            // example target "CALLAZA_E05" with index "1" becomes
                                            // "CALLAZA_E051".
                                            callaza_i_sPolozkaP = callaza_i_Row.ItemArray[2].ToString() + callaza_i_sIndex;
                                            // The name is queued without the index. In the next
                                            // round, "CALLAZA_E05" still contains component
                                            // "CALLAZA_E05", so the substring match works for both
                                            // forms.
                                            callaza_i_sListOut.Add(callaza_i_Row.ItemArray[2].ToString());
                                            callaza_i_dHodnota = 0;

                                            // All rows of the target are summed, wherever they are
                                            // in the table, not just the adjacent run.
                                            foreach (DataRow callaza_i_Row2 in callaza_i_dtValuesPVZS.Rows)
                                            {
                                                if (callaza_i_Row2.ItemArray[2].ToString() == callaza_i_Row.ItemArray[2].ToString())
                                                {
                                                    callaza_i_sPolozkaC = callaza_i_Row2.ItemArray[4].ToString() + callaza_i_sIndex;

                                                    // Only "+" and "-" contribute; any other sign leaves
                                                    // the sum unchanged.
                                                    switch (callaza_i_Row2.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            // Example: target T with rows + A, + B and - C, in
                                                            // column 1 with A1 = 100, B1 = 50 and C1 = 30, gives
                                                            // T1 = 100 + 50 - 30 = 120.
                                                            callaza_i_dHodnota = callaza_i_dHodnota + base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(callaza_i_sPolozkaC).CALLAZA_p_ValueConverted);
                                                            break;
                                                        case "-":
                                                            callaza_i_dHodnota = callaza_i_dHodnota - base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items.Item(callaza_i_sPolozkaC).CALLAZA_p_ValueConverted);
                                                            break;
                                                    }
                                                }
                                            }

                                            // The sum is written as the double's default string
                                            // through the converted-value property, overwriting
                                            // any hand-entered value.
                                            base.CALLAZA_p_Items.Item(callaza_i_sPolozkaP).CALLAZA_p_ValueConverted = callaza_i_dHodnota.ToString();
                                            callaza_i_dHodnota = 0;
                                        }
                                    }
                                }
                            }

                            callaza_i_sListIn.Clear();
                            // The queue is cloned because callaza_i_sListOut is cleared at the
                            // start of the next round, which would otherwise empty the new input
                            // list too.
                            callaza_i_sListIn = (ArrayList)callaza_i_sListOut.Clone();
                        }

                        base.CALLAZA_p_SboForm.Freeze(false);
                        // Cleared right after unfreezing so the finally block does not unfreeze a
                        // second time.
                        callaza_i_bFreeze = false;
                        base.CALLAZA_p_SboForm.Update();

                        this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                    }
                }
            }
            catch (Exception callaza_e)
            {
                // Only the message is kept, prefixed with the form and method name. The edit event
                // handler then receives the exception.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + callaza_e.Message);
            }
            finally
            {
                if (callaza_i_bFreeze)
                {
                    // Releases the freeze only when an exception left the loop with the form still
                    // frozen.
                    base.CALLAZA_p_SboForm.Freeze(false);
                }
            }
        }
        #endregion
    }
}
