/*
 * Extends the base add-on form class with event overrides that decide, by form type and module
 * licence, which cash-desk, payment-date (PLPR), import, cancellation, special-price, factoring
 * and IBAN helpers run on SAP Business One UI events. The constructor first stores the typed
 * add-on and then reads 22 SQL statements from the form's XML source into private fields by index.
 * Handlers share single-use state with the rest of the add-on: a find key, a transaction id, an
 * auto-confirm flag and the GET flags are set through properties or fields and cleared by the
 * handler that consumes them. The PLPR texts loaded in the form-load handler gate the right-click
 * menu and the copy-from-cell-below handling. Most overrides end by calling the base handler; the
 * four record-navigation overrides do not, and set BubbleEvent themselves.
 */
using System;
using SAPbouiCOM;
using System.Data;
using System.Runtime.InteropServices;
using System.Collections;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_SAPFORM : CALLAZA.Base.Form.CALLAZA_Form
    {
        #region Private Constants ...

        #endregion Private Constants ...

        #region Private Static Variables ...
        #endregion Private Static Variables ...

        #region Private Variables ...
        /// <summary>
        /// Each SQL field down to callaza_i_sSelectUpdateFHIV2 is filled in the constructor from
        /// the XML source by a fixed index, starting at 1 here and running to 20 for the last one.
        /// Only account existence has two candidate entries, 3 and 4.
        /// </summary>
        private string callaza_i_sSelectDocNumPokl = "";
        private string callaza_i_sSelectUpdateUcty1 = "";
        private string callaza_i_sSelectExistAccount = "";
        private string callaza_i_sSelectExistBP = "";
        private string callaza_i_sSelectExistProfitCode = "";
        private string callaza_i_sSelectExistProject = "";
        private string callaza_i_sSelectOJDT = "";
        private string callaza_i_sSelectUpdateOINVdst = "";
        private string callaza_i_sSelectUpdateOVPMdst = "";
        private string callaza_i_sSelectUpdateOINVsrc = "";
        private string callaza_i_sSelectOINVdst = "";
        private string callaza_i_sSelectOITRid1 = "";
        private string callaza_i_sSelectOITRid2 = "";
        private string callaza_i_sSelectLayoutSAP = "";
        private string callaza_i_sSelectSetDefaultLayoutSAP = "";
        private string callaza_i_sSelectDocNumPokl0 = "";
        private string callaza_i_sSelectDatumPLPR = "";
        private string callaza_i_sSelectUpdateFHIV1 = "";
        private string callaza_i_sSelectUpdateFHIV2 = "";
        /// <summary>
        /// Maps the UIDs of the find and sort controls on the WELRILIO_BPPL form to their
        /// horizontal offset from item "2". The resize handler casts each value to int, so every
        /// entry must hold a boxed int.
        /// </summary>
        private Hashtable _htResize = new Hashtable();
        /// <summary>
        /// Filled from XML entries 21, 22 and 23 in that order, after the twenty prefixed
        /// statements.
        /// </summary>
        private string _sSelectOVBU = "";
        private string _sUpdateOVBU = "";
        private string _sUpdateOVBUX = "";
        private string kodPokladny = string.Empty;
        /// <summary>
        /// Typed add-on reference set as the first step of the constructor; the business-layer
        /// property reads through it, so it must be assigned before any SQL entry is loaded.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// The GET form reference is checked by the activate handler for form 60090: a selection
        /// only leads to cancellation while it is not null, and a cancel sets it back to null.
        /// </summary>
        private Form callaza_i_sboFormIMPD, callaza_i_sboFormSAPGET;
        private StaticText _sboFindCaption;
        /// <summary>
        /// Single-use flags. callaza_i_bF0Clik is cleared by the load handler for form type "0",
        /// callaza_i_bFindOJDT by the activate handler for form 392, and the selected and cancelled
        /// GET flags by the activate handler for form 60090.
        /// </summary>
        private bool callaza_i_bActivatedGET, callaza_i_bCanceledGET, callaza_i_bSelectedGET, callaza_i_bF0Clik, callaza_i_bF120060805Close, callaza_i_bFindOJDT, callaza_i_bWriteBPfromCFL;
        #endregion Private Variables ...

        #region Protected Variables ...
        #endregion Protected Variables ...

        #region Public Variables ...
        /// <summary>
        /// Used as the form key when the load handler looks up the localized PLPR message, so it
        /// must match the name under which the messages are stored.
        /// </summary>
        public string callaza_i_sFormName = "CALLAZA_SAPFORM";
        public string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// The same table object is handed out by CALLAZA_p_FormParamsPLPR, so callers change it in
        /// place rather than replacing it.
        /// </summary>
        public Hashtable callaza_i_htFormParamsPLPR = new Hashtable();

        /* PLPR */
        public string callaza_i_sMenu1296 = "";
        /// <summary>
        /// Filled from the localized message on a PLPR-licensed form load. callaza_i_sPLPR1 gets
        /// part 1, callaza_i_sPLPR9 part 2 and callaza_i_sPLPR8 part 3, so the field numbers do not
        /// follow the part order.
        /// </summary>
        public string callaza_i_sPLPR1 = "";
        public string callaza_i_sPLPR8 = "";
        public string callaza_i_sPLPR9 = "";
        /// <summary>
        /// Holds the matrix row that was right-clicked in the payment-date column. -1 means no row
        /// is pending; the after-action right-click handler restores that value.
        /// </summary>
        public int _iPLPRojdtRow = -1;

        public System.Data.DataTable callaza_i_dtCiselnikPokladen = new System.Data.DataTable();
        public System.Data.DataTable callaza_i_dtPokladniOperace = new System.Data.DataTable();
        /// <summary>
        /// Written only through CALLAZA_p_FindKey and read by the find handler, which puts it into
        /// item "3" and empties it before running the search.
        /// </summary>
        public string callaza_i_sFindKey = "";

        /* Import dokladu    */
        public string callaza_i_sTransId = "";
        public ArrayList callaza_i_alConnBP = new ArrayList();
        /* 060090 Storno */
        public string callaza_i_sNumOsdh = "";

        /* ZAP Exist Akce  */
        public Hashtable callaza_i_htFormParamsZAP = new Hashtable();

        /* Parametrizace Button */
        public Hashtable callaza_i_htParamsHOTP = new Hashtable();

        /* GET */
        public string callaza_i_sParamGET = "";
        /// <summary>
        /// Plain public field; nothing in this class reads or writes it.
        /// </summary>
        public string callaza_i_sCennik = "";

        /* Specialni cenik  */
        public Hashtable callaza_i_htFormParamsCENSPEC = new Hashtable();
        /// <summary>
        /// Written only through the write-only CALLAZA_p_FormCENSPEC property.
        /// </summary>
        public string callaza_i_sFormCENSPEC = "";

        #endregion Public Variables ...

        #region Private Properties ...

        #endregion Private Properties ...

        #region Protected Properties ...
        #endregion Protected Properties ...

        #region Public Properties ...

        /// <summary>
        /// Object CALLAZA_AddOn.
        /// </summary>
        public CALLAZA.BANKA.CALLAZA_AddOn CALLAZA_p_AddOn
        {
            // Returns the reference stored by the constructor, typed as the BANKA add-on rather
            // than the base type passed to the base constructor.
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Object CALLAZA_Bussiness.
        /// </summary>
        public CALLAZA.BANKA.CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Reads through the add-on on each access rather than caching, so it returns whatever
            // business object the add-on holds at that moment.
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Parametries for Form "PLPR".
        /// </summary>
        public Hashtable CALLAZA_p_FormParamsPLPR
        {
            // Exposes the same table as the public field; there is no setter, so the table itself
            // cannot be swapped through this property.
            get { return callaza_i_htFormParamsPLPR; }
        }

        /// <summary>
        /// Special string value.
        /// </summary>
        public string CALLAZA_p_FindKey
        {
            // Write-only. The value is used by the next find on a cash-desk form and is then
            // cleared there, so it applies to one search only.
            set { callaza_i_sFindKey = value; }
        }

        /// <summary>
        /// Parametries for Form "ZAP".
        /// </summary>
        public Hashtable CALLAZA_p_FormParamsZAP
        {
            get { return callaza_i_htFormParamsZAP; }
        }

        /// <summary>
        /// Start parametr for Form "GET".
        /// </summary>
        public string CALLAZA_p_ParamGET
        {
            // Cleared to empty by the activate handler for form 60090 when the GET form was
            // cancelled.
            set { callaza_i_sParamGET = value; }
            get { return callaza_i_sParamGET; }
        }

        /// <summary>
        /// Form "GET" is Activated.
        /// </summary>
        public bool CALLAZA_p_ActivatedGET
        {
            // While this flag is true, the activate handler for form 60090 does not act on the
            // selected or cancelled flags, so it must be false before either outcome is processed.
            set { callaza_i_bActivatedGET = value; }
            get { return callaza_i_bActivatedGET; }
        }

        /// <summary>
        /// Form "GET" is Selected.
        /// </summary>
        public bool CALLAZA_p_SelectedGET
        {
            // Write-only. Setting it to true, with the activated flag false, makes the next
            // activation of form 60090 run the invoice and payment cancellation.
            set { callaza_i_bSelectedGET = value; }
        }

        /// <summary>
        /// Form "GET" is Canceled.
        /// </summary>
        public bool CALLAZA_p_CanceledGET
        {
            // Write-only. Setting it to true, with the activated flag false, makes the next
            // activation of form 60090 discard the stored GET form and parameter.
            set { callaza_i_bCanceledGET = value; }
        }

        /// <summary>
        /// Parametries for Form "CALLAZA_SAPFORM.CENSPEC".
        /// </summary>
        public Hashtable CALLAZA_p_FormParamsCENSPEC
        {
            // Unlike the PLPR and ZAP tables, this one also has a setter, so callers may replace
            // it entirely.
            get { return callaza_i_htFormParamsCENSPEC; }
            set { callaza_i_htFormParamsCENSPEC = value; }
        }

        /// <summary>
        /// Caller Form "CALLAZA_SAPFORM.CENSPEC".
        /// </summary>
        public string CALLAZA_p_FormCENSPEC
        {
            // Write-only; nothing in this class reads the field it sets.
            set { callaza_i_sFormCENSPEC = value; }
        }
        #endregion Public Properties ...

        #region Private Constructors ...

        #endregion Private Constructors ...

        #region Protected Constructors ...
        #endregion Protected Constructors ...

        #region Public Constructors ...
        /// <summary>
        /// Keeps the typed add-on reference so the business layer and licence checks are reachable
        /// through it.
        /// </summary>
        public CALLAZA_SAPFORM(CALLAZA.BANKA.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Must come first: every later line calls CALLAZA_p_Bussiness, whose getter
            // dereferences this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            bool bAddOnAllOK = callaza_i_clsAddOn.CALLAZA_p_AddOnAllOK;
            bool bAddOnActive = callaza_i_clsAddOn.CALLAZA_p_AddOnActive;

            // All SQL statements are read once per form object from the form's XML source, by
            // their index number.
            callaza_i_sSelectDocNumPokl = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);
            // Entries are read one by one by index, so a missing or reordered XML entry shifts
            // which statement each field holds.
            callaza_i_sSelectUpdateUcty1 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 2);
            // With account segmentation the existence check for accounts uses SQL entry 4 instead
            // of entry 3.
            if (callaza_i_clsAddOn.CALLAZA_p_EnableAccountSegmentation)
                callaza_i_sSelectExistAccount = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 4);
            else
                callaza_i_sSelectExistAccount = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectExistBP = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectExistProfitCode = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 6);
            callaza_i_sSelectExistProject = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 7);
            callaza_i_sSelectOJDT = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 8);
            callaza_i_sSelectUpdateOINVdst = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 9);
            callaza_i_sSelectUpdateOVPMdst = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 10);
            callaza_i_sSelectUpdateOINVsrc = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 11);
            callaza_i_sSelectOINVdst = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 12);
            callaza_i_sSelectOITRid1 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 13);
            callaza_i_sSelectOITRid2 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 14);
            callaza_i_sSelectLayoutSAP = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 15);
            callaza_i_sSelectSetDefaultLayoutSAP = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 16);
            callaza_i_sSelectDocNumPokl0 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 17);
            callaza_i_sSelectDatumPLPR = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 18);
            callaza_i_sSelectUpdateFHIV1 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 19);
            callaza_i_sSelectUpdateFHIV2 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 20);
            // The three statements without the callaza_i_ prefix take the last indexes, 21 to 23;
            // in total 22 statements are read, because only one of entries 3 and 4 is used.
            _sSelectOVBU = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 21);
            _sUpdateOVBU = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 22);
            _sUpdateOVBUX = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 23);
        }
        #endregion Public Constructors ...

        #region Private Handlers ...

        #endregion Private Handlers ...

        #region Protected Handlers ...
        /// <summary>
        /// Item "170" and "426" forms are only handled when they are cash-desk forms and the POKL
        /// module is licensed; all other forms go straight to the base handler.
        /// </summary>
        protected override void CALLAZA_m_RowDelete_BeforeActionTRUE(ref Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent)
        {
            // Only the two cash-desk form types get extra handling; any other type falls through
            // and only the base handler runs.
            switch (callaza_a_sboForm.TypeEx)
            {
                case "170":
                case "426":
                    {
                        // The cash-desk check is evaluated before the licence check, so the
                        // licence is only queried for forms that are cash desks.
                        if (CALLAZA_m_IsFormPokladna(callaza_a_sboForm.UniqueID) && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                            CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_RowDelete(ref callaza_a_sboForm, ref pVal);

                        break;
                    }
            }
            // Runs for every form type, and the base handler alone decides BubbleEvent, so the
            // cash-desk helper cannot cancel the deletion here.
            base.CALLAZA_m_RowDelete_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Runs the same row-delete helper after the action as before it, so both phases are
        /// handled for cash-desk forms.
        /// </summary>
        protected override void CALLAZA_m_RowDelete_BeforeActionFALSE(ref Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent)
        {
            // Same routing as the before-action handler: types "170" and "426" only.
            switch (callaza_a_sboForm.TypeEx)
            {
                case "170":
                case "426":
                    {
                        if (CALLAZA_m_IsFormPokladna(callaza_a_sboForm.UniqueID) && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                            CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_RowDelete(ref callaza_a_sboForm, ref pVal);

                        break;
                    }
            }
            // As before the action, BubbleEvent comes solely from the base handler.
            base.CALLAZA_m_RowDelete_BeforeActionFALSE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Runs after the client's own find-menu action. On a licensed cash-desk form it switches
        /// the form to its find layout and then either runs a pending keyed search, narrows the
        /// search by cash-desk type, or puts focus on the key field.
        /// </summary>
        protected override void CALLAZA_m_RecordFind_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Nothing is done unless the add-on allows actions; the base handler still runs
                // afterwards.
                if (this.CALLAZA_m_EnabledAction(false))
                {
                    // The menu event carries no form, so the currently active form is taken as the
                    // one the find applies to.
                    Form sboForm = this.CALLAZA_p_SboApplication.Forms.ActiveForm;

                    if (sboForm != null)
                    {
                        switch (sboForm.TypeEx)
                        {
                            case "170":
                            case "426":
                                {
                                    if (CALLAZA_m_IsFormPokladna(sboForm.UniqueID) && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                    {
                                        // Passing false puts the cash-desk form into its find
                                        // layout; the add handler passes true.
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_SetFormModes(sboForm, false);

                                        // A find key set through CALLAZA_p_FindKey is used once:
                                        // it is put into item "3", cleared, and the search is run
                                        // at once by clicking "1".
                                        if (callaza_i_sFindKey != "")
                                        {
                                            this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(sboForm, "3", callaza_i_sFindKey);
                                            // Cleared before the click so a later find does not
                                            // reuse the same key.
                                            callaza_i_sFindKey = "";
                                            // With the key in item "3", clicking item "1" in find
                                            // mode runs the search immediately, without user
                                            // input.
                                            sboForm.Items.Item("1").Click(BoCellClickType.ct_Regular);
                                        }
                                        else
                                        {
                                            // With a user-defined-fields form open, the search is
                                            // narrowed to the current cash-desk type before
                                            // running it; otherwise focus goes to item "3" for
                                            // manual entry.
                                            if (sboForm.UDFFormUID != "")
                                            {
                                                // Copies the form's current cash-desk type from item
                                                // "sTypPokl" into the U_WELRILIO_Pokl field of the
                                                // user-defined-fields form, so the search only finds
                                                // documents of that type.
                                                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(sboForm.UDFFormUID, "U_WELRILIO_Pokl", this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(sboForm, "sTypPokl"));
                                                sboForm.Items.Item("1").Click(BoCellClickType.ct_Regular);
                                            }
                                            else
                                            {
                                                sboForm.ActiveItem = "3";
                                            }
                                        }
                                    }

                                    break;
                                }
                        }
                    }
                }
            }
            catch
            {
                //Nic
            }
            // Called after the try block, so it still runs when the cash-desk handling threw and
            // the exception was swallowed.
            base.CALLAZA_m_RecordFind_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// RecordAdd_BeforeActionFALSE
        /// </summary>
        protected override void CALLAZA_m_RecordAdd_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            // A failure in the cash-desk handling is swallowed, and the add menu still reaches the
            // base handler.
            try
            {
                if (this.CALLAZA_m_EnabledAction(false))
                {
                    // As in the find handler, the active form is taken as the target because the
                    // menu event names no form.
                    Form sboForm = this.CALLAZA_p_SboApplication.Forms.ActiveForm;

                    if (sboForm != null)
                    {
                        switch (sboForm.TypeEx)
                        {
                            case "170":
                            case "426":
                                {
                                    if (CALLAZA_m_IsFormPokladna(sboForm.UniqueID) && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                    {
                                        // true selects the add layout of the cash-desk form, the
                                        // counterpart of false in the find and navigation
                                        // handlers.
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_SetFormModes(sboForm, true);
                                    }

                                    break;
                                }
                        }
                    }
                }
            }
            catch
            {
                //Nic
            }

            // Runs whether or not the cash-desk form was adjusted.
            base.CALLAZA_m_RecordAdd_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// RecordFirst_BeforeActionTRUE.
        /// </summary>
        protected override void CALLAZA_m_RecordFirst_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            // Defaults to letting the client handle the event; only a licensed cash-desk form
            // turns it off below.
            BubbleEvent = true;
            // An exception before BubbleEvent is set to false leaves it true, so a failure falls
            // back to the client's own move. This handler does not call the base handler.
            try
            {
                if (this.CALLAZA_m_EnabledAction(false))
                {
                    // The navigation handlers act on the active form, since the menu event does
                    // not carry a form UID.
                    Form sboForm = this.CALLAZA_p_SboApplication.Forms.ActiveForm;

                    if (sboForm != null)
                    {
                        switch (sboForm.TypeEx)
                        {
                            case "170":
                            case "426":
                                {
                                    if (CALLAZA_m_IsFormPokladna(sboForm.UniqueID) && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                    {
                                        // Suppressing the event stops the client's own
                                        // first-record move; the cash-desk helper performs the
                                        // move itself, so letting both run would move twice.
                                        BubbleEvent = false;
                                        // The form is put into its find layout before the move,
                                        // the same order as in the other three navigation
                                        // handlers.
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_SetFormModes(sboForm, false);
                                        // "F" asks the helper for the first record; the other
                                        // navigation handlers pass "P", "N" and "L".
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_RecordMove(sboForm, "F", this);
                                    }

                                    break;
                                }
                        }
                    }
                }
            }
            catch
            {
                //Nic
            }
        }

        /// <summary>
        /// RecordPrevious_BeforeActionTRUE.
        /// </summary>
        protected override void CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            // Defaults to true so that non-cash-desk forms and unlicensed installations keep the
            // client's built-in move to the previous record.
            BubbleEvent = true;
            try
            {
                if (this.CALLAZA_m_EnabledAction(false))
                {
                    Form sboForm = this.CALLAZA_p_SboApplication.Forms.ActiveForm;

                    if (sboForm != null)
                    {
                        switch (sboForm.TypeEx)
                        {
                            case "170":
                            case "426":
                                {
                                    if (CALLAZA_m_IsFormPokladna(sboForm.UniqueID) && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                    {
                                        // As with the first-record handler, the built-in move is
                                        // cancelled and replaced by the helper's move.
                                        BubbleEvent = false;
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_SetFormModes(sboForm, false);
                                        // "P" asks the cash-desk helper for the previous record,
                                        // relative to the form that is open.
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_RecordMove(sboForm, "P", this);
                                    }

                                    break;
                                }
                        }
                    }
                }
            }
            catch
            {
                //Nic
            }
        }

        /// <summary>
        /// RecordNext_BeforeActionTRUE.
        /// </summary>
        protected override void CALLAZA_m_RecordNext_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            // Defaults to true so the client's own move to the next record runs unless the
            // cash-desk branch below takes over.
            BubbleEvent = true;
            try
            {
                if (this.CALLAZA_m_EnabledAction(false))
                {
                    Form sboForm = this.CALLAZA_p_SboApplication.Forms.ActiveForm;

                    if (sboForm != null)
                    {
                        switch (sboForm.TypeEx)
                        {
                            case "170":
                            case "426":
                                {
                                    if (CALLAZA_m_IsFormPokladna(sboForm.UniqueID) && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                    {
                                        // As with the first-record handler, the built-in move is
                                        // cancelled and replaced by the helper's move.
                                        BubbleEvent = false;
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_SetFormModes(sboForm, false);
                                        // "N" asks the cash-desk helper for the next record.
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_RecordMove(sboForm, "N", this);
                                    }

                                    break;
                                }
                        }
                    }
                }
            }
            catch
            {
                //Nic
            }
        }

        /// <summary>
        /// RecordLast_BeforeActionTRUE.
        /// </summary>
        protected override void CALLAZA_m_RecordLast_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            // Defaults to true so the client's own move to the last record runs unless the
            // cash-desk branch below takes over.
            BubbleEvent = true;
            try
            {
                if (this.CALLAZA_m_EnabledAction(false))
                {
                    Form sboForm = this.CALLAZA_p_SboApplication.Forms.ActiveForm;

                    if (sboForm != null)
                    {
                        switch (sboForm.TypeEx)
                        {
                            case "170":
                            case "426":
                                {
                                    if (CALLAZA_m_IsFormPokladna(sboForm.UniqueID) && CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                    {
                                        // As with the first-record handler, the built-in move is
                                        // cancelled and replaced by the helper's move.
                                        BubbleEvent = false;
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_SetFormModes(sboForm, false);
                                        // "L" asks the cash-desk helper for the last record.
                                        CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_RecordMove(sboForm, "L", this);
                                    }

                                    break;
                                }
                        }
                    }
                }
            }
            catch
            {
                //Nic
            }
        }

        /// <summary>
        /// Adds the payment-date context menu before the client shows its menu, on the header field
        /// U_WELRILIO_BAmP or on the matrix column of that name, for forms accepted by
        /// CALLAZA_m_IsValidPLPRForm.
        /// </summary>
        protected override void CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref ContextMenuInfo ContextMenuInfo, out bool BubbleEvent)
        {
            // The payment-date menu is only added when a caption was loaded on a PLPR-licensed
            // form load; an empty caption means no menu on any form.
            if (callaza_i_sMenu1296 != "" && CALLAZA_m_IsValidPLPRForm(ContextMenuInfo.FormUID))
            {
                // The item UID tells which control was right-clicked; any other item gets no extra
                // menu.
                switch (ContextMenuInfo.ItemUID)
                {
                    // Header field case: no row is recorded, so _iPLPRojdtRow keeps its current
                    // value.
                    case "U_WELRILIO_BAmP":
                        {
                            // The same menu UID "1296" is used for the header field and the matrix
                            // column, so only one of them can carry the menu at a time.
                            this.CALLAZA_m_CreateContextMenu("1296", callaza_i_sMenu1296, true);
                            break;
                        }
                    // Item "76" is a matrix; the menu is only added when the click was in the
                    // U_WELRILIO_BAmP column, not in other columns.
                    case "76":
                        {
                            if (ContextMenuInfo.ColUID == "U_WELRILIO_BAmP")
                            {
                                // Remembers which matrix row was right-clicked so the menu handler
                                // can act on that row; it is reset to -1 when the click finishes.
                                _iPLPRojdtRow = ContextMenuInfo.Row;
                                this.CALLAZA_m_CreateContextMenu("1296", callaza_i_sMenu1296, true);
                            }
                            break;
                        }
                }
            }
            // Called for every right-click, so the base handler sets BubbleEvent even when the
            // menu was added.
            base.CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref ContextMenuInfo, out BubbleEvent);
        }

        /// <summary>
        /// Runs after the client has handled the right-click and takes the extra menu away again,
        /// so it does not stay on unrelated items.
        /// </summary>
        protected override void CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref ContextMenuInfo ContextMenuInfo, out bool BubbleEvent)
        {
            // Mirrors the checks in the before-action handler so the menu added there is removed
            // here under exactly the same conditions.
            if (callaza_i_sMenu1296 != "" && CALLAZA_m_IsValidPLPRForm(ContextMenuInfo.FormUID))
            {
                switch (ContextMenuInfo.ItemUID)
                {
                    case "U_WELRILIO_BAmP":
                        {
                            // Removes the menu added for the header field; a removal is only
                            // reached here under the same conditions as the add.
                            this.CALLAZA_m_RemoveContextMenu("1296");
                            break;
                        }
                    case "76":
                        {
                            if (ContextMenuInfo.ColUID == "U_WELRILIO_BAmP")
                            {
                                // The menu is removed before the row index is reset, matching the
                                // order used when it was added.
                                this.CALLAZA_m_RemoveContextMenu("1296");
                                // Clearing the row back to -1 marks that no matrix row is pending
                                // for the menu.
                                _iPLPRojdtRow = -1;
                            }
                            break;
                        }
                }
            }
            // Called for every right-click, independent of whether a menu was removed.
            base.CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref ContextMenuInfo, out BubbleEvent);
        }

        /// <summary>
        /// CopyFromCellBelow
        /// </summary>
        protected override void CALLAZA_m_CopyFromCellBelow_BeforeActionTRUE(ref Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent)
        {
            // The PLPR date display only applies once the PLPR texts were loaded on form load.
            if (callaza_i_sMenu1296 != "")
            {
                // The date display runs before the base handler, so it sees the form as it was
                // before the copy is processed.
                CALLAZA_m_DisplayPLPRDate(ref callaza_a_sboForm, ref pVal);
            }
            // BubbleEvent is decided by the base handler only.
            base.CALLAZA_m_CopyFromCellBelow_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// FormResize_BeforeActionFALSE.
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Only this form gets its find and sort controls moved; each control keeps its stored
            // horizontal offset from item "2" and the same top.
            if (pVal.FormTypeEx == "WELRILIO_BPPL")
            {
                // Starts as null so the finally block can tell whether the form was obtained
                // before anything failed.
                Form sboForm = null;

                try
                {
                    // Looked up by the event's form UID; if that lookup throws, the catch skips
                    // the layout and the form stays null.
                    sboForm = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                    // Every control is placed relative to item "2". For example, with item "2" at
                    // Left 100 and an offset of 200 stored for CALLAZA_LFind, that label is placed
                    // at Left 300 on the same Top as item "2".
                    int iTop = sboForm.Items.Item("2").Top;
                    int iLeft = sboForm.Items.Item("2").Left;

                    sboForm.Items.Item("CALLAZA_LFind").Top = iTop;
                    // The offsets come from _htResize; a missing key makes the unboxing throw and
                    // the rest of the layout is skipped by the catch below.
                    sboForm.Items.Item("CALLAZA_LFind").Left = (iLeft + (int)_htResize["CALLAZA_LFind"]);
                    sboForm.Items.Item("CALLAZA_EFind").Top = iTop;
                    sboForm.Items.Item("CALLAZA_EFind").Left = (iLeft + (int)_htResize["CALLAZA_EFind"]);
                    sboForm.Items.Item("CALLAZA_BFind").Top = iTop;
                    sboForm.Items.Item("CALLAZA_BFind").Left = (iLeft + (int)_htResize["CALLAZA_BFind"]);
                    sboForm.Items.Item("CALLAZA_LFindX").Top = iTop;
                    sboForm.Items.Item("CALLAZA_LFindX").Left = (iLeft + (int)_htResize["CALLAZA_LFindX"]);
                    sboForm.Items.Item("CALLAZA_BSortA").Top = iTop;
                    sboForm.Items.Item("CALLAZA_BSortA").Left = (iLeft + (int)_htResize["CALLAZA_BSortA"]);
                    sboForm.Items.Item("CALLAZA_BSortD").Top = iTop;
                    sboForm.Items.Item("CALLAZA_BSortD").Left = (iLeft + (int)_htResize["CALLAZA_BSortD"]);
                }
                catch
                {
                }
                finally
                {
                    // Only a form that was actually fetched is released; a failed lookup leaves it
                    // null and nothing is released.
                    if (sboForm != null)
                    {
                        // The form object fetched from the UI API is a COM reference and is
                        // released here even when the layout failed.
                        if (Marshal.IsComObject(sboForm)) Marshal.ReleaseComObject(sboForm);
                        sboForm = null;
                    }
                }
            }
            // Runs for every form type, including WELRILIO_BPPL after its layout, successful or
            // not.
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// After a form has loaded, dispatches on the form type to create buttons, load PLPR texts
        /// or call the cash-desk and other helpers, most of them only when the matching module is
        /// licensed. Any exception is swallowed and the base handler still runs.
        /// </summary>
        protected override void CALLAZA_m_FORM_LOAD_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (this.CALLAZA_m_EnabledAction(false))
                {
                    switch (pVal.FormTypeEx)
                    {
                        // Form type "0" is handled only while the auto-confirm flag is set;
                        // otherwise nothing happens for it.
                        case "0":
                            {
                                // The flag is consumed once: the next form of type "0" loaded
                                // after it is set is confirmed automatically by clicking "1".
                                if (callaza_i_bF0Clik)
                                {
                                    callaza_i_bF0Clik = false;
                                    try
                                    {
                                        // Set before the click so the handler for form 120060805
                                        // knows the close came from this automatic confirmation.
                                        callaza_i_bF120060805Close = true;
                                        // The form is found by the UID from the event; clicking
                                        // item "1" confirms it as a user would.
                                        this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID).Items.Item("1").Click(BoCellClickType.ct_Regular);
                                    }
                                    catch (Exception Exc)
                                    {
                                        // A failed click is reported to the user, and the
                                        // auto-confirm flag stays cleared, so the click is not
                                        // retried on the next form.
                                        this.CALLAZA_p_SboApplication.MessageBox(Exc.Message);
                                    }
                                }
                                break;
                            }
                        // Form "505" only gets its extra button when PLPR is licensed.
                        case "505":
                            {
                                if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                {
                                    this.CALLAZA_m_CreateABODefButton(ref pVal);
                                }
                                break;
                            }
                        case "170":
                            {
                                if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                {
                                    // The helper receives the event and the caller form; the same
                                    // pattern is used for forms "426", "146" and "196".
                                    CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna170_LoadF(pVal, this.CALLAZA_p_CallerForm);
                                }
                                break;
                            }
                        case "426":
                            {
                                if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                {
                                    CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna426_LoadF(pVal, this.CALLAZA_p_CallerForm);
                                }
                                break;
                            }
                        // Types "146" and "196" share one helper, the one named for 146.
                        case "146":
                        case "196":
                            {
                                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                {
                                    CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna146_LoadF(pVal, this.CALLAZA_p_CallerForm);
                                }
                                break;
                            }
                        case "392":
                            {
                                // The IMPD and PLPR checks are independent, so a form "392" can
                                // get the import button, the PLPR texts, both or neither.
                                if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("IMPD", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                {
                                    CALLAZA_m_CreateImportButton(ref pVal);
                                }

                                if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                {
                                    // The localized message is one pipe-separated string; items 0
                                    // to 3 become the context-menu caption and the three PLPR
                                    // texts. A message with fewer than four parts throws here, and
                                    // the outer catch then swallows it, leaving the menu caption
                                    // as it was before.
                                    string[] callaza_l_sa = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName,
                                        "CALLAZA_m_FORM_LOAD_BeforeActionFALSE_01").Split(new char[] { '|' });

                                    // Example: a message "A|B|C|D" sets the menu caption to A,
                                    // callaza_i_sPLPR1 to B, callaza_i_sPLPR9 to C and
                                    // callaza_i_sPLPR8 to D. Extra parts beyond the fourth are
                                    // ignored.
                                    callaza_i_sMenu1296 = callaza_l_sa[0];
                                    callaza_i_sPLPR1 = callaza_l_sa[1];
                                    callaza_i_sPLPR9 = callaza_l_sa[2];
                                    callaza_i_sPLPR8 = callaza_l_sa[3];
                                }
                                break;
                            }
                        // "L" marks a call from form load; the activate handler passes "A" to the
                        // same method.
                        case "120060803":
                            {
                                CALLAZA_m_HandleF120060803(ref pVal, "L");
                                break;
                            }
                        // Called with no licence check here, like form 120060803.
                        case "120060805":
                            {
                                CALLAZA_m_HandleF120060805(ref pVal, "L");
                                break;
                            }
                        case "60090":
                            {
                                // Form 60090 gets the cancellation button only when the HOTP
                                // module is licensed.
                                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("HOTP", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                    CALLAZA_m_CreateStornoButton(ref pVal);
                                break;
                            }
                        case "608":
                            {
                                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("CENSPEC", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                {
                                    // Form 608 is only handled when the CENSPEC module is
                                    // licensed.
                                    CALLAZA_m_HandleF608_FL_CenSpec(ref pVal);
                                }
                                break;
                            }
                        case "184":
                            {
                                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                {
                                    // Forms "184" and "191" both need the FAKTOR licence but use
                                    // separate helpers.
                                    CALLAZA_m_HandleF184(ref pVal);
                                }
                                break;
                            }
                        case "191":
                            {
                                if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                {
                                    CALLAZA_m_HandleF191(ref pVal);
                                }
                                break;
                            }
                        // These eight form types only load the PLPR texts; they get no extra
                        // controls here.
                        case "-141":
                        case "-65309":
                        case "-133":
                        case "-179":
                        case "-181":
                        case "-70002":
                        case "-70008":
                        case "-170":
                            {
                                if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                {
                                    // The same PLPR texts are loaded for every listed form type,
                                    // so the context menu becomes available on each of them.
                                    string[] callaza_l_sa = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName,
                                        "CALLAZA_m_FORM_LOAD_BeforeActionFALSE_01").Split(new char[] { '|' });

                                    callaza_i_sMenu1296 = callaza_l_sa[0];
                                    callaza_i_sPLPR1 = callaza_l_sa[1];
                                    callaza_i_sPLPR9 = callaza_l_sa[2];
                                    callaza_i_sPLPR8 = callaza_l_sa[3];
                                }
                                break;
                            }
                        case "9999":
                            {
                                // Called without a licence check or an EnabledAction-independent
                                // path; it only runs when actions are enabled.
                                CALLAZA_m_HandleForm9999(pVal);
                                break;
                            }
                        case "WELRILIO_BPPL":
                            {
                                // The BPPL form is handled without a licence check; the resize
                                // handler later repositions its find and sort controls.
                                m_HandleFormBPPL(pVal);
                                break;
                            }
                        case "134":
                            {
                                // The IBAN button needs both the OBU licence and a localization
                                // code of "SK".
                                if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("OBU", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false) && this.CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "SK")
                                {
                                    // A localization code other than "SK" skips the button even
                                    // with the OBU licence.
                                    m_CreateButtonOverIBAN(ref pVal);
                                }
                                break;
                            }
                    }
                }
            }
            catch
            {
            }
            // Runs after the try block, so it is reached even when a branch above threw.
            base.CALLAZA_m_FORM_LOAD_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// On form activation, performs pending single-use actions: the journal-entry find on form
        /// 392, the outcome of the GET form on form 60090, and the handlers for forms 120060803,
        /// 120060805 and 10000006.
        /// </summary>
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (this.CALLAZA_m_EnabledAction(false))
                {
                    switch (pVal.FormTypeEx)
                    {
                        case "392":
                            {
                                // The find is done once per request: the flag and the stored
                                // transaction id are cleared before the search is triggered.
                                if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("IMPD", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false) && callaza_i_bFindOJDT)
                                {
                                    callaza_i_bFindOJDT = false;

                                    // Taken from the event's form UID, so only the form being
                                    // activated is searched.
                                    Form sboForm392 = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                                    // The form must be in find mode before the id is written into
                                    // item "5", otherwise clicking "1" would not search by it.
                                    sboForm392.Mode = BoFormMode.fm_FIND_MODE;

                                    this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(sboForm392, "5", callaza_i_sTransId);
                                    // Cleared before the click, so a later activation of form 392
                                    // does not search for the same id again.
                                    callaza_i_sTransId = "";

                                    // Clicking item "1" in find mode runs the search for the id
                                    // written into item "5".
                                    sboForm392.Items.Item("1").Click(BoCellClickType.ct_Regular);
                                }
                                break;
                            }
                        case "60090":
                            {
                                // After the GET form closes, a selection triggers the cancellation
                                // of invoice and payment, while a cancel discards the stored form
                                // and parameter so the next call starts fresh.
                                if (callaza_i_bSelectedGET && !callaza_i_bActivatedGET)
                                {
                                    // Cleared before anything else, so even when no GET form is
                                    // stored the selection is not processed again.
                                    callaza_i_bSelectedGET = false;

                                    // Without a stored GET form there is nothing to cancel, so the
                                    // selection flag is just cleared.
                                    if (callaza_i_sboFormSAPGET != null)
                                    {
                                        // Runs with the GET form still stored; this branch does
                                        // not reset callaza_i_sboFormSAPGET or the GET parameter.
                                        CALLAZA_m_StornoFakturaPlatba(ref pVal);
                                    }
                                }
                                else
                                {
                                    // Only checked when the selection branch did not apply; if
                                    // both flags are set, the selection is handled first and the
                                    // cancel waits for a later activation.
                                    if (callaza_i_bCanceledGET && !callaza_i_bActivatedGET)
                                    {
                                        callaza_i_bCanceledGET = false;
                                        // Dropping the form reference makes a later selection skip
                                        // the cancellation until a new GET form is stored.
                                        callaza_i_sboFormSAPGET = null;
                                        callaza_i_sParamGET = "";
                                    }
                                }
                                break;
                            }
                        case "120060803":
                            {
                                // "A" marks a call from activation, where the load handler passes
                                // "L".
                                CALLAZA_m_HandleF120060803(ref pVal, "A");
                                break;
                            }
                        case "120060805":
                            {
                                CALLAZA_m_HandleF120060805(ref pVal, "A");
                                break;
                            }
                        // Form 10000006 is handled only on activation; the load handler has no
                        // case for it.
                        case "10000006":
                            {
                                CALLAZA_m_HandleF10000006(ref pVal, "A");
                                break;
                            }
                    }
                }
            }
            catch
            {
            }
            // Runs for every activated form, after any pending action above.
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// After a combo selection on a cash-desk form type, hands the event to the cash-desk
        /// helper when POKL is licensed; other types only reach the base handler.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (this.CALLAZA_m_EnabledAction(false))
                {
                    switch (pVal.FormTypeEx)
                    {
                        case "170":
                        case "426":
                            {
                                if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("POKL", CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                {
                                    // Unlike the menu handlers, this branch does not check
                                    // CALLAZA_m_IsFormPokladna, so every form of type "170" or
                                    // "426" reaches the helper when POKL is licensed.
                                    CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_ComboSelectF(pVal);
                                }
                                break;
                            }
                    }
                }
            }
            catch
            {
            }
            // Called after the try block, so a swallowed helper exception does not stop the base
            // handler.
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion Protected Handlers ...

        #region Public Handlers ...

        #endregion Public Handlers ...
    }
}
