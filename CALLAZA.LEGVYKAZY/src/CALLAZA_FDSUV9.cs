/*
 * Shows a statutory balance sheet filled from a CALLAZA_FDPSUV parent form and keeps its computed
 * cells consistent while the user edits. On load, the parent's first result row is copied into
 * same-named items. Edit boxes are then enabled, and columns shown or resized, according to the
 * parent's update and currency flags, and buttons are locked for the SystemovaMena or no-rounding
 * cases. A changed edit box runs CALLAZA_m_PrepocetHodnot, which reads rule rows from a stored
 * procedure (cached in callaza_i_dtValuesPSU and derived tables) and writes sums pass by pass into
 * dependent rows. Print, save and load hand this form to CALLAZA_Vykazy; save and load run on STA
 * worker threads and set callaza_i_bThread, which blocks closing until they finish.
 */
using System;
using System.Linq;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using SAPbouiCOM;
using System.Threading;
using System.Data;
using CALLAZA.Base.StoredProcs;
using System.Collections;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Form for the statutory balance sheet that opens from a CALLAZA_FDPSUV parent. It takes its
    /// computed values, layout flags and currency settings from that parent, recalculates dependent
    /// rows when an edit box changes, and prints, saves or loads the report through CALLAZA_Vykazy.
    /// </summary>
    public class CALLAZA_FDSUV9 : CALLAZA_Form
    {
        #region Attributes

        /// <summary>
        /// Kept from the constructor and returned by CALLAZA_p_AddOn. It supplies the SBO
        /// application, the add-on code used for every message lookup, the template and report
        /// paths, and CALLAZA_p_Bussiness.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Set only after CALLAZA_m_GetValuesPSU has filled all the rule tables. While it is false,
        /// the next form load or edit calls the procedure again.
        /// </summary>
        private bool callaza_i_bValuesPSU;
        /// <summary>
        /// Copy of the parent's rounding flag, taken in CALLAZA_m_LoadForm. When it is false,
        /// printing asks for confirmation first. It stays false if the parent is not
        /// CALLAZA_FDPSUV, so printing would then always ask.
        /// </summary>
        private bool callaza_i_bZaokruhlovanie;
        /// <summary>
        /// Full rule set from the stored procedure, read by position: column 2 is the target row ID
        /// (compared with ItemOUT), column 3 the sign '+' or '-', columns 4 and 5 the sources also
        /// selected as ItemINAkt1 and ItemINAkt2, and column 6 the source selected as ItemINPas5.
        /// </summary>
        private DataTable callaza_i_dtValuesPSU;
        /// <summary>
        /// Holds rule rows thinned by column 2. It is used only to test whether a 12-character row
        /// ID is a computed target, so only whether a match exists matters, not how many matches
        /// there are.
        /// </summary>
        private DataTable callaza_i_dtDistinctPSU;
        /// <summary>
        /// Rules with a non-empty ItemINAkt1. They are summed for suffix 1 targets, for the 3/7
        /// change column after a 1 or 2 edit, and for edits in columns 3, 4, 7 or 8.
        /// </summary>
        private DataTable callaza_i_dtValuesAkt1;
        /// <summary>
        /// Rules with a non-empty ItemINAkt2. They are read only when the edited item ends in 2.
        /// </summary>
        private DataTable callaza_i_dtValuesAkt2;
        /// <summary>
        /// Rules with a non-empty ItemINPas5. Every sum this form writes into suffixes 5, 6, 9 or a
        /// is built from these rows.
        /// </summary>
        private DataTable callaza_i_dtValuesPas5;
        /// <summary>
        /// Shared holder for the last localised message. The load, print and file-dialog paths all
        /// reuse it, so its content is only meaningful right after it is set.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// True while a save or load worker thread runs. The thread methods set and clear it, and
        /// the close handler reads it.
        /// </summary>
        private bool callaza_i_bThread;
        /// <summary>
        /// The parent form when it is CALLAZA_FDPSUV. It is the source of the template name, the
        /// result row, the layout flags and the VV file path.
        /// </summary>
        private CALLAZA_FDPSUV callaza_i_clsFDPSUV;
        /// <summary>
        /// Captured from the add-on in CALLAZA_m_LoadForm and passed to every CALLAZA_Vykazy
        /// generate call. It stays an empty string until the form load has run.
        /// </summary>
        private string callaza_i_TemplateDir = "";
        /// <summary>
        /// The report output directory, passed alongside the template directory. The load path does
        /// not use it and asks CALLAZA_m_GetOutputDir instead.
        /// </summary>
        private string callaza_i_OutputDir = "";

        #endregion

        #region Constructor

        /// <summary>
        /// The parent object must be set before CALLAZA_m_SettingParentForms runs, because nearly
        /// every later step reads the parent form through CALLAZA_p_ParentFormFDPSUV.
        /// </summary>
        public CALLAZA_FDSUV9(CALLAZA_AddOn callaza_a_clsAddOn,
                    string callaza_a_sFormName,
                    object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {

            // The add-on is kept in this class's own field, and CALLAZA_p_AddOn and
            // CALLAZA_p_Bussiness read it from there.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            CALLAZA_m_SettingParentForms();
        }

        #endregion

        

        #region Methods - Private

        /// <summary>
        /// <para>Názov:</para>
        /// <para>CALLAZA_m_SettingParentForms</para>
        ///  
        /// <para>Popis:</para>
        /// <para>Metóda sa volá v konštruktore danej triedy - nastaví parent formu</para>
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {

            // The parent is matched by its full type name, so only a CALLAZA_FDPSUV parent is
            // stored. With any other parent, or none, CALLAZA_p_ParentFormFDPSUV stays null and
            // CALLAZA_m_LoadForm skips all of its setup.
            if (this.CALLAZA_p_ParentObject != null)
            {

                // FullName is the namespace-qualified runtime type. A subclass of CALLAZA_FDPSUV
                // has a different name, so it is not matched here.
                string callaza_l_sFullName = this.CALLAZA_p_ParentObject.GetType().FullName;

                switch (callaza_l_sFullName)
                {

                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPSUV":

                        // After the name check, the parent is kept in a typed field so that later
                        // code can read its properties directly.
                        callaza_i_clsFDPSUV = (CALLAZA_FDPSUV)this.CALLAZA_p_ParentObject;

                        break;

                }

            }

        }

        #endregion

        #region Properties - Public

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Reads through the add-on on every call, so it follows whatever business object the
        /// add-on holds at that moment.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// Null unless the form was opened from CALLAZA_FDPSUV. Callers that recalculate or load
        /// the report read through this property without a null check.
        /// </summary>
        public CALLAZA_FDPSUV CALLAZA_p_ParentFormFDPSUV
        {
            get
            {

                return callaza_i_clsFDPSUV;

            }
        }

        #endregion

        #region Events

        protected override void CALLAZA_m_FormLoadEvent()
        {

            // CALLAZA_m_LoadForm rethrows its errors with the method name prefixed, so a failure
            // here stops before base.CALLAZA_m_FormLoadEvent is reached.
            CALLAZA_m_LoadForm(); //Načítanie informácií pre formulár

            base.CALLAZA_m_FormLoadEvent();

        }

        /// <summary>
        /// Each tab button switches the form to its own pane. The numbering is shifted after
        /// CALLAZA_FSUV5: the two "6" tabs take panes 6 and 7, so CALLAZA_FSUV7 and CALLAZA_FSUV8
        /// use panes 8 and 9.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // BubbleEvent is assigned only by the base call in finally, so that call has to stay
            // on every path. A failing pane switch only shows a message.
            try
            {
                // Any other pressed item leaves the pane as it is.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FSUV1":
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FSUV2":
                        this.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FSUV3":
                        this.CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                    case "CALLAZA_FSUV4":
                        this.CALLAZA_p_SboForm.PaneLevel = 4;
                        break;
                    case "CALLAZA_FSUV5":
                        this.CALLAZA_p_SboForm.PaneLevel = 5;
                        break;
                    case "CALLAZA_FSUV61":
                        this.CALLAZA_p_SboForm.PaneLevel = 6;
                        break;
                    case "CALLAZA_FSUV62":
                        this.CALLAZA_p_SboForm.PaneLevel = 7;
                        break;
                    case "CALLAZA_FSUV7":
                        this.CALLAZA_p_SboForm.PaneLevel = 8;
                        break;
                    case "CALLAZA_FSUV8":
                        this.CALLAZA_p_SboForm.PaneLevel = 9;
                        break;

                }
            }
            catch (Exception ex)
            {

                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");

            }
            finally
            {

                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);

            }

        }

        /// <summary>
        /// Printing runs on the UI thread and waits for CALLAZA_Vykazy to finish. Save, load and VV
        /// save start worker threads and return at once.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {

            switch (pVal.ItemUID)
            {

                case "CALLAZA_BPRNT":

                    //Vytlačenie súvahy do FDF súboru
                    int callaza_l_Answer = 1;


                    // The answer starts at 1, so with rounding the print goes ahead without a
                    // prompt. Without rounding, a two-button box is shown. MessageBox returns the
                    // 1-based index of the chosen button, so 1 means the first button (MessageYes)
                    // and 2 skips printing.
                    if (!callaza_i_bZaokruhlovanie)
                    {

                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");

                        callaza_l_Answer = this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");


                    }

                    if (callaza_l_Answer == 1)
                    {

                        // Printing errors are rethrown from CALLAZA_m_PrintSuvahaFDF and leave
                        // this handler before the base call below.
                        this.CALLAZA_m_PrintSuvahaFDF();

                    }

                    break;

                // For a CALLAZA_FDPSUV parent, this button, CALLAZA_BNS and CALLAZA_BUPO are
                // disabled in CALLAZA_m_LoadForm when the parent uses SystemovaMena or rounding is
                // off. These branches therefore run only in the other cases.
                case "CALLAZA_BUS":

                    //Uloženie súvahy do tabuľky @CALLAZA_LEG_VYKAZY_XML
                    this.CALLAZA_m_SaveSuvaha();

                    break;

                case "CALLAZA_BNS":

                    //Predvyplnenie súvahy z @CALLAZA_LEG_VYKAZY_XML
                    this.CALLAZA_m_LoadSuvaha();

                    break;

                // Starts the VV save. Unlike the normal save, its worker thread shows no status
                // bar text while it runs.
                case "CALLAZA_BUPO":

                    this.CALLAZA_m_SaveSuvahaVV();

                    break;


            }

            // The base call runs after the switch, so it is reached even when a worker thread has
            // just been started.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);

        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {

            // Only edit boxes whose UID contains CALLAZA_E0 or CALLAZA_E1 start a recalculation,
            // and only when the value really changed. Without the ItemChanged check, every leave
            // of a field would redo the whole dependency chain.
            if (pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1 || pVal.ItemUID.IndexOf("CALLAZA_E1", 0) > -1)
            {

                if (pVal.ItemChanged)
                {

                    // Recalculation errors are rethrown, so the base validate handler below is not
                    // reached when one occurs.
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);

                }

            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);

        }

        /// <summary>
        /// An error while checking the busy flag is swallowed and leaves BubbleEvent true, so the
        /// form may then close.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {

            BubbleEvent = true;

            try
            {

                if (callaza_i_bThread)
                {

                    //Prebieha načítavanie stavu zo systému, nedovoliť zatvoriť okno
                    BubbleEvent = false;

                }

            }
            catch { }

            if (BubbleEvent)
            {

                // The base handler is called only when closing is allowed, and it assigns
                // BubbleEvent again.
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);

            }

        }

        #endregion

        #region Methods - Private

        /// <summary>
        /// Nastaví atribúty formulára
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {

            try
            {


                // Called with all six flags false before any parent check, so it also runs when
                // there is no CALLAZA_FDPSUV parent.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // The paths are read once here. A later change in the add-on's paths does not
                // reach this form's print and save calls.
                this.callaza_i_TemplateDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                this.callaza_i_OutputDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;


                // Without a CALLAZA_FDPSUV parent, the form keeps its designed values and layout,
                // and the pane level is not set either.
                if (this.CALLAZA_p_ParentFormFDPSUV != null)
                {


                    //P名aňovanie PSÚ do formulára
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha;

                    this.callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie;


                    // Without rounding, a notice is written into CALLAZA_EOM2, and both that field
                    // and CALLAZA_EUL are locked.
                    if (!this.callaza_i_bZaokruhlovanie)
                    {

                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_01");

                        CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value = callaza_i_sErrMsg;
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_EUL", false);


                    }

                    // The localised prefix is fetched once and joined with the caption of the
                    // parent's option button for the chosen period type. For example, type 2 uses
                    // the caption of CALLAZA_ODOK.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_02");

                    // Only values 1, 2 and 3 produce a period caption. Any other value leaves
                    // CALLAZA_EODD unchanged.
                    switch (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_iTypOdDo)
                    {

                        case 1:
                            CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_p_SboOptionButton.Caption;
                            break;

                        case 2:
                            CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_ODOK"].CALLAZA_p_SboOptionButton.Caption;
                            break;

                        case 3:
                            CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_ODPH"].CALLAZA_p_SboOptionButton.Caption;
                            break;

                    }

                    // Rounding is tested again, this time on the parent, to set the label. Without
                    // rounding, three items change in total: CALLAZA_EOM2, CALLAZA_EUL and
                    // CALLAZA_LZAO.
                    if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                    {

                        CALLAZA_p_Items["CALLAZA_LZAO"].CALLAZA_p_SboStaticText.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_04");

                    }


                    //Načítavanie hodnôt súvahy zo standardu FDPSUV
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha != null && CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows.Count > 0)
                    {

                        // The computation rules are loaded here only when updates are allowed,
                        // because the enabling logic below needs callaza_i_dtDistinctPSU. When
                        // updates are not allowed, CALLAZA_m_PrepocetHodnot loads them later on
                        // the first edit.
                        if (!callaza_i_bValuesPSU && CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                        {

                            this.CALLAZA_m_GetValuesPSU(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);

                        }

                        // Only the first result row is used, and any further rows in the parent's
                        // table are ignored. Columns are matched to items by exact name, so a
                        // column without a same-named item is skipped.
                        DataRow callaza_l_drRow = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows[0];

                        foreach (DataColumn callaza_l_dcCol in callaza_l_drRow.Table.Columns)
                        {

                            if (CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_dcCol.ColumnName))
                            {

                                // The value comes from the cell's ToString(), so a DBNull cell
                                // arrives as an empty string.
                                CALLAZA_p_Items[callaza_l_dcCol.ColumnName].CALLAZA_p_ValueConverted = callaza_l_drRow[callaza_l_dcCol.ColumnName].ToString();

                                // Only E0/E1 items get the enabling and currency layout below;
                                // other matched columns are only filled. The enabling test reads
                                // position 12 of the name, and the layout test reads its last
                                // character.
                                if (callaza_l_dcCol.ColumnName.IndexOf("CALLAZA_E0", 0) > -1 || callaza_l_dcCol.ColumnName.IndexOf("CALLAZA_E1", 0) > -1)
                                {

                                    //Zakázanie prepisovania nenahrávaných hodnôt

                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                                    {


                                        // With AktualizaciaSumacnyRiadkov set to Y, every E0/E1
                                        // item is enabled, including computed totals and change
                                        // columns. With any other value, only items that no rule
                                        // computes are enabled.
                                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                        {

                                            CALLAZA_p_Items[callaza_l_dcCol.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;

                                        }
                                        else
                                        {

                                            // If the rule tables failed to load,
                                            // callaza_i_dtDistinctPSU is null and no item is
                                            // enabled in this branch.
                                            if (callaza_i_dtDistinctPSU != null && callaza_i_dtDistinctPSU.Rows.Count > 0)
                                            {

                                                // The first 12 characters of a UID identify the
                                                // balance sheet row, and this rule is used the same
                                                // way in the recalculation. Changing the UID layout
                                                // breaks both places.
                                                if (callaza_i_dtDistinctPSU.Select("ItemOUT ='" + callaza_l_dcCol.ColumnName.Substring(0, 12) + "'").Length == 0
                                                    && callaza_l_dcCol.ColumnName.Substring(12, 1) != "3" && callaza_l_dcCol.ColumnName.Substring(12, 1) != "7")
                                                {

                                                    // The column must also not be 3 or 7, because
                                                    // CALLAZA_m_PrepocetHodnot fills those from columns
                                                    // 1 and 2. Items that fail either test keep the
                                                    // enabled state from the form design.
                                                    CALLAZA_p_Items[callaza_l_dcCol.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;

                                                }

                                            }


                                        }

                                    }

                                    

                                    // Suffixes 3 to 6 form the FiremnaMena group and 7 to a form
                                    // the SystemovaMena group, the same grouping the recalculation
                                    // uses when it picks 3/5 or 7/9. When only one group is in
                                    // use, its columns are widened to 170 for the 3/4 and 7/8
                                    // pairs and to 251 for 5/6 and 9/a.
                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena) //Ak používateľ pracuje aj s DFC menou nastavím pre tieto 2 fieldy na formulári
                                    {

                                        switch (callaza_l_dcCol.ColumnName.Substring(callaza_l_dcCol.ColumnName.Length - 1, 1))
                                        {

                                            case "3":
                                            case "4":

                                                CALLAZA_p_Items[callaza_l_dcCol.ColumnName].CALLAZA_p_SboItem.Visible = true;

                                                //Ak používateľ nepracuje aj so systémovou menou nastaví mu to pre tieto 2 fieldy na formulári
                                                if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                                {

                                                    CALLAZA_p_Items[callaza_l_dcCol.ColumnName].CALLAZA_p_SboItem.Width = 170;

                                                }

                                                break;

                                            case "5":
                                            case "6":

                                                CALLAZA_p_Items[callaza_l_dcCol.ColumnName].CALLAZA_p_SboItem.Visible = true;

                                                if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                                {

                                                    CALLAZA_p_Items[callaza_l_dcCol.ColumnName].CALLAZA_p_SboItem.Width = 251;

                                                }

                                                break;


                                        }

                                    }

                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                    {

                                        switch (callaza_l_dcCol.ColumnName.Substring(callaza_l_dcCol.ColumnName.Length - 1, 1))
                                        {

                                            case "7":
                                            case "8":

                                                CALLAZA_p_Items[callaza_l_dcCol.ColumnName].CALLAZA_p_SboItem.Visible = true;

                                                if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    // Only the SystemovaMena group moves when it is the
                                                    // sole group: left by 86 for 7 and 8, and by 126 for
                                                    // 9 and a. The FiremnaMena columns are widened but
                                                    // keep their Left.
                                                    CALLAZA_p_Items[callaza_l_dcCol.ColumnName].CALLAZA_p_SboItem.Left = CALLAZA_p_Items[callaza_l_dcCol.ColumnName].CALLAZA_p_SboItem.Left - 86;
                                                    CALLAZA_p_Items[callaza_l_dcCol.ColumnName].CALLAZA_p_SboItem.Width = 170;
                                                }

                                                break;
                                            case "9":
                                            case "a":

                                                CALLAZA_p_Items[callaza_l_dcCol.ColumnName].CALLAZA_p_SboItem.Visible = true;

                                                if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {

                                                    CALLAZA_p_Items[callaza_l_dcCol.ColumnName].CALLAZA_p_SboItem.Left = CALLAZA_p_Items[callaza_l_dcCol.ColumnName].CALLAZA_p_SboItem.Left - 126;
                                                    CALLAZA_p_Items[callaza_l_dcCol.ColumnName].CALLAZA_p_SboItem.Width = 251;

                                                }

                                                break;

                                        }

                                    }

                                }

                            }

                        }

                    }

                    //Ak používateľ pracuje so systémovou menou alebo bez zaokrúhľovania, zakážem tlačidlá uloženia a načítania
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena || !CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                    {

                        // These three buttons are the only ones that start worker threads. Once
                        // they are disabled here, no save or load thread can be started from this
                        // form.
                        CALLAZA_p_Items["CALLAZA_BUPO"].CALLAZA_p_SboItem.Enabled = false;
                        CALLAZA_p_Items["CALLAZA_BUS"].CALLAZA_p_SboItem.Enabled = false;
                        CALLAZA_p_Items["CALLAZA_BNS"].CALLAZA_p_SboItem.Enabled = false;

                    }

                    //Ak používateľ pracuje so systémovou menou zakážem mu tlačidlo na tlač výkazu na FDF
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                    {

                        // Printing stays available without rounding, where it asks first, but not
                        // with SystemovaMena.
                        CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;

                    }

                    //Ak používateľ pracuje 2 menami zobrazím mu 2 polia z DFC meny. Ak pracuje iba s jednou nastavím na Hide polia firemnej meny
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena && CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                    {


                        // The EM items follow the value-column grouping: x1 items belong to
                        // FiremnaMena and x2 items to SystemovaMena. When both are in use, all
                        // eight are shown at their designed position and size.
                        CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;

                    }

                    else
                    {
                        // When neither flag is set, none of the eight EM items is made visible.
                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                        {


                            CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;

                            // With only SystemovaMena, the x2 items get the same shifts and widths
                            // as the value columns: left 86 and width 170 for EM32 and EM42, left
                            // 126 and width 251 for EM52 and EM62.
                            CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Left = CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Left - 86;
                            CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Width = 170;

                            CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Left = CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Left - 86;
                            CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Width = 170;


                            CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Left = CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Left - 126;
                            CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Width = 251;

                            CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Left = CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Left - 126;
                            CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Width = 251;

                        }

                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                        {


                            CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Visible = true;

                            // With only FiremnaMena, the x1 items are widened without moving,
                            // matching the 3 to 6 value columns.
                            CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Width = 170;
                            CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Width = 170;
                            CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Width = 251;
                            CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Width = 251;

                        }

                    }

                    //Ak je povolená VV if podmienka nastane
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_UdajePO == "3" && !CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File.Equals(string.Empty))
                    {

                        // The VV load runs after the result row and the layout are in place. Its
                        // errors propagate out of this method through the catch below.
                        this.CALLAZA_m_LoadSuvahaVV();

                    }

                    // Set last, so the form opens on pane 1 whatever the steps above selected.
                    this.CALLAZA_p_SboForm.PaneLevel = 1;


                }



            }
            catch (Exception ex)
            {

                // Only the inner message is kept, prefixed with the form and method name, and the
                // inner stack trace is not carried into the new exception.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);

            }

        }



        /// <summary>
        /// Načítanie hodnôt PSÚ
        /// </summary>
        /// <param name="callaza_a_sTemplateSuvaha">Šablóna súvahy</param>
        private void CALLAZA_m_GetValuesPSU(string callaza_a_sTemplateSuvaha)
        {

            try
            {

                ArrayList callaza_l_alParameters = new ArrayList();
                DataRow[] callaza_l_drRows;
                string callaza_l_sItemOUTCol = "";

                callaza_l_alParameters.Add(callaza_a_sTemplateSuvaha);
                // The procedure name is built from the add-on's namespace prefix and code, and the
                // template name is the only parameter.
                CALLAZA_ResultSP callaza_l_clsResult = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_Suvaha2003sk_1_Ptab", callaza_l_alParameters, false);

                // On a procedure error only a message is shown. callaza_i_bValuesPSU stays false,
                // so the next edit tries the load again.
                if (!callaza_l_clsResult.CALLAZA_p_IsError)
                {

                    // Replaced on each successful call. The derived tables below start as Clone
                    // copies, which take the schema but no rows.
                    callaza_i_dtValuesPSU = callaza_l_clsResult.CALLAZA_p_ResultTable;

                    callaza_i_dtDistinctPSU = callaza_i_dtValuesPSU.Clone();
                    callaza_l_drRows = callaza_i_dtValuesPSU.Select();

                    for (int i = 0; i < callaza_l_drRows.Length; i++) //Vytvorim si distinct tabuľku z callaza_i_dtValuesPSU pre zakázanie CALLAZA_m_Enable editboxov v LoadForm
                    {

                        // A row is imported only when column 2 differs from the row just before
                        // it, so the result is distinct only for rows that arrive grouped; for
                        // example, A, A, B, A gives A, B, A. The table is only tested with
                        // Select(...).Length == 0, so repeats do not change any outcome.
                        if (callaza_l_sItemOUTCol != callaza_l_drRows[i].ItemArray[2].ToString())
                        {

                            callaza_i_dtDistinctPSU.ImportRow(callaza_l_drRows[i]);
                            callaza_l_sItemOUTCol = callaza_l_drRows[i].ItemArray[2].ToString();

                        }

                    }

                    callaza_i_dtValuesAkt1 = callaza_i_dtValuesPSU.Clone();
                    // ImportRow copies each selected row with its values into the clone and leaves
                    // callaza_i_dtValuesPSU unchanged.
                    callaza_l_drRows = callaza_i_dtValuesPSU.Select("ItemINAkt1 <> ''");

                    for (int i = 0; i < callaza_l_drRows.Length; i++)
                    {

                        callaza_i_dtValuesAkt1.ImportRow(callaza_l_drRows[i]);

                    }

                    callaza_i_dtValuesAkt2 = callaza_i_dtValuesPSU.Clone();
                    callaza_l_drRows = callaza_i_dtValuesPSU.Select("ItemINAkt2 <> ''");

                    for (int i = 0; i < callaza_l_drRows.Length; i++)
                    {

                        callaza_i_dtValuesAkt2.ImportRow(callaza_l_drRows[i]);

                    }

                    callaza_i_dtValuesPas5 = callaza_i_dtValuesPSU.Clone();
                    callaza_l_drRows = callaza_i_dtValuesPSU.Select("ItemINPas5 <> ''");

                    for (int i = 0; i < callaza_l_drRows.Length; i++)
                    {

                        callaza_i_dtValuesPas5.ImportRow(callaza_l_drRows[i]);

                    }



                    // Set last, so an exception in any filter step leaves the flag false and a
                    // later call rebuilds everything.
                    callaza_i_bValuesPSU = true;

                }
                else
                {

                    // A procedure error is only reported. The tables keep whatever an earlier
                    // successful call left, or stay null.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsResult.CALLAZA_p_ErrorDescription, 1, "", "", "");

                }

            }
            catch (Exception ex)
            {

                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPSU :: " + ex.Message);

            }

        }

        /// <summary>
        /// Unlike save and load, printing runs on the UI thread, so the form is busy until
        /// CALLAZA_m_GenerujVykaz returns. The status text is cleared in finally whether printing
        /// succeeds or not.
        /// </summary>
        private void CALLAZA_m_PrintSuvahaFDF()
        {

            try
            {

                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

                // The template name shown in CALLAZA_ESAB selects the report, and this form
                // instance is passed in together with both directories.
                callaza_l_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this,CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value,this.callaza_i_TemplateDir,this.callaza_i_OutputDir);

            }
            catch (Exception ex)
            {

                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintSuvahaFDF :: " + ex.Message);

            }
            finally
            {

                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);

            }

        }

        private void CALLAZA_m_SaveSuvaha()
        {

            try
            {

                // Saving runs on its own STA thread, which COM UI calls and file dialogs require.
                // The button handler returns at once, and callaza_i_bThread keeps the form from
                // being closed meanwhile.
                Thread callaza_l_thrThread = new Thread(new ThreadStart(CALLAZA_m_ThreadSaveSuvaha));

                callaza_l_thrThread.SetApartmentState(ApartmentState.STA);
                // The thread is neither joined nor kept. Its method handles its own errors,
                // because it has no caller to rethrow to.
                callaza_l_thrThread.Start();

            }
            catch (Exception ex)
            {

                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveSuvaha :: " + ex.Message);

            }

        }

        /// <summary>
        /// Uloženie súvahy
        /// </summary>
        private void CALLAZA_m_ThreadSaveSuvaha()
        {


            try
            {

                // Set first inside the thread. The finally block clears it on every path so the
                // form can be closed again.
                callaza_i_bThread = true;

                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_SaveSuvaha_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

                // Same call as printing, but with the xml report type and three extra arguments:
                // an empty string, true and false.
                callaza_l_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml,this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value,this.callaza_i_TemplateDir,this.callaza_i_OutputDir, "", true, false);




            }
            catch (Exception ex)
            {

                // Errors are shown in a message box instead of being rethrown, because an
                // exception escaping a thread started this way would end the process.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveSuvaha :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");

            }
            finally
            {

                callaza_i_bThread = false;

                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);

            }

        }

        private void CALLAZA_m_SaveSuvahaVV()
        {

            try
            {

                // Same thread pattern as CALLAZA_m_SaveSuvaha, with CALLAZA_m_ThreadSaveSuvahaVV
                // as the body.
                Thread callaza_l_thrThread = new Thread(new ThreadStart(CALLAZA_m_ThreadSaveSuvahaVV));

                callaza_l_thrThread.SetApartmentState(ApartmentState.STA);
                callaza_l_thrThread.Start();

            }
            catch (Exception ex)
            {

                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveSuvahaVV :: " + ex.Message);

            }

        }

        /// <summary>
        /// Uloženie súvahy
        /// </summary>
        private void CALLAZA_m_ThreadSaveSuvahaVV()
        {


            // The VV variant is stored under the template name with "_VV" added, and
            // CALLAZA_m_LoadSuvahaVV reads it back under the same suffixed name.
            string callaza_l_sTemplateSuvaha = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";

            try
            {

                callaza_i_bThread = true;

                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

                // Uses the suffixed name instead of the CALLAZA_ESAB value; otherwise the
                // arguments match the normal save.
                callaza_l_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, callaza_l_sTemplateSuvaha, this.callaza_i_TemplateDir, this.callaza_i_OutputDir,"" , true, false);

            }
            catch (Exception ex)
            {

                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveSuvahaVV :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");

            }
            finally
            {

                // This save sets no status bar text, so finally only clears the busy flag.
                callaza_i_bThread = false;

            }

        }

        private void CALLAZA_m_LoadSuvaha()
        {

            try
            {

                // Same STA thread pattern as the two saves, with the load worker as the body.
                Thread callaza_l_thrThread = new Thread(new ThreadStart(this.CALLAZA_m_ThreadLoadSuvaha));

                callaza_l_thrThread.SetApartmentState(ApartmentState.STA);
                callaza_l_thrThread.Start();

            }
            catch (Exception ex)
            {

                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvaha :: " + ex.Message);

            }

        }

        /// <summary>
        /// Načítanie súvahy
        /// </summary>
        private void CALLAZA_m_ThreadLoadSuvaha()
        {

            string callaza_l_sDir = string.Empty;
            string callaza_l_sFileName = string.Empty;

            try
            {

                callaza_i_bThread = true;

                callaza_l_sDir = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                //Ak nie je nastavený výstupný adresár, zobrazím FileDialog s adresárom reportov. Ak adresár neexistuje, zobrazím chybovú správu.
                if (callaza_l_sDir.Equals(string.Empty))
                {

                    callaza_l_sFileName = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");

                }
                else if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sDir))
                {

                    // A backslash is appended to the configured directory before it is passed to
                    // the dialog. The reports-directory path above is passed as is.
                    callaza_l_sFileName = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sDir + @"\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");

                }
                else
                {

                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                    // %par1% in the localised text is replaced by the missing directory. The file
                    // name stays empty, so nothing is loaded and only the finally block runs.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sDir), 1, "", "", "");

                }

                if (!callaza_l_sFileName.Equals(string.Empty))
                {

                    // The first pane is shown and CALLAZA_ESAB is enabled and focused so that the
                    // loader can write into it. The finally block moves focus to CALLAZA_EICO
                    // before disabling CALLAZA_ESAB again, because a focused item cannot be
                    // disabled.
                    CALLAZA_p_Items["CALLAZA_FSUV1"].CALLAZA_m_Click();

                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_m_Click();

                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadSuvaha_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

                    // The file is read against the template name now in CALLAZA_ESAB. Errors go to
                    // the catch below as a message, because this runs on the worker thread.
                    callaza_l_clsVykazy.CALLAZA_m_LoadVykaz(this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_l_sFileName);

                }



            }
            catch (Exception ex)
            {

                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadSuvaha :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");

            }
            finally
            {

                // These steps run even when no file was chosen, so CALLAZA_ESAB always ends
                // disabled with focus on CALLAZA_EICO, whatever its state was before.
                callaza_i_bThread = false;
                CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
                CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;

                // Asks SAP to refresh the form so that values written from this thread are shown.
                this.CALLAZA_p_SboForm.Update();

                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);


            }

        }

        /// <summary>
        /// Loads the VV variant from the parent's file while the form is frozen. The finally block
        /// unfreezes and moves focus away from CALLAZA_ESAB, so the form is never left frozen after
        /// an error.
        /// </summary>
        private void CALLAZA_m_LoadSuvahaVV()
        {

            // CALLAZA_ESAB was filled with the parent's template name earlier in
            // CALLAZA_m_LoadForm, which is the only caller.
            string callaza_l_sTemplateSuvaha = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";

            try
            {


                // The caller checks this path only for being non-empty, and it is used here as is.
                string callaza_l_sfile = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File;

                // The pane switch is done before Freeze(true), so it happens outside the frozen
                // span.
                CALLAZA_p_Items["CALLAZA_FSUV1"].CALLAZA_m_Click();
                this.CALLAZA_p_SboForm.Freeze(true);

                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

                callaza_l_clsVykazy.CALLAZA_m_LoadVykaz(this, callaza_l_sTemplateSuvaha, callaza_l_sfile);



            }
            catch (Exception ex)
            {

                // Rethrown to CALLAZA_m_LoadForm, which wraps it again, so the final message
                // carries both method names.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvahaVV :: " + ex.Message);
            }
            finally
            {

                this.CALLAZA_p_SboForm.Freeze(false);                
                CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();                
                this.CALLAZA_p_SboForm.Update();


            }

        }

        /// <summary>
        /// Propagates a change in one edit box through the rule tables. The suffix of the edited
        /// UID chooses the branch for every pass. Suffix 1 or 2 updates sums fed by ItemINAkt1 or
        /// ItemINAkt2, plus the matching change and Pas5 columns. Suffix 3, 4, 7 or 8 updates Akt1
        /// sums in the same column and their Pas5 partners. Suffix 5, 6, 9 or a updates Pas5 sums
        /// only. Each sum starts at zero and adds or subtracts each source by the sign in column 3.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {

            // callaza_l_alValues holds the items changed in the current pass, and
            // callaza_l_alIDNew collects the targets found in that pass. The next pass starts from
            // those targets. Example: editing a source fills its total, and the next pass fills
            // the totals that read that total. The loop ends when a pass finds no targets, so the
            // rule tables must not let a row depend on itself through a chain.
            ArrayList callaza_l_alValues = new ArrayList();
            ArrayList callaza_l_alIDNew = new ArrayList();

            // Taken once from the edited UID and never updated, so queued targets with other
            // suffixes are still handled by this branch in later passes. For example, editing an
            // item ending in 1 queues targets ending in 1 and in 5, and the next pass still runs
            // the '1' branch for both.
            string callaza_l_sRozdelovnik = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
            int callaza_l_iRozdelovnik = 0;
            string callaza_l_sItemOUTAkt = "";
            string callaza_l_sItemOUTByPrice = "";
            string callaza_l_sItemINAkt = "";
            string callaza_l_sItemOUT = "";
            double callaza_l_dValueAkt = 0;
            // Second suffix, chosen at each step for the paired column: 3 or 7 for the change
            // column, and 5, 6, 9 or a for Pas5 targets.
            string callaza_l_sRozdelovnukPas = string.Empty;

            // Records whether Freeze(true) has run, so the catch unfreezes only a form that is
            // frozen.
            bool callaza_l_bFrozen = false;
            try
            {

                // The rules are loaded on demand when CALLAZA_m_LoadForm did not load them. If
                // loading fails, the check below skips the whole recalculation.
                if (!callaza_i_bValuesPSU)
                {

                    // Needs a CALLAZA_FDPSUV parent. With none, this access throws and the catch
                    // wraps the error.
                    this.CALLAZA_m_GetValuesPSU(this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);

                }
                //Pokračuje len v tom prípade že sú hodnoty PSÚ načítané
                if (callaza_i_dtValuesPSU != null && callaza_i_dtValuesPSU.Rows.Count > 0)
                {

                    // The status text and the freeze are set only when rules exist; otherwise the
                    // method returns without touching the form.
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    this.CALLAZA_p_SboForm.Freeze(true);
                    callaza_l_bFrozen = true;
                    callaza_l_alValues.Add(callaza_a_sItemUID);

                    // Row ID of the edited item, used for the direct change-column update just
                    // below and then reused as a scratch variable inside the loop.
                    callaza_l_sItemOUT = callaza_a_sItemUID.Substring(0, 12);

                    //Ak zmením Stav SC na začiatku alebo na konci, prepočítam Zmenu stavu v položke Celkom.
                    if ((callaza_a_sItemUID.Substring(12, 1) == "1" || callaza_a_sItemUID.Substring(12, 1) == "2") && callaza_i_dtValuesPSU.Select("ItemOUT='" + callaza_l_sItemOUT + "'").Length == 0)
                    {


                        // Runs only for an edited column 1 or 2 of a row that no rule computes.
                        // The result goes to column 3 when FiremnaMena is set, else to column 7,
                        // and it is written without being queued. Example: column 1 = 500 and
                        // column 2 = 200 give 300.
                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                        {

                            callaza_l_dValueAkt = this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sItemOUT + "1"].CALLAZA_p_ValueConverted) - this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sItemOUT + "2"].CALLAZA_p_ValueConverted);

                            CALLAZA_p_Items[callaza_l_sItemOUT + "3"].CALLAZA_p_ValueConverted = callaza_l_dValueAkt.ToString();


                        }
                        else
                        {

                            callaza_l_dValueAkt = this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sItemOUT + "1"].CALLAZA_p_ValueConverted) - this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sItemOUT + "2"].CALLAZA_p_ValueConverted);

                            CALLAZA_p_Items[callaza_l_sItemOUT + "7"].CALLAZA_p_ValueConverted = callaza_l_dValueAkt.ToString();

                        }

                    }

                    // Each pass handles every item queued by the previous pass.
                    while (callaza_l_alValues.Count > 0)
                    {

                        callaza_l_alIDNew.Clear();

                        foreach (object callaza_l_oItem in callaza_l_alValues)
                        {


                            // The last-handled target markers are reset for each queued item, so
                            // one target can be recomputed once for every queued item that feeds
                            // it.
                            callaza_l_dValueAkt = 0;
                            callaza_l_sItemOUTAkt = "";
                            callaza_l_sItemOUTByPrice = "";

                            switch (callaza_l_sRozdelovnik)
                            {

                                case "1":
                                case "2":

                                    // Suffix 1 or 2 picks column 4 or column 5 of the rule row
                                    // through 3 + callaza_l_iRozdelovnik.
                                    callaza_l_iRozdelovnik = Convert.ToInt16(callaza_l_sRozdelovnik);

                                    foreach (DataRow callaza_l_drValues in callaza_i_dtValuesPSU.Rows)
                                    {

                                        //Events of StavSC activity
                                        if (callaza_l_drValues.ItemArray[3 + callaza_l_iRozdelovnik].ToString() != "" && callaza_l_oItem.ToString().IndexOf(callaza_l_drValues.ItemArray[3 + callaza_l_iRozdelovnik].ToString()) > -1 && callaza_l_drValues.ItemArray[2].ToString() != callaza_l_sItemOUTAkt)
                                        {

                                            // A rule matches when its source ID occurs anywhere in
                                            // the queued item's UID. The marker is compared only
                                            // with the target just handled, so consecutive rule
                                            // rows with the same target are processed once.
                                            callaza_l_sItemOUTAkt = callaza_l_drValues.ItemArray[2].ToString();

                                            callaza_l_sItemOUT = callaza_l_drValues.ItemArray[2].ToString();
                                            // Queued before its value is computed. This order does
                                            // not change results, because the next pass reads the
                                            // items' values as they stand then.
                                            callaza_l_alIDNew.Add(callaza_l_sItemOUT + callaza_l_sRozdelovnik);

                                            callaza_l_dValueAkt = 0;

                                            //Sčítam, alebo odčítam hodnoty v závislosti na Aktivite
                                            switch (callaza_l_sRozdelovnik)
                                            {
                                                case "1":

                                                    foreach (DataRow callaza_l_drValuesAkt1 in callaza_i_dtValuesAkt1.Rows)
                                                    {

                                                        if (callaza_l_drValuesAkt1.ItemArray[2].ToString() == callaza_l_drValues.ItemArray[2].ToString())
                                                        {

                                                            // Each source is read from the same column as the
                                                            // edit: source ID + 1 for Akt1, + 2 for Akt2.
                                                            // Example: rules +A, +B, -C with values 100, 50 and
                                                            // 30 give 100 + 50 - 30 = 120.
                                                            callaza_l_sItemINAkt = callaza_l_drValuesAkt1.ItemArray[3 + callaza_l_iRozdelovnik].ToString() + callaza_l_sRozdelovnik;

                                                            // A sign other than + or - leaves the sum unchanged
                                                            // for that row.
                                                            switch (callaza_l_drValuesAkt1.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    callaza_l_dValueAkt = callaza_l_dValueAkt + this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sItemINAkt].CALLAZA_p_ValueConverted);
                                                                    break;
                                                                case "-":
                                                                    callaza_l_dValueAkt = callaza_l_dValueAkt - this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sItemINAkt].CALLAZA_p_ValueConverted);
                                                                    break;
                                                            }


                                                        }

                                                    }

                                                    break;

                                                case "2":

                                                    foreach (DataRow callaza_l_drValuesAkt2 in callaza_i_dtValuesAkt2.Rows)
                                                    {

                                                        if (callaza_l_drValuesAkt2.ItemArray[2].ToString() == callaza_l_drValues.ItemArray[2].ToString())
                                                        {

                                                            callaza_l_sItemINAkt = callaza_l_drValuesAkt2.ItemArray[3 + callaza_l_iRozdelovnik].ToString() + callaza_l_sRozdelovnik;

                                                            switch (callaza_l_drValuesAkt2.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    callaza_l_dValueAkt = callaza_l_dValueAkt + this.CALLAZA_m_ParseDouble((CALLAZA_p_Items[callaza_l_sItemINAkt].CALLAZA_p_ValueConverted));
                                                                    break;
                                                                case "-":
                                                                    callaza_l_dValueAkt = callaza_l_dValueAkt - this.CALLAZA_m_ParseDouble((CALLAZA_p_Items[callaza_l_sItemINAkt].CALLAZA_p_ValueConverted));
                                                                    break;
                                                            }


                                                        }

                                                    }

                                                    break;

                                            }


                                            //Naplním súvahu hodnotami
                                            CALLAZA_p_Items[callaza_l_sItemOUT + callaza_l_sRozdelovnik].CALLAZA_p_ValueConverted = callaza_l_dValueAkt.ToString();

                                            callaza_l_dValueAkt = 0;

                                            // After column 1 or 2 of a target changes, its change
                                            // column is rebuilt too: column 3 with FiremnaMena,
                                            // else column 7.
                                            if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena) //Ak používá aj firemnú menu prepočítam obe hodnoty
                                            {


                                                callaza_l_sRozdelovnukPas = "3";

                                            }
                                            else //Ak používá len systemovú menu prepočítam len firemnú
                                            {


                                                callaza_l_sRozdelovnukPas = "7";

                                            }

                                            // This change sum always uses the Akt1 rules and their
                                            // ItemINAkt1 sources, including when the edit was in
                                            // column 2.
                                            foreach (DataRow callaza_l_drValueAkt in callaza_i_dtValuesAkt1.Rows) //Prepočítam hodnoty pasív ak nastane zmena v zmene stavu SC
                                            {

                                                if (callaza_l_drValueAkt["ItemOUT"].ToString() == callaza_l_drValues.ItemArray[2].ToString())
                                                {

                                                    callaza_l_sItemINAkt = callaza_l_drValueAkt["ItemINAkt1"].ToString() + callaza_l_sRozdelovnukPas;

                                                    switch (callaza_l_drValueAkt.ItemArray[3].ToString())
                                                    {

                                                        case "+":

                                                            callaza_l_dValueAkt = callaza_l_dValueAkt + this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sItemINAkt].CALLAZA_p_ValueConverted);

                                                            break;

                                                        case "-":

                                                            callaza_l_dValueAkt = callaza_l_dValueAkt - this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sItemINAkt].CALLAZA_p_ValueConverted);

                                                            break;


                                                    }
                                                }
                                            }

                                            //Naplním hodnoty pasív
                                            CALLAZA_p_Items[callaza_l_sItemOUT + callaza_l_sRozdelovnukPas].CALLAZA_p_ValueConverted = callaza_l_dValueAkt.ToString();

                                        }


                                        //Events of Pas5 activity
                                        if (callaza_l_drValues.ItemArray[6].ToString() != "" && callaza_l_oItem.ToString().IndexOf(callaza_l_drValues.ItemArray[6].ToString()) > -1 && callaza_l_drValues.ItemArray[2].ToString() != callaza_l_sItemOUTByPrice)
                                        {
                                            // Pas5 step for the same rule row, independent of the
                                            // step above. It runs when the row's column 6 source
                                            // occurs in the queued item, and its own marker keeps
                                            // it from repeating for adjacent rows of the same
                                            // target.
                                            callaza_l_sItemOUTByPrice = callaza_l_drValues.ItemArray[2].ToString();

                                            if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena) //Ak používá aj firemnú menu iterujem 4 aktivitami
                                            {


                                                callaza_l_sRozdelovnukPas = "5";


                                            }
                                            else //Ak používá len systemovú menu iterujem 2 aktivitam
                                            {

                                                callaza_l_sRozdelovnukPas = "9";

                                            }

                                            // The target is queued under its Pas5 suffix: 5 with
                                            // FiremnaMena, else 9.
                                            callaza_l_sItemOUT = callaza_l_drValues.ItemArray[2].ToString() + callaza_l_sRozdelovnukPas;
                                            callaza_l_alIDNew.Add(callaza_l_sItemOUT);

                                            callaza_l_dValueAkt = 0;

                                            foreach (DataRow callaza_l_drValuesPas5 in callaza_i_dtValuesPas5.Rows)
                                            {

                                                if (callaza_l_drValuesPas5.ItemArray[2].ToString() == callaza_l_drValues.ItemArray[2].ToString())
                                                {

                                                    // Characters 9 to 11 of the source ID must be
                                                    // numeric, or Convert.ToInt16 throws and the whole
                                                    // recalculation fails. A value below 65, or exactly
                                                    // 888, reads from the change column (3 or 7). Any
                                                    // other value reads from the same column as the
                                                    // target. Example: "040" gives 40, below 65, so the
                                                    // change column is read.
                                                    if (Convert.ToInt16(callaza_l_drValuesPas5.ItemArray[6].ToString().Substring(9, 3)) < 65 || Convert.ToInt16(callaza_l_drValuesPas5.ItemArray[6].ToString().Substring(9, 3)) == 888) //musim Vedet aké stÚ su systemové aké su firemné V tomto pripade staci vediet že najde riadok sÚ a nie 03 +25+65 neexistuje v tab
                                                    {


                                                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena) //Ak používá aj firemnú menu iterujem 4 aktivitami
                                                        {
                                                            // For these sources, the change column is picked by
                                                            // FiremnaMena: 3, or 7 otherwise.
                                                            callaza_l_sItemINAkt = callaza_l_drValuesPas5.ItemArray[6].ToString() + "3";

                                                        }
                                                        else //Ak používá len systemovú menu iterujem 2 aktivitam
                                                        {
                                                            callaza_l_sItemINAkt = callaza_l_drValuesPas5.ItemArray[6].ToString() + "7";

                                                        }

                                                    }
                                                    else
                                                    {


                                                        // Other sources are read from the target's own
                                                        // column, 5 or 9.
                                                        callaza_l_sItemINAkt = callaza_l_drValuesPas5.ItemArray[6].ToString() + callaza_l_sRozdelovnukPas;

                                                    }


                                                    switch (callaza_l_drValuesPas5.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            callaza_l_dValueAkt = callaza_l_dValueAkt + this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sItemINAkt].CALLAZA_p_ValueConverted);
                                                            break;
                                                        case "-":
                                                            callaza_l_dValueAkt = callaza_l_dValueAkt - this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sItemINAkt].CALLAZA_p_ValueConverted);
                                                            break;
                                                    }
                                                }


                                            }

                                            // The sum replaces the target's previous value rather
                                            // than adding to it.
                                            CALLAZA_p_Items[callaza_l_sItemOUT].CALLAZA_p_ValueConverted = callaza_l_dValueAkt.ToString();

                                            callaza_l_dValueAkt = 0;

                                        }

                                    }


                                    break;

                                // For an edited change column (3 or 7) or its partner (4 or 8),
                                // only Akt1 rules are matched, through column 4, and the target is
                                // written in the same column as the edit.
                                case "3":
                                case "7":
                                case "4":
                                case "8":

                                    //Event of outer edfx_l_drValues in Aktivít 1. and 2.

                                    foreach (DataRow callaza_l_drValues in callaza_i_dtValuesPSU.Rows)
                                    {
                                        if (callaza_l_drValues.ItemArray[4].ToString() != "" && callaza_l_oItem.ToString().IndexOf(callaza_l_drValues.ItemArray[4].ToString()) > -1 && callaza_l_drValues.ItemArray[2].ToString() != callaza_l_sItemOUTAkt)
                                        {

                                            callaza_l_sItemOUTAkt = callaza_l_drValues.ItemArray[2].ToString();

                                            callaza_l_sItemOUT = callaza_l_drValues.ItemArray[2].ToString() + callaza_l_sRozdelovnik;
                                            callaza_l_alIDNew.Add(callaza_l_sItemOUT);

                                            callaza_l_dValueAkt = 0;

                                            foreach (DataRow callaza_l_drValuesAkt1 in callaza_i_dtValuesAkt1.Rows)
                                            {

                                                if (callaza_l_drValuesAkt1.ItemArray[2].ToString() == callaza_l_drValues.ItemArray[2].ToString())
                                                {

                                                    // Source ID plus the edited suffix. For example,
                                                    // editing a 4 item sums the sources' column 4 into
                                                    // the target's column 4.
                                                    callaza_l_sItemINAkt = callaza_l_drValuesAkt1.ItemArray[4].ToString() + callaza_l_sRozdelovnik;

                                                    switch (callaza_l_drValuesAkt1.ItemArray[3].ToString()) //Sčítam, alebo odčítam hodnoty v závislosti na Aktivite
                                                    {
                                                        case "+":
                                                            callaza_l_dValueAkt = callaza_l_dValueAkt + this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sItemINAkt].CALLAZA_p_ValueConverted);
                                                            break;
                                                        case "-":
                                                            callaza_l_dValueAkt = callaza_l_dValueAkt - this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sItemINAkt].CALLAZA_p_ValueConverted);
                                                            break;
                                                    }
                                                }

                                            }

                                            //Naplním súvahu hodnotami
                                            CALLAZA_p_Items[callaza_l_sItemOUT].CALLAZA_p_ValueConverted = callaza_l_dValueAkt.ToString();

                                            callaza_l_dValueAkt = 0;


                                        }


                                        //Event of outer edfx_l_drValues in Pas5

                                        if (callaza_l_drValues.ItemArray[6].ToString() != "" && callaza_l_oItem.ToString().IndexOf(callaza_l_drValues.ItemArray[6].ToString()) > -1 && callaza_l_drValues.ItemArray[2].ToString() != callaza_l_sItemOUTByPrice)
                                        {

                                            callaza_l_sItemOUTByPrice = callaza_l_drValues.ItemArray[2].ToString();

                                            // Maps the edited column to its Pas5 partner: 3 to 5,
                                            // 7 to 9, 4 to 6, 8 to a. The 5/6/9/a branch uses the
                                            // same pairs in reverse.
                                            switch (callaza_l_sRozdelovnik)
                                            {
                                                case "3":

                                                    callaza_l_sRozdelovnukPas = "5";

                                                    break;

                                                case "7":

                                                    callaza_l_sRozdelovnukPas = "9";

                                                    break;

                                                case "4":

                                                    callaza_l_sRozdelovnukPas = "6";

                                                    break;

                                                case "8":

                                                    callaza_l_sRozdelovnukPas = "a";

                                                    break;



                                            }

                                            callaza_l_sItemOUT = callaza_l_drValues.ItemArray[2].ToString() + callaza_l_sRozdelovnukPas;
                                            callaza_l_alIDNew.Add(callaza_l_sItemOUT);

                                            callaza_l_dValueAkt = 0;

                                            foreach (DataRow callaza_l_drValuesPas5 in callaza_i_dtValuesPas5.Rows)
                                            {

                                                if (callaza_l_drValuesPas5.ItemArray[2].ToString() == callaza_l_drValues.ItemArray[2].ToString())
                                                {

                                                    if (Convert.ToInt16(callaza_l_drValuesPas5.ItemArray[6].ToString().Substring(9, 3)) < 65 || Convert.ToInt16(callaza_l_drValuesPas5.ItemArray[6].ToString().Substring(9, 3)) == 888) //musim Vedet aké stÚ su systemové aké su firemné V tomto pripade staci vediet že najde riadok sÚ a nie 03 +25+65 neexistuje v tab
                                                    {

                                                        // Sources whose digits are below 65 or equal 888 are
                                                        // read from the edited column, and the others from
                                                        // the partner column. Example: when editing column
                                                        // 4, a source with digits 070 is read from column 6
                                                        // and one with 040 from column 4.
                                                        callaza_l_sItemINAkt = callaza_l_drValuesPas5.ItemArray[6].ToString() + callaza_l_sRozdelovnik;

                                                    }
                                                    else
                                                    {


                                                        callaza_l_sItemINAkt = callaza_l_drValuesPas5.ItemArray[6].ToString() + callaza_l_sRozdelovnukPas;

                                                    }


                                                    switch (callaza_l_drValuesPas5.ItemArray[3].ToString())
                                                    {

                                                        case "+":

                                                            callaza_l_dValueAkt = callaza_l_dValueAkt + this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sItemINAkt].CALLAZA_p_ValueConverted);

                                                            break;

                                                        case "-":

                                                            callaza_l_dValueAkt = callaza_l_dValueAkt - this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sItemINAkt].CALLAZA_p_ValueConverted);

                                                            break;

                                                    }

                                                }

                                            }

                                            CALLAZA_p_Items[callaza_l_sItemOUT].CALLAZA_p_ValueConverted = callaza_l_dValueAkt.ToString();


                                            callaza_l_dValueAkt = 0;

                                        }

                                    }



                                    break;

                                // For an edited Pas5 column, only Pas5 rules are matched and only
                                // the Pas5 target in that same column is updated. Akt1 and Akt2
                                // sums are not touched.
                                case "5":
                                case "6":
                                case "9":
                                case "a":

                                    foreach (DataRow callaza_l_drValuesPas5 in callaza_i_dtValuesPas5.Rows) // ItemOUT =  ID konečne položky v kntorlovanom riadku
                                    {

                                        if (callaza_l_drValuesPas5.ItemArray[6].ToString() != "" && callaza_l_oItem.ToString().IndexOf(callaza_l_drValuesPas5.ItemArray[6].ToString()) > -1 && callaza_l_drValuesPas5.ItemArray[2].ToString() != callaza_l_sItemOUTByPrice)
                                        {

                                            callaza_l_sItemOUTByPrice = callaza_l_drValuesPas5.ItemArray[2].ToString();

                                            callaza_l_sItemOUT = callaza_l_drValuesPas5.ItemArray[2].ToString() + callaza_l_sRozdelovnik;
                                            callaza_l_alIDNew.Add(callaza_l_sItemOUT);

                                            callaza_l_dValueAkt = 0;

                                            // All Pas5 rows with the same target are summed, not
                                            // only the row that matched.
                                            foreach (DataRow callaza_l_drValuesPas5_1 in callaza_i_dtValuesPas5.Rows) // ItemOUT =  ID konečne položky v kntorlovanom riadku
                                            {
                                                //Ak sa v Pasíve nájde položka ktorá nieje učovnňovaná stĺpcom v spol. mene (NOT LIKE pol._pas_E0__5.>65) do tohoto stĺpca uložím tú istú hodnotu
                                                //Môže sa totiž stať že systémová menová jednotka je v pôvodnej mene 5+5

                                                if (callaza_l_drValuesPas5_1.ItemArray[2].ToString() == callaza_l_drValuesPas5.ItemArray[2].ToString())
                                                {


                                                    if (Convert.ToInt16(callaza_l_drValuesPas5_1.ItemArray[6].ToString().Substring(9, 3)) < 65 || Convert.ToInt16(callaza_l_drValuesPas5_1.ItemArray[6].ToString().Substring(9, 3)) == 888)
                                                    {

                                                        // The reverse of the 3/4/7/8 mapping: 5 to 3, 6 to
                                                        // 4, 9 to 7 and a to 8, for sources whose digits are
                                                        // below 65 or equal 888.
                                                        switch (callaza_l_sRozdelovnik)
                                                        {
                                                            case "5": //Systemova mena

                                                                callaza_l_sItemINAkt = callaza_l_drValuesPas5_1.ItemArray[6].ToString() + "3"; break;


                                                            case "6":

                                                                callaza_l_sItemINAkt = callaza_l_drValuesPas5_1.ItemArray[6].ToString() + "4"; break;

                                                            case "9": //Firemna mena

                                                                callaza_l_sItemINAkt = callaza_l_drValuesPas5_1.ItemArray[6].ToString() + "7"; break;

                                                            case "a":

                                                                callaza_l_sItemINAkt = callaza_l_drValuesPas5_1.ItemArray[6].ToString() + "8"; break;

                                                        }

                                                    }
                                                    else
                                                    {


                                                        // Other sources are read from the edited column
                                                        // itself.
                                                        callaza_l_sItemINAkt = callaza_l_drValuesPas5_1.ItemArray[6].ToString() + callaza_l_sRozdelovnik;

                                                    }


                                                    switch (callaza_l_drValuesPas5_1.ItemArray[3].ToString())
                                                    {

                                                        case "+":

                                                            callaza_l_dValueAkt = callaza_l_dValueAkt + this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sItemINAkt].CALLAZA_p_ValueConverted);

                                                            break;

                                                        case "-":

                                                            callaza_l_dValueAkt = callaza_l_dValueAkt - this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sItemINAkt].CALLAZA_p_ValueConverted);

                                                            break;

                                                    }

                                                }

                                            }

                                            CALLAZA_p_Items[callaza_l_sItemOUT].CALLAZA_p_ValueConverted = callaza_l_dValueAkt.ToString();


                                            callaza_l_dValueAkt = 0;

                                        }

                                    }


                                    break;



                            }


                        }

                        // The targets found in this pass become the input of the next pass. They
                        // are copied because callaza_l_alIDNew is cleared at the start of each
                        // pass.
                        callaza_l_alValues.Clear();
                        callaza_l_alValues = (ArrayList)callaza_l_alIDNew.Clone();

                    }

                    // The form is unfrozen here, or in the catch before an exception is rethrown
                    // with the method name in front.
                    this.CALLAZA_p_SboForm.Freeze(false);
                    callaza_l_bFrozen = false;
                    // Refreshes the form once after all passes, because every value was written
                    // while it was frozen.
                    this.CALLAZA_p_SboForm.Update();
                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);


                }

            }
            catch (Exception ex)
            {
                // Only a form frozen by this call is unfrozen. Errors before the freeze, such as a
                // failed parent access, go straight to the rethrow.
                if (callaza_l_bFrozen)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }

                // Rethrown to the validate handler, which then skips its base call.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + ex.Message);


            }

        }

        #endregion
    }
}
