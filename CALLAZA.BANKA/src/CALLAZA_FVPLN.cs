/*
 * Runs the filter form for an outgoing bank payment run. On load, CALLAZA_m_LoadForm fills the
 * combo boxes and applies defaults from the add-on settings. On OK, the form checks the method,
 * the due date and the bank data, copies every filter into CALLAZA_p_FormParams and opens
 * CALLAZA_FDPLN. Child forms CALLAZA_FZPP, CALLAZA_FZCB and CALLAZA_FZPOB are created with this
 * form as caller, and the setter properties and shared hashtables carry their results back. Each
 * time the form is activated, the FORM_ACTIVATE handler consumes at most one return flag and
 * copies the returned values into the form items. m_SetPaymentMethod is the shared step that
 * recomputes permission, bank name and the HOkaP checkbox whenever the method changes.
 */
using System;
using System.Collections;
using System.Data;
using SAPbouiCOM;

using CALLAZA.Base;
using CALLAZA.Base.Form;

namespace CALLAZA.BANKA
{
    /// <summary>
    /// Filter screen for a bank payment batch. It collects the user's choices, checks the bank
    /// details the selected payment method needs, and hands the values through CALLAZA_p_FormParams
    /// to CALLAZA_FDPLN. It swaps data with the CALLAZA_FZPP, CALLAZA_FZCB and CALLAZA_FZPOB child
    /// forms. Each exchange uses an "active" flag the child sets, which the FORM_ACTIVATE handler
    /// reads once and clears.
    /// </summary>
    public class CALLAZA_FVPLN : CALLAZA_Form
    {
        // Fields of the form (the state its constructor and event handlers keep).
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Choose-from-list objects for the two code range boxes of each partner side. They are
        /// created in CALLAZA_m_LoadForm: the Dod pair is limited to CardType S and the Odb pair to
        /// CardType C. The Odb pair is created only when one of the three customer-related settings
        /// is Y, so it stays null otherwise.
        /// </summary>
        private SAPbouiCOM.ChooseFromList callaza_i_sboCFL_DodDo, callaza_i_sboCFL_DodOd, callaza_i_sboCFL_OdbDo, callaza_i_sboCFL_OdbOd;
        /// <summary>
        /// Filter values handed to CALLAZA_FDPLN through CALLAZA_p_FormParams. CALLAZA_m_Continue
        /// rewrites it on every accepted OK press. Unticking HPob also blanks its CALLAZA_EPob
        /// entry, which can add that key before the table is seeded.
        /// </summary>
        private Hashtable callaza_i_htFormParams;
        /// <summary>
        /// callaza_i_bActiveFDPLN is the return flag for CALLAZA_FDPLN. Each CPRJLoad flag makes
        /// its project combo fill its list only once, on the first click. callaza_i_bPermission is
        /// recomputed by m_SetPaymentMethod and gates the OK button without showing any message.
        /// </summary>
        private bool callaza_i_bActiveFDPLN, callaza_i_bCPRJLoadDo, callaza_i_bCPRJLoadOd, callaza_i_bPermission;

        #region Variables

        /// <summary>
        /// Shared with CALLAZA_FZCB. It holds the keys ITEM, DATA, SELECT and TITLE, and is filled
        /// by m_GetFZCB.
        /// </summary>
        private Hashtable _htFParamsFZCB = new Hashtable();
        /// <summary>
        /// Selected supplier groups, keyed by group code. Their keys become the CALLAZA_CSkup
        /// parameter.
        /// </summary>
        private Hashtable _htBSkup = new Hashtable();
        /// <summary>
        /// Selected customer groups, keyed by group code. Their keys become the CALLAZA_CSkupO
        /// parameter.
        /// </summary>
        private Hashtable _htBSkupO = new Hashtable();

        /// <summary>
        /// Shared with CALLAZA_FZPOB. It holds the keys DATA and SELECT.
        /// </summary>
        private Hashtable _htFParamsFZPOB = new Hashtable();
        /// <summary>
        /// Selected branches, keyed by branch code. Their keys become the CALLAZA_EPob parameter,
        /// but only while HPob is Y.
        /// </summary>
        private Hashtable _htPob = new Hashtable();
        /// <summary>
        /// Return flag for CALLAZA_FZPOB. m_GetFZPOB clears it before the form opens, and the
        /// activate handler consumes it.
        /// </summary>
        private bool _bActiveFZPOB = false;

        /// <summary>
        /// Set once at the very end of CALLAZA_m_LoadForm from m_GetDatumIBAN and exposed read-only
        /// through p_DatumIBAN. If any earlier step of loading throws, the catch skips this
        /// assignment and the value stays empty.
        /// </summary>
        private string _sDatumIBAN = "";

        //PP
        private bool _bActiveFZPP = false;
        /// <summary>
        /// Set by CALLAZA_FZPP through the write-only properties below. These values are copied and
        /// then cleared on the next activation.
        /// </summary>
        private string _sSeriesPP = "";
        private string _sGroupedPP = "";
        private string _sInstPPP = "";

        //ZP
        private bool _bActiveFZCB = false;

        /// <summary>
        /// Query templates loaded once from the form's SQL source file. Each one has a
        /// callaza_parameter placeholder that is swapped out through m_SqlValue before it runs.
        /// </summary>
        private string callaza_i_sSelectBanka = "";
        private string callaza_i_sSelectStrOut = "";
        private string callaza_i_sSelectValidMe = "";
        private string callaza_i_sSelectPredbDavka = "";
        private string callaza_i_sSelectValidMe2 = "";
        private string callaza_i_sSelectOBPL = "";
        private string callaza_i_sSelectVV_Ucet = "";
        private string callaza_i_sSelectVV_OCRG = "";
        private string callaza_i_sSelectOPRJ = "";

        #endregion

        #region Constructor

        /// <summary>
        /// Logic for Executing Forms.
        /// 
        /// Contructor Method.
        /// </summary>
        /// <param name="callaza_a_clsAddOn">Provides capabilities to manage this add-on, to connect to company database, to be notified when a global event happen, etc.</param>
        /// <param name="callaza_a_sFormName">Provides the name of this form with its file extension.</param>
        /// <param name="callaza_a_ParentObject">Participant object for who the event will forward.</param>
        public CALLAZA_FVPLN(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // The fixed form name is the key that CALLAZA_Lang uses to look up this form's
            // messages in every validation step.
            callaza_i_sFormName = "CALLAZA_FVPLN";

            callaza_i_sErrMsg = string.Empty;

            // Holds the item positions recorded by the first resize event and reused by every
            // later one.
            callaza_i_htResize = new Hashtable();

            callaza_i_htFormParams = new Hashtable();
            // Must be assigned before the query reads below, because CALLAZA_p_Bussiness resolves
            // through callaza_i_clsAddOn on each access.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // The numbers are positions of queries in the form's SQL source file. Queries 92 and
            // 95 are read later in CALLAZA_m_LoadForm instead. The templates are loaded here once
            // so that the event handlers only substitute their placeholder before running them.
            callaza_i_sSelectBanka = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectStrOut = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectValidMe = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectPredbDavka = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectValidMe2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectOBPL = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
            callaza_i_sSelectVV_Ucet = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 91);
            callaza_i_sSelectVV_OCRG = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 93);
            callaza_i_sSelectOPRJ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 94);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Provide capabilities to access to AddOn properties and methods.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Not cached: every access goes through the add-on, so this property only works once
        /// callaza_i_clsAddOn is set.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// Provides capabilities to pass main form's values to them to perform the necessary actions.
        /// </summary>
        public Hashtable CALLAZA_p_FormParams
        {
            get { return callaza_i_htFormParams; }
        }

        /// <summary>
        /// Write-only flags and values: child forms can set them, and only this class reads them,
        /// inside the activate handler.
        /// </summary>
        public bool CALLAZA_p_ActiveFDPLN
        {
            set { callaza_i_bActiveFDPLN = value; }
        }

        public bool CALLAZA_p_ActiveFZPP
        {
            set { _bActiveFZPP = value; }
        }

        public string CALLAZA_p_SeriesPP
        {
            set { _sSeriesPP = value; }
        }

        public string CALLAZA_p_GroupedPP
        {
            set { _sGroupedPP = value; }
        }

        /// <summary>
        /// Returns the same table instance that m_GetFZCB fills, so this form and the child see one
        /// object rather than a copy.
        /// </summary>
        public Hashtable CALLAZA_p_FParamsFZCB
        {
            get { return _htFParamsFZCB; }
        }

        public bool CALLAZA_p_ActiveFZCB
        {
            set { _bActiveFZCB = value; }
        }

        /// <summary>
        /// Same shared-instance rule as CALLAZA_p_FParamsFZCB, for the branch picker.
        /// </summary>
        public Hashtable CALLAZA_p_FParamsFZPOB
        {
            get { return _htFParamsFZPOB; }
        }
        public bool CALLAZA_p_ActiveFZPOB { set { _bActiveFZPOB = value; } }

        public string p_DatumIBAN { get { return _sDatumIBAN; } }
        public string CALLAZA_p_InstPPP { set { _sInstPPP = value; } }

        #endregion

        #region Form Events


        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Form setup runs before the base load event, so the base handler sees the items
            // already filled and defaulted.
            CALLAZA_m_LoadForm();

            // Call the parent event virtual method.
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The first resize only records positions: both group labels take the left edge of
                // CALLAZA_LDat, and the project label's top is kept. Every later resize puts those
                // back. It also pins each count box flush to the right edge of its group box; for
                // example, ESkup at Left 200 and Width 150 puts ESkupX at 350.
                if (callaza_i_bResize)
                {
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LSkup").Left = (int)callaza_i_htResize["CALLAZA_LSkup_L"];
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LSkupO").Left = (int)callaza_i_htResize["CALLAZA_LSkupO_L"];

                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_ESkupX").Left = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_ESkup").Left + base.CALLAZA_p_SboForm.Items.Item("CALLAZA_ESkup").Width;
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_ESkuOX").Left = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_ESkupO").Left + base.CALLAZA_p_SboForm.Items.Item("CALLAZA_ESkupO").Width;

                    // The five project-row items share the recorded top and take their left edges
                    // from the matching date-row items. This lines the project range up column by
                    // column under the date range.
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPrj").Top = (int)callaza_i_htResize["CALLAZA_LPrj_T"];
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPrjOd").Top = (int)callaza_i_htResize["CALLAZA_LPrj_T"];
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPrjDo").Top = (int)callaza_i_htResize["CALLAZA_LPrj_T"];
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPrjOd").Top = (int)callaza_i_htResize["CALLAZA_LPrj_T"];
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPrjDo").Top = (int)callaza_i_htResize["CALLAZA_LPrj_T"];
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPrj").Left = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDat").Left;
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPrjOd").Left = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDatOd").Left;
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPrjDo").Left = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDatDo").Left;
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPrjOd").Left = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_EDatOd").Left;
                    base.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPrjDo").Left = base.CALLAZA_p_SboForm.Items.Item("CALLAZA_EDatDo").Left;
                }
                else
                {
                    // The flag is set only after all three positions are stored, so the restore
                    // branch never reads a missing key on the normal path.
                    callaza_i_htResize.Add("CALLAZA_LSkup_L", base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDat").Left);
                    callaza_i_htResize.Add("CALLAZA_LSkupO_L", base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDat").Left);
                    callaza_i_htResize.Add("CALLAZA_LPrj_T", base.CALLAZA_p_SboForm.Items.Item("CALLAZA_LPrj").Top);
                    callaza_i_bResize = true;
                }
            }
            catch { }

            // Sits outside the try, so it runs even when a missing item makes the layout code
            // throw. This call is what assigns the out parameter BubbleEvent.
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            string callaza_l_sDoc;
            System.Data.DataTable callaza_l_dt;

            // The branches are chained with else if, so one activation handles at most one
            // returning child; any other raised flag waits for the next activation. Each flag is
            // cleared before its values are used, so a failure inside a branch, which the empty
            // catch swallows, is not replayed on the next activation.
            try
            {
                // Coming back from CALLAZA_FDPLN resets the prepared-batch link and the due date,
                // so a new run can be set up. It also unlocks method and currency again.
                if (callaza_i_bActiveFDPLN)
                {
                    callaza_i_bActiveFDPLN = false;

                    // Clearing CALLAZA_EPD drops the link to the prepared batch;
                    // CALLAZA_m_Continue passes this item on as CALLAZA_CPD.
                    CALLAZA_p_Items["CALLAZA_EPD"].CALLAZA_p_ValueConverted = "";

                    ArrayList callaza_l_vrat = new ArrayList();
                    callaza_l_vrat.Add("CALLAZA_CMet");
                    callaza_l_vrat.Add("CALLAZA_CMen");

                    // Returns to fixed-date mode with an empty, editable date field that has the
                    // focus. EZDS is left as it was.
                    CALLAZA_p_Items["CALLAZA_HDle"].CALLAZA_p_ValueConverted = "N";
                    CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_ValueConverted = "";
                    CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_SboItem.Enabled = true;
                    base.CALLAZA_p_SboForm.ActiveItem = "CALLAZA_EDSpl";

                    // Unlocks the method and currency combos, which the FZPP branch locks while a
                    // prepared batch is chosen.
                    CALLAZA_m_SwitchItemsEnable(callaza_l_vrat, true);
                }
                else if (_bActiveFZPP)
                {
                    _bActiveFZPP = false;

                    string callaza_l_sSeries = _sSeriesPP;
                    string callaza_l_sGroup = _sGroupedPP;
                    string callaza_l_sPrpInst = _sInstPPP;
                    _sSeriesPP = "";
                    _sGroupedPP = "";
                    _sInstPPP = "";

                    // The series goes into CALLAZA_EPD even when it is empty, which unlinks any
                    // earlier batch.
                    CALLAZA_p_Items["CALLAZA_EPD"].CALLAZA_p_ValueConverted = callaza_l_sSeries;

                    ArrayList callaza_l_vrat = new ArrayList();
                    callaza_l_vrat.Add("CALLAZA_CMet");
                    callaza_l_vrat.Add("CALLAZA_CMen");

                    // An empty series means no prepared batch was picked. The else branch then
                    // resets the due-date fields to fixed-date mode, and method and currency stay
                    // editable.
                    if (callaza_l_sSeries != "")
                    {
                        // Each value goes through m_SqlValue, so a quote inside it cannot end the
                        // SQL literal; for example, a series A'1 is inserted as A''1.
                        callaza_l_sDoc = callaza_i_sSelectPredbDavka.Replace("callaza_parameter1", m_SqlValue(callaza_l_sSeries));
                        callaza_l_sDoc = callaza_l_sDoc.Replace("callaza_parameter2", m_SqlValue(callaza_l_sGroup));
                        callaza_l_sDoc = callaza_l_sDoc.Replace("callaza_parameter3", m_SqlValue(callaza_l_sPrpInst));
                        callaza_l_dt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sDoc, true);

                        // When the query returns no row, method, currency, due date and grouping
                        // keep what they held before. Only the filters reset further down still
                        // change.
                        if (callaza_l_dt.Rows.Count > 0)
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CMet", callaza_l_dt.Rows[0]["U_WELRILIO_PayMethCod"].ToString());
                            // Called directly so that permission, bank name and the HOkaP checkbox
                            // follow the loaded method. Because it resets HOkaP to N and enables
                            // it only for some modules, the InstP value further down must be
                            // applied after it and only when the box ended up enabled.
                            m_SetPaymentMethod(CALLAZA_p_Items["CALLAZA_CMet"].CALLAZA_p_ValueConverted);
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_CMen", callaza_l_dt.Rows[0]["U_WELRILIO_DocCur"].ToString());

                            // An empty DateReq selects day-count mode: HDle is ticked, the fixed
                            // date is cleared and disabled, and EZDS gets the U_WELRILIO_ZDS
                            // setting. Otherwise the stored date goes into EDSpl, EZDS is set to 0
                            // and locked, and the date field stays editable.
                            if (callaza_l_dt.Rows[0]["U_WELRILIO_DateReq"].ToString() == "")
                            {
                                CALLAZA_p_Items["CALLAZA_HDle"].CALLAZA_p_ValueConverted = "Y";
                                CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_ValueConverted = "";
                                CALLAZA_p_Items["CALLAZA_EZDS"].CALLAZA_p_ValueConverted = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_ZDS"].ToString();
                                // Focus is moved to CALLAZA_CMet before the two fields change
                                // their enabled state, so neither field being toggled holds the
                                // focus at that moment.
                                base.CALLAZA_p_SboForm.ActiveItem = "CALLAZA_CMet";
                                CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_SboItem.Enabled = false;
                                CALLAZA_p_Items["CALLAZA_EZDS"].CALLAZA_p_SboItem.Enabled = true;
                            }
                            else
                            {
                                CALLAZA_p_Items["CALLAZA_HDle"].CALLAZA_p_ValueConverted = "N";
                                CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_ValueConverted = callaza_l_dt.Rows[0]["U_WELRILIO_DateReq"].ToString();
                                CALLAZA_p_Items["CALLAZA_EZDS"].CALLAZA_p_ValueConverted = "0";
                                base.CALLAZA_p_SboForm.ActiveItem = "CALLAZA_CMet";
                                CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_SboItem.Enabled = true;
                                CALLAZA_p_Items["CALLAZA_EZDS"].CALLAZA_p_SboItem.Enabled = false;
                            }

                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_HGrp", callaza_l_dt.Rows[0]["U_WELRILIO_Grouped"].ToString());
                            if (CALLAZA_p_Items["CALLAZA_HOkaP"].CALLAZA_p_SboItem.Enabled)
                            {
                                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_HOkaP", callaza_l_dt.Rows[0]["U_WELRILIO_InstP"].ToString());
                            }
                        }

                        CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_l_dt);
                    }
                    else
                    {
                        CALLAZA_p_Items["CALLAZA_HDle"].CALLAZA_p_ValueConverted = "N";
                        CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_ValueConverted = "";
                        CALLAZA_p_Items["CALLAZA_EZDS"].CALLAZA_p_ValueConverted = "0";
                        base.CALLAZA_p_SboForm.ActiveItem = "CALLAZA_CMet";
                        CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_EZDS"].CALLAZA_p_SboItem.Enabled = false;
                    }

                    // From here on, every return from CALLAZA_FZPP resets the partner filters,
                    // with or without a series. The supplier side is ticked, its range, group
                    // combo and group text are emptied, and _htBSkup is cleared, so no earlier
                    // selection carries into the batch.
                    base.CALLAZA_p_SboForm.ActiveItem = "CALLAZA_CMet";

                    CALLAZA_p_Items["CALLAZA_HDod"].CALLAZA_p_ValueConverted = "Y";

                    CALLAZA_p_Items["CALLAZA_EDodOd"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_EDodDo"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_CSkup"].CALLAZA_p_SboItem.Enabled = true;


                    CALLAZA_p_Items["CALLAZA_EDodOd"].CALLAZA_p_ValueConverted = "";
                    CALLAZA_p_Items["CALLAZA_EDodDo"].CALLAZA_p_ValueConverted = "";
                    CALLAZA_p_Items["CALLAZA_CSkup"].CALLAZA_p_ValueConverted = "";
                    CALLAZA_p_Items["CALLAZA_BSkup"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_ESkup"].CALLAZA_p_ValueConverted = "";
                    // 0x is the count shown beside ESkup when no group is selected. The FZCB
                    // branch below writes the count the same way, for example 2x for two groups.
                    CALLAZA_p_Items["CALLAZA_ESkupX"].CALLAZA_p_ValueConverted = "0x";
                    _htBSkup.Clear();

                    // The customer side is reset only when its checkbox is enabled, which
                    // CALLAZA_m_LoadForm does when one of the three customer settings is Y.
                    // Otherwise its state is left untouched.
                    if (CALLAZA_p_Items["CALLAZA_HOdb"].CALLAZA_p_SboItem.Enabled)
                    {
                        CALLAZA_p_Items["CALLAZA_HOdb"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_EOdbOd"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_EOdbDo"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_CSkupO"].CALLAZA_p_SboItem.Enabled = true;

                        CALLAZA_p_Items["CALLAZA_HOdb"].CALLAZA_p_ValueConverted = "Y";
                        CALLAZA_p_Items["CALLAZA_EOdbOd"].CALLAZA_p_ValueConverted = "";
                        CALLAZA_p_Items["CALLAZA_EOdbDo"].CALLAZA_p_ValueConverted = "";
                        CALLAZA_p_Items["CALLAZA_CSkupO"].CALLAZA_p_ValueConverted = "";
                        CALLAZA_p_Items["CALLAZA_BSkupO"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_ESkupO"].CALLAZA_p_ValueConverted = "";
                        CALLAZA_p_Items["CALLAZA_ESkuOX"].CALLAZA_p_ValueConverted = "0x";
                        _htBSkupO.Clear();
                    }

                    // In filter mode D, each side's method combo is usable only while that side's
                    // checkbox is ticked, and an unticked side loses its method. In any other mode
                    // both combos are disabled but keep their values.
                    if (CALLAZA_p_Items["CALLAZA_CFltPM"].CALLAZA_p_ValueConverted == "D")
                    {
                        if (!CALLAZA_p_Items["CALLAZA_HDod"].CALLAZA_p_SboCheckBox.Checked)
                            CALLAZA_p_Items["CALLAZA_CDodPM"].CALLAZA_p_ValueConverted = "";
                        if (!CALLAZA_p_Items["CALLAZA_HOdb"].CALLAZA_p_SboCheckBox.Checked)
                            CALLAZA_p_Items["CALLAZA_COdbPM"].CALLAZA_p_ValueConverted = "";

                        CALLAZA_p_Items["CALLAZA_CDodPM"].CALLAZA_p_SboItem.Enabled = CALLAZA_p_Items["CALLAZA_HDod"].CALLAZA_p_SboCheckBox.Checked;
                        CALLAZA_p_Items["CALLAZA_COdbPM"].CALLAZA_p_SboItem.Enabled = CALLAZA_p_Items["CALLAZA_HOdb"].CALLAZA_p_SboCheckBox.Checked;
                    }
                    else
                    {
                        CALLAZA_p_Items["CALLAZA_CDodPM"].CALLAZA_p_SboItem.Enabled = false;
                        CALLAZA_p_Items["CALLAZA_COdbPM"].CALLAZA_p_SboItem.Enabled = false;
                    }

                    // The branch filter is dropped as well, so that _htPob, CALLAZA_EPob and HPob
                    // agree again.
                    CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "N";
                    CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = "";
                    _htPob.Clear();

                    // Method and currency stay locked when a series was chosen, because they came
                    // from the prepared batch; with an empty series they are unlocked.
                    CALLAZA_m_SwitchItemsEnable(callaza_l_vrat, callaza_l_sSeries == "");

                    // Clicks whichever due-date field is enabled in the chosen mode, so the user
                    // continues typing there.
                    if (CALLAZA_p_Items["CALLAZA_HDle"].CALLAZA_p_SboCheckBox.Checked)
                    {
                        CALLAZA_p_Items["CALLAZA_EZDS"].CALLAZA_p_SboItem.Click(BoCellClickType.ct_Regular);
                    }
                    else
                    {
                        CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_SboItem.Click(BoCellClickType.ct_Regular);
                    }
                }
                else if (_bActiveFZCB)
                {
                    _bActiveFZCB = false;

                    // ITEM tells whether the supplier button or the customer button opened
                    // CALLAZA_FZCB. Any value other than BSkupO is treated as the supplier side.
                    if (_htFParamsFZCB["ITEM"].ToString() == "CALLAZA_BSkupO")
                    {
                        CALLAZA_p_Items["CALLAZA_ESkupO"].CALLAZA_p_ValueConverted = "";
                        CALLAZA_p_Items["CALLAZA_ESkuOX"].CALLAZA_p_ValueConverted = "0x";
                    }
                    else
                    {
                        CALLAZA_p_Items["CALLAZA_ESkup"].CALLAZA_p_ValueConverted = "";
                        CALLAZA_p_Items["CALLAZA_ESkupX"].CALLAZA_p_ValueConverted = "0x";
                    }

                    // DATA is the group table that m_GetFZCB passed in, so it already holds what
                    // the user picked. Its keys are sorted as text and joined with |, and the
                    // count is shown with an x. For string keys 7, 10 and 3 the text is 10|3|7,
                    // and the count box shows 3x.
                    Hashtable callaza_l_htTmpZ = (Hashtable)(_htFParamsFZCB["DATA"]);

                    if (callaza_l_htTmpZ.Count > 0)
                    {
                        ArrayList callaza_l_alKeys = new ArrayList(callaza_l_htTmpZ.Keys);
                        callaza_l_alKeys.Sort();
                        int callaza_l_iCyk = 0;
                        string callaza_l_sSkupina = "";

                        // The loop variable is typed string, so each key must be a string. Any
                        // other key type throws, the outer catch drops the error, and the fields
                        // stay as cleared above.
                        foreach (string callaza_l_sTmp in callaza_l_alKeys)
                        {
                            callaza_l_iCyk++;
                            callaza_l_sSkupina = callaza_l_sSkupina + callaza_l_sTmp + "|";
                        }

                        if (callaza_l_sSkupina != "")
                        {
                            // Cuts the separator that follows the last key.
                            callaza_l_sSkupina = callaza_l_sSkupina.Substring(0, callaza_l_sSkupina.Length - 1);
                        }

                        if (_htFParamsFZCB["ITEM"].ToString() == "CALLAZA_BSkupO")
                        {
                            CALLAZA_p_Items["CALLAZA_ESkupO"].CALLAZA_p_ValueConverted = callaza_l_sSkupina;
                            CALLAZA_p_Items["CALLAZA_ESkuOX"].CALLAZA_p_ValueConverted = callaza_l_iCyk.ToString() + "x";
                        }
                        else
                        {
                            CALLAZA_p_Items["CALLAZA_ESkup"].CALLAZA_p_ValueConverted = callaza_l_sSkupina;
                            CALLAZA_p_Items["CALLAZA_ESkupX"].CALLAZA_p_ValueConverted = callaza_l_iCyk.ToString() + "x";
                        }
                    }
                }
                else if (_bActiveFZPOB)
                {
                    _bActiveFZPOB = false;

                    // The branch filter starts cleared and unticked. It is ticked again only if
                    // the returned table holds at least one branch, so an empty selection turns
                    // the branch filter off.
                    CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "N";
                    CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = "";

                    Hashtable callaza_l_htTmpPob = (Hashtable)(_htFParamsFZPOB["DATA"]);

                    if (callaza_l_htTmpPob.Count > 0)
                    {
                        ArrayList callaza_l_alKeys = new ArrayList(callaza_l_htTmpPob.Keys);
                        callaza_l_alKeys.Sort();
                        int callaza_l_iCyk = 0;
                        string callaza_l_sPob = "";

                        foreach (string callaza_l_sTmp in callaza_l_alKeys)
                        {
                            callaza_l_iCyk++;
                            callaza_l_sPob = callaza_l_sPob + callaza_l_sTmp + "|";
                        }

                        if (callaza_l_sPob != "")
                        {
                            callaza_l_sPob = callaza_l_sPob.Substring(0, callaza_l_sPob.Length - 1);
                        }

                        // Same sorted, |-joined text as the group case, but with no count. This
                        // text is only shown on the form; CALLAZA_m_Continue builds the branch
                        // parameter from _htPob's keys with commas.
                        CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = callaza_l_sPob;
                        CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "Y";
                    }
                }
            }
            catch { }

            // Outside the try, so the base class always processes the activation, even when a
            // branch failed.
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    // The project combos are filled lazily: on the first click the OPRJ query
                    // loads the values, and the flag is set afterwards. A loading indicator with
                    // this form's _01 click message is shown meanwhile. The flag is set only after
                    // the fill succeeds, so a failed load is tried again on the next click.
                    case "CALLAZA_CPrjOd":
                        if (!callaza_i_bCPRJLoadOd)
                        {
                            #region "LOAD"

                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_CLICK_BeforeActionTRUE_01");
                            base.CALLAZA_m_LoadingBegin(callaza_i_sErrMsg);

                            base.CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboComboBox, callaza_i_sSelectOPRJ, false);
                            callaza_i_bCPRJLoadOd = true;

                            #endregion
                        }
                        break;

                    // Same lazy fill for the upper bound of the project range, with its own flag,
                    // so each combo loads once.
                    case "CALLAZA_CPrjDo":
                        if (!callaza_i_bCPRJLoadDo)
                        {
                            #region "LOAD"

                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_CLICK_BeforeActionTRUE_01");
                            base.CALLAZA_m_LoadingBegin(callaza_i_sErrMsg);

                            base.CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboComboBox, callaza_i_sSelectOPRJ, false);
                            callaza_i_bCPRJLoadDo = true;

                            #endregion
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Runs after every click on any item, including clicks on combos that are already
                // filled, where no loading began.
                base.CALLAZA_m_LoadingEnd();
            }

            // Not reached when the rethrow above fires, so in that case the base click handler is
            // skipped and the exception leaves this method.
            base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// The chosen CardCode is written to the edit box whose ID comes from the CFL ID by
        /// replacing "_CFL_" with "_E". For example CALLAZA_CFL_DodOd gives CALLAZA_EDodOd, so a
        /// new CFL has to follow that naming for this to work. Every failure is swallowed.
        /// </summary>
        protected override void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                IChooseFromListEvent oCFLEvento = (IChooseFromListEvent)pVal;
                string sCFL_ID = oCFLEvento.ChooseFromListUID;
                ChooseFromList oCFL = CALLAZA_p_SboForm.ChooseFromLists.Item(sCFL_ID);
                SAPbouiCOM.DataTable callaza_l_dtVysledok = oCFLEvento.SelectedObjects;

                // A null selection writes nothing, and the base handler still runs.
                if (callaza_l_dtVysledok != null)
                {
                    try
                    {
                        string callaza_l_sNazovPole = oCFL.UniqueID.Replace("_CFL_", "_E");
                        // Only the first selected row's CardCode is used, even if the list allowed
                        // several rows.
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, callaza_l_sNazovPole, callaza_l_dtVysledok.GetValue("CardCode", 0).ToString());
                    }
                    catch { }
                }
            }
            catch { }

            base.CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_CMet":
                        // Every pick in the method combo reruns m_SetPaymentMethod, which resets
                        // permission and HOkaP before setting them for the new method.
                        m_SetPaymentMethod(CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted);
                        break;

                    case "CALLAZA_CMen":
                        {
                            // Only the message matters here: the returned ISO code is discarded,
                            // and the choice is kept even when a message appears. The same check
                            // runs again on OK when no other bank check has failed.
                            CALLAZA_p_Bussiness.CALLAZA_m_GetISOCurrCod(CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted, out callaza_i_sErrMsg);
                            if (callaza_i_sErrMsg != "")
                            {
                                CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                        break;

                    case "CALLAZA_CFltPM":
                        // Applies, right when the mode changes, the same checkbox-driven rule that
                        // the activate handler uses for the two method combos.
                        if (CALLAZA_p_Items["CALLAZA_CFltPM"].CALLAZA_p_ValueConverted == "D")
                        {
                            if (!CALLAZA_p_Items["CALLAZA_HDod"].CALLAZA_p_SboCheckBox.Checked)
                                CALLAZA_p_Items["CALLAZA_CDodPM"].CALLAZA_p_ValueConverted = "";
                            if (!CALLAZA_p_Items["CALLAZA_HOdb"].CALLAZA_p_SboCheckBox.Checked)
                                CALLAZA_p_Items["CALLAZA_COdbPM"].CALLAZA_p_ValueConverted = "";

                            CALLAZA_p_Items["CALLAZA_CDodPM"].CALLAZA_p_SboItem.Enabled = CALLAZA_p_Items["CALLAZA_HDod"].CALLAZA_p_SboCheckBox.Checked;
                            CALLAZA_p_Items["CALLAZA_COdbPM"].CALLAZA_p_SboItem.Enabled = CALLAZA_p_Items["CALLAZA_HOdb"].CALLAZA_p_SboCheckBox.Checked;
                        }
                        else
                        {
                            CALLAZA_p_Items["CALLAZA_CDodPM"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_COdbPM"].CALLAZA_p_SboItem.Enabled = false;
                        }
                        break;
                }
            }
            catch { }

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    // Ticking the supplier box only re-enables the range, group combo and group
                    // button. Unticking first moves the focus to CALLAZA_CMet, then empties and
                    // disables those fields and clears _htBSkup, so nothing of the old selection
                    // reaches CALLAZA_m_Continue.
                    case "CALLAZA_HDod":
                        if (CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboCheckBox.Checked)
                        {
                            CALLAZA_p_Items["CALLAZA_EDodOd"].CALLAZA_p_SboItem.Enabled = true;
                            CALLAZA_p_Items["CALLAZA_EDodDo"].CALLAZA_p_SboItem.Enabled = true;
                            CALLAZA_p_Items["CALLAZA_CSkup"].CALLAZA_p_SboItem.Enabled = true;
                            CALLAZA_p_Items["CALLAZA_BSkup"].CALLAZA_p_SboItem.Enabled = true;
                        }
                        else
                        {
                            base.CALLAZA_p_SboForm.ActiveItem = "CALLAZA_CMet";
                            CALLAZA_p_Items["CALLAZA_EDodOd"].CALLAZA_p_ValueConverted = "";
                            CALLAZA_p_Items["CALLAZA_EDodDo"].CALLAZA_p_ValueConverted = "";
                            CALLAZA_p_Items["CALLAZA_CSkup"].CALLAZA_p_ValueConverted = "";
                            CALLAZA_p_Items["CALLAZA_EDodOd"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_EDodDo"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_CSkup"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_ESkup"].CALLAZA_p_ValueConverted = "";
                            CALLAZA_p_Items["CALLAZA_ESkupX"].CALLAZA_p_ValueConverted = "0x";
                            CALLAZA_p_Items["CALLAZA_BSkup"].CALLAZA_p_SboItem.Enabled = false;
                            _htBSkup.Clear();
                        }

                        // Only the supplier's method combo is adjusted here; the customer one
                        // keeps its state.
                        if (CALLAZA_p_Items["CALLAZA_CFltPM"].CALLAZA_p_ValueConverted == "D")
                        {
                            if (!CALLAZA_p_Items["CALLAZA_HDod"].CALLAZA_p_SboCheckBox.Checked)
                                CALLAZA_p_Items["CALLAZA_CDodPM"].CALLAZA_p_ValueConverted = "";

                            CALLAZA_p_Items["CALLAZA_CDodPM"].CALLAZA_p_SboItem.Enabled = CALLAZA_p_Items["CALLAZA_HDod"].CALLAZA_p_SboCheckBox.Checked;
                        }
                        else
                        {
                            CALLAZA_p_Items["CALLAZA_CDodPM"].CALLAZA_p_SboItem.Enabled = false;
                        }
                        break;

                    // Mirror of the supplier case for the customer fields, the count box ESkuOX
                    // and _htBSkupO.
                    case "CALLAZA_HOdb":
                        if (CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboCheckBox.Checked)
                        {
                            CALLAZA_p_Items["CALLAZA_EOdbOd"].CALLAZA_p_SboItem.Enabled = true;
                            CALLAZA_p_Items["CALLAZA_EOdbDo"].CALLAZA_p_SboItem.Enabled = true;
                            CALLAZA_p_Items["CALLAZA_CSkupO"].CALLAZA_p_SboItem.Enabled = true;
                            CALLAZA_p_Items["CALLAZA_BSkupO"].CALLAZA_p_SboItem.Enabled = true;
                        }
                        else
                        {
                            base.CALLAZA_p_SboForm.ActiveItem = "CALLAZA_CMet";
                            CALLAZA_p_Items["CALLAZA_EOdbOd"].CALLAZA_p_ValueConverted = "";
                            CALLAZA_p_Items["CALLAZA_EOdbDo"].CALLAZA_p_ValueConverted = "";
                            CALLAZA_p_Items["CALLAZA_CSkupO"].CALLAZA_p_ValueConverted = "";
                            CALLAZA_p_Items["CALLAZA_EOdbOd"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_EOdbDo"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_CSkupO"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_ESkupO"].CALLAZA_p_ValueConverted = "";
                            CALLAZA_p_Items["CALLAZA_ESkuOX"].CALLAZA_p_ValueConverted = "0x";
                            CALLAZA_p_Items["CALLAZA_BSkupO"].CALLAZA_p_SboItem.Enabled = false;
                            _htBSkupO.Clear();
                        }

                        if (CALLAZA_p_Items["CALLAZA_CFltPM"].CALLAZA_p_ValueConverted == "D")
                        {
                            if (!CALLAZA_p_Items["CALLAZA_HOdb"].CALLAZA_p_SboCheckBox.Checked)
                                CALLAZA_p_Items["CALLAZA_COdbPM"].CALLAZA_p_ValueConverted = "";

                            CALLAZA_p_Items["CALLAZA_COdbPM"].CALLAZA_p_SboItem.Enabled = CALLAZA_p_Items["CALLAZA_HOdb"].CALLAZA_p_SboCheckBox.Checked;
                        }
                        else
                        {
                            CALLAZA_p_Items["CALLAZA_COdbPM"].CALLAZA_p_SboItem.Enabled = false;
                        }

                        break;

                    // HDle switches between the two due-date modes. Ticked means a day count in
                    // EZDS, defaulting to the U_WELRILIO_ZDS setting, with the fixed date
                    // disabled. Unticked means a fixed date in EDSpl with EZDS at 0 and locked. In
                    // both cases the fixed date is cleared.
                    case "CALLAZA_HDle":
                        if (CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboCheckBox.Checked)
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EDSpl", "");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EZDS", CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_ZDS"].ToString());
                            base.CALLAZA_p_SboForm.ActiveItem = "CALLAZA_CMet";

                            CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_EZDS"].CALLAZA_p_SboItem.Enabled = true;
                        }
                        else
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EDSpl", "");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EZDS", "0");
                            base.CALLAZA_p_SboForm.ActiveItem = "CALLAZA_CMet";

                            CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_SboItem.Enabled = true;
                            CALLAZA_p_Items["CALLAZA_EZDS"].CALLAZA_p_SboItem.Enabled = false;

                            // Clicking the date field lets the user type the fixed date at once.
                            CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_SboItem.Click(BoCellClickType.ct_Regular);
                        }
                        break;

                    // Item 3 starts the run. The checks run in order, and the first failure ends
                    // the press. A method must be chosen. Its module must be permitted, and this
                    // check fails silently. In fixed-date mode a due date must be given and must
                    // not be before today. In mode D each ticked side needs its method. Finally
                    // CALLAZA_m_SpecificValidation checks the bank data and the currency.
                    case "3":
                        if (CALLAZA_p_Items["CALLAZA_CMet"].CALLAZA_p_ValueConverted == "")
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            break;
                        }

                        //NoOpc - ak nie je akt. modul
                        if (!callaza_i_bPermission)
                            break;

                        bool callaza_l_bCont = true;

                        if (callaza_l_bCont)
                        {
                            // In fixed-date mode an empty due date is rejected; in day-count mode
                            // the date field is not checked at all.
                            if (!CALLAZA_p_Items["CALLAZA_HDle"].CALLAZA_p_SboCheckBox.Checked && CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_ValueConverted == "")
                            {
                                callaza_l_bCont = false;
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_02");
                                CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                            else if (!CALLAZA_p_Items["CALLAZA_HDle"].CALLAZA_p_SboCheckBox.Checked)
                            {
                                string callaza_l_sSplatnost = CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_ValueConverted;
                                string callaza_l_sDatumDnes = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);

                                // Both strings are turned into integers by CALLAZA_m_ParseInt and
                                // compared, so they must share a digit layout in which a larger
                                // number is a later day. A due date equal to today passes because
                                // the test is strictly greater.
                                if (CALLAZA_m_ParseInt(callaza_l_sDatumDnes) > CALLAZA_m_ParseInt(callaza_l_sSplatnost))
                                {
                                    callaza_l_bCont = false;
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_03");
                                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }

                            if (callaza_l_bCont && CALLAZA_p_Items["CALLAZA_CFltPM"].CALLAZA_p_ValueConverted == "D")
                            {
                                // Either ticked side without its own method blocks the run with
                                // one shared message (_04).
                                if ((CALLAZA_p_Items["CALLAZA_HDod"].CALLAZA_p_SboCheckBox.Checked && CALLAZA_p_Items["CALLAZA_CDodPM"].CALLAZA_p_ValueConverted == "") ||
                                    (CALLAZA_p_Items["CALLAZA_HOdb"].CALLAZA_p_SboCheckBox.Checked && CALLAZA_p_Items["CALLAZA_COdbPM"].CALLAZA_p_ValueConverted == ""))
                                {
                                    callaza_l_bCont = false;
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_04");
                                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                        }

                        // CALLAZA_m_SpecificValidation shows its own messages, so a false result
                        // just ends the press here.
                        if (callaza_l_bCont && CALLAZA_m_SpecificValidation(CALLAZA_p_Items["CALLAZA_CMet"].CALLAZA_p_ValueConverted))
                        {
                            CALLAZA_m_Continue();
                        }
                        break;

                    // The prepared-batch state is cleared before CALLAZA_FZPP opens, so only the
                    // form setting the state again feeds the activate handler.
                    case "CALLAZA_BPD":
                        _bActiveFZPP = false;

                        _sSeriesPP = "";
                        _sGroupedPP = "";
                        _sInstPPP = "";

                        base.CALLAZA_p_CallerForm = this;
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZPP", this);
                        break;

                    case "CALLAZA_BSkup":
                    // Both group buttons share m_GetFZCB, and the pressed item's ID tells it which
                    // table and partner type to use.
                    case "CALLAZA_BSkupO":
                        m_GetFZCB(pVal.ItemUID);
                        break;

                    case "CALLAZA_BPob":
                        m_GetFZPOB();
                        break;

                    case "CALLAZA_HPob":
                        // Ticking HPob opens the branch picker at once. Unticking blanks the
                        // branch parameter and forgets the selected branches.
                        if (CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboCheckBox.Checked)
                        {
                            m_GetFZPOB();
                        }
                        else
                        {
                            callaza_i_htFormParams["CALLAZA_EPob"] = "";
                            _htPob.Clear();
                        }
                        break;
                }
            }
            catch { }

            // Outside the try, so the base handler runs for every press, whatever the case above
            // did.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region Private Methods

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Both account range combos get the same list from the constructor's query 91.
                base.CALLAZA_m_SetItemValidValuesDB(((ComboBox)base.CALLAZA_p_SboForm.Items.Item("CALLAZA_CUcOd").Specific), callaza_i_sSelectVV_Ucet, false);
                base.CALLAZA_m_SetItemValidValuesDB(((ComboBox)base.CALLAZA_p_SboForm.Items.Item("CALLAZA_CUcDo").Specific), callaza_i_sSelectVV_Ucet, false);

                ComboBox callaza_l_combo = ((ComboBox)base.CALLAZA_p_SboForm.Items.Item("CALLAZA_CPrj").Specific);
                // The project and filter-mode combos read their values from the @WELRILIO_BVV rows
                // tagged with this form and item, in U_WELRILIO_VV order, and show only the
                // descriptions. The project default comes from the U_WELRILIO_PRJ setting.
                base.CALLAZA_m_SetItemValidValuesDB(callaza_l_combo,
                                                    "SELECT U_CALLAZA_VAL AS \"Kod\",U_CALLAZA_DSK AS \"Popis\" FROM \"@WELRILIO_BVV\" WHERE U_CALLAZA_FORM='CALLAZA_FVPLN' AND U_CALLAZA_ITEM='CALLAZA_CPrj' ORDER BY U_WELRILIO_VV",
                                                    false);
                callaza_l_combo.ExpandType = BoExpandType.et_DescriptionOnly;
                CALLAZA_p_Items["CALLAZA_CPrj"].CALLAZA_p_ValueConverted = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_PRJ"].ToString();

                callaza_l_combo = ((ComboBox)base.CALLAZA_p_SboForm.Items.Item("CALLAZA_CFltPM").Specific);
                base.CALLAZA_m_SetItemValidValuesDB(callaza_l_combo,
                                                    "SELECT U_CALLAZA_VAL AS \"Kod\",U_CALLAZA_DSK AS \"Popis\" FROM \"@WELRILIO_BVV\" WHERE U_CALLAZA_FORM='CALLAZA_FVPLN' AND U_CALLAZA_ITEM='CALLAZA_CFltPM' ORDER BY U_WELRILIO_VV",
                                                    false);
                callaza_l_combo.ExpandType = BoExpandType.et_DescriptionOnly;

                // the company's outgoing payment methods (also the partners' ones of filter mode D) and its currencies
                string callaza_l_sSelectVV_PM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 92);
                base.CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CMet"].CALLAZA_p_SboComboBox, callaza_l_sSelectVV_PM, false);
                base.CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CDodPM"].CALLAZA_p_SboComboBox, callaza_l_sSelectVV_PM, false);
                base.CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_COdbPM"].CALLAZA_p_SboComboBox, callaza_l_sSelectVV_PM, false);
                base.CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CMen"].CALLAZA_p_SboComboBox, CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 95), false);

                // The supplier range boxes get CFLs on object type 2 limited to CardType S. Their
                // IDs follow the _CFL_ to _E naming that the choose-from-list handler relies on to
                // find the target box.
                callaza_i_sboCFL_DodOd = base.CALLAZA_m_SetCFL_Item(this.CALLAZA_p_SboForm, "CALLAZA_EDodOd", "CALLAZA_CFL_DodOd", "2", "CardCode", BoConditionOperation.co_EQUAL, "CardType", "S");
                callaza_i_sboCFL_DodDo = base.CALLAZA_m_SetCFL_Item(this.CALLAZA_p_SboForm, "CALLAZA_EDodDo", "CALLAZA_CFL_DodDo", "2", "CardCode", BoConditionOperation.co_EQUAL, "CardType", "S");

                string callaza_l_sPrimDan = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_PD"].ToString();
                string callaza_l_sDodGar = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_DP"].ToString();
                string callaza_l_sJineSkup = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_JE"].ToString();

                CALLAZA_p_Items["CALLAZA_HDod"].CALLAZA_p_ValueConverted = "Y";
                CALLAZA_p_Items["CALLAZA_HOdb"].CALLAZA_p_ValueConverted = "N";

                // The customer side is offered only if at least one of the U_WELRILIO_PD,
                // U_WELRILIO_DP or U_WELRILIO_JE settings is Y. In that case it is enabled and
                // ticked, and its CFLs, limited to CardType C, are created.
                if (callaza_l_sPrimDan == "Y" || callaza_l_sDodGar == "Y" || callaza_l_sJineSkup == "Y")
                {
                    CALLAZA_p_Items["CALLAZA_HOdb"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_HOdb"].CALLAZA_p_ValueConverted = "Y";

                    CALLAZA_p_Items["CALLAZA_EOdbOd"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_EOdbDo"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_CSkupO"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_BSkupO"].CALLAZA_p_SboItem.Enabled = true;

                    callaza_i_sboCFL_OdbOd = base.CALLAZA_m_SetCFL_Item(this.CALLAZA_p_SboForm, "CALLAZA_EOdbOd", "CALLAZA_CFL_OdbOd", "2", "CardCode", BoConditionOperation.co_EQUAL, "CardType", "C");
                    callaza_i_sboCFL_OdbDo = base.CALLAZA_m_SetCFL_Item(this.CALLAZA_p_SboForm, "CALLAZA_EOdbDo", "CALLAZA_CFL_OdbDo", "2", "CardCode", BoConditionOperation.co_EQUAL, "CardType", "C");
                }

                // A default method from the U_WELRILIO_PPDPM setting is applied and run through
                // m_SetPaymentMethod. If that fails, the inner catch drops the error so the
                // remaining defaults still load.
                string callaza_l_sCool = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_PPDPM"].ToString();
                if (callaza_l_sCool != "")
                {
                    try
                    {
                        CALLAZA_p_Items["CALLAZA_CMet"].CALLAZA_p_ValueConverted = callaza_l_sCool;
                        m_SetPaymentMethod(callaza_l_sCool);
                    }
                    catch { }
                }
                CALLAZA_p_Items["CALLAZA_HGrp"].CALLAZA_p_ValueConverted = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_PPDZP"].ToString();

                CALLAZA_p_Items["CALLAZA_CFltPM"].CALLAZA_p_ValueConverted = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_PPDVF"].ToString();
                // Unlike the event handlers, this step makes the method combos follow whether the
                // checkboxes are enabled rather than whether they are ticked.
                if (CALLAZA_p_Items["CALLAZA_CFltPM"].CALLAZA_p_ValueConverted == "D")
                {
                    CALLAZA_p_Items["CALLAZA_CDodPM"].CALLAZA_p_SboItem.Enabled = CALLAZA_p_Items["CALLAZA_HDod"].CALLAZA_p_SboItem.Enabled;
                    CALLAZA_p_Items["CALLAZA_COdbPM"].CALLAZA_p_SboItem.Enabled = CALLAZA_p_Items["CALLAZA_HOdb"].CALLAZA_p_SboItem.Enabled;
                }
                else
                {
                    CALLAZA_p_Items["CALLAZA_CDodPM"].CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items["CALLAZA_COdbPM"].CALLAZA_p_SboItem.Enabled = false;
                }

                // Currency defaults to the company's local currency, and the amount range to 0
                // through 999999999.99.
                CALLAZA_p_Items["CALLAZA_CMen"].CALLAZA_p_ValueConverted = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;
                CALLAZA_p_Items["CALLAZA_ECasOd"].CALLAZA_p_ValueConverted = "0";
                CALLAZA_p_Items["CALLAZA_ECasDo"].CALLAZA_p_ValueConverted = "999999999.99";
                CALLAZA_p_Items["CALLAZA_HPrPap"].CALLAZA_p_ValueConverted = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_PPDTP"].ToString();
                CALLAZA_p_Items["CALLAZA_HPA"].CALLAZA_p_ValueConverted = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_PPDTA"].ToString();
                CALLAZA_p_Items["CALLAZA_HPNAK"].CALLAZA_p_ValueConverted = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_PNAK"].ToString();
                CALLAZA_p_Items["CALLAZA_ESkupX"].CALLAZA_p_ValueConverted = "0x";
                CALLAZA_p_Items["CALLAZA_ESkuOX"].CALLAZA_p_ValueConverted = "0x";

                // The branch checkbox and button are shown only when CALLAZA_m_EnableBranches
                // returns true.
                if (CALLAZA_p_Bussiness.CALLAZA_m_EnableBranches())
                {
                    CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items["CALLAZA_BPob"].CALLAZA_p_SboItem.Visible = true;
                }
                else
                {
                    CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items["CALLAZA_BPob"].CALLAZA_p_SboItem.Visible = false;
                }

                CALLAZA_p_Bussiness.CALLAZA_m_CorrectNegativeValues_BAmP("PLN");

                // The form is brought to the front before ActiveItem is set below.
                if (!base.CALLAZA_p_SboForm.Selected) { base.CALLAZA_p_SboForm.Select(); }

                // Sets up the due-date fields the way the HDle handler does, except that the focus
                // ends on the enabled field instead of CALLAZA_CMet.
                if (CALLAZA_p_Items["CALLAZA_HDle"].CALLAZA_p_SboCheckBox.Checked)
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EDSpl", "");
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EZDS", CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_ZDS"].ToString());
                    base.CALLAZA_p_SboForm.ActiveItem = "CALLAZA_EZDS";

                    CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items["CALLAZA_EZDS"].CALLAZA_p_SboItem.Enabled = true;
                }
                else
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EDSpl", "");
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EZDS", "0");
                    base.CALLAZA_p_SboForm.ActiveItem = "CALLAZA_EDSpl";

                    CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_EZDS"].CALLAZA_p_SboItem.Enabled = false;
                }

                base.CALLAZA_m_ModeOk();

                // Loaded last, so an exception anywhere above leaves _sDatumIBAN empty, and only
                // the message box reports the failure.
                _sDatumIBAN = CALLAZA_p_Bussiness.m_GetDatumIBAN();
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Returns true only when the bank checks for the method pass and the currency check gives
        /// no message. Every failure it finds is shown to the user here, so callers only act on the
        /// result.
        /// </summary>
        private bool CALLAZA_m_SpecificValidation(string callaza_a_sMet)
        {
            bool callaza_l_bVal = true;
            bool callaza_l_bValidMe2 = false;
            string callaza_l_sZlozkaVypSQL;
            System.Data.DataTable callaza_l_dt = null;

            try
            {
                ArrayList callaza_l_sErrMsgs = new ArrayList();
                // Query 2 returns a code for the method, and that code picks the checks: seven
                // codes need a non-empty first value from query 3, and four codes need a row from
                // query 5. Any other code, including an empty one, skips the bank checks and goes
                // straight to the currency check.
                callaza_l_sZlozkaVypSQL = callaza_i_sSelectStrOut.Replace("callaza_parameter", m_SqlValue(callaza_a_sMet));

                switch (CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sZlozkaVypSQL))
                {
                    case "M02O":
                    case "M04O":
                    case "D02O":
                    case "C03O":
                    case "C06O":
                    case "C07O":
                    case "M05O":
                        #region "C03O,C06O,M02O,M04O,D02O,C07O,M05O"

                        // An empty first value adds message _02 to the list rather than stopping,
                        // so all problems can be reported together.
                        callaza_l_sZlozkaVypSQL = callaza_i_sSelectValidMe.Replace("callaza_parameter", m_SqlValue(callaza_a_sMet));

                        if (CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sZlozkaVypSQL) == "")
                        {
                            callaza_l_sErrMsgs.Add("CALLAZA_m_SpecificValidation_02");
                        }

                        #endregion
                        break;

                    case "S01O":
                        callaza_l_bValidMe2 = true;
                        break;

                    case "S02O":
                        callaza_l_bValidMe2 = true;
                        break;

                    case "S03O":
                        callaza_l_bValidMe2 = true;
                        break;

                    case "S04O":
                        callaza_l_bValidMe2 = true;
                        break;
                }

                // For the four codes that set this flag, one row with swift and iban columns is
                // read. Each empty column adds its own message, and a currency other than EUR adds
                // _05. With no row at all, message _04 is shown at once and the result is false.
                if (callaza_l_bValidMe2)
                {
                    callaza_l_sZlozkaVypSQL = callaza_i_sSelectValidMe2.Replace("callaza_parameter", m_SqlValue(callaza_a_sMet));
                    callaza_l_dt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sZlozkaVypSQL, true);

                    if (callaza_l_dt != null && callaza_l_dt.Rows.Count > 0)
                    {
                        if (callaza_l_dt.Rows[0]["swift"].ToString() == "")
                        {
                            callaza_l_sErrMsgs.Add("CALLAZA_m_SpecificValidation_02");
                        }

                        if (callaza_l_dt.Rows[0]["iban"].ToString() == "")
                        {
                            callaza_l_sErrMsgs.Add("CALLAZA_m_SpecificValidation_03");
                        }

                        if (CALLAZA_p_Items["CALLAZA_CMen"].CALLAZA_p_ValueConverted != "EUR")
                        {
                            callaza_l_sErrMsgs.Add("CALLAZA_m_SpecificValidation_05");
                        }
                    }
                    else
                    {
                        // This path leaves the error list empty, so the currency check below still
                        // runs and may show a second message box.
                        callaza_l_bVal = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SpecificValidation_04");
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }

                // Collected messages appear in one box: the _01 header, then one line for each
                // problem in the order found. For example, a method with neither value set shows
                // the header, then the swift line, then the iban line.
                if (callaza_l_sErrMsgs.Count > 0)
                {
                    callaza_l_bVal = false;

                    string callaza_l_sMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SpecificValidation_01");
                    foreach (string callaza_l_sMsg2 in callaza_l_sErrMsgs)
                    {
                        callaza_l_sMsg = callaza_l_sMsg + "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, callaza_l_sMsg2);
                    }
                    CALLAZA_p_SboApplication.MessageBox(callaza_l_sMsg, 1, "", "", "");
                }
                else
                {
                    // Reached only when no bank message was collected. The currency check reports
                    // through callaza_i_sErrMsg, and any non-empty text fails the validation.
                    CALLAZA_p_Bussiness.CALLAZA_m_GetISOCurrCod(CALLAZA_p_Items["CALLAZA_CMen"].CALLAZA_p_ValueConverted, out callaza_i_sErrMsg);

                    if (callaza_i_sErrMsg != "")
                    {
                        callaza_l_bVal = false;
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on every path, including the one where callaza_l_dt was never assigned and
                // is still null.
                CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_l_dt);
            }

            return callaza_l_bVal;
        }

        private void CALLAZA_m_Continue()
        {
            try
            {
                // The key set is seeded only while the table is empty. The indexer assignments
                // below add any key still missing, so the table ends with the same keys either
                // way; for example, after HPob was unticked the table already holds CALLAZA_EPob
                // and seeding is skipped.
                if (callaza_i_htFormParams.Count == 0)
                {
                    callaza_i_htFormParams.Add("CALLAZA_EDatOd", "");
                    callaza_i_htFormParams.Add("CALLAZA_EDatDo", "");
                    callaza_i_htFormParams.Add("CALLAZA_HDod", "");
                    callaza_i_htFormParams.Add("CALLAZA_EDodOd", "");
                    callaza_i_htFormParams.Add("CALLAZA_EDodDo", "");
                    callaza_i_htFormParams.Add("CALLAZA_CSkup", "");
                    callaza_i_htFormParams.Add("CALLAZA_CDodPM", "");
                    callaza_i_htFormParams.Add("CALLAZA_HOdb", "");
                    callaza_i_htFormParams.Add("CALLAZA_EOdbOd", "");
                    callaza_i_htFormParams.Add("CALLAZA_EOdbDo", "");
                    callaza_i_htFormParams.Add("CALLAZA_CSkupO", "");
                    callaza_i_htFormParams.Add("CALLAZA_COdbPM", "");
                    callaza_i_htFormParams.Add("CALLAZA_HPob", "");
                    callaza_i_htFormParams.Add("CALLAZA_EPob", "");
                    callaza_i_htFormParams.Add("CALLAZA_ECasOd", "");
                    callaza_i_htFormParams.Add("CALLAZA_ECasDo", "");
                    callaza_i_htFormParams.Add("CALLAZA_CMen", "");
                    callaza_i_htFormParams.Add("CALLAZA_HDle", "");
                    callaza_i_htFormParams.Add("CALLAZA_EZDS", "");
                    callaza_i_htFormParams.Add("CALLAZA_EDSpl", "");
                    callaza_i_htFormParams.Add("CALLAZA_CMet", "");
                    callaza_i_htFormParams.Add("CALLAZA_CUcOd", "");
                    callaza_i_htFormParams.Add("CALLAZA_CUcDo", "");
                    callaza_i_htFormParams.Add("CALLAZA_CPrjOd", "");
                    callaza_i_htFormParams.Add("CALLAZA_CPrjDo", "");
                    callaza_i_htFormParams.Add("CALLAZA_HGrp", "");
                    callaza_i_htFormParams.Add("CALLAZA_HPrPap", "");
                    callaza_i_htFormParams.Add("CALLAZA_HPA", "");
                    callaza_i_htFormParams.Add("CALLAZA_CFltPM", "");
                    callaza_i_htFormParams.Add("CALLAZA_CPrj", "");
                    callaza_i_htFormParams.Add("CALLAZA_CPD", "");
                    callaza_i_htFormParams.Add("CALLAZA_HPNAK", "");
                    callaza_i_htFormParams.Add("CALLAZA_HOkaP", "");
                }

                callaza_i_htFormParams["CALLAZA_EDatOd"] = CALLAZA_p_Items["CALLAZA_EDatOd"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_EDatDo"] = CALLAZA_p_Items["CALLAZA_EDatDo"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_HDod"] = CALLAZA_p_Items["CALLAZA_HDod"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_EDodOd"] = CALLAZA_p_Items["CALLAZA_EDodOd"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_EDodDo"] = CALLAZA_p_Items["CALLAZA_EDodDo"].CALLAZA_p_ValueConverted;
                // The group parameters come from the selection tables, not from the CSkup combos:
                // their keys are joined with commas and left unquoted.
                callaza_i_htFormParams["CALLAZA_CSkup"] = m_SetValueFZCB(_htBSkup, "INT");
                callaza_i_htFormParams["CALLAZA_CDodPM"] = CALLAZA_p_Items["CALLAZA_CDodPM"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_HOdb"] = CALLAZA_p_Items["CALLAZA_HOdb"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_EOdbOd"] = CALLAZA_p_Items["CALLAZA_EOdbOd"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_EOdbDo"] = CALLAZA_p_Items["CALLAZA_EOdbDo"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_CSkupO"] = m_SetValueFZCB(_htBSkupO, "INT");
                callaza_i_htFormParams["CALLAZA_COdbPM"] = CALLAZA_p_Items["CALLAZA_COdbPM"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_HPob"] = CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted;
                // Built from _htPob's keys with commas, not from the |-joined display text in
                // CALLAZA_EPob.
                callaza_i_htFormParams["CALLAZA_EPob"] = m_SetValueFZPOB(_htPob);
                if (callaza_i_htFormParams["CALLAZA_HPob"].ToString() == "N")
                {
                    callaza_i_htFormParams["CALLAZA_EPob"] = "";
                }
                callaza_i_htFormParams["CALLAZA_ECasOd"] = CALLAZA_p_Items["CALLAZA_ECasOd"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_ECasDo"] = CALLAZA_p_Items["CALLAZA_ECasDo"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_CMen"] = CALLAZA_p_Items["CALLAZA_CMen"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_HDle"] = CALLAZA_p_Items["CALLAZA_HDle"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_EZDS"] = CALLAZA_p_Items["CALLAZA_EZDS"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_EDSpl"] = CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_CMet"] = CALLAZA_p_Items["CALLAZA_CMet"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_CUcOd"] = CALLAZA_p_Items["CALLAZA_CUcOd"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_CUcDo"] = CALLAZA_p_Items["CALLAZA_CUcDo"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_CPrjOd"] = CALLAZA_p_Items["CALLAZA_CPrjOd"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_CPrjDo"] = CALLAZA_p_Items["CALLAZA_CPrjDo"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_HGrp"] = CALLAZA_p_Items["CALLAZA_HGrp"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_HPrPap"] = CALLAZA_p_Items["CALLAZA_HPrPap"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_HPA"] = CALLAZA_p_Items["CALLAZA_HPA"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_CFltPM"] = CALLAZA_p_Items["CALLAZA_CFltPM"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_CPrj"] = CALLAZA_p_Items["CALLAZA_CPrj"].CALLAZA_p_ValueConverted;
                // The batch link travels under the key CALLAZA_CPD, although it is read from the
                // CALLAZA_EPD item.
                callaza_i_htFormParams["CALLAZA_CPD"] = CALLAZA_p_Items["CALLAZA_EPD"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_HPNAK"] = CALLAZA_p_Items["CALLAZA_HPNAK"].CALLAZA_p_ValueConverted;
                callaza_i_htFormParams["CALLAZA_HOkaP"] = CALLAZA_p_Items["CALLAZA_HOkaP"].CALLAZA_p_ValueConverted;

                // The flag is cleared before CALLAZA_FDPLN opens. When that form sets it again,
                // the next activation resets the batch fields.
                callaza_i_bActiveFDPLN = false;
                // As in every opener in this class, the caller form is set right before the child
                // form is created.
                base.CALLAZA_p_CallerForm = this;
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPLN", this);
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Fills the shared parameter table read by the CALLAZA_FZCB form and opens that form. ITEM
        /// records which button opened it, so the activate handler knows whether to fill the
        /// supplier or the customer group fields. DATA holds the live group table itself, so any
        /// selection that form makes lands straight in _htBSkup or _htBSkupO.
        /// </summary>
        private void m_GetFZCB(string a_sItem)
        {
            try
            {
                // The four keys are added once; later calls only overwrite their values.
                if (_htFParamsFZCB.Count == 0)
                {
                    _htFParamsFZCB.Add("ITEM", "");
                    _htFParamsFZCB.Add("DATA", "");
                    _htFParamsFZCB.Add("SELECT", "");
                    _htFParamsFZCB.Add("TITLE", "");
                }

                _htFParamsFZCB["ITEM"] = a_sItem;

                // An ID other than the two group buttons changes only ITEM and leaves DATA, SELECT
                // and TITLE from the previous call.
                switch (a_sItem)
                {
                    case "CALLAZA_BSkup":
                        _htFParamsFZCB["DATA"] = _htBSkup;
                        // The group query's placeholder gets S for the supplier button and C for
                        // the customer one, the same CardType letters the CFLs use. The picker's
                        // title is the caption of the matching label.
                        _htFParamsFZCB["SELECT"] = callaza_i_sSelectVV_OCRG.Replace("callaza_parameter", "S");
                        _htFParamsFZCB["TITLE"] = CALLAZA_p_Items["CALLAZA_LSkup"].CALLAZA_p_SboStaticText.Caption;
                        break;

                    case "CALLAZA_BSkupO":
                        _htFParamsFZCB["DATA"] = _htBSkupO;
                        _htFParamsFZCB["SELECT"] = callaza_i_sSelectVV_OCRG.Replace("callaza_parameter", "C");
                        _htFParamsFZCB["TITLE"] = CALLAZA_p_Items["CALLAZA_LSkupO"].CALLAZA_p_SboStaticText.Caption;
                        break;
                }

                // Cleared before opening, so the activate handler acts only on a flag raised after
                // this call.
                _bActiveFZCB = false;

                base.CALLAZA_p_CallerForm = this;
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCB", this);
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Builds a comma list of the table's keys: INT leaves them bare, and any other type wraps
        /// each key in single quotes. Keys 5 and 8 give 5,8 or '5','8'. The order follows Hashtable
        /// enumeration, which is not sorted, unlike the |-joined display text. An empty table gives
        /// an empty string, and an error shows a message box and returns what was built so far.
        /// </summary>
        private string m_SetValueFZCB(Hashtable a_htTmp, string a_sType)
        {
            string callaza_l_sTmp = "";

            try
            {
                if (a_htTmp.Count > 0)
                {
                    string callaza_l_sKey;
                    string callaza_l_sString;

                    foreach (DictionaryEntry callaza_l_de in a_htTmp)
                    {
                        callaza_l_sKey = callaza_l_de.Key.ToString();

                        if (a_sType == "INT")
                        {
                            callaza_l_sString = callaza_l_sKey + ",";
                        }
                        else
                        {
                            callaza_l_sString = "'" + callaza_l_sKey + "',";
                        }

                        callaza_l_sTmp = callaza_l_sTmp + callaza_l_sString;
                    }

                    if (callaza_l_sTmp != "")
                    {
                        // Removes the comma after the last key.
                        callaza_l_sTmp = callaza_l_sTmp.Substring(0, callaza_l_sTmp.Length - 1);
                    }
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }

            return callaza_l_sTmp;
        }

        /// <summary>
        /// Fills the shared parameter table for the CALLAZA_FZPOB form, passing in the live branch
        /// table and a query narrowed to the current company user, then opens that form.
        /// </summary>
        private void m_GetFZPOB()
        {
            try
            {
                if (_htFParamsFZPOB.Count == 0)
                {
                    _htFParamsFZPOB.Add("DATA", "");
                    _htFParamsFZPOB.Add("SELECT", "");
                }

                _htFParamsFZPOB["DATA"] = _htPob;
                // The current company user name is escaped before it goes into the branch query.
                _htFParamsFZPOB["SELECT"] = callaza_i_sSelectOBPL.Replace("callaza_parameter", m_SqlValue(base.CALLAZA_p_SboCompany.UserName));

                // Cleared before opening, so only a flag raised after this call feeds the activate
                // handler.
                _bActiveFZPOB = false;

                base.CALLAZA_p_CallerForm = this;
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZPOB", this);
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Same comma list as m_SetValueFZCB in INT mode: bare keys, in Hashtable order, and an
        /// empty string for an empty table. On an error it shows a message box and returns the text
        /// built up to that point.
        /// </summary>
        private string m_SetValueFZPOB(Hashtable a_htTmp)
        {
            string callaza_l_sTmp = "";

            try
            {
                if (a_htTmp.Count > 0)
                {
                    string callaza_l_sKey;
                    string callaza_l_sString;

                    foreach (DictionaryEntry callaza_l_de in a_htTmp)
                    {
                        callaza_l_sKey = callaza_l_de.Key.ToString();

                        callaza_l_sString = callaza_l_sKey + ",";

                        callaza_l_sTmp = callaza_l_sTmp + callaza_l_sString;
                    }

                    if (callaza_l_sTmp != "")
                    {
                        callaza_l_sTmp = callaza_l_sTmp.Substring(0, callaza_l_sTmp.Length - 1);
                    }
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }

            return callaza_l_sTmp;
        }

        /// <summary>
        /// Sets up everything that depends on the chosen payment method. It decides the module
        /// permission, shows the bank, and enables the HOkaP checkbox only for S01 to S04 modules.
        /// callaza_i_bPermission is reset first, so a method with no sub-module always leaves the
        /// OK button unable to continue.
        /// </summary>
        private void m_SetPaymentMethod(string a_sValue)
        {
            try
            {
                callaza_i_bPermission = false;
                string callaza_l_sModul = CALLAZA_p_Bussiness.CALLAZA_m_GetSubModulFromPayMethCod(a_sValue);

                if (callaza_l_sModul != "")
                {
                    // The permission is checked for module PLPR with the method's sub-module and
                    // the demo flag. The result alone decides whether the OK button may go on.
                    callaza_i_bPermission = CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", callaza_l_sModul, CALLAZA_DEMO.CALLAZA_p_UseDemo, true);
                }

                // The first value of query 1 for the method is written to CALLAZA_EBanka, so the
                // bank field follows the method, and an empty result clears it.
                string callaza_l_sVyhladajPlatbu = callaza_i_sSelectBanka.Replace("callaza_parameter", m_SqlValue(a_sValue));
                string callaza_l_sResult = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sVyhladajPlatbu);
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EBanka", callaza_l_sResult);

                //-- OPERACIA OKA --//
                CALLAZA_p_Items["CALLAZA_HOkaP"].CALLAZA_p_ValueConverted = "N";
                if (callaza_l_sModul == "S01" || callaza_l_sModul == "S02" || callaza_l_sModul == "S03" || callaza_l_sModul == "S04")
                {
                    CALLAZA_p_Items["CALLAZA_HOkaP"].CALLAZA_p_SboItem.Enabled = true;
                }
                else
                {
                    if (CALLAZA_p_Items["CALLAZA_HOkaP"].CALLAZA_p_SboItem.Enabled)
                    {
                        CALLAZA_p_Items["CALLAZA_HOkaP"].CALLAZA_p_SboItem.Enabled = false;
                    }
                }                
            }
            catch { }
        }

        /// <summary>
        /// Doubles each single quote so the value stays a single SQL string literal, and turns null
        /// into an empty string; for example, it's becomes it''s. It does not add the surrounding
        /// quotes.
        /// </summary>
        private string m_SqlValue(string a_sValue)
        {
            return (a_sValue ?? "").Replace("'", "''");
        }

        #endregion
    }
}
