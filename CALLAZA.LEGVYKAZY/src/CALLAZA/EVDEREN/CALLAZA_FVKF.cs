/*
 * Collects a date range and an optional branch list, then opens a follow-up form or starts a
 * report. The constructor takes the mode from a CALLAZA_SAPMENU parent and reads two queries. Form
 * load sets the title, defaults the year and month combos to the previous month and derives both
 * date fields from them. Combo changes rebuild the range, and validated date edits are kept or
 * rolled back through callaza_i_htValueOld. Branch selection goes out to CALLAZA_FZPOB through
 * _htFParamsFZPOB and comes back on the next form activation once the flag is set. The generate
 * button either opens CALLAZA_FZKF or starts an STA thread that reads the staged fields and shows
 * the report.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.UI;
using SAPbobsCOM;
using SAPbouiCOM;
using BoDataType = SAPbobsCOM.BoDataType;
using BoHistoryEditStatus = SAPbobsCOM.BoHistoryEditStatus;
using BoMessageTime = SAPbouiCOM.BoMessageTime;
using BoStatusBarMessageType = SAPbouiCOM.BoStatusBarMessageType;
using DataTable = System.Data.DataTable;

namespace CALLAZA.EVDEREN
{
    /// <summary>
    /// Invoice ledger form. Mode D or O comes from the SAP menu parent and selects the title and
    /// the report. Output is either the CALLAZA_FZKF form or a Crystal report, for a month or date
    /// range, optionally limited to branches chosen in CALLAZA_FZPOB.
    /// </summary>
    public class CALLAZA_FVKF : CALLAZA_Form
    {
        private CALLAZA_AddOn callaza_i_clsAddOn = null;

        private string callaza_i_sFormName = "CALLAZA_FVKF";
        private string callaza_i_sErrMsg = String.Empty;
        /// <summary>
        /// Set from the parent menu's CALLAZA_p_KodCiselnika. "D" and "O" pick the title and report
        /// name; any other value leaves both unchanged.
        /// </summary>
        private string callaza_i_sFormMode = "";
        /// <summary>
        /// "F" opens the CALLAZA_FZKF form and "R" runs the report. It stays "F" until one of the
        /// two output buttons is pressed.
        /// </summary>
        private string callaza_i_sTypVystupu = "F";

        private Hashtable callaza_i_htParams = new Hashtable();
        /// <summary>
        /// Shared with the CALLAZA_FZPOB picker: the DATA key holds the selection table and SELECT
        /// holds the query text. Both are set in m_GetFZPOB.
        /// </summary>
        private Hashtable _htFParamsFZPOB = new Hashtable();
        /// <summary>
        /// Selected branch codes are stored as keys. This same object is placed under DATA in
        /// _htFParamsFZPOB.
        /// </summary>
        private Hashtable _htPob = new Hashtable();
        private CALLAZA_SAPMENU _clsSAPMENU;
        /// <summary>
        /// Becomes true only through CALLAZA_p_ActiveFZPOB. While it is true, the next form
        /// activation reads the picker's result once and resets it.
        /// </summary>
        private bool _bActiveFZPOB = false;

        private string callaza_i_sNameRpt = "";
        private string callaza_i_sLocation = "";

        private Hashtable callaza_i_htValueOld = new Hashtable();

        private string callaza_i_sSelectOBPL = "";
        private string callaza_i_sSelectNazvyVybranychPobociek = "";

        public CALLAZA_FVKF(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) :
            base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            if (CALLAZA_p_ParentObject != null)
                if ((CALLAZA_p_ParentObject).GetType().FullName == "CALLAZA.EVDEREN.CALLAZA_SAPMENU")
                {
                    _clsSAPMENU = (CALLAZA_SAPMENU)CALLAZA_p_ParentObject;
                    callaza_i_sFormMode = _clsSAPMENU.CALLAZA_p_KodCiselnika;
                }

            // Slot 1 lists the branches allowed for a user, slot 2 returns names for a branch
            // list. Both contain a callaza_parameter placeholder that is replaced by text.
            callaza_i_sSelectOBPL = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectNazvyVybranychPobociek = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
        }

        #region "vlastnosti"

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        public string CALLAZA_p_FormMode
        {
            get { return callaza_i_sFormMode; }
        }

        public Hashtable CALLAZA_p_FParamsFZPOB
        {
            get { return _htFParamsFZPOB; }
        }

        public bool CALLAZA_p_ActiveFZPOB
        {
            set { _bActiveFZPOB = value; }
        }

        public string CALLAZA_p_DatumOd
        {
            get { return (CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_ValueConverted); }
        }

        public string CALLAZA_p_DatumDo
        {
            get { return (CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_ValueConverted); }
        }

        public string CALLAZA_p_Pobocky
        {
            get
            {
                string sPobocky = "";
                // Returns the comma-joined keys of _htPob only while the checkbox value is "Y";
                // otherwise it returns an empty string.
                if (CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted == "Y")
                {
                    sPobocky = m_SetValueFZPOB(_htPob);
                }
                else
                {
                    sPobocky = "";
                }
                return sPobocky;
            }
        }

        public string CALLAZA_p_Pobocka
        {
            get
            {
                string sPobocka = "";
                if (CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted == "Y")
                {
                    // Puts the comma list into the slot-2 query with single quotes doubled, then
                    // joins every BPLName with ", ". E.g. rows A and B give "A, B", and no rows
                    // give "".
                    DataTable dt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectNazvyVybranychPobociek.Replace("callaza_parameter", CALLAZA_p_Pobocky.Replace("'", "''")));
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            sPobocka += (sPobocka != "" ? ", " : "") + dr["BPLName"].ToString();
                        }
                    }
                }
                return sPobocka;
            }
        }

        #endregion

        #region "udalosti"

        protected override void CALLAZA_m_FormLoadEvent()
        {
            try
            {
                // Any mode other than "D" or "O" keeps the form's current title.
                switch (callaza_i_sFormMode)
                {
                    case "D":
                        this.CALLAZA_p_SboForm.Title = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                            CALLAZA_p_FormName, "CALLAZA_m_Upravy_01");
                        break;
                    case "O":
                        this.CALLAZA_p_SboForm.Title = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                            CALLAZA_p_FormName, "CALLAZA_m_Upravy_02");
                        break;
                }
                CALLAZA_m_LoadForm();

                base.CALLAZA_m_FormLoadEvent();
            }
            catch
            {
            }
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            string sPrikaz = pVal.ItemUID;
            switch (sPrikaz)
            {
                // Changing either combo rebuilds both date fields from the current combo values.
                case "CALLAZA_CM":
                case "CALLAZA_CY":
                    CALLAZA_m_SetYear();
                    break;
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            string sPrikaz = pVal.ItemUID;
            switch (sPrikaz)
            {
                case "CALLAZA_OTVF":
                    callaza_i_sTypVystupu = "F";
                    break;
                case "CALLAZA_OTVR":
                    callaza_i_sTypVystupu = "R";
                    break;
                case "CALLAZA_BGZ":
                    // Returns false and fills callaza_i_sErrMsg when a required item is empty;
                    // that text is then shown instead of producing output.
                    if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(ref callaza_i_sErrMsg))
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
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    }
                    break;
                case "CALLAZA_BPob":
                    m_GetFZPOB();
                    break;
                case "CALLAZA_HPob":
                    // Checking the box opens the picker; unchecking it empties the selection that
                    // CALLAZA_p_Pobocky reads.
                    if (CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboCheckBox.Checked)
                    {
                        m_GetFZPOB();
                    }
                    else
                    {
                        _htPob.Clear();
                    }
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            string sPrikaz = pVal.ItemUID;
            switch (sPrikaz)
            {
                case "CALLAZA_EDT":
                case "CALLAZA_EDF":
                    if (pVal.ItemChanged)
                    {
                        if (!CALLAZA_p_Bussiness.m_VerifySqlDateTime(CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted,
                            out callaza_i_sErrMsg))
                        {
                            // An empty error text rolls the value back without showing a message.
                            if (callaza_i_sErrMsg != "")
                            {
                                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                            }
                            // Throws if the key is missing, so this relies on CALLAZA_m_LoadForm
                            // having stored both dates.
                            CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted = callaza_i_htValueOld[pVal.ItemUID].ToString();
                        }
                        else
                        {
                            // A valid manual date disables the year and month combos, so their
                            // selection can no longer overwrite the edited range.
                            CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = false;
                            callaza_i_htValueOld[pVal.ItemUID] = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted;
                        }
                    }
                    break;
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The flag is cleared first so the picker result is applied only once. Both fields
                // are then reset, so an empty selection leaves the box unchecked and the list
                // blank.
                if (_bActiveFZPOB)
                {
                    _bActiveFZPOB = false;
                    CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "N";
                    CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = "";

                    Hashtable htPob = (Hashtable)_htFParamsFZPOB["DATA"];
                    if (htPob.Count > 0)
                    {
                        // Keys are sorted as strings before being joined with "|". E.g. keys "3"
                        // and "1" give "1|3", and "10" sorts before "2".
                        ArrayList alPob = new ArrayList(htPob.Keys);
                        alPob.Sort();

                        int i = 0;
                        string sPobocky = "";
                        foreach (string sPobocka in alPob)
                        {
                            i++;
                            sPobocky += sPobocka + "|";
                        }
                        if (sPobocky != "")
                        {
                            sPobocky = sPobocky.Substring(0, sPobocky.Length - 1);
                        }

                        CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = sPobocky;
                        CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "Y";
                    }
                }
            }
            catch
            {
            }
            // Errors above are discarded, so the base activate handler still runs.
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region "Funkcie a procedury"

        private void CALLAZA_m_LoadForm()
        {
            string sMesiac = "";
            string sRok = "";
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // Defaults the combos to the previous month; in January, AddMonths(-1) also moves
                // the year back by one.
                sMesiac = DateTime.Today.AddMonths(-1).Month.ToString();
                sRok = DateTime.Today.AddMonths(-1).Year.ToString();
                if (sMesiac.Length == 1)
                {
                    sMesiac = "0" + sMesiac;
                }
                CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_Value = sRok;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = sMesiac;

                // The combos must already hold the year and month, because CALLAZA_m_SetYear
                // parses them into the date range.
                CALLAZA_m_SetYear();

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

                // Must come after CALLAZA_m_SetYear so the stored rollback values are the
                // defaulted dates; Add throws if it runs twice.
                callaza_i_htValueOld.Add("CALLAZA_EDF", CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_ValueConverted);
                // Hashtable.Add throws on a duplicate key, so this load must happen only once per
                // form instance.
                callaza_i_htValueOld.Add("CALLAZA_EDT", CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_ValueConverted);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private void CALLAZA_m_SetYear()
        {
            try
            {
                // The start date is year + month + "01", e.g. month "02" gives year + "0201". This
                // relies on the two-digit month that CALLAZA_m_LoadForm pads.
                CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_Value = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(
                    CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value + "01");
                CALLAZA_m_SetMonth();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private void CALLAZA_m_SetMonth()
        {
            try
            {
                // Both combo values must parse as integers. DaysInMonth gives 28 to 31, so
                // appending it unpadded still yields two digits; e.g. month "02" of a leap year
                // gives 29 and year + "0229".
                int iMonth = DateTime.DaysInMonth(Int32.Parse(CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_Value),
                    Int32.Parse(CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value));
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                string sData =
                    CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_Value +
                                                              CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value + iMonth);
                CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_Value = sData;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #region "Generovanie CRYSTAL reportu"

        private void CALLAZA_m_GenerujCryslatR()
        {
            bool bChyba = true;
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(
                    CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_01"),
                    BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                if (bChyba)
                {
                    Hashtable htParams = new Hashtable();
                    htParams.Add("@DenOd", (CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_ValueConverted));
                    htParams.Add("@DenDo", (CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_ValueConverted));
                    htParams.Add("@KodOP", "");
                    htParams.Add("Lng", CALLAZA_Lang.CALLAZA_p_MessagesLng);
                    // Branch codes as a comma list, plus their names. Both read the checkbox, so
                    // an unchecked box sends empty strings.
                    htParams.Add("@p_Pobocky", CALLAZA_p_Pobocky);
                    htParams.Add("@p_Vystup", "");
                    htParams.Add("@Znacka", "");
                    htParams.Add("Pobocka", CALLAZA_p_Pobocka);
                    string sTotalsAccuracy = "";
                    // TotalsAccuracy must be numeric; Int32.Parse throws otherwise, and the catch
                    // below wraps that error with the form name.
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", out sTotalsAccuracy);
                    htParams.Add("SumDec", Int32.Parse(sTotalsAccuracy));
                    htParams.Add("User", CALLAZA_p_Bussiness.CALLAZA_m_GetOUSR(CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName));

                    // If the mode is neither "D" nor "O", callaza_i_sNameRpt keeps whatever it
                    // held before, which is initially an empty string.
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

                    // Fields must be assigned before the thread starts, because
                    // CALLAZA_m_ThreadTlac reads them instead of receiving arguments.
                    callaza_i_htParams = htParams;

                    //zavolam funkciu   
                    Thread th = new Thread(CALLAZA_m_ThreadTlac);

                    // Apartment state has to be set before Start; STA is the apartment that
                    // Windows Forms and COM UI code require.
                    th.SetApartmentState(ApartmentState.STA);
                    th.Start();
                }
                else
                {
                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
            }
            catch (Exception e)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GenerujCryslatR :: " + e.Message);
            }
            finally
            {
                // Clears the status text as soon as the thread has been started, not when the
                // report appears.
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short);
            }
        }

        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                CALLAZA_ReportView clsRV = new CALLAZA_ReportView(CALLAZA_p_AddOn);
                clsRV.CALLAZA_m_ShowReport(callaza_i_sNameRpt, callaza_i_sLocation, callaza_i_htParams);
            }
            catch (Exception e)
            {
                // Everything is caught here because an unhandled exception on a worker thread
                // would end the process; the error is shown in a message box instead.
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + e.Message);
            }
        }

        private void m_GetFZPOB()
        {
            try
            {
                // Both keys are added on the first call only; later calls just overwrite their
                // values.
                if (_htFParamsFZPOB.Count == 0)
                {
                    _htFParamsFZPOB.Add("DATA", "");
                    _htFParamsFZPOB.Add("SELECT", "");
                }
                // DATA refers to _htPob itself, not a copy.
                // CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE later reads the selection back from
                // this entry.
                _htFParamsFZPOB["DATA"] = _htPob;
                // Fills the placeholder with the current user's name, with single quotes doubled.
                _htFParamsFZPOB["SELECT"] =
                    callaza_i_sSelectOBPL.Replace("callaza_parameter", CALLAZA_p_SboCompany.UserName.Replace("'", "''"));
                // Cleared before the picker opens, so activation does nothing until the flag is
                // set again through CALLAZA_p_ActiveFZPOB.
                _bActiveFZPOB = false;
                CALLAZA_p_CallerForm = this;
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZPOB", this);
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(e.Message);
            }
        }

        private string m_SetValueFZPOB(Hashtable a_htTmp)
        {
            string sZoznam = "";
            try
            {
                // Keys are joined in Hashtable enumeration order, which is unspecified, unlike the
                // sorted list shown in CALLAZA_EPob. E.g. keys 1 and 2 give "1,2" or "2,1", and an
                // empty table gives "".
                if (a_htTmp.Count > 0)
                {
                    string sPom = "";
                    foreach (DictionaryEntry de in a_htTmp)
                    {
                        sPom = de.Key.ToString();
                        sPom += ",";
                        sZoznam += sPom;
                    }

                    if (sZoznam != "")
                    {
                        sZoznam = sZoznam.Substring(0, sZoznam.Length - 1);
                    }
                }
            }
            catch (Exception e)
            {
                // On error the message is shown, and whatever part of the list was built so far is
                // returned.
                CALLAZA_p_SboApplication.MessageBox(e.Message);
            }
            return sZoznam;
        }

        #endregion
        #endregion
    }
}
