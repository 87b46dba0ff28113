/*
 * Collects a date range, an output type and an optional branch selection, then either opens a
 * follow-up form or starts a report. The date range is set through year and month combos or typed
 * directly. The mode, taken from a CALLAZA_SAPMENU parent in the constructor, sets the title on
 * load and chooses between two report names. Branch selection goes through a picker form:
 * m_GetFZPOB places the shared selection table and a branch query in _htFParamsFZPOB. The picker
 * then sets CALLAZA_p_ActiveFZPOB so that the next activation of this form copies the chosen keys
 * into the branch fields.
 */
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using System;
using System.Collections;
using System.Data;
using System.Threading;

namespace CALLAZA.LEGVYKAZY
{
    public class CALLAZA_FVKF : CALLAZA_Form
    {
        #region " activeX "

        private CALLAZA_AddOn callaza_i_clsAddOn;
        private CALLAZA_SAPMENU _clsSAPMENU;
        /// <summary>
        /// Set to true through CALLAZA_p_ActiveFZPOB. While it is true, the next form activation
        /// reads the picker result and resets it to false.
        /// </summary>
        private bool _bActiveFZPOB;
        private string callaza_i_sErrMsg;
        private string callaza_i_sFormName;
        private string callaza_i_sFormMode;
        /// <summary>
        /// Output type: F opens CALLAZA_FZKF and R prints the report. It starts as F and is changed
        /// by the two option buttons.
        /// </summary>
        private string callaza_i_sTypVystupu;
        private string callaza_i_sNameRpt;
        private string callaza_i_sLocation;
        private Hashtable callaza_i_htParams;

        /// <summary>
        /// Exchange table for the branch picker, holding DATA (the selection table) and SELECT (the
        /// branch query text).
        /// </summary>
        private Hashtable _htFParamsFZPOB;
        /// <summary>
        /// Selected branches keyed by branch code; only the keys are read in this class.
        /// </summary>
        private Hashtable _htPob;

        /// <summary>
        /// Last accepted value of each date field, used to roll back an invalid edit.
        /// </summary>
        private Hashtable callaza_i_htValueOld;
        private string callaza_i_sSelectOBPL;
        private string callaza_i_sSelectNazvyVybranychPobociek;

        #endregion " activeX "

        #region " constructors "

        public CALLAZA_FVKF(CALLAZA_AddOn callaza_a_clsAddOn
                        , string callaza_a_sFormName
                        , object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            #region " UserForm "

            callaza_i_sFormName = "CALLAZA_FVKF";
            callaza_i_sErrMsg = string.Empty;
            callaza_i_sFormMode = "";
            callaza_i_sTypVystupu = "F";
            callaza_i_sNameRpt = "";
            callaza_i_sLocation = "";
            callaza_i_htParams = new Hashtable();

            _htFParamsFZPOB = new Hashtable();
            _htPob = new Hashtable();

            callaza_i_htValueOld = new Hashtable();
            callaza_i_sSelectOBPL = "";

            callaza_i_sSelectNazvyVybranychPobociek = "";

            #endregion " UserForm "

            // Stored before the queries below are read, since CALLAZA_p_Bussiness goes through
            // this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            if (CALLAZA_p_ParentObject != null)
            {
                // The form mode, which decides the title and the report, comes only when the form
                // is opened from CALLAZA_SAPMENU. Opened from anything else, the mode stays empty,
                // the title is left unchanged and no report name is set.
                if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_SAPMENU")
                {
                    _clsSAPMENU = (CALLAZA_SAPMENU)CALLAZA_p_ParentObject;
                    callaza_i_sFormMode = _clsSAPMENU.CALLAZA_p_KodCiselnika;
                }
            }

            // Query 1 lists the branches offered to the user and query 2 returns the names of the
            // selected branches. Both use the text callaza_parameter as a placeholder that is
            // replaced before running.
            callaza_i_sSelectOBPL = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectNazvyVybranychPobociek = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);

        }

        #endregion " constructors "

        #region " properties "

        public CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; } }

        public string CALLAZA_p_FormMode { get { return callaza_i_sFormMode; } }

        public Hashtable CALLAZA_p_FParamsFZPOB { get { return _htFParamsFZPOB; } }

        public bool CALLAZA_p_ActiveFZPOB { set { _bActiveFZPOB = value; } }

        /// <summary>
        /// Both dates come from the converted field values, the same form that the validate handler
        /// checks.
        /// </summary>
        public string CALLAZA_p_DatumOd { get { return CALLAZA_p_Items.Item("CALLAZA_EDF").CALLAZA_p_ValueConverted; } }

        public string CALLAZA_p_DatumDo { get { return CALLAZA_p_Items.Item("CALLAZA_EDT").CALLAZA_p_ValueConverted; } }

        /// <summary>
        /// Returns the comma-separated keys of _htPob when the branch checkbox holds Y, and an
        /// empty string otherwise. Hashtable enumeration order is not defined, so the key order can
        /// vary.
        /// </summary>
        public string CALLAZA_p_Pobocky
        {
            get
            {
                string callaza_lsPobocky;
                callaza_lsPobocky = "";
                if (CALLAZA_p_Items.Item("CALLAZA_HPob").CALLAZA_p_ValueConverted == "Y")
                {
                    callaza_lsPobocky = m_SetValueFZPOB(_htPob);
                }
                else
                {
                    callaza_lsPobocky = "";
                }
                return callaza_lsPobocky;
            }
        }

        /// <summary>
        /// Each read runs query 2 with the placeholder swapped for CALLAZA_p_Pobocky, then joins
        /// the BPLName values with a comma and space, e.g. two rows give "A, B". The result is
        /// empty when the checkbox is not Y or no rows come back.
        /// </summary>
        public string CALLAZA_p_Pobocka
        {
            get
            {
                string callaza_lsPob;
                callaza_lsPob = "";
                if (CALLAZA_p_Items.Item("CALLAZA_HPob").CALLAZA_p_ValueConverted == "Y")
                {
                    DataTable callaza_ldtPobocky = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectNazvyVybranychPobociek.Replace("callaza_parameter", CALLAZA_p_Pobocky));
                    if (callaza_ldtPobocky.Rows.Count > 0)
                    {
                        foreach (DataRow callaza_lrowPob in callaza_ldtPobocky.Rows)
                        {
                            callaza_lsPob = callaza_lsPob + ((callaza_lsPob != "") ? ", " : "") + callaza_lrowPob["BPLName"].ToString();
                        }
                    }
                }
                return callaza_lsPob;
            }
        }
        #endregion " properties "

        #region " events "

        protected override void CALLAZA_m_FormLoadEvent()
        {
            try
            {
                // Only modes D and O change the title; any other mode, including an empty one,
                // keeps the current title.
                switch (callaza_i_sFormMode)
                {
                    case "D":
                        CALLAZA_p_SboForm.Title = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_Upravy_01");
                        break;
                    case "O":
                        CALLAZA_p_SboForm.Title = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_Upravy_02");
                        break;
                }

                // A failure in the title or in CALLAZA_m_LoadForm is swallowed by the empty catch,
                // and execution continues after the block.
                CALLAZA_m_LoadForm();
                base.CALLAZA_m_FormLoadEvent();
            }
            catch
            {
            }
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                // Changing either the month or the year refills both date fields for the chosen
                // month.
                case "CALLAZA_CM":
                case "CALLAZA_CY":
                    CALLAZA_m_SetYear();
                    break;
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_OTVF":
                    callaza_i_sTypVystupu = "F";
                    break;
                case "CALLAZA_OTVR":
                    callaza_i_sTypVystupu = "R";
                    break;
                case "CALLAZA_BGZ":
                    // The mandatory check runs only for the generate button; when it fails, the
                    // message in callaza_i_sErrMsg is shown and nothing is generated.
                    if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_i_sErrMsg))
                    {
                        switch (callaza_i_sTypVystupu)
                        {
                            case "F":
                                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZKF", this);
                                break;
                            case "R":
                                CALLAZA_m_GenerujCryslatR();
                                break;
                        }
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                    break;
                case "CALLAZA_BPob":
                    m_GetFZPOB();
                    break;
                case "CALLAZA_HPob":
                    if (CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_SboCheckBox.Checked)
                    {
                        m_GetFZPOB();
                    }
                    else
                    {
                        // Unticking the checkbox empties the selection, so CALLAZA_p_Pobocky then
                        // returns nothing even when ticked again later.
                        _htPob.Clear();
                    }
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_EDT":
                case "CALLAZA_EDF":
                    if (pVal.ItemChanged)
                    {
                        // An empty message skips the box, but the value is still rolled back to
                        // the stored baseline.
                        if (!CALLAZA_p_Bussiness.m_VerifySqlDateTime(CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted, out callaza_i_sErrMsg))
                        {
                            if (callaza_i_sErrMsg != "")
                            {
                                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                            CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted = callaza_i_htValueOld[pVal.ItemUID].ToString();
                        }
                        else
                        {
                            // After a valid typed date, the year and month combos are disabled, so
                            // a later combo selection cannot overwrite the typed range. No code in
                            // this class enables them again.
                            CALLAZA_p_Items.Item("CALLAZA_CY").CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_SboItem.Enabled = false;
                            callaza_i_htValueOld[pVal.ItemUID] = CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted;
                        }
                    }
                    break;
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Runs on every activation but acts only after the picker has set the flag. The
                // flag is cleared first so that a later activation does not apply the same result
                // again.
                if (_bActiveFZPOB)
                {
                    _bActiveFZPOB = false;
                    // The branch fields are reset first, so an empty selection leaves the checkbox
                    // at N and the text empty.
                    CALLAZA_p_Items.Item("CALLAZA_HPob").CALLAZA_p_ValueConverted = "N";
                    CALLAZA_p_Items.Item("CALLAZA_EPob").CALLAZA_p_ValueConverted = "";
                    // m_GetFZPOB stores the _htPob object under DATA before the picker opens.
                    Hashtable callaza_lhtData = (Hashtable)_htFParamsFZPOB["DATA"];
                    if (callaza_lhtData.Count > 0)
                    {
                        ArrayList keyList = new ArrayList(callaza_lhtData.Keys);
                        // ArrayList.Sort uses the default comparer, so string keys sort as text:
                        // keys 2 and 10 give "10|2".
                        keyList.Sort();
                        int i = 0;
                        string callaza_lsPobocky = "";
                        // Each key is cast to string. A key of another type throws, and the empty
                        // catch below leaves the fields at N and empty.
                        foreach (string temp in keyList)
                        {
                            i = i + 1;
                            callaza_lsPobocky = callaza_lsPobocky + temp + "|";
                        }

                        // Drops the trailing separator, e.g. "1|3|" becomes "1|3".
                        if (callaza_lsPobocky != "") { callaza_lsPobocky = callaza_lsPobocky.Substring(0, callaza_lsPobocky.Length - 1); }
                        CALLAZA_p_Items.Item("CALLAZA_EPob").CALLAZA_p_ValueConverted = callaza_lsPobocky;
                        CALLAZA_p_Items.Item("CALLAZA_HPob").CALLAZA_p_ValueConverted = "Y";
                    }
                }
            }
            catch
            {
            }
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion " events "

        #region " methods "

        /// <summary>
        /// Starts on the previous month: today's date shifted back one month gives both year and
        /// month, so a January run shows December of the prior year.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            string callaza_lsMonth = "";
            string callaza_lsYear = "";

            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                System.DateTime callaza_ltmpDate = System.DateTime.Today;
                callaza_ltmpDate = callaza_ltmpDate.AddMonths(-1);
                callaza_lsMonth = callaza_ltmpDate.Month.ToString();
                callaza_lsYear = callaza_ltmpDate.Year.ToString();
                // Pads the month to two digits, e.g. 4 becomes 04, for the yyyyMMdd string built
                // in CALLAZA_m_SetYear.
                if (callaza_lsMonth.Length == 1)
                {
                    callaza_lsMonth = "0" + callaza_lsMonth;
                }
                CALLAZA_p_Items.Item("CALLAZA_CY").CALLAZA_p_Value = callaza_lsYear;
                CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value = callaza_lsMonth;
                CALLAZA_m_SetYear();
                if (CALLAZA_p_Bussiness.CALLAZA_m_EnableBranches())
                {
                    CALLAZA_p_Items.Item("CALLAZA_HPob").CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items.Item("CALLAZA_BPob").CALLAZA_p_SboItem.Visible = true;
                }
                else
                {
                    CALLAZA_p_Items.Item("CALLAZA_HPob").CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items.Item("CALLAZA_BPob").CALLAZA_p_SboItem.Visible = false;
                }
                // These baseline values are stored after CALLAZA_m_SetYear has filled the dates,
                // so they hold the previous-month range.
                callaza_i_htValueOld.Add("CALLAZA_EDF", CALLAZA_p_Items.Item("CALLAZA_EDF").CALLAZA_p_ValueConverted);
                // Hashtable.Add throws for a key that is already present, so this method can run
                // only once per form instance.
                callaza_i_htValueOld.Add("CALLAZA_EDT", CALLAZA_p_Items.Item("CALLAZA_EDT").CALLAZA_p_ValueConverted);
            }
            catch (Exception callaza_lex)
            {
                throw callaza_lex;

            }
        }

        /// <summary>
        /// Puts the first day of the chosen month in EDF, then lets CALLAZA_m_SetMonth put the last
        /// day in EDT, so both fields change together.
        /// </summary>
        private void CALLAZA_m_SetYear()
        {
            try
            {
                CALLAZA_p_Items.Item("CALLAZA_EDF").CALLAZA_p_Value = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items.Item("CALLAZA_CY").CALLAZA_p_Value + CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value + "01");
                CALLAZA_m_SetMonth();
            }
            catch (Exception callaza_lex)
            {
                throw callaza_lex;
            }

        }

        private void CALLAZA_m_SetMonth()
        {
            try
            {
                // int.Parse throws on an empty or non-numeric combo value, and the catch rethrows
                // it. For month 02 the day count is 29 in a leap year and 28 otherwise.
                int callaza_liDaysInMonth = DateTime.DaysInMonth(int.Parse(CALLAZA_p_Items.Item("CALLAZA_CY").CALLAZA_p_Value), int.Parse(CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value));
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                CALLAZA_p_Items.Item("CALLAZA_EDT").CALLAZA_p_Value = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items.Item("CALLAZA_CY").CALLAZA_p_Value + CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value + callaza_liDaysInMonth.ToString());
            }
            catch (Exception callaza_lex)
            {
                throw callaza_lex;
            }
        }

        /// <summary>
        /// Builds the report parameters from the form fields and the branch selection, picks the
        /// report by mode and starts it on a worker thread. The status text shown first is cleared
        /// in finally as soon as the thread has started.
        /// </summary>
        private void CALLAZA_m_GenerujCryslatR()
        {
            bool callaza_lbOK = true;

            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode
                                                                   , "CALLAZA_LOAD"
                                                                   , "CALLAZA_m_LoadingBegin_01"
                                                                  )
                                                  , SAPbouiCOM.BoMessageTime.bmt_Medium
                                                  , SAPbouiCOM.BoStatusBarMessageType.smt_Warning
                                                  );


                if (callaza_lbOK)
                {
                    Hashtable htTmp = new Hashtable();
                    htTmp.Add("Schema@", CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
                    htTmp.Add("@CurrentSchema", CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
                    htTmp.Add("@DenOd", CALLAZA_p_Items.Item("CALLAZA_EDF").CALLAZA_p_ValueConverted);
                    htTmp.Add("@DenDo", CALLAZA_p_Items.Item("CALLAZA_EDT").CALLAZA_p_ValueConverted);
                    htTmp.Add("@KodOP", "");
                    htTmp.Add("Lng", CALLAZA_Lang.CALLAZA_p_MessagesLng);
                    // @p_Pobocky gets the branch codes joined with commas, and Pobocka below gets
                    // their names joined with ", ". Reading Pobocka runs query 2, and both values
                    // are empty when the checkbox is not Y.
                    htTmp.Add("@p_Pobocky", CALLAZA_p_Pobocky);
                    htTmp.Add("@p_Vystup", "");
                    htTmp.Add("@Znacka", "");
                    htTmp.Add("Pobocka", CALLAZA_p_Pobocka);
                    string callaza_sAccurancy = "";
                    // int.Parse fails on an empty or non-numeric admin value. The FormatException
                    // reaches the catch and is rethrown with the form-name prefix.
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_sAccurancy);
                    htTmp.Add("SumDec", int.Parse(callaza_sAccurancy));
                    htTmp.Add("User", CALLAZA_p_Bussiness.CALLAZA_m_GetOUSR(CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName));

                    // For a mode other than D or O, the report name keeps its previous value,
                    // which is empty unless an earlier call set it.
                    switch (callaza_i_sFormMode)
                    {
                        case "D":
                            callaza_i_sNameRpt = "CALLAZA_KnihaDF";
                            break;
                        case "O":
                            callaza_i_sNameRpt = "CALLAZA_KnihaOF";
                            break;
                    }
                    callaza_i_sLocation = "KnihaFaktur";
                    callaza_i_htParams = htTmp;

                    // The worker thread reads the values saved in fields above; see CALLAZA_FVBV
                    // for why.
                    Thread t = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
                    t.SetApartmentState(ApartmentState.STA);
                    t.Start();
                }
                else
                {
                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }

            }
            catch (Exception callaza_lex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GenerujCryslatR :: " + callaza_lex.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Runs on the worker thread and reads the report name, location and parameters set by
        /// CALLAZA_m_GenerujCryslatR. Any exception ends in a message box instead of escaping the
        /// thread.
        /// </summary>
        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                CALLAZA_ReportView callaza_lclsReportView = new CALLAZA_ReportView(CALLAZA_p_AddOn);
                callaza_lclsReportView.CALLAZA_m_ShowReport(callaza_i_sNameRpt, callaza_i_sLocation, callaza_i_htParams);
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + ex.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Prepares the exchange table for the branch picker and opens it; any error is shown in a
        /// message box and not rethrown.
        /// </summary>
        private void m_GetFZPOB()
        {
            try
            {
                // The two keys are added only on the first call; later calls just overwrite their
                // values.
                if (_htFParamsFZPOB.Count == 0)
                {
                    _htFParamsFZPOB.Add("DATA", "");
                    _htFParamsFZPOB.Add("SELECT", "");
                }
                // DATA is set to the _htPob object itself, not to a copy.
                _htFParamsFZPOB["DATA"] = _htPob;
                // The user name fills the placeholder as an SQL literal: a null name becomes empty
                // and each single quote is doubled, so ' becomes ''.
                _htFParamsFZPOB["SELECT"] = callaza_i_sSelectOBPL.Replace("callaza_parameter", (CALLAZA_p_SboCompany.UserName ?? "").Replace("'", "''"));
                // The flag is cleared here; the picker sets it again through CALLAZA_p_ActiveFZPOB
                // when it returns a selection.
                _bActiveFZPOB = false;
                // CALLAZA_p_CallerForm is set to this form before the picker is created.
                CALLAZA_p_CallerForm = this;
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZPOB", this);
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Joins the keys of the given table with commas and drops the last comma, e.g. keys 1 and
        /// 3 give "1,3" in enumeration order. An empty table gives an empty string. On an error, a
        /// message box is shown and the partial string is returned.
        /// </summary>
        private string m_SetValueFZPOB(Hashtable a_htTmp)
        {
            string callaza_lsVysledek = "";
            try
            {
                if (a_htTmp.Count > 0)
                {

                    foreach (DictionaryEntry tmp in a_htTmp)
                    {
                        string callaza_lsTmp = tmp.Key.ToString();
                        callaza_lsTmp += ",";
                        callaza_lsVysledek += callaza_lsTmp;
                    }
                    if (callaza_lsVysledek != "") { callaza_lsVysledek = callaza_lsVysledek.Substring(0, callaza_lsVysledek.Length - 1); }
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            return callaza_lsVysledek;
        }
        #endregion " methods "
    }
}
